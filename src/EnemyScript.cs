/*
 * Drives one enemy tank. setDataForMe sets its stats, spawn edge and facing, and LateUpdate then
 * moves it each frame along that direction until the player's tank is within attack range, when it
 * fires through EnemyController. A shared frozen flag in the player's data pauses movement and
 * animation and shows a "Frozen" child object until the flag clears. Type 4 keeps patrolling,
 * firing once per leg and reversing at the board edges through NeedTurn. SubHP lowers health,
 * briefly shows a health bar, and on death reports the kill and score and deactivates the object.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour {
	public int TypeOfMe;
	public EnemyData dataEnemy;
	public GameObject hpBoss;
	public GameObject hpCur;
	bool isAvailableShot;
	float counterTimeToShot;
	GameObject _frozen;
	Animator _animator;
	AudioSource _audio;

	void Start()
	{
		// Type 5 never looks up an Animator, so the code below guards animator calls for that
		// type.
		if(TypeOfMe!=5)
			_animator = GetComponentInChildren<Animator>();
		_frozen = transform.FindChild("Frozen").gameObject;
		_frozen.SetActive(false);
		isChangeStage = false;
	}

	public void setDataForMe(int idType,int direction)
	{
		isTurn = false;
		if(dataEnemy==null)
		{
			dataEnemy = new EnemyData();
			if(TypeOfMe!=5)
				_animator = GetComponentInChildren<Animator>();
			if(_audio==null)
			{
				_audio = GetComponent<AudioSource>();
				_audio.mute = !GameControllerScript.isMusic;
			}
		}
		// For type 5 the passed direction is replaced: Random.Range(0,100)%2 is 0 or 1, and times
		// 2 that gives 0 or 2, so it only enters from the top or bottom edge.
		if(idType==5)
			direction = Random.Range(0,100)%2 *2;

		isAvailableShot = false;
		counterTimeToShot = 0;

		dataEnemy.Direction = direction;
		dataEnemy.typeEnemy = idType;
		switch(dataEnemy.typeEnemy)
		{
		case 0:
			dataEnemy.setData(10,120,2.25f,130,2);
			_animator.Play("di binh thuong");
			break;
		case 1:
			dataEnemy.setData(30,100,3.75f,350,5);
			if(direction%2==0)
			{
				dataEnemy.RangeAtk = 500;
			}
			// Types 1 to 3 start with their animation stopped, and LateUpdate sets the speed to 1
			// once they begin shooting.
			_animator.speed = 0;
			break;
		case 2:
			dataEnemy.setData(45,90,2.75f,210,3);
			_animator.speed = 0;
			break;
		case 3:
			dataEnemy.setData(75,80,3.5f,300,5);
			_animator.speed = 0;
			break;
		case 4:
			dataEnemy.setData(50,180,0.75f,160,2);
			break;
		case 5:
			dataEnemy.setData(150,90,3.25f,410,4);
			break;
		}
		transform.localRotation = Quaternion.identity;
		// Both rotations are reset before the new Rotate calls below, so a reused object does not
		// add this spawn's rotation to the last one.
		hpBoss.transform.localRotation = Quaternion.identity;

		int rotateZ = 0;
		// Direction 0 spawns at the top, turned 180 degrees, 1 at the right, 3 at the left, and
		// any other value, including 2, at the bottom with no turn.
		switch(direction)
		{
			case 0:
				rotateZ = 180;
				this.transform.localPosition = new Vector3(0,690);
				break;
			case 1:
				rotateZ = 90;
				this.transform.localPosition = new Vector3(435,100);
				break;
			case 3:
				rotateZ = -90;
				this.transform.localPosition = new Vector3(-435,100);
				break;
			default:
				this.transform.localPosition = new Vector3(0,-500);
				break;
		}
		transform.Rotate(0,0,rotateZ);
		// The health bar is turned by the opposite angle, which cancels the body's rotation. It
		// stays hidden until the first hit.
		hpBoss.transform.Rotate(0,0,-rotateZ);
		hpBoss.SetActive(false);
	}
	bool isChangeStage,isShowHP,isTurn;
	int counterTurn;
	void LateUpdate()
	{
		if(GameControllerScript.dataOfPlayer.isFrozen==false)
		{
			// isChangeStage is set while frozen, so this block runs once, on the first frame after
			// the freeze ends. It restores animation by type: types 0 and 4 always animate, and
			// types 1 to 3 only if they were already firing.
			if(isChangeStage)
			{
				if(TypeOfMe==5)
				{
				}
				else if(TypeOfMe==4 || TypeOfMe==0)
				{
					_animator.speed = 1;
				}
				else
				{
					if(isAvailableShot)
						_animator.speed = 1;
					else
						_animator.speed = 0;
				}
				_frozen.SetActive(false);
				isChangeStage = false;
			}
			if(TypeOfMe == 4)
			{
				if(!isTurn)
				{
					if(dataEnemy.Direction==0)
					{
						transform.localPosition += new Vector3(0,- dataEnemy.MoveSpeed)*Time.deltaTime;
						if(transform.localPosition.y < -465)
						{
							NeedTurn();
						}
					}
					
					else if(dataEnemy.Direction==1)
					{
						// Horizontal moves are scaled by 0.65, so the tank crosses the board more
						// slowly sideways than vertically.
						transform.localPosition += new Vector3(- dataEnemy.MoveSpeed,0)*Time.deltaTime*.65f;
						if(transform.localPosition.x < -400)
						{
							NeedTurn();
						}
					}
					else if(dataEnemy.Direction==2)
					{
						transform.localPosition += new Vector3(0,dataEnemy.MoveSpeed)*Time.deltaTime;
						if(transform.localPosition.y > 650)
						{
							NeedTurn();
						}
					}
					else if(dataEnemy.Direction==3)
					{
						transform.localPosition += new Vector3(dataEnemy.MoveSpeed,0)*Time.deltaTime*.65f;
						if(transform.localPosition.x > 400)
						{
							NeedTurn();
						}
					}
					// Because isAvailableShot stays true until NeedTurn clears it, type 4 fires at
					// most once per leg.
					if(!isAvailableShot && Vector3.Distance(transform.localPosition,GameControllerScript.instance.YourTank.localPosition)<dataEnemy.RangeAtk)
					{
						isAvailableShot = true;
						if(TypeOfMe==0)
						{
							_animator.Play("ban");
						}
						else if(TypeOfMe!=5)
						{
							_animator.speed = 1;
						}
						_audio.Play();

						EnemyController.instance.ActiveBullet(dataEnemy.Direction,dataEnemy.typeEnemy,dataEnemy.Dame,transform.localPosition);
					}
				}
				else
				{
					// 2 degrees per frame for 90 frames makes a 180-degree turn. This counts
					// frames, not time.
					transform.Rotate(0,0,2);
					counterTurn++;
					if(counterTurn>=90)
					{
						isTurn = false;
					}
				}
			}
			else
			{
				// Other types stop moving once the player is in range and then only fire in place.
				if(!isAvailableShot)
				{
					if(dataEnemy.Direction==0)
					{
						transform.localPosition += new Vector3(0,- dataEnemy.MoveSpeed)*Time.deltaTime;
					}
					else if(dataEnemy.Direction==1)
					{
						transform.localPosition += new Vector3(- dataEnemy.MoveSpeed,0)*Time.deltaTime*.65f;
					}
					else if(dataEnemy.Direction==2)
					{
						transform.localPosition += new Vector3(0,dataEnemy.MoveSpeed)*Time.deltaTime;
					}
					else if(dataEnemy.Direction==3)
					{
						transform.localPosition += new Vector3(dataEnemy.MoveSpeed,0)*Time.deltaTime*.65f;
					}
					if(Vector3.Distance(transform.localPosition,GameControllerScript.instance.YourTank.localPosition)<dataEnemy.RangeAtk)
					{
						isAvailableShot = true;
						if(TypeOfMe==0)
						{
							_animator.Play("ban");
						}
						else if(TypeOfMe!=5)
						{
							_animator.speed = 1;
						}
						_audio.Play();
						EnemyController.instance.ActiveBullet(dataEnemy.Direction,dataEnemy.typeEnemy,dataEnemy.Dame,transform.localPosition);
					}
				}
				else
				{
					// After firing, the timer resets to 0 and any extra time is dropped. For
					// example, type 0 fires every 2.25 seconds or a little longer.
					counterTimeToShot += Time.deltaTime;
					if(counterTimeToShot>= dataEnemy.AtkSpeed)
					{
						_audio.Play();
						EnemyController.instance.ActiveBullet(dataEnemy.Direction,dataEnemy.typeEnemy,dataEnemy.Dame,transform.localPosition);
						counterTimeToShot = 0;
					}
				}
			}

		}
		else
		{	
			// The guard applies the freeze visuals only once per freeze.
			if(!isChangeStage)
			{
				if(TypeOfMe!=5)
				{
					_animator.speed = 0;
				}
				_frozen.SetActive(true);
				isChangeStage = true;
			}
		}
		if(isShowHP)
		{
			countShowHP-=Time.deltaTime;
			if(countShowHP<0)
			{
				isShowHP = false;
				hpBoss.SetActive(false);
			}
			else
			{
				// The bar width is 50 times the health fraction, so half health gives a width of
				// 25.
				hpCur.transform.localScale = new Vector3(50 * (dataEnemy.HP/dataEnemy.MaxHP),35,1);
			}
		}
	}
	float countShowHP;
	public void SubHP(float SHP)
	{
		// Every hit shows the health bar for 0.5 seconds, and the timer restarts on each new hit.
		// The score is MaxHP/15, with the fraction dropped.
		dataEnemy.HP -= SHP;
		if(dataEnemy.HP <=0)
		{
			EnemyController.instance.EnemyDead(TypeOfMe,transform.localPosition);
			GameControllerScript.dataOfPlayer.numberTankKilled[TypeOfMe]++;
			GameControllerScript.instance.AddMyScore((int)(dataEnemy.MaxHP/15));
			gameObject.SetActive(false);
		}
		hpBoss.SetActive(true);
		isShowHP = true;
		countShowHP = .5f;
	}
	void NeedTurn()
	{
		isAvailableShot = false;
		isTurn = true;
		counterTurn = 0;
		// Reverses the direction: 2 minus d swaps 0 and 2, and 4 minus d swaps 1 and 3. Clearing
		// isAvailableShot lets the tank fire again on the way back.
		if(dataEnemy.Direction%2==0)
		{
			dataEnemy.Direction =2 - dataEnemy.Direction;
		}
		else
		{
			dataEnemy.Direction =4 - dataEnemy.Direction;

		}
	}
}
