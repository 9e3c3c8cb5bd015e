/*
 * Keeps a list of Shield objects ordered by end round. ConsumeShield runs damage through the list
 * in order, and RoundRefresh drops shields that reached their end round or were emptied.
 * BattleRefresh and InitShieldManager empty the list. When a shield tagged NWS is emptied while
 * the current monster is NorthWellShield, ConsumeShield also applies that monster's weakness.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShieldManager
{
    private List<Shield> shieldList;

    public ShieldManager() { shieldList = new List<Shield>(); }

    public void RoundRefresh()
    {
        List<Shield> deleteList = new List<Shield>();

        //到达消失回合数或已耗尽的护盾需要被移除
        foreach (Shield s in shieldList)
        {
            // A shield ending at round 5 is dropped by the refresh that runs while the counter
            // reads 5. Emptied shields go at the same time.
            if ((s.endRoundNum == BattleHandler.roundCounter.GetRoundNum()) || (s.shieldValue == 0))//如果结束回合数和当前一致
            {
                deleteList.Add(s);
            }
        }
        if (deleteList.Count != 0)//如果准备删除的列表不为空
        {
            foreach (Shield s in deleteList)
            {
                shieldList.Remove(s);
            }
            deleteList.Clear();//清空准删除列表
        }
    }

    public void BattleRefresh()//战斗结束后清空
    {
        shieldList.Clear();
    }

    public void AddShield(float value, int roundNum)
    {
        Debug.Log("added 1 shield: " + value.ToString());
        shieldList.Add(new Shield(value, roundNum));
        ArrangeShieldList();
    }
    public void AddShield(float value, int roundNum, string description)
    {
        Debug.Log("added 1 shield: " + value.ToString());
        shieldList.Add(new Shield(value, roundNum, description));
        ArrangeShieldList();
    }

    /// <summary>
    /// Total of all points still held; emptied shields left in the list add 0.
    /// </summary>
    public int GetShieldSum()
    {
        //记录每个护盾累计
        if (shieldList.Count == 0)
        {
            return 0;
        }
        else
        {
            int sum = 0;
            foreach (Shield s in shieldList)
            {
                sum += s.shieldValue;
            }
            return sum;
        }
    }

    /// <summary>
    /// Returns the damage left after all shields; an emptied shield stays until the next
    /// RoundRefresh, passed over so that it does not break again.
    /// </summary>
    public int ConsumeShield(int dmg)
    {
        for (int i = 0; i < shieldList.Count(); i++)
        {
            // Example: shields of 10 and 20 take 15 damage. The first is emptied and 5 damage goes
            // on, the second drops to 15, and any later shield subtracts 0.
            if (shieldList[i].shieldValue >= dmg)
            {
                shieldList[i].shieldValue = shieldList[i].shieldValue - dmg;
                dmg = 0;
            }
            else if (shieldList[i].shieldValue != 0)
            {
                dmg = dmg - shieldList[i].shieldValue;
                shieldList[i].shieldValue = 0;

                //击破成功判定
                if (MonsterHandler.currentMonster.GetType().ToString() == "NorthWellShield" && shieldList[i].description == "NWS")
                {
                    NorthWellShield.hasShield = false;
                    NorthWellShield.isInWeakness = true;
                    NorthWellShield.weaknessEndRound = BattleHandler.roundCounter.GetRoundNum() + 2;
                    Sprite sprite = Resources.Load("StatusIcon/NorthWellShieldBreak", typeof(Sprite)) as Sprite;
                    BattleHandler.SetMonsterStatus("虚弱", sprite);
                    BattleHandler.SetMonsterStatusText(NorthWellShield.weaknessEndRound - BattleHandler.roundCounter.GetRoundNum());

                    MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.dmg, "NWS");
                    MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.atk, 0.5f, 2);
                    MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.pDef, 0.5f, 2);
                    MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.mDef, 0.5f, 2);
                    BattleHandler.console.Write("成功击破晦暗护盾，诺斯维尔盾卫进入了虚弱状态");
                }
            }
        }
        return dmg;
    }

    //对不合理的护盾结束时间列表排序
    private void ArrangeShieldList()
    {
        Shield temp = null;
        // Each pass swaps item i with the first later item that ends sooner. After one append this
        // sorts the list: 3,5,7,4 becomes 3,4,7,5 and then 3,4,5,7.
        for (int i = 0; i < shieldList.Count(); i++)
        {
            for (int j = i + 1; j < shieldList.Count(); j++)
            {
                if (shieldList[i].endRoundNum > shieldList[j].endRoundNum)
                {
                    temp = shieldList[i];
                    shieldList[i] = shieldList[j];
                    shieldList[j] = temp;
                    break;
                }
            }
        }
    }

    //为了战斗结算而设计的方法——该方法用于“消耗”掉当前持有的护盾，以计算玩家通过护盾承受的伤害和玩家真实损失的生命
    public List<Shield> GetShieldList() => this.shieldList;

    //根据描述获得某一护盾
    public Shield GetCertainShield(string description)
    {
        // Returns the first shield with that description, or null if none matches.
        Shield temp = null;
        foreach (Shield s in shieldList)
        {
            if (s.description == description)
            {
                temp = s;
                break;
            }
        }
        return temp;
    }
    public void InitShieldManager()
    {
        // Removes from the end backwards, so the indices still to be visited never shift.
        for (int i = shieldList.Count - 1; i >= 0; i--)
        {
            shieldList.RemoveAt(i);
        }
    }
}
