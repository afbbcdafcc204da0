// Stand-ins for the ad, leaderboard and share services (they can't be had here): each call logs one line
// naming itself and its arguments; nothing is rewarded and no result is made up.
using System.Collections;
using UnityEngine;

public static class FenvoRoManage
{
    public static void StartService() { Debug.Log("FenvoRoManage.StartService()"); }

    public static void ViewAds() { Debug.Log("FenvoRoManage.ViewAds()"); }

    public static void VoteMe() { Debug.Log("FenvoRoManage.VoteMe()"); }

    public static void ShowRank2(int score) { Debug.Log("FenvoRoManage.ShowRank2(" + score + ")"); }

    public static IEnumerator ShareGame(string title, string subject, string text)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("FenvoRoManage.ShareGame(" + title + ", " + subject + ", " + text + ")");
    }

    public static IEnumerator SharePicture(string title, string subject, string text)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("FenvoRoManage.SharePicture(" + title + ", " + subject + ", " + text + ")");
    }

    public static IEnumerator TakeScreenShot()
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("FenvoRoManage.TakeScreenShot()");
    }
}

public static class RalreTixController
{
    public static void ShowBannerBot() { Debug.Log("RalreTixController.ShowBannerBot()"); }

    public static void ShowAdsPause() { Debug.Log("RalreTixController.ShowAdsPause()"); }

    public static void ShowAdsWait() { Debug.Log("RalreTixController.ShowAdsWait()"); }

    public static void ShowAdsFullOver() { Debug.Log("RalreTixController.ShowAdsFullOver()"); }
}
