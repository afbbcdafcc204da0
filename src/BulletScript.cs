/*
 * Drives one pooled player bullet. SetData places, rotates and skins it for a direction, a type
 * and an optional side slot. Update then moves it, or, for type 1, widens it as a short beam, and
 * OnTriggerEnter2D applies its hits. Direction 0 moves up in the parent's local space, 1 right, 2
 * down and any other value left. Objects are reused rather than destroyed, so SetData resets the
 * state a previous use changed, and OnDisableObject restores the scale before the object goes
 * inactive.
 */
using UnityEngine;
using UnityEngine.UI;

//Hàm cho đạn của player//

public class BulletScript : MonoBehaviour {
    
    //Sát thương mỗi viên đạn gây ra lên quái//
    float Dame = 0;

    //1 chiều hướng bắn././/
    int direction;

    //1 chiều loại đạm//
    int typeOfMe;

    /// <summary>
    /// Cached by the first SetData call; Update and OnDisableObject read it, so SetData has to run
    /// before the bullet is used.
    /// </summary>
    Image thisImg;

    //Tốc độ đạn bắn//
    float delta = 600;

    //Tốc độ đạm phụ bắn/
    float deltaDe = 40;

    //Đếm thời gian (Counter time)//
    float counterTime = 0;

    //Hướng đạn phụ//
    int _mydede = 0;

    //Thiết lập dữ liệu//
    public void SetData(int indexParent, int direction, int typeofme, float dame, int dede = 0)
    {
        // A reused beam would otherwise start with the time left over from its last life and
        // vanish early.
        counterTime = 0;
        // The beam case enlarges the collider to 9 x 530, so every reuse first puts it back to the
        // normal 40 x 40.
        GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
        if (thisImg == null){
            thisImg = GetComponent<Image>();
        }
        // Rotate below is relative to the current rotation, so without this reset the angles of
        // successive uses would add up.
        transform.localRotation = Quaternion.identity;
        this.direction = direction;
        typeOfMe = typeofme;
        Dame = dame;

        //Khởi tạo vị trí sẽ bắn//
        if (dede == 0) transform.localPosition = new Vector3(0, 100);
        else
        {
            // Side bullets sit beside the muzzle: for vertical shots (0, 2) they are offset on x,
            // for horizontal shots on y. For example, dede 2 going up starts at (50, 100).
            if(direction % 2 == 0)
            {
                transform.localPosition = new Vector3((dede == 1) ? -50 : 50, 100);
            }
            else
            {
                transform.localPosition = new Vector3(0, (dede == 1) ? 50 : 150);
            }
        }
       
 
        //Quay hình theo hướng bắn./.
        if (direction == 0)
        {
            
        }
        else if (direction == 1)
        {
            transform.Rotate(0, 0, -90);
        }
        else if (direction == 2)
        {
            transform.Rotate(0, 0, -180);
        }
        else
        {
            transform.Rotate(0, 0, -270);
        }

        // Kept for Update, which picks the sideways drift from it.
        _mydede = dede;

        //Load ảnh theo type//
        if(dede != 0)
        {
            // Side bullets always use this sprite, and the type switch below is skipped for them.
            thisImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/Bullets/Bullet_P4");
            thisImg.SetNativeSize();
        }else
        switch (typeOfMe)
        {
            // Types -1, 0 and 5 take their sprite from the index passed in, not from the type.
            case -1:
            case 0:
            case 5:
                thisImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/Bullets/Bullet_P" + indexParent);
                thisImg.SetNativeSize();
                return;
            case 7:
                thisImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/Buller_Player_0");
                thisImg.SetNativeSize();
                return;
            // Types 2 and 3 use an item image; type 3 starts at a tenth of its size because Update
            // grows it every frame.
            case 2:
            case 3:
                thisImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/Item" + typeOfMe);
                thisImg.SetNativeSize();
                if(typeOfMe == 3)
                {
                    thisImg.transform.localScale = Vector3.one * 0.1f;
                }
                else
                {
                    thisImg.transform.localScale = Vector3.one;
                }
                return;
            // Type 1 is a beam: a thin image stretched along its direction with a long collider.
            // It stays where it is placed and only widens until Update's timer ends it.
            case 1:
                
                thisImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/Item" + typeOfMe);
                // Vertical beams are drawn 550 tall and horizontal ones 400, while the collider is
                // 9 x 530 in both cases.
                if(direction % 2 == 0)
                {
                    thisImg.rectTransform.sizeDelta = new Vector2(4, 400 + 150);
                    thisImg.GetComponent<BoxCollider2D>().size = new Vector2(9, 530);
                }
                else
                {
                    thisImg.rectTransform.sizeDelta = new Vector2(4, 400);
                    thisImg.GetComponent<BoxCollider2D>().size = new Vector2(9, 530);
                }
                
                // This overrides the muzzle position set above so the beam starts at the right
                // edge of the shooter for each direction.
                if (direction == 0)
                {
                    transform.localPosition = new Vector3(0, 100 + 265);
                }
                else if (direction == 1)
                {
                    transform.localPosition = new Vector3(195, 100);
                }
                else if (direction == 2)
                {
                    transform.localPosition = new Vector3(0, -100 - 95);
                }
                else if (direction == 3)
                {
                    transform.localPosition = new Vector3(-195, 100 );
                }

                return;
        }
    }
    
    
    //Move object//
    void Update()
    {
        // Every type except the beam travels at delta, 600 units a second. Side bullets also drift
        // deltaDe, 40 a second, sideways: after one second an upward dede 1 bullet has moved 600
        // up and 40 right.
        if (typeOfMe != 1)
        {
            if (typeOfMe == 3)
            {
                // Grows 1.8 a second (0.03 a frame at 60 fps) and stops while the game is paused.
                thisImg.transform.localScale += Vector3.one * 1.8f * Time.deltaTime;
            }
            if (direction == 0)
            {
                if(_mydede == 0) transform.localPosition += new Vector3(0, delta) * Time.deltaTime;
                else if(_mydede == 1)transform.localPosition += new Vector3(deltaDe, delta) * Time.deltaTime;
                else transform.localPosition += new Vector3(-deltaDe, delta) * Time.deltaTime;
                // Each direction has its own screen limit (650 up, 400 right, -465 down, -400
                // left); past it the bullet returns to the pool.
                if (transform.localPosition.y > 650) OnDisableObject();
            }
            else if (direction == 1)
            {
                if (_mydede == 0) transform.localPosition += new Vector3(delta, 0) * Time.deltaTime;
                else if (_mydede == 1) transform.localPosition += new Vector3(delta,deltaDe) * Time.deltaTime;
                else transform.localPosition += new Vector3(delta, -deltaDe) * Time.deltaTime;
                if (transform.localPosition.x > 400) OnDisableObject();
            }
            else if (direction == 2)
            {
                if (_mydede == 0) transform.localPosition += new Vector3(0, -delta) * Time.deltaTime;
                else if (_mydede == 1) transform.localPosition += new Vector3(deltaDe, -delta) * Time.deltaTime;
                else transform.localPosition += new Vector3(-deltaDe, -delta) * Time.deltaTime;
                if (transform.localPosition.y < -465) OnDisableObject();
            }
            else
            {
                if (_mydede == 0) transform.localPosition += new Vector3(-delta, 0) * Time.deltaTime;
                else if (_mydede == 1) transform.localPosition += new Vector3(-delta, deltaDe) * Time.deltaTime;
                else transform.localPosition += new Vector3(-delta, -deltaDe) * Time.deltaTime;
                if (transform.localPosition.x < -400) OnDisableObject();
            }
        }
        else
        {
            // The beam lives 0.2 seconds from SetData, counted in game time, and is then returned
            // to the pool.
            counterTime += Time.deltaTime;
            if(counterTime >= 0.2f)
            {
                OnDisableObject();
            }
            else
            {
                // The width gain is (0.1 - counterTime) * 1800 a second, so the beam widens for
                // the first 0.1 s and narrows after that; at counterTime 0.05 it gains 90 a second.
                thisImg.rectTransform.sizeDelta += new Vector2(1800,0) * (0.1f - counterTime) * Time.deltaTime;
            }
        }
    }

    

