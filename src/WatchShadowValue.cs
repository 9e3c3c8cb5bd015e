/*
 * Mirrors the current monster's shadow value on a slider every frame. It turns that value's
 * fraction of the maximum into a shadow level from 1 to 3, and reapplies that level's attack,
 * defence and attack chance whenever the level changes. Start caches the UI components in static
 * fields, which the static CalculateShadowLevel and RefreshShadowLevel then update. A drop in
 * level can also set off monster-specific reactions, damage from a super buff and a breakdown.
 * lastShadowLevel holds the previous level and is updated only after RefreshShadowLevel has
 * compared against it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WatchShadowValue : MonoBehaviour
{
    public GameObject shadowBar;
    public GameObject shadowText;
    public GameObject shadowPercent;
    static Slider slider;
    static TextMeshProUGUI text;
    static TextMeshProUGUI textPercent;
    /// <summary>
    /// Starts at 0, so the first calculation always counts as a change and applies the stats of the
    /// computed level.
    /// </summary>
    public static int lastShadowLevel;
    static float percent;
    void Start()
    {
        // The static methods use these cached components, so they depend on Start having run
        // first.
        slider = shadowBar.GetComponent<Slider>();
        text = shadowText.GetComponent<TextMeshProUGUI>();
        textPercent = shadowPercent.GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        // With no monster set, nothing is refreshed, and the slider, texts and lastShadowLevel
        // keep their last values.
        if (MonsterHandler.currentMonster != null)
        {
            slider.maxValue = MonsterHandler.currentMonster.maxShadowValue;
            slider.value = MonsterHandler.currShadowValue;
            CalculateShadowLevel();
        }
    }
    /// <summary>
    /// Update calls this each frame while a monster is set. The level's stats are reapplied only when the
    /// level actually differs from lastShadowLevel.
    /// </summary>
    public static void CalculateShadowLevel()
    {
        // Float division: 45 of 60 gives 0.75, displayed as "(75.00%)". A zero maximum gives
        // Infinity or NaN.
        percent = (MonsterHandler.currShadowValue / MonsterHandler.currentMonster.maxShadowValue);
        textPercent.text = string.Format("({0}%)", (percent * 100).ToString("F2"));
        // Thresholds are checked from the highest down, so a fraction that clears both picks level
        // 3. With shaValReq2 0.5 and shaValReq3 0.8, a fraction of 0.75 gives level 2.
        if (percent >= MonsterHandler.currentMonster.shaValReq3)
        {
            MonsterHandler.currShadowLevel = 3;
        }
        else if (percent >= MonsterHandler.currentMonster.shaValReq2)
        {
            MonsterHandler.currShadowLevel = 2;
        }
        else
        {
            MonsterHandler.currShadowLevel = 1;
        }
        if (lastShadowLevel != MonsterHandler.currShadowLevel)
        {
            // Level 1 is the lowest level produced here, so leaving it means the level rose. The
            // counter is zeroed and the first child of the named counter object shows the new
            // count.
            if (lastShadowLevel == 1)
            {
                MonsterHandler.shadowBackCount = 0;
                GameObject.Find("死线回潮计数").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = MonsterHandler.shadowBackCount.ToString();
                BattleHandler.console.Write("死线回潮计数已重置");
            }
            // Must run before the assignment below, because RefreshShadowLevel compares against
            // the previous level still held in lastShadowLevel.
            RefreshShadowLevel();
            lastShadowLevel = MonsterHandler.currShadowLevel;
        }
    }
    public static void RefreshShadowLevel()
    {
        switch (MonsterHandler.currShadowLevel)
        {
            // Level 1 uses the base stats unscaled. Levels 2 and 3 multiply them by one plus their
            // bonus, so atk 100 with atkPlus2 0.2 gives 120.
            case 1:
                MonsterHandler.currMonsterAtk = MonsterHandler.currentMonster.atk;
                MonsterHandler.currMonsterPdef = MonsterHandler.currentMonster.pDef;
                MonsterHandler.currMonsterMdef = MonsterHandler.currentMonster.mDef;
                // The monster is matched by its runtime type name. For this monster the shield
                // state overrides the level's attack chance at every level: 0.7 with a shield, 0.2
                // in weakness, otherwise the per-level value. currAtkProbPlus is added in every
                // branch.
                if (MonsterHandler.currentMonster.GetType().ToString() == "NorthWellShield")
                {
                    if (NorthWellShield.hasShield)
                    {
                        MonsterHandler.currAtkProb = 0.7f + MonsterHandler.currAtkProbPlus;
                    }
                    else if (NorthWellShield.isInWeakness)
                    {
                        MonsterHandler.currAtkProb = 0.2f + MonsterHandler.currAtkProbPlus;
                    }
                    else
                    {
                        MonsterHandler.currAtkProb = MonsterHandler.currentMonster.atkWill1 + MonsterHandler.currAtkProbPlus;
                    }
                }
                else
                {
                    MonsterHandler.currAtkProb = MonsterHandler.currentMonster.atkWill1 + MonsterHandler.currAtkProbPlus;
                }
                break;
            case 2:
                MonsterHandler.currMonsterAtk = MonsterHandler.currentMonster.atk * (1 + MonsterHandler.currentMonster.atkPlus2);
                MonsterHandler.currMonsterPdef = MonsterHandler.currentMonster.pDef * (1 + MonsterHandler.currentMonster.defPlus2);
                MonsterHandler.currMonsterMdef = MonsterHandler.currentMonster.mDef * (1 + MonsterHandler.currentMonster.defPlus2);
                if (MonsterHandler.currentMonster.GetType().ToString() == "NorthWellShield")
                {
                    if (NorthWellShield.hasShield)
                    {
                        MonsterHandler.currAtkProb = 0.7f + MonsterHandler.currAtkProbPlus;
                    }
                    else if (NorthWellShield.isInWeakness)
                    {
                        MonsterHandler.currAtkProb = 0.2f + MonsterHandler.currAtkProbPlus;
                    }
                    else
                    {
                        MonsterHandler.currAtkProb = MonsterHandler.currentMonster.atkWill2 + MonsterHandler.currAtkProbPlus;
                    }
                }
                else
                {
                    MonsterHandler.currAtkProb = MonsterHandler.currentMonster.atkWill2 + MonsterHandler.currAtkProbPlus;
                }
                break;
            case 3:
                MonsterHandler.currMonsterAtk = MonsterHandler.currentMonster.atk * (1 + MonsterHandler.currentMonster.atkPlus3);
                MonsterHandler.currMonsterPdef = MonsterHandler.currentMonster.pDef * (1 + MonsterHandler.currentMonster.defPlus3);
                MonsterHandler.currMonsterMdef = MonsterHandler.currentMonster.mDef * (1 + MonsterHandler.currentMonster.defPlus3);
                if (MonsterHandler.currentMonster.GetType().ToString() == "NorthWellShield")
                {
                    if (NorthWellShield.hasShield)
                    {
                        MonsterHandler.currAtkProb = 0.7f + MonsterHandler.currAtkProbPlus;
                    }
                    else if (NorthWellShield.isInWeakness)
                    {
                        MonsterHandler.currAtkProb = 0.2f + MonsterHandler.currAtkProbPlus;
                    }
                    else
                    {
                        MonsterHandler.currAtkProb = MonsterHandler.currentMonster.atkWill3 + MonsterHandler.currAtkProbPlus;
                    }
                }
                else
                {
                    MonsterHandler.currAtkProb = MonsterHandler.currentMonster.atkWill3 + MonsterHandler.currAtkProbPlus;
                }
                break;
        }

        // A lower level than before counts as a drop. An equal or higher level takes the else
        // branch and logs a rise, and so does the first change from the starting 0.
        if (lastShadowLevel > MonsterHandler.currShadowLevel)
        {
            BattleHandler.console.Write("暗影等级已降至：" + MonsterHandler.currShadowLevel);
            if (MonsterHandler.currentMonster.GetType().ToString() == "OOCMagicBook")
            {
                // There is a ten percent chance of a forced form switch. Otherwise an active
                // charge is pushed back by one round, at most once while hasDelayOccured stays
                // set.
                if (Random.Range(0f, 1f) <= 0.1f)
                {
                    BattleHandler.console.Write("暗影等级降低使法术形态发生了强制切换");
                    OOCMagicBook.BadSwitch();
                }
                else
                {
                    if (OOCMagicBook.isInCharge && !OOCMagicBook.hasDelayOccured)
                    {
                        OOCMagicBook.chargeEndRoundNum++;
                        // Shows the rounds left; for example, end round 7 at round 5 displays 2.
                        BattleHandler.SetMonsterStatus1Text(OOCMagicBook.chargeEndRoundNum - BattleHandler.roundCounter.GetRoundNum());
                        OOCMagicBook.hasDelayOccured = true;
                        BattleHandler.console.Write("暗影等级降低使蓄能完成的回合数延后了");
                    }
                }
            }
            if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.ShadowLevelDown))
            {
                Debug.Log("侵蚀入髓1");
                // The damage is the monster's HP times the buff's first coefficient. For example,
                // HP 1000 with a coefficient of 0.05 hands 50 to GetMonsterReceiveDamage.
                if (PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ShadowLevelDown).isReady())
                {
                    Debug.Log("侵蚀入髓2");
                    PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ShadowLevelDown).Tell();
                    MonsterHandler.DealDamageToMonster(MonsterHandler.GetMonsterReceiveDamage(
                        MonsterHandler.GetMonsterHp() * PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ShadowLevelDown).GetCoe1(),
                        "true"));
                }
            }
            // A breakdown needs the round number to be past nextBreakDownRound, as with round 5
            // and nextBreakDownRound 4. While isInShadowBack is set, the breakdown is resisted and
            // only logged.
            if (BattleHandler.roundCounter.GetRoundNum() > MonsterHandler.nextBreakDownRound &&
                MonsterHandler.isInShadowBack)
            {
                BattleHandler.console.Write("怪物正处于 >>死线回潮<< 状态中，对Breakdown抵制了");
            }
            else if (BattleHandler.roundCounter.GetRoundNum() > MonsterHandler.nextBreakDownRound)
            {
                NextRound.BreakDown();
            }
            
        }
        else
        {
            BattleHandler.console.Write("暗影等级已升至：" + MonsterHandler.currShadowLevel);
        }

        // percent is the static value from the last CalculateShadowLevel call, so a direct call to
        // this method shows that earlier percentage.
        text.text = "暗影等级" + MonsterHandler.currShadowLevel.ToString();
        textPercent.text = string.Format("({0}%)", (percent * 100).ToString("F2"));
    }
}
