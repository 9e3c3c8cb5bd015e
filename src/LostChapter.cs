/*
 * Runs one monster's turn logic and its Breakdown reaction around a three-round charge, with the
 * battle state in static fields that the constructor resets. While charging, AiBehaviour only
 * reports the rounds left until chargeEndRound; on that round it fires a beam of 3× atk and then
 * goes on to a normal turn. A normal turn, unless lost to a scare roll, reads a random rune that
 * adds tagged buffs, then either starts a charge or casts Comet when MonsterHandler.willAttack()
 * allows. BreakDownJudge cancels an active charge, damages the monster and strips the rune buffs.
 */
using UnityEngine;

public class LostChapter : Monster
{
    /// <summary>
    /// Static, so shared by all instances and zeroed by each constructor; isInCharge is the flag
    /// both methods check, and chargeEndRound is the round the beam fires.
    /// </summary>
    public static bool isInCharge;
    public static int chargeEndRound;
    /// <summary>
    /// A charge may start only in a round strictly greater than this; with the initial 5, round 6
    /// is the earliest.
    /// </summary>
    public static int skill2Limit;

    public LostChapter(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + this.atk);

        switch (this.mapLevel)
        {
            //Modification of monster abilities in different map level.
            case 1:
                Debug.Log("monster LostChapter is in map level 1, no add buff");
                break;
            case 2:
                break;
            case 3:
                break;
            default:
                break;
        }

        //所有地图均为1级
        //地图1/2/3:
        this.skillList.Add(@"【彗星】造成攻击力80%的魔法伤害，有30%概率追加一次攻击力65%的魔法伤害");
        this.skillList.Add(@"【法术涌动】进入持续2回合的蓄能状态，引导一次强力的魔法射线。蓄能状态结束后，造成攻击力300%的魔法伤害。若蓄能状态中被Breakdown打断，失控的魔法能量会对自身造成攻击力150%的魔法伤害，并清除所有来自【阅览】的加成效果");
        this.skillList.Add("【阅览】翻阅自身残缺不全的文本内容，随机抽取以下魔法字符中的一个并造成对应效果：\n安布尔-提升自身物理抗性、魔法抗性20%\n诺斯维尔-提升自身攻击力、伤害减免5%\n达洛姆-提升自身造成伤害5%");

