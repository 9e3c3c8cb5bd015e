/*
 * Drives the turn loop from the NextRound button. Update enables the button only while
 * PlayerInfoHandler.isNowPlayerRound is true. A click clears that flag and runs
 * MonsterHandler.MonsterDoBehaviour, which calls PlayerRoundStart after a second. PlayerRoundStart
 * advances the round counter and, in a fixed order, handles physical-style cleanup, monster status
 * expiry, shadow back, buff and shield refresh, shadow value restore, skill cooldowns and light
 * value restore, then hands the turn back to the player. BreakDown puts the monster into
 * breakdown, with its per-monster exceptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NextRound : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, so the button follows the flag within a frame of any change.
        if (PlayerInfoHandler.isNowPlayerRound == true)
        {
            this.gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            this.gameObject.GetComponent<Button>().interactable = false;
        }
    }

    public void GoToNextRound()
    {
        // Cleared before the monster acts, so the button stays disabled through the monster turn
        // and the one-second wait.
        PlayerInfoHandler.isNowPlayerRound = false;
        MonsterHandler.MonsterDoBehaviour();
    }

    public static void PlayerRoundStart()
    {
        // Advanced first, so every expiry check below compares against the new round number.
        BattleHandler.roundCounter.NextRound();

        // 特殊职业状态判断
        if (PlayerInfoHandler.playerStyle == "phy")
        {
            PhySpecialJudge();
        }

        RoundStartMonsterSpecialJudge();

        ShadowBack();

        // Refresh BMs and SMs
        PlayerInfoHandler.playerBM.RoundRefresh();
        MonsterHandler.monsterBM.RoundRefresh();
        PlayerInfoHandler.playerSM.RoundRefresh();
        MonsterHandler.monsterSM.RoundRefresh();

        // Breakdown also ends here: AddShadowValue clears isInBreakDown and skips the restore for
        // that round.
        AddShadowValue();
        RefreshSkillCD();
        AddLightValue();

        // Set last, so the button unlocks only after every update above.
        PlayerInfoHandler.isNowPlayerRound = true;
    }

    /// <summary>
    /// Ends both physical stances at the start of the player's round. Each PhySkill2 shield with
    /// value left turns into that much healing and cuts skill 3's cooldown by cdCoe, stopping at 0:
    /// cooldown 3 with cdCoe 2 becomes 1, and cooldown 1 becomes 0.
    /// </summary>
    private static void PhySpecialJudge()
    {
        // 退出深度猎手架势状态与辉光
        if (PlayerSkills.isInPhySkill2Status)
        {
            BattleHandler.console.Write(PlayerInfoHandler.playerName + "已自动退出架势状态");
            PlayerSkills.isInPhySkill2Status = false;
            GameObject.Find("PlayerStatus").transform.Find("架势").gameObject.SetActive(false);
        }
        if (PlayerSkills.isInPhySkill3Status)
        {
            BattleHandler.console.Write(PlayerInfoHandler.playerName + "已自动退出光能状态");
            PlayerSkills.isInPhySkill3Status = false;
            GameObject.Find("PlayerStatus").transform.Find("辉光").gameObject.SetActive(false);
        }

        // 计算并清除深度猎手技能提供的盾
        if (PlayerInfoHandler.playerSM.GetShieldList().Count != 0)
        {
            foreach (Shield shield in PlayerInfoHandler.playerSM.GetShieldList())
            {
                if (shield.description == "PhySkill2" && shield.shieldValue != 0)
                {
                    PlayerInfoHandler.HealPlayer(shield.shieldValue);
                    BattleHandler.console.Write(string.Format("{0}的护盾已转化为 <color=green>{1}</color> 生命值", PlayerSkills.phySkill2Name, shield.shieldValue));
                    // Zeroing the value makes the != 0 check skip this shield on later rounds.
                    shield.shieldValue = 0;
                    PlayerInfoHandler.currentSkill3CD = (PlayerInfoHandler.currentSkill3CD - PlayerSkills.cdCoe <= 0) ? 0 : PlayerInfoHandler.currentSkill3CD - PlayerSkills.cdCoe;
                    BattleHandler.console.Write(PlayerSkills.phySkill3Name + "的冷却缩减了");
                }
            }
        }
    }

    /// <summary>
    /// Only the branch for the current monster type runs. A timed status ends at the first round
    /// start whose number is greater than its end round; until then the status text shows the
    /// rounds left. With end round 5, round 5 shows 0 and round 6 ends the status.
    /// AmberShadowServer's cage and dirty rise are checked separately.
    /// </summary>
    private static void RoundStartMonsterSpecialJudge()
    {
        if (MonsterHandler.currentMonster.GetType().ToString() == "NorthWellShield" && NorthWellShield.isInWeakness)
        {
            if (BattleHandler.roundCounter.GetRoundNum() > NorthWellShield.weaknessEndRound)
            {
                NorthWellShield.isInWeakness = false;
                BattleHandler.resetMonsterStatus();
            }
            else
            {
                BattleHandler.SetMonsterStatusText(NorthWellShield.weaknessEndRound - BattleHandler.roundCounter.GetRoundNum());
            }
        }
        else if (MonsterHandler.currentMonster.GetType().ToString() == "StrangeBird" && StrangeBird.isInBlackFeather)
        {
            if (BattleHandler.roundCounter.GetRoundNum() > StrangeBird.blackFeatherEndRound)
            {
                StrangeBird.isInBlackFeather = false;
                BattleHandler.resetMonsterStatus();
            }
            else
            {
                BattleHandler.SetMonsterStatusText(StrangeBird.blackFeatherEndRound - BattleHandler.roundCounter.GetRoundNum());
            }
        }
        else if (MonsterHandler.currentMonster.GetType().ToString() == "AmberShadowServer")
        {
            if (AmberShadowServer.isPlayerInLightCage && BattleHandler.roundCounter.GetRoundNum() > AmberShadowServer.playerLightCageEndRound)
            {
                AmberShadowServer.isPlayerInLightCage = false;
                BattleHandler.ResetPlayerStatus();
            }
            else
            {
                // Also reached when the cage is not active, so the caged light total is shown at
                // every round start against this monster.
                BattleHandler.SetPlayerStatusText(AmberShadowServer.cagedLight.ToString("F1"));
            }

            if (AmberShadowServer.isInDirtyRise && BattleHandler.roundCounter.GetRoundNum() > AmberShadowServer.dirtyRiseEndRound)
            {
                AmberShadowServer.isInDirtyRise = false;
                BattleHandler.resetMonsterStatus();
            }
        }
        else if (MonsterHandler.currentMonster.GetType().ToString() == "ShadowStoneEngraver" && ShadowStoneEngraver.isInEngraveStatus)
        {
            if (BattleHandler.roundCounter.GetRoundNum() > ShadowStoneEngraver.engraveStatusEndRound)
            {
                ShadowStoneEngraver.isInEngraveStatus = false;
                BattleHandler.resetMonsterStatus1();
            }
            else
            {
                BattleHandler.SetMonsterStatus1Text(ShadowStoneEngraver.engraveStatusEndRound - BattleHandler.roundCounter.GetRoundNum());
            }
        }
    }

    // breakdown specials
    public static void BreakDownSpecialJudge()
    {
        switch (MonsterHandler.currentMonster.GetType().ToString())
        {
            case "LostChapter":
                LostChapter.BreakDownJudge();
                break;
            case "AmberShadowServer":
                AmberShadowServer.BreakDownJudge();
                break;
            case "OOCMagicBook":
                OOCMagicBook.BadSwitch();
                break;
        }
    }

    /// <summary>
    /// ShadowStoneEngraver ignores breakdown entirely, and NorthWellShield resists it while
    /// hasShield is set; in both cases nothing below runs.
    /// </summary>
    public static void BreakDown()
    {
        if (MonsterHandler.currentMonster.GetType().ToString() == "ShadowStoneEngraver")
            return;

        if (MonsterHandler.currentMonster.GetType().ToString() == "NorthWellShield" && NorthWellShield.hasShield)
        {
            BattleHandler.console.Write("晦暗护盾生效中，诺斯维尔盾卫抵制了Breakdown");
            return;
        }

        BreakDownSpecialJudge();

        // Map levels other than 1 to 3 leave nextBreakDownRound unchanged.
        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                MonsterHandler.nextBreakDownRound = BattleHandler.roundCounter.GetRoundNum() + 3;
                break;
            case 2:
                MonsterHandler.nextBreakDownRound = BattleHandler.roundCounter.GetRoundNum() + 4;
                break;
            case 3:
                MonsterHandler.nextBreakDownRound = BattleHandler.roundCounter.GetRoundNum() + 5;
                break;
        }

        BattleHandler.console.Write("怪物进入Breakdown状态！直至下回合结束前受伤大幅增加");

        MonsterHandler.isInBreakDown = true;
        // A 1.0 takeDmgUp debuff doubles damage taken through GetMonsterTakeDMGDownRate. The
        // ShadowCutUP room's extra 1.5 raises that multiplier to 3.5.
        MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.takeDmgUp, 1f, 1);

        // 特殊房间判断 ShadowCutUP
        if (SpecialRoomFunction.isInSpecialBattle && SpecialRoomFunction.specialBattleType == SpecialRoomFunction.SpecialBattle.ShadowCutUP)
        {
            MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.takeDmgUp, 1.5f, 1);
        }


        // 超级状态BKHealCharge
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.BKHealCharge))
        {
            // Heal
            PlayerInfoHandler.HealPlayer(Mathf.CeilToInt(PlayerInfoHandler.GetPlayerHp() * PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.BKHealCharge)));
            // Charge skills
            for (int i = 1; i <= (int)PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.BKHealCharge).GetCoe2(); i++)
            {
                // The loop runs coe2 truncated to int times, so 2.7 gives two charges. Integer
                // Random.Range(1, 4) picks skill 1, 2 or 3 for each charge.
                switch (UnityEngine.Random.Range(1, 4))
                {
                    case 1:
                        PlayerInfoHandler.ChargeSkill(1, 1);
                        break;
                    case 2:
                        PlayerInfoHandler.ChargeSkill(2, 1);
                        break;
                    case 3:
                        PlayerInfoHandler.ChargeSkill(3, 1);
                        break;
                }
            }
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.BKHealCharge).Tell();
        }

        // 超级状态BKDebuffDelay
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.BKDebuffDelay))
        {
            // Each entry in every debuff list gets 2 more rounds. Only when the monster has no
            // debuff does it get a 0.5 takeDmgUp debuff instead.
            if (MonsterHandler.monsterBM.HasAnyDebuff())
            {
                foreach (List<Buff> list in MonsterHandler.monsterBM.GetDebuffList())
                {
                    foreach (Buff buff in list)
                    {
                        buff.endRoundNum += 2;
                    }
                }
            }
            else
            {
                MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.takeDmgUp, 0.5f, 1);
            }
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.BKDebuffDelay).Tell();
        }


    }

    /// <summary>
    /// Shadow back triggers once per battle after enough round starts at shadow level 1: 5, 4 or 3
    /// on map levels 1, 2 and 3. It sets shadow value to half the maximum and gives the monster 0.5
    /// dmg and 0.5 takeDmgDown for 2, 3 or 4 rounds. Example on level 2: if the 4th counted round
    /// is round 10, shadow back lasts through round 13, ends at round 14's start and hides the
    /// counter.
    /// </summary>
    public static void ShadowBack()
    {
        if (MonsterHandler.hasShadowBackTriggered)
            return;

        if (!MonsterHandler.isInShadowBack && MonsterHandler.currShadowLevel == 1)
        {
            MonsterHandler.shadowBackCount++;
        }
        else if (BattleHandler.roundCounter.GetRoundNum() > MonsterHandler.shadowBackEndRound && MonsterHandler.isInShadowBack)
        {
            BattleHandler.console.Write(">>死线回潮<< 已结束");
            MonsterHandler.isInShadowBack = false;
            MonsterHandler.hasShadowBackTriggered = true;
            GameObject.Find("MonsterBKandSB").transform.Find("死线回潮计数").gameObject.SetActive(false);
            return;
        }

        int count = 0, round = 0;
        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                count = 5;
                round = 2;
                break;
            case 2:
                count = 4;
                round = 3;
                break;
            case 3:
                count = 3;
                round = 4;
                break;
        }

        // Checked in the same call as the increment, so the counted round itself triggers shadow
        // back.
        if (MonsterHandler.shadowBackCount == count && !MonsterHandler.hasShadowBackTriggered && !MonsterHandler.isInShadowBack)
        {
            BattleHandler.console.Write(">>死线回潮<< 已触发，怪物的暗影值、伤害与抗性大幅增加，持续 " + round + " 回合");
            MonsterHandler.currShadowValue = MonsterHandler.currentMonster.maxShadowValue * 0.5f;
            MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.dmg, 0.5f, round);
            MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.takeDmgDown, 0.5f, round);
            MonsterHandler.isInShadowBack = true;
            MonsterHandler.shadowBackEndRound = BattleHandler.roundCounter.GetRoundNum() + round;
        }
    }

    /// <summary>
    /// A pending breakdown cancels this round's restore and ends the breakdown. Otherwise the
    /// restore is cut by the ShaValRestoreDown coefficient: a restore of 10 with coefficient 0.3
    /// adds 7, clamped at the maximum.
    /// </summary>
    public static void AddShadowValue()
    {
        if (MonsterHandler.isInBreakDown)
        {
            BattleHandler.console.Write("BreakDown使" + MonsterHandler.currentMonster.name + "未能成功回复暗影值");
            MonsterHandler.isInBreakDown = false;
            return;
        }

        // 超级状态ShaValRestoreDown
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.ShaValRestoreDown))
        {
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ShaValRestoreDown).Tell();
        }

        float realRestore = MonsterHandler.currentMonster.shaValRestore * (1 - PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.ShaValRestoreDown));
        if (MonsterHandler.currShadowValue + realRestore >= MonsterHandler.currentMonster.maxShadowValue)
        {
            MonsterHandler.currShadowValue = MonsterHandler.currentMonster.maxShadowValue;
        }
        else
        {
            MonsterHandler.currShadowValue += realRestore;
        }
    }

    /// <summary>
    /// Adds a raw amount with the same clamp at the maximum, bypassing breakdown and the super
    /// buff.
    /// </summary>
    public static void AddShadowValue(float value)
    {
        if (MonsterHandler.currShadowValue + value >= MonsterHandler.currentMonster.maxShadowValue)
        {
            MonsterHandler.currShadowValue = MonsterHandler.currentMonster.maxShadowValue;
        }
        else
        {
            MonsterHandler.currShadowValue += value;
        }
    }

    public static void AddLightValue()
    {
        // Restore is the base scaled by light restore buffs, plus a flat LVRoundRestoreUp bonus:
        // base 10 with a 0.2 buff gives 12, and coe1 3 makes it 15.
        float restore = PlayerInfoHandler.defLVRestore * (1f + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.lightValueRestore) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.lightValueRestore));
        // 超级状态LVRoundRestoreUp
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.LVRoundRestoreUp))
        {
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.LVRoundRestoreUp).Tell();
            restore += PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.LVRoundRestoreUp).GetCoe1();
        }

        if (PlayerInfoHandler.currLightValue + restore > PlayerInfoHandler.currMaxLightValue)
        {
            // This runs before the clamp, so the logged number is the room that was left, the
            // amount actually added.
            BattleHandler.console.Write(string.Format("已回复 <color=yellow>{0}</color> 点光照值，光照值满溢了", PlayerInfoHandler.currMaxLightValue - PlayerInfoHandler.currLightValue));
            PlayerInfoHandler.currLightValue = PlayerInfoHandler.currMaxLightValue;
        }
        else
        {
            PlayerInfoHandler.currLightValue += restore;
            BattleHandler.console.Write(string.Format("已回复 <color=yellow>{0}</color> 点光照值", restore));
        }

        // 判断光之囚笼状态
        if (MonsterHandler.currentMonster.GetType().ToString() == "AmberShadowServer" && AmberShadowServer.isPlayerInLightCage)
        {
            // Moves 20% of the light after this round's restore into the cage, rounded to one
            // decimal by formatting and parsing in the same culture: 47 light cages 9.4.
            float transferedValue = float.Parse((PlayerInfoHandler.currLightValue * 0.2f).ToString("F1"));
            AmberShadowServer.cagedLight += transferedValue;
            PlayerInfoHandler.ConsumeLightValue(transferedValue);
            BattleHandler.console.Write("【光之囚笼】已囚禁" + transferedValue + "点光照值");
            BattleHandler.SetPlayerStatusText(AmberShadowServer.cagedLight.ToString("F1"));
        }
    }

    /// <summary>
    /// Each cooldown drops by 1 per round start and stays at 0 once there.
    /// </summary>
    public static void RefreshSkillCD()
    {
        // Refresh skill cd
        if (PlayerInfoHandler.currentSkill1CD != 0)
        {
            PlayerInfoHandler.currentSkill1CD = PlayerInfoHandler.currentSkill1CD - 1;
        }
        else
        {
            PlayerInfoHandler.currentSkill1CD = 0;
        }

        if (PlayerInfoHandler.currentSkill2CD != 0)
        {
            PlayerInfoHandler.currentSkill2CD = PlayerInfoHandler.currentSkill2CD - 1;
        }
        else
        {
            PlayerInfoHandler.currentSkill2CD = 0;
        }

        if (PlayerInfoHandler.currentSkill3CD != 0)
        {
            PlayerInfoHandler.currentSkill3CD = PlayerInfoHandler.currentSkill3CD - 1;
        }
        else
        {
            PlayerInfoHandler.currentSkill3CD = 0;
        }
    }
}
