/*
 * Checks the game rules that the jobs rely on, against a running game set up by the GameTest base.
 * Each fact calls Begin, often Quiet, then drives the game with Run commands such as "wait" and
 * "call", and reads or writes private controller state through Get and Set. The facts cover the
 * wave schedule and its node reader, item effects and their timers, weapon bullets, experience
 * ranks, revive cost and pack choice, pooling, and two enemy types' movement. Fire is the only
 * helper and serves the weapon fact.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void TheBornScheduleRepeatsNodesByTheirCountsAndTheLastOneForever()
    {
        Begin();
        // The children of the private _wave node are the reference list, so each pass records a
        // wave as the index of the node held in dataWave.
        XmlNodeList waves = Get<XmlNode>(Enemies, "_wave").ChildNodes;
        List<int> played = new List<int>();
        for (int i = 0; i < 15; i++)
        {
            // Zeroing both counters before each short wait lets the controller move on one node
            // per pass, so 15 passes record 15 node indices.
            Enemies.numberEnemyOfWave = 0;
            Enemies.numberEnemyDead = 0;
            Run("wait 0.034");
            played.Add(waves.Cast<XmlNode>().ToList().IndexOf(Get<XmlNode>(Enemies, "dataWave")));
        }
        // "2:2,3" plays three times, "1:4-5,6" twice.
        Assert.Equal(new[] { 1, 2, 3, 2, 3, 2, 3 }, played.Take(7));
        // A random alternative is chosen once per node read, so both repeats of a node replay the
        // same pick; the last node then keeps repeating.
        Assert.Contains(played[7], new[] { 4, 5 });
        Assert.Equal(new[] { 6, played[7], 6 }, played.Skip(8).Take(3));
        Assert.Contains(played[11], new[] { 5, 6 });
        Assert.Equal(new[] { 7, played[11], 7 }, played.Skip(12));
        // Fifteen advances after the first wave leave the counter text at 16.
        Assert.Equal("Wave: 16", Enemies.txt_Wave.text);
    }

    [Fact]
    public void ABornNodeReadsItsRepeatCountAndPicksOneOfEachAlternativeAtRandom()
    {
        Begin();
        XmlDocument doc = new XmlDocument();
        // Per the assertions, the number before the colon is the repeat count, commas separate
        // entries and a dash separates alternatives, so this node yields count 3 and a two-entry
        // list of 1 and then 2 or 3.
        doc.LoadXml("<node value=\"3:1,2-3\" />");
        MethodInfo read = typeof(EnemyController).GetMethod("ReadNodeBorn", BindingFlags.Instance | BindingFlags.NonPublic);
        HashSet<int> picked = new HashSet<int>();
        for (int seed = 0; seed < 20; seed++)
        {
            // Seeding Unity's generator makes each of the 20 reads repeatable, and across them
            // both alternatives must turn up.
            UnityEngine.Random.InitState(seed);
            read.Invoke(Enemies, new object[] { doc.DocumentElement });
            List<int> list = Get<List<int>>(Enemies, "listPlay");
            Assert.Equal(3, Get<int>(Enemies, "counterRepeat"));
            Assert.Equal(2, list.Count);
            Assert.Equal(1, list[0]);
            picked.Add(list[1]);
        }
        Assert.Equal(new[] { 2, 3 }, picked.OrderBy(i => i));
    }

    [Fact]
    public void EachEatItemBranchHasItsEffectAndItsTimerEndsIt()
    {
        Begin();
        Quiet();
        Animator tank = game._myTank[0].GetComponent<Animator>();
        // The animator speed doubles when Speed halves: 0.25 gives 2 and 0.5 gives 1, while item
        // -1 also resets the weapon to -1.
        Data.EatItem(0);
        Assert.Equal(0.25f, Data.Speed);
        Assert.Equal(2f, tank.speed);
        Data.EatItem(-1);
        Assert.Equal(-1, Data.Weapon);
        Assert.Equal(0.5f, Data.Speed);
        Assert.Equal(1f, tank.speed);
        // A first item 4 shows BtnActive0 with no count; a second shows BtnActive1 with "2". Using
        // both hides the button and turns the children on.
        Data.EatItem(4);
        Assert.Equal("Image/GamePage/UI/BtnActive0", SpriteOf(game.itemActives[0].transform));
        Assert.Equal("", game.txtNumberItemActives[0].text);
        Data.EatItem(4);
        Assert.Equal("Image/GamePage/UI/BtnActive1", SpriteOf(game.itemActives[0].transform));
        Assert.Equal("2", game.txtNumberItemActives[0].text);
        Data.EatItem(4, true);
        Data.EatItem(4, true);
        Assert.False(game.itemActives[0].activeSelf);
        Assert.True(game.myChilds.activeSelf);
        Run("wait 0.5");
        // Child shots carry the Bullet_P4 sprite and must appear on both sides, beyond 40 units
        // left and right.
        List<float> sides = Shots().Where(b => SpriteOf(b).EndsWith("Bullet_P4")).Select(b => b.transform.localPosition.x).ToList();
        Assert.Contains(sides, x => x < -40f);
        Assert.Contains(sides, x => x > 40f);
        Run("wait 0.5");
        // Eating item 4 while children are active must leave TimeChild below 10.
        Data.EatItem(4, true);
        Assert.True(Data.TimeChild < 10f);
        Data.EatItem(5);
        Data.EatItem(6);
        // Items 5 and 6 are used through the buttons; freezing ends within 5.1 seconds, and the
        // shield and children end within a further 5.
        Run("call GameController UsingItemActive 1", "call GameController UsingItemActive 2");
        Assert.True(Data.isProtected && game.myShield.activeSelf);
        Assert.True(Data.isFrozen);
        Run("wait 5.1");
        Assert.False(Data.isFrozen);
        Run("wait 5");
        Assert.False(game.myChilds.activeSelf || game.myShield.activeSelf || Data.isHaveChild || Data.isProtected);
    }

    [Fact]
    public void EachWeaponIsDrawnAndMovedByTheBullet()
    {
        Begin();
        Quiet();
        Data.EatItem(1);
        // The weapon 1 beam keeps a fixed 550 height and 530 collider, stays at (0, 365), widens
        // past 4, and is gone after 0.25 seconds.
        BulletScript beam = Fire(1);
        Assert.Equal("Image/GamePage/Object/Item1", SpriteOf(beam));
        Assert.Equal(550f, beam.GetComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta.y);
        Assert.Equal(530f, beam.GetComponent<BoxCollider2D>().size.y);
        AssertAt(0, 365, beam.transform);
        Run("wait 0.1");
        AssertAt(0, 365, beam.transform);
        Assert.True(beam.GetComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta.x > 4f);
        Run("wait 0.15");
        Assert.False(beam.gameObject.activeSelf);
        Data.EatItem(3);
        // Weapon 3 grows from 0.1 to 0.28 in 0.1 seconds, which is 1.8 scale units per second.
        BulletScript growing = Fire(3);
        Assert.Equal(0.1f, growing.transform.localScale.x, 0.001f);
        Run("wait 0.1");
        Assert.Equal(0.28f, growing.transform.localScale.x, 0.001f);
        // A weapon 2 shot must kill a fresh enemy within 6 seconds and move idScreens[7] off x =
        // 0.
        Data.EatItem(2);
        Run("wait 1");
        Enemies.ActiveEnemy(0, 0);
        GameObject enemy = EnemyPool()[0].gameObject;
        Assert.True(RunUntil(() => !enemy.activeSelf, 6));
        Assert.NotEqual(0f, game.idScreens[7].transform.localPosition.x);
    }

    // Runs until the weapon's sound plays, and returns the bullet just fired.
    BulletScript Fire(int weapon)
    {
        AudioSource sound = game._myaudioScources[weapon];
        // Clearing isPlaying first means only a new play of the weapon's sound ends the wait, and
        // the lowest matching bullet by y is returned.
        sound.isPlaying = false;
        Assert.True(RunUntil(() => sound.isPlaying, 1));
        return Shots().Where(b => SpriteOf(b) == "Image/GamePage/Object/Item" + weapon).OrderBy(b => b.transform.localPosition.y).First();
    }

    [Fact]
    public void TheRankChangesOnlyWhenExpReachesTheNextOneAndSavedExpSetsItAtTheStart()
    {
        // Saved exp of 400 sets rank "Trung si" and shows the second tank at start; 999 changes
        // nothing because the next threshold is 1000, and past the last rank nextExp is 9999999.
        PlayerPrefs.SetInt("MyExp", 400);
        Begin();
        Assert.Equal("Trung si", game.nameQuanHam.text);
        Assert.True(game._myTank[1].activeSelf);
        Assert.False(game._myTank[0].activeSelf);
        Data.myExp = 999;
        Assert.False(Data.GetNameQuanHam());
        Assert.Equal(1000, Data.nextExp);
        Data.myExp = 1000;
        Assert.True(Data.GetNameQuanHam());
        Assert.Equal("Thuong si", Data.myCurrentName);
        Data.myExp = 20000;
        Assert.True(Data.GetNameQuanHam());
        Assert.Equal(9999999, Data.nextExp);
    }

    [Fact]
    public void TheReviveCostDoublesAndTheShortfallPicksThePack()
    {
        Begin();
        // The cost runs 1, 2, 4 across three revivals, and afterwards the balance is asserted at
        // 93.
        for (int cost = 1; cost <= 4; cost *= 2)
        {
            Run("call GameController EndGame", "wait 1.1");
            Assert.Equal(cost.ToString(), game.txtdiamondToSave.text);
            Run("call GameController SurviveMe false");
        }
        Assert.Equal(93, GameControllerScript._DIAMOND);
        Run("call GameController EndGame", "wait 1.1");
        // Each case gives a shortfall and its pack: with balance 10 and cost 10 + 49, the
        // shortfall 49 picks pack 1, while 50 picks pack 2; 312 and 750 are the next steps up.
        int[][] cases = { new[] { 49, 1 }, new[] { 50, 2 }, new[] { 311, 2 }, new[] { 312, 3 }, new[] { 749, 3 }, new[] { 750, 4 } };
        foreach (int[] c in cases)
        {
            Set(game, "diamondToSaveMe", 10 + c[0]);
            GameControllerScript._DIAMOND = 10;
            Run("call GameController SurviveMe false");
            Assert.Equal("Buy pack" + c[1], GameControllerScript.textToShow);
            Assert.True(GameControllerScript.isDead);
        }
    }

    [Fact]
    public void PoolsReuseFreeEnemiesOfTheSameTypeTheirBulletsAndEffects()
    {
        Begin();
        Quiet();
        // The dead type 1 enemy is reused for the next type 1, so the pool stays at 2 and it
        // reappears at (-435, 100).
        Enemies.ActiveEnemy(1, 1);
        EnemyScript first = EnemyPool()[0];
        first.SubHP(100f);
        Enemies.ActiveEnemy(2, 1);
        Enemies.ActiveEnemy(1, 3);
        Assert.Equal(2, EnemyPool().Count);
        Assert.True(first.gameObject.activeSelf);
        AssertAt(-435, 100, first.transform);
        Run("wait 0.6");
        first.SubHP(100f);
        // Two deaths 0.6 seconds apart share one explosion object, and a deactivated bullet is
        // reused the same way.
        Assert.Single(Get<List<GameObject>>(Enemies, "explodeNormals"));
        Enemies.ActiveBullet(0, 0, 1f, new Vector3(300, 600));
        Get<List<BulletEnemyScript>>(Enemies, "bullets")[0].gameObject.SetActive(false);
        Enemies.ActiveBullet(0, 0, 1f, new Vector3(300, 600));
        Assert.Single(Get<List<BulletEnemyScript>>(Enemies, "bullets"));
    }

    [Fact]
    public void TypeFourTurnsAtTheEdgeAndFiresOnceALegWhileTypeFiveComesFromTopOrBottom()
    {
        Begin();
        Quiet();
        // The high speed lets type 4 enemies cover their legs quickly; each leg's single shot
        // costs 4 HP, from 100 to 96 to 92.
        Data.Speed = 1000f;
        Enemies.ActiveEnemy(4, 1);
        Enemies.ActiveEnemy(4, 0);
        EnemyScript across = EnemyPool()[0], down = EnemyPool()[1];
        Run("wait 7");
        Assert.Equal(96f, Data.HP);
        Assert.Equal(2, down.dataEnemy.Direction);
        Run("wait 0.5");
        Assert.Equal(3, across.dataEnemy.Direction);
        Run("wait 1.5");
        Assert.Equal(270f, across.transform.localEulerAngles.z, 0.01f);
        Run("wait 2.5");
        Assert.Equal(92f, Data.HP);
        // All six type 5 spawns start at x = 0.
        for (int i = 0; i < 6; i++)
        {
            Enemies.ActiveEnemy(5, 1);
            Transform boss = EnemyPool().Last().transform;
            Assert.Equal(0f, boss.localPosition.x);
        }
        EnemyScript hit = EnemyPool().Last();
        // 75 damage leaves hpCur at an x scale of 25, and the boss bar hides again within 0.6
        // seconds.
        hit.SubHP(75f);
        Run("wait 0.1");
        Assert.True(hit.hpBoss.activeSelf);
        Assert.Equal(25f, hit.hpCur.transform.localScale.x);
        Run("wait 0.5");
        Assert.False(hit.hpBoss.activeSelf);
    }
}
