/*
 * Runs a cave-bird monster whose turn, after a possible scare skip at shadow level 1, is chosen in
 * priority order. First comes a stat-stealing screech on its scheduled round, then a plain attack
 * while the black-feather flag is set. Otherwise it attacks or enters black feather, as
 * MonsterHandler.willAttack decides. The screech steals two different player stats, each by 10%
 * rounded up, and moves its schedule two rounds on. The schedule, the flag and the end round are
 * static fields that the constructor resets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StrangeBird : Monster
{
    /// <summary>
    /// Set when black feather starts. While true, the bird only attacks, unless the screech round
    /// comes first.
    /// </summary>
    public static bool isInBlackFeather;
    public static int blackFeatherEndRound;
    
    /// <summary>
    /// Round on which the next screech fires, compared for exact equality with the current round.
    /// </summary>
    private static int nextSkill1Round;

    //洞中怪鸟-一级
    public StrangeBird(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + atk);
        //难度增压
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster strange bird is in map level 1, no add buff");
                break;
            case 2:
                break;
            case 3:
                break;
        }
        skillList.Add("【攻击1】造成攻击力100%的物理伤害");
        skillList.Add("【技能1】每2回合固定释放。随机偷取10%玩家基础攻击力，当前生命值，基础物理抗性，基础魔法抗性中的其中两项属性，持续直至战斗结束");
        skillList.Add("【技能2】使用暗影包裹自身，进入黑羽状态，黑羽状态下，受到攻击时有33%概率使当次伤害下降50%，持续2回合");

        //初始化
        isInBlackFeather = false;
        // The first screech happens on round 1; later ones follow the += 2 step below.
        nextSkill1Round = 1;
        blackFeatherEndRound = 0;
    }

    public static new void AiBehaviour()
    {
        //A层胆怯
        if (MonsterHandler.currShadowLevel == 1 && Random.Range(0f, 1f) <= MonsterHandler.currentMonster.scareProb)
        {
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
            return;
        }
        //每2回合技能1
        if (BattleHandler.roundCounter.GetRoundNum() == nextSkill1Round)
        {
            // The screech takes priority over every other action on its round, including black
            // feather.
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "发出了怪异的嘶吼");
            // The interval is 2 rounds, so screeches land on rounds 1, 3, 5, and so on.
            nextSkill1Round += 2;
            //Random get power
            List<int> statusList = new List<int>();
            // The int overload of Random.Range excludes its max, giving values 1 to 4; the second
            // pick skips the first, so two different stats are stolen.
            statusList.Add(Random.Range(1, 5));
            // Example: a first pick of 2 with a second pick of 2 or 3 becomes 3 or 4, while a
            // second pick of 1 stays 1. The second pick is therefore evenly one of the three stats
            // not yet chosen.
            statusList.Add(Random.Range(1, 4));
            if (statusList[1] >= statusList[0])
            {
                statusList[1]++;
            }
            // Reused for each pick; holds the amount stolen for that stat.
            int statusChange = 0;
            foreach (int iter in statusList)
            {
                switch (iter)
                {
                    case 1:
                        // The monster gains the full amount while the player's value drops by it,
                        // floored at 0; with player attack 45, the steal is ceil(4.5) = 5.
                        statusChange = Mathf.CeilToInt(PlayerInfoHandler.atk * 0.1f);
                        MonsterHandler.currentMonster.atk += statusChange;
                        PlayerInfoHandler.atk = (PlayerInfoHandler.atk - statusChange) > 0 ? (PlayerInfoHandler.atk - statusChange) : 0;
                        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "偷取了攻击力");
                        break;
                    case 2:
                        // 10% of current HP.
                        statusChange = Mathf.CeilToInt(PlayerInfoHandler.currPlayerHp * 0.1f);
                        // The HP steal heals the monster and deals the same amount to the player
                        // as special damage; with player HP 73, that is ceil(7.3) = 8.
                        MonsterHandler.HealMonster(statusChange);
                        PlayerInfoHandler.DealSpecialDamageToPlayer(statusChange);
                        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "偷取了生命值");
                        break;
                    case 3:
                        statusChange = Mathf.CeilToInt(PlayerInfoHandler.pDef * 0.1f);
                        MonsterHandler.currentMonster.pDef += statusChange;
                        PlayerInfoHandler.pDef = (PlayerInfoHandler.pDef - statusChange) > 0 ? (PlayerInfoHandler.pDef - statusChange) : 0;
                        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "偷取了物理防御");
                        break;
                    case 4:
                        statusChange = Mathf.CeilToInt(PlayerInfoHandler.mDef * 0.1f);
                        MonsterHandler.currentMonster.mDef += statusChange;
                        PlayerInfoHandler.mDef = (PlayerInfoHandler.mDef - statusChange) > 0 ? (PlayerInfoHandler.mDef - statusChange) : 0;
                        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "偷取了魔法防御");
                        break;
                }
            }


        }
        //已经在黑羽
        else if (isInBlackFeather)
        {
            // While black feather is set, the bird attacks for 100% of attack without consulting
            // willAttack.
            int damage = PlayerInfoHandler.GetPlayerReceiveDamage(MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "phy");
            BattleHandler.console.Write("洞中怪鸟使用了攻击1，造成了" + damage + "点物理伤害");
            PlayerInfoHandler.DealDamageToPlayer(damage);
        }

        else
        {
            // 普通攻击
            if (MonsterHandler.willAttack())
            {
                int damage;
                //【攻击1】造成攻击力100%的物理伤害
                damage = PlayerInfoHandler.GetPlayerReceiveDamage(MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "phy");
                BattleHandler.console.Write("洞中怪鸟使用了攻击1，造成了" + damage + "点物理伤害");
                PlayerInfoHandler.DealDamageToPlayer(damage);
            }
            //技能
            else
            {
                //【黑羽】使用暗影包裹自身，进入黑羽状态，黑羽状态下，受到攻击时有33%概率使当次伤害下降50%，持续2回合
                isInBlackFeather = true;
                // The end round is two past the current one, so the status text shows 2 on the
                // cast.
                blackFeatherEndRound = BattleHandler.roundCounter.GetRoundNum() + 2;
                BattleHandler.console.Write("洞中怪鸟使用了【黑羽】，进入了黑羽状态");
                Sprite icon = Resources.Load("StatusIcon/StrangeBird", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus("黑羽", icon);
                BattleHandler.SetMonsterStatusText(blackFeatherEndRound - BattleHandler.roundCounter.GetRoundNum());
            }

        }
    }
}
