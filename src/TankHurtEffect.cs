/*
 * Hides the hurt effect object when EndAnmiation is called.
 */
using UnityEngine;

public class TankHurtEffect : MonoBehaviour
{
    //Quäy bắn nổ//
    public void EndAnmiation()
    {
        gameObject.SetActive(false);
    }
}
