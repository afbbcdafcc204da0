/*
 * Sets a fullscreen 768×1280 resolution on Awake, then after 3 seconds enables the game
 * controller's object and destroys itself.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    private void Awake()
    {
		Screen.SetResolution(768, 1280, true);
    }

    public GameControllerScript controller;
    private float countTime;
    // Update is called once per frame
    void Update()
    {
        countTime += Time.deltaTime;
        if (countTime >= 3f)
        {
            controller.gameObject.SetActive(true);
            Destroy(gameObject);
        }
    }

}
