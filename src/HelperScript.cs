/*
 * Flies a helper plane in and drops an item. SetData places the plane 1100 units above the pivot
 * and starts it. Update turns the pivot one degree per frame and moves the plane 2 units per frame
 * until it is within 200 units. After 5 seconds there, once the turn lines up with indexDeliver,
 * it calls GameControllerScript.instance.ShowItem. A bullet hitting the plane drops the item at
 * once; after any drop the plane climbs away and deactivates itself beyond 1000 units.
 */
using UnityEngine;

public class HelperScript : MonoBehaviour
{
    /// <summary>
    /// Once set, no further drop can happen and the plane moves outward.
    /// </summary>
    private bool isDeliver;
    public Transform thisPlane;
    public BoxCollider2D thisBox;
    private float counterTime;
    private int countRotate;
    private int indexDeliver; // 0 : up, 1: right, 2:down, 3: left
    private int type;

    /// <summary>
    /// False until SetData runs, so Update does nothing before then.
    /// </summary>
    private bool start;

    public void SetData(int indexDeliver, int type)
    {
        this.indexDeliver = indexDeliver;
        this.type = type;
        countRotate = 0;
        isDeliver = false;
        counterTime = 0f;
        thisPlane.localPosition = new Vector3(0, 1100f, thisPlane.localPosition.z);
        // The collider offset follows the plane's height so hits land on the plane.
        thisBox.offset = new Vector2(0f, 1000f);
		transform.localRotation = Quaternion.identity;
		start = true;
    }

    void Update()
    {
		if (start) {
			// Everything pauses while timeScale is 0.
			if (Time.timeScale != 0f) {
				transform.Rotate (0, 0, -1);
				countRotate += 1;
				if (!isDeliver) {
					// HelpPlane
					if (Vector3.Distance (thisPlane.localPosition, transform.localPosition) > 200f) {
						thisPlane.localPosition +=  new Vector3(0f, -2f);
						thisBox.offset = new Vector2 (0f, thisPlane.localPosition.y);
					} else {
						counterTime += Time.deltaTime;
						// Every 90 frames is a quarter turn, and (countRotate % 360) / 90 gives
						// the current quarter. With indexDeliver 2, the drop can happen at
						// countRotate 180, 540 and so on, once 5 seconds have passed.
						if (counterTime >= 5f && countRotate % 90 == 0 && ((countRotate % 360) / 90) == indexDeliver) {
							isDeliver = true;
							GameControllerScript.instance.ShowItem (type, indexDeliver);
							counterTime = 0f;
						}
					}
				} else {
					thisPlane.localPosition +=  new Vector3(0f, 2f);
					if (Vector3.Distance (thisPlane.localPosition, transform.localPosition) > 1000f) {
						// Disable
						start = false;
						gameObject.SetActive (false);
					}
				}
			}
		}
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!isDeliver)
        {
            if (other.tag.Equals("Bullet"))
            {
                isDeliver = true;
                GameControllerScript.instance.ShowItem(type, indexDeliver);
                // A second ShowItem overwrites the first drop's position with a side taken from
                // the plane's world position: left below x -1.5, right above 1.5, top above y 2,
                // otherwise bottom.
                if (thisPlane.position.x < -1.5f)
                {
                    GameControllerScript.instance.ShowItem(type, 3);
                }
                else if (thisPlane.position.x > 1.5f)
                {
                    GameControllerScript.instance.ShowItem(type, 1);
                }
                else if (thisPlane.position.y > 2f)
                {
                    GameControllerScript.instance.ShowItem(type, 0);
                }
                else
                {
                    GameControllerScript.instance.ShowItem(type, 2);
                }
                // The bullet that hit the plane is deactivated.
                other.gameObject.SetActive(false);
            }
        }
    }
}
