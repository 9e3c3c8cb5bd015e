/*
 * Offers the player a random set of SuperBuffs and handles the picks. RandomSuperBuff builds the
 * pool of types the player can still gain and draws the requested count of distinct types at one
 * level into the static pickList. ShowPickListContent then rebuilds the panel with one preview per
 * entry, each preview named by its index. ClickSuperBuffPreview, attached to a preview, adds the
 * chosen buff and removes it from pickList. It then either redraws the panel for another pick or
 * closes it and moves on to the map or the special-room flow. These static fields carry the offer
 * state between calls, so only one offer can be in progress at a time.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProvideSuperBuff : MonoBehaviour
{
    public enum ChooseMode
    {
        single, multiple
    }
    private static List<SuperBuff> pickList;
    /// <summary>
    /// Picks made so far in multiple mode. Each RandomSuperBuff resets it to 0.
    /// </summary>
    private static int chosenNum;
    /// <summary>
    /// Set only in multiple mode; in single mode the first pick closes the panel.
    /// </summary>
    private static int chooseLimit;
    private static ChooseMode currentMode;

    public static void RandomSuperBuff(string title, int number, int level, int chooseNum)
    {
        //根据chooseNum判断ChooseMode
        if (chooseNum == 1)
        {
            currentMode = ChooseMode.single;
        }
        else
        {
            currentMode = ChooseMode.multiple;
            chooseLimit = chooseNum;
        }
        chosenNum = 0;

        GameObject.Find("ProvideSuperBuff").transform.Find("Panel/Image/TitleText").gameObject.GetComponent<TextMeshProUGUI>().text = title;

        //创建下面的可选项（多次选择模式下，更改为2级及3级添加后除去该选项）
        List<SuperBuff.SuperBuffType> pickableBuffList = new List<SuperBuff.SuperBuffType>();
        // Walks every enum name and parses it back to its value, so each SuperBuffType is
        // considered once.
        foreach (string value in System.Enum.GetNames(typeof(SuperBuff.SuperBuffType)))
        {
            SuperBuff.SuperBuffType t = (SuperBuff.SuperBuffType)System.Enum.Parse(typeof(SuperBuff.SuperBuffType), value);

            if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(t))//若该buff已存在
            {
                // Owned types stay in the pool only if their level is neither "---" nor "3".
                // Otherwise continue skips the not-owned check below.
                if (PlayerInfoHandler.playerSBM.GetSuperBuff(t).GetSuperBuffLevel() != "---" && PlayerInfoHandler.playerSBM.GetSuperBuff(t).GetSuperBuffLevel() != "3")//如果该buff等级不为特殊SuperBuff且小于3级
                {
                    pickableBuffList.Add(t);
                }
                else
                {
                    continue;
                }
            }

            // Unowned types are always offered. An owned type below level 3 is offered again, at
            // the level passed in.
            if (!PlayerInfoHandler.playerSBM.IsSuperBuffExist(t))
            {
                pickableBuffList.Add(t);
            }

        }



        List<SuperBuff.SuperBuffType> indexDuplicationCheckList = new List<SuperBuff.SuperBuffType>();

        pickList = new List<SuperBuff>(); //作为可选的条目
        // A duplicate draw is undone with i-- and drawn again, so pickList ends with that many
        // distinct types, all at the given level.
        for (int i = 0; i != number; i++)
        {
            SuperBuff.SuperBuffType t = pickableBuffList[Random.Range(0, pickableBuffList.Count)];
            if (!indexDuplicationCheckList.Contains(t))
            {
                indexDuplicationCheckList.Add(t);
                pickList.Add(new SuperBuff(t, level.ToString()));
            }
            else
            {
                i--;
            }
        }

        ShowPickListContent();

    }
    private static void ShowPickListContent()
    {
        //生成条目
        GameObject panel = GameObject.Find("ProvideSuperBuff").transform.Find("Panel").gameObject;
        GameObject superBuffListObj = GameObject.Find("ProvideSuperBuff").transform.Find("Panel/Image/SuperBuffList").gameObject;
        //清空当前列表
        if (superBuffListObj.transform.childCount != 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old preview is reached.
            for (int i = 0; i < superBuffListObj.transform.childCount; i++)
            {
                Destroy(superBuffListObj.transform.GetChild(i).gameObject);
            }
        }

        //生成条目
        GameObject SuperBuffPreview = Resources.Load("Prefabs/SuperBuffPreview") as GameObject;
        foreach (SuperBuff sBuff in pickList)
        {
            GameObject preview = Instantiate(SuperBuffPreview, superBuffListObj.transform);
            // The name is the entry's index, which ClickSuperBuffPreview parses back. Rebuilding
            // after each removal numbers the previews 0 to n-1 again.
            preview.name = pickList.IndexOf(sBuff).ToString();

            preview.transform.Find("NameAndLevel").gameObject.GetComponent<TextMeshProUGUI>().text = sBuff.GetName() + " - " + "Lv. " + sBuff.GetSuperBuffLevel();
            // For an owned type, the tip shows the level the player already has next to the
            // offered level.
            if (PlayerInfoHandler.playerSBM.IsSuperBuffExist(sBuff.GetSuperBuffType()))
            {
                preview.transform.Find("Tip").gameObject.GetComponent<TextMeshProUGUI>().text = "已拥有：" + "Lv. " + PlayerInfoHandler.playerSBM.GetSuperBuff(sBuff.GetSuperBuffType()).GetSuperBuffLevel();
            }
            else
            {
                preview.transform.Find("Tip").gameObject.GetComponent<TextMeshProUGUI>().text = "";
            }
            preview.transform.Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = sBuff.printDescription();

        }

        //更新panel
        superBuffListObj.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        panel.transform.Find("Image").gameObject.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        panel.SetActive(true);
    }
    public void ClickSuperBuffPreview()
    {
        // This component sits on a preview, so its own object name holds the pickList index.
        int index = int.Parse(this.gameObject.name);
        PlayerInfoHandler.playerSBM.AddSuperBuff(pickList[index]);
        // Removing the entry shifts later indices down. This works because multiple mode redraws
        // the previews with fresh names before the next click.
        pickList.RemoveAt(index);

        if (currentMode == ChooseMode.single)
        {
            GameObject.Find("ProvideSuperBuff").transform.Find("Panel").gameObject.SetActive(false);
        }
        else
        {
            chosenNum++;
            // Example: chooseNum 2 gives chooseLimit 2. The first pick redraws the remaining
            // entries, and the second pick closes the panel.
            if (chosenNum == chooseLimit)
            {
                GameObject.Find("ProvideSuperBuff").transform.Find("Panel").gameObject.SetActive(false);
            }
            else
            {
                ShowPickListContent();
                return;
            }
        }
        //玩家进行了超级词条选择，回到地图界面

        if (BattleHandler.playerCurrentRoom.GetRoomType() == "Special")
        {
            // Weapon returns through a message box. Box may chain one more single-pick offer, and
            // that offer comes back through this same method.
            switch (SpecialRoomFunction.item)
            {
                case SpecialRoomFunction.ItemInFog.Weapon:
                    BattleHandler.SwapCanvas("BattleRoom", "SpecialRoom");
                    ConfirmAndMessage.MessageBox("特殊战斗胜利，谁人遗落的武器发出轻微的颤动，似是有人在向你致意...\n\n该处内容已完成，将自动离开此地", ConfirmAndMessage.MessageButtonEvents.BackToMap);
                    break;
                case SpecialRoomFunction.ItemInFog.Box:
                    // Needs at least 3 box tries, a roll within probArray2 at boxTryNum, and no
                    // bonus given yet. Setting shouldCloseBox means the bonus pick's own click
                    // ends in FinishBox.
                    if (SpecialRoomFunction.boxTryNum >= 3 && Random.Range(0f, 1f) <= SpecialRoomFunction.probArray2[SpecialRoomFunction.boxTryNum] && !SpecialRoomFunction.shouldCloseBox)
                    {
                        RandomSuperBuff("投入终有回报，你从匣中额外获得了：", 1, 2, 1);
                        SpecialRoomFunction.shouldCloseBox = true;
                    }
                    else
                    {
                        SpecialRoomFunction.FinishBox();
                    }
                    break;
            }
        }
        else if (BattleHandler.playerCurrentRoom.GetRoomType() != "Boss" && BattleHandler.playerCurrentRoom.GetRoomType() != "Spring")
        {
            switch (BattleHandler.playerCurrentMapLevel)
            {
                case 1:
                    BattleHandler.SwapCanvas("BattleRoom", "MapLevel1");
                    break;
                case 2:
                    BattleHandler.SwapCanvas("BattleRoom", "MapLevel2");
                    break;
                case 3:
                    BattleHandler.SwapCanvas("BattleRoom", "MapLevel3");
                    break;
                default:
                    break;
            }
        }
    }
}
