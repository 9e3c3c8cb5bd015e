/*
 * Runs the special room event: the player clicks a fog to reveal a random item, then picks one of
 * that item's options. Start caches the room's UI objects in static fields, and the static methods
 * SpecialRoomInitialize, RefreshBox and FinishBox depend on an instance's Start having run first.
 * A weapon starts a battle in a random battle room of the current map level, with SpecialBattleWin
 * leading back. The mini spring trades gold for healing and experience. The box charges escalating
 * prices for rising chances at a buff. State such as item, specialBattleType, isInSpecialBattle
 * and boxTryNum is static, so other classes can read it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialRoomFunction : MonoBehaviour
{
    /// <summary>
    /// Set by StartSpecialBattle to the type of the room the special battle takes place in.
    /// </summary>
    public static string selectedBattleRoomType = "";

    public enum ItemInFog
    {
        Weapon,
        MiniSpring,
        Box,
        Scene
    }
    public static ItemInFog item;

    public enum SpecialBattle
    {
        LVChargeUP,
        CRandCDUP,
        ShadowCutUP
    }
    /// <summary>
    /// Set to true when a special battle starts; nothing in this class sets it back to false.
    /// </summary>
    public static bool isInSpecialBattle = false;
    /// <summary>
    /// Cleared whenever the box is revealed by ClickFog.
    /// </summary>
    public static bool shouldCloseBox = false;
    public static SpecialBattle specialBattleType;

    private static Button fogButton;
    private static GameObject scriptTexts;
    private static GameObject weaponOptions;
    private static GameObject boxOptions;
    private static GameObject miniSpringOptions;
    private static GameObject fogL;
    private static GameObject fogR;
    /// <summary>
    /// Counts failed box attempts since the last SpecialRoomInitialize and indexes the cost and
    /// probability arrays below, so each failure raises both price and success chance.
    /// </summary>
    public static int boxTryNum = 0;
    /// <summary>
    /// Paired by index with probArray1. Attempt 0 costs 25 at 20%, attempt 3 costs 40 at 80%, and
    /// attempt 4 costs 45 at 100%.
    /// </summary>
    private static int[] costArray = new int[] { 25, 30, 35, 40, 45 };
    private static float[] probArray1 = new float[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f };
    /// <summary>
    /// Only indexes 3 and 4 are non-zero (8% and 15%). RefreshBox shows this second chance only
    /// from the fourth attempt on.
    /// </summary>
    public static float[] probArray2 = new float[] { 0f, 0f, 0f, 0.08f, 0.15f };

    // Start is called before the first frame update
    void Start()
    {
        fogButton = GameObject.Find("SpecialRoom/FunctionPanel/Fog").GetComponent<Button>();
        // transform.Find is used below the room root because, unlike GameObject.Find, it also
        // returns inactive children such as the hidden option panels.
        scriptTexts = GameObject.Find("SpecialRoom").transform.Find("UIPanel/ScriptText").gameObject;
        weaponOptions = GameObject.Find("SpecialRoom").transform.Find("UIPanel/WeaponOptions").gameObject;
        boxOptions = GameObject.Find("SpecialRoom").transform.Find("UIPanel/BoxOptions").gameObject;
        miniSpringOptions = GameObject.Find("SpecialRoom").transform.Find("UIPanel/MiniSpringOptions").gameObject;
        fogL = GameObject.Find("SpecialRoom").transform.Find("FunctionPanel/Fog/ImageL").gameObject;
        fogR = GameObject.Find("SpecialRoom").transform.Find("FunctionPanel/Fog/ImageR").gameObject;
    }

    /// <summary>
    /// Puts the room back into its unrevealed state: fog halves at their start positions and fully
    /// opaque, fog button clickable, box counter and text reset, option panels hidden, and the
    /// script text replaced by the intro text.
    /// </summary>
    public static void SpecialRoomInitialize()
    {
        fogL.GetComponent<RectTransform>().localPosition = new Vector3(-90f, 10f, 0);
        fogL.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        fogR.GetComponent<RectTransform>().localPosition = new Vector3(90f, 10f, 0);
        fogR.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        fogButton.interactable = true;

        boxTryNum = 0;
        RefreshBox();

        weaponOptions.SetActive(false);
        boxOptions.SetActive(false);
        miniSpringOptions.SetActive(false);

        // Destroy is deferred until the end of the frame, so childCount does not shrink during the
        // loop and each index reaches a distinct child.
        for (int i = 0; i < scriptTexts.transform.childCount; i++)
        {
            Destroy(scriptTexts.transform.GetChild(i).gameObject);
        }
        ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, 140, "此处能见度很低，无法看清周围的情况\n场地中央翻涌着一团浓厚的黑影，在其后似乎有某物若隐若现...", 20);
    }

    public void ClickFog()
    {
        // Disabling the button after playing the fog animation means the fog can be revealed only
        // once per SpecialRoomInitialize.
        GameObject.Find("Fog").GetComponent<Animation>().Play();
        fogButton.interactable = false;
        
        // Picks the hidden item at random; each case records it and writes a title and a smaller
        // flavour line below the fog.
        int rand = Random.Range(1, 4);
        switch (rand)
        {
            case 1: // Box
                {
                    item = ItemInFog.Box;
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -70, "未知之匣", 30);
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -100, "可以很明显地感受到它对于微光残片的渴求...", 15);
                    break;
                }
            case 2: // Mini Spring
                {
                    item = ItemInFog.MiniSpring;
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -70, "圣泉遗迹的一角", 30);
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -100, "仍然保留着部分圣泉遗迹的力量...", 15);
                    break;
                }
            case 3: // Weapon
                {
                    item = ItemInFog.Weapon;
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -70, "遗落的武器", 30);
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -100, "无名勇士的遗物，其上寄托着未竟的意志...", 15);
                    break;
                }
            case 4: // Scene
                {
                    item = ItemInFog.Scene;
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -70, "温暖光团", 30);
                    ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, -100, "它在手中微微颤抖着，散发出阵阵温暖...", 15);
                    break;
                }
        }

        // A second switch on the recorded item opens the matching option panel.
        switch (item)
        {
            case ItemInFog.Weapon:
                {
                    TMPro.TextMeshProUGUI text = weaponOptions.transform.Find("Option1/Option1Text").gameObject.GetComponent<TMPro.TextMeshProUGUI>();
                    // The weapon's battle reward is rolled separately and stored in
                    // specialBattleType; this class writes it only into the option text.
                    switch (Random.Range(1,4))
                    {
                        case 1: // charging
                            {
                                text.text = "开始一场特殊战斗，胜利后将获得额外奖励\n（光照值充能效率提升100%）";
                                specialBattleType = SpecialBattle.LVChargeUP;
                                break;
                            }
                        case 2: // crit
                            {
                                text.text = "开始一场特殊战斗，胜利后将获得额外奖励\n（暴击率提升50%，暴击伤害提升100%）";
                                specialBattleType = SpecialBattle.CRandCDUP;
                                break;
                            }
                        case 3:
                            {
                                text.text = "开始一场特殊战斗，胜利后将获得额外奖励\n（暗影值削减效率提升100%，且Breakdown状态下的怪物受到伤害额外提高150%）";
                                specialBattleType = SpecialBattle.ShadowCutUP;
                                break;
                            }
                    }


                    weaponOptions.SetActive(true);
                    break;
                }
            case ItemInFog.MiniSpring:
                {
                    miniSpringOptions.SetActive(true);
                    break;
                }
            case ItemInFog.Box:
                {
                    shouldCloseBox = false;
                    boxOptions.SetActive(true);
                    break;
                }
            case ItemInFog.Scene:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Picks a random NormalBattle or AdvancedBattle room from the current map level, sets it up as
    /// a battle and switches canvases. At least one such room must exist at that level.
    /// </summary>
    public void StartSpecialBattle()
    {
        Debug.Log("特殊房间-进入战斗");
        isInSpecialBattle = true;

        Room[] rooms = null;
        List<Room> pickRoomList = new List<Room>();
        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1: rooms = BattleHandler.BH_Lv1Rooms; break;
            case 2: rooms = BattleHandler.BH_Lv2Rooms; break;
            case 3: rooms = BattleHandler.BH_Lv3Rooms; break;
        }
        foreach (Room r in rooms)
        {
            if (r.GetRoomType() == "NormalBattle" || r.GetRoomType() == "AdvancedBattle")
            {
                pickRoomList.Add(r);
            }
        }
        // Random.Range with int arguments excludes the upper bound, so the index is always within
        // the list.
        string selectedRoomName = pickRoomList[Random.Range(0, pickRoomList.Count)].GetRoomName();

        // The room is initialized before its type is looked up and before the canvas switch, so
        // the battle canvas opens on a prepared room.
        BattleHandler.BattleRoomInitialize(selectedRoomName);

        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1: selectedBattleRoomType = BattleHandler.GetLv1Room(selectedRoomName).GetRoomType(); break;
            case 2: selectedBattleRoomType = BattleHandler.GetLv2Room(selectedRoomName).GetRoomType(); break;
            case 3: selectedBattleRoomType = BattleHandler.GetLv3Room(selectedRoomName).GetRoomType(); break;
        }
        Debug.Log("selectedRoomName: " + selectedRoomName + "; selectedRoomType: " + selectedBattleRoomType);
        BattleHandler.SwapCanvas("SpecialRoom", "BattleRoom");
    }

    /// <summary>
    /// Returns to the special room canvas and shows a completion message whose button event is
    /// BackToMap.
    /// </summary>
    public static void SpecialBattleWin()
    {
        BattleHandler.SwapCanvas("BattleRoom", "SpecialRoom");
        ConfirmAndMessage.MessageBox("特殊战斗胜利，谁人遗落的武器发出轻微的颤动，似是有人在向你致意...\n\n该处内容已完成，将自动离开此地", ConfirmAndMessage.MessageButtonEvents.BackToMap);
    }

    /// <summary>
    /// Free option: heals 5% of GetPlayerHp() rounded up (130 gives 6.5, which rounds to 7) and
    /// adds 10 experience.
    /// </summary>
    public void MiniSpringFree()
    {
        PlayerInfoHandler.HealPlayer(Mathf.CeilToInt(PlayerInfoHandler.GetPlayerHp() * 0.05f));
        PlayerInfoHandler.AddExp(10);
        ConfirmAndMessage.MessageBox("获得了遗迹残骸中留存的些许馈赠\n\n该处内容已完成，将自动离开此地", ConfirmAndMessage.MessageButtonEvents.BackToMap);
    }

    /// <summary>
    /// Paid option: 43 gold for a 10% heal and 20 experience. If gold is short, only a message with
    /// the Default event appears and the panel stays open for another choice.
    /// </summary>
    public void MiniSpringCharge()
    {
        int cost = 43;
        if (PlayerInfoHandler.inGameGold >= cost)
        {
            PlayerInfoHandler.inGameGold -= cost;
            PlayerInfoHandler.HealPlayer(Mathf.CeilToInt(PlayerInfoHandler.GetPlayerHp() * 0.1f));
            PlayerInfoHandler.AddExp(20);
            ConfirmAndMessage.MessageBox("已消耗43微光残片，获得了遗迹残骸中留存的许多馈赠\n\n该处内容已完成，将自动离开此地", ConfirmAndMessage.MessageButtonEvents.BackToMap);
        }
        else
        {
            ConfirmAndMessage.MessageBox("微光残片不足，无法获取额外的来自遗迹残骸中的馈赠", ConfirmAndMessage.MessageButtonEvents.Default);
        }
    }

    public void Box()
    {
        // The cost is read before the gold check, so the price shown by RefreshBox for the same
        // boxTryNum is the one charged.
        int cost = costArray[boxTryNum];
        if (PlayerInfoHandler.inGameGold < cost) // don't have enough light fragment to redo despite the isGreyedOut of button
        {
            ConfirmAndMessage.MessageBox("当前所持有的微光残片似乎并不足以满足匣子的需求...", ConfirmAndMessage.MessageButtonEvents.Default);
            return;
        }

        PlayerInfoHandler.inGameGold -= cost;
        // Refreshes the corner display right after paying, before the outcome is known.
        PlayerInfoHandler.RefreshCornerInfoBox();
        
        // Random.Range with floats includes both ends, so with <= the 100% tier always succeeds.
        // On success boxTryNum is left unchanged.
        if (Random.Range(0f, 1f) <= probArray1[boxTryNum])
        {
            ProvideSuperBuff.RandomSuperBuff("匣中突然光芒大放，你获得了：", 1, 1, 1);
        }
        else
        {
            // A failure moves to the next, dearer tier. The message uses the RefreshBox button
            // event so the option text can be updated for the new tier.
            boxTryNum++;
            ConfirmAndMessage.MessageBox("你看着漆黑而无底的匣口，所投入的微光残片没有发出任何回响...", ConfirmAndMessage.MessageButtonEvents.RefreshBox);
        }
    }

    /// <summary>
    /// Rewrites the box option text for the current boxTryNum, then detaches itself from the
    /// message panel button's onClick so it does not run again on later messages.
    /// </summary>
    public static void RefreshBox()
    {
        TMPro.TextMeshProUGUI option1 = GameObject.Find("SpecialRoom").transform.Find("UIPanel/BoxOptions/Option1/Option1Text").gameObject.GetComponent<TMPro.TextMeshProUGUI>();
        if (boxTryNum < 3)
        {
            // ToString("F0") drops decimals, so 0.2 * 100 shows as "20".
            option1.text = string.Format("消耗{0}微光残片，{1}%概率获取一个随机1级词条", costArray[boxTryNum], (probArray1[boxTryNum] * 100).ToString("F0"));
        }
        else
        {
            option1.text = string.Format("消耗{0}微光残片，{1}%概率获取一个随机1级词条，{2}%概率额外获取一个随机2级词条", costArray[boxTryNum], (probArray1[boxTryNum] * 100).ToString("F0"), (probArray2[boxTryNum] * 100).ToString("F0"));
        }

        // A missing ConfirmAndMessage object or button path raises an exception on the null
        // result; it is logged here instead of interrupting the text refresh.
        try
        {
            GameObject.Find("ConfirmAndMessage").transform.Find("MessagePanel/Button").gameObject.GetComponent<Button>().onClick.RemoveListener(RefreshBox);
        }
        catch(System.Exception)
        {
            Debug.Log("Exception catched: RefreshBox()");
        }
    }

    /// <summary>
    /// Shows the final box message with the BackToMap event.
    /// </summary>
    public static void FinishBox()
    {
        ConfirmAndMessage.MessageBox("匣口的浓重阴影消散了，可以将浅浅的匣底看得一清二楚——现在的它和一只普通的匣子并无二致\n\n该处内容已完成，将自动离开此地", ConfirmAndMessage.MessageButtonEvents.BackToMap);
    }
    public void Scene()
    {

    }

    /// <summary>
    /// Only asks for confirmation; leaving happens through the QuitSpecialRoom confirm event.
    /// </summary>
    public void GiveUp()
    {
        ConfirmAndMessage.ConfirmBox("确定要直接退出吗？退出后将无法再次返回此处。", ConfirmAndMessage.ConfirmButtonEvents.QuitSpecialRoom);
    }
}