    // TAG COLLIDER = "BULLET".....//
    void OnTriggerEnter2D(Collider2D other)
    {
        //Chạm vào vật phẩm//
        if (other.tag.Equals("HelpItem"))
        {
            // The item disappears whatever the bullet type, and the game controller is told one
            // was collected.
            other.gameObject.SetActive(false);

            //Lắng nghe item//
            GameControllerScript.instance.EatItem();
            

            //Vô hiệu hóa presently.///
            if (typeOfMe != 1)
            {
                // Only non-beam bullets are used up by a hit; a beam keeps going through items,
                // enemies and enemy bullets until its timer ends.
                OnDisableObject();
            }
        }

        //Chạm quái//
        else if (other.tag.Equals("Enemy"))
        {
            //Trừ máu quái//
            other.GetComponent<EnemyScript>().SubHP(Dame);

            //Nếu là đặc biệt thì rung//
            if(typeOfMe == 2)
            {
                // Only type 2 shakes the device, for 0.1 on a hit.
                GameControllerScript.instance.VibrateMe(0.1f);
            }

            //Vô hiệu hóa.//
            if (typeOfMe != 1)
            {
                OnDisableObject();
            }
        }else if (other.tag.Equals("EnemyBullet"))
        {
            //Vô hiệu hóa đạn quái//
            other.gameObject.SetActive(false);

            //Bắn hạ viên đạn enemy//
            EnemyController.instance.ActiveBulletVsBullet(transform.localPosition.x, transform.localPosition.y);

            //Vô hiệu hóa.//
            if (typeOfMe != 1)
            {
                OnDisableObject();
            }
        }
    }

    //Phá hủy đạn từ nơi khác//
    void OnDisableObject()
    {
        // Type 3 grows its scale in Update, so the scale is put back to one here before the object
        // can be reused.
        thisImg.transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }
}
