/*
 * Runs the spring room's three paid options: a heal, a buff choice, and an experience purchase
 * that can be bought three times at rising cost. Start caches the UI objects in static fields that
 * the static SpringRoomInitialize and SpringRoomRefresh use. Those two methods reopen all three
 * options, reset the purchase count, clear the script text and write the room's heading. Each
 * ClickOption method checks gold, applies its effect, refreshes the corner info box and closes its
 * option once used. Prices and effects are defined only for map level 1.
 */
using UnityEngine;

public class SpringRoomFunction : MonoBehaviour
{
    /// <summary>
    /// Number of experience purchases made (0 to 3). It picks the cost and reward of the next
    /// purchase here, and SpringRoomOptionDes reads it to describe that purchase.
    /// </summary>
    public static int option3ClickNum = 0;

    private static GameObject option1; // heal
    private static GameObject option2; // lv-up buff
    private static GameObject option3; // xp gain
    private static GameObject des;
    private static GameObject scriptTexts;
    

    // Start is called before the first frame update
    void Start()
    {
        option3ClickNum = 0;

        // The script text is found from the scene root, while the options are found under this
        // object, so this component must sit on the object that has the FunctionPanel child.
        scriptTexts = GameObject.Find("SpringRoom").transform.Find("UIPanel/ScriptText").gameObject;

        option1 = gameObject.transform.Find("FunctionPanel/Option1").gameObject;
        option2 = gameObject.transform.Find("FunctionPanel/Option2").gameObject;
        option3 = gameObject.transform.Find("FunctionPanel/Option3").gameObject;
        des = gameObject.transform.Find("FunctionPanel/Description").gameObject;
    }

    public static void SpringRoomInitialize()
    {
        SpringRoomRefresh();
        // Destroy is deferred until the end of the frame, so each index in this loop still reaches
        // a distinct child.
        for (int i = 0; i < scriptTexts.transform.childCount; i++)
        {
            Destroy(scriptTexts.transform.GetChild(i).gameObject);
        }

        ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0, 200, "圣泉遗迹", 20);
        ButtonPanelController.AppearOnlyText(scriptTexts.transform, 0 , 175, "光明栖身之所", 15);
    }

    public static void SpringRoomRefresh()
    {
        option3ClickNum = 0;
        option1.SetActive(true);
        option2.SetActive(true);
        option3.SetActive(true);
        des.SetActive(false);
    }
    /// <summary>
    /// On map level 1, costs 75 gold and heals 30% of GetPlayerHp() rounded up (95 gives 28.5,
    /// which rounds to 29).
    /// </summary>
    public void ClickOption1()
    {
        int cost = 0;
        if (BattleHandler.playerCurrentMapLevel == 1)
        {
            cost = 75;
        }

        // The gold check returns before anything else, so a player who is short keeps the option
        // visible.
        if (PlayerInfoHandler.inGameGold < cost)
        {
            ConfirmAndMessage.MessageBox("似乎未持有足够的微光残片，圣泉遗迹没有产生任何回应...", ConfirmAndMessage.MessageButtonEvents.Default);
            return;
        }

        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                {
                    PlayerInfoHandler.inGameGold -= cost;
                    PlayerInfoHandler.HealPlayer(Mathf.CeilToInt(PlayerInfoHandler.GetPlayerHp() * 0.3f));
                    break;
                }
            case 2:
                {
                    break;
                }
            case 3:
                {
                    break;
                }
        }

        PlayerInfoHandler.RefreshCornerInfoBox();
        ConfirmAndMessage.MessageBox("圣泉遗迹的一部分力量消散了...", ConfirmAndMessage.MessageButtonEvents.Default);
        option1.SetActive(false);
    }

    /// <summary>
    /// On map level 1, costs 100 gold and hands over to ProvideSuperBuff.RandomSuperBuff for the
    /// buff choice.
    /// </summary>
    public void ClickOption2()
    {
        int cost = 0;
        if (BattleHandler.playerCurrentMapLevel == 1)
        {
            cost = 100;
        }

        if (PlayerInfoHandler.inGameGold < cost)
        {
            ConfirmAndMessage.MessageBox("似乎未持有足够的微光残片，圣泉遗迹没有产生任何回应...", ConfirmAndMessage.MessageButtonEvents.Default);
            return;
        }
        
        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                {

                    PlayerInfoHandler.inGameGold -= cost;
                    
                    
                    ProvideSuperBuff.RandomSuperBuff("选择1个<color=#00CC00>1级词条</color>", 5, 1, 1);
                    break;
                }
            case 2:
                {
                    break;
                }
            case 3:
                {
                    break;
                }
        }

        PlayerInfoHandler.RefreshCornerInfoBox();
        ConfirmAndMessage.MessageBox("圣泉遗迹的一部分力量消散了...", ConfirmAndMessage.MessageButtonEvents.Default);
        option2.SetActive(false);
    }

    /// <summary>
    /// On map level 1, the three purchases cost 30, 60 and 90 gold and give 10, 20 and 30
    /// experience.
    /// </summary>
    public void ClickOption3()
    {
        int cost = 0;
        if (BattleHandler.playerCurrentMapLevel == 1)
        {
            switch (option3ClickNum)
            {
                case 0:
                    {
                        cost = 30;
                        break;
                    }
                case 1:
                    {
                        cost = 60;
                        break;
                    }
                case 2:
                    {
                        cost = 90;
                        break;
                    }
            }
            
        }

        if (PlayerInfoHandler.inGameGold < cost)
        {
            ConfirmAndMessage.MessageBox("似乎未持有足够的微光残片，圣泉遗迹没有产生任何回应...", ConfirmAndMessage.MessageButtonEvents.Default);
            return;
        }

        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                {
                    switch (option3ClickNum)
                    {
                        case 0:
                            {
                                PlayerInfoHandler.inGameGold -= cost;
                                PlayerInfoHandler.AddExp(10);
                                break;
                            }
                        case 1:
                            {
                                PlayerInfoHandler.inGameGold -= cost;
                                PlayerInfoHandler.AddExp(20);
                                break;
                            }
                        case 2:
                            {
                                PlayerInfoHandler.inGameGold -= cost;
                                PlayerInfoHandler.AddExp(30);
                                break;
                            }

                    }
                    break;
                }
            case 2:
                {
                    break;
                }
            case 3:
                {
                    break;
                }
        }

        PlayerInfoHandler.RefreshCornerInfoBox();
        // The count rises only after a successful purchase. The third one shows the closing
        // message and hides the option; the first two leave it visible for the next tier.
        option3ClickNum++;
        if(option3ClickNum == 3)
        {
            ConfirmAndMessage.MessageBox("圣泉遗迹的一部分力量消散了...", ConfirmAndMessage.MessageButtonEvents.Default);
            option3.SetActive(false);
        }
        
    }

    /// <summary>
    /// Only asks for confirmation; leaving happens through the QuitSpringRoom confirm event.
    /// </summary>
    public void GiveUp()
    {
        ConfirmAndMessage.ConfirmBox("确定要直接退出吗？退出后将无法再次返回此处。", ConfirmAndMessage.ConfirmButtonEvents.QuitSpringRoom);
    }

}
