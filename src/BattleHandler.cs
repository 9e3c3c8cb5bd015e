/*
 * Runs a battle from start to finish and keeps the battle screen's labels and status icons up to
 * date. BattleRoomInitialize sets the player's HP and buffs, builds the monster, restarts the
 * shared round counter and fills in labels and skill cooldowns. BattleResultWin pays rewards based
 * on the type of playerCurrentRoom, and BattleResultLose resets the player; both then show a
 * hidden result panel. All state is static and shared: playerCurrentRoom and playerCurrentMapLevel
 * must be set before a win is settled, and the round counter is also read by Buff.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using static SuperBuff;

public class BattleHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public static string[] normalMonsters = new string[]
    { 
        "Spyer",
        "StrangeBird",
        "Mushroom",
        "WhisperFog",
        "LostChapter"
    };
    public static string[] advancedMonsters = new string[]
    {
        "NorthWellShield",
        "AmberShadowServer",
        "ShadowStoneEngraver" 
    };
    public static string[] bossMonsters = new string[]
    {
        "OOCMagicBook"
    };

    public int Lv1RoomNum;
    public int Lv2RoomNum;
    public int Lv3RoomNum;

    /// <summary>
    /// Room tables searched by name in GetLv1Room, GetLv2Room and GetLv3Room; they must be assigned
    /// before those lookups run.
    /// </summary>
    public static Room[] BH_Lv1Rooms;
    public static Room[] BH_Lv2Rooms;
    public static Room[] BH_Lv3Rooms;
    public static Room playerCurrentRoom;
    /// <summary>
    /// Picks the fixed Boss reward in BattleResultWin; levels 1 to 3 have rewards.
    /// </summary>
    public static int playerCurrentMapLevel = 1;

    #region Battle_Functions

    //战斗系统初始化
    public static RoundCounter roundCounter = new RoundCounter();
    public static Console console = new Console();
    public static void BattleRoomInitialize(string roomName)
    {
        // Clears both monster status slots left over from an earlier battle, then loads stage data
        // before any HP is read.
        resetMonsterStatus();
        resetMonsterStatus1();
        PlayerInfoHandler.ReadLevelData(PlayerInfoHandler.playerStageLevel);

        //战斗前buff激活
        PlayerInfoHandler.currPlayerHp = PlayerInfoHandler.currPlayerHp == 0 ? PlayerInfoHandler.GetPlayerHp() : PlayerInfoHandler.currPlayerHp;
        // The line above treats a current HP of 0 as unset and refills it from GetPlayerHp.
        // BattleStartHeal then heals max HP times its first coefficient, rounded up: max 85 with
        // 0.15 gives CeilToInt(12.75) = 13.
        if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuffType.BattleStartHeal))
        {
            PlayerInfoHandler.HealPlayer(Mathf.CeilToInt(PlayerInfoHandler.GetPlayerHp() * PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuffType.BattleStartHeal)));
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuffType.BattleStartHeal).Tell();
        }
        // Must come before the name-tag loop below, which reads
        // MonsterHandler.currentMonster.name.
        MonsterHandler.HandleMonster(roomName);
        //UI初始化范例
        ResetPlayerStatus();

        // The player acts first, and the round counter, console and light value are all reset
        // together.
        PlayerInfoHandler.isNowPlayerRound = true;
        roundCounter.Reset();
        console.ConsoleInit();
        WatchLightValue.InitLightValue();

        // Both managers are refreshed for the battle before the special-battle buffs below are
        // added.
        PlayerInfoHandler.playerBM.BattleRefresh();
        PlayerInfoHandler.playerSM.BattleRefresh();
        // BattleResultWin (Special case) and BattleResultLose clear this flag, so the bonus buffs
        // apply only to the special battle they were chosen for.
        if (SpecialRoomFunction.isInSpecialBattle)
        {
            switch (SpecialRoomFunction.specialBattleType)
            {
                case SpecialRoomFunction.SpecialBattle.LVChargeUP:
                    PlayerInfoHandler.playerBM.AddBuff(BuffManager.BuffType.lightValueRestore, 1, 999);
                    break;
                case SpecialRoomFunction.SpecialBattle.CRandCDUP:
                    PlayerInfoHandler.playerBM.AddBuff(BuffManager.BuffType.cRate, 0.5f, 999);
                    PlayerInfoHandler.playerBM.AddBuff(BuffManager.BuffType.cDmg, 1, 999);
                    break;
                case SpecialRoomFunction.SpecialBattle.ShadowCutUP:
                    PlayerInfoHandler.playerBM.AddBuff(BuffManager.BuffType.shadowCut, 1, 999);
                    break;
                default:
                    break;
            }
        }

        // Labels are matched by object name; tagged objects with any other name are skipped.
        GameObject[] playerNameTags = GameObject.FindGameObjectsWithTag("InitText");
        foreach (GameObject item in playerNameTags)
        {
            switch (item.name)
            {
                case "PlayerNameText":
                    item.GetComponent<TextMeshProUGUI>().text = PlayerInfoHandler.playerName;
                    break;
                case "MonsterNameText":
                    item.GetComponent<TextMeshProUGUI>().text = MonsterHandler.currentMonster.name;
                    break;
                default:
                    break;
            }
        }

        // The shown text and the stored counter are set to 0 together, so the label and the
        // cooldown value agree when the battle starts.
        GameObject[] playerSkillCDs = GameObject.FindGameObjectsWithTag("SkillCD");
        foreach (GameObject item in playerSkillCDs)
        {
            switch (item.name)
            {
                case "Skill1CD":
                    item.GetComponent<TextMeshProUGUI>().text = "CD: 0";
                    PlayerInfoHandler.currentSkill1CD = 0;
                    break;
                case "Skill2CD":
                    item.GetComponent<TextMeshProUGUI>().text = "CD: 0";
                    PlayerInfoHandler.currentSkill2CD = 0;
                    break;
                case "Skill3CD":
                    item.GetComponent<TextMeshProUGUI>().text = "CD: 0";
                    PlayerInfoHandler.currentSkill3CD = 0;
                    break;
                default:
                    break;
            }
        }

    }

    //界面切换
    public static void SwapCanvas(string fromCanvas, string toCanvas)
    {
        // Raises the target canvas to sortingOrder 1, lowers the source to 0 and switches cameras
        // named after them with a "Camera" suffix: SwapCanvas("A", "B") enables "BCamera" and
        // disables "ACamera". All four objects must exist in the scene.
        PlayerInfoHandler.RefreshCornerInfoBox();

        GameObject.Find(toCanvas).GetComponent<Canvas>().sortingOrder = 1;
        GameObject.Find(fromCanvas).GetComponent<Canvas>().sortingOrder = 0;
        GameObject.Find(toCanvas + "Camera").GetComponent<Camera>().enabled = true;
        GameObject.Find(fromCanvas + "Camera").GetComponent<Camera>().enabled = false;
    }




    //战斗结算
    public static Room GetLv1Room(string roomName)
    {
        // Linear search that returns the first room whose name matches, or null if none does; the
        // Lv2 and Lv3 versions differ only in the table they search.
        Room[] rooms = BH_Lv1Rooms;
        foreach (var room in rooms)
        {
            if (room.GetRoomName() == roomName)
            {
                return room;
            }
        }
        return null;
    }
    public static Room GetLv2Room(string roomName)
    {
        Room[] rooms = BH_Lv2Rooms;
        foreach (var room in rooms)
        {
            if (room.GetRoomName() == roomName)
            {
                return room;
            }
        }
        return null;
    }
    public static Room GetLv3Room(string roomName)
    {
        Room[] rooms = BH_Lv3Rooms;
        foreach (var room in rooms)
        {
            if (room.GetRoomName() == roomName)
            {
                return room;
            }
        }
        return null;
    }

    public static void BattleResultWin()
    {
        resetMonsterStatus();
        resetMonsterStatus1();
        // HiddenPanels is found with GameObject.Find, but the panel under it is found with
        // transform.Find, which can also reach inactive children, so the hidden panel is still
        // found.
        TextMeshProUGUI resultText = GameObject.Find("HiddenPanels").transform.Find("ResultPanelWin/Image/ResultText").gameObject.GetComponent<TextMeshProUGUI>();
        int exp = 0;
        int gold = 0;
        switch (playerCurrentRoom.GetRoomType())
        {
            case "NormalBattle":
                // At stage level 3, a normal battle gives 10+6 = 16 exp and 30+15 = 45 gold; an
                // advanced battle gives 26 exp and 75 gold.
                exp = 10 + 2 * PlayerInfoHandler.playerStageLevel;
                gold = 30 + 5 * PlayerInfoHandler.playerStageLevel;
                resultText.text = $"经验值 + {exp}\n微光残片 + {gold}";
                break;
            case "AdvancedBattle":
                exp = 20 + 2 * PlayerInfoHandler.playerStageLevel;
                gold = 60 + 5 * PlayerInfoHandler.playerStageLevel;
                resultText.text = $"经验值 + {exp}\n微光残片 + {gold}";
                break;
            // Uses the normal or advanced formula with a bonus, rounded up: at level 3, a normal
            // battle gives 16×1.1 = 17.6 → 18 exp and 45×1.1 = 49.5 → 50 gold. If
            // selectedBattleRoomType is neither type, both stay 0 and the text is left as it was.
            case "Special":
                SpecialRoomFunction.isInSpecialBattle = false;
                if (SpecialRoomFunction.selectedBattleRoomType == "NormalBattle")
                {
                    exp = Mathf.CeilToInt((10 + 2 * PlayerInfoHandler.playerStageLevel) * 1.1f);
                    gold = Mathf.CeilToInt((30 + 5 * PlayerInfoHandler.playerStageLevel) * 1.1f);
                    resultText.text = $"经验值 + {exp}（+10%!）\n微光残片 + {gold}（+10%!）";
                }
                else if (SpecialRoomFunction.selectedBattleRoomType == "AdvancedBattle")
                {
                    exp = Mathf.CeilToInt((20 + 2 * PlayerInfoHandler.playerStageLevel) * 1.2f);
                    gold = Mathf.CeilToInt((60 + 5 * PlayerInfoHandler.playerStageLevel) * 1.2f);
                    resultText.text = $"经验值 + {exp}（+20%!）\n微光残片 + {gold}（+20%!）";
                }
                break;
            case "Boss":
                // Fixed rewards for each map level; any other level leaves exp and gold at 0.
                switch (playerCurrentMapLevel)
                {
                    case 1:
                        exp = 50;
                        gold = 140;
                        break;
                    case 2:
                        exp = 123;
                        gold = 265;
                        break;
                    case 3:
                        exp = 205;
                        gold = 360;
                        break;
                }
                resultText.text = $"经验值 + {exp}\n微光残片 + {gold}";
                break;
            default:
                break;
        }
        // Rewards are applied after the text is written, and the corner box is refreshed before
        // the win panel is shown.
        PlayerInfoHandler.AddExp(exp);
        PlayerInfoHandler.inGameGold += gold;
        PlayerInfoHandler.RefreshCornerInfoBox();
        GameObject.Find("HiddenPanels").transform.Find("ResultPanelWin").gameObject.SetActive(true);
    }
    /// <summary>
    /// Clears the monster slots and the special-battle flag, shows the lose panel, then resets the
    /// player through PlayerInfoHandler.
    /// </summary>
    public static void BattleResultLose()
    {
        resetMonsterStatus();
        resetMonsterStatus1();
        SpecialRoomFunction.isInSpecialBattle = false;
        GameObject.Find("HiddenPanels").transform.Find("ResultPanelLose").gameObject.SetActive(true);
        PlayerInfoHandler.ResetPlayer();
    }
    #endregion

    #region UI_Functions

    /// <summary>
    /// The player has one status slot, the first child of "PlayerStatus"; a reset clears its icon
    /// and count text and hides it.
    /// </summary>
    public static void ResetPlayerStatus()
    {
        GameObject ps = GameObject.Find("PlayerStatus").transform.GetChild(0).gameObject;
        ps.GetComponent<Image>().sprite = null;
        ps.transform.Find("PSNum").gameObject.GetComponent<TextMeshProUGUI>().text = "";
        ps.SetActive(false);
    }
    /// <summary>
    /// Renames the slot to statusName and sets its icon; the count text is set separately through
    /// the SetPlayerStatusText overloads.
    /// </summary>
    public static void SetPlayerStatus(string statusName, Sprite statusIcon)
    {
        GameObject ps = GameObject.Find("PlayerStatus").transform.GetChild(0).gameObject;
        ps.SetActive(true);
        ps.name = statusName;
        ps.GetComponent<Image>().sprite = statusIcon;
    }
    public static void SetPlayerStatusText(int number)
    {
        GameObject ps = GameObject.Find("PlayerStatus").transform.GetChild(0).gameObject;
        ps.transform.Find("PSNum").gameObject.GetComponent<TextMeshProUGUI>().text = number.ToString();
    }
    public static void SetPlayerStatusText(string content)
    {
        GameObject ps = GameObject.Find("PlayerStatus").transform.GetChild(0).gameObject;
        ps.transform.Find("PSNum").gameObject.GetComponent<TextMeshProUGUI>().text = content;
    }

    /// <summary>
    /// The monster side has two slots under "MonsterBKandSB": child 0 is handled by the methods
    /// without a suffix, child 1 by those ending in "1". Each reset clears the icon and the MSNum
    /// text and hides the slot.
    /// </summary>
    public static void resetMonsterStatus()
    {
        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(0).gameObject;
        ms.GetComponent<Image>().sprite = null;
        ms.transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = "";
        ms.SetActive(false);
    }
    public static void resetMonsterStatus1()
    {
        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(1).gameObject;
        ms.GetComponent<Image>().sprite = null;
        ms.transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = "";
        ms.SetActive(false);
    }
    /// <summary>
    /// Name and icon are set before the slot is shown; the count text comes from
    /// SetMonsterStatusText.
    /// </summary>
    public static void SetMonsterStatus(string statusName, Sprite statusIcon)
    {
        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(0).gameObject;
        ms.name = statusName;
        ms.GetComponent<Image>().sprite = statusIcon;
        ms.SetActive(true);

    }
    public static void SetMonsterStatus1(string statusName, Sprite statusIcon)
    {
        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(1).gameObject;
        ms.name = statusName;
        ms.GetComponent<Image>().sprite = statusIcon;
        ms.SetActive(true);
    }
    /// <summary>
    /// Writes the number into the MSNum label of slot 0; the string overload below writes any text
    /// into the same label.
    /// </summary>
    public static void SetMonsterStatusText(int number)
    {
        
        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(0).gameObject;
        ms.transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = number.ToString();
    }
    public static void SetMonsterStatusText(string content)
    {

        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(0).gameObject;
        ms.transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = content;
    }
    /// <summary>
    /// Same as the slot 0 text setters, but for the second monster slot (child 1).
    /// </summary>
    public static void SetMonsterStatus1Text(int number)
    {

        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(1).gameObject;
        ms.transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = number.ToString();
    }
    public static void SetMonsterStatus1Text(string content)
    {

        GameObject ms = GameObject.Find("MonsterBKandSB").transform.GetChild(1).gameObject;
        ms.transform.Find("MSNum").gameObject.GetComponent<TextMeshProUGUI>().text = content;
    }
    #endregion
}
