/*
 * Runs enemy waves and keeps object pools for enemies, enemy bullets, bullet-on-bullet effects and
 * tank explosions. StartNewGame hides every pooled object and loads the first spawn schedule from
 * the BornEnemy XML. LateUpdate then starts a wave, spawns its enemies one by one on their timers,
 * and waits for EnemyDead to count them all before starting the next. Each Active method reuses
 * the first inactive pooled object and falls back to a Create method that instantiates a new one.
 * A pool never shrinks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so bullets and enemies can reach the controller, for example BulletScript when
    /// its bullet hits an enemy bullet.
    /// </summary>
    public static EnemyController instance;
    
    //Vùng test đánh giá quái//
    bool isTest = false;

    #region Bullet - Enemy_________________________________

	//Parent bắn chứa viên đạn//
	public Transform bulletParent;
	List<BulletEnemyScript> bullets ;

    //Enemies//
    List<EnemyScript> enemys;

	/// <summary>
	/// Scratch flag shared by all the Active methods: set true, cleared when an inactive pooled
	/// object is found, then used to decide whether a new one is created.
	/// </summary>
	bool isNeedCreate = false;
	Object bulletPrefabs;

    Object BvBPrefab;
    List<GameObject> effBvBs;
    #endregion



    GameObject tempObject;
    BulletEnemyScript tempScript;

    #region Enemy--------------------
    EnemyScript tempEScript;

    /// <summary>
    /// One prefab per enemy type, 0 to 5, loaded in Start; CreateEnemy indexes it directly by type.
    /// </summary>
    Object[] enemyPrefabs = new Object[6];

    



    //Data//
    ReadXML _dataBornXML;
    XmlNode _born;
    XmlNode _wave;

    /// <summary>
    /// The wave ids of the current schedule node, played in order by LateUpdate.
    /// </summary>
    List<int> listPlay;

    /// <summary>
    /// Read from the schedule node: negative repeats it forever, N plays it N + 1 times, 0 plays it
    /// once.
    /// </summary>
    int counterRepeat;
    /// <summary>
    /// indexBorn picks the schedule node and indexInTurn the position in listPlay.
    /// </summary>
    int indexBorn;
    int indexInTurn;

    /// <summary>
    /// Gates the wave logic in LateUpdate; it is set by StartNewGame and not cleared in this class.
    /// </summary>
    bool isNeedCreateTurn;

    //use Trigger wave//
    bool isCompleteWave;
    XmlNode dataWave;

    //time wait to create new wave//
    float _timeToNextEnemy = 0;

    //index enemy in wave//
    int idEnemyInWave;

    //Number of enemy in wave//
    public int numberEnemyOfWave { get; set; }

    //Number of enemy in wave dead//
    public int numberEnemyDead { get; set; }
    #endregion

    #region Animation Explode Tank___________________________
    /// <summary>
    /// Explosion pools, kept in two lists because the two prefabs differ.
    /// </summary>
    List<GameObject> explodeNormals;
    List<GameObject> explodeUps;
    Object exNPrefab;
    Object exUPrefab;
    
    #endregion


    #region Text/UI__________________________________________
    //Text Wave - event//
    public Text txt_Wave;

    //Event time cho wave//
    Animator _txtWaveAnimator;

    //Đếm số wave, wave ao,...//
    static int counterNumberWave;
    #endregion
    void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
        //Bullets-----------------------------
        bullets = new List<BulletEnemyScript> ();
		bulletPrefabs = Resources.Load ("Prefabs/EnemyBullet");

        BvBPrefab = Resources.Load("Prefabs/BulletVsBullet");
        effBvBs = new List<GameObject>();

        //Enemy -----------------------------
        enemys = new List<EnemyScript>();
        // Enemy prefabs have to exist as Prefabs/Enemy0 to Enemy5 in Resources.
        for (int i = 0; i < 6; i++)
        {
            enemyPrefabs[i] = Resources.Load("Prefabs/Enemy" + i);
        }

        // Node 0 of this file holds the spawn schedule and node 1 the wave definitions.
        _dataBornXML = new ReadXML("XMLFiles/BornEnemy", -1);
        _born = _dataBornXML.getDataByIndex(0);
        _wave = _dataBornXML.getDataByIndex(1);
        listPlay = new List<int>();

        //EXPlode------------------------------
        explodeNormals = new List<GameObject>();
        explodeUps = new List<GameObject>();
        exNPrefab = Resources.Load("Prefabs/TankExplode");
        exUPrefab = Resources.Load("Prefabs/TankExplodeUp");

        //WaveText-------------------------------
        _txtWaveAnimator = txt_Wave.GetComponent<Animator>();
    }

    /// <summary>
    /// Hides every pooled object so a new game starts empty, then resets the schedule to its first
    /// node.
    /// </summary>
    public void StartNewGame()
    {
        //For Enemy//
        foreach(BulletEnemyScript b in bullets)
        {
            b.gameObject.SetActive(false);
        }

        foreach(EnemyScript e in enemys)
        {
            e.gameObject.SetActive(false);
        }

        foreach(GameObject g in effBvBs)
        {
            g.SetActive(false);
        }

        foreach (GameObject g in explodeNormals)
        {
            g.SetActive(false);
        }

        foreach (GameObject g in explodeUps)
        {
            g.SetActive(false);
        }

        indexBorn = 0;
        // -1 because LateUpdate increments before use, so the first wave played is listPlay[0].
        indexInTurn = -1;
        ReadNodeBorn(_born.ChildNodes[indexBorn]);

        isNeedCreateTurn = true;

        // Marking the wave complete makes the next LateUpdate start the first wave at once.
        isCompleteWave = true;

        // Static, so the count is shared by every instance and survives until the next
        // StartNewGame.
        counterNumberWave = 1;
    }

    //If time is enough > new wave enemy//
    void LateUpdate()
    {
        // Nothing spawns while the player is dead; timers pause too because they only count down
        // in here.
        if (!GameControllerScript.isDead && isNeedCreateTurn)
        {
            
            if (!isCompleteWave)
            {
                // All enemies of the wave have spawned; the wave ends only when the death count
                // equals the wave size exactly.
                if(idEnemyInWave >= numberEnemyOfWave)
                {
                   
                    if (numberEnemyDead == numberEnemyOfWave)
                    {
                        isCompleteWave = true;
                    }
                }
                else
                {
                    // Each child's time attribute is the wait before that child spawns, counted
                    // from the previous spawn.
                    _timeToNextEnemy -= Time.deltaTime;
                    if(_timeToNextEnemy <= 0)
                    {
                        ReadNodeEnemy(dataWave.ChildNodes[idEnemyInWave]);
                        //One enemy = QUIT= enemy + par time//
                        idEnemyInWave++;
                        if(idEnemyInWave < numberEnemyOfWave)
                        {
                            _timeToNextEnemy = float.Parse(dataWave.ChildNodes[idEnemyInWave].Attributes["time"].Value);
                        }
                        
                    }
                }
            }
            else
            {
                // Moves to the next wave id; at the end of listPlay the list wraps and the repeat
                // count decides whether to replay it or read the next schedule node.
                indexInTurn++;
                if (indexInTurn >= listPlay.Count)
                {
                    indexInTurn = 0;
                    //1-3-3-3:2,2,3,4
                    if (counterRepeat < 0)
                    {
                        // A negative repeat count keeps replaying the same list.
                        Debug.Log("Lặp vô hạn, khỏi bàn");
                    }
                    else if (counterRepeat > 0)
                    {
                        // A node with repeat count N plays N + 1 times before the next is read.
                        counterRepeat--;
                    }
                    else
                    {
                        // Reads the next schedule node, which also replaces listPlay and
                        // counterRepeat.
                        indexBorn++;
                        ReadNodeBorn(_born.ChildNodes[indexBorn]);
                    }


                    // indexInTurn has just been set to 0, so this plays the first wave of the
                    // (possibly new) list.
                    CreateWave(listPlay[indexInTurn]);

                }
                else
                {
                    CreateWave(listPlay[indexInTurn]);
                }
            }

        }
    }

    //Quản lý việc tạo ra các viên đạn//
    public void ActiveBullet(int direction, int typeofme, float dame, Vector3 position)
    {
        
        // Reuses the first inactive enemy bullet; it is activated before SetData so its components
        // are live while being set up.
        isNeedCreate = true;
        foreach (BulletEnemyScript tt in bullets)
        {
            if (!tt.gameObject.activeSelf)
            {
                isNeedCreate = false;
                tt.gameObject.SetActive(true);
                //Hiệu chỉnh viên đạn//
                tt.SetData(direction, typeofme, dame, position);
                break;
            }
        }
        if (isNeedCreate)
        {
            AddBullet(direction, typeofme, dame, position);
        }
    }

    //Tạo ra viên đạn ngoại lệ khi không đủ số lượng//
    public void AddBullet(int direction, int typeofme, float dame, Vector3 position)
    {
        // Parented to bulletParent; the zero position is replaced by SetData with the requested
        // one.
        tempObject = Instantiate(bulletPrefabs) as GameObject;
		tempScript = tempObject.GetComponent<BulletEnemyScript>();
        bullets.Add(tempScript);
        tempObject.name = "EnemyBullet";
        tempObject.transform.SetParent(bulletParent);
        tempObject.transform.localScale = Vector3.one;
        tempObject.transform.localPosition = Vector3.zero;
        tempScript.SetData(direction, typeofme, dame, position);
    }


    /// <summary>
    /// Shows a bullet-on-bullet hit effect at the given local position, reusing a hidden effect
    /// when one exists.
    /// </summary>
    public void ActiveBulletVsBullet(float _x, float _y)
    {
        isNeedCreate = true;
        foreach (GameObject gg in effBvBs)
        {
            if (!gg.activeSelf)
            {
                isNeedCreate = false;
                // z of -15 draws the effect in front of the explosions, which use -10.
                gg.transform.localPosition = new Vector3(_x, _y, -15);
                gg.SetActive(true);
                break;
            }
        }
        if (isNeedCreate)
        {
            CreateBulletVsBullet(_x, _y);
        }
    }


    //Tạo ra hiệu ứng bắn thỏ.//
    public void CreateBulletVsBullet(float _x, float _y)
    {
        tempObject = Instantiate(BvBPrefab) as GameObject;
        effBvBs.Add(tempObject);
        tempObject.name = "BulletVsBullet";
        tempObject.transform.SetParent(transform);
        // New effects are scaled by 60; reused ones keep that scale because nothing changes it.
        tempObject.transform.localScale = Vector3.one * 60;
        tempObject.transform.localPosition = new Vector3(_x, _y, -15);
    }

    //Tạo hiệu ứng tank nổ//
    public void ActiveEnemyExplode(bool isUp, float _x, float _y, int _scale = 128)
    {
        // Up explosions and normal ones come from separate pools; reused objects get their
        // position and scale set again each time.
        isNeedCreate = true;
        if (isUp)
        {
            foreach (GameObject gg in explodeUps)
            {
                if (!gg.activeSelf)
                {
                    isNeedCreate = false;
                    // Up explosions sit 35 units above the given point, the same offset
                    // CreateEnemyExplode applies.
                    gg.transform.localPosition = new Vector3(_x, _y + 35, -10);
                    gg.transform.localScale = Vector3.one * _scale;
                    gg.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            foreach (GameObject gg in explodeNormals)
            {
                if (!gg.activeSelf)
                {
                    isNeedCreate = false;
                    gg.transform.localPosition = new Vector3(_x, _y, -10);
                    gg.transform.localScale = Vector3.one * _scale;
                    gg.SetActive(true);
                    break;
                }
            }
        }
        
        if (isNeedCreate)
        {
            CreateEnemyExplode(isUp, _x, _y, _scale);
        }
    }


    //Tạo ra hiệu ứng tank nổ mới//
    public void CreateEnemyExplode(bool isUp, float _x, float _y, int _scale = 128)
    {
        // Picks the prefab by isUp and adds the object to the matching pool so ActiveEnemyExplode
        // can find it later.
        tempObject = Instantiate(isUp ? exUPrefab : exNPrefab) as GameObject;
        if (isUp)
        {
            explodeUps.Add(tempObject);
        }
        else
        {
            explodeNormals.Add(tempObject);
        }
        tempObject.name = "Explode Tank";
        tempObject.transform.SetParent(transform);
        tempObject.transform.localScale = Vector3.one * _scale;
        tempObject.transform.localPosition = new Vector3(_x, _y + (isUp ? 35 : 0), -10);
    }

    #region Read XMLFiles and push to Wave__________________
    /// <summary>
    /// Enemies are reused only from the same type, because each type comes from its own prefab.
    /// </summary>
    public void ActiveEnemy(int type, int direct)
    {
        isNeedCreate = true;
        foreach (EnemyScript tt in enemys)
        {
            if (!tt.gameObject.activeSelf && tt.TypeOfMe == type)
            {
                isNeedCreate = false;
                tt.gameObject.SetActive(true);
                //Hiệu chỉnh quái//
                tt.setDataForMe(type, direct);
                break;
            }
        }
        if (isNeedCreate)
        {
            CreateEnemy(type, direct);
        }
    }

    public void CreateEnemy(int _type, int _direct)
    {
        // type must be 0 to 5, the range of enemyPrefabs.
        tempObject = Instantiate(enemyPrefabs[_type]) as GameObject;
        tempEScript = tempObject.GetComponent<EnemyScript>();
        enemys.Add(tempEScript);
        tempObject.name = "Enemy" + _type;
        tempObject.transform.SetParent(transform);
        tempObject.transform.localScale = Vector3.one;
        tempObject.transform.localPosition = Vector3.zero;
        tempEScript.setDataForMe(_type, _direct);
    }

    //Create new enemy//
    void ReadNodeEnemy(XmlNode node)
    {
        // typeE lists alternative enemy types separated by '-'; one is picked at random. For
        // example, "1-4" gives type 1 or type 4.
        string[] strs = node.Attributes["typeE"].Value.Split('-');
        // Random.Range(0, 200) gives 0 to 199, so the remainder is a spawn direction from 0 to 3.
        int _randomDirect = Random.Range(0, 200) % 4;
        if (isTest)
        {
            ActiveEnemy(4, _randomDirect);
        }
        else ActiveEnemy(int.Parse(strs[Random.Range(0, 1000) % strs.Length]), _randomDirect);
    }

  

    //Read trunpath//
    void ReadNodeBorn(XmlNode node)
    {
        // Parses a schedule value of the form "repeat:waves". For example, "2:1,3-5" sets
        // counterRepeat to 2 and listPlay to 1 followed by either 3 or 5, chosen now rather than
        // on each replay.
        listPlay.Clear();
        string[] _randomInteger;
        string[] strs = node.Attributes["value"].Value.Split(':');
        counterRepeat = int.Parse(strs[0]);
        string[] waves = strs[1].Split(',');
        for (int i = 0; i < waves.Length; i++)
        {
            if (waves[i].Contains("-"))
            {
                _randomInteger = waves[i].Split('-');
                // Random.Range(0, 100) gives 0 to 99; the remainder picks one of the alternatives.
                listPlay.Add(int.Parse(_randomInteger[Random.Range(0, 100) % _randomInteger.Length]));
            }
            else
            {
                listPlay.Add(int.Parse(waves[i]));
            }
        }
    }

    
    /// <summary>
    /// Starts the wave at this index among the wave definitions: it shows its number, may spawn a
    /// helper item and arms the timer for its first enemy.
    /// </summary>
    void CreateWave(int idWave)
    {
        //Hiển thị Wave sẽ tạo ra//
        txt_Wave.text = "Wave: " + counterNumberWave;
        // The displayed number counts every wave started, including repeats.
        counterNumberWave++;
        _txtWaveAnimator.Play("ShowMyWave");

        isCompleteWave = false;
        dataWave = _wave.ChildNodes[idWave];
        if (dataWave.Attributes["item"] != null)
        {
            // An optional item attribute lists helper ids separated by '-', and one is picked at
            // random.
            string[] _randomInteger = dataWave.Attributes["item"].Value.Split('-');
            GameControllerScript.instance.CreateHelper(int.Parse(_randomInteger[Random.Range(0, 100) % _randomInteger.Length]));
        }

        idEnemyInWave = 0;
        // The first enemy waits an extra 3 seconds. If the children's times are 1, 2 and 0.5, they
        // spawn at 4 s, 6 s and 6.5 s.
        _timeToNextEnemy = float.Parse(dataWave.ChildNodes[idEnemyInWave].Attributes["time"].Value) + 3;

        //Record number of enemy in wave//
        numberEnemyOfWave = dataWave.ChildNodes.Count;
        // Must be reset here because EnemyDead keeps adding to it and the wave ends when it
        // matches the wave size.
        numberEnemyDead = 0;
    }

    //Hàm đã test đánh ngẫu hứng k nguyên cớ// do lười//
    public void DestroyAll()
    {
        // Only active enemies take the 1000 damage; pooled, hidden ones are left alone.
        foreach(EnemyScript e in enemys)
        {
            if (e.gameObject.activeSelf)
            {
                e.SubHP(1000);
            }
        }
    }

    //Mỗi con quái phải nổ ở tọa độ nào đó cho oai .//
    public void EnemyDead(int _type, Vector3 _posi)
    {
        // Feeds the completion check in LateUpdate, so it has to run once for each enemy of the
        // wave.
        numberEnemyDead++;

        // Type 0 gets a small up explosion at scale 50. Types 4 and 5 get full-size up explosions
        // with a 0.3 or 0.5 vibration, type 3 a normal one with a 0.2 vibration, and any other
        // type a plain normal one.
        switch (_type)
        {
            case 0:
                ActiveEnemyExplode(true, _posi.x, _posi.y, 50);
                return;
            case 4:
                ActiveEnemyExplode(true, _posi.x, _posi.y, 128);
                GameControllerScript.instance.VibrateMe(.3f);
                return;
            case 5:
                ActiveEnemyExplode(true, _posi.x, _posi.y, 128);
                GameControllerScript.instance.VibrateMe(.5f);
                return;
            case 3:
                GameControllerScript.instance.VibrateMe(.2f);
                ActiveEnemyExplode(false, _posi.x, _posi.y, 128);
                return;
            default:
                ActiveEnemyExplode(false, _posi.x, _posi.y, 128);
                return;
        }
    }
    #endregion
}
