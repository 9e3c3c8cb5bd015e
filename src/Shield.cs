/*
 * Holds one shield: its points rounded up from the float given, its length in rounds, and its end
 * round, which is the current round plus that length. At round 4, a 1-round shield ends at round
 * 5. The optional description tags its source so it can be found later.
 */
using UnityEngine;

public class Shield
{
    public int shieldValue;
    public int roundNum;
    public int endRoundNum;

    public string description;//用来描述护盾由什么效果获取，方便删除

    public Shield(float shieldValue, int roundNum)
    {
        this.shieldValue = Mathf.CeilToInt(shieldValue);
        this.roundNum = roundNum;
        this.endRoundNum = this.roundNum + BattleHandler.roundCounter.GetRoundNum();
    }

    public Shield(float shieldValue, int roundNum, string description)
    {
        this.shieldValue = Mathf.CeilToInt(shieldValue);
        this.roundNum = roundNum;
        this.endRoundNum = this.roundNum + BattleHandler.roundCounter.GetRoundNum();
        this.description = description;
    }
}
