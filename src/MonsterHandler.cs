/*
 * Keeps the current battle's monster and all its combat state in static fields that NextRound,
 * MonsterInfoPanel and the monster classes read and write directly. HandleMonster must run at the
 * start of each battle: it builds fresh buff and shield managers, picks a monster for the room,
 * and resets shadow value, HP, flags and counters. Damage to the monster goes through
 * GetMonsterReceiveDamage, which applies the defence and damage-taken rates, and then through
 * DealDamageToMonster, which applies shields and lowers HP. MonsterDoBehaviour runs the monster's
 * turn and hands control back to NextRound.PlayerRoundStart.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;


public class MonsterHandler : MonoBehaviour
{
    // 怪物本体与属性
    public static Monster currentMonster;
    /// <summary>
    /// Its buff and debuff sums scale every stat getter and rate below. HandleMonster replaces it
    /// with a new manager, so buffs do not carry over between battles.
    /// </summary>
    public static BuffManager monsterBM;
    public static ShieldManager monsterSM;
    /// <summary>
    /// Only compared with 1 in NextRound.ShadowBack, where each round start at level 1 counts
    /// toward shadow back; nothing in this class writes it.
    /// </summary>
    public static int currShadowLevel;
    /// <summary>
    /// Kept between 0 and currentMonster.maxShadowValue by ReduceShadowValue and by both
    /// AddShadowValue overloads in NextRound.
    /// </summary>
    public static float currShadowValue;
    public static float currMonsterAtk;
    /// <summary>
    /// Remaining HP. DealDamageToMonster lowers it and stops at 0, and HealMonster raises it up to
    /// GetMonsterHp.
    /// </summary>
    public static float currMonsterHp;
    public static float currMonsterPdef;
    public static float currMonsterMdef;
    /// <summary>
    /// Chance from 0 to 1 that willAttack returns true.
    /// </summary>
    public static float currAtkProb;
    /// <summary>
    /// Grows by the monster's atkProbPlus on each willAttack miss and drops to 0 on a hit.
    /// willAttack itself does not add it to currAtkProb.
    /// </summary>
    public static float currAtkProbPlus;

    // 怪物状态
    public static bool isInBreakDown;
    public static bool isInShadowBack;
    /// <summary>
    /// Makes shadow back happen at most once per battle: it is set when shadow back ends, and only
    /// HandleMonster clears it again.
    /// </summary>
    public static bool hasShadowBackTriggered;


    // 各类计数器
    public static int nextBreakDownRound;
    /// <summary>
    /// Counts round starts at shadow level 1 that happen outside shadow back. The rounds need not
    /// be consecutive, since only HandleMonster resets the count.
    /// </summary>
    public static int shadowBackCount;
    /// <summary>
    /// Last round of shadow back; NextRound.ShadowBack ends it at the first round start whose
    /// number is greater than this.
    /// </summary>
    public static int shadowBackEndRound;

    #region 初始化并生成怪物

    /// <summary>
    /// Order matters here: monsterBM must exist before GetMonsterHp reads its sums, and
    /// currentMonster must be set before its max shadow value and HP are read.
    /// </summary>
    public static void HandleMonster(string roomName)
    {
        // 创建怪物后续将会用到的对象实例
        monsterBM = new BuffManager();
        monsterSM = new ShieldManager();

        // 创建怪物
        currentMonster = GetMonster(roomName);

        // 重置ShadowValue
        WatchShadowValue.lastShadowLevel = 0;
        // initShadowValue acts as a fraction of the maximum: a max of 100 with init 0.3 starts the
        // monster at 30.
        currShadowValue = currentMonster.maxShadowValue * currentMonster.initShadowValue;

        // 重置怪物状态与计数器
        currMonsterHp = GetMonsterHp();
        isInBreakDown = isInShadowBack = hasShadowBackTriggered = false;
        // Shows again the shadow back counter that NextRound.ShadowBack hides when shadow back
        // ends. GameObject.Find only finds active objects, so MonsterBKandSB must be active in the
        // scene.
        GameObject.Find("MonsterBKandSB").transform.Find("死线回潮计数").gameObject.SetActive(true);
        nextBreakDownRound = shadowBackCount = shadowBackEndRound = 0;
    }

    /// <summary>
    /// Reads the room type for the current map level, draws a random name from that type's pool in
    /// BattleHandler, and builds the matching monster at the player's stage and map level. It
    /// returns null when the map level is not 1 to 3, when the type is not one of the three below,
    /// or when the drawn name has no case. HandleMonster dereferences the result right away.
    /// </summary>
    private static Monster GetMonster(string roomName)
    {
        string type = "";
        int index;

        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                type = BattleHandler.GetLv1Room(roomName).GetRoomType();
                break;
            case 2:
                type = BattleHandler.GetLv2Room(roomName).GetRoomType();
                break;
            case 3:
                type = BattleHandler.GetLv3Room(roomName).GetRoomType();
                break;
        }
        switch (type)
        {
            case "NormalBattle":
                // Unity's integer Random.Range excludes the upper bound, so index is always a valid
                // index into the array.
                index = UnityEngine.Random.Range(0, BattleHandler.normalMonsters.Length);
                // Pool entries must equal these strings exactly; any other name falls through to
                // the null return.
                switch (BattleHandler.normalMonsters[index])
                {
                    case "Spyer":
                        return new Spyer("Normal", "窥视者", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                    case "StrangeBird":
                        return new StrangeBird("Normal", "洞中怪鸟", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                    case "Mushroom":
                        return new Mushroom("Normal", "腐蕈", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                    case "WhisperFog":
                        return new WhisperFog("Normal", "呢喃迷雾", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                    case "LostChapter":
                        return new LostChapter("Normal", "散落的章节", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                }
                break;
            case "AdvancedBattle":
                index = UnityEngine.Random.Range(0, BattleHandler.advancedMonsters.Length);
                switch (BattleHandler.advancedMonsters[index])
                {
                    case "NorthWellShield":
                        return new NorthWellShield("Advanced", "诺斯维尔盾卫", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                    case "AmberShadowServer":
                        return new AmberShadowServer("Advanced", "安布尔侍影者", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                    case "ShadowStoneEngraver":
                        return new ShadowStoneEngraver("Advanced", "影石镌刻师", PlayerInfoHandler.playerStageLevel, BattleHandler.playerCurrentMapLevel);
                }
                break;
            case "Boss":
                index = UnityEngine.Random.Range(0, BattleHandler.bossMonsters.Length);
                switch (BattleHandler.bossMonsters[index])
                {
                    case "OOCMagicBook":
                        // The boss is built with 1 in the slot where the other monsters get
                        // PlayerInfoHandler.playerStageLevel.
                        return new OOCMagicBook("Boss", "失控的魔典", 1, BattleHandler.playerCurrentMapLevel);
                }
                break;
        }

        return null;
    }

    #endregion

    #region 怪物获取

    /// <summary>
    /// Runs the monster's turn and a second later starts the player's round; this is the only path
    /// back to the player's turn.
    /// </summary>
    public static void MonsterDoBehaviour()
    {
        // 如果出于breakdown中，跳过回合
        if (MonsterHandler.isInBreakDown)
        {
            // A breakdown costs the monster this whole turn, status effects included.
            // NextRound.AddShadowValue clears the flag at the next player round start.
            BattleHandler.console.Write("Breakdown使" + MonsterHandler.currentMonster.name + "暂时失去了行动能力");
        }
        else
        {
            // 特殊处理：安布尔侍影者 >> 脏污激增
            if (MonsterHandler.currentMonster.GetType().ToString() == "AmberShadowServer" && AmberShadowServer.isInDirtyRise)
            {
                // Takes 20% of the caged light, rounded up. It adds that integer to attack and
                // three times it to both defences: 12 caged light gives 3, leaving 9, with attack
                // +3 and pDef and mDef +9 each.
                int assimilatedLight = Mathf.CeilToInt(AmberShadowServer.cagedLight * 0.2f);
                AmberShadowServer.cagedLight -= assimilatedLight;
                AmberShadowServer.usedCagedLight += assimilatedLight;
                BattleHandler.console.Write("安布尔侍影者同化了" + assimilatedLight + "点囚禁微光，属性永久提升了");
                MonsterHandler.currentMonster.atk += assimilatedLight;
                MonsterHandler.currentMonster.pDef += assimilatedLight * 3;
                MonsterHandler.currentMonster.mDef += assimilatedLight * 3;
                BattleHandler.SetMonsterStatusText(AmberShadowServer.usedCagedLight);
            }
            // 特殊处理：影石镌刻师 >> 异端镌刻术
            else if (MonsterHandler.currentMonster.GetType().ToString() == "ShadowStoneEngraver" && ShadowStoneEngraver.isInEngraveStatus)
            {
                ShadowStoneEngraver.UpdateShadowStoneChargeValue(ShadowStoneEngraver.engraveStatusChargeValue);
                BattleHandler.console.Write("异端镌刻术大幅增加了影之技能石的充能进度");
            }

            // 怪物的behaviour
            switch (MonsterHandler.currentMonster.GetType().ToString())
            {
                case "Spyer":
                    Spyer.AiBehaviour();
                    break;
                case "StrangeBird":
                    StrangeBird.AiBehaviour();
                    break;
                case "Mushroom":
                    Mushroom.AiBehaviour();
                    break;
                case "WhisperFog":
                    WhisperFog.AiBehaviour();
                    break;
                case "LostChapter":
                    LostChapter.AiBehaviour();
                    break;
                case "NorthWellShield":
                    NorthWellShield.AiBehaviour();
                    break;
                case "AmberShadowServer":
                    AmberShadowServer.AiBehaviour();
                    break;
                case "ShadowStoneEngraver":
                    ShadowStoneEngraver.AiBehaviour();
                    break;
                case "OOCMagicBook":
                    OOCMagicBook.AiBehaviour();
                    break;
            }
        }

        // The second's pause runs as a coroutine on the battle's NextRound button, so the frames go
        // on during it and it ends with the battle scene.
        GameObject.Find("NextRound").GetComponent<NextRound>().StartCoroutine(PlayerRoundStartLater());
    }

    /// <summary>
    /// Starts the player's round after one second, 50 fixed updates.
    /// </summary>
    static IEnumerator PlayerRoundStartLater()
    {
        // Counting fixed updates ties the wait to Time.fixedDeltaTime; the default of 0.02 seconds
        // gives the one second.
        for (int i = 0; i < 50; i++)
        {
            yield return new WaitForFixedUpdate();
        }
        NextRound.PlayerRoundStart();
    }

    /// <summary>
    /// Random.Range with floats includes both ends. So currAtkProb 0.3 hits about 30% of the time,
    /// 1 always hits, and 0 hits only on an exact 0 draw.
    /// </summary>
    public static bool willAttack()
    {
        float prob = UnityEngine.Random.Range(0f, 1f);
        if (prob <= currAtkProb)
        {
            currAtkProbPlus = 0f;
            return true;
        }
        else
        {
            currAtkProbPlus += currentMonster.atkProbPlus;
            return false;
        }
    }

    /// <summary>
    /// type is "phy", "mag" or "true"; any other string leaves the rate at 0 and the result is 0.
    /// Example: 100 physical damage against pDef 300 with no buffs gives a rate of 0.5 and a
    /// damage-taken rate of 1, so 50. During breakdown the damage-taken rate becomes 2 and the
    /// result is 100.
    /// </summary>
    public static int GetMonsterReceiveDamage(float dmg, string type)
    {
        float typeRate = 0f;

        switch (type)
        {
            case "phy":
                typeRate = GetMonsterPdefRate();
                break;
            case "mag":
                typeRate = GetMonsterMdefRate();
                break;
            case "true":
                typeRate = 1f;
                break;
        }

        return Mathf.CeilToInt(dmg * typeRate * GetMonsterTakeDMGDownRate());
    }

    /// <summary>
    /// Steps run in order: black feather, then shields, then HP. The halving is rounded up, so 15
    /// becomes 8. The value returned by ConsumeShield is treated as the damage left after shields.
    /// </summary>
    public static void DealDamageToMonster(int dmg)
    {
        // 特殊判断：洞中怪鸟的黑羽状态
        if (MonsterHandler.currentMonster.GetType().ToString() == "StrangeBird" && StrangeBird.isInBlackFeather && UnityEngine.Random.Range(0f, 1f) <= 0.33f)
        {
            dmg = Mathf.CeilToInt(dmg * 0.5f);
            BattleHandler.console.Write("洞中怪鸟的黑羽状态成功减免了一部分伤害");
        }

        if (monsterSM.GetShieldSum() != 0)
        {
            int originalShieldValue = monsterSM.GetShieldSum();
            dmg = monsterSM.ConsumeShield(dmg);
            if (dmg == 0)
            {
                BattleHandler.console.Write(currentMonster.name + "的<color=#660033>护盾</color>抵消了本次伤害");
            }
            else
            {
                BattleHandler.console.Write(currentMonster.name + "的<color=#660033>护盾</color>抵消了" + originalShieldValue + "点伤害");
            }
        }


        // Any hit that brings HP to 0 or below sets it to exactly 0 and calls BattleResultWin.
        if (currMonsterHp - dmg > 0) { 
            currMonsterHp -= dmg;
        }
        else
        {
            currMonsterHp = 0;
            BattleHandler.BattleResultWin();
        }
    }

    // 怪物抗性计算
    public static float GetMonsterPdefRate()
    {
        // Turns effective physical defence d into a damage multiplier 1 - d/(d+300): d 300 gives
        // 0.5, d 900 gives 0.25, and d 0 gives 1. Buffs scale d by 1 + buff sum - debuff sum.
        return 1 - currMonsterPdef * (1f + monsterBM.GetBuffSum(BuffManager.BuffType.pDef) - monsterBM.GetDebuffSum(BuffManager.DebuffType.pDef)) / (currMonsterPdef * (1f + monsterBM.GetBuffSum(BuffManager.BuffType.pDef) - monsterBM.GetDebuffSum(BuffManager.DebuffType.pDef)) + 300);
    }

    public static float GetMonsterMdefRate()
    { 
        // Same curve as the physical rate, using mDef and its buffs.
        return 1 - currMonsterMdef * (1f + monsterBM.GetBuffSum(BuffManager.BuffType.mDef) - monsterBM.GetDebuffSum(BuffManager.DebuffType.mDef)) / (currMonsterMdef * (1f + monsterBM.GetBuffSum(BuffManager.BuffType.mDef) - monsterBM.GetDebuffSum(BuffManager.DebuffType.mDef)) + 300);
    }

    public static float GetMonsterTakeDMGDownRate()
    {
        // Multiplier on damage taken: takeDmgDown buffs lower it and takeDmgUp debuffs raise it.
        // Shadow back's 0.5 buff gives 0.5, the breakdown's 1.0 debuff gives 2, and both together
        // give 1.5.
        return 1f - monsterBM.GetBuffSum(BuffManager.BuffType.takeDmgDown) + monsterBM.GetDebuffSum(BuffManager.DebuffType.takeDmgUp);
    }

    public static float GetMonsterDMGUpRate()
    {
        // Shadow back's 0.5 dmg buff makes this 1.5.
        return 1f + monsterBM.GetBuffSum(BuffManager.BuffType.dmg) - monsterBM.GetDebuffSum(BuffManager.DebuffType.dmg);
    }

    public static long GetMonsterAtk()
    {
        // Rounded up after scaling: attack 45 with a 0.1 buff gives 49.5, so 50.
        return Mathf.CeilToInt(currMonsterAtk * (1f + monsterBM.GetBuffSum(BuffManager.BuffType.atk) - monsterBM.GetDebuffSum(BuffManager.DebuffType.atk)));
    }

    public static long GetMonsterHp()
    {
        // Maximum HP after hp buffs. HandleMonster and HealMonster use it as the full value, so a
        // later hp buff raises the cap but not current HP.
        return Mathf.CeilToInt(currentMonster.hp * (1f + monsterBM.GetBuffSum(BuffManager.BuffType.hp) - monsterBM.GetDebuffSum(BuffManager.DebuffType.hp)));
    }

    // 怪物恢复
    public static void HealMonster(float healAmount)
    {
        // The heal is rounded up before the clamp: HP 90 of 100 healed by 15.2 adds 16 and stops
        // at 100.
        int roundedHealAmount = Mathf.CeilToInt(healAmount);
        currMonsterHp = (currMonsterHp + roundedHealAmount >= GetMonsterHp()) ? GetMonsterHp() : currMonsterHp + roundedHealAmount;
    }

    // 怪物暗影值
    public static void ReduceShadowValue(float value)
    {
        // Scales the cut by the player's bonuses, then by the monster's resistance. A cut of 10
        // with a 0.2 super buff coefficient and no other buffs gives 12, and a 0.5 shadowCutResist
        // buff on the monster halves that to 6.
        float realValue = value * (1f + PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.ShadowCutEffectUp) + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.shadowCut) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.shadowCut)) * (1 - monsterBM.GetBuffSum(BuffManager.BuffType.shadowCutResist) + monsterBM.GetDebuffSum(BuffManager.DebuffType.shadowCutResist));
        // 重归黑暗 >> 砍影值更有效
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.ShadowCutEffectUp))
        {
            // Tell runs on every cut while the super buff exists.
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ShadowCutEffectUp).Tell();

        }
            // Shadow value never drops below 0.
            if (currShadowValue - realValue <= 0)
        {
            currShadowValue = 0;
        }
        else
        {
            currShadowValue = currShadowValue - realValue;
        }
    }

    #endregion
}
