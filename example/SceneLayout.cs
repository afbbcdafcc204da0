// Lays out what Unity would load from the game's scene and prefabs (shared/scene.md), with the game's
// real scripts wired as there. Only objects that a script looks up, binds or needs as a parent are made.
using UnityEngine;
using UnityEngine.UI;

public static class SceneLayout
{
    /// <summary>
    /// Objects are built under an inactive Canvas that is activated last, so the scripts under it
    /// run Awake and OnEnable only after all their fields are set. Objects made inactive here, such
    /// as GameController, still don't wake then.
    /// </summary>
    public static GameControllerScript Build()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        // The 0.01 scale reaches every child's world position and box size, so the trigger test
        // compares them all in the same units: a 100x100 box is 1x1 in world space.
        canvas.transform.localScale = Vector3.one * 0.01f;

        GameObject loading = Make("Loading", canvas);
        GameObject controller = Make("GameController", canvas, active: false);
        GameControllerScript game = controller.AddComponent<GameControllerScript>();
        loading.AddComponent<Loading>().controller = game;
        // 768x1280 matches the screen that the tap command addresses.
        Box(controller, 768, 1280);
        game._myaudioScources = new AudioSource[4];
        // Four sources go in one array and a fifth is kept apart for _soundEatItem, all on the
        // controller object.
        for (int i = 0; i < 4; i++) game._myaudioScources[i] = controller.AddComponent<AudioSource>();
        game._soundEatItem = controller.AddComponent<AudioSource>();

        GameObject view = Make("GameView", canvas);
        GameObject screen = Make("Game", view);
        EnemyController enemies = Make("EnemyController", screen).AddComponent<EnemyController>();
        enemies.bulletParent = Make("EnemyBullets", screen).transform;
        game.bulletParent = Make("Bullets", screen).transform;

