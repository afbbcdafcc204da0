/*
 * Animates the game-over tallies each time the object is enabled. OnEnable zeroes six kill
 * counters and the score text and fills the best-score labels from
 * GameControllerScript.dataOfPlayer. Each LateUpdate then raises the current slot by 1 until it
 * passes numberTankKilled for that slot, moves on to the next slot, and finally counts the score
 * up in steps of 3. After the score, counting stops and FenvoRoManage.TakeScreenShot starts once.
 * The buttons route back through GameControllerScript.instance.ShowScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour
{
    public Text[] counterTanks;
    public Text txtScore, txtBest,txtDiamond, txtBestMenu;
	public GameObject _btnWatchVideo;
    private bool startCounter, stopCounter;
    /// <summary>
    /// counterTank is the value being displayed; idCounter runs through kill slots 0 to 5 and uses
    /// 6 for the score.
    /// </summary>
    private int counterTank, idCounter;

    void OnEnable()
    {
        startCounter = true;
        counterTank = 0;
        // Set 0
        for (int i = 0; i <= 5; i++)
        {
            counterTanks[i].text = "0";
        }
        idCounter = 0;
        txtScore.text = "0";
        txtBest.text = GameControllerScript.dataOfPlayer.BestScore.ToString();
        txtBestMenu.text = GameControllerScript.dataOfPlayer.BestScore.ToString();
		// Shown again on every enable; WatchVideo hides it.
		_btnWatchVideo.SetActive(true);
    }

    void LateUpdate()
    {
        if (startCounter)
        {
            // Counter
            counterTank += 1;
            stopCounter = true;
            if (idCounter <= 5)
            {
                // So luong bay
                if (counterTank <= GameControllerScript.dataOfPlayer.numberTankKilled[idCounter])
                {
                    counterTanks[idCounter].text = counterTank.ToString();
                    stopCounter = false;
                }
                else
                {
                    idCounter += 1;
                    counterTank = 0;
                    stopCounter = false;
                }
            }
            else
            {
                // Score
                counterTank += 2;
                if (counterTank <= GameControllerScript.dataOfPlayer.MyScore)
                {
                    txtScore.text = counterTank.ToString();
                    stopCounter = false;
                }
                else
                {
                    txtScore.text = GameControllerScript.dataOfPlayer.MyScore.ToString();
                    idCounter += 1;
                    counterTank = 0;
                    // After the score phase idCounter becomes 7, so counting ends here.
                    if (idCounter > 6)
                    {
                        stopCounter = true;
                    }
                    else
                    {
                        stopCounter = false;
                    }
                }
            }
            // Stop counter
            if (stopCounter)
            {
                startCounter = false;
                StartCoroutine(FenvoRoManage.TakeScreenShot());
            }
        }
    }

    public void RestartGame()
    {
        // ShowScreen(0) starts a brand-new game through RESETGAME.
        GameControllerScript.instance.ShowScreen(0);
    }

    public void Home()
    {
        GameControllerScript.instance.ShowScreen(1);
    }

    // Share
	public void ShareScreenShot()
	{
		StartCoroutine (FenvoRoManage.SharePicture("My Data", "Do you want to win me", "Are you kidding me?"));
	}

	public void WatchVideo ()
	{
		FenvoRoManage.ViewAds ();
		_btnWatchVideo.SetActive(false);
	}
}
