/*
 * Holds the player's entire state as static fields shared across scenes and classes, loads
 * baseline and per-level values from XML files in StreamingAssets, and applies the combat rules
 * that read that state. Effective attack, max HP, defense and crit combine a base stat with buff
 * and debuff sums from playerBM and coefficients from the super buff manager playerSBM. Incoming
 * damage passes through defense and damage-reduction rates, then shields, before lowering HP, and
 * a fall to zero triggers a battle loss. ReadDefaultData fills the light, tier and skill settings,
 * while ReadLevelData fills combat stats for one level and is re-run by AddExp on each level-up.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;
using TMPro;
using UnityEngine.SceneManagement;

public class PlayerInfoHandler : MonoBehaviour
{
    // 基础属性
    public static string playerName = "Hero";
    /// <summary>
    /// Selects which XML section is parsed and which passive rules apply; "phy" and "mag" are the
    /// values the code checks.
    /// </summary>
    public static string playerStyle = "phy";
    /// <summary>
    /// Base max HP from the level data; the effective cap, which includes hp buffs, comes from
    /// GetPlayerHp.
    /// </summary>
    public static long maxPlayerHp; // 最大生命值
    public static long currPlayerHp; // 当前生命值
    public static int atk;  // 攻击
    public static int pDef; // 物理防御
    public static int mDef; // 魔法防御
    /// <summary>
    /// Crit rate and crit damage are fractions (0.05 means 5%), which the detail panel multiplies
    /// by 100 for display.
    /// </summary>
    public static float cRate;  // 暴击率
    public static float cDmg;   // 暴击伤害
    public static int inGameGold = 0;    // 游戏内货币
    public static int gold = 0;  // 游戏外货币
    /// <summary>
    /// playerSBM and playerBM are replaced by new instances in ResetPlayer, while playerSM is only
    /// refreshed in place, so other code should read them through these fields rather than keep its
    /// own reference.
    /// </summary>
    public static SuperBuffManager playerSBM = new SuperBuffManager();  // 增益被动List
    public static BuffManager playerBM = new BuffManager(); // 增减益List
    public static ShieldManager playerSM = new ShieldManager(); // 护盾List

    // 光照值
    public static float defMaxLightValue; // 最大光照值
    public static float defInitLightValue; // 初始光照值
    public static float currMaxLightValue; // 当前最大光照值
    public static float currLightValue;   // 当前光照值
    public static float defLVConsume;    // 光照消耗速率
    public static float defLVRestore; // 自动光照恢复速率
    /// <summary>
    /// reqLV fields hold the loaded defaults; the matching currReq fields are set to the same value
    /// on load and are what the detail panel displays.
    /// </summary>
    public static float reqLV3; // 光照等级三要求
    public static float currReqLV3;
    public static float reqLV2; // 光照等级二要求
    public static float currReqLV2;
    /// <summary>
    /// Light level 1 to 3; selects which of the three tier values below the detail panel
    /// highlights.
    /// </summary>
    public static int currLVLevel; // 当前光照等级

    // 技能石充能
    public static float defSkillChargeSpeed1;
    public static float defSkillChargeSpeed2;
    public static float defSkillChargeSpeed3;
    public static float currSkillChargeSpeed;

    // 暗影值削减速率
    public static float defShadowCutSpeed1;
    public static float defShadowCutSpeed2;
    public static float defShadowCutSpeed3;
    public static float currShadowCutSpeed;

    // 自动恢复速率
    public static float defHealSpeed1;
    public static float defHealSpeed2;
    public static float defHealSpeed3;
    public static float currHealSpeed;

    public static bool is4thSkillUnlocked = false;  // 第4技能解锁

    // 单轮属性
    public static int playerStageLevel = 1;    // 当前等级
    public static bool okToUseLightValue; // 能否使用光照值
    public static bool isInStage; // 是否处于战斗状态
    public static bool isNowPlayerRound;  // 是否玩家回合
    public static int playerCurrentExp;  // 当前经验
    /// <summary>
    /// Experience needed to leave the current level, taken from that level's Exp entry by
    /// ReadLevelData.
    /// </summary>
    public static int nextLevelExp; // 所需经验值

    // 3个技能
    // 第一个技能
    public static int skill1Lv = 1; // 技能1等级
    /// <summary>
    /// Charge thresholds for going from charge level 0 to 1, 1 to 2 and 2 to 3 respectively, as
    /// used by ChargeSkill.
    /// </summary>
    public static float skill1ChargeLv1Req; // 技能1的充能等级1要求
    public static float skill1ChargeLv2Req; // 技能1的充能等级2要求
    public static float skill1ChargeLv3Req; // 技能1的充能等级3要求
    public static int defSkill1CD; // 初始冷却
    public static int currentSkill1CD; // 技能1当前剩余冷却
    public static int currentSkill1ChargeLv; // 技能1充能等级
    public static float currentSkill1ChargeVal; // 技能1充能值

    // 第二个技能
    public static int skill2Lv = 1;
    public static float skill2ChargeLv1Req;
    public static float skill2ChargeLv2Req;
    public static float skill2ChargeLv3Req;
    public static int defSkill2CD;
    public static int currentSkill2CD;
    public static int currentSkill2ChargeLv;
    public static float currentSkill2ChargeVal;

    // 第三个技能
    public static int skill3Lv = 1;
    public static float skill3ChargeLv1Req;
    public static float skill3ChargeLv2Req;
    public static float skill3ChargeLv3Req;
    public static int defSkill3CD;
    public static int currentSkill3CD;
    public static int currentSkill3ChargeLv;
    public static float currentSkill3ChargeVal;

    public static float currentSkill4ChargeVal;

    /// <summary>
    /// Data is loaded only for new players; otherwise the static values are left as they already
    /// are.
    /// </summary>
    private void Start()
    {
        if (GameStarter.isNewPlayer)
        {
            ReadDefaultData();
        }
    }

    /// <summary>
    /// Per-step light drain: the base rate scaled by (1 − buff + debuff) and rounded to one
    /// decimal. Example: defLVConsume 2 with a buff sum of 0.25 and no debuff gives 2 × 0.75 = 1.5
    /// subtracted.
    /// </summary>
    public static void ConsumeLightValue()
    {
        float consumeRate = defLVConsume * (1f - playerBM.GetBuffSum(BuffManager.BuffType.lightValueConsume) + playerBM.GetDebuffSum(BuffManager.DebuffType.lightValueConsume));
        // The string round trip rounds to one decimal; ToString and Parse both use the current
        // culture, so they agree on the decimal separator.
        consumeRate = float.Parse(consumeRate.ToString("F1"));
        currLightValue -= consumeRate;
    }

    /// <summary>
    /// Fixed-amount overload: subtracts v exactly as given, with no buff scaling or rounding.
    /// </summary>
    public static void ConsumeLightValue(float v)
    {
        currLightValue -= v;
    }

    /// <summary>
    /// Returns incoming damage after mitigation, rounded up. "phy" and "mag" use the defense-based
    /// rates, "true" keeps the full amount, and any other string leaves defRate at 0, so the result
    /// is 0. Example: 100 physical damage with a 0.5 defense rate, a reduction rate of 1 and a
    /// TakeDmgDown coefficient of 0.1 gives ceil(100 × 0.5 × 0.9) = 45.
    /// </summary>
    public static int GetPlayerReceiveDamage(float dmg,string type="phy")
    {
        float defRate = 0f;
        switch (type)
        {
            case "phy":
                defRate = GetPlayerPdefRate();
                break;
            case "mag":
                defRate = GetPlayerMdefRate();
                break;
            case "true":
                defRate = 1;
                break;
        }
        // Tell is called whenever this super buff exists, for every call, while TryGetCoe1 in the
        // return line is called whether or not the buff is present.
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.TakeDmgDown))
        {
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.TakeDmgDown).Tell();
        }
        return Mathf.CeilToInt(dmg * defRate * (GetPlayerTakeDMGDownRate() - PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.TakeDmgDown)));
    }

    /// <summary>
    /// Adds charge to skill 1, 2 or 3; any other number does nothing. The threshold is chosen by
    /// the skill's current charge level, and reaching it raises the level by exactly one and
    /// carries the surplus forward. Example: threshold 10, stored 8 and value 5 give one more level
    /// and a stored 3. A large value can raise only one level per call, so the stored amount may
    /// exceed the next threshold until the next call. At level 3 the call logs and returns without
    /// changing anything.
    /// </summary>
    public static void ChargeSkill(int skillNum, float value)
    {
        float addValueReq = 0f;
        switch (skillNum)
        {
            case 1:
                switch (currentSkill1ChargeLv)
                {
                    case 0:
                        addValueReq = skill1ChargeLv1Req;
                        break;
                    case 1:
                        addValueReq = skill1ChargeLv2Req;
                        break;
                    case 2:
                        addValueReq = skill1ChargeLv3Req;
                        break;
                    case 3:
                        BattleHandler.console.Write("skill1已达到3级充能，无法继续充能");
                        return;
                }
                // A charge level outside 0 to 3 leaves addValueReq at 0, so any non-negative value
                // raises the level.
                if (currentSkill1ChargeVal + value >= addValueReq)
                {
                    currentSkill1ChargeLv++;
                    currentSkill1ChargeVal = currentSkill1ChargeVal + value - addValueReq;
                    BattleHandler.console.Write("skill1充能等级提升");
                }
                else
                {
                    currentSkill1ChargeVal += value;
                }
                break;
            case 2:
                switch (currentSkill2ChargeLv)
                {
                    case 0:
                        addValueReq = skill2ChargeLv1Req;
                        break;
                    case 1:
                        addValueReq = skill2ChargeLv2Req;
                        break;
                    case 2:
                        addValueReq = skill2ChargeLv3Req;
                        break;
                    case 3:
                        BattleHandler.console.Write("skill2已达到3级充能，无法继续充能");
                        return;
                }
                if (currentSkill2ChargeVal + value >= addValueReq)
                {
                    currentSkill2ChargeLv++;
                    currentSkill2ChargeVal = currentSkill2ChargeVal + value - addValueReq;
                    BattleHandler.console.Write("skill2充能等级提升");

                }
                else
                {
                    currentSkill2ChargeVal += value;
                }
                break;
            case 3:
                switch (currentSkill3ChargeLv)
                {
                    case 0:
                        addValueReq = skill3ChargeLv1Req;
                        break;
                    case 1:
                        addValueReq = skill3ChargeLv2Req;
                        break;
                    case 2:
                        addValueReq = skill3ChargeLv3Req;
                        break;
                    case 3:
                        BattleHandler.console.Write("skill3已达到3级充能，无法继续充能");
                        return;
                }
                if (currentSkill3ChargeVal + value >= addValueReq)
                {
                    currentSkill3ChargeLv++;
                    currentSkill3ChargeVal = currentSkill3ChargeVal + value - addValueReq;
                    BattleHandler.console.Write("skill3充能等级提升");
                }
                else
                {
                    currentSkill3ChargeVal += value;
                }
                break;
        }
    }

    /// <summary>
    /// Lowers HP directly, skipping the stance passive and the shields used by DealDamageToPlayer.
    /// HP stops at 0, and damage that brings it to exactly 0 counts as a loss.
    /// </summary>
    public static void DealSpecialDamageToPlayer(int dmg)
    {
        if (currPlayerHp - dmg > 0)
        {
            currPlayerHp -= dmg;
        }
        else
        {
            currPlayerHp = 0;
            BattleHandler.BattleResultLose();
        }
    }

    /// <summary>
    /// Applies damage in a fixed order: the physical stance passive first, then shields, then HP.
    /// </summary>
    public static void DealDamageToPlayer(int dmg)
    {
        // ==============    物理被动    ===============
        if (playerStyle == "phy" && PlayerSkills.isInPhySkill2Status == true)
        {
            // While the physical stance is active, any hit consumes it. Skill 1's charge level is
            // raised by lvCoe and capped at 3, and isPhySkill2Success is set, which the log
            // message ties to a guaranteed crit on the next skill 1 use. This happens even when
            // shields then absorb all the damage.
            currentSkill1ChargeLv = ((currentSkill1ChargeLv + PlayerSkills.lvCoe) >= 3) ? 3 : currentSkill1ChargeLv + PlayerSkills.lvCoe;
            BattleHandler.console.Write("<b>架势状态</b>已被触发，下次 " + PlayerSkills.phySkill1Name + " 将必定暴击");
            PlayerSkills.isPhySkill2Success = true;
            PlayerSkills.isInPhySkill2Status = false;
            // Requires a scene object named PlayerStatus with a child named 架势; otherwise the Find
            // result is null and this line throws.
            GameObject.Find("PlayerStatus").transform.Find("架势").gameObject.SetActive(false);
        }
        // ==============    护盾    ===============
        if (playerSM.GetShieldSum() != 0)
        {
            int shieldValueBeforeConsume = playerSM.GetShieldSum();
            // ConsumeShield returns the damage left after the shields absorb what they can. When
            // some damage remains, the shield total read before consuming is reported as the
            // amount absorbed.
            dmg = playerSM.ConsumeShield(dmg);
            if (dmg == 0)
            {
                BattleHandler.console.Write(playerName + "的<color=#E0E0E0>护盾</color>抵消了本次伤害");
            }
            else
            {
                BattleHandler.console.Write(playerName + "的<color=#E0E0E0>护盾</color>抵消了" + shieldValueBeforeConsume.ToString() + "点伤害");
            }
        }
        // Only a result strictly above zero keeps the player alive, so landing exactly on 0 HP is
        // a loss.
        if (currPlayerHp - dmg > 0)
        {
            currPlayerHp -= dmg;
        }
        else
        {
            currPlayerHp = 0;
            BattleHandler.BattleResultLose();
        }
    }

    /// <summary>
    /// Adds experience and levels up as many times as the total allows, carrying the remainder each
    /// time. A level-up needs the total to exceed nextLevelExp strictly, so an equal amount does
    /// not trigger one. Each level reloads stats from LevelData.xml, which also sets the
    /// nextLevelExp that the next loop test compares against.
    /// </summary>
    public static void AddExp(int exp)
    {
        playerCurrentExp += exp;
        while (playerCurrentExp > nextLevelExp)
        {
            playerCurrentExp -= nextLevelExp;
            playerStageLevel++;
            // Effective max HP is measured before and after the reload, so the player is healed
            // only by the increase. Example: a max of 100 before and 120 after heals 20.
            long pastMaxHp = GetPlayerHp();
            Debug.Log("GetPlayerHp()：" + (GetPlayerHp()).ToString());
            Debug.Log("升级至：" + playerStageLevel);
            ReadLevelData(playerStageLevel);
            long healAmount = GetPlayerHp() - pastMaxHp;
            Debug.Log(string.Format("add = {0} - {1} = {2}", GetPlayerHp(), pastMaxHp, healAmount));
            HealPlayer((int)healAmount);
            RefreshCornerInfoBox();
        }
    }

    /// <summary>
    /// Share of physical damage that gets through: 1 − d/(d + 300), where d is pDef scaled by (1 +
    /// buff − debuff). Example: pDef 300 with zero sums gives 1 − 300/600 = 0.5; as defense grows
    /// the rate approaches 0 but does not reach it while d stays positive.
    /// </summary>
    public static float GetPlayerPdefRate()
    {
        return 1f - pDef * (1 + playerBM.GetBuffSum(BuffManager.BuffType.pDef) - playerBM.GetDebuffSum(BuffManager.DebuffType.pDef)) / (pDef * (1 + playerBM.GetBuffSum(BuffManager.BuffType.pDef) - playerBM.GetDebuffSum(BuffManager.DebuffType.pDef)) + 300f);
    }

    /// <summary>
    /// Same curve as GetPlayerPdefRate, using mDef and its own buff and debuff types.
    /// </summary>
    public static float GetPlayerMdefRate()
    {
        return (1f - mDef * (1 + playerBM.GetBuffSum(BuffManager.BuffType.mDef) - playerBM.GetDebuffSum(BuffManager.DebuffType.mDef)) / (mDef * (1 + playerBM.GetBuffSum(BuffManager.BuffType.mDef) - playerBM.GetDebuffSum(BuffManager.DebuffType.mDef)) + 300f));
    }

    /// <summary>
    /// Multiplier on incoming damage: damage-reduction buffs lower it and damage-taken debuffs
    /// raise it. GetPlayerReceiveDamage also subtracts the TakeDmgDown super buff coefficient from
    /// it.
    /// </summary>
    public static float GetPlayerTakeDMGDownRate()
    {
        return 1f - playerBM.GetBuffSum(BuffManager.BuffType.takeDmgDown) + playerBM.GetDebuffSum(BuffManager.DebuffType.takeDmgUp);
    }

    /// <summary>
    /// Outgoing damage multiplier with conditional super buff bonuses added on top. Each bonus that
    /// triggers calls Tell, so every call to this method has that side effect whenever a condition
    /// holds.
    /// </summary>
    public static float GetPlayerDMGUpRate()
    {
        // Starts from 1 plus the DealDmgUp coefficient and damage buffs, minus damage debuffs. The
        // first bonus below needs current HP of at least 70% of effective max HP, for example 140
        // of 200.
        float rate = 1f + playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.DealDmgUp) + playerBM.GetBuffSum(BuffManager.BuffType.dmg) - playerBM.GetDebuffSum(BuffManager.DebuffType.dmg);
        // 超级增益体系
        if (currPlayerHp >= GetPlayerHp() * 0.7f && playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.MoreThan70))
        {
            rate += playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.MoreThan70);
            playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.MoreThan70).Tell();
        }
        if (playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.NoShieldBuff))
        {
            // Triggers when the monster has any shield value or any buff.
            if(MonsterHandler.monsterSM.GetShieldSum()!=0 || MonsterHandler.monsterBM.HasAnyBuff())
            {
                rate += playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.NoShieldBuff);
                playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.NoShieldBuff).Tell();
            }
        }
        if (playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.NoShadowLevel1))
        {
            if(MonsterHandler.currShadowLevel == 1)
            {
                rate += playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.NoShadowLevel1);
                playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.NoShadowLevel1).Tell();
            }
        }

        return rate;
    }

    public static long GetPlayerAtk()
    {
        // Buff sums act as fractions of base attack and the result is rounded up; atk 40 with a
        // buff sum of 0.5 gives 60.
        return Mathf.CeilToInt(atk * (1 + playerBM.GetBuffSum(BuffManager.BuffType.atk) - playerBM.GetDebuffSum(BuffManager.DebuffType.atk)));
    }

    /// <summary>
    /// Effective max HP, used as the healing cap, for the level-up heal and for the corner health
    /// percentage. Mathf.CeilToInt computes it as an int, which is then widened to long.
    /// </summary>
    public static long GetPlayerHp()
    {
        return Mathf.CeilToInt(maxPlayerHp * (1 + playerBM.GetBuffSum(BuffManager.BuffType.hp) - playerBM.GetDebuffSum(BuffManager.DebuffType.hp)));
    }

    /// <summary>
    /// Adds flat fractions: the CRCDUp super buff supplies the rate bonus from coefficient 1, and
    /// GetPlayerCriDmg takes the damage bonus from coefficient 2.
    /// </summary>
    public static float GetPlayerCriRate()
    {
        return cRate + playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.CRCDUp) + playerBM.GetBuffSum(BuffManager.BuffType.cRate) - playerBM.GetDebuffSum(BuffManager.DebuffType.cRate);
    }

    public static float GetPlayerCriDmg()
    {
        return cDmg + playerSBM.TryGetCoe2(SuperBuff.SuperBuffType.CRCDUp) + playerBM.GetBuffSum(BuffManager.BuffType.cDmg) - playerBM.GetDebuffSum(BuffManager.DebuffType.cDmg);
    }

    /// <summary>
    /// Clamps the result to the effective max HP from GetPlayerHp.
    /// </summary>
    public static void HealPlayer(int healAmount)
    {
        currPlayerHp = (currPlayerHp + healAmount >= GetPlayerHp()) ? (GetPlayerHp()) : (currPlayerHp + healAmount);
    }

    /// <summary>
    /// Returns per-run state to a fresh start. Level, experience, run gold and HP are zeroed, the
    /// buff and super buff managers are replaced, shields are refreshed, and all three skills lose
    /// their cooldown and charge. Base stats, light settings and the outside-run gold keep their
    /// values.
    /// </summary>
    public static void ResetPlayer()
    {
        // 重置玩家基础属性
        playerStageLevel = 1;
        playerCurrentExp = 0;
        currPlayerHp = 0;
        inGameGold = 0;
        playerSBM = new SuperBuffManager();
        playerBM = new BuffManager();
        playerSM.BattleRefresh();
        BattleHandler.ResetPlayerStatus();
        // 重置3个技能属性
        currentSkill3CD = currentSkill2CD = currentSkill1CD = 0;
        currentSkill3ChargeLv = currentSkill2ChargeLv = currentSkill1ChargeLv = 0;
        currentSkill3ChargeVal = currentSkill2ChargeVal = currentSkill1ChargeVal = 0;
    }
    
    /// <summary>
    /// Writes to every active object tagged CornerInfoBox, since FindGameObjectsWithTag skips
    /// inactive ones. Each box needs Health, LightValue, InGameGold and Exp children, each with a
    /// text child holding a TextMeshPro component. Health is measured against effective max HP, so
    /// hp buffs change the shown percentage.
    /// </summary>
    public static void RefreshCornerInfoBox()
    {
        // 存在多处需要改变，所以使用For循环的方式
        GameObject[] cornerInfoBoxList = GameObject.FindGameObjectsWithTag("CornerInfoBox");
        foreach (GameObject cornerInfoBox in cornerInfoBoxList)
        {
            cornerInfoBox.transform.Find("Health/text").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("{0}%", ((float)currPlayerHp / GetPlayerHp() * 100).ToString("F1"));
            cornerInfoBox.transform.Find("LightValue/text").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("{0}%", (currLightValue / currMaxLightValue * 100).ToString("F1"));
            cornerInfoBox.transform.Find("InGameGold/text").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("{0}", inGameGold);
            cornerInfoBox.transform.Find("Exp/text").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("{0}%", (playerCurrentExp / (float)nextLevelExp * 100).ToString("F1"));
        }
    }

    /// <summary>
    /// Loads baseline settings from StreamingAssets/GameData/DefaultData.xml, and a missing file
    /// leaves every field unchanged. Only the PhyPlayer section is parsed, and only when
    /// playerStyle is "phy"; the MagPlayer branch just logs. Unknown tags are ignored, and an
    /// absent tag leaves its field at its previous value.
    /// </summary>
    public static void ReadDefaultData()
    {
        // 如果不存在则停止解析
        string path = Application.streamingAssetsPath + "/GameData/DefaultData.xml";
        if (File.Exists(path))
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            // "Player" must be the root element; with any other root this returns null and the
            // loop below throws.
            XmlNode xmlNode = xmlDoc.SelectSingleNode("Player");
            //遍历当前结点的子结点 
            foreach (XmlNode item in xmlNode.ChildNodes)
            {
                // 寻找与使用风格对应的节点
                if (item.Name == "PhyPlayer" && playerStyle == "phy")
                {
                    foreach (XmlNode node in item)
                    {
                        if (node.Name == "MaxLV")
                        {
                            // Loading sets both the default and the current value, so a reload
                            // also resets the current maximum.
                            currMaxLightValue = defMaxLightValue = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "DefInitLV")
                        {
                            defInitLightValue = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "DefLVRestore")
                        {
                            defLVRestore = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "DefLVConsume")
                        {
                            defLVConsume = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "ReqLV3")
                        {
                            currReqLV3 = reqLV3 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "ReqLV2")
                        {
                            currReqLV2 = reqLV2 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "SkillChargeSpeed1")
                        {
                            defSkillChargeSpeed1 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "SkillChargeSpeed2")
                        {
                            defSkillChargeSpeed2 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "SkillChargeSpeed3")
                        {
                            defSkillChargeSpeed3 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "ShadowCutSpeed1")
                        {
                            defShadowCutSpeed1 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "ShadowCutSpeed2")
                        {
                            defShadowCutSpeed2 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "ShadowCutSpeed3")
                        {
                            defShadowCutSpeed3 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "HealSpeed1")
                        {
                            defHealSpeed1 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "HealSpeed2")
                        {
                            defHealSpeed2 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "HealSpeed3")
                        {
                            defHealSpeed3 = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (node.Name == "Skill")
                        {
                            // Skill settings sit one level deeper, as Skill/Skill1 to Skill3, each
                            // holding three charge thresholds and a default cooldown.
                            foreach (XmlNode skill in node)
                            {
                                if (skill.Name == "Skill1")
                                {
                                    foreach (XmlNode content in skill)
                                    {
                                        if (content.Name == "ChargeValueReq1")
                                        {
                                            skill1ChargeLv1Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "ChargeValueReq2")
                                        {
                                            skill1ChargeLv2Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "ChargeValueReq3")
                                        {
                                            skill1ChargeLv3Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "DefCoolDown")
                                        {
                                            // Integers are parsed with the current culture, while
                                            // decimals use the invariant culture so a dot is
                                            // always the separator.
                                            defSkill1CD = int.Parse(content.InnerText);
                                        }
                                    }
                                }
                                else if (skill.Name == "Skill2")
                                {
                                    foreach (XmlNode content in skill)
                                    {
                                        if (content.Name == "ChargeValueReq1")
                                        {
                                            skill2ChargeLv1Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "ChargeValueReq2")
                                        {
                                            skill2ChargeLv2Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "ChargeValueReq3")
                                        {
                                            skill2ChargeLv3Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "DefCoolDown")
                                        {
                                            defSkill2CD = int.Parse(content.InnerText);
                                        }
                                    }
                                }
                                else if (skill.Name == "Skill3")
                                {
                                    foreach (XmlNode content in skill)
                                    {
                                        if (content.Name == "ChargeValueReq1")
                                        {
                                            skill3ChargeLv1Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "ChargeValueReq2")
                                        {
                                            skill3ChargeLv2Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "ChargeValueReq3")
                                        {
                                            skill3ChargeLv3Req = float.Parse(content.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (content.Name == "DefCoolDown")
                                        {
                                            defSkill3CD = int.Parse(content.InnerText);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    Debug.Log("PhyPlayer data loaded");
                }
                else if (item.Name == "MagPlayer" && playerStyle == "mag")
                {
                    Debug.Log("MagPlayer data loaded");
                }
            }
        }
    }

    /// <summary>
    /// Loads the combat stats for one level from StreamingAssets/GameData/LevelData.xml by finding
    /// the child named "Lv" plus the number under Player/PhyPlayer/Level; level 3 reads Lv3. A
    /// missing file, a missing level node or a style other than "phy" leaves all stats unchanged.
    /// </summary>
    public static void ReadLevelData(int level)
    {
        // 如果不存在则停止解析
        string path = Application.streamingAssetsPath + "/GameData/LevelData.xml";
        if (File.Exists(path))
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            XmlNode xmlNode = xmlDoc.SelectSingleNode("Player");
            //遍历当前结点的子结点 
            foreach (XmlNode item in xmlNode.ChildNodes)
            {
                // 寻找与使用风格对应的节点
                if (item.Name == "PhyPlayer" && playerStyle == "phy")
                {
                    foreach (XmlNode node in item)
                    {
                        if (node.Name == "Level")
                        {
                            foreach (XmlNode levelNode in node)
                            {
                                if (levelNode.Name == "Lv" + level.ToString())
                                {
                                    foreach (XmlNode stat in levelNode)
                                    {
                                        if (stat.Name == "Atk")
                                        {
                                            atk = int.Parse(stat.InnerText);
                                        }
                                        else if (stat.Name == "Hp")
                                        {
                                            // Sets only the base max HP and leaves current HP
                                            // untouched, which is why AddExp heals separately.
                                            maxPlayerHp = int.Parse(stat.InnerText);
                                        }
                                        else if (stat.Name == "Pdef")
                                        {
                                            pDef = int.Parse(stat.InnerText);
                                        }
                                        else if (stat.Name == "Mdef")
                                        {
                                            mDef = int.Parse(stat.InnerText);
                                        }
                                        else if (stat.Name == "CRate")
                                        {
                                            cRate = float.Parse(stat.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (stat.Name == "CDmg")
                                        {
                                            cDmg = float.Parse(stat.InnerText, CultureInfo.InvariantCulture);
                                        }
                                        else if (stat.Name == "Exp")
                                        {
                                            // This level's Exp value is the amount needed to leave
                                            // it, which AddExp's loop compares against.
                                            nextLevelExp = int.Parse(stat.InnerText);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
