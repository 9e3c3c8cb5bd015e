// One test a job of ../shared/jobs.md, played through host/'s scenes, clicks, keys and frames.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>
/// Plays each job end to end, from the title screen through the hub, the cave map, the rooms and
/// the battles. Each test feeds scripted steps such as clicks, key, axis and scroll input, trigger
/// contacts and frame counts, then asserts on scene objects, UI text and the handlers' static
/// state. Tests start from a fresh title screen, from inside the cave or from a set battle. Many
/// then set handler fields directly, such as gold, hit points or attack chance, so the next step
/// lands in a known case. Random outcomes are pinned before a step by a predicate naming the draws
/// that step must see.
/// </summary>
public class JobTests
{
    [Fact]
    public void TitleScreenChoosesStyleAnimatesAndLoadsTheHub()
    {
        Fresh();
        // Clicking both toggles leaves only the second one on, so the two styles act as an
        // exclusive pair; the confirm at the end must then have stored "mag".
        Play("click PhyToggle", "click MagToggle");
        Assert.False(Find("PhyToggle").GetComponent<Toggle>().isOn);
        Assert.True(Find("MagToggle").GetComponent<Toggle>().isOn);
        // The clip state is read once, before starting, so that the same object can be checked for
        // direction and time after each button.
        AnimationState clip = Find("StartMenu").GetComponent<Animation>()["GameStart"];
        Play("click StartButton", "frames 4");
        Assert.True(clip.enabled);
        Assert.Equal(1, clip.speed);
        // After four frames, forward play has only just begun, hence the small window above zero.
        Assert.InRange(clip.time, 0.01f, 0.2f);
        Play("click BackButton");
        // Going back flips the speed to −1 and puts the time in the 0.9 to 0.99 window, rather
        // than leaving it where forward play had reached.
        Assert.Equal(-1, clip.speed);
        Assert.InRange(clip.time, 0.9f, 0.99f);
        Play("click ExitButton");
        // Exit only raises the engine's quit request; the confirm click that follows still reaches
        // the menu.
        Assert.True(Engine.QuitRequested);
        Play("click ConfirmButton");
        Assert.Equal("mag", PlayerInfoHandler.playerStyle);
        // Confirming replaces the start menu with the hub: the starter object appears and
        // StartMenu no longer exists.
        Assert.NotNull(Find("GameStarter"));
        Assert.Null(Find("StartMenu"));
    }

    [Fact]
    public void OnePersistentGameHandlerWithTheDefaultData()
    {
        EnterCave();
        // Giving up returns to the hub after two frames, so the hub has now been entered twice in
        // this run.
        Play("click GiveUp", "click ConfirmPanel/ConfirmButton", "frames 2");
        Assert.NotNull(Find("GameStarter"));
        // Assert.Single with a predicate fails on zero matches and on two or more, so this catches
        // both a lost handler and a duplicated one after the second entry.
        GameObject handler = Assert.Single(Engine.Roots, root => root.name == "GameHandler");
        Assert.NotNull(handler.transform.Find("PlayerInfoHandler").GetComponent<PlayerInfoHandler>());
        Assert.NotNull(handler.transform.Find("MonsterHandler").GetComponent<MonsterHandler>());
        // Later tests build on these defaults, for example the light level 3 threshold of 0.7 and
        // the cut speed of 40 at that level.
        Assert.Equal(100, PlayerInfoHandler.defMaxLightValue);
        Assert.Equal(0.7f, PlayerInfoHandler.reqLV3);
        Assert.Equal(40, PlayerInfoHandler.defShadowCutSpeed3);
        Assert.Equal(20, PlayerInfoHandler.skill1ChargeLv1Req);
        Assert.Equal(3, PlayerInfoHandler.defSkill3CD);
    }

