/*
 * Fills and shows the spring room's shared Description panel while the mouse is over an option
 * object, and hides it on exit. The panel is a sibling named "Description", and its text is chosen
 * by this object's name. For Option3 the text follows SpringRoomFunction.option3ClickNum, so it
 * describes the next purchase's price and reward. Text is set only on map level 1; elsewhere the
 * panel shows whatever text it last held.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpringRoomOptionDes : MonoBehaviour
{
    private void OnMouseEnter()
    {
        // Transform.Find also returns inactive children, so the hidden panel is found.
        GameObject description = gameObject.transform.parent.Find("Description").gameObject;
        switch (gameObject.name)
        {
            case "Option1":
                {
                    if (BattleHandler.playerCurrentMapLevel == 1)
                    {
                        description.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "消耗75微光残片，回复30%最大生命值";
                    }
                    break;
                }
            case "Option2":
                {
                    if (BattleHandler.playerCurrentMapLevel == 1)
                    {
                        description.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "消耗100微光残片，从5个随机1级词条中选择一个";
                    }
                    break;
                }
            case "Option3":
                {
                    if (BattleHandler.playerCurrentMapLevel == 1)
                    {
                        switch (SpringRoomFunction.option3ClickNum)
                        {
                            case 0:
                                {
                                    description.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "消耗30微光残片，获得10经验值，并解锁下一级选项";
                                    break;
                                }
                            case 1:
                                {
                                    description.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "消耗60微光残片，获得20经验值，并解锁下一级选项";
                                    break;
                                }
                            case 2:
                                {
                                    description.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "消耗90微光残片，获得30经验值";
                                    break;
                                }
                        }
                    }
                    break;
                }
        }

        // The panel is shown even when no case matched, keeping its previous text.
        description.SetActive(true);
    }
    private void OnMouseExit()
    {
        gameObject.transform.parent.Find("Description").gameObject.SetActive(false);
    }
}
