using UnityEngine;
using UnityEngine.UI;

//Hàm cho đạn của quái//
public class BulletEnemyScript : MonoBehaviour {

    //Sát thương//
    float Dame = 0;

    /// <summary>
    /// Direction codes 0 to 3 select the move axis in Update; any other value keeps the rotation
    /// from the final else branch but never moves.
    /// </summary>
    int direction;
    int typeOfMe;
    Image thisImg;

    //1 chiều độ dài//
    float delta = -400;

    //Thiết lập dữ liệu cho viên đạn//
    public void SetData(int direction, int typeofme, float dame, Vector3 position)
    {
        // Pooled bullets are reused, so the collider size, image and rotation are reset on every
        // SetData call instead of once.
        GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
        if (thisImg == null)
        {
            thisImg = GetComponent<Image>();
        }
        // Rotation is cleared first because transform.Rotate below adds to the current rotation,
        // and a reused bullet would otherwise keep its previous turn.
        transform.localRotation = Quaternion.identity;
        this.direction = direction;
        typeOfMe = typeofme;
        Dame = dame;

        //Set vị trí//
        transform.localPosition = position;

        //Load viên đạn hình ảnh theo loại và thiết lập kích cỡ hợp lý//
        thisImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/Bullets/Bullet_E" + typeOfMe);
        thisImg.SetNativeSize();

        //Xoay viên đạn theo hướng bắn//
        if (direction == 0)
        {
            transform.Rotate(0, 0, -180);
        }
        else if (direction == 1)
        {
            transform.Rotate(0, 0, 90);
        }
        else if (direction == 2)
        {
        }
        else
        {
            transform.Rotate(0, 0, 270);
        }
    }

    //Di chuyển viên đạn theo hướng bắn//
    void Update()
    {
        // delta is negative, so direction 0 moves down and 1 moves left; at -400 a bullet covers
        // 400 units per second.
        if (direction == 0)
        {
            transform.localPosition += new Vector3(0, delta) * Time.deltaTime;
        }
        else if (direction == 1)
        {
            transform.localPosition += new Vector3(delta, 0) * Time.deltaTime;
        }
        else if (direction == 2)
        {
            transform.localPosition += new Vector3(0, -delta) * Time.deltaTime;
        }
        else if (direction == 3)
        {
            transform.localPosition += new Vector3(-delta, 0) * Time.deltaTime;
        }
    }

    //Chạm vào game object có TAG -> "Tank"//
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Tank"))
        {
            GameControllerScript.instance.SubHP(Dame);
            // The bullet disables itself only on a hit with the tank; nothing in this class
            // disables it when it leaves the screen.
            gameObject.SetActive(false);
        }
    }

    //Disable object//
    void OnDisableObject()
    {
        gameObject.SetActive(false);
    }
}