    [Fact]
    public void HubMovesTheHeroZoomsAndTurnsTheView()
    {
        Fresh();
        // Two horizontal axis steps after confirming; each one must move the blank player object.
        Play("click ConfirmButton", "axis 1 0", "axis 1 0");
        Transform blank = Find("BlankPlayerObject").transform;
        // The expected x is 2 × 0.5 × 0.02 = 0.02, compared to four decimal places.
        Assert.Equal(2 * 0.5f * 0.02f, blank.position.x, 4);
        // The visible hero copies the blank object's x exactly, with no lag behind it.
        Assert.Equal(blank.position.x, Find("Player").transform.position.x);
        Animator animator = Find("Player").GetComponent<Animator>();
        Assert.True(animator.GetBool("isMoving"));
        Play("frames 1");
        // One frame without input clears isMoving and inputX, but lastInputX keeps 1, the last
        // direction pressed.
        Assert.False(animator.GetBool("isMoving"));
        Assert.Equal(0, animator.GetFloat("inputX"));
        Assert.Equal(1, animator.GetFloat("lastInputX"));

        Camera camera = Camera.main;
        Assert.Equal(40, camera.fieldOfView);
        // A 0.1 scroll moves the target field of view from 40 to 45. The 300 frames let the view
        // approach it, and the 44.9 to 45 window allows an approach from below but no overshoot.
        Play("scroll 0.1", "frames 300");
        Assert.InRange(camera.fieldOfView, 44.9f, 45f);
        // Scrolls of 100 and −100 show that the target stays between 30 and 55, however far the
        // wheel goes.
        Play("scroll 100", "frames 300");
        Assert.InRange(camera.fieldOfView, 54.9f, 55f);
        Play("scroll -100", "frames 300");
        Assert.InRange(camera.fieldOfView, 30f, 30.1f);

        Play("key Q", "frames 12");
        Quaternion turn = camera.transform.rotation;
        // For a turn about z, a quaternion has z = sin(θ/2) and w = cos(θ/2), so 2·atan2(z, w)
        // converted to degrees recovers θ; Q must give −45°.
        Assert.Equal(-45, 2 * Math.Atan2(turn.z, turn.w) * 180 / Math.PI, 2);
        Quaternion tree = Find("Scenery/Tree").transform.rotation;
        // The tree must carry the same rotation as the camera, component by component, to five
        // places.
        Assert.Equal(turn.z, tree.z, 5);
        Assert.Equal(turn.w, tree.w, 5);
    }

    [Fact]
    public void CaveEntryPromptDialogAndConfirm()
    {
        Fresh();
        // Entering the cave trigger shows the prompt and leaving hides it; the prompt is an Image
        // whose enabled flag is toggled, and the object itself is kept.
        Play("click ConfirmButton", "trigger enter Player cave");
        Image prompt = Find("PlayerInteraction").GetComponent<Image>();
        Assert.True(prompt.enabled);
        Play("trigger exit Player cave");
        Assert.False(prompt.enabled);
        // Pressing F inside the trigger opens the dialog and freezes movement until the dialog
        // closes.
        Play("trigger enter Player cave", "key F");
        Assert.Equal("洞内的黑暗宛如实质，确定要进入吗？", Text("DialogText"));
        Movement2D movement = Find("BlankPlayerObject").GetComponent<Movement2D>();
        Assert.False(movement.enabled);
        // Cancel must destroy the dialog box outright and give movement back.
        Play("click CancelButton");
        Assert.Null(Find("DialogBox"));
        Assert.True(movement.enabled);
        // F then confirm loads the first map level with full light (100) and a battle handler in
        // the scene.
        Play("key F", "click ConfirmButton", "frames 1");
        Assert.NotNull(Find("MapLevel1"));
        Assert.Equal(100, PlayerInfoHandler.currLightValue);
        Assert.NotNull(Find("BattleHandler").GetComponent<BattleHandler>());
    }

    [Fact]
    public void MapGenerationTypesLinksAndPlacesThePlayer()
    {
        EnterCave(7);
        GameObject[] rooms = GameObject.FindGameObjectsWithTag("Room");
        // 26 rooms are three rows of eight, plus Start and Boss, which matches the chains walked
        // below.
        Assert.Equal(26, rooms.Length);
        // Indexing the dictionary throws for a missing key, so each of the five types below must
        // occur at least once; the ranges bound how many of each the generator may place.
        var count = BattleHandler.BH_Lv1Rooms.GroupBy(r => r.GetRoomType()).ToDictionary(g => g.Key, g => g.Count());
        Assert.InRange(count["Spring"], 1, 3);
        Assert.InRange(count["Special"], 2, 5);
        Assert.InRange(count["NormalBattle"], 10, 15);
        Assert.InRange(count["AdvancedBattle"], 4, 7);
        Assert.Equal(1, count["Start"]);
        foreach (GameObject room in rooms)
        {
            // Each room's sprite is named after its room type, so the map shows the type each room
            // was given.
            Assert.Equal(BattleHandler.GetLv1Room(room.name).GetRoomType(), room.GetComponent<Image>().sprite.name);
        }
        // Every row must form a forward chain Start → RoomN_1 … RoomN_8 → Boss: nine links per
        // row, 27 in all.
        for (int row = 1; row <= 3; row++)
        {
            Room from = BattleHandler.GetLv1Room("Start");
            foreach (string next in Enumerable.Range(1, 8).Select(col => $"Room{row}_{col}").Append("Boss"))
            {
                Assert.Contains(from.GetLinkingRoom().Cast<Room>(), r => r.GetRoomName() == next);
                from = BattleHandler.GetLv1Room(next);
            }
        }
        int forward = BattleHandler.BH_Lv1Rooms.Sum(r => r.GetLinkingRoom().Count);
        int back = BattleHandler.BH_Lv1Rooms.Sum(r => r.GetLinkingBackRoom().Count);
        // Forward links beyond those 27 are cross links, 3 or 4 of them; back links number 1 or 2.
        Assert.InRange(forward - 27, 3, 4);
        Assert.InRange(back, 1, 2);
        Transform panel = Find("RoomPanel").transform;
        var lines = Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<Image>().sprite.name).ToList();
        // The panel draws one line sprite per link, so its count of each sprite must equal the
        // matching link count above.
        Assert.Equal(27, lines.Count(s => s == "ForwardLine"));
        Assert.Equal(forward - 27, lines.Count(s => s == "CrossLine"));
        Assert.Equal(back, lines.Count(s => s == "BackLine"));

