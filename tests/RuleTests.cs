// The rules the jobs rest on: buffs, shields, perks, damage, charge, experience, the map's links,
// light and shadow levels, breakdown, the shadow back, room prices, rewards and the monsters' turns.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;
using Type = SuperBuff.SuperBuffType;

/// <summary>
/// Checks the game's rules one at a time, mostly by calling handler and manager methods directly
/// inside a set battle and asserting the exact numbers they produce. Round starts go straight
/// through the round counter, so buff, shield and status end rounds can be checked without playing
/// frames. Where a rule depends on the per-frame level checks, a single frame is played. Random
/// draws are pinned with predicates naming the values the next call must draw; leading draws are
/// made and ignored when only a later one matters.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Advances the round count through the round counter, once per requested round; a count of
    /// zero or less does nothing.
    /// </summary>
    static void NextRoundStarts(int rounds = 1)
    {
        for (int i = 0; i < rounds; i++)
        {
            BattleHandler.roundCounter.NextRound();
        }
    }

    /// <summary>
    /// All charge given to the three skills, every charge level counting its requirement of 20.
    /// </summary>
    static float TotalCharge() =>
        20 * (PlayerInfoHandler.currentSkill1ChargeLv + PlayerInfoHandler.currentSkill2ChargeLv + PlayerInfoHandler.currentSkill3ChargeLv)
        + PlayerInfoHandler.currentSkill1ChargeVal + PlayerInfoHandler.currentSkill2ChargeVal + PlayerInfoHandler.currentSkill3ChargeVal;

    /// <summary>
    /// A boss fight in Room1_2 after a won fight in Room1_1, as a run reaches it.
    /// </summary>
    static void BossAfterAFight()
    {
        // Winning the first battle and taking a perk moves the run on, so the boss room is entered
        // from a completed room.
        Battle("Spyer");
        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1", "click WinButton", "click 0");
        BattleHandler.bossMonsters = new[] { "OOCMagicBook" };
        BattleHandler.GetLv1Room("Room1_2").SetRoomType("Boss");
        Play("click Room1_2", "frames 1");
    }

    [Fact]
    public void BuffsExpireAfterTheirEndRoundInfiniteOnesOutlastTheBattle()
    {
        Battle("Spyer");
        BuffManager buffs = PlayerInfoHandler.playerBM;
        // Durations count from round 1: the 0.2 buff lasts 2 rounds and the 0.1 buff 1 round. The
        // 0.3 buff is put straight into the list at index 0, which the atk sum includes, and has
        // no end round.
        buffs.AddBuff(BuffManager.BuffType.atk, 0.2f, 2);
        buffs.AddBuff(BuffManager.BuffType.atk, 0.1f, 1);
        buffs.GetBuffList()[0].Add(new Buff(0.3f));
        // Trace of the atk sum after each round start: 0.2 + 0.1 + 0.3 = 0.6, then 0.5 once the
        // one-round buff is gone, then 0.3 once the two-round buff is gone; a buff still counts in
        // its own end round.
        float[] expected = { 0.6f, 0.5f, 0.3f };
        foreach (float sum in expected)
        {
            NextRoundStarts();
            buffs.RoundRefresh();
            Assert.Equal(sum, buffs.GetBuffSum(BuffManager.BuffType.atk), 5);
        }
        // BattleRefresh removes the new 5-round buff but keeps the one without an end round.
        buffs.AddBuff(BuffManager.BuffType.atk, 0.2f, 5);
        buffs.BattleRefresh();
        Assert.Equal(0.3f, buffs.GetBuffSum(BuffManager.BuffType.atk), 5);

        // Removing by description drops both "a" entries, 0.1 and 0.2, and leaves only 0.4.
        buffs.AddBuff(BuffManager.BuffType.dmg, 0.1f, 3, "a");
        buffs.AddBuff(BuffManager.BuffType.dmg, 0.2f, 3, "a");
        buffs.AddBuff(BuffManager.BuffType.dmg, 0.4f, 3, "b");
        buffs.RemoveBuffByDes(BuffManager.BuffType.dmg, "a");
        Assert.Equal(0.4f, buffs.GetBuffSum(BuffManager.BuffType.dmg), 5);
        Assert.False(buffs.HasTargetBuff(BuffManager.BuffType.dmg, "a"));
    }

    [Fact]
    public void ShieldsAreSpentSoonestEndingFirstAndBreakingTheDarkShieldWeakens()
    {
        Battle("NorthWellShield");
        // A separate shield manager, so these checks see only their own shields.
        var shields = new ShieldManager();
        // Shields are kept sorted by end round, soonest first, whatever order they are added in.
        shields.AddShield(10, 3, "late");
        shields.AddShield(10, 1, "soon");
        shields.AddShield(10, 2, "mid");
        Assert.Equal(new[] { "soon", "mid", "late" }, shields.GetShieldList().Select(s => s.description));
        // End rounds are the current round 1 plus the duration: c ends in round 2, a and b in
        // round 3.
        var tied = new ShieldManager();
        tied.AddShield(10, 2, "a");
        tied.AddShield(10, 2, "b");
        tied.AddShield(10, 1, "c");
        Assert.Equal(new[] { 2, 3, 3 }, tied.GetShieldList().Select(s => s.endRoundNum));
        // Consuming 15 empties the soonest shield (10) and takes 5 from the next, returning 0
        // unabsorbed. Consuming 20 then takes the remaining 5 + 10 and returns the 5 left over.
        Assert.Equal(0, shields.ConsumeShield(15));
        Assert.Equal(new[] { 0, 5, 10 }, shields.GetShieldList().Select(s => s.shieldValue));
        Assert.Equal(5, shields.ConsumeShield(20));
        // After a round start and a refresh, the emptied shields are gone and only the new 4
        // remains.
        NextRoundStarts();
        shields.AddShield(4, 1);
        shields.RoundRefresh();
        Assert.Equal(4, shields.GetShieldList().Single().shieldValue);

        // A 20 shield marked "NWS" absorbs 20 of the 30 damage, so hit points go 260 − 10.
        // Breaking it ends the guard's shield and starts a weakness to round 4 with a 0.5 attack
        // debuff.
        MonsterHandler.monsterSM.AddShield(20, 999, "NWS");
        NorthWellShield.hasShield = true;
        MonsterHandler.DealDamageToMonster(30);
        Assert.False(NorthWellShield.hasShield);
        Assert.True(NorthWellShield.isInWeakness);
        Assert.Equal(4, NorthWellShield.weaknessEndRound);
        Assert.Equal(260 - 10, MonsterHandler.currMonsterHp);
        Assert.Equal(0.5f, MonsterHandler.monsterBM.GetDebuffSum(BuffManager.DebuffType.atk));
        Assert.Contains("成功击破晦暗护盾，诺斯维尔盾卫进入了虚弱状态", Text("Console"));
        // Breaking a second, unmarked shield a round later leaves the end round and the debuff
        // unchanged, so the weakness is neither renewed nor stacked.
        NextRoundStarts();
        MonsterHandler.monsterSM.AddShield(20, 999);
        MonsterHandler.DealDamageToMonster(10);
        Assert.Equal(4, NorthWellShield.weaknessEndRound);
        Assert.Equal(0.5f, MonsterHandler.monsterBM.GetDebuffSum(BuffManager.DebuffType.atk));
    }

    [Fact]
    public void PerkCoefficientsFollowTheLevelAndLevelUpCapsAtThree()
    {
        Battle("Spyer");
        // Coefficients follow the perk's level: HealEffectUp at level 2 gives 0.35, and
        // BKHealCharge at level 3 gives 50.
        Assert.Equal(0.35f, new SuperBuff(Type.HealEffectUp, "2").GetCoe1());
        Assert.Equal(50, new SuperBuff(Type.BKHealCharge, "3").GetCoe2());
        var perk = new SuperBuff(Type.HealEffectUp, "1");
        // LevelUp adds the given levels: 1 + 1 = 2 pays nothing, while 2 + 3 = 5 stops at 3 and
        // the two levels over return 2 × 100 = 200.
        perk.LevelUp("1");
        Assert.Equal("2", perk.GetSuperBuffLevel());
        Assert.Equal("词条【HealEffectUp】等级升至：2", Text("MessagePanel/Text"));
        Assert.Equal(0, PlayerInfoHandler.inGameGold);
        perk.LevelUp("3");
        Assert.Equal("3", perk.GetSuperBuffLevel());
        Assert.Equal(200, PlayerInfoHandler.inGameGold);
        // A perk without levels shows its level as "---".
        Assert.Equal("---", new SuperBuff(Type.BKDebuffDelay, "1").GetSuperBuffLevel());
    }

    [Fact]
    public void PerkChoiceOffersOnlyPerksThatCanStillGrow()
    {
        Battle("Spyer");
        // Every perk except DealDmgUp and HealEffectUp is added at the cap of 3, and DealDmgUp at
        // 2, so only those two can still grow.
        foreach (Type type in Enum.GetValues<Type>().Where(t => t != Type.DealDmgUp && t != Type.HealEffectUp))
        {
            PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(type, "3"));
        }
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(Type.DealDmgUp, "2"));
        // Asks for two offers. Both must be the growable perks at level 1, and DealDmgUp's offer
        // must note the owned level 2.
        ProvideSuperBuff.RandomSuperBuff("t", 2, 1, 1);
        Transform list = Find("SuperBuffList").transform;
        var offered = Enumerable.Range(0, 2).Select(i => list.GetChild(i)).ToList();
        Assert.Equal(new[] { "DealDmgUp - Lv. 1", "HealEffectUp - Lv. 1" }, offered.Select(o => o.Find("NameAndLevel").GetComponent<TextMeshProUGUI>().text).OrderBy(s => s));
        Assert.Equal("已拥有：Lv. 2", offered.Single(o => o.Find("NameAndLevel").GetComponent<TextMeshProUGUI>().text.StartsWith("DealDmgUp")).Find("Tip").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void DamageTakenFollowsDefenceBuffsAndThePerk()
    {
        Battle("Spyer");
        // With physical defence 300, a 100 physical hit becomes 50; magic and true damage give 91
        // and 100.
        PlayerInfoHandler.pDef = 300;
        Assert.Equal(50, PlayerInfoHandler.GetPlayerReceiveDamage(100, "phy"));
        Assert.Equal(91, PlayerInfoHandler.GetPlayerReceiveDamage(100, "mag"));
        Assert.Equal(100, PlayerInfoHandler.GetPlayerReceiveDamage(100, "true"));
        // The modifiers add up on the 50: −0.2 gives 40, another +0.5 gives 50 × 1.3 = 65, and the
        // perk's −0.1 gives 50 × 1.2 = 60.
        PlayerInfoHandler.playerBM.AddBuff(BuffManager.BuffType.takeDmgDown, 0.2f, 1);
        Assert.Equal(40, PlayerInfoHandler.GetPlayerReceiveDamage(100, "phy"));
        PlayerInfoHandler.playerBM.AddDebuff(BuffManager.DebuffType.takeDmgUp, 0.5f, 1);
        Assert.Equal(65, PlayerInfoHandler.GetPlayerReceiveDamage(100, "phy"));
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(Type.TakeDmgDown, "1"));
        Assert.Equal(60, PlayerInfoHandler.GetPlayerReceiveDamage(100, "phy"));

        // A 100 physical hit on the Spyer gives 95. A +1.0 damage-taken debuff gives 189 rather
        // than 2 × 95 = 190, so the rounding comes after the debuff.
        Assert.Equal(95, MonsterHandler.GetMonsterReceiveDamage(100, "phy"));
        MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.takeDmgUp, 1f, 1);
        Assert.Equal(189, MonsterHandler.GetMonsterReceiveDamage(100, "phy"));
    }

    [Fact]
    public void SkillOneCritsOnTheRollAndAfterTheStanceIsHit()
    {
        Battle("Spyer");
        // Crit rate 1 makes Skill1 crit for 43, against the plain 29.
        PlayerInfoHandler.cRate = 1;
        Play("click Skill1");
        Assert.Equal(120 - 43, MonsterHandler.currMonsterHp);
        Assert.EndsWith("造成了 43 暴击伤害", Text("Console"));

        // With crits off, the stance is hit during the monster's turn, which gives Skill1 one
        // charge level. The next Skill1 then crits for 51 even though the crit rate is 0.
        PlayerInfoHandler.cRate = 0;
        MonsterHandler.currAtkProb = 1;
        Play("click Skill2", "click NextRound", "frames 50");
        Assert.Contains("<b>架势状态</b>已被触发", Text("Console"));
        Assert.Equal(1, PlayerInfoHandler.currentSkill1ChargeLv);
        Play("click Skill1");
        Assert.Equal(120 - 43 - 51, MonsterHandler.currMonsterHp);
        Assert.EndsWith("造成了 51 暴击伤害", Text("Console"));
    }

    [Fact]
    public void SkillPerksCutShadowAndHealFromTheDamage()
    {
        Battle("Spyer");
        PlayerInfoHandler.cRate = 0;
        // Both perks at level 3 with crits off: the 29 hit cuts the shadow by 29 × 0.03 and heals
        // 8.
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(Type.SkillShadowCut, "3"));
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(Type.SkillHeal, "3"));
        PlayerInfoHandler.currPlayerHp = 100;
        Play("click Skill1");
        Assert.Equal(80 - 29 * 0.03f, MonsterHandler.currShadowValue, 3);
        Assert.Equal(100 + 8, PlayerInfoHandler.currPlayerHp);
    }

    [Fact]
    public void ChargingCarriesTheSurplusOneLevelAtATimeAndStopsAtThree()
    {
        Battle("Spyer");
        // Trace for Skill2: 25 gives level 1 with 5 left, and 30 more gives level 2 with 5.
        // Another 100 stops at level 3 with 65. At level 3, further charge is refused and the
        // value stays at 65.
        PlayerInfoHandler.ChargeSkill(2, 25);
        Assert.Equal((1, 5f), (PlayerInfoHandler.currentSkill2ChargeLv, PlayerInfoHandler.currentSkill2ChargeVal));
        PlayerInfoHandler.ChargeSkill(2, 30);
        Assert.Equal((2, 5f), (PlayerInfoHandler.currentSkill2ChargeLv, PlayerInfoHandler.currentSkill2ChargeVal));
        PlayerInfoHandler.ChargeSkill(2, 100);
        Assert.Equal((3, 65f), (PlayerInfoHandler.currentSkill2ChargeLv, PlayerInfoHandler.currentSkill2ChargeVal));
        PlayerInfoHandler.ChargeSkill(2, 10);
        Assert.Equal(65f, PlayerInfoHandler.currentSkill2ChargeVal);
        Assert.EndsWith("skill2已达到3级充能，无法继续充能", Text("Console"));
        // Holding the lamp on a fully charged skill costs no light.
        Play("enter Lamp", "anim Lamp TakeLamp", "trigger enter Lamp Skill2", "press 0");
        Assert.Equal(100, PlayerInfoHandler.currLightValue);
    }

    [Fact]
    public void ExperienceLevelsUpOnlyPastTheThresholdAndHealsTheRise()
    {
        EnterCave();
        // Hit points start at 100 so that the level-up heal can be seen.
        PlayerInfoHandler.currPlayerHp = 100;
        // Exactly 40 experience, the level 1 threshold, does not level up; the level rises only
        // past it.
        PlayerInfoHandler.AddExp(40);
        Assert.Equal((1, 40), (PlayerInfoHandler.playerStageLevel, PlayerInfoHandler.playerCurrentExp));
        // Trace: 40 + 61 = 101. Level 2 after 40 leaves 61, and level 3 after the 60 needed at
        // level 2 leaves 1; level 3 needs 90. Attack is 30 + 2 × 6 = 42, each level's 40 hit
        // points of growth is also healed (100 + 80), and the corner shows 1 / 90 = 1.1%.
        PlayerInfoHandler.AddExp(61);
        Assert.Equal((3, 1), (PlayerInfoHandler.playerStageLevel, PlayerInfoHandler.playerCurrentExp));
        Assert.Equal(90, PlayerInfoHandler.nextLevelExp);
        Assert.Equal(42, PlayerInfoHandler.atk);
        Assert.Equal(100 + 40 + 40, PlayerInfoHandler.currPlayerHp);
        Assert.Equal("1.1%", Text("CornerInfoBox/Exp/text"));
    }

    [Fact]
    public void CrossLinksReachAnotherRowAheadAndBackLinksGoBack()
    {
        EnterCave();
        // Reads the row and column from the single digits at indexes 4 and 6 of names such as
        // "Room2_5"; every row and column here is a single digit.
        static (int row, int col) At(Room room) => (room.GetRoomName()[4] - '0', room.GetRoomName()[6] - '0');
        foreach (Room from in BattleHandler.BH_Lv1Rooms.Where(r => r.GetRoomName().StartsWith("Room")))
        {
            var (row, col) = At(from);
            // Forward links other than Boss and the next room in the same row are cross links,
            // which go one row away and zero to two columns ahead.
            foreach (Room to in from.GetLinkingRoom().Cast<Room>().Where(r => r.GetRoomName() != "Boss" && At(r) != (row, col + 1)))
            {
                Assert.Equal(1, Math.Abs(At(to).row - row));
                Assert.InRange(At(to).col, col, col + 2);
            }
            // Back links go to another row, one to five columns back, and never before column 1.
            foreach (Room to in from.GetLinkingBackRoom().Cast<Room>())
            {
                Assert.NotEqual(row, At(to).row);
                Assert.InRange(At(to).col, Math.Max(1, col - 5), col - 1);
            }
        }
    }

    [Fact]
    public void LightLevelFollowsTheLightFractionAndSetsTheSpeeds()
    {
        Battle("Spyer");
        // Out of the maximum 100, the light levels start at 40 and at 70, each inclusive: 69.9 →
        // 2, 70 → 3, 39.9 → 1, 40 → 2. Cut speeds by level are 20, 30 and 40.
        foreach (var (light, level, cut) in new[] { (69.9f, 2, 30f), (70f, 3, 40f), (39.9f, 1, 20f), (40f, 2, 30f) })
        {
            PlayerInfoHandler.currLightValue = light;
            Play("frames 1");
            Assert.Equal(level, PlayerInfoHandler.currLVLevel);
            Assert.Equal(cut, PlayerInfoHandler.currShadowCutSpeed);
        }
        // At light level 3, HealEffectUp level 1 raises the heal speed of 0.16 by 20%.
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(Type.HealEffectUp, "1"));
        PlayerInfoHandler.currLightValue = 100;
        Play("frames 1");
        Assert.Equal(0.16f * 1.2f, PlayerInfoHandler.currHealSpeed, 5);
    }

    [Fact]
    public void ShadowLevelFollowsTheShadowFractionAndSetsTheMonstersStats()
    {
        Battle("Spyer");
        // Pushing the next breakdown round far off stops the shadow drops here from starting a
        // breakdown.
        MonsterHandler.nextBreakDownRound = 99;
        // Shadow levels use the same 40 and 70 thresholds. Defence 15 and attack chance 0.3 become
        // 16.5 and 0.5 at level 2, and 18 and 0.7 at level 3.
        foreach (var (shadow, level, pDef, attackChance) in new[] { (69f, 2, 16.5f, 0.5f), (70f, 3, 18f, 0.7f), (39f, 1, 15f, 0.3f), (40f, 2, 16.5f, 0.5f) })
        {
            MonsterHandler.currShadowValue = shadow;
            Play("frames 1");
            Assert.Equal(level, MonsterHandler.currShadowLevel);
            Assert.Equal(pDef, MonsterHandler.currMonsterPdef, 3);
            Assert.Equal(attackChance, MonsterHandler.currAtkProb, 3);
        }
    }

    [Fact]
    public void BreakdownSparesTheEngraverTheShieldedGuardAndWaitsForItsRound()
    {
        // The engraver does not enter breakdown at all.
        Battle("ShadowStoneEngraver");
        NextRound.BreakDown();
        Assert.False(MonsterHandler.isInBreakDown);

        // The guard resists while its shield is up, and it logs why.
        Battle("NorthWellShield");
        NorthWellShield.hasShield = true;
        NextRound.BreakDown();
        Assert.False(MonsterHandler.isInBreakDown);
        Assert.EndsWith("晦暗护盾生效中，诺斯维尔盾卫抵制了Breakdown", Text("Console"));

        Battle("Spyer");
        // With the breakdown round set to 1, a drop to level 2 in round 1 does not break down.
        // With it at 0, an active shadow back resists and is logged.
        MonsterHandler.nextBreakDownRound = 1;
        MonsterHandler.currShadowValue = 50;
        Play("frames 1");
        Assert.Equal(2, MonsterHandler.currShadowLevel);
        Assert.False(MonsterHandler.isInBreakDown);
        MonsterHandler.nextBreakDownRound = 0;
        MonsterHandler.isInShadowBack = true;
        MonsterHandler.currShadowValue = 30;
        Play("frames 1");
        Assert.False(MonsterHandler.isInBreakDown);
        Assert.EndsWith("怪物正处于 >>死线回潮<< 状态中，对Breakdown抵制了", Text("Console"));
    }

    [Fact]
    public void AShadowLevelDropFiresThePerksAndBreaksTheAmberRise()
    {
        Battle("Spyer");
        // Three level 1 perks that act when the shadow level falls.
        foreach (Type type in new[] { Type.ShadowLevelDown, Type.BKHealCharge, Type.BKDebuffDelay })
        {
            PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(type, "1"));
        }
        PlayerInfoHandler.currPlayerHp = 200;
        // The lamp cut drops the shadow level. The drop costs the monster 3 hit points, heals 23,
        // gives 20 total charge, and leaves one debuff at list index 5 ending in round 4.
        Play("enter Lamp", "anim Lamp TakeLamp", "trigger enter Lamp Monster", "press 0", "frames 1");
        Assert.Equal(120 - 3, MonsterHandler.currMonsterHp);
        Assert.Equal(200 + 23, PlayerInfoHandler.currPlayerHp);
        Assert.Equal(20, TotalCharge());
        Assert.Equal(4, MonsterHandler.monsterBM.GetDebuffList()[5].Single().endRoundNum);

        // A breakdown during the dirty rise ends it and empties the caged light, and the skills
        // receive 10 charge.
        Battle("AmberShadowServer");
        AmberShadowServer.isInDirtyRise = true;
        AmberShadowServer.cagedLight = 5;
        NextRound.BreakDown();
        Assert.False(AmberShadowServer.isInDirtyRise);
        Assert.Equal(0, AmberShadowServer.cagedLight);
        Assert.Equal(10, TotalCharge());
    }

    [Fact]
    public void ShadowBackTriggersAfterFiveRoundsAtLevelOneThenEnds()
    {
        Battle("Spyer");
        // Shadow 10 keeps the monster at level 1, with breakdown pushed off.
        MonsterHandler.nextBreakDownRound = 99;
        MonsterHandler.currShadowValue = 10;
        Play("frames 1");
        // Four calls at level 1 are not enough. The fifth starts the shadow back: shadow to 50,
        // +0.5 damage and −0.5 damage taken, ending in round 3.
        for (int i = 0; i < 4; i++)
        {
            NextRound.ShadowBack();
        }
        Assert.False(MonsterHandler.isInShadowBack);
        NextRound.ShadowBack();
        Assert.True(MonsterHandler.isInShadowBack);
        Assert.Equal(50, MonsterHandler.currShadowValue);
        Assert.Equal(0.5f, MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.dmg));
        Assert.Equal(0.5f, MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.takeDmgDown));
        Assert.Equal(3, MonsterHandler.shadowBackEndRound);
        // A call in the next round neither renews the end round nor stacks the buff.
        NextRoundStarts();
        NextRound.ShadowBack();
        Assert.Equal(3, MonsterHandler.shadowBackEndRound);
        Assert.Equal(0.5f, MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.dmg));
        // One frame at shadow 50, which is level 2, resets the level 1 counter.
        Play("frames 1");
        Assert.Equal(0, MonsterHandler.shadowBackCount);
        Assert.Contains("死线回潮计数已重置", Text("Console"));
        // Once round 3 is past, the shadow back ends, is marked as fired, and its counter display
        // is removed.
        NextRoundStarts(3);
        NextRound.ShadowBack();
        Assert.True(MonsterHandler.hasShadowBackTriggered);
        Assert.False(MonsterHandler.isInShadowBack);
        Assert.Null(Find("死线回潮计数"));
    }

    [Fact]
    public void SpringOptionsRefuseWithoutGoldAndRaiseTheExperiencePrice()
    {
        EnterCave();
        EnterRoom("Spring");
        // 99 gold is refused for Option2; no gold is taken and the option is not removed.
        PlayerInfoHandler.inGameGold = 99;
        Play("click SpringRoom/FunctionPanel/Option2");
        Assert.Equal("似乎未持有足够的微光残片，圣泉遗迹没有产生任何回应...", Text("MessagePanel/Text"));
        Assert.Equal(99, PlayerInfoHandler.inGameGold);
        Assert.NotNull(Find("SpringRoom/FunctionPanel/Option2"));
        // With 30 gold, the first Option3 buy leaves 0 gold and 10 experience, and the shown price
        // rises to 60 for 20. The second click is refused and the count stays at 1.
        PlayerInfoHandler.inGameGold = 30;
        Play("click MessagePanel/Button", "click SpringRoom/FunctionPanel/Option3", "enter SpringRoom/FunctionPanel/Option3");
        Assert.Equal("消耗60微光残片，获得20经验值，并解锁下一级选项", Text("FunctionPanel/Description/Text"));
        Play("click SpringRoom/FunctionPanel/Option3");
        Assert.Equal(1, SpringRoomFunction.option3ClickNum);
        Assert.Equal(10, PlayerInfoHandler.playerCurrentExp);
        Assert.Equal("似乎未持有足够的微光残片，圣泉遗迹没有产生任何回应...", Text("MessagePanel/Text"));
    }

    [Fact]
    public void MiniSpringHealsForFortyThreeOrFree()
    {
        EnterCave();
        EnterRoom("Special");
        // Seeds the fog's draw to 2, the case offering the paid spring and the free button.
        SeedFor(() => UnityEngine.Random.Range(1, 4) == 2);
        Play("click Fog");
        PlayerInfoHandler.currPlayerHp = 100;
        // 42 gold is one short of the 43 price. With 43, gold goes to 0, hit points go 100 → 130
        // and experience rises to 20.
        PlayerInfoHandler.inGameGold = 42;
        Play("click ChargeButton");
        Assert.Equal("微光残片不足，无法获取额外的来自遗迹残骸中的馈赠", Text("MessagePanel/Text"));
        PlayerInfoHandler.inGameGold = 43;
        Play("click MessagePanel/Button", "click ChargeButton");
        Assert.Equal((0, 130L, 20), (PlayerInfoHandler.inGameGold, PlayerInfoHandler.currPlayerHp, PlayerInfoHandler.playerCurrentExp));
        Play("click MessagePanel/Button");
        Assert.Equal("MapLevel1", Front());

        // A second such room's free option adds 15 hit points and 10 experience: 130 → 145 and 20
        // → 30.
        BattleHandler.GetLv1Room("Room1_2").SetRoomType("Special");
        Play("click Room1_2");
        SeedFor(() => UnityEngine.Random.Range(1, 4) == 2);
        Play("click Fog", "click FreeButton");
        Assert.Equal((145L, 30), (PlayerInfoHandler.currPlayerHp, PlayerInfoHandler.playerCurrentExp));
    }

    [Fact]
    public void BoxRaisesItsPriceAfterAMissAndMayAddALevelTwoPerk()
    {
        EnterCave();
        EnterRoom("Special");
        // Seeds the fog's draw to 1, the box case.
        SeedFor(() => UnityEngine.Random.Range(1, 4) == 1);
        Play("click Fog");
        Assert.Equal("消耗25微光残片，20%概率获取一个随机1级词条", Text("BoxOptions/Option1/Option1Text"));
        PlayerInfoHandler.inGameGold = 24;
        Play("click BoxOptions/Option1");
        Assert.Equal("当前所持有的微光残片似乎并不足以满足匣子的需求...", Text("MessagePanel/Text"));
        PlayerInfoHandler.inGameGold = 100;
        Play("click MessagePanel/Button");
        // The hit draw fails (above 0.2), so gold goes 100 − 25 = 75, and the next try costs 30 at
        // 40% odds.
        SeedFor(() => UnityEngine.Random.Range(0f, 1f) > 0.2f);
        Play("click BoxOptions/Option1", "click MessagePanel/Button");
        Assert.Equal(75, PlayerInfoHandler.inGameGold);
        Assert.Equal("消耗30微光残片，40%概率获取一个随机1级词条", Text("BoxOptions/Option1/Option1Text"));

        // With four misses recorded, the price is 25 + 5 × 4 = 45, so 75 − 45 = 30.
        SpecialRoomFunction.boxTryNum = 4;
        Play("click BoxOptions/Option1");
        Assert.Equal(30, PlayerInfoHandler.inGameGold);
        // Seeds the next draw at or below 0.15, the case where the box adds a level 2 or levelless
        // perk after the pick.
        SeedFor(() => UnityEngine.Random.Range(0f, 1f) <= 0.15f);
        Play("click 0");
        Assert.Equal("投入终有回报，你从匣中额外获得了：", Text("TitleText"));
        Assert.Matches("Lv. (2|---)$", Text("SuperBuffList/0/NameAndLevel"));
        Play("click 0");
        Assert.StartsWith("匣口的浓重阴影消散了", Text("MessagePanel/Text"));
        Play("click MessagePanel/Button");
        Assert.Equal("MapLevel1", Front());
    }

    [Fact]
    public void AdvancedAndBossWinsPayTheirRewardsAndPerkChoices()
    {
        // An advanced win pays 22 and 65. After one pick the list offers two more, and a second
        // pick returns to the map with the perk panel gone.
        Battle("NorthWellShield");
        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1");
        Assert.Equal("经验值 + 22\n微光残片 + 65", Text("ResultText"));
        Play("click WinButton", "click 0");
        Assert.Equal("选择2个随机<color=#00CC00>1级词条</color>", Text("TitleText"));
        Assert.Equal(2, Find("SuperBuffList").transform.childCount);
        Play("click 0");
        Assert.Equal("MapLevel1", Front());
        Assert.Null(Find("ProvideSuperBuff/Panel"));

        // The boss at monster level 1 has 900 hit points; its win pays 50 and 140 and offers one
        // level 2 perk.
        BossAfterAFight();
        Assert.Equal(1, MonsterHandler.currentMonster.monsterLevel);
        Assert.Equal(900, MonsterHandler.currMonsterHp);
        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1");
        Assert.Equal("经验值 + 50\n微光残片 + 140", Text("ResultText"));
        Play("click WinButton");
        Assert.Equal("选择1个随机<color=#D030FF>2级词条</color>", Text("TitleText"));
        Assert.Matches("Lv. (2|---)$", Text("SuperBuffList/0/NameAndLevel"));

        // In a new run with no normal battle rooms left, the weapon fight's win must give the
        // purple-marked title and a level 2 or levelless perk.
        EnterCave();
        foreach (Room room in BattleHandler.BH_Lv1Rooms.Where(r => r.GetRoomType() == "NormalBattle"))
        {
            room.SetRoomType("AdvancedBattle");
        }
        EnterRoom("Special");
        SeedFor(() => UnityEngine.Random.Range(1, 4) == 3);
        Play("click Fog", "click WeaponOptions/Option1", "frames 1");
        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1", "click WinButton");
        Assert.Equal("获得了武器中残余的<color=#D030FF>许多</color>力量", Text("TitleText"));
        Assert.Matches("Lv. (2|---)$", Text("SuperBuffList/0/NameAndLevel"));
    }

    [Fact]
    public void EveryMonsterHasItsStatsAtEveryLevelARunReaches()
    {
        // The boss fight is entered first, so the current monster is the boss, which joins eight
        // monster types built at levels 1 to 6.
        BossAfterAFight();
        var monsters = Enumerable.Range(1, 6).SelectMany(level => new Monster[]
        {
            new Spyer("Normal", "窥视者", level, 1), new StrangeBird("Normal", "洞中怪鸟", level, 1), new Mushroom("Normal", "腐蕈", level, 1),
            new WhisperFog("Normal", "呢喃迷雾", level, 1), new LostChapter("Normal", "散落的章节", level, 1),
            new NorthWellShield("Advanced", "诺斯维尔盾卫", level, 1), new AmberShadowServer("Advanced", "安布尔侍影者", level, 1),
            new ShadowStoneEngraver("Advanced", "影石镌刻师", level, 1)
        }).Append(MonsterHandler.currentMonster);
        foreach (Monster m in monsters)
        {
            // Each of these twelve stats must be positive at every level.
            Assert.All(new[] { m.maxShadowValue, m.shaValRestore, m.initShadowValue, m.atk, m.hp, m.pDef, m.mDef, m.atkWill1, m.atkWill2, m.atkWill3, m.shaValReq2, m.shaValReq3 }, v => Assert.True(v > 0));
        }
        // Level 6 data sets the next-level requirement to 99999.
        PlayerInfoHandler.ReadLevelData(6);
        Assert.Equal(99999, PlayerInfoHandler.nextLevelExp);
    }

    [Fact]
    public void NormalMonstersTakeTheirTurns()
    {
        Battle("Spyer");
        // An attack chance of −1 keeps the monster from attacking; the Spyer's other action raises
        // shadow to 90 and adds a 0.1 damage buff.
        MonsterHandler.currAtkProb = -1;
        Spyer.AiBehaviour();
        Assert.Equal(90, MonsterHandler.currShadowValue);
        Assert.Equal(0.1f, MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.dmg));

        Battle("StrangeBird");
        // With both draws at 1, the bird's attack moves 3 attack from the player to itself (27 and
        // 19) and deals 30.
        SeedFor(() => UnityEngine.Random.Range(1, 5) == 1 && UnityEngine.Random.Range(1, 4) == 1);
        StrangeBird.AiBehaviour();
        Assert.Equal((27, 16f + 3), (PlayerInfoHandler.atk, MonsterHandler.currentMonster.atk));
        Assert.Equal(300 - 30, PlayerInfoHandler.currPlayerHp);
        // A non-attacking turn in the next round starts the black feather status and shows its
        // icon.
        NextRoundStarts();
        MonsterHandler.currAtkProb = -1;
        StrangeBird.AiBehaviour();
        Assert.True(StrangeBird.isInBlackFeather);
        Assert.NotNull(Find("MonsterBKandSB/黑羽"));

        Battle("Mushroom");
        MonsterHandler.currAtkProb = -1;
        // The first draw is made and ignored; a second draw at or below 0.75, then 8 from the
        // range 5 to 10, gives 8 spores.
        SeedFor(() => { UnityEngine.Random.Range(0f, 1f); return UnityEngine.Random.Range(0f, 1f) <= 0.75f && UnityEngine.Random.Range(5, 11) == 8; });
        Mushroom.AiBehaviour();
        Assert.Equal(8, Mushroom.fbNum);
        Assert.Equal("8", Text("PlayerStatus/腐败孢子计数/PSNum"));
        PlayerInfoHandler.currPlayerHp = 200;
        Play("enter Lamp", "anim Lamp TakeLamp", "trigger enter Lamp Player");
        // A heal with its draw at or below 0.8 removes one spore; the same press at full health
        // removes none.
        SeedFor(() => UnityEngine.Random.Range(0f, 1f) <= 0.8f);
        Play("press 0");
        Assert.Equal(7, Mushroom.fbNum);
        PlayerInfoHandler.currPlayerHp = PlayerInfoHandler.GetPlayerHp();
        SeedFor(() => UnityEngine.Random.Range(0f, 1f) <= 0.8f);
        Play("press 0");
        Assert.Equal(7, Mushroom.fbNum);
        // At 70 hit points the mushroom heals 25 and clears every spore.
        MonsterHandler.currMonsterHp = 70;
        Mushroom.AiBehaviour();
        Assert.Equal(70 + 25, MonsterHandler.currMonsterHp);
        Assert.Equal(0, Mushroom.fbNum);

        Battle("WhisperFog");
        MonsterHandler.currAtkProb = 1;
        // At light 30 the fog's attack deals 26.
        PlayerInfoHandler.currLightValue = 30;
        WhisperFog.AiBehaviour();
        Assert.Equal(300 - 26, PlayerInfoHandler.currPlayerHp);

        Battle("LostChapter");
        // Five round starts reach round 6, and the chapter's charge then lasts to round 9.
        NextRoundStarts(5);
        MonsterHandler.currAtkProb = 1;
        SeedFor(() => { UnityEngine.Random.Range(1, 4); UnityEngine.Random.Range(0f, 1f); return UnityEngine.Random.Range(0f, 1f) <= 0.75f; });
        LostChapter.AiBehaviour();
        Assert.True(LostChapter.isInCharge);
        Assert.Equal(9, LostChapter.chargeEndRound);
        // Its breakdown check ends the charge, damages the chapter and drops its described buff.
        LostChapter.BreakDownJudge();
        Assert.False(LostChapter.isInCharge);
        Assert.True(MonsterHandler.currMonsterHp < 120);
        Assert.False(MonsterHandler.monsterBM.HasTargetDesBuff("LostChapter"));
    }

    [Fact]
    public void AdvancedMonstersTakeTheirTurns()
    {
        Battle("NorthWellShield");
        // The guard's turn raises a 52 shield and a 0.25 damage buff, and the shield's duration
        // shows as ∞.
        NorthWellShield.AiBehaviour();
        Assert.True(NorthWellShield.hasShield);
        Assert.Equal(52, MonsterHandler.monsterSM.GetShieldSum());
        Assert.Equal(0.25f, MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.dmg));
        Assert.Equal("∞", Text("MonsterBKandSB/晦暗护盾生效中/MSNum"));

        Battle("AmberShadowServer");
        // Without attacking, the server cages the player. The next light gain then puts 20 into
        // the cage, leaving light at 80.
        MonsterHandler.currAtkProb = -1;
        AmberShadowServer.AiBehaviour();
        Assert.True(AmberShadowServer.isPlayerInLightCage);
        NextRound.AddLightValue();
        Assert.Equal((20f, 80f), (AmberShadowServer.cagedLight, PlayerInfoHandler.currLightValue));
        // The next turn starts the dirty rise: caged light 20 → 14, attack +6 and defence +18.
        AmberShadowServer.AiBehaviour();
        Assert.True(AmberShadowServer.isInDirtyRise);
        Assert.Equal((14f, 24f + 6, 25f + 18), (AmberShadowServer.cagedLight, MonsterHandler.currentMonster.atk, MonsterHandler.currentMonster.pDef));

        Battle("ShadowStoneEngraver");
        MonsterHandler.currAtkProb = 1;
        // The engraver's attack turn takes shadow to 1600 − 481 = 1119, shown as 48.10%, and deals
        // 234 damage to the player.
        SeedFor(() => { UnityEngine.Random.Range(0f, 1f); return UnityEngine.Random.Range(0f, 1f) <= 0.7f; });
        ShadowStoneEngraver.AiBehaviour();
        Assert.Equal(1600 - 481, MonsterHandler.currShadowValue);
        Assert.Equal("48.10%", Text("MonsterBKandSB/影之技能石-充能进度/MSNum"));
        Assert.Equal(300 - 234, PlayerInfoHandler.currPlayerHp);
        MonsterHandler.currAtkProb = -1;
        // A non-attacking turn enters the engrave status: shadow −840 and hit points 240 → 192.
        SeedFor(() => { UnityEngine.Random.Range(0f, 1f); return UnityEngine.Random.Range(0f, 1f) <= 0.7f; });
        ShadowStoneEngraver.AiBehaviour();
        Assert.True(ShadowStoneEngraver.isInEngraveStatus);
        Assert.Equal((1119f - 840, 240f - 48), (MonsterHandler.currShadowValue, MonsterHandler.currMonsterHp));
        // Light 50 is level 2, with cut speed 30, so the lamp takes 30 shadow; in the engrave
        // status it also takes 150 hit points.
        PlayerInfoHandler.currLightValue = 50;
        Play("enter Lamp", "anim Lamp TakeLamp", "trigger enter Lamp Monster", "press 0");
        Assert.Equal((279f - 30, 192f - 150), (MonsterHandler.currShadowValue, MonsterHandler.currMonsterHp));
    }

    [Fact]
    public void TheBossChargesItsSpellAndReleasesIt()
    {
        BossAfterAFight();
        MonsterHandler.currAtkProb = 1;
        // Attack chance 1 and a second draw at or below 0.4 make the book start charging, shown as
        // 2 rounds left.
        SeedFor(() => { UnityEngine.Random.Range(0f, 1f); return UnityEngine.Random.Range(0f, 1f) <= 0.4f; });
        OOCMagicBook.AiBehaviour();
        Assert.True(OOCMagicBook.isInCharge);
        Assert.Equal("2", Text("MonsterBKandSB/诸法精通-蓄能状态持续回合数/MSNum"));
        // Three round starts later, its turn releases the spell and ends the charge.
        NextRoundStarts(3);
        OOCMagicBook.AiBehaviour();
        Assert.False(OOCMagicBook.isInCharge);
        Assert.Contains("失控的魔典蓄能成功了", Text("Console"));
    }
}
