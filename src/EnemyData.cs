/*
 * Holds one enemy's type, direction and combat stats; setData assigns them all and sets MaxHP
 * equal to the starting HP.
 */
using UnityEngine;

public class EnemyData {

    public int typeEnemy; // 0 : tank, 1: circle
    public int Direction;
    public float HP, MoveSpeed, AtkSpeed, RangeAtk, Dame, MaxHP;

    public void setData(float hp, float MS, float AS, float RA, float D) {
        HP = hp;
		MaxHP = hp;
        MoveSpeed = MS;
        AtkSpeed = AS;
        RangeAtk = RA;
        Dame = D;
    }
}
