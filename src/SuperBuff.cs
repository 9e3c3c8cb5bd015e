/*
 * Represents one held battle perk: a type, a level kept as the text "1" to "3", and up to two
 * three-step coefficient tables that the constructor picks by type. Callers read the current
 * step's number through GetCoe1 and GetCoe2. printDescription builds a rich-text sentence that
 * shows all three steps and colours the current one green. LevelUp merges a second copy of the
 * same perk into this one, caps it at level 3 and refunds in-game gold for levels past the cap.
 * isReady gates per-round triggers against the battle round counter, and only ShadowLevelDown gets
 * a two-round cooldown from it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances are plain objects, not Unity components; SuperBuffManager keeps them in a list and
/// merges duplicates by type.
/// </summary>
public class SuperBuff
{
    /// <summary>
    /// Set from the enum member's ToString, so LevelUp messages and Tell show the identifier text,
    /// not a localised label.
    /// </summary>
    string superBuffName;
    /// <summary>
    /// Selects both the coefficient tables in the constructor and the sentence in printDescription.
    /// </summary>
    SuperBuffType superBuffType;
    /// <summary>
    /// 词条等级，1：铜 2：银 3：金
    /// </summary>
    string level;

    /// <summary>
    /// Three values indexed by level minus one; the constructor leaves it null for BKDebuffDelay.
    /// </summary>
    List<float> coeList1;
    /// <summary>
    /// Second table, filled only for BKHealCharge and CRCDUp; every other type leaves it null.
    /// </summary>
    List<float> coeList2;

    /// <summary>
    /// Round number that the current round must exceed before isReady returns true.
    /// </summary>
    int nextRoundNum;


    /// <summary>
    /// The constructor sets each member's coefficient tables and printDescription holds its
    /// sentence; the numbers in the member notes match those tables.
    /// </summary>
    public enum SuperBuffType
    {
        /// <summary>
        /// 战斗开始时根据词条等级回复生命值 <br />
        /// LV1 6%; LV2 13%; LV3 20% <br /> 
        /// coe1
        /// </summary>
        BattleStartHeal,

        /// <summary>
        /// 通过光照值回复生命值时<br />
        /// LV1 20%; LV2 35%; LV3 50% <br />
        /// coe1
        /// </summary>
        HealEffectUp,

        /// <summary>
        /// 通过光照值回复生命值时，为一个随机的技能石充能，<br />
        /// 充能量相当于本次从光照值回复的生命值的1%； LV2:2%； LV3:3% <br />
        /// coe1
        /// </summary>
        HealAndCharge,

        /// <summary>
        /// 当怪物生命值大于自身生命值的70%时，对怪物的伤害提高<br />
        /// LV1 15%；LV2 25%；LV3 40% <br />
        /// coe1
        /// </summary>
        MoreThan70,

        /// <summary>
        /// 来自怪物的伤害降低 <br />
        /// LV1 10%；LV2 17.5%；LV3 25% <br /> 
        /// coe1
        /// </summary>
        TakeDmgDown,

        /// <summary>
        /// 怪物进入Breakdown状态时，回复一定量的生命值，以及为技能石充能<br />
        /// 回复量：LV1 7.5%；LV2 15%；LV3 25% <br />
        /// 技能石充能量：LV1 20；LV2 35；LV3 50 <br />
        /// coe1 coe2
        /// </summary>
        BKHealCharge,

        /// <summary>
        /// 增加暴击率以及暴击伤害<br />
        /// 暴击率提高LV1 15%；LV2 25%；LV3 40% <br />
        /// 暴击伤害提高LV1 30%；LV2 50%；LV3 80% <br />
        /// coe1 coe2
        /// </summary>
        CRCDUp,

        /// <summary>
        /// 对怪物的伤害提高<br />
        /// LV1 6%；LV2 12%；LV3 18% <br />
        /// coe1
        /// </summary>
        DealDmgUp,

        /// <summary>
        /// 通过技能石对怪物造成伤害时，降低怪物的暗影值<br />
        /// 暗影值降低量相当于该技能石造成的伤害的1%；LV2:2%；LV3:3% <br />
        /// coe1
        /// </summary>
        SkillShadowCut,
        /// <summary>
        /// 通过技能石对怪物造成伤害时，回复自身少量生命值，<br />
        /// 回复量为造成的伤害的7.5%；LV2:15%；LV3:25% <br />
        /// coe1
        /// </summary>
        SkillHeal,


        /// <summary>
        /// 通过光照值为技能石充能时，技能石充能速度提高<br /> 
        /// LV1 20%；LV2 35%; LV3 50% <br />
        /// coe1
        /// </summary>
        ChargeEffectUp,

        /// <summary>
        /// 当怪物拥有护盾或增益效果时，对怪物的伤害提高<br />
        /// LV1 10%；LV2 17.5%；LV3 25% <br />
        /// coe1
        /// </summary>
        NoShieldBuff,

        /// <summary>
        /// 通过任何方式降低怪物的暗影值时，暗影值降低量提高<br />
        /// LV1 5%；LV2 10%；LV3 15% <br />
        /// coe1
        /// </summary>
        ShadowCutEffectUp,

        /// <summary>
        /// 当怪物的暗影等级降低时，立刻造成一定伤害<br />
        /// 触发间隔为2回合 <br />
        /// 伤害量LV1 2.5%；LV2 5%；LV3 7.5% <br />
        /// coe1
        /// </summary>
        ShadowLevelDown,

        /// <summary>
        /// 光照值的自动回复量增加固定量 <br />
        /// LV1 3；LV2 6；LV3 10
        /// coe1
        /// </summary>
        LVRoundRestoreUp,

        /// <summary>
        /// 怪物的暗影值回复量与暗影等级成正比。<br />
        /// 该beff会降低怪物暗影值的自动回复量，降低比例：LV1 6%；LV2 12%；LV3 18% <br />
        /// coe1
        /// </summary>
        ShaValRestoreDown,


        /// <summary>
        /// 当怪物进入Breakdown状态时，若存在减益效果，则将其持续时间增加2回合 <br />
        /// 若不满足该条件，则提高该次Breakdown状态增加的伤害
        /// </summary>
        BKDebuffDelay,

        /// <summary>
        /// 当怪物暗影等级为1时，造成的伤害提高 <br />
        /// LV1 10%；LV2 17.5%；LV3 25% <br />
        /// coe1
        /// </summary>
        NoShadowLevel1,
    }


    /// <summary>
    /// The level argument is stored as given, except for BKDebuffDelay; a level outside "1" to "3"
    /// is not checked here.
    /// </summary>
    public SuperBuff(SuperBuffType superBuffType,  string level)
    {
        this.superBuffName = superBuffType.ToString();
        this.superBuffType = superBuffType;
        this.level = level;

        // Each case stores fractions for percentages (0.06 means 6%), except the flat amounts in
        // BKHealCharge's second table and in LVRoundRestoreUp.
        switch (superBuffType)
        {
            case SuperBuffType.BattleStartHeal:
                //coe1
                coeList1 = new List<float>() { 0.06f, 0.13f, 0.2f };
                break;
            case SuperBuffType.HealEffectUp:
                //coe1
                coeList1 = new List<float>() { 0.2f, 0.35f, 0.5f };
                break;
            case SuperBuffType.HealAndCharge:
                //coe1
                coeList1 = new List<float>() { 0.01f, 0.02f, 0.03f };
                break;
            case SuperBuffType.MoreThan70:
                //coe1
                coeList1 = new List<float>() { 0.15f, 0.25f, 0.4f };
                break;
            case SuperBuffType.TakeDmgDown:
                //coe1
                coeList1 = new List<float>() { 0.1f, 0.175f, 0.25f };
                break;
            case SuperBuffType.BKHealCharge:
                //coe1
                coeList1 = new List<float>() { 0.075f, 0.15f, 0.25f };
                //coe2
                coeList2 = new List<float>() { 20, 35, 50 };
                break;
            case SuperBuffType.CRCDUp:
                //coe1
                coeList1 = new List<float>() { 0.15f, 0.25f, 0.4f };
                //coe2
                coeList2 = new List<float>() { 0.3f, 0.5f, 0.8f };
                break;
            case SuperBuffType.DealDmgUp:
                //coe1
                coeList1 = new List<float>() { 0.06f, 0.12f, 0.18f };
                break;
            case SuperBuffType.SkillShadowCut:
                //coe1
                coeList1 = new List<float>() { 0.01f, 0.02f, 0.03f };
                break;
            case SuperBuffType.SkillHeal:
                //coe1
                coeList1 = new List<float>() { 0.075f, 0.15f, 0.25f };
                break;
            case SuperBuffType.ChargeEffectUp:
                //coe1
                coeList1 = new List<float>() { 0.2f, 0.35f, 0.5f };
                break;
            case SuperBuffType.NoShieldBuff:
                //coe1
                coeList1 = new List<float>() { 0.1f, 0.175f, 0.25f };
                break;
            case SuperBuffType.ShadowCutEffectUp:
                //coe1
                coeList1 = new List<float>() { 0.05f, 0.1f, 0.15f };
                break;
            case SuperBuffType.ShadowLevelDown:
                //coe1
                coeList1 = new List<float>() { 0.025f, 0.05f, 0.075f };
                break;
            case SuperBuffType.LVRoundRestoreUp:
                 //coe1
                coeList1 = new List<float>() { 3, 6, 10 };
                break;
            case SuperBuffType.ShaValRestoreDown:
                //coe1
                coeList1 = new List<float>() { 0.06f, 0.12f, 0.18f };
                break;
            case SuperBuffType.BKDebuffDelay:
                // BKDebuffDelay has no tables and its level is replaced with "---", so Tell prints
                // "Lv. ---" and no level switch in the description methods matches it.
                this.level = "---";
                break;
            case SuperBuffType.NoShadowLevel1:
                //coe1
                coeList1 = new List<float>() { 0.1f, 0.175f, 0.25f };
                break;
            // Only a value outside the declared members reaches this branch, since every member
            // has its own case.
            default:
                break;
        }

        // Starting at zero means isReady first returns true on any round number above zero.
        nextRoundNum = 0;
    }

    public float GetCoe1()
    {
        // Level "2" picks index 1, so a TakeDmgDown perk at level 2 returns 0.175.
        return coeList1[int.Parse(level) - 1];
    }

    /// <summary>
    /// Builds "a/b/c%" from the three table values times 100 with one decimal, wrapping the current
    /// level's entry in a green colour tag; HealEffectUp at level 2 gives 20.0/35.0/50.0% with only
    /// 35.0 highlighted.
    /// </summary>
    public string GetCoe1Des_Percent()
    {
        string coe = "";

        // Level text other than "1", "2" or "3" matches no case, and the method returns an empty
        // string.
        switch (level)
        {
            case "1":
                coe = $"<color=green>{(coeList1[0]*100).ToString("F1")}</color>/{(coeList1[1] * 100).ToString("F1")}/{(coeList1[2] * 100).ToString("F1")}%";
                break;
            case "2":
                coe = $"{(coeList1[0] * 100).ToString("F1")}/<color=green>{(coeList1[1] * 100).ToString("F1")}</color>/{(coeList1[2] * 100).ToString("F1")}%";
                break;
            case "3":
                coe = $"{(coeList1[0] * 100).ToString("F1")}/{(coeList1[1] * 100).ToString("F1")}/<color=green>{(coeList1[2] * 100).ToString("F1")}</color>%";
                break;
        }

        return coe;
    }

    /// <summary>
    /// Same layout as the percent version, but it prints the raw numbers with default float
    /// formatting and no percent sign, for flat amounts such as LVRoundRestoreUp's 3/6/10.
    /// </summary>
    public string GetCoe1Des_Int()
    {
        string coe = "";

        switch (level)
        {
            case "1":
                coe = $"<color=green>{coeList1[0]}</color>/{coeList1[1]}/{coeList1[2]}";
                break;
            case "2":
                coe = $"{coeList1[0]}/<color=green>{coeList1[1]}</color>/{coeList1[2]}";
                break;
            case "3":
                coe = $"{coeList1[0]}/{coeList1[1]}/<color=green>{coeList1[2]}</color>";
                break;
        }

        return coe;
    }

    /// <summary>
    /// Reads the second table, so it only has values for BKHealCharge and CRCDUp; CRCDUp at level 3
    /// shows 30.0/50.0/80.0% with 80.0 highlighted.
    /// </summary>
    public string GetCoe2Des_Percent()
    {
        string coe = "";

        switch (level)
        {
            case "1":
                coe = $"<color=green>{(coeList2[0] * 100).ToString("F1")}</color>/{(coeList2[1] * 100).ToString("F1")}/{(coeList2[2] * 100).ToString("F1")}%";
                break;
            case "2":
                coe = $"{(coeList2[0] * 100).ToString("F1")}/<color=green>{(coeList2[1] * 100).ToString("F1")}</color>/{(coeList2[2] * 100).ToString("F1")}%";
                break;
            case "3":
                coe = $"{(coeList2[0] * 100).ToString("F1")}/{(coeList2[1] * 100).ToString("F1")}/<color=green>{(coeList2[2] * 100).ToString("F1")}</color>%";
                break;
        }

        return coe;
    }

    /// <summary>
    /// Used for BKHealCharge, whose second table holds the flat charge amounts 20/35/50 rather than
    /// fractions.
    /// </summary>
    public string GetCoe2Des_Int()
    {
        string coe = "";

        switch (level)
        {
            case "1":
                coe = $"<color=green>{coeList2[0]}</color>/{coeList2[1]}/{coeList2[2]}";
                break;
            case "2":
                coe = $"{coeList2[0]}/<color=green>{coeList2[1]}</color>/{coeList2[2]}";
                break;
            case "3":
                coe = $"{coeList2[0]}/{coeList2[1]}/<color=green>{coeList2[2]}</color>";
                break;
        }

        return coe;
    }

    public float GetCoe2()
    {
        // Same lookup as GetCoe1 on the second table; BKHealCharge at level 1 returns 20.
        return coeList2[int.Parse(level) - 1];
    }

    public string GetSuperBuffLevel()
    {
        return level;
    }

    public SuperBuffType GetSuperBuffType()
    {
        return superBuffType;
    }

    /// <summary>
    /// 获取词条的描述
    /// </summary>
    /// <returns></returns>
    public string printDescription()
    {
        string description="";

        // Picks one sentence per type and embeds the formatted tables, so the text follows the
        // current level's highlight; BKDebuffDelay's sentence is fixed text with no table.
        switch (superBuffType)
        {
            case SuperBuffType.BattleStartHeal:
                description = $"每场战斗开始时，回复{GetCoe1Des_Percent()}最大生命值";
                break;
            case SuperBuffType.HealEffectUp:
                description = $"通过光照值回复生命值时，治疗效率提高{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.HealAndCharge:
                description = $"通过光照值回复生命值时，为随机一个技能石充能，充能量相当于该次回复量的{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.MoreThan70:
                description = $"当前生命值大于最大生命值的70%时，造成伤害提高{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.TakeDmgDown:
                description = $"自身受到的伤害降低{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.BKHealCharge:
                // Mixes both formats: the heal share as a percentage and the charge as a flat
                // number from the second table.
                description = $"当怪物进入Breakdown状态时，回复{GetCoe1Des_Percent()}最大生命值以及{GetCoe2Des_Int()}技能石充能值（随机分配给所有技能石）";
                break;
            case SuperBuffType.CRCDUp:
                description = $"暴击率提高{GetCoe1Des_Percent()}，暴击伤害提高{GetCoe2Des_Percent()}";
                break;
            case SuperBuffType.DealDmgUp:
                description = $"自身造成的伤害提高{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.SkillShadowCut:
                description = $"通过技能对怪物造成伤害时，降低怪物的暗影值，降低量相当于该次伤害的{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.SkillHeal:
                description = $"通过技能对怪物造成伤害时，回复自身生命值，回复量相当于该次伤害的{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.ChargeEffectUp:
                description = $"通过光照值为技能石充能时，技能充能效率提高{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.NoShieldBuff:
                description = $"当怪物持有护盾或增益效果时，自身造成的伤害提高{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.ShadowCutEffectUp:
                description = $"通过任何方式降低怪物的暗影值时，暗影值削减效率提高{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.ShadowLevelDown:
                description = $"当怪物的暗影等级降低时，立刻受到{GetCoe1Des_Percent()}怪物最大生命值的真实伤害，触发间隔：2回合";
                break;
            case SuperBuffType.LVRoundRestoreUp:
                // Uses the plain-number format because this type's table holds flat points, not
                // fractions.
                description = $"光照值的自动回复量增加{GetCoe1Des_Int()}";
                break;
            case SuperBuffType.ShaValRestoreDown:
                description = $"怪物的暗影值自动回复量降低{GetCoe1Des_Percent()}";
                break;
            case SuperBuffType.BKDebuffDelay:
                description = $"当怪物进入Breakdown状态时，使生效中的减益效果延长2回合，若无生效中的减益效果，则该次Breakdown状态期间怪物受到的伤害额外提高50%";
                break;
            case SuperBuffType.NoShadowLevel1:
                description = $"对暗影等级为1的怪物造成的伤害提高{GetCoe1Des_Percent()}";
                break;
            default:
                break; 
        }

        return description;
    }



    /// <summary>
    /// Adds the incoming perk's level to this one instead of replacing it: level 2 plus level 1
    /// becomes "3", while level 2 plus level 2 caps at "3" and refunds (2 + 2 − 3) × 100 = 100 to
    /// PlayerInfoHandler.inGameGold.
    /// </summary>
    public void LevelUp(string newSuperBuffLevel)
    {
        // Both values go through int.Parse, so both levels must be numeric text.
        int currLevel = int.Parse(level);
        int addLevel = int.Parse(newSuperBuffLevel);

        // A sum of 3 or less is accepted as is and announced in a message box.
        if ((currLevel + addLevel) <= 3)
        {
            level = (currLevel + addLevel).ToString();
            ConfirmAndMessage.MessageBox($"词条【{superBuffName}】等级升至：{level}", ConfirmAndMessage.MessageButtonEvents.Default);
        }
        else
        {
            level = "3";
            // Each level past 3 is worth 100 gold.
            var back = ((currLevel + addLevel - 3) * 100);
            PlayerInfoHandler.inGameGold += back;
            ConfirmAndMessage.MessageBox($"词条【{superBuffName}】等级溢出，已升至3级并返还{back}微光残片", ConfirmAndMessage.MessageButtonEvents.Default);
        }
    }



    public void Tell()
    {
        // Announces the active perk, with its level and enum name, on the battle console.
        BattleHandler.console.Write($"【Lv. {level} {superBuffName}】已生效");
    }

    public string GetName()
    {
        return superBuffName;
    }

    /// <summary>
    /// 回合结算时，判断是否是结算回合
    /// </summary>
    /// <returns></returns>
    public bool isReady()
    {
        // Ready only when the current round number is strictly above nextRoundNum.
        if(BattleHandler.roundCounter.GetRoundNum() > nextRoundNum)
        {
            // Only ShadowLevelDown moves the threshold, so this check consumes its readiness:
            // firing on round 5 sets the threshold to 7, rounds 6 and 7 return false, and round 8
            // fires again. Every other type keeps the threshold at 0 and is ready on every round
            // after round 0.
            if (superBuffType == SuperBuffType.ShadowLevelDown)
            {
                nextRoundNum = BattleHandler.roundCounter.GetRoundNum() + 2;
            }
            return true;
        }
        return false;
    }
}