        isInCharge = false;
        chargeEndRound = 0;
        skill2Limit = 5; //初始化使用技能2需要回合数
    }

    public static void AiBehaviour()
    {
        // Waiting rounds of a charge end the turn here, so no scare roll, rune or attack happens.
        if (isInCharge && BattleHandler.roundCounter.GetRoundNum() != chargeEndRound)
        {
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"聚集了能量");
            // Rounds left before the firing round. Example: a charge started in round 6 sets
            // chargeEndRound 9 and shows 2; rounds 7 and 8 show 1 and 0.
            BattleHandler.SetMonsterStatusText(chargeEndRound - BattleHandler.roundCounter.GetRoundNum() - 1);
            return;
        }
        else if (isInCharge && BattleHandler.roundCounter.GetRoundNum() == chargeEndRound)
        {
            // Firing round: there is no early return, so after the beam a normal turn follows
            // below; skill2Limit was set to this same round, so that turn cannot start another
            // charge.
            int finalDmg = PlayerInfoHandler.GetPlayerReceiveDamage(3 * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"蓄能成功并发射了强力魔法射线，造成了" + finalDmg.ToString() + @"点魔法伤害");
            PlayerInfoHandler.DealDamageToPlayer(finalDmg);
            isInCharge = false;
            BattleHandler.resetMonsterStatus();
        }

        // Only at shadow level 1 can the turn be lost, with chance scareProb.
        if (MonsterHandler.currShadowLevel == 1 && Random.Range(0f, 1f) <= MonsterHandler.currentMonster.scareProb)
        {
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"胆怯了");
            return;
        }
        else
        {
            // Every turn that passes the scare check adds one rune's buffs, tagged LostChapter so
            // BreakDownJudge can find them, before any attack decision.
            int randType = Random.Range(1, 4);
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"开始查阅身上的魔法字符");
            switch (randType)
            {
                case 1:
                    // Rune 1 adds pDef and mDef as a pair and rune 2 adds atk and takeDmgDown as a
                    // pair; BreakDownJudge relies on this pairing.
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.pDef, 0.2f, 999, "LostChapter");
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.mDef, 0.2f, 999, "LostChapter");
                    BattleHandler.console.Write(@"【安布尔】使其物理抗性与魔法抗性提升了");
                    break;
                case 2:
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.atk, 0.05f, 999, "LostChapter");
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.takeDmgDown, 0.05f, 999, "LostChapter");
                    BattleHandler.console.Write(@"【诺斯维尔】使其攻击力与伤害减免提升了");
                    break;
                case 3:
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.dmg, 0.05f, 999, "LostChapter");
                    BattleHandler.console.Write(@"【达洛姆】使其造成伤害提升了");
                    break;
            }

            if (MonsterHandler.willAttack())
            {
                // A charge needs a 75% roll and a round past skill2Limit; starting one ends the
                // turn without Comet.
                if (Random.Range(0f, 1f) <= 0.75f && BattleHandler.roundCounter.GetRoundNum() > skill2Limit)
                {
                    // Example: starting in round 6 sets both skill2Limit and chargeEndRound to 9,
                    // so the next charge can begin in round 10 at the earliest.
                    skill2Limit = BattleHandler.roundCounter.GetRoundNum() + 3;
                    isInCharge = true;
                    chargeEndRound = BattleHandler.roundCounter.GetRoundNum() + 3;
                    BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"已进入蓄能状态并尝试引导一次强力的魔法攻击");
                    Sprite statusSprite = Resources.Load("StatusIcon/LostChapter", typeof(Sprite)) as Sprite;
                    BattleHandler.SetMonsterStatus("法术涌动-蓄能状态", statusSprite);
                    BattleHandler.SetMonsterStatusText(chargeEndRound - BattleHandler.roundCounter.GetRoundNum() - 1);
                    return;
                }
                // Comet hits for 80% of atk, then has a 30% chance of a second hit at 65%, each
                // passed through the player's damage intake separately.
                int finalDmg = PlayerInfoHandler.GetPlayerReceiveDamage(0.8f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"使用了【彗星】，造成了" + finalDmg.ToString() + @"点魔法伤害");
                PlayerInfoHandler.DealDamageToPlayer(finalDmg);
                if(Random.Range(0f, 1f) <= 0.3f)
                {
                    finalDmg = PlayerInfoHandler.GetPlayerReceiveDamage(0.65f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                    BattleHandler.console.Write(@"【彗星】的追加攻击造成了" + finalDmg.ToString() + @"点魔法伤害");
                    PlayerInfoHandler.DealDamageToPlayer(finalDmg);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless charging. Clearing isInCharge stops the beam; chargeEndRound and
    /// skill2Limit are left as they are, so the cooldown still runs.
    /// </summary>
    public static void BreakDownJudge()
    {
        if (isInCharge)
        {
            isInCharge = false;
            BattleHandler.resetMonsterStatus();
            // Self damage of 1.5× atk goes through the monster's own damage intake and is computed
            // before the rune buffs are removed.
            int finalDmg = MonsterHandler.GetMonsterReceiveDamage(1.5f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
            MonsterHandler.DealDamageToMonster(finalDmg);
            BattleHandler.console.Write(@"散落的章节被Breakdown打断了蓄能状态，并受到了" + finalDmg.ToString() + @"点魔法伤害");

            // Only the first buff of each pair is checked; the second is removed with it because
            // the runes add them together.
            if(MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.pDef, "LostChapter"))
            {
                MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.pDef, "LostChapter");
                MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.mDef, "LostChapter");
            }
            if (MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.atk, "LostChapter"))
            {
                MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.atk, "LostChapter");
                MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.takeDmgDown, "LostChapter");
            }
            if (MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.dmg, "LostChapter"))
            {
                MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.dmg, "LostChapter");
            }
            BattleHandler.console.Write(@"散落的章节已失去来自魔法字符的加成效果");
        }
    }
}