        // The tank sits at (0, 100) in Game. Its tag and its 100x100 box are what tag checks and
        // the trigger test see.
        GameObject tank = Make("YourTank", screen, 0, 100);
        tank.tag = "Tank";
        Box(tank, 100, 100);
        game.YourTank = tank.transform;
        game._myTank = new GameObject[4];
        // There is one child for each tank model, matching PlayerData.idPlayer's values 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            game._myTank[i] = Make("Tank" + i, tank);
            game._myTank[i].AddComponent<Animator>();
        }
        // Shield and Childs start off. PlayerData.EatItem turns them on for items 5 and 4.
        game.myShield = Make("Shield", tank, active: false);
        game.myChilds = Make("Childs", tank, active: false);
        game.myHurt = Effect(Make("Hurt", tank, active: false), 0.3f);

        GameObject plane = Make("HelpPlane", screen, 0, 100, false);
        game.helpPlane = plane.AddComponent<HelperScript>();
        game.helpPlane.thisPlane = Make("Plane", plane).transform;
        // The 120x120 box is on the HelpPlane object itself, not on its Plane child.
        game.helpPlane.thisBox = Box(plane, 120, 120);
        GameObject item = Make("HelpItem", screen, active: false);
        item.tag = "HelpItem";
        item.AddComponent<Image>();
        Box(item, 80, 80);
        game.helpItem = item.transform;

        // HPBar is made only as a parent, and the game holds its HP child.
        game._HPImg = Make("HP", Make("HPBar", screen, -330, 600)).transform;
        game._myScore = Label("Score", screen, 0, 560);
        enemies.txt_Wave = Label("WaveText", screen, 0, 300);
        enemies.txt_Wave.gameObject.AddComponent<Animator>();
        game.nameQuanHam = Label("RankName", screen, 250, 600);
        game.expQuanHam = Label("RankExp", screen, 250, 560);
        game.namePlayer = Label("PlayerName", screen, -250, 560);
        game.HuyHieu = Picture("Badge", screen, 180, 600);
        game.barEXP = Picture("ExpBar", screen, 250, 530);
        game.bg = Picture("BG", screen);
        game.bg2 = Picture("BG2", screen);
        game.road = Make("Road", screen).AddComponent<SpriteRenderer>();
        // There are three slots for stored items 4 to 6, as PlayerData counts them. Slot i sits at
        // y = -300 - 100i (that is -300, -400, -500), each with a Count label.
        game.itemActives = new GameObject[3];
        game.txtNumberItemActives = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            game.itemActives[i] = Picture("ItemActive" + i, screen, 300, -300 - 100 * i).gameObject;
            game.txtNumberItemActives[i] = Label("Count", game.itemActives[i]);
        }
        game.pauseObject = Make("Pause", screen, active: false);

        GameObject menu = Make("Menu", canvas, active: false);
        // The array's order fixes each button's index: 0 Vote, 1 Music, 2 Rank, 3 Ads.
        game._menuButtons = new Image[] { Picture("VoteButton", menu, -200, -300), Picture("MusicButton", menu, -70, -300),
            Picture("RankButton", menu, 70, -300), Picture("AdsButton", menu, 200, -300) };
        game._txtDiamondMenu = Label("DiamondMenu", menu, 250, 600);
        // BestMenu is made on the menu but is handed to GameOverController below, so the game-over
        // code writes to a label on the menu.
        Text bestMenu = Label("BestMenu", menu, 0, 200);
        GameObject rows = Make("Rows", Make("LeaderBoard", menu));
        game.txtLeaderBoards = new Text[5];
        // There are five rows, 50 apart: y = 100, 50, 0, -50, -100.
        for (int i = 0; i < 5; i++) game.txtLeaderBoards[i] = Label("Row" + i, rows, 0, 100 - 50 * i);

        GameObject shop = Make("Shop", canvas, active: false);
        game._txtDiamondShop = Label("DiamondShop", shop, 250, 600);
        GameObject buyDiamond = Make("BuyDiamond", shop, active: false);

        GameObject over = Make("GameOver", canvas, active: false);
        GameOverController overController = over.AddComponent<GameOverController>();
        overController.counterTanks = new Text[6];
        // There are six kill counters, as many as the enemy prefabs and
        // PlayerData.numberTankKilled. Their y runs 300, 240 and so on down to 0.
        for (int i = 0; i < 6; i++) overController.counterTanks[i] = Label("Kill" + i, over, -200, 300 - 60 * i);
        overController.txtScore = Label("Score", over, 0, -100);
        overController.txtBest = Label("Best", over, 0, -160);
        // One Diamond label is shared by the game and the game-over controller.
        game._txtDiamondOver = overController.txtDiamond = Label("Diamond", over, 250, 600);
        overController.txtBestMenu = bestMenu;
        overController._btnWatchVideo = Make("WatchVideo", over, 0, -300);

        game.panelSaveMe = Make("SaveMe", canvas, active: false);
        game.btnWatchForFree = Make("WatchForFree", game.panelSaveMe, 0, -200);
        game.txtTimeToSave = Label("Time", game.panelSaveMe, 0, 100);
        game.txtdiamondToSave = Label("Cost", game.panelSaveMe, 0, -50);
        game._txtDiamondSave = Label("DiamondSave", game.panelSaveMe, 250, 600);

        // The index order is 0 Game, 1 Menu, 2 Shop, 3 and 4 empty inactive objects, 5 BuyDiamond,
        // 6 GameOver, 7 GameView.
        game.idScreens = new GameObject[] { screen, menu, shop, Make("Screen3", canvas, active: false),
            Make("Screen4", canvas, active: false), buyDiamond, over, view };
        // Only the names are set, in the index order Vote, Voted, MusicOn, MusicOff, and the name
        // is what Print shows.
        game._imgMenuButtons = new Sprite[] { new Sprite { name = "Vote" }, new Sprite { name = "Voted" },
            new Sprite { name = "MusicOn" }, new Sprite { name = "MusicOff" } };

        // Prefabs are registered before the canvas is turned on, so they can be loaded from the
        // first Awake on.
        Prefabs();
        canvas.SetActive(true);
        return game;
    }

    /// <summary>
    /// Each prefab is an active root object outside the canvas, registered under
    /// Prefabs/&lt;name&gt;. As a root, each component added to it runs Awake and OnEnable at once.
    /// </summary>
    static void Prefabs()
    {
        GameObject bullet = Prefab("PlayerBullet", "Bullet");
        bullet.AddComponent<Image>();
        Box(bullet, 40, 40);
        bullet.AddComponent<BulletScript>();

        GameObject enemyBullet = Prefab("EnemyBullet", "EnemyBullet");
        enemyBullet.AddComponent<Image>();
        Box(enemyBullet, 40, 40);
        enemyBullet.AddComponent<BulletEnemyScript>();

        for (int i = 0; i < 6; i++)
        {
            // The prefabs are Enemy0 to Enemy5, each with TypeOfMe set to its index.
            GameObject enemy = Prefab("Enemy" + i, "Enemy");
            EnemyScript script = enemy.AddComponent<EnemyScript>();
            script.TypeOfMe = i;
            enemy.AddComponent<AudioSource>();
            Box(enemy, 80, 80);
            // Only Enemy5 lacks a Body animator. Every enemy gets Frozen and an HP bar 60 above it
            // with a Cur child.
            if (i != 5) Make("Body", enemy).AddComponent<Animator>();
            Make("Frozen", enemy);
            script.hpBoss = Make("HP", enemy, 0, 60);
            script.hpCur = Make("Cur", script.hpBoss);
        }

        Effect(Prefab("TankExplode", "Untagged"), 0.5f);
        Effect(Prefab("TankExplodeUp", "Untagged"), 0.5f);
        Effect(Prefab("BulletVsBullet", "Untagged"), 0.3f);
    }

    static GameObject Prefab(string name, string tag)
    {
        GameObject prefab = new GameObject(name) { tag = tag };
        Resources.Register("Prefabs/" + name, prefab);
        return prefab;
    }

    /// <summary>
    /// The object is parented first and only then set active or not. Under the inactive canvas
    /// nothing wakes here, while under an active root a later AddComponent wakes its component at
    /// once.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Make(name, parent, x, y).AddComponent<Text>();
    }

    static Image Picture(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Make(name, parent, x, y).AddComponent<Image>();
    }

    /// <summary>
    /// The size is in local units. The trigger test multiplies it by every parent's scale.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width, float height)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    // An animation whose clip ends in the event EndAnmiation, which frees the effect.
    static GameObject Effect(GameObject go, float length)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.clipLength = length;
        animator.clipEvent = "EndAnmiation";
        go.AddComponent<TankHurtEffect>();
        return go;
    }
}
