// Builds scenes 0-2 and the prefabs in code, in place of the engine's scene files: the objects,
// components, tags, field values and persistent button calls that src/ looks up
// (../shared/scenes.md). Art is blank sprites.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code through Make, which creates a GameObject with the given
/// components and then parents it. Text and Button wrap Make to add a TextMeshProUGUI, or an Image
/// plus a Button with a persistent onClick call, and Status adds a hidden icon. Host.Start stores
/// Title, Hub and Cave in Engine.Scenes and calls Prefabs once, which registers templates under
/// Resources paths. Objects are built active; panels that must start hidden are deactivated only
/// after their children exist. Names, parents and tags here are what GameObject.Find paths and tag
/// lookups rely on, so renaming or reparenting changes those paths.
/// </summary>
public static class Scenes
{
    public static void Title()
    {
        // The MainCamera tag is what Camera.main searches for, together with an enabled Camera.
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        GameObject menu = Make("StartMenu", null, typeof(GameStartFunction), typeof(Animation));
        // The clip has length 1, and at Time.deltaTime 0.02 with speed 1, Animation.Tick stops it
        // after about 50 frames.
        menu.GetComponent<Animation>().AddClip("GameStart", 1);
        var start = menu.GetComponent<GameStartFunction>();
        Button("StartButton", menu, start, "ClickStart");
        Button("ExitButton", menu, start, "ClickExit");
        GameObject layer = Make("ButtonLayer2", menu);
        // The toggles call ClickPhy and ClickMag through onValueChanged, so Host's click, which
        // flips isOn, reaches them.
        Make("PhyToggle", layer, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddPersistentListener(start, "ClickPhy");
        Make("MagToggle", layer, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddPersistentListener(start, "ClickMag");
        Button("BackButton", layer, start, "ClickBack");
        Button("ConfirmButton", layer, start, "ClickConfirm");
    }

    public static void Hub()
    {
        Make("GameStarter", null, typeof(GameStarter));
        // Hub's camera also carries CameraFov and QERotate, and its tag lets Camera.main find it.
        Make("Main Camera", null, typeof(Camera), typeof(CameraFov), typeof(QERotate)).tag = "MainCamera";
        GameObject player = Make("Player", null, typeof(Animator), typeof(Rigidbody2D), typeof(PlayerInteraction));
        player.tag = "Player";
        // The one-element array holds the sprite Art gives for "FKey".
        player.GetComponent<PlayerInteraction>().FKeyTypes = new[] { Art("FKey") };
        Make("BlankPlayerObject", null, typeof(Movement2D));
        // cave is the only Hub root given a nonzero position, so Show prints it with "at (3, 2)".
        Make("cave", null, typeof(Collider2D)).transform.localPosition = new Vector3(3, 2, 0);
        GameObject scenery = Make("Scenery", null, typeof(FaceToCamera));
        Make("Tree", scenery, typeof(Image)).GetComponent<Image>().sprite = Art("Tree");
        Make("Rock", scenery, typeof(Image)).GetComponent<Image>().sprite = Art("Rock");
        GameObject canvas = Make("Canvas", null, typeof(Canvas));
        Make("PlayerInteraction", canvas, typeof(Image));
        GameObject dialog = Make("Dialog", canvas, typeof(DialogBehaviour));
        var behaviour = dialog.GetComponent<DialogBehaviour>();
        GameObject box = Make("DialogBox", dialog);
        Text("DialogText", box);
        Button("ConfirmButton", box, behaviour, "Confirm");
        Button("CancelButton", box, behaviour, "Cancel");
        // The box is hidden only after its text and buttons are attached. Dialog itself stays
        // active, keeping DialogBehaviour on an active object.
        box.SetActive(false);
    }

    public static void Cave()
    {
        // Only MapLevel1Camera is left enabled, the three room cameras are built disabled, and no
        // cave camera gets the MainCamera tag.
        Make("MapLevel1Camera", null, typeof(Camera));
        foreach (string name in new[] { "BattleRoomCamera", "SpringRoomCamera", "SpecialRoomCamera" })
        {
            Make(name, null, typeof(Camera)).GetComponent<Camera>().enabled = false;
        }
        MapLevel1();
        BattleRoom();
        SpringRoom();
        SpecialRoom();

        GameObject mapPanel = Make("MapPanel", null, typeof(ButtonPanelController));
        var panel = mapPanel.GetComponent<ButtonPanelController>();
        Button("SeeMapButton", mapPanel, panel, "SeeMap");
        Button("BackToRoomButton", mapPanel, panel, "BackToRoom");
        Button("GiveUp", mapPanel, panel, "GiveUp");

        GameObject corner = Make("CornerInfoBox", null, typeof(CornerInfoBox));
        corner.tag = "CornerInfoBox";
        // Each stat gets its own child named "text", giving paths such as
        // CornerInfoBox/Health/text.
        foreach (string name in new[] { "Health", "LightValue", "InGameGold", "Exp" })
        {
            Text("text", Make(name, corner));
        }

        GameObject hidden = Make("HiddenPanels");
        GameObject win = Make("ResultPanelWin", hidden, typeof(ResultPanelButtonFunction));
        Text("ResultText", Make("Image", win));
        Button("WinButton", win, win.GetComponent<ResultPanelButtonFunction>(), "ButtonClick_WinPanel");
        win.SetActive(false);
        GameObject lose = Make("ResultPanelLose", hidden, typeof(ResultPanelButtonFunction));
        // This is the only text in Cave set at build time; the others start as "", which Print
        // leaves out.
        Text("LoseText", lose, "你倒下了");
        Button("LoseButton", lose, lose.GetComponent<ResultPanelButtonFunction>(), "ButtonClick_LosePanel");
        lose.SetActive(false);

        GameObject confirmAndMessage = Make("ConfirmAndMessage");
        GameObject message = Make("MessagePanel", confirmAndMessage);
        Text("Text", message);
        // The panel's own SetActive, called with false, is the persistent call, so its button
        // targets the GameObject and not a component.
        Button("Button", message, message, "SetActive", false);
        message.SetActive(false);
        GameObject confirm = Make("ConfirmPanel", confirmAndMessage);
        Text("Text", confirm);
        // Confirm and cancel carry the same call that hides ConfirmPanel.
        Button("ConfirmButton", confirm, confirm, "SetActive", false);
        Button("CancelButton", confirm, confirm, "SetActive", false);
        confirm.SetActive(false);

        GameObject provide = Make("ProvideSuperBuff");
        GameObject choice = Make("Panel", provide);
        GameObject image = Make("Image", choice, typeof(ContentSizeFitter));
        Text("TitleText", image);
        Make("SuperBuffList", image, typeof(ContentSizeFitter));
        // Only Panel is hidden; ProvideSuperBuff stays an active, component-less root.
        choice.SetActive(false);

        Make("DescriptionBox", null, typeof(Image));
        // DescriptionText is a root of its own, not a child of DescriptionBox.
        Text("DescriptionText", null);

        GameObject details = Make("PlayerDetails", null, typeof(PlayerDetails));
        GameObject background = Make("BackGround", details);
        Text("DataText", Make("DataBackGround", background));
        // Arguments are evaluated before the outer call, so SuperBuffScrollView is made first,
        // then Viewport under it, then Content, giving the path
        // BackGround/SuperBuffScrollView/Viewport/Content.
        Make("Content", Make("Viewport", Make("SuperBuffScrollView", background)));
        // The button sits under MapPanel while its call targets the PlayerDetails component.
        Button("DetailsButton", mapPanel, details.GetComponent<PlayerDetails>(), "RefreshPlayerDetails");
    }

    static void MapLevel1()
    {
        GameObject map = Make("MapLevel1", null, typeof(Canvas), typeof(MapGenerator), typeof(RoomPanelController));
        // Order 1 is above the default 0 of the other room canvases, so Show marks MapLevel1 "(in
        // front)".
        map.GetComponent<Canvas>().sortingOrder = 1;
        GameObject roomPanel = Make("RoomPanel", map);
        var generator = map.GetComponent<MapGenerator>();
        generator.father = roomPanel;
        // The array keeps the list's order, index 0 ForwardLine through index 8 BackLine.
        generator.sprites = new[] { "ForwardLine", "Spring", "Special", "AdvancedBattle", "NormalBattle", "Start", "Boss", "CrossLine", "BackLine" }.Select(Art).ToArray();
        var controller = map.GetComponent<RoomPanelController>();
        Room("Start", roomPanel, controller, -360, 0);
        Room("Boss", roomPanel, controller, 360, 0);
        for (int row = 1; row <= 3; row++)
        {
            for (int col = 1; col <= 8; col++)
            {
                // 3 rows of 8 rooms make 24. x = -280 + (col − 1)·80 spans -280 to 280, and y =
                // 100 − (row − 1)·100 gives 100, 0 and -100. Room2_5 lands at (40, 0), and Start
                // and Boss sit one 80 step past each end of the middle row.
                Room($"Room{row}_{col}", roomPanel, controller, -280 + (col - 1) * 80, 100 - (row - 1) * 100);
            }
        }
        controller.playerIcon = Make("PlayerIcon", map, typeof(Image));
        controller.playerIcon.GetComponent<Image>().sprite = Art("PlayerIcon");
    }

    static void Room(string name, GameObject parent, RoomPanelController controller, float x, float y)
    {
        // Each room passes its own name as the call's argument, so ClickRoom is called with, for
        // example, "Room2_5".
        GameObject room = Button(name, parent, controller, "ClickRoom", name);
        room.tag = "Room";
        room.transform.localPosition = new Vector3(x, y, 0);
    }

    static void BattleRoom()
    {
        GameObject battle = Make("BattleRoom", null, typeof(Canvas));
        Text("Console", battle);
        Make("Console Scrollbar", battle, typeof(Scrollbar));
        Text("RoundText", battle).tag = "RoundCounter";
        // Two objects share InitText, so a tag search for it returns both name texts.
        Text("PlayerNameText", battle).tag = "InitText";
        Text("MonsterNameText", battle).tag = "InitText";

        GameObject playerStatus = Make("PlayerStatus", battle);
        Status("Status", playerStatus, "PSNum");
        // This icon starts hidden and, unlike the status icons around it, has no number text.
        Make("架势", playerStatus, typeof(Image)).SetActive(false);
        Status("辉光", playerStatus, "MSNum");
        GameObject monsterStatus = Make("MonsterBKandSB", battle);
        Status("Status", monsterStatus, "MSNum");
        Status("Status1", monsterStatus, "MSNum");
        // The circle collider means Host's enter/leave reaches this icon only while the collider
        // is enabled.
        GameObject breakdown = Make("Breakdown可用", monsterStatus, typeof(Image), typeof(CircleCollider2D), typeof(ShowDescriptionByMouseOver));
        breakdown.tag = "BuffIcon";
        breakdown.GetComponent<Image>().sprite = Art("Breakdown");
        Text("Count", Make("死线回潮计数", monsterStatus));

        Make("PlayerBuffIcon", battle);
        Make("MonsterBuffIcon", battle);
        Make("BuffIconsManager", battle, typeof(BuffIcons));

        GameObject watchers = Make("Watchers", battle, typeof(WatchBothHealthValue), typeof(WatchLightValue), typeof(WatchShadowValue));
        var health = watchers.GetComponent<WatchBothHealthValue>();
        health.playerHpBar = Make("PlayerHpBar", battle, typeof(Slider));
        health.monsterHpBar = Make("MonsterHpBar", battle, typeof(Slider));
        var light = watchers.GetComponent<WatchLightValue>();
        light.go_DLPanel = Make("LightBar", battle, typeof(Slider));
        var shadow = watchers.GetComponent<WatchShadowValue>();
        shadow.shadowBar = Make("ShadowBar", battle, typeof(Slider));
        health.playerHpValue = Text("PlayerHpText", battle);
        health.monsterHpValue = Text("MonsterHpText", battle);
        light.lightValue = Text("LightValueText", battle);
        light.lightLevel = Text("LightLevelText", battle);
        shadow.shadowText = Text("ShadowText", battle);
        shadow.shadowPercent = Text("ShadowPercent", battle);

        GameObject skillIcons = Make("SkillIcons", battle, typeof(Skills), typeof(PlayerSkills));
        var skillsOfStyle = skillIcons.GetComponent<Skills>();
        var playerSkills = skillIcons.GetComponent<PlayerSkills>();
        var watcher = Make("SkillWatcher", battle, typeof(WatchSkillChargeLevel)).GetComponent<WatchSkillChargeLevel>();
        // Four sprites, ChargeLevel0 to ChargeLevel3, in that order.
        watcher.spriteList = Enumerable.Range(0, 4).Select(i => Art("ChargeLevel" + i)).ToArray();
        // skills holds all four skill objects, and the watcher arrays hold three, matching the
        // loop below.
        skillsOfStyle.skills = new GameObject[4];
        watcher.skillList = new GameObject[3];
        watcher.watcherList = new GameObject[3];
        watcher.skillCDTextList = new GameObject[3];
        // All four skills get an Image, a Button, a Collider2D, the SkillBlock tag and a slot in
        // skills. The break at i == 4 leaves Skill4 with no onClick, charge slider, cooldown text
        // or level image, so indexes 0 to 2 fill the three-slot arrays.
        for (int i = 1; i <= 4; i++)
        {
            GameObject skill = Make("Skill" + i, battle, typeof(Image), typeof(Button), typeof(ShowDescriptionByMouseOver), typeof(Collider2D));
            skill.tag = "SkillBlock";
            skillsOfStyle.skills[i - 1] = skill;
            if (i == 4)
            {
                break;
            }
            skill.GetComponent<Button>().onClick.AddPersistentListener(playerSkills, "ClickSkill" + i);
            // target names the skill object as a string, such as "Skill1", and not as a reference.
            Make($"Skill{i}Charge", battle, typeof(Slider), typeof(WatchChargeValue)).GetComponent<WatchChargeValue>().target = "Skill" + i;
            watcher.skillList[i - 1] = skill;
            watcher.skillCDTextList[i - 1] = Text($"Skill{i}CD", battle);
            watcher.skillCDTextList[i - 1].tag = "SkillCD";
            watcher.watcherList[i - 1] = Make($"Skill{i}Level", battle, typeof(Image));
        }
        skillsOfStyle.phySkillIcons = Enumerable.Range(1, 4).Select(i => Art("PhySkill" + i)).ToArray();
        skillsOfStyle.magSkillIcons = Enumerable.Range(1, 4).Select(i => Art("MagSkill" + i)).ToArray();

        GameObject nextRound = Make("NextRound", battle, typeof(Button), typeof(NextRound));
        // The button's call targets the NextRound component on the same object.
        nextRound.GetComponent<Button>().onClick.AddPersistentListener(nextRound.GetComponent<NextRound>(), "GoToNextRound");
        Make("Lamp", battle, typeof(DragLamp), typeof(Animator));
        // These names repeat Hub's Player, so a path such as BattleRoom/Player picks this one out.
        Make("Player", battle, typeof(Collider2D));
        Make("Monster", battle, typeof(Collider2D));

        GameObject playerInfo = Make("PlayerInfoPanel", battle, typeof(PlayerInfoPanel));
        var playerPanel = playerInfo.GetComponent<PlayerInfoPanel>();
        playerPanel.end = 200;
        playerPanel.time = 0.2f;
        playerPanel.infoText = Text("InfoText", playerInfo);
        playerPanel.expText1 = Text("ExpText1", playerInfo);
        playerPanel.expText2 = Text("ExpText2", playerInfo);
        playerPanel.expBar = Make("ExpBar", playerInfo, typeof(Slider));
        Button("PlayerInfoButton", playerInfo, playerPanel, "ClickPlayerInfoPanelButton");
        GameObject monsterInfo = Make("MonsterInfoPanel", battle, typeof(MonsterInfoPanel));
        var monsterPanel = monsterInfo.GetComponent<MonsterInfoPanel>();
        monsterPanel.end = 200;
        monsterPanel.time = 0.2f;
        monsterPanel.infoText = Text("MonsterInfoText", monsterInfo);
        Button("MonsterInfoButton", monsterInfo, monsterPanel, "ClickMonsterInfoPanelButton");
    }

    static void SpringRoom()
    {
        GameObject spring = Make("SpringRoom", null, typeof(Canvas), typeof(SpringRoomFunction));
        var function = spring.GetComponent<SpringRoomFunction>();
        Make("ScriptText", Make("UIPanel", spring));
        GameObject panel = Make("FunctionPanel", spring);
        for (int i = 1; i <= 3; i++)
        {
            // Button returns the GameObject, so SpringRoomOptionDes is added to the option button
            // itself.
            Button("Option" + i, panel, function, "ClickOption" + i).AddComponent<SpringRoomOptionDes>();
        }
        GameObject description = Make("Description", panel);
        Text("Text", description);
        description.SetActive(false);
        Button("GiveUpButton", panel, function, "GiveUp");
    }

    static void SpecialRoom()
    {
        GameObject special = Make("SpecialRoom", null, typeof(Canvas), typeof(SpecialRoomFunction));
        var function = special.GetComponent<SpecialRoomFunction>();
        GameObject panel = Make("FunctionPanel", special);
        GameObject fog = Button("Fog", panel, function, "ClickFog");
        // Fog gets an Animation with a one-unit "FogFade" clip beside its Button.
        fog.AddComponent<Animation>().AddClip("FogFade", 1);
        fog.AddComponent<Fog>();
        Make("ImageL", fog, typeof(Image)).GetComponent<Image>().sprite = Art("FogL");
        Make("ImageR", fog, typeof(Image)).GetComponent<Image>().sprite = Art("FogR");
        Button("GiveUpButton", panel, function, "GiveUp");

        GameObject ui = Make("UIPanel", special);
        Make("ScriptText", ui);
        GameObject weapon = Make("WeaponOptions", ui);
        // The text's parent is the button Button returns. Both WeaponOptions and BoxOptions hold
        // an Option1, so a lookup must go through the parent: WeaponOptions/Option1/Option1Text.
        Text("Option1Text", Button("Option1", weapon, function, "StartSpecialBattle"));
        weapon.SetActive(false);
        GameObject box = Make("BoxOptions", ui);
        Text("Option1Text", Button("Option1", box, function, "Box"));
        box.SetActive(false);
        GameObject miniSpring = Make("MiniSpringOptions", ui);
        Button("FreeButton", miniSpring, function, "MiniSpringFree");
        Button("ChargeButton", miniSpring, function, "MiniSpringCharge");
        miniSpring.SetActive(false);
    }

    public static void Prefabs()
    {
        // A template is built like any other object and so joins Engine's roots, then is
        // registered under a path that Resources.Load("Prefabs/...") returns.
        GameObject textAppear = Make("Text_Appear", null, typeof(TextMeshProUGUI), typeof(Animation));
        textAppear.GetComponent<Animation>().AddClip("Appear", 1);
        Engine.RegisterPrefab("Prefabs/Text_Appear", textAppear);

        GameObject preview = Make("SuperBuffPreview", null, typeof(ProvideSuperBuff));
        // The listener's target is the ProvideSuperBuff component added to the same object just
        // above.
        preview.AddComponent<Button>().onClick.AddPersistentListener(preview.GetComponent<ProvideSuperBuff>(), "ClickSuperBuffPreview");
        Text("NameAndLevel", preview);
        Text("Tip", preview);
        Text("Description", preview);
        Engine.RegisterPrefab("Prefabs/SuperBuffPreview", preview);

        GameObject buffImage = Make("BuffImage", null, typeof(Image), typeof(ShowDescriptionByMouseOver));
        buffImage.tag = "BuffIcon";
        Text("Value", buffImage);
        Engine.RegisterPrefab("Prefabs/BuffImage", buffImage);

        GameObject superBuff = Make("SuperBuff");
        Text("NameAndLevel", superBuff);
        Text("Description", superBuff);
        Engine.RegisterPrefab("Prefabs/SuperBuff", superBuff);
    }

    /// <summary>
    /// A path with no registered prefab gives a blank Sprite named by the path, cached per path, so
    /// two calls to Art("Tree") give the same Sprite.
    /// </summary>
    static Sprite Art(string name) => Resources.Load<Sprite>(name);

    static GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        // Components are added in the order given, after the RectTransform, and while the object
        // is still a root. Parenting follows, so fields set after Make are assigned only after
        // AddComponent has passed each MonoBehaviour to Engine.Awake.
        var go = new GameObject(name, components);
        if (parent != null)
        {
            // SetParent moves the object out of Engine's roots and keeps its local position as
            // set.
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    static GameObject Text(string name, GameObject parent, string text = "")
    {
        GameObject go = Make(name, parent, typeof(TextMeshProUGUI));
        // The default "" makes Print show such objects by name only.
        go.GetComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    /// <summary>
    /// A button whose persistent onClick calls method on target.
    /// </summary>
    static GameObject Button(string name, GameObject parent, UnityEngine.Object target, string method, object argument = null)
    {
        // The Image comes before the Button. With no argument given, null is passed on as the
        // call's argument.
        GameObject go = Make(name, parent, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddPersistentListener(target, method, argument);
        return go;
    }

    /// <summary>
    /// An inactive status icon with its number text.
    /// </summary>
    static void Status(string name, GameObject parent, string numberName)
    {
        GameObject status = Make(name, parent, typeof(Image));
        Text(numberName, status);
        // The icon is hidden only after its number text has been added beneath it.
        status.SetActive(false);
    }
}
