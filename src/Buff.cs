/*
 * Holds a buff value that lasts either a set number of battle rounds or for good.
 */
using UnityEngine;

public class Buff
{
    public float buffValue;
    public int roundNum;
    public int endRoundNum;
    public bool isInfinite;
    public string description;

    public Buff(float buffValue, int roundNum)
    {
        this.buffValue = buffValue;
        this.roundNum = roundNum;
        // A buff lasting 3 rounds created in round 2 gets endRoundNum 5; the one-argument
        // constructor leaves it at 0 and sets isInfinite instead.
        endRoundNum = this.roundNum + BattleHandler.roundCounter.GetRoundNum();
    }

    public Buff(float buffValue, int roundNum, string description)
    {
        this.buffValue = buffValue;
        this.roundNum = roundNum;
        endRoundNum = this.roundNum + BattleHandler.roundCounter.GetRoundNum();
        this.description = description;
    }

    public Buff(float buffValue)
    {
        this.buffValue = buffValue;
        isInfinite = true;
    }
}