        // Give up and generate a second map in the same run.
        Play("click GiveUp", "click ConfirmPanel/ConfirmButton", "frames 2", "trigger enter Player cave", "key F", "click ConfirmButton", "frames 2");
        panel = Find("RoomPanel").transform;
        // On the rebuilt panel, every child before the last 26 must be a generated line.
        Assert.All(Enumerable.Range(0, panel.childCount - 26), i => Assert.StartsWith("ScriptGeneratedLine", panel.GetChild(i).name));

        Assert.Equal("Start", BattleHandler.playerCurrentRoom.GetRoomName());
        // The player icon sits 30 units above the Start room on the panel.
        Assert.Equal(Find("Start").transform.localPosition.y + 30, Find("PlayerIcon").transform.localPosition.y);
        Assert.Equal(300, PlayerInfoHandler.currPlayerHp);
        // Full health, 300 hit points, shows as 100.0% in the corner box.
        Assert.Equal("100.0%", Text("CornerInfoBox/Health/text"));
    }

    [Fact]
    public void RoomNavigationMessagesScreensAndGiveUp()
    {
        EnterCave();
        // Clicking the current room only shows its message; Room1_3 cannot be reached from Start
        // and is refused.
        Play("click Start");
        Assert.StartsWith("这是你的启程之地", Text("MessagePanel/Text"));
        Play("click MessagePanel/Button", "click Room1_3");
        Assert.Equal("该处地点暂时无法前往", Text("MessagePanel/Text"));
        Play("click MessagePanel/Button");
        // The icon's x must match Room1_1's, so the spring room entered here is Room1_1.
        EnterRoom("Spring");
        Assert.Equal("SpringRoom", Front());
        Assert.Equal(Find("Room1_1").transform.localPosition.x, Find("PlayerIcon").transform.localPosition.x);
        // Viewing the map from inside a room shows it without the give-up button.
        Play("click SeeMapButton");
        Assert.Equal("MapLevel1", Front());
        Assert.Null(Find("MapPanel/GiveUp"));
        // Clicking the room just finished reports it as completed instead of entering it again.
        Play("click Room1_1");
        Assert.Equal("该处地点已完成", Text("MessagePanel/Text"));
        Play("click MessagePanel/Button", "click BackToRoomButton");
        Assert.Equal("SpringRoom", Front());

        // Picks any room with a back link and turns that link's first target into an unfinished
        // special room, so the click below has a known result.
        Room from = BattleHandler.BH_Lv1Rooms.First(r => r.GetLinkingBackRoom().Count != 0);
        Room to = (Room)from.GetLinkingBackRoom()[0];
        to.SetRoomType("Special");
        to.SetHasCompleted(false);
        Play("click SeeMapButton");
        // The current room is set after the map opens, right before the click that reads it, so
        // that the player stands on the link's source.
        BattleHandler.playerCurrentRoom = from;
        Play("click " + to.GetRoomName());
        Assert.Equal("SpecialRoom", Front());
        // Moving along a back link works like moving along a forward one: the special room opens
        // and becomes the current room.
        Assert.Same(to, BattleHandler.playerCurrentRoom);

        // Gold is set to 50 so that the reset to 0 on giving up can be seen.
        PlayerInfoHandler.inGameGold = 50;
        Play("click BackToRoomButton", "click GiveUp");
        Assert.Equal("确定要退出吗？已生成的关卡与当前进度将全部丢失。", Text("ConfirmPanel/Text"));
        Play("click ConfirmPanel/ConfirmButton", "frames 1");
        Assert.NotNull(Find("GameStarter"));
        Assert.Equal(0, PlayerInfoHandler.inGameGold);
    }

    [Fact]
    public void SpringRoomOptionsPricesAndRefresh()
    {
        EnterCave();
        EnterRoom("Spring");
        Transform script = Find("SpringRoom/UIPanel/ScriptText").transform;
        // The first two children of the script text hold the room's title lines.
        Assert.Equal(new[] { "圣泉遗迹", "光明栖身之所" }, Enumerable.Range(0, 2).Select(i => script.GetChild(i).GetComponent<TextMeshProUGUI>().text));
        Play("click SpringRoom/FunctionPanel/Option1");
        // With the gold the run starts with, Option1 is refused with the not-enough-shards
        // message.
        Assert.Equal("似乎未持有足够的微光残片，圣泉遗迹没有产生任何回应...", Text("MessagePanel/Text"));

        // Trace: 400 − 325 = 75 gold for Option1, which raises hit points from 100 to 190 (+90);
        // the option is then removed.
        PlayerInfoHandler.inGameGold = 400;
        PlayerInfoHandler.currPlayerHp = 100;
        Play("click MessagePanel/Button", "click SpringRoom/FunctionPanel/Option1");
        Assert.Equal(190, PlayerInfoHandler.currPlayerHp);
        Assert.Equal(325, PlayerInfoHandler.inGameGold);
        Assert.Null(Find("SpringRoom/FunctionPanel/Option1"));
        // Hovering shows the description with the first Option3 price (30 gold for 10 experience);
        // leaving removes it.
        Play("click MessagePanel/Button", "enter SpringRoom/FunctionPanel/Option3");
        Assert.Equal("消耗30微光残片，获得10经验值，并解锁下一级选项", Text("FunctionPanel/Description/Text"));
        Play("leave SpringRoom/FunctionPanel/Option3");
        Assert.Null(Find("FunctionPanel/Description"));
        // Three buys at 30, 60 and 90 gold: 325 − 180 = 145. Experience 10 + 20 + 30 = 60 passes
        // the level 1 threshold of 40 and leaves level 2 with 20. Option3 is gone after the third
        // buy.
        Play("click SpringRoom/FunctionPanel/Option3", "click SpringRoom/FunctionPanel/Option3", "click SpringRoom/FunctionPanel/Option3");
        Assert.Equal(2, PlayerInfoHandler.playerStageLevel);
        Assert.Equal(20, PlayerInfoHandler.playerCurrentExp);
        Assert.Equal(145, PlayerInfoHandler.inGameGold);
        Assert.Null(Find("SpringRoom/FunctionPanel/Option3"));
        Play("click MessagePanel/Button", "click SpringRoom/FunctionPanel/Option2");
        // Option2 offers five perks; picking index 0 adds exactly one perk and stays in the spring
        // room.
        Assert.Equal(5, Find("SuperBuffList").transform.childCount);
        Play("click 0");
        Assert.Single(PlayerInfoHandler.playerSBM.GetSuperBuffList());
        Assert.Equal("SpringRoom", Front());

        // Leaving by the give-up button returns to the map. A second spring room must start fresh,
        // with both options back and the Option3 counter at 0.
        Play("click MessagePanel/Button", "click SpringRoom/FunctionPanel/GiveUpButton", "click ConfirmPanel/ConfirmButton");
        Assert.Equal("MapLevel1", Front());
        BattleHandler.GetLv1Room("Room1_2").SetRoomType("Spring");
        Play("click Room1_2");
        Assert.NotNull(Find("SpringRoom/FunctionPanel/Option1"));
        Assert.NotNull(Find("SpringRoom/FunctionPanel/Option3"));
        Assert.Equal(0, SpringRoomFunction.option3ClickNum);
    }

    [Fact]
    public void SpecialRoomWeaponBattleWithBonusesAndReward()
    {
        EnterCave();
        // Restricting both monster pools makes the weapon battle's opponent known, whichever
        // battle type is drawn.
        BattleHandler.normalMonsters = new[] { "Spyer" };
        BattleHandler.advancedMonsters = new[] { "NorthWellShield" };
        EnterRoom("Special");
        Assert.StartsWith("此处能见度很低", Find("SpecialRoom/UIPanel/ScriptText").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        // Seeds the two draws the fog click makes to 3 and then 2.
        SeedFor(() => UnityEngine.Random.Range(1, 4) == 3 && UnityEngine.Random.Range(1, 4) == 2);
        Play("click Fog");
        Assert.False(Find("Fog").GetComponent<Button>().interactable);
        // The option's +50% crit rate and +100% crit damage must arrive as buff sums of 0.5 and 1
        // once the battle starts.
        Assert.EndsWith("（暴击率提升50%，暴击伤害提升100%）", Text("WeaponOptions/Option1/Option1Text"));
        Play("click WeaponOptions/Option1", "frames 1");
        Assert.Equal("BattleRoom", Front());
        Assert.Equal(0.5f, PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.cRate));
        Assert.Equal(1f, PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.cDmg));

        // One hit point left, so a single Skill1 wins the battle.
        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1");
        // The bonus follows the battle type drawn. Against base rewards asserted elsewhere (12 and
        // 35 for a normal fight, 22 and 65 for an advanced one), these are the base raised by 10%
        // or 20% and rounded up: 12 × 1.1 = 13.2 → 14, 35 × 1.1 = 38.5 → 39, 22 × 1.2 = 26.4 → 27.
        string expected = SpecialRoomFunction.selectedBattleRoomType == "NormalBattle"
            ? "经验值 + 14（+10%!）\n微光残片 + 39（+10%!）"
            : "经验值 + 27（+20%!）\n微光残片 + 78（+20%!）";
        Assert.Equal(expected, Text("ResultText"));
        Play("click WinButton");
        // A weapon win offers one perk, and choosing it returns to the special room, not to the
        // map.
        Assert.Equal(1, Find("SuperBuffList").transform.childCount);
        Play("click 0");
        Assert.Equal("SpecialRoom", Front());
        Assert.StartsWith("特殊战斗胜利", Text("MessagePanel/Text"));
        Play("click MessagePanel/Button");
        Assert.Equal("MapLevel1", Front());
        // Closing the victory message returns to the map and clears the special battle flag.
        Assert.False(SpecialRoomFunction.isInSpecialBattle);
    }

    [Fact]
    public void BattleSetupAtThePlayersLevelAndBattleStartHeal()
    {
        // The data is read under de-DE, whose decimal separator is a comma; 0.7 still reading as
        // 0.7 shows the parsing ignores the current culture. The culture is restored before the
        // text asserts, which expect dot-formatted numbers.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        EnterCave();
        PlayerInfoHandler.playerStageLevel = 2;
        BattleHandler.normalMonsters = new[] { "Spyer" };
        EnterRoom("NormalBattle");
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(0.7f, PlayerInfoHandler.reqLV3);
        // At player level 2 the Spyer has 21 attack and 138 hit points. The ×1.2 attack and the
        // 0.7 attack chance are the shadow level 3 values, which its starting shadow of 80 gives.
        Monster spyer = Assert.IsType<Spyer>(MonsterHandler.currentMonster);
        Assert.Equal(21, spyer.atk);
        Assert.Equal(138, MonsterHandler.currMonsterHp);
        Assert.Equal(80, MonsterHandler.currShadowValue);
        Assert.Equal(21 * 1.2f, MonsterHandler.currMonsterAtk, 3);
        Assert.Equal(0.7f, MonsterHandler.currAtkProb);
        Assert.Equal("窥视者", Text("MonsterNameText"));
        Assert.Equal("Hero", Text("PlayerNameText"));
        Assert.Equal("1", Text("RoundText"));
        Assert.StartsWith("【战斗开始】", Text("Console"));
        Assert.Equal(100, Find("LightBar").GetComponent<Slider>().value);
        // Level 2 player stats are 340 hit points and 36 attack, 40 and 6 above the level 1 values
        // of 300 and 30.
        Assert.Equal(340, PlayerInfoHandler.GetPlayerHp());
        Assert.Equal(36, PlayerInfoHandler.atk);

        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1", "click WinButton", "click 0");
        // After the win, a level 1 BattleStartHeal perk must heal 21 when the next battle starts,
        // and that battle begins with Skill1 off cooldown.
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(SuperBuff.SuperBuffType.BattleStartHeal, "1"));
        PlayerInfoHandler.currPlayerHp = 100;
        BattleHandler.GetLv1Room("Room1_2").SetRoomType("NormalBattle");
        Play("click Room1_2");
        Assert.Equal(100 + 21, PlayerInfoHandler.currPlayerHp);
        Assert.Equal(0, PlayerInfoHandler.currentSkill1CD);
        Assert.Equal("CD: 0", Text("Skill1CD"));
    }

    [Fact]
    public void PhysicalSkillsGlowFreeUseAndStanceShield()
    {
        Battle("Spyer");
        // Crit rate 0 keeps every hit at its plain 29 damage.
        PlayerInfoHandler.cRate = 0;
        Play("click Skill3");
        Assert.Equal("1", Text("PlayerStatus/辉光/MSNum"));
        // With the glow from Skill3 (count 1), the first Skill1 leaves the cooldown at 0. The
        // second Skill1 sets it to 1 and disables the button.
        Play("click Skill1");
        Assert.Equal(120 - 29, MonsterHandler.currMonsterHp);
        Assert.Equal(80 - 5, MonsterHandler.currShadowValue);
        Assert.Equal(0, PlayerInfoHandler.currentSkill1CD);
        Play("click Skill1", "frames 3");
        Assert.Equal(120 - 29 - 29, MonsterHandler.currMonsterHp);
        Assert.Equal(1, PlayerInfoHandler.currentSkill1CD);
        Assert.False(Find("Skill1").GetComponent<Button>().interactable);
        Assert.EndsWith("使用了坚定斩击，造成了 29 伤害", Text("Console"));

        // Skill2 gives a 15-point shield and the stance status, and puts Skill2 on its full
        // cooldown of 2.
        Play("click Skill2");
        Assert.Equal(15, PlayerInfoHandler.playerSM.GetShieldSum());
        Assert.NotNull(Find("PlayerStatus/架势"));
        Assert.Equal(2, PlayerInfoHandler.defSkill2CD);
        Assert.Equal(2, PlayerInfoHandler.currentSkill2CD);
    }

    [Fact]
    public void LampChargesHealsCutsAndGoesBack()
    {
        Battle("Spyer");
        // Hovering sets the lamp animator's isMouseOver; the lamp is then taken and held over
        // Skill1.
        Play("enter Lamp");
        Assert.True(Find("Lamp").GetComponent<Animator>().GetBool("isMouseOver"));
        Play("anim Lamp TakeLamp", "mouse 800 450", "trigger enter Lamp Skill1", "press 0");
        // One press spends 20 light for exactly one charge level, with no charge left over.
        Assert.Equal(1, PlayerInfoHandler.currentSkill1ChargeLv);
        Assert.Equal(0, PlayerInfoHandler.currentSkill1ChargeVal);
        Assert.Equal(80, PlayerInfoHandler.currLightValue);

        // At 290 of 300 hit points only 10 is healed. The unused heal comes back as 15.83 light,
        // on top of the 20 cost.
        PlayerInfoHandler.currPlayerHp = 290;
        Play("trigger exit Lamp Skill1", "trigger enter Lamp Player", "press 0");
        Assert.Equal(300, PlayerInfoHandler.currPlayerHp);
        Assert.Equal(80 + 15.83f - 20, PlayerInfoHandler.currLightValue, 3);
        Assert.Contains("治疗溢出，已返还", Text("Console"));
        PlayerInfoHandler.currLightValue = 100;
        PlayerInfoHandler.currPlayerHp = 290;
        // The same overflow from full light: 95.83 requires both the 20 cost and the whole refund
        // to apply.
        Play("press 0");
        Assert.Equal(100 - 20 + 15.83f, PlayerInfoHandler.currLightValue, 3);

        // Light is still at level 3, whose cut speed is 40, so the monster's shadow falls from 80
        // to 40.
        Play("trigger exit Lamp Player", "trigger enter Lamp Monster", "press 0");
        Assert.Equal(80 - 40, MonsterHandler.currShadowValue);

        // With 10 light, less than the 20 a use costs, the press is refused with the low-light
        // message.
        PlayerInfoHandler.currLightValue = 10;
        Play("press 0");
        Assert.EndsWith("<color=yellow>光能不足！</color>", Text("Console"));
        // The lamp's local x follows the mouse: 0 at the first position, 200 after moving it, and
        // 0 again after press 1.
        Assert.Equal(0, Find("Lamp").transform.localPosition.x);
        Play("mouse 1200 450", "frames 1");
        Assert.Equal(200, Find("Lamp").transform.localPosition.x);
        Play("press 1");
        Assert.Equal(0, Find("Lamp").transform.localPosition.x);
    }

    [Fact]
    public void NextRoundMonsterActsThenTheRoundStarts()
    {
        Battle("Spyer");
        // Attack chance 1 makes the monster attack on its turn; light is set to 50 so that the
        // next round's gain can be seen.
        MonsterHandler.currAtkProb = 1;
        PlayerInfoHandler.currLightValue = 50;
        // Two frames after ending the round, the monster has acted but round 2 has not begun.
        // NextRound is locked, and a Skill2 clicked now gives no shield.
        Play("click Skill1", "click NextRound", "frames 2");
        Assert.Contains("窥视者使用了攻击", Text("Console"));
        Assert.Equal("1", Text("RoundText"));
        Assert.False(Find("NextRound").GetComponent<Button>().interactable);
        Play("click Skill2");
        Assert.Equal(0, PlayerInfoHandler.playerSM.GetShieldSum());
        // Another 47 frames finish the turn. Round 2 starts with light 50 + 12 = 62 and shadow at
        // 88, Skill1's cooldown back at 0 and NextRound live again.
        Play("frames 47");
        Assert.True(PlayerInfoHandler.currPlayerHp < 300);
        Assert.Equal("2", Text("RoundText"));
        Assert.Equal(62, PlayerInfoHandler.currLightValue);
        Assert.Equal(88, MonsterHandler.currShadowValue);
        Assert.Equal(0, PlayerInfoHandler.currentSkill1CD);
        Assert.True(PlayerInfoHandler.isNowPlayerRound);
        Assert.True(Find("NextRound").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ShadowLevelDropSetsStatsAndBreaksDown()
    {
        Battle("Spyer");
        // Cutting the shadow from 80 to 40 (40%) drops it to level 2. That sets the level 2 stats,
        // 18 × 1.1 attack and 0.5 attack chance, and starts a breakdown.
        Play("enter Lamp", "anim Lamp TakeLamp", "trigger enter Lamp Monster", "press 0", "frames 1");
        Assert.Equal(2, MonsterHandler.currShadowLevel);
        Assert.Equal("暗影等级2", Text("ShadowText"));
        Assert.Equal("(40.00%)", Text("ShadowPercent"));
        Assert.Equal(18 * 1.1f, MonsterHandler.currMonsterAtk, 3);
        Assert.Equal(0.5f, MonsterHandler.currAtkProb);
        Assert.True(MonsterHandler.isInBreakDown);
        Assert.Equal(4, MonsterHandler.nextBreakDownRound);
        Assert.Equal(2f, MonsterHandler.GetMonsterTakeDMGDownRate());
        Assert.Contains("怪物进入Breakdown状态", Text("Console"));
        // During the next round the breakdown costs the monster its action and then ends, with the
        // shadow still at 40.
        Play("click NextRound", "frames 50");
        Assert.Contains("Breakdown使窥视者暂时失去了行动能力", Text("Console"));
        Assert.False(MonsterHandler.isInBreakDown);
        Assert.Equal(40, MonsterHandler.currShadowValue);
    }

    [Fact]
    public void BattleEndWinRewardsPerkChoiceAndLoss()
    {
        Battle("Spyer");
        // One hit point left, so Skill1 wins; a level 1 Spyer pays 12 experience and 35 shards.
        MonsterHandler.currMonsterHp = 1;
        Play("click Skill1");
        Assert.Equal("经验值 + 12\n微光残片 + 35", Text("ResultText"));
        Assert.Equal(12, PlayerInfoHandler.playerCurrentExp);
        Assert.Equal(35, PlayerInfoHandler.inGameGold);
        Play("click WinButton");
        Assert.Equal("选择1个随机<color=#00CC00>1级词条</color>", Text("TitleText"));
        Assert.Equal(3, Find("SuperBuffList").transform.childCount);
        // The name shown on the second offer is read before clicking, so that the owned perk can
        // be matched to what was shown.
        string chosen = Text("SuperBuffList/1/NameAndLevel");
        Play("click SuperBuffList/1");
        Assert.Equal("MapLevel1", Front());
        Assert.Equal(chosen, PlayerInfoHandler.playerSBM.GetSuperBuffList().Single().GetName() + " - Lv. 1");

        // In a second battle at 1 hit point against a certain attack, ending the round loses at
        // once. The loss clears gold and perks before the lose button returns to the hub.
        BattleHandler.GetLv1Room("Room1_2").SetRoomType("NormalBattle");
        Play("click Room1_2", "frames 1");
        PlayerInfoHandler.currPlayerHp = 1;
        MonsterHandler.currAtkProb = 1;
        Play("click NextRound");
        Assert.NotNull(Find("ResultPanelLose"));
        Assert.Equal(0, PlayerInfoHandler.inGameGold);
        Assert.Empty(PlayerInfoHandler.playerSBM.GetSuperBuffList());
        Play("click LoseButton", "frames 1");
        Assert.NotNull(Find("GameStarter"));
    }

    [Fact]
    public void PerksMergeWithGoldBackAndTakeEffect()
    {
        Battle("Spyer");
        // Two level 2 copies merge: 2 + 2 = 4 exceeds the cap of 3. The perk becomes level 3, and
        // the one level over is paid back as 100 shards.
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(SuperBuff.SuperBuffType.CRCDUp, "2"));
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(SuperBuff.SuperBuffType.CRCDUp, "2"));
        SuperBuff perk = Assert.Single(PlayerInfoHandler.playerSBM.GetSuperBuffList());
        Assert.Equal("3", perk.GetSuperBuffLevel());
        Assert.Equal(100, PlayerInfoHandler.inGameGold);
        Assert.Equal("词条【CRCDUp】等级溢出，已升至3级并返还100微光残片", Text("MessagePanel/Text"));
        // Level 3's values are highlighted; its 40% and 80% add to the base crit rate of 0.1 and
        // crit damage of 1.5.
        Assert.Equal("暴击率提高15.0/25.0/<color=green>40.0</color>%，暴击伤害提高30.0/50.0/<color=green>80.0</color>%", perk.printDescription());
        Assert.Equal(0.1f + 0.4f, PlayerInfoHandler.GetPlayerCriRate(), 5);
        Assert.Equal(1.5f + 0.8f, PlayerInfoHandler.GetPlayerCriDmg(), 5);

        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(SuperBuff.SuperBuffType.TakeDmgDown, "1"));
        // TakeDmgDown at level 1 takes 10% off true damage, 100 → 90, and logs that it applied.
        Assert.Equal(90, PlayerInfoHandler.GetPlayerReceiveDamage(100, "true"));
        Assert.EndsWith("【Lv. 1 TakeDmgDown】已生效", Text("Console"));
    }

    [Fact]
    public void HudFollowsTheBattle()
    {
        Battle("Spyer");
        // The HUD after one charge shows the level 1 sprite, an empty charge bar, and light 80 at
        // level 3.
        Play("enter Lamp", "anim Lamp TakeLamp", "trigger enter Lamp Skill1", "press 0", "frames 3");
        Assert.Equal("ChargeLevel1", Find("Skill1Level").GetComponent<Image>().sprite.name);
        Assert.Equal(0, Find("Skill1Charge").GetComponent<Slider>().value);
        Assert.Equal(80, Find("LightBar").GetComponent<Slider>().value);
        Assert.Equal("80", Text("LightValueText"));
        Assert.Equal("<color=#FFFF00>Lv3</color>", Text("LightLevelText"));
        // After the shadow cut and a Skill1, the HUD shows the cooldown, the locked button, the
        // monster's red hit points, the shadow bar at 40 and light now at level 2.
        Play("trigger exit Lamp Skill1", "trigger enter Lamp Monster", "press 0", "click Skill1", "frames 3");
        Assert.Equal("CD: 1", Text("Skill1CD"));
        Assert.False(Find("Skill1").GetComponent<Button>().interactable);
        Assert.Equal($"<color=#FF0000>{MonsterHandler.currMonsterHp}</color>", Text("MonsterHpText"));
        Assert.Equal("<color=#00FF00>300</color>", Text("PlayerHpText"));
        Assert.Equal(40, Find("ShadowBar").GetComponent<Slider>().value);
        Assert.Equal("<color=#FFFFFF>Lv2</color>", Text("LightLevelText"));
        // The damage-taken debuff shows 100.0%, the increase behind the rate of 2 seen in the
        // breakdown test.
        Transform debuff = Find("MonsterBuffIcon").transform.GetChild(0);
        Assert.Equal("受到伤害上升", debuff.name);
        Assert.Equal("100.0%", debuff.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.False(Find("Breakdown可用").GetComponent<Image>().enabled);
        Assert.Equal("0", Text("死线回潮计数/Count"));
        // Setting the round flag by hand shows that the NextRound button follows it within one
        // frame.
        PlayerInfoHandler.isNowPlayerRound = false;
        Play("frames 1");
        Assert.False(Find("NextRound").GetComponent<Button>().interactable);
    }

    [Fact]
    public void InfoScreensPanelsDetailsAndTooltips()
    {
        Battle("Spyer");
        // The default physical style shows the physical Skill1 icon.
        Assert.Equal("PhySkill1", Find("Skill1").GetComponent<Image>().sprite.name);
        PlayerInfoHandler.playerCurrentExp = 12;
        // The info panel slides to x 200 over 12 frames. It shows the level 1 stats of 30 attack
        // and 300 hit points, and experience at 12 of the 40 needed.
        Play("click PlayerInfoButton", "frames 12");
        Assert.Equal(200, Find("PlayerInfoPanel").transform.localPosition.x, 2);
        Assert.StartsWith("攻击力\t\t30\n生命值\t\t300", Text("InfoText"));
        Assert.Equal("Lv. 1", Text("ExpText1"));
        Assert.Equal("12 / 40", Text("ExpText2"));
        Assert.Equal(12, Find("ExpBar").GetComponent<Slider>().value);
        Play("click MonsterInfoButton", "frames 12");
        Assert.Contains("攻击与技能描述：\n【攻击1】造成攻击力100%的物理伤害", Text("MonsterInfoText"));
        // Hovering Skill1 enables its description with level, charge and charge percentage;
        // leaving disables it again.
        Play("enter Skill1");
        Assert.True(Find("DescriptionText").GetComponent<TextMeshProUGUI>().enabled);
        Assert.StartsWith("坚定斩击 - Lv:1 - 充能:0 - 0.00%\n挥剑", Text("DescriptionText"));
        Play("leave Skill1");
        Assert.False(Find("DescriptionText").GetComponent<TextMeshProUGUI>().enabled);

        // A perk added mid-battle shows up in the details screen as its own row.
        PlayerInfoHandler.playerSBM.AddSuperBuff(new SuperBuff(SuperBuff.SuperBuffType.DealDmgUp, "1"));
        Play("click DetailsButton", "frames 1");
        Assert.Contains("角色等级：1", Text("DataText"));
        Assert.Equal("DealDmgUp - Lv. 1", Text("Content/DealDmgUp/NameAndLevel"));
    }
}
