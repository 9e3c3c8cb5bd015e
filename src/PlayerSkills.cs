/*
 * Runs the player's three active skills, doing work only for the "phy" style; any other style
 * falls through every switch and nothing happens. The click handlers check that it is the player's
 * round and then call the static UseSkill methods. Each of these reads its charge level, sets its
 * coefficients, applies its effect, then restarts that skill's CD and clears its charge. Skills 2
 * and 3 leave static state that later casts read: the stance flag, the shield coefficients, and
 * the glow status with its free-use count and shadow cut. Skill 1 consumes isPhySkill2Success
 * through JudgeCritical and spends phySkill3Count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkills : MonoBehaviour
{
    public static string phySkill1Name = "坚定斩击";
    public static string phySkill1Des = "挥剑，造成自身攻击力100%/120%/128%/140%的物理伤害";
    public static string phySkill2Name = "护盾";
    public static string phySkill2Des = "获得基于自身最大生命值5%/8%/9%/12%的护盾，进入架势状态。架势状态下受到攻击后，提升第一技能石的充能等级1/1/2/3级，并使下次【坚定斩击】必定暴击。若护盾未被击破，则剩余的护盾会转化为生命值，并减少第三技能石1/1/2/2点CD。架势状态与护盾均持续1回合";
    public static string phySkill3Name = "phySkill3Name";
    public static string phySkill3Des = "为剑刃注入光能，当前回合内获得1/1/2/2次第一技能石的免CD使用次数，并使每次【坚定斩击】额外削减怪物5/8/10/14点暗影值";

    //魔法系两技能名和描述
    public static string magSkill1Name = "magSkill1Name";
    public static string magSkill1Des = "magSkill1Des";

    public static string magSkill2Name = "magSkill2Name";
    public static string magSkill2Des = "magSkill2Des";

    public static string magSkill3Name = "magSkill3Name";
    public static string magSkill3Des = "magSkill3Des";

    //物理技能特殊变量
    public static bool isInPhySkill2Status;

    /// <summary>
    /// Set by PlayerInfoHandler.DealDamageToPlayer when a stance is hit; the next Skill 1 crit
    /// consumes it in JudgeCritical.
    /// </summary>
    public static bool isPhySkill2Success;
    /// <summary>
    /// Fraction of GetPlayerHp that UseSkill2 turns into a shield. It runs from 0.05 at charge 0 to
    /// 0.12 at charge 3, so 200 HP at charge 1 gives 16 points.
    /// </summary>
    public static float shieldCoe;
    /// <summary>
    /// Set by UseSkill2 with shieldCoe: 1, 1, 2, 3 for charge levels 0 to 3.
    /// </summary>
    public static int lvCoe;//充能等级提升系数
    /// <summary>
    /// Set by UseSkill2 with shieldCoe: 1, 1, 2, 2 for charge levels 0 to 3.
    /// </summary>
    public static int cdCoe;//cd减少系数

    /// <summary>
    /// Turned on by UseSkill3. While it is true, every skill 1 cast cuts shadow value and may skip
    /// its cooldown.
    /// </summary>
    public static bool isInPhySkill3Status;
    /// <summary>
    /// Skill 1 casts left that do not restart the cooldown. When it reaches 0, the next cast
    /// restarts CD and charge as usual.
    /// </summary>
    public static int phySkill3Count;
    /// <summary>
    /// Shadow value removed by each skill 1 cast while the glow status is on: 5, 8, 10 or 14 for
    /// charge levels 0 to 3.
    /// </summary>
    public static float shadowCutCoe;

    // The buttons wait for the player's round, as the lamp does, through the monster turn's pause.
    public void ClickSkill1()
    {
        if (PlayerInfoHandler.isNowPlayerRound)
        {
            UseSkill1();
        }
    }

    public void ClickSkill2()
    {
        if (PlayerInfoHandler.isNowPlayerRound)
        {
            UseSkill2();
        }
    }

    public void ClickSkill3()
    {
        if (PlayerInfoHandler.isNowPlayerRound)
        {
            UseSkill3();
        }
    }

    //物理技能
    public static void UseSkill1()
    {
        // Only "phy" has a case, so the skills do nothing for any other style.
        string playerStyle = PlayerInfoHandler.playerStyle;

        switch (playerStyle)
        {
            //物理系使用技能1
            case "phy":

                string critResult = "伤害";
                float playerDamage = 0;
                float damageRate = 0;
                // Charge level picks the multiplier; any level outside 0-3 leaves damageRate at 0,
                // so the hit deals no damage.
                switch (PlayerInfoHandler.currentSkill1ChargeLv)
                {
                    case 0:
                        damageRate = 1;
                        break;
                    case 1:
                        damageRate = 1.2f;
                        break;
                    case 2:
                        damageRate = 1.28f;
                        break;
                    case 3:
                        damageRate = 1.4f;
                        break;
                    default:
                        break;
                }

                // Example: at charge 2, with atk 100 and damage-up rate 1.1, the hit is 1.28 × 100
                // × 1.1 = 140.8 before the crit check.
                playerDamage = damageRate * PlayerInfoHandler.GetPlayerAtk() * PlayerInfoHandler.GetPlayerDMGUpRate();
                // May multiply the damage by crit damage and change critResult, which becomes the
                // wording of the console line below.
                JudgeCritical(ref playerDamage, ref critResult);

                //如若在辉光状态下使用技能1
                if (isInPhySkill3Status)
                {
                    // The shadow cut applies on every cast during the status, including the cast
                    // that finds no uses left.
                    MonsterHandler.ReduceShadowValue(shadowCutCoe);

                    // Example: with a count of 2, the first two casts decrement it and keep the
                    // cooldown. The third cast sees 0 and restarts CD and charge.
                    if (phySkill3Count != 0)//如果还有可用次数
                    {
                        phySkill3Count--;
                        // Keeps the remaining-uses number on the glow status icon in step with the
                        // count.
                        GameObject.Find("PlayerStatus").transform.Find("辉光").transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = phySkill3Count.ToString();
                    }
                    else//如果没有可用次数
                    {
                        PlayerInfoHandler.currentSkill1CD = PlayerInfoHandler.defSkill1CD;
                        PlayerInfoHandler.currentSkill1ChargeLv = 0;
                    }
                }
                else
                {
                    PlayerInfoHandler.currentSkill1CD = PlayerInfoHandler.defSkill1CD;
                    PlayerInfoHandler.currentSkill1ChargeLv = 0;
                }

                // The monster's defence turns the float damage into an int. That int is what the
                // monster takes, and it is also the base for the buff effects below.
                int monsterReceiveDamage = MonsterHandler.GetMonsterReceiveDamage(playerDamage, "phy");
                MonsterHandler.DealDamageToMonster(monsterReceiveDamage);

                if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.SkillShadowCut))
                {
                    PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.SkillShadowCut).Tell();
                    // Shadow cut scales with the damage dealt: 140 damage with a coefficient of
                    // 0.1 removes 14.
                    MonsterHandler.ReduceShadowValue(monsterReceiveDamage * PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.SkillShadowCut));
                }
                if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.SkillHeal))
                {
                    PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.SkillHeal).Tell();
                    // Healing is rounded up: 140 damage × 0.05 heals 7, and 141 × 0.05 = 7.05
                    // heals 8.
                    PlayerInfoHandler.HealPlayer(Mathf.CeilToInt(monsterReceiveDamage * PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.SkillHeal)));
                }

                BattleHandler.console.Write(string.Format("使用了{0}，造成了 {1} {2}", phySkill1Name, monsterReceiveDamage, critResult));
                break;
            default:
                break;
        }
    }
    public static void UseSkill2()
    {
        string playerStyle = PlayerInfoHandler.playerStyle;
        switch (playerStyle)
        {
            //物理系使用技能2
            case "phy":

                // A charge level outside 0 to 3 keeps the coefficients the previous cast left in
                // these static fields, or 0 before any cast.
                switch (PlayerInfoHandler.currentSkill2ChargeLv)
                {
                    case 0:
                        shieldCoe = 0.05f;
                        lvCoe = 1;
                        cdCoe = 1;
                        break;
                    case 1:
                        shieldCoe = 0.08f;
                        lvCoe = 1;
                        cdCoe = 1;
                        break;
                    case 2:
                        shieldCoe = 0.09f;
                        lvCoe = 2;
                        cdCoe = 2;
                        break;
                    case 3:
                        shieldCoe = 0.12f;
                        lvCoe = 3;
                        cdCoe = 2;
                        break;
                    default:
                        break;
                }
                // Lasts one round and is tagged "PhySkill2", so it can be found by description.
                // Shield rounds the amount up.
                PlayerInfoHandler.playerSM.AddShield(PlayerInfoHandler.GetPlayerHp() * shieldCoe, 1, "PhySkill2");

                BattleHandler.console.Write(PlayerInfoHandler.playerName + "已获得护盾并进入<b>架势状态</b>");

                // The stance flag and its status icon are switched on together.
                isInPhySkill2Status = true;
                GameObject.Find("PlayerStatus").transform.Find("架势").gameObject.SetActive(true);

                // CD and charge restart here and nowhere else in this method.
                PlayerInfoHandler.currentSkill2CD = PlayerInfoHandler.defSkill2CD;
                PlayerInfoHandler.currentSkill2ChargeLv = 0;
                break;
            default:
                break;
        }
    }
    public static void UseSkill3()
    {
        string playerStyle = PlayerInfoHandler.playerStyle;
        switch (playerStyle)
        {
            //物理系使用技能3
            case "phy":
                // As with skill 2, a charge level outside 0 to 3 keeps the last count and shadow
                // cut.
                switch (PlayerInfoHandler.currentSkill3ChargeLv)
                {
                    case 0:
                        phySkill3Count = 1;
                        shadowCutCoe = 5;
                        break;
                    case 1:
                        phySkill3Count = 1;
                        shadowCutCoe = 8;
                        break;
                    case 2:
                        phySkill3Count = 2;
                        shadowCutCoe = 10;
                        break;
                    case 3:
                        phySkill3Count = 2;
                        shadowCutCoe = 14;
                        break;
                    default:
                        break;
                }
                isInPhySkill3Status = true;
                GameObject.Find("PlayerStatus").transform.Find("辉光").gameObject.SetActive(true);
                // Shows the starting free-use count on the status icon that skill 1 updates.
                GameObject.Find("PlayerStatus").transform.Find("辉光").transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = phySkill3Count.ToString();

                PlayerInfoHandler.currentSkill3CD = PlayerInfoHandler.defSkill3CD;
                PlayerInfoHandler.currentSkill3ChargeLv = 0;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A guaranteed crit from a hit taken in stance is spent first and clears the flag, so the
    /// random roll is skipped for that cast. It grants one crit per flag.
    /// </summary>
    private static void JudgeCritical(ref float dmg, ref string critResult)
    {
        if (isPhySkill2Success)//如若处于技能2成功状态
        {
            dmg = dmg * PlayerInfoHandler.GetPlayerCriDmg();
            critResult = "暴击伤害";
            isPhySkill2Success = false;
            return;
        }
        else//否则进入正常的随机暴击流程
        {
            if (WillCritical())
            {
                dmg = dmg * PlayerInfoHandler.GetPlayerCriDmg();
                critResult = "暴击伤害";
            }
        }
    }
    private static bool WillCritical()
    {
        //产生0-1的float类型随机值，如果小于暴击率，那么触发暴击效果
        if (Random.Range(0.0f, 1.0f) <= PlayerInfoHandler.GetPlayerCriRate())
        {
            return true;
        }
        return false;
    }
}
