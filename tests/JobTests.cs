/*
 * Checks each job end to end: most tests call Begin to reach a running game and Quiet to stop the
 * waves, then mix host commands with direct calls and assert on scene objects, saved prefs and
 * printed lines. Timings are pinned by waiting just short of a moment and then just past it, as
 * with 2.9 s and then 0.2 s around the 3 s wake. A frame is 1/60 s, so 0.05 s is three frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each job of shared/jobs.md, through the scene that the example lays out.
public class JobTests : GameTest
{
    [Fact]
    public void StartWakesTheControllerAfterThreeSecondsWithTheSavedSettings()
    {
        // The values are saved before any wait, so they are in place when the controller wakes and
        // reads them.
        PlayerPrefs.SetInt("DIAMONDS", 7);
        PlayerPrefs.SetInt("VoteMe", 1);
        PlayerPrefs.SetInt("IsMusic", 0);
        Run("wait 2.9");
        Assert.Null(GameObject.Find("GameController"));
        Run("wait 0.2");
        Assert.Null(GameObject.Find("Loading"));
        Assert.Equal("7", game._txtDiamondMenu.text);
        Assert.Equal("Voted", game._menuButtons[0].sprite.name);
        Assert.Equal("MusicOff", game._menuButtons[1].sprite.name);
        Assert.Equal(1, Said("FenvoRoManage.StartService()"));
        Assert.Equal(1, Said("RalreTixController.ShowBannerBot()"));
        Assert.Equal(1, Said("RESET GAME"));
        Assert.True(game.idScreens[0].activeSelf);
        Assert.Equal("Wave: 1", Enemies.txt_Wave.text);
    }

    [Fact]
    public void TapTurnsTheTankAQuarterOverSixFramesAndATapDuringTheTurnIsIgnored()
    {
        Begin();
        // x 100 is on the left half of the 768-pixel-wide screen; three of the six turn frames
        // leave the tank halfway, at 45 degrees.
        Run("tap 100 640", "wait 0.05");
        Assert.Equal(45f, game.YourTank.localEulerAngles.z, 0.01f);
        // This tap comes during the turn and is ignored; three more frames only finish the first
        // quarter, 90 degrees.
        Run("tap 700 640", "wait 0.05");
        Assert.Equal(90f, game.YourTank.localEulerAngles.z, 0.01f);
        Run("wait 0.6");
        // A shot left of centre at y 100 shows the tank now fires along its new heading.
        Assert.Contains(Shots(), b => b.transform.localPosition.x < 0 && b.transform.localPosition.y == 100);
        Run("tap 700 640", "wait 0.1");
        Assert.Equal(0f, game.YourTank.localEulerAngles.z, 0.01f);
    }

    [Fact]
    public void TankFiresEverySpeedSecondsFromAPoolThatGrowsOnlyWhenNoBulletIsFree()
    {
        Begin();
        Quiet();
        Run("wait 5");
        // After 5 s of firing with no enemies the pool holds only two bullets, so spent ones are
        // reused.
        Assert.Equal(2, Get<List<BulletScript>>(game, "bullets").Count);
        Assert.All(Shots(), b => Assert.True(b.transform.localPosition.x == 0 && b.transform.localPosition.y <= 650));
        Assert.Equal("Image/GamePage/Object/Bullets/Bullet_P0", SpriteOf(Shots()[0]));
    }

    [Fact]
    public void WavesComeFromTheFileAndEachEnemySpawnsAfterItsDelayOnOneSide()
    {
        Begin();
        Assert.Equal(3, Enemies.numberEnemyOfWave);
        // No enemy 1.9 s after Begin and one by 2.1 s brackets the first spawn delay.
        Run("wait 1.9");
        Assert.Empty(EnemyPool());
        Run("wait 0.2");
        EnemyScript first = Assert.Single(EnemyPool());
        Assert.Equal(0, first.TypeOfMe);
        Assert.True(first.transform.localPosition.x == 0 || first.transform.localPosition.y == 100);
        Run("wait 4.1");
        // By now all three are expected to be out, so destroying them makes the dead count three;
        // one frame later wave 2 is shown along with the helper plane.
        Enemies.DestroyAll();
        Assert.Equal(3, Enemies.numberEnemyDead);
        Run("wait 0.05");
        Assert.Equal("Wave: 2", Enemies.txt_Wave.text);
        Assert.True(game.helpPlane.gameObject.activeSelf);
    }

    [Fact]
    public void AnEnemyMovesInStopsInRangeAndFiresEveryAtkSpeedSeconds()
    {
        Begin();
        Quiet();
        Enemies.ActiveEnemy(0, 1);
        Transform enemy = EnemyPool()[0].transform;
        AssertAt(435, 100, enemy);
        // By 4.5 s it has stopped between x 125 and 130 and hit once for 2 HP; it is at 98 still
        // at 6 s and at 96 by 6.5 s, which brackets the second shot.
        Run("wait 4.5");
        Assert.InRange(enemy.localPosition.x, 125f, 130f);
        Assert.Equal(98f, Data.HP);
        Run("wait 1.5");
        Assert.InRange(enemy.localPosition.x, 125f, 130f);
        Assert.Equal(98f, Data.HP);
        Run("wait 0.5");
        Assert.Equal(96f, Data.HP);
    }

    [Fact]
    public void AnEnemyBulletTakesHpShrinksTheBarAndFlashesTheHurtEffectUnlessTheShieldIsUp()
    {
        Begin();
        Quiet();
        // A bullet launched from (300, 100) lands within a second and takes 10 HP; the bar's x
        // scale follows HP, so it reads 90.
        Enemies.ActiveBullet(1, 0, 10f, new Vector3(300, 100));
        Assert.True(RunUntil(() => Data.HP < 100f, 1));
        Assert.Equal(90f, Data.HP);
        Assert.Equal(90f, game._HPImg.localScale.x);
        Assert.True(game.myHurt.activeSelf);
        Run("wait 0.35");
        Assert.False(game.myHurt.activeSelf);
        // Eating item 5 and using slot 1 raises the shield, so the same bullet leaves HP at 90.
        Data.EatItem(5);
        Run("call GameController UsingItemActive 1");
        Enemies.ActiveBullet(1, 0, 10f, new Vector3(300, 100));
        Run("wait 1");
        Assert.Equal(90f, Data.HP);
    }

    [Fact]
    public void BulletsKillAnEnemyWhichExplodesShakesTheScreenAndAddsScoreAndExp()
    {
        Begin();
        Quiet();
        // A type 3 enemy on side 0 walks into the tank's fire; 15 s bounds how long killing it may
        // take.
        Enemies.ActiveEnemy(3, 0);
        GameObject enemy = EnemyPool()[0].gameObject;
        Assert.True(RunUntil(() => !enemy.activeSelf, 15));
        Assert.Equal(1, Data.numberTankKilled[3]);
        Assert.Equal(5, Data.MyScore);
        Assert.Equal(5, Data.myExp);
        Assert.True(Get<List<GameObject>>(Enemies, "explodeNormals").Single().activeSelf);
        // Screen 7 being off x 0 shows the shake is running.
        Assert.NotEqual(0f, game.idScreens[7].transform.localPosition.x);
    }

    [Fact]
    public void ABulletShootsDownAnEnemyBulletAndTheEffectShowsWhereTheyMet()
    {
        Begin();
        Quiet();
        // From (0, 600) the bullet comes straight down the tank's line of fire, so a tank shot
        // meets it.
        Enemies.ActiveBullet(0, 0, 5f, new Vector3(0, 600));
        List<GameObject> effects = Get<List<GameObject>>(Enemies, "effBvBs");
        Assert.True(RunUntil(() => effects.Count > 0, 2));
        Assert.True(effects[0].activeSelf);
        // The effect sits where they met, between y 150 and 600, and no HP is lost afterwards.
        Assert.InRange(effects[0].transform.localPosition.y, 150f, 600f);
        Assert.False(Get<List<BulletEnemyScript>>(Enemies, "bullets")[0].gameObject.activeSelf);
        Run("wait 1");
        Assert.Equal(100f, Data.HP);
    }

    [Fact]
    public void ThePlaneCirclesAndDropsItsItemOnItsSideAfterFiveSeconds()
    {
        Begin();
        Quiet();
        // A 1000 s firing interval stops the tank from shooting the plane down.
        Data.Speed = 1000f;
        Vector3[] drops = { new Vector3(0, 400), new Vector3(300, 100), new Vector3(0, -200), new Vector3(-300, 100) };
        HashSet<int> sides = new HashSet<int>();
        // New seeds are tried until all four sides have been seen; a side already checked is
        // skipped.
        for (int seed = 0; sides.Count < 4; seed++)
        {
            UnityEngine.Random.InitState(seed);
            game.CreateHelper(4);
            int side = Get<int>(game, "showItem");
            if (!sides.Add(side)) continue;
            // The false check uses up its full 11.5 s, so the item has to appear between 11.5 s
            // and 18 s.
            Assert.False(RunUntil(() => game.helpItem.gameObject.activeSelf, 11.5f));
            Assert.True(RunUntil(() => game.helpItem.gameObject.activeSelf, 6.5f));
            AssertAt(drops[side].x, drops[side].y, game.helpItem);
            // Hiding the item by hand lets the plane leave within 8 s before the next seed.
            game.helpItem.gameObject.SetActive(false);
            Assert.True(RunUntil(() => !game.helpPlane.gameObject.activeSelf, 8));
        }
    }

    [Fact]
    public void AShotPlaneDropsItsItemAndShootingTheItemGivesItsWeaponForTenSeconds()
    {
        Begin();
        Quiet();
        game.CreateHelper(1);
        Assert.True(RunUntil(() => game.helpItem.gameObject.activeSelf, 11));
        AssertAt(0, 400, game.helpItem);
        Assert.DoesNotContain(Shots(), b => Vector3.Distance(b.transform.position, game.helpPlane.thisPlane.position) < 0.8f);
        // Shooting the dropped item gives weapon 1 within 2 s, hides the item and plays the pickup
        // sound; after 10 s the weapon is back to -1.
        Assert.True(RunUntil(() => Data.Weapon == 1, 2));
        Assert.False(game.helpItem.gameObject.activeSelf);
        Assert.True(game._soundEatItem.isPlaying);
        Run("wait 10");
        Assert.Equal(-1, Data.Weapon);
    }

    [Fact]
    public void AStoredFreezeIsUsedFromItsSlotAndStopsEnemiesUntilItEnds()
    {
        Begin();
        Quiet();
        game.CreateHelper(6);
        Assert.True(RunUntil(() => game.itemActives[2].activeSelf, 12));
        Enemies.ActiveEnemy(1, 1);
        Transform enemy = EnemyPool()[0].transform;
        // The enemy walks for 1 s first, so it is moving when slot 2 is used.
        Run("wait 1", "call GameController UsingItemActive 2");
        Assert.False(game.itemActives[2].activeSelf);
        float x = enemy.localPosition.x;
        Run("wait 1");
        Assert.Equal(x, enemy.localPosition.x);
        Assert.True(enemy.FindChild("Frozen").gameObject.activeSelf);
        // After 4.1 s more the freeze has ended, the Frozen child is hidden and x has dropped as
        // the enemy walks on.
        Run("wait 4.1");
        Assert.False(enemy.FindChild("Frozen").gameObject.activeSelf);
        Assert.True(enemy.localPosition.x < x);
    }

    [Fact]
    public void ScoreShowsDotsAndANewRankSwapsTankBadgeAndBackgroundsUntilExpIsMax()
    {
        Begin();
        // 1234 is shown with a dot every three digits, and as exp it is 1234 of 2500, a bar fill
        // of about 0.494.
        game.AddMyScore(1234);
        Assert.Equal("1.234", game._myScore.text);
        Assert.Equal("1234/2500", game.expQuanHam.text);
        Assert.Equal(1234f / 2500f, game.barEXP.fillAmount, 0.001f);
        Assert.Equal("Thuong si", game.nameQuanHam.text);
        Assert.Equal(new[] { false, false, true, false }, game._myTank.Select(t => t.activeSelf));
        Assert.Equal("Image/Quan ham/Thuong si", game.HuyHieu.sprite.name);
        Assert.Equal("Image/GamePage/backgrounds/map2/BG", game.bg2.sprite.name);
        Assert.Equal("Image/GamePage/backgrounds/map2/Road", game.road.sprite.name);
        game.AddMyScore(0);
        Assert.Equal("1.235", game._myScore.text);
        // 1235 + 9999999 = 10001234 is shown as "10.001.234", while exp stops at 9999999 and reads
        // MAX.
        game.AddMyScore(9999999);
        Assert.Equal("10.001.234", game._myScore.text);
        Assert.Equal(9999999, Data.myExp);
        Assert.Equal("MAX", game.expQuanHam.text);
    }

    [Fact]
    public void DeathShakesSavesAndOpensTheRevivePanelWhereDiamondsRevive()
    {
        Begin();
        game.AddMyScore(30);
        Enemies.ActiveEnemy(1, 1);
        // Half a second after EndGame the tank and HP bar are hidden, 30 is saved and the screen
        // shakes, but the revive panel opens only by 1.1 s, at a price of 1 diamond.
        Run("call GameController EndGame", "wait 0.5");
        Assert.False(game._myTank[0].activeSelf);
        Assert.False(game._HPImg.parent.gameObject.activeSelf);
        Assert.Equal(30, PlayerPrefs.GetInt("BESTSCORE"));
        Assert.Equal(30, PlayerPrefs.GetInt("MyExp"));
        Assert.Equal(1, Said("RalreTixController.ShowAdsFullOver()"));
        Assert.NotEqual(0f, game.idScreens[7].transform.localPosition.x);
        Assert.False(game.panelSaveMe.activeSelf);
        Run("wait 0.6");
        Assert.True(game.panelSaveMe.activeSelf);
        Assert.False(EnemyPool()[0].gameObject.activeSelf);
        Assert.Equal("1", game.txtdiamondToSave.text);
        Run("wait 0.5");
        Assert.Equal("9", game.txtTimeToSave.text);
        Run("call GameController SurviveMe true");
        Assert.Equal(1, Said("FenvoRoManage.ViewAds()"));
        Assert.False(game.btnWatchForFree.activeSelf);
        // Paying takes the 100 diamonds of a fresh start down to 99 and brings the tank back at
        // full HP.
        Run("call GameController SurviveMe false");
        Assert.Equal("99", game._txtDiamondSave.text);
        Assert.False(game.panelSaveMe.activeSelf);
        Assert.Equal(100f, Data.HP);
        Assert.True(game._myTank[0].activeSelf && game._HPImg.parent.gameObject.activeSelf);
        // A second death costs 2, and 99 - 98 leaves only 1, so paying fails, a buy message is set
        // and the panel stays open.
        Run("call GameController EndGame", "wait 1.1");
        Assert.Equal("2", game.txtdiamondToSave.text);
        game.ChangeDiamond(-98);
        Run("call GameController SurviveMe false");
        Assert.Equal("Buy pack1", GameControllerScript.textToShow);
        Assert.True(game.panelSaveMe.activeSelf);
        Run("key escape", "wait 0.05");
        Assert.True(game.idScreens[6].activeSelf);
    }

    [Fact]
    public void GameOverCountsKillsThenScoreTakesOneScreenshotAndOffersItsButtons()
    {
        Begin();
        Data.numberTankKilled[1] = 2;
        game.AddMyScore(10);
        // 11 s after EndGame the game-over screen is still hidden; it opens within the next 0.2 s.
        Run("call GameController EndGame", "wait 11");
        Assert.False(game.idScreens[6].activeSelf);
        Assert.True(RunUntil(() => game.idScreens[6].activeSelf, 0.2f));
        GameOverController over = game.idScreens[6].GetComponent<GameOverController>();
        List<string> kills = new List<string>(), scores = new List<string>();
        // Sampling 20 frames shows kills counting up by one to 2, then the score by 3 up to its
        // total: 0, 3, 6, 9, 10.
        for (int i = 0; i < 20; i++)
        {
            kills.Add(over.counterTanks[1].text);
            scores.Add(over.txtScore.text);
            Host.Frame();
        }
        Assert.Equal(new[] { "0", "1", "2" }, kills.Distinct());
        Assert.Equal(new[] { "0", "3", "6", "9", "10" }, scores.Distinct());
        Assert.Equal(1, Said("FenvoRoManage.TakeScreenShot()"));
        Run("call GameOver ShareScreenShot", "call GameOver WatchVideo", "wait 0.02");
        Assert.Equal(1, Said("FenvoRoManage.SharePicture(My Data, Do you want to win me, Are you kidding me?)"));
        Assert.False(over._btnWatchVideo.activeSelf);
        // Restart runs the reset a second time; a third death followed by Home lands on the menu,
        // screen 1.
        Run("call GameOver RestartGame");
        Assert.Equal(2, Said("RESET GAME"));
        Assert.True(game.idScreens[0].activeSelf);
        Run("call GameController EndGame", "wait 11.1", "call GameOver Home");
        Assert.True(game.idScreens[1].activeSelf);
    }

    [Fact]
    public void MenuButtonsVoteOnceRankToggleMusicAndOpenTheirScreens()
    {
        Begin();
        Run("call GameController Button_Menu_Click 7");
        Assert.True(game.idScreens[2].activeSelf);
        Run("call GameController Button_Shop_Click 0");
        Assert.True(game.idScreens[1].activeSelf);
        // Voting twice adds 200 diamonds, taking 100 to 300, only once and prints its call once.
        Run("call GameController Button_Menu_Click 0", "call GameController Button_Menu_Click 0");
        Assert.Equal("300", game._txtDiamondMenu.text);
        Assert.Equal(1, Said("FenvoRoManage.VoteMe()"));
        Assert.Equal(1, Said("OpenURL fb://page/123456789012345"));
        Assert.Equal(1, PlayerPrefs.GetInt("VoteMe"));
        // Button 2 turns music off; reading with a default of 1 shows that 0 was really saved.
        Run("call GameController Button_Menu_Click 1", "call GameController Button_Menu_Click 2");
        Assert.Equal(1, Said("FenvoRoManage.ShowRank2(0)"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsMusic", 1));
        Assert.Equal("MusicOff", game._menuButtons[1].sprite.name);
        // Button 5 hides menu button 3, and shop button 0 shows it again further on.
        Run("call GameController Button_Menu_Click 5");
        Assert.False(game._menuButtons[3].gameObject.activeSelf);
        Run("call GameController Button_Menu_Click 6", "wait 0.02");
        Assert.Equal(1, Said("FenvoRoManage.ViewAds()"));
        Assert.Contains("FenvoRoManage.ShareGame(Hot game, , Do you want", Output());
        Run("call GameController Button_Menu_Click 3");
        Assert.True(game.idScreens[5].activeSelf);
        Run("call GameController Button_Menu_Click 8");
        Assert.False(game.idScreens[5].activeSelf);
        Run("call GameController Button_Shop_Click 0");
        Assert.True(game._menuButtons[3].gameObject.activeSelf);
        // Button 4 starts a new run, which is the second reset printed.
        Run("call GameController Button_Menu_Click 4");
        Assert.True(game.idScreens[0].activeSelf);
        Assert.Equal(2, Said("RESET GAME"));
    }

    [Fact]
    public void EscapePausesAndResumesATapResumesTheMenuQuitsAndElsewhereGoesToTheMenu()
    {
        Begin();
        // Escape mid-run pauses the game; a shot's y that stays the same over 1 s shows that
        // nothing moves.
        Run("key escape");
        Assert.True(game.pauseObject.activeSelf);
        Assert.Equal(1, Said("RalreTixController.ShowAdsPause()"));
        float y = Shots()[0].transform.localPosition.y;
        Run("wait 1");
        Assert.Equal(y, Shots()[0].transform.localPosition.y);
        Run("key escape");
        Assert.False(game.pauseObject.activeSelf);
        // A tap while paused only resumes the game and does not turn the tank.
        Run("key escape", "tap 100 640", "wait 0.2");
        Assert.False(game.pauseObject.activeSelf);
        Assert.Equal(0f, game.YourTank.localEulerAngles.z);
        Assert.NotEqual(y, Shots()[0].transform.localPosition.y);
        // From screen 2, escape goes to the menu, screen 1; escape on the menu asks the host to
        // quit.
        Run("call GameController Button_Menu_Click 7", "key escape");
        Assert.True(game.idScreens[1].activeSelf);
        Assert.False(Host.quitRequested);
        Run("key escape");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void OneHundredEightySecondsWithoutATapShowTheWaitAdOnce()
    {
        Begin();
        // The tap restarts the idle count, so 200 s here has only 100 idle seconds; 81 more make
        // 181, past 180, and 30 more do not show the ad again.
        Run("wait 100", "tap 700 640", "wait 100");
        Assert.Equal(0, Said("RalreTixController.ShowAdsWait()"));
        Run("wait 81");
        Assert.Equal(1, Said("RalreTixController.ShowAdsWait()"));
        Run("wait 30");
        Assert.Equal(1, Said("RalreTixController.ShowAdsWait()"));
    }

    [Fact]
    public void EndGameKillsTheTankAtOnceUnlessTheShieldIsUp()
    {
        Begin();
        Data.EatItem(5);
        // With the shield from item 5 up, EndGame leaves the tank alive; once the shield is gone
        // after 10.1 s, EndGame sets HP to 0.
        Run("call GameController UsingItemActive 1", "call GameController EndGame");
        Assert.False(GameControllerScript.isDead);
        Run("wait 10.1");
        Assert.False(game.myShield.activeSelf);
        Run("call GameController EndGame");
        Assert.True(GameControllerScript.isDead);
        Assert.Equal(0f, Data.HP);
    }

    [Fact]
    public void EveryDiamondChangeIsSavedAndShownOnTheFourLabels()
    {
        Begin();
        // A fresh start has 100 diamonds, so adding 5 saves 105 and shows it on the menu,
        // game-over, shop and revive labels.
        game.ChangeDiamond(5);
        Assert.Equal(105, PlayerPrefs.GetInt("DIAMONDS"));
        Assert.All(new[] { game._txtDiamondMenu, game._txtDiamondOver, game._txtDiamondShop, game._txtDiamondSave }, t => Assert.Equal("105", t.text));
    }

    [Fact]
    public void LeaderboardRowsAndThePlayerNameAreClearedAtEachNewRun()
    {
        Begin();
        game.namePlayer.text = "me";
        foreach (UnityEngine.UI.Text row in game.txtLeaderBoards) row.text = "row";
        game.txtLeaderBoards[0].transform.parent.parent.gameObject.SetActive(true);
        // Starting a run clears the name and hides the panel at once, but the rows are only empty
        // by 0.02 s later.
        Run("call GameController Button_Menu_Click 4");
        Assert.Equal("", game.namePlayer.text);
        Assert.False(game.txtLeaderBoards[0].transform.parent.parent.gameObject.activeSelf);
        Run("wait 0.02");
        Assert.All(game.txtLeaderBoards, t => Assert.Equal("", t.text));
    }
}
