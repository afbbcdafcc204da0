using UnityEngine;

//Dữ liệu người chơi trong 1 lượt//
public class PlayerData {

    // Tank model (0 to 3) and background map of each rank.
    public static int[] idPlayer = { 0, 0, 1, 1, 2, 2, 3, 3 };
    public static int[] mapBG = { 0, 0, 1, 1, 2, 2, 3, 3 };

    // Quân hàm: name (badge Image/Quan ham/<name>) and the exp at which it starts.
    static string[] nameQuanHam = { "Binh nhi", "Binh nhat", "Ha si", "Trung si", "Thuong si", "Thieu uy", "Trung uy", "Dai uy" };
    static int[] expQuanHam = { 0, 50, 150, 400, 1000, 2500, 6000, 15000 };

    const float NormalSpeed = 0.5f;

    public float HP = 100f, Dame = 10f, Speed = NormalSpeed, TimeChildShoot = 0.4f;
    public int MyScore, BestScore, myExp, nextExp;
    public int idQuanham = -1, typeOfPlayer;
    public string myCurrentName;

    // -1 : none, 0 : double rate, 1 : beam, 2 : heavy, 3 : growing
    public int Weapon = -1;
    public float TimeWeapon, TimeShield, TimeChild, TimeFrozen;
    public bool isProtected, isHaveChild, isFrozen;
    public int[] numberTankKilled = new int[6];

    // Stored active items 4 to 6, by slot
    int[] numberItemActive = new int[3];

    public PlayerData() {
        BestScore = PlayerPrefs.GetInt("BESTSCORE", 0);
        myExp = PlayerPrefs.GetInt("MyExp", 0);
        for (int i = 0; i < 3; i++) {
            GameControllerScript.instance.ShowItemActive(i, 0);
        }
    }

    // True only when myExp has reached another rank.
    public bool GetNameQuanHam() {
        int id = 0;
        while (id + 1 < expQuanHam.Length && myExp >= expQuanHam[id + 1]) {
            id++;
        }
        nextExp = id + 1 < expQuanHam.Length ? expQuanHam[id + 1] : 9999999;
        if (id == idQuanham) {
            return false;
        }
        idQuanham = id;
        myCurrentName = nameQuanHam[id];
        return true;
    }

    // -1 ends the weapon, 0 to 3 take a weapon for 10 s, 4 to 6 are stored, or used with isActive.
    public void EatItem(int type, bool isActive = false) {
        GameControllerScript game = GameControllerScript.instance;
        if (type < 4) {
            Weapon = type;
            TimeWeapon = 10f;
            Speed = type == 0 ? NormalSpeed / 2f : NormalSpeed;
            game.ChangeSpeedAttackAnimation(type == 0 ? 2f : 1f);
            return;
        }
        int slot = type - 4;
        if (!isActive) {
            numberItemActive[slot]++;
            game.ShowItemActive(slot, numberItemActive[slot]);
            return;
        }
        if (numberItemActive[slot] <= 0) {
            return;
        }
        numberItemActive[slot]--;
        game.ShowItemActive(slot, numberItemActive[slot]);
        switch (type) {
            case 4:
                isHaveChild = true;
                TimeChild = 10f;
                game.myChilds.SetActive(true);
                break;
            case 5:
                isProtected = true;
                TimeShield = 10f;
                game.myShield.SetActive(true);
                break;
            default:
                isFrozen = true;
                TimeFrozen = 5f;
                break;
        }
    }
}
