/*
 * Runs the turn logic for a spore-based monster whose shared static state tracks how many corrupt
 * spores sit on the player. The constructor fills the skill descriptions and resets that state, so
 * it must run before the first AiBehaviour call of each battle. Each AiBehaviour call then picks
 * one action: a fear skip, a one-time devour at the 50% or 20% health marks, the spore-scaled
 * attack, spore seeding, or the heal-reduction debuff. It updates the spore count and the player's
 * status display as it goes.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Mushroom : Monster
{
    /// <summary>
    /// Static, so every instance shares the count and it survives between battles unless the
    /// constructor zeroes it. The player's status text is refreshed from it after each change.
    /// </summary>
    public static int fbNum; //fungalBody数量
    /// <summary>
    /// occur1 and occur2 record that the devour at the 50% and 20% health marks has already fired;
    /// each can fire at most once per battle.
    /// </summary>
    static bool occur1 = false;
    static bool occur2 = false;

    public Mushroom(string hardness, string name,int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + atk);
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster Mushroom is in map level 1, no add buff");
                break;
            case 2:
                break;

            case 3:
                break;
        }
        skillList.Add("【攻击1】喷吐不明液体，造成攻击力100%的魔法伤害，若目标自身存在腐败孢子，则会使每个腐败孢子额外造成目标最大生命值2%的魔法伤害");
        skillList.Add("【技能1】向目标释放随机5~10个腐败孢子，腐败孢子具有无限持续回合数。每次通过光照等级为1/2/3的提灯进行治疗时，有50%/65%/80%概率清除一个腐败孢子");
        skillList.Add("【技能2】使目标所受的治疗效果降低50%，持续2回合，不叠加。若目标身上存在腐败孢子，还会使目标自身的腐败孢子数量增加50%");
        skillList.Add("【技能3】吞噬目标身上所有腐败孢子，每吞噬一个腐败孢子，回复自身2.5%最大生命值。当腐蕈的当前生命值首次低于最大生命值的50%、20%时，必定使用该技能。");
        fbNum = 0;
        occur1 = occur2 = false;
    }

    public static void AiBehaviour()
    {
        float rand = 0;
        // Fear is rolled only at shadow level 1, and a roll at or under scareProb ends the turn
        // with no action.
        if (MonsterHandler.currShadowLevel == 1)
        {
            rand = Random.Range(0f, 1f);
            if (rand <= MonsterHandler.currentMonster.scareProb)
            {
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
                return;
            }
        }
        //腐败孢子特性
       
        if (MonsterHandler.currMonsterHp / MonsterHandler.GetMonsterHp() <= 0.5f && !occur1 && fbNum != 0)
        {
            // The 50% check comes first, so if health is already at or under 20% before the first
            // devour, this branch fires and the 20% devour waits for a later turn. With no spores
            // the flag stays unset, so the devour is postponed until spores exist. It heals 2.5%
            // of max health per spore: 12 spores on 800 max health restore 240.
            MonsterHandler.HealMonster(MonsterHandler.GetMonsterHp() * 0.025f * fbNum);
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "已吞噬所有" + fbNum + "层腐败孢子并回复了生命值");
            fbNum = 0;
            // Clears the player's spore status display now that the count is back to zero.
            BattleHandler.ResetPlayerStatus();
            occur1 = true;
            Debug.Log("当前腐败孢子层数：" + fbNum);
        }
        else if (MonsterHandler.currMonsterHp / MonsterHandler.GetMonsterHp() <= 0.2f && !occur2 && fbNum != 0)
        {
            MonsterHandler.HealMonster(MonsterHandler.GetMonsterHp() * 0.025f * fbNum);
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "已吞噬所有" + fbNum + "层腐败孢子并回复了生命值");
            fbNum = 0;
            BattleHandler.ResetPlayerStatus();
            occur2 = true;
            Debug.Log("当前腐败孢子层数：" + fbNum);
        }
        else
        {
            // Ten or more spores force the spore-scaled attack even on turns where willAttack
            // declines.
            if (MonsterHandler.willAttack() || fbNum >= 10)
            {
                // Each spore adds 2% of the value returned by GetPlayerHp. With 10 spores and 300
                // from GetPlayerHp, the raw damage grows by 60 before it passes through
                // GetPlayerReceiveDamage.
                int damage = PlayerInfoHandler.GetPlayerReceiveDamage(MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate() + fbNum * PlayerInfoHandler.GetPlayerHp() * 0.02f, "mag");
                BattleHandler.console.Write("腐蕈使用了攻击1，造成了" + damage + "点魔法伤害");
                PlayerInfoHandler.DealDamageToPlayer(damage);
            }
            else
            {
                // On non-attacking turns, a roll at or under 0.75 seeds spores and the remaining
                // 25% uses skill 2.
                rand = Random.Range(0f, 1f);
                //技能1：随机丢5(-10)格孢子       
                if (rand <= 0.75f)
                {
                    // Random.Range with int arguments excludes the upper bound, so 5 to 10 spores
                    // are added.
                    int sporeNum = Random.Range(5, 11);
                    fbNum += sporeNum;                   
                    BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了技能1，附加了" + sporeNum + "个腐败孢子");
                    Sprite newSprite = Resources.Load("StatusIcon/Mushroom", typeof(Sprite)) as Sprite;
                    BattleHandler.SetPlayerStatus("腐败孢子计数", newSprite);
                    BattleHandler.SetPlayerStatusText(fbNum);
                    Debug.Log("当前腐败孢子层数：" + fbNum);
                }
                //技能2：debuff
                else
                {
                    bool hasEffect = false;
                    // The debuff is added only when no heal debuff tagged "Mushroom" exists, so a
                    // second cast neither stacks it nor refreshes its two-round duration.
                    if (!PlayerInfoHandler.playerBM.HasTargetDebuff(BuffManager.DebuffType.heal, "Mushroom"))
                    {
                        hasEffect = true;
                        PlayerInfoHandler.playerBM.AddDebuff(BuffManager.DebuffType.heal, 0.5f, 2, "Mushroom");
                        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了技能2，" + PlayerInfoHandler.playerName + "的治疗效率大幅下降了");
                    }

                    if (fbNum != 0)
                    {
                        hasEffect = true;
                        // Grows the count by half, rounded up: 5 spores become 5 + ceil(2.5) = 8.
                        fbNum += Mathf.CeilToInt(fbNum * 0.5f);
                        BattleHandler.console.Write(PlayerInfoHandler.playerName + "身上的腐败孢子增生了");
                        BattleHandler.SetPlayerStatusText(fbNum);
                        Debug.Log("当前腐败孢子层数：" + fbNum);
                    }
                    // hasEffect records whether either effect happened, so the "nothing happened"
                    // line shows only when both were skipped.
                    if (!hasEffect)
                    {
                        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了技能2，然而似乎什么也没有发生...");
                    }
                }


            }
        }
        
    }

}
