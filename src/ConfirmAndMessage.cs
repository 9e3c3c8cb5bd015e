/*
 * Drives two popup panels under a scene object named ConfirmAndMessage: a message panel with one
 * button, and a confirm panel with a ConfirmButton. Callers pass the text and an enum value.
 * MessageBox or ConfirmBox then clears the button's runtime listeners, attaches the matching
 * static handler and shows the panel. Each handler detaches itself when it runs. Three of them
 * swap the room canvas back to the current map level, while ExitMap resets the player and loads
 * scene 1. GameObject.Find only returns active objects, so the ConfirmAndMessage root must be
 * active; Transform.Find also reaches the inactive panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
public class ConfirmAndMessage : MonoBehaviour
{
    /// <summary>
    /// Each value selects one handler that ConfirmBox attaches to the confirm button.
    /// </summary>
    public enum ConfirmButtonEvents
    {
        ExitMap,
        QuitSpecialRoom,
        QuitSpringRoom
    }
    /// <summary>
    /// Default attaches nothing, so only the panel's own persistent call runs; each other value
    /// picks one handler in MessageBox.
    /// </summary>
    public enum MessageButtonEvents
    {
        Default,
        BackToMap,
        RefreshBox,
        FinishBox,
    }
    /// <summary>
    /// First clears the listeners that earlier calls added, so only the handler for this call runs;
    /// the panel's own persistent call stays.
    /// </summary>
    public static void MessageBox(string message, MessageButtonEvents messageEvent)
    {
        GameObject messa = GameObject.Find("ConfirmAndMessage").transform.Find("MessagePanel").gameObject;
        GameObject button = GameObject.Find("ConfirmAndMessage").transform.Find("MessagePanel/Button").gameObject;
        messa.GetComponentInChildren<TextMeshProUGUI>().text = message;
        button.GetComponent<Button>().onClick.RemoveAllListeners();
        switch(messageEvent)
        {
            case MessageButtonEvents.BackToMap:
                button.GetComponent<Button>().onClick.AddListener(BackToMap);
                break;
            case MessageButtonEvents.RefreshBox:
                button.GetComponent<Button>().onClick.AddListener(SpecialRoomFunction.RefreshBox);
                break;
            case MessageButtonEvents.FinishBox:
                button.GetComponent<Button>().onClick.AddListener(SpecialRoomFunction.FinishBox);
                break;
        }
        messa.SetActive(true);
    }
    public static void ConfirmBox(string message,ConfirmButtonEvents confirmEvent)
    {
        GameObject confirm = GameObject.Find("ConfirmAndMessage").transform.Find("ConfirmPanel").gameObject;
        // The panel is activated before the text lookup because GetComponentInChildren without
        // includeInactive only searches active objects.
        confirm.SetActive(true);
        confirm.GetComponentInChildren<TextMeshProUGUI>().text = message;
        Button button = confirm.transform.Find("ConfirmButton").gameObject.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        switch(confirmEvent)
        {
            
            case ConfirmButtonEvents.ExitMap:
                button.onClick.AddListener(ExitMap);
                break;
            case ConfirmButtonEvents.QuitSpecialRoom:
                button.onClick.AddListener(QuitSpecialRoom);
                break;
            case ConfirmButtonEvents.QuitSpringRoom:
                button.onClick.AddListener(QuitSpringRoom);
                break;
        }
    }

    private static void BackToMap()
    {
        // The target canvas name is built from the level; for example, level 2 gives MapLevel2.
        BattleHandler.SwapCanvas("SpecialRoom", "MapLevel" + BattleHandler.playerCurrentMapLevel);
        GameObject.Find("ConfirmAndMessage").transform.Find("MessagePanel/Button").gameObject.GetComponent<Button>().onClick.RemoveListener(BackToMap);
    }
    private static void ExitMap()
    {
        GetConfirmButton().onClick.RemoveListener(ExitMap);
        PlayerInfoHandler.ResetPlayer();
        GameObject.Find("ConfirmAndMessage").transform.Find("ConfirmPanel").gameObject.SetActive(false);
        // Build index 1 is loaded only after the player reset and after the panel is hidden.
        SceneManager.LoadScene(1);
    }

    private static void QuitSpecialRoom()
    {
        
        GetConfirmButton().onClick.RemoveListener(QuitSpecialRoom);
        BattleHandler.SwapCanvas("SpecialRoom", "MapLevel"+BattleHandler.playerCurrentMapLevel);
    }
    private static void QuitSpringRoom()
    {
        GetConfirmButton().onClick.RemoveListener(QuitSpringRoom);
        BattleHandler.SwapCanvas("SpringRoom","MapLevel"+BattleHandler.playerCurrentMapLevel);
    }
    private static Button GetConfirmButton()
    {
        return GameObject.Find("ConfirmAndMessage").transform.Find("ConfirmPanel/ConfirmButton").gameObject.GetComponent<Button>();
    }

}
