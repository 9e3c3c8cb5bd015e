/*
 * Button handlers for the map and room UI. A static helper spawns a floating text prefab. The
 * instance methods either open the quit confirmation or swap between the current room's scene and
 * the current level's map through BattleHandler.SwapCanvas, using the room type and map level held
 * as static state on BattleHandler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

//对于button面板的控制
public class ButtonPanelController : MonoBehaviour {

    //仅显示文字的淡出->主动出现
    public static void AppearOnlyText(Transform fatherTF, float positionX, float positionY, string content, float size) {
        // The prefab is loaded from Resources on every call and placed under fatherTF, so
        // positionX and positionY are relative to that parent. Its Animation is played only after
        // size, text and position are set.
        GameObject textContentApper = Instantiate(Resources.Load("Prefabs/Text_Appear", typeof(GameObject)) as GameObject, fatherTF);
        textContentApper.GetComponent<TextMeshProUGUI>().fontSize = size;
        textContentApper.GetComponent<TextMeshProUGUI>().text = content;
        textContentApper.transform.localPosition = new Vector3(positionX, positionY, 0);
        textContentApper.GetComponent<Animation>().Play();
    }
    public void TestButton() {
        SpecialRoomFunction.SpecialRoomInitialize();
    }

    public void GiveUp() {
        ConfirmAndMessage.ConfirmBox("确定要退出吗？已生成的关卡与当前进度将全部丢失。", ConfirmAndMessage.ConfirmButtonEvents.ExitMap);
    }
    //重新回到战场
    public void BackToRoom() {
        GameObject.Find("MapPanel").transform.Find("GiveUp").gameObject.SetActive(true);

        // A room type other than the five listed, or a level outside 1 to 3, leaves the matching
        // name empty when it reaches SwapCanvas.
        string sceneTitle = "";
        string sceneName = "";

        //获取要返回的场景名
        switch (BattleHandler.playerCurrentRoom.GetRoomType()) {
            case "Spring":
                sceneName = "SpringRoom";
                break;
            case "Special":
                sceneName = "SpecialRoom";
                break;
            case "AdvancedBattle":
            case "NormalBattle":
            case "Boss":
                sceneName = "BattleRoom";
                break;
        }
        //获取层数以正确切换到对应地图
        switch (BattleHandler.playerCurrentMapLevel) {
            case 1:
                sceneTitle = "MapLevel1";
                break;
            case 2:
                sceneTitle = "MapLevel2";
                break;
            case 3:
                sceneTitle = "MapLevel3";
                break;
        }

        // Passes the map level name first and the room scene second, the reverse of SeeMap's
        // order.
        BattleHandler.SwapCanvas(sceneTitle, sceneName);
    }
    public void SeeMap() {
        // Hides the GiveUp child that BackToRoom shows. Transform.Find looks it up by name under
        // MapPanel.
        GameObject.Find("MapPanel").transform.Find("GiveUp").gameObject.SetActive(false);
        string sceneTitle = "";
        string sceneName = "";
        //切换到地图
        switch (BattleHandler.playerCurrentRoom.GetRoomType()) {
            case "Spring":
                sceneTitle = "SpringRoom";
                break;
            case "Special":
                sceneTitle = "SpecialRoom";
                break;
            case "AdvancedBattle":
            case "NormalBattle":
            case "Boss":
                sceneTitle = "BattleRoom";
                break;
        }

        switch (BattleHandler.playerCurrentMapLevel) {
            case 1:
                sceneName = "MapLevel1";
                break;
            case 2:
                sceneName = "MapLevel2";
                break;
            case 3:
                sceneName = "MapLevel3";
                break;
        }

        BattleHandler.SwapCanvas(sceneTitle, sceneName);
    }
}
