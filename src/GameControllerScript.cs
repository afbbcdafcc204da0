/*
 * Runs the main game and its menus. Start loads the saved diamonds and settings from PlayerPrefs,
 * then shows screen 0, whose RESETGAME builds a fresh PlayerData and hides the bullet pool. While
 * screen 0 is active and the player is alive, LateUpdate counts down the weapon, shield, child and
 * frozen timers on dataOfPlayer, turns the tank in 15-degree steps after taps, and fires pooled
 * bullets on a timer. SubHP lowers HP, and at zero GameOver saves the scores, starts a shake and
 * sets isDead. When that shake ends, LateUpdate opens the save-me panel, whose countdown leads to
 * screen 5 unless SurviveMe revives the tank. HelperScript and GameOverController call back
 * through the static instance, and GameOverController also reads dataOfPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
public class GameControllerScript : MonoBehaviour
{
    /// <summary>
    /// Diamond balance. ChangeDiamond with isCreate loads it from the "DIAMONDS" key; any other
    /// call changes it and writes it back.
    /// </summary>
    public static int _DIAMOND;
    /// <summary>
    /// Replaced by a new PlayerData on every RESETGAME. It is static so GameOverController can read
    /// the score and the kill counts.
    /// </summary>
    public static PlayerData dataOfPlayer;

    /// <summary>
    /// BuyInapp sets this to "Buy pack" followed by the pack id.
    /// </summary>
    public static string textToShow = string.Empty;
    /// <summary>
    /// Assigned in Awake, which Unity runs before any Start.
    /// </summary>
    public static GameControllerScript instance;
    /// <summary>
    /// Set by GameOver and cleared by RESETGAME or a paid SurviveMe. While it is true, LateUpdate
    /// skips the gameplay timers, and the end of a shake opens the save panel.
    /// </summary>
    public static bool isDead;
    /// <summary>
    /// Facing index from 0 to 3. It wraps on each quarter turn and is passed to every bullet's
    /// SetData.
    /// </summary>
    private int directionOfMe;
    private Animator _myTankAnimator;

    // UI
    private int _Screen;
    /// <summary>
    /// ShowScreen toggles indices 0, 1, 2, 5 and 6; index 7 is the object that LateUpdate shakes.
    /// </summary>
    public GameObject[] idScreens;
    // sprite -> button menu
    public Sprite[] _imgMenuButtons;
    /// <summary>
    /// Index 3 is also used: Button_Menu_Click case 5 hides its object and ShowScreen(1) shows it
    /// again.
    /// </summary>
    public Image[] _menuButtons; // 0 : Vote , 1:Music

    /// <summary>
    /// Saved under "VoteMe". Once it is true, the vote button no longer grants diamonds.
    /// </summary>
    public bool isVote;
    public static bool isMusic;
    public Text _txtDiamondMenu;
    public Text _txtDiamondOver;
    public Text _txtDiamondShop;
    public Text _txtDiamondSave;
    // 
    // Helper plane
    public Transform YourTank, helpItem;
    // Shiled,Child
    public GameObject myShield, myChilds, myHurt, pauseObject;
    /// <summary>
    /// One object per typeOfPlayer value from 0 to 3; UpdateQuanHam keeps only the current one
    /// active.
    /// </summary>
    public GameObject[] _myTank;
    // Probability help Item
    public HelperScript helpPlane;
    /// <summary>
    /// showItem is the side from 0 to 3 picked by CreateHelper, and while it is 0 or more
    /// LateUpdate spins helpItem. typeItem is the item that EatItem applies.
    /// </summary>
    private int showItem, typeItem;
    private Image helpItemImg;
    // Your HP
    public Transform _HPImg;
    // Bullet pool
    public Transform bulletParent;
    /// <summary>
    /// A grow-only pool. CreateBullet reuses inactive entries and instantiates more only when none
    /// are free.
    /// </summary>
    private List<BulletScript> bullets;
    private bool isNeedAddNewBullet;
    private Object bulletPrefab;
    private BulletScript tempScript;
    private GameObject tempObject;
    /// <summary>
    /// counterTimeBullet is compared with dataOfPlayer.Speed and counterTimeMiniShot with
    /// TimeChildShoot. Both are reset to 0 after each shot.
    /// </summary>
    private float counterTimeBullet, counterTimeMiniShot;
    // Deltarotate
    private Vector3 v3Pos;
    /// <summary>
    /// After a tap, countRotate is 6 and deltaRotate is ±15, so six frames make one 90-degree turn.
    /// </summary>
    private int deltaRotate, countRotate;
    // vibrate
    private bool isVibrate;
    /// <summary>
    /// Remaining shake time in seconds; shakeAmount is the largest random offset applied to
    /// idScreens[7].
    /// </summary>
    private float shake = 0f;
    private float shakeAmount = 4f;

    // ItemActive
    public GameObject[] itemActives;
    /// <summary>
    /// Parallel to itemActives and indexed by the same id.
    /// </summary>
    public Text[] txtNumberItemActives;

    public Text[] txtLeaderBoards;
    public Text _myScore;
    public Text nameQuanHam, expQuanHam,namePlayer;
    public Image HuyHieu, barEXP;
    public Image bg,bg2;
    public SpriteRenderer road;

    public AudioSource[] _myaudioScources;
    public AudioSource _soundEatItem;

    // TOUCH VIDEO
    public GameObject panelSaveMe, btnWatchForFree;
    public Text txtTimeToSave, txtdiamondToSave;
    /// <summary>
    /// Starts at 1 each game and doubles after every paid revive: 1, 2, 4, and so on.
    /// </summary>
    private int diamondToSaveMe;
    /// <summary>
    /// Allows one free revive by video per game; RESETGAME clears it.
    /// </summary>
    private bool isWatchVideotoFree;
    /// <summary>
    /// The save panel counts this down from 10 seconds; Escape sets it to 0 so the panel closes on
    /// the next LateUpdate.
    /// </summary>
    private float counterTimeToSave;
    private bool isShowSaveMe;
    /// <summary>
    /// Seconds since the last tap or button press. At 180 the wait ad is shown once, until
    /// something resets the timer.
    /// </summary>
    private float counterWaitTime;

	void Awake ()
	{
		Application.targetFrameRate = 300;
		instance = this;

	}
	/// <summary>
	/// Saves the current width and height, switches the fullscreen mode, waits two frame ends for
	/// the switch to apply, then restores the saved size in the new mode.
	/// </summary>
	private IEnumerator WaitForScreenChange(bool fullscreen) {
		
		// Before changing screen mode and resolution, we save the resolution we are using
		var width = Screen.width;
		var height = Screen.height;
		
		// Now we change the screen mode ...
		Screen.fullScreen = fullscreen;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// Set the previous resolution, but keeping the screen mode
		Screen.SetResolution(width, height, Screen.fullScreen);
	}
	/// <summary>
	/// The bullets list must exist before ShowScreen(0), because RESETGAME iterates it.
	/// ChangeDiamond(0, true) loads the balance and fills all four diamond labels.
	/// </summary>
	void Start ()
	{
		ChangeDiamond (0, true);
		// Defaults to 0, meaning not voted yet.
		isVote = PlayerPrefs.GetInt ("VoteMe", 0) == 0 ? false : true;
		_menuButtons [0].sprite = isVote ? _imgMenuButtons [1] : _imgMenuButtons [0];
		// Defaults to 1, so music starts on.
		isMusic = PlayerPrefs.GetInt ("IsMusic", 1) == 1 ? true : false;
		_menuButtons [1].sprite = isMusic ? _imgMenuButtons [2] : _imgMenuButtons [3];
		helpItemImg = helpItem.GetComponent<Image> ();
		bullets = new List<BulletScript> ();
		bulletPrefab = Resources.Load ("Prefabs/PlayerBullet");
		FenvoRoManage.StartService ();
		ShowScreen (0);
		RalreTixController.ShowBannerBot ();
	}

    void Update()
    {
        // With the save panel open, Escape only ends its countdown. On screen 1 it quits, on
        // screen 0 it toggles pause, and on any other screen it returns to screen 1.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			if (isShowSaveMe) {
				counterTimeToSave = 0f;
			} else {
				if (_Screen == 1) {
					Application.Quit ();
				} else if (_Screen == 0) {
					// This file only ever sets timeScale to 1 or 0, so 1 - timeScale flips between
					// playing and paused.
					Time.timeScale = 1f - Time.timeScale;
					pauseObject.SetActive (Time.timeScale == 1f ? false : true);
					if (Time.timeScale == 0f) {
						RalreTixController.ShowAdsPause ();
					}
				} else {
					ShowScreen (1);
				}
			}
        }
    }

	void LateUpdate ()
	{
		// Once the timer reaches 180 the outer check fails, so the ad fires once until a tap or
		// button press resets the timer.
		if (counterWaitTime < 180) {
			counterWaitTime += Time.deltaTime;
			if (counterWaitTime >= 180) {
				RalreTixController.ShowAdsWait ();
			}
		}
		if (isShowSaveMe) {
			counterTimeToSave -= Time.deltaTime;
			// Shows the remaining time truncated to whole seconds, so 9.7 displays as 9.
			txtTimeToSave.text = ((int)counterTimeToSave).ToString ();
			if (counterTimeToSave < 0f) {
				isShowSaveMe = false;
				panelSaveMe.SetActive (false);
				ShowScreen (5);
			}
		} else {
			if (_Screen == 0 && !isDead) {
				// Applies one 15-degree step per frame until countRotate reaches 0.
				if (countRotate > 0) {
					countRotate--;
					YourTank.Rotate (0f, 0f, deltaRotate);
				}
				// helpItem - Quay
				if (showItem >= 0) {
					helpItem.Rotate (0, 0, 2);
				}
				// Weapon
				if (dataOfPlayer.Weapon >= 0) {
					dataOfPlayer.TimeWeapon -= Time.deltaTime;
					if (dataOfPlayer.TimeWeapon <= 0f) {
						// Weapon expiry is handed to dataOfPlayer.EatItem(-1).
						dataOfPlayer.EatItem (-1);
					}
				}
				// Protected
				if (dataOfPlayer.isProtected) {
					myShield.transform.Rotate (0f, 0f, 1f);
					dataOfPlayer.TimeShield -= Time.deltaTime;
					if (dataOfPlayer.TimeShield <= 0f) {
						dataOfPlayer.isProtected = false;
						myShield.SetActive (false);
					}
				}
				// Child
				if (dataOfPlayer.isHaveChild) {
					dataOfPlayer.TimeChild -= Time.deltaTime;
					if (dataOfPlayer.TimeChild <= 0f) {
						dataOfPlayer.isHaveChild = false;
						myChilds.SetActive (false);
					}
				}
				// Frozen
				if (dataOfPlayer.isFrozen) {
					dataOfPlayer.TimeFrozen -= Time.deltaTime;
					if (dataOfPlayer.TimeFrozen <= 0f) {
						dataOfPlayer.isFrozen = false;
					}
				}
				// Call Bullet
				counterTimeBullet += Time.deltaTime;
				// The counter resets to 0 rather than subtracting Speed, so overshoot is dropped.
				// For example, with Speed 0.5, a shot at 0.52 means the next one comes a full 0.5
				// seconds later.
				if (counterTimeBullet >= dataOfPlayer.Speed) {
					CreateBullet ();
					counterTimeBullet = 0f;
				}
				// Call bullet Child
				if (dataOfPlayer.isHaveChild) {
					counterTimeMiniShot += Time.deltaTime;
					if (counterTimeMiniShot >= dataOfPlayer.TimeChildShoot) {
						CreateBullet (true);
						counterTimeMiniShot = 0f;
					}
				}
			}
			// The shake runs outside the screen-0 check but pauses while timeScale is 0. Each
			// frame moves idScreens[7] to a random point within shakeAmount of its origin.
			if (isVibrate && Time.timeScale != 0) {
				if (shake > 0f) {
					idScreens [7].transform.localPosition = Random.insideUnitCircle * shakeAmount;
					shake -= Time.deltaTime;
				} else if (isDead) {
					isVibrate = false;
					idScreens [7].transform.localPosition = Vector3.zero;
					isShowSaveMe = true;
					panelSaveMe.SetActive (true);
					if (!isWatchVideotoFree) {
						btnWatchForFree.SetActive (true);
					} else {
						btnWatchForFree.SetActive (false);
					}
					txtdiamondToSave.text = diamondToSaveMe.ToString ();
					// Remove All EnemyBullet
					EnemyController.instance.DestroyAll ();
				}
			}
		}
	}

	void OnMouseDown () {
		counterWaitTime = 0f;
		// A tap while paused only unpauses. It does not also turn the tank.
		if (pauseObject.activeSelf) {
			pauseObject.SetActive(false);
			Time.timeScale = 1f;
		} else {
			v3Pos = Input.mousePosition;
			// Taps are ignored while a turn is still in progress.
			if (countRotate <= 0) {
				// Screen.width / 2 is integer division; at width 768, taps below x = 384 turn one
				// way and the rest turn the other.
				if (v3Pos.x < (Screen.width / 2)) {
					countRotate = 6;
					deltaRotate = 15;
					// A left-half tap adds +15 degrees per step and lowers the index, wrapping
					// from 0 to 3. A right-half tap does the opposite, wrapping from 3 to 0.
					directionOfMe -= 1;
					if (directionOfMe < 0) {
						directionOfMe = 3;
					}
				} else {
					countRotate = 6;
					deltaRotate = -15;
					directionOfMe += 1;
					if (directionOfMe > 3) {
						directionOfMe = 0;
					}
				}
			}
		}
	}
    // New Game
    private void RESETGAME()
    {
        // Called only from ShowScreen(0). It restores the per-game revive state (cost 1, a
        // 10-second countdown, free video unused), builds a new PlayerData, hides all pooled
        // bullets, restarts the enemies and refills the HP bar.
        Debug.Log("RESET GAME");
		diamondToSaveMe = 1;
		isWatchVideotoFree = false;
		counterTimeToSave = 10f;
        isShowSaveMe = false;
        // reset isDead
		isDead = false;
		myHurt.SetActive(false);
		helpItem.gameObject.SetActive(false);
		YourTank.localRotation = Quaternion.identity;
		directionOfMe = 0;
        // PlayerData
		dataOfPlayer = new PlayerData ();
		_myScore.text = "0";
		counterTimeBullet = 0f;
        // Dua tat ca BulletPool ve Hide
        foreach (BulletScript bu in bullets)
        {
			bu.gameObject.SetActive (false);
		}
        // EnemyControl
		EnemyController.instance.StartNewGame();
		// HP
		_HPImg.parent.gameObject.SetActive(true);
		// The bar's x scale tracks HP directly, since SubHP sets x to the remaining HP, so 100
		// draws a full bar.
		_HPImg.localScale = new Vector3(100.0f, 35.0f, 1f);
		countRotate = 0;
		deltaRotate = 0;
		// Runs before the animator lookup because it can change typeOfPlayer.
		UpdateQuanHam ();
		_myTankAnimator = _myTank [dataOfPlayer.typeOfPlayer].GetComponent<Animator> ();
		StartCoroutine(ShowLeaderBoard ());
    }

    // Use Button to create bullets 
    // is Dao :))
    private void CreateBullet(bool isDe = false)
    {
		// Bullet Active
		if (dataOfPlayer.Weapon < 1) {
			// Any Weapon below 1 uses sound 0; otherwise the weapon number indexes
			// _myaudioScources, so that array needs an entry for each weapon id used.
			_myaudioScources [0].Play ();
		} else {
			_myaudioScources [dataOfPlayer.Weapon].Play ();
		}
        // A normal shot needs one bullet, with its weapon and damage taken from dataOfPlayer. A
        // child shot (isDe) needs two, with kinds 1 and 2, weapon 6 and damage 3. The flag stays
        // true while the pool has not supplied everything needed.
        isNeedAddNewBullet = true;
        // Counts the child bullets still needed. The first inactive bullet gets kind 1; the second
        // gets kind 2 and ends the scan.
        int countIdBullet = 2;
        foreach (BulletScript bu in bullets)
        {
            if (!bu.gameObject.activeSelf)
            {
                // Dao
                bu.gameObject.SetActive(true);
                if (isDe)
                {
                    countIdBullet--;
                    if (countIdBullet <= 0)
                    {
                        bu.SetData(dataOfPlayer.typeOfPlayer, directionOfMe, 6, 3f, 2);
                        isNeedAddNewBullet = false;
                        break;
                    }
                    else
                    {
                        bu.SetData(dataOfPlayer.typeOfPlayer, directionOfMe, 6, 3f, 1);
                    }
                }
                else
                {
                    bu.SetData(dataOfPlayer.typeOfPlayer, directionOfMe, dataOfPlayer.Weapon, dataOfPlayer.Dame, 0);
                    isNeedAddNewBullet = false;
                    break;
                }
            }
        }
        // If the pool supplied one child bullet, countIdBullet is 1 and only the kind-2 bullet is
        // created here. If it supplied none, the count is still 2, so the block at 371 also
        // creates the kind-1 bullet.
        if (isNeedAddNewBullet)
        {
            // dao : none mini 2 bullet
            tempObject = (GameObject)Instantiate(bulletPrefab);
            tempScript = tempObject.GetComponent<BulletScript>();
            bullets.Add(tempScript);
            tempObject.name = "Bullet";
            // The bullet is parented first, then reset to unit scale and local zero, so it starts
            // at bulletParent's origin.
            tempObject.transform.SetParent(bulletParent);
            tempObject.transform.localScale = Vector3.one;
            tempObject.transform.localPosition = Vector3.zero;
            if (isDe)
            {
                tempScript.SetData(dataOfPlayer.typeOfPlayer, directionOfMe, 6, 3f, 2);
            }
            else
            {
                tempScript.SetData(dataOfPlayer.typeOfPlayer, directionOfMe, dataOfPlayer.Weapon, dataOfPlayer.Dame, 0);
            }
            // Neu la dao thi create them 1 cai
            if (isDe && countIdBullet == 2)
            {
                tempObject = (GameObject)Instantiate(bulletPrefab);
                tempScript = tempObject.GetComponent<BulletScript>();
                bullets.Add(tempScript);
                tempObject.name = "Bullet";
                tempObject.transform.SetParent(bulletParent);
                tempObject.transform.localScale = Vector3.one;
                tempObject.transform.localPosition = Vector3.zero;
                tempScript.SetData(dataOfPlayer.typeOfPlayer, directionOfMe, 6, 3f, 1);
            }
        }
    }

    // Button Event
    /// <summary>
    /// 
    /// 0 : Vote/ Like
    /// 1: Rank
    /// 2 : Music On/OFF
    /// 3: NoAds
    /// 4: TurnBack
    /// 5 : View Ads
    /// 6: Share
    /// 7: Tank
    /// 8: Road
    /// 9: Diamond
    /// </summary>
    /// <param name="id">Index</param>
    public void Button_Menu_Click(int id)
    {
		// Every menu button resets the idle-ad timer.
		counterWaitTime = 0f;
        switch (id)
        {
            case 0: // Vote / Like
                // The first press saves VoteMe, grants 200 diamonds and calls
                // FenvoRoManage.VoteMe. Later presses only open the page.
                if (!isVote)
                {
                    // Vote
                    Debug.Log("Vote");
                    isVote = !isVote;
                    PlayerPrefs.SetInt("VoteMe", isVote ? 1 : 0);
                    _menuButtons[0].sprite = isVote ? _imgMenuButtons[1] : _imgMenuButtons[0];
                    ChangeDiamond(200, false);
                    FenvoRoManage.VoteMe();
                }
                else
                {
                    // Like
                    Debug.Log("Like");
					Application.OpenURL("fb://page/123456789012345");
                }
                break;
            case 1: // Rank
                Debug.Log("Rank");
                FenvoRoManage.ShowRank2(dataOfPlayer.MyScore);
                break;
            case 2: // Music On/OFF
                Debug.Log("Music");
                isMusic = !isMusic;
                PlayerPrefs.SetInt("IsMusic", isMusic ? 1 : 0);
                _menuButtons[1].sprite = isMusic ? _imgMenuButtons[2] : _imgMenuButtons[3];
                break;
            case 3: // NoAds
                Debug.Log("NoAds");
                ShowScreen(4);
                break;
            case 4: // TurnBack
                ShowScreen(0);
                break;
            case 5: // View Ads
                FenvoRoManage.ViewAds();
                // The button stays hidden until ShowScreen(1) shows it again.
                _menuButtons[3].gameObject.SetActive(false);
                break;
            case 6: // Share
                Debug.Log("Share");
                StartCoroutine(FenvoRoManage.ShareGame("Hot game", string.Empty, "Do you want to play game with me? https://play.google.com/store/apps/details?id=com.example.tankgame"));
                break;

            case 7: // Tank
                Debug.Log("Tank");
                ShowScreen(2);
                break;

            case 8: // Road
                Debug.Log("Road");
                ShowScreen(3);
                break;

            case 9: // Diamond
                Debug.Log("Diamond");
                ShowScreen(4);
                break;
        }

    }

    public void Button_Shop_Click(int id)
    {
		// Only id 0 is handled; it returns to screen 1.
		counterWaitTime = 0f;
        if (id == 0)
            ShowScreen(1);
    }

    // Show Screen
    /// <summary>
    /// 0 : Main game
    /// 1 : Over
    /// 2 : Shop -> Default
    /// 3 : Shop -> Road
    /// 4: Buy Diamond
    /// 5: Save me
    /// </summary>
    /// <param name="idScreen">Index Screen</param>
    public void ShowScreen(int idScreen)
    {
        // _Screen is updated first, so Update and LateUpdate act on the new screen from their next
        // call.
        _Screen = idScreen;
        // Cases 2 and 3 toggle the same objects, and case 4 also shows idScreens[5]. Case 5 hides
        // only the game and shows the save result, leaving the other screens as they were.
        switch (idScreen)
        {
            case 0:
				// Game main
                idScreens[0].SetActive(true);
                idScreens[1].SetActive(false);
                idScreens[2].SetActive(false);
				idScreens[6].SetActive(false);
                // Every switch to screen 0 starts a fresh game; there is no resume.
                RESETGAME();
                break;
            case 1:
                idScreens[0].SetActive(false);
                idScreens[1].SetActive(true);
                idScreens[2].SetActive(false);
                idScreens[6].SetActive(false);
                _menuButtons[3].gameObject.SetActive(true);
                break;
            case 2:
                idScreens[0].SetActive(false);
                idScreens[1].SetActive(false);
                idScreens[2].SetActive(true);
                idScreens[5].SetActive(false);
                break;
            case 3:
                idScreens[0].SetActive(false);
                idScreens[1].SetActive(false);
                idScreens[2].SetActive(true);
                idScreens[5].SetActive(false);
                break;
            case 4:
                idScreens[0].SetActive(false);
                idScreens[1].SetActive(false);
                idScreens[2].SetActive(true);
                idScreens[5].SetActive(true);
                break;
			case 5:
				idScreens[0].SetActive(false);
				idScreens[6].SetActive(true);
				break;
            default:
                break;
        }
    }

    // Create item help -> HelperScript call Back
    /// <summary>
    /// Creates the helper.
    /// </summary>
    /// <param name="_type">Type.</param>
    public void CreateHelper(int _type)
    {
        // Random.Range with ints returns 0 to 1249, so the % 4 picks a side from 0 to 3. Sides 0
        // and 1 come up 313 times in 1250 and sides 2 and 3 come up 312 times.
        showItem = Random.Range(0, 1250) % 4;
        typeItem = _type;
        helpPlane.gameObject.SetActive(true);
        helpPlane.SetData(showItem, typeItem);
    }

    // HelperScript call Back : Item fall
    public void ShowItem(int type, int posi)
    {
        helpItem.gameObject.SetActive(true);
        // Loads the icon by appending the item type to the file name. A posi of -1 parks the item
        // off-screen at y 1000, and any value outside -1 to 3 leaves the previous position.
        helpItemImg.sprite = Resources.Load<Sprite>("Image/GamePage/Object/icon_Item" + type);
        helpItemImg.SetNativeSize();
        switch (posi)
        {
            case -1:
                // ShowOut
                helpItem.localPosition = new Vector3(0f, 1000f);
                break;
            case 0:
                helpItem.localPosition = new Vector3(0f, 400f); // top
                break;
            case 1:
                helpItem.localPosition = new Vector3(300f, 100f); // right
                break;
            case 2:
                helpItem.localPosition = new Vector3(0f, -200f); // bot
                break;
            case 3:
                helpItem.localPosition = new Vector3(-300f, 100f); // left
                break;
        }
    }

    // Call at here : item will be use same code E Controller IsTrigger
    public void EatItem()
    {
        // Applies typeItem, the type stored by the last CreateHelper call.
        dataOfPlayer.EatItem(typeItem);
		_soundEatItem.Play ();
    }

    // Get hurted
    /// <summary>
    /// Subs the HP.
    /// </summary>
    /// <param name="dame">Dame.</param>
    public void SubHP(float dame)
    {
        // Damage is ignored once HP is at or below 0, which keeps GameOver from running twice, and
        // also while the shield is up.
        if (dataOfPlayer.HP > 0)
        {
            if (dataOfPlayer.isProtected)
            {
                Debug.Log("Đang được bảo vệ, không chịu sát thương");
            }
            else
            {
				// For example, HP 30 taking 40 damage drops to -10 and triggers GameOver, while HP
				// 100 taking 25 drops to 75 and the bar's x scale becomes 75.
				dataOfPlayer.HP -= dame; // Damage from enemy
                if (dataOfPlayer.HP <= 0)
                {
                    GameOver();
                }
                else
                {
                    _HPImg.localScale = new Vector3(dataOfPlayer.HP, 35f, 1f);
                    myHurt.SetActive(true);
                }
            }
        }
    }

    // If HP = 0 CC set all
    private void GameOver()
    {
        // The one-second shake has to finish in LateUpdate before the save panel appears.
        VibrateMe(1f);
        Debug.Log("curBest " + dataOfPlayer.BestScore + " ; curScore " + dataOfPlayer.MyScore);
        // The best score only ever rises; it is saved under "BESTSCORE" together with experience
        // under "MyExp".
        dataOfPlayer.BestScore = Mathf.Max(dataOfPlayer.BestScore, dataOfPlayer.MyScore);
		Debug.Log (dataOfPlayer.BestScore);
        PlayerPrefs.SetInt("BESTSCORE", dataOfPlayer.BestScore);
        // Luu exp
        PlayerPrefs.SetInt("MyExp", dataOfPlayer.myExp);
        // Neu co child cong CC
        if (dataOfPlayer.isHaveChild)
        {
            dataOfPlayer.isHaveChild = false;
            myChilds.SetActive(false);
        }
        _HPImg.parent.gameObject.SetActive(false);
        _myTank[dataOfPlayer.typeOfPlayer].SetActive(false);
        // Hieu ung no
		EnemyController.instance.ActiveEnemyExplode(false, transform.localPosition.x, transform.localPosition.y+100f, 150);
        // Set IsDead
        isDead = true;
        RalreTixController.ShowAdsFullOver();
    }

    public void VibrateMe(float time = 0.4f)
    {
        isVibrate = true;
        // Each call restarts the shake with the given time rather than adding to what is left.
        shake = time;
    }

    // DoubleSpeed of AttackAnimation
    /// <summary>
    /// Doubles the speed attack animation.
    /// </summary>
    /// <param name="_speed">Speed.</param>
    public void ChangeSpeedAttackAnimation(float _speed = 1f)
    {
        // _myTankAnimator is only assigned in RESETGAME, so it can be null before the first game.
        if (_myTankAnimator != null)
        {
            _myTankAnimator.speed = _speed;
        }
    }

    public void ChangeDiamond(int AddDiamond, bool isCreate = false)
    {
        // With isCreate, the balance is loaded (defaulting to 100) without saving, and AddDiamond
        // is ignored. Otherwise the amount is added, negative to spend, and saved. All four labels
        // refresh either way.
        if (isCreate)
        {
            _DIAMOND = PlayerPrefs.GetInt("DIAMONDS", 100);
        }
        else
        {
            _DIAMOND += AddDiamond;
            PlayerPrefs.SetInt("DIAMONDS", _DIAMOND);
        }
        _txtDiamondMenu.text = _DIAMOND.ToString();
        _txtDiamondOver.text = _DIAMOND.ToString();
        _txtDiamondShop.text = _DIAMOND.ToString();
        _txtDiamondSave.text = _DIAMOND.ToString();
    }

    /// <summary>
    /// Formats the number with a dot between groups of three digits.
    /// </summary>
    /// <returns>The number.</returns>
    /// <param name="number">Number.</param>
    private string FormatNumber(int number)
    {
        string numberTexts = number.ToString();
        // Dots are inserted from right to left so that earlier inserts do not shift later
        // positions: 1234567 becomes 1234.567 at i = 4, then 1.234.567 at i = 1.
        for (int i = numberTexts.Length - 3; i > 0; i -= 3)
        {
            numberTexts = numberTexts.Insert(i, ".");
        }
        return numberTexts;
    }

    // ItemActive
    public void ShowItemActive(int id, int val)
    {
        // A val of 0 or less hides the button. A val of 1 shows BtnActive0 with no count, and
        // anything higher shows BtnActive1 with the number.
        if (val <= 0)
            itemActives[id].SetActive(false);
        else
        {
            itemActives[id].SetActive(true);
            if (val == 1)
            {
                itemActives[id].GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/GamePage/UI/BtnActive0");
                txtNumberItemActives[id].text = string.Empty;
            }
            else
            {
                itemActives[id].GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/GamePage/UI/BtnActive1");
                txtNumberItemActives[id].text = val.ToString();
            }
        }
    }

    // id : 0 : add 1 bullet, 1 : 1 h protected
    /// <summary>
    /// Uses the item active.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void UsingItemActive(int id)
    {
        Debug.Log("id : " + id);
        // Ids 0 and 1 map to items 4 and 5; any other id maps to item 6. All three pass true as
        // the second argument.
        if (id == 0)
        {
            // down
            dataOfPlayer.EatItem(4, true);
        }
        else if (id == 1)
        {
            // right
            dataOfPlayer.EatItem(5, true);
        }
        else
        {
            // left
            dataOfPlayer.EatItem(6, true);
        }
    }

    // AddMyScore -> Call from EnemyControl
    /// <summary>
    /// Adds my score.
    /// </summary>
    /// <param name="val">Value.</param>
    public void AddMyScore(int val)
    {
        // A value below 1 is raised to 1, so every call adds at least one point to both score and
        // experience.
        if (val < 1)
            val = 1;
        dataOfPlayer.MyScore += val;
        _myScore.text = FormatNumber(dataOfPlayer.MyScore);

        // bien thanh gun .. chien et do
        dataOfPlayer.myExp += val;
        UpdateQuanHam ();
    }

	// capnhat ham 
	private void UpdateQuanHam ()
	{

        // When GetNameQuanHam reports a change, the new name, PlayerData.idPlayer and
        // PlayerData.mapBG for idQuanham choose the tank, the badge sprite and the map sprites.
        if (dataOfPlayer.GetNameQuanHam())
        {
            // Neu them ham
            nameQuanHam.text = dataOfPlayer.myCurrentName;
            dataOfPlayer.typeOfPlayer = PlayerData.idPlayer[dataOfPlayer.idQuanham];
            // Play Change
            for (int i = 0; i <= 3; i++)
            {
                if (dataOfPlayer.typeOfPlayer == i)
                {
                    _myTank[i].SetActive(true);
                }
                else
                {
                    _myTank[i].SetActive(false);
                }
            }
            HuyHieu.sprite = Resources.Load<Sprite>("Image/Quan ham/" + dataOfPlayer.myCurrentName);
            HuyHieu.SetNativeSize();
            bg.sprite = Resources.Load<Sprite>("Image/GamePage/backgrounds/map"+ PlayerData.mapBG[dataOfPlayer.idQuanham] + "/BG");
			bg2.sprite = bg.sprite;
            road.sprite = Resources.Load<Sprite>("Image/GamePage/backgrounds/map" + PlayerData.mapBG[dataOfPlayer.idQuanham] + "/Road");
        }
		// Experience is capped at 9999999 and then shown as MAX instead of a fraction.
		if (dataOfPlayer.myExp >= 9999999) {
			dataOfPlayer.myExp = 9999999;
			expQuanHam.text = "MAX";
		} else {
			expQuanHam.text = dataOfPlayer.myExp + "/" + dataOfPlayer.nextExp;
		}
        // The float cast prevents integer division; 250 out of 1000 fills a quarter of the bar.
        barEXP.fillAmount = (float)dataOfPlayer.myExp / dataOfPlayer.nextExp;
	}

    IEnumerator ShowLeaderBoard()
    {
		// Hides the first label's grandparent panel, waits for the frame end, then clears five
		// labels, so txtLeaderBoards needs at least five entries.
		txtLeaderBoards[0].transform.parent.parent.gameObject.SetActive (false);
		namePlayer.text = string.Empty;
		yield return new WaitForEndOfFrame();
		for (int i = 0; i<5; i++) {
			txtLeaderBoards[i].text = string.Empty;
		}
    }

	// Diem danh quai cho 1 lan
	public void EndGame ()
	{
		// Deals 100 damage, which ends the game for any HP of 100 or less unless the shield is up.
		SubHP (100f);
	}
	// CC goi vao khi an nut Chet cho coi
	public void SurviveMe(bool isFree)
	{
		counterWaitTime = 0f;
		// The free path marks the video as used, plays it and hides its button. It does not revive
		// the tank or close the panel.
		if (isFree) {
			isWatchVideotoFree = true;
			FenvoRoManage.ViewAds ();
			btnWatchForFree.SetActive (false);
		} else {
			if (_DIAMOND >= diamondToSaveMe) {
				ChangeDiamond (-diamondToSaveMe);
				diamondToSaveMe *= 2;
			} else {
				// If diamonds are short, a pack is chosen by the shortfall and the method returns
				// with the panel still open. For example, a cost of 4 with a balance of 1 is short
				// by 3, so it picks pack 1.
				int lackOfDiamond = diamondToSaveMe - _DIAMOND;
				if (lackOfDiamond < 50) {
					BuyInapp (1);
				} else if (lackOfDiamond < 312) {
					BuyInapp (2);
				} else if (lackOfDiamond < 750) {
					BuyInapp (3);
				} else {
					BuyInapp (4);
				}
				return;
			}
			// A paid revive closes the panel, re-arms the 10-second countdown and restores HP to
			// 100 along with the bar and the tank.
			isShowSaveMe = false;
			panelSaveMe.SetActive (false);
			// Recontinue
			counterTimeToSave = 10f;
			dataOfPlayer.HP = 100f;
			_HPImg.parent.gameObject.SetActive (true);
			_HPImg.localScale = new Vector3 (dataOfPlayer.HP, 35, 1f);
			_myTank [dataOfPlayer.typeOfPlayer].SetActive (true);
			isDead = false;
		}
	}

	public void BuyInapp(int id)
	{
		counterWaitTime = 0f;
		// Also resets the idle-ad timer.
		GameControllerScript.textToShow = "Buy pack" + id;
	}
}
