/*
 * Shows a yes/no dialog on the map and acts on the answer. ActiveAndSet disables the player's
 * Movement2D, stores a type key and shows the box with text. It relies on static references filled
 * in Start, so an instance must have started first. Confirm and Cancel both re-enable movement.
 * Confirm loads scene 2 for "cave" or scene 1 for "exit"; any other key does nothing more.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class DialogBehaviour : MonoBehaviour
{
    static string confirmType;
    static GameObject dialogBox;
    static GameObject dialogText;

    void Start()
    {
        dialogBox = GameObject.Find("Dialog").transform.Find("DialogBox").gameObject;
        dialogText = dialogBox.transform.Find("DialogText").gameObject;
    }

    public void Cancel()
    {
        dialogBox.SetActive(false);
        GameObject.Find("BlankPlayerObject").GetComponent<Movement2D>().enabled = true;
        
    }

    public void Confirm()
    {
        GameObject.Find("BlankPlayerObject").GetComponent<Movement2D>().enabled = true;
        switch (confirmType)
        {
            case "cave":
                Debug.Log("enter cave.");
                // This hides the object this script sits on, not the stored dialogBox.
                gameObject.SetActive(false);
                // 进入战斗场景
                SceneManager.LoadScene(2);

                // 洞穴场景光照值满
                PlayerInfoHandler.currLightValue = PlayerInfoHandler.defMaxLightValue * PlayerInfoHandler.defInitLightValue;

                // 给战斗场景添加脚本
                GameObject.Find("BattleHandler").AddComponent<BattleHandler>();

                break;
            case "exit":
                Debug.Log("give up");
                SceneManager.LoadScene(1);
                break;
        }
    }

    public static void ActiveAndSet(string type, string text)
    {
        GameObject.Find("BlankPlayerObject").GetComponent<Movement2D>().enabled = false;
        confirmType = type;
        dialogBox.SetActive(true);
        dialogText.GetComponent<TextMeshProUGUI>().text = text;
    }
}
