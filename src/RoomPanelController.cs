/*
 * Keeps the map's player icon over the current room and handles clicks on map rooms. Update checks
 * BattleHandler.playerCurrentRoom every frame and moves the icon when the room changes. ClickRoom
 * finds the clicked name among the current level's rooms and turns away Start and completed rooms
 * with a message. If the room is a forward or back link of the current room, it becomes current,
 * is marked completed, and its canvas opens by type; otherwise a message says it can't be reached
 * yet.
 */
using UnityEngine;
public class RoomPanelController : MonoBehaviour
{
    public GameObject playerIcon;
    /// <summary>
    /// The room the icon was last placed for, compared by reference with the current room.
    /// </summary>
    Room playerLastRoom;

    // Update is called once per frame
    void Update()
    {
        // The null check makes the first frame place the icon.
        if (playerLastRoom == null || playerLastRoom != BattleHandler.playerCurrentRoom)
        {
            playerLastRoom = BattleHandler.playerCurrentRoom;
            refreshPlayerIcon();
        }
    }

    private void refreshPlayerIcon()
    {
        // Places the icon 30 units above the UI object that has the room's name, at z 0.
        playerIcon.transform.localPosition = new Vector3(
            GameObject.Find(BattleHandler.playerCurrentRoom.GetRoomName()).transform.localPosition.x,
            GameObject.Find(BattleHandler.playerCurrentRoom.GetRoomName()).transform.localPosition.y + 30,
            0);
    }

    public void ClickRoom(string clickedRoomName)
    {
        string currentCanvasName = "";

        //获取玩家选择房间
        Room clickedRoom = null;
        // The map level picks both the room lookup and the canvas to swap away from.
        switch (BattleHandler.playerCurrentMapLevel)
        {
            case 1:
                clickedRoom = BattleHandler.GetLv1Room(clickedRoomName);
                currentCanvasName = "MapLevel1";
                break;
            case 2:
                clickedRoom = BattleHandler.GetLv2Room(clickedRoomName);
                currentCanvasName = "MapLevel2";
                break;
            case 3:
                clickedRoom = BattleHandler.GetLv3Room(clickedRoomName);
                currentCanvasName = "MapLevel3";
                break;
            default:
                break;
        }
        Debug.Log("clicked: " + clickedRoom.GetRoomName());

        //Start房间判断
        if (clickedRoom.GetRoomName() == "Start")
        {
            ConfirmAndMessage.MessageBox("这是你的启程之地\n手中的提灯散发出让你安心的光芒，试着向深处前进吧", ConfirmAndMessage.MessageButtonEvents.Default);
            return;
        }

        //如果目标房间已经完成，则不做任何事情
        if (clickedRoom.GetHasCompleted())
        {
            ConfirmAndMessage.MessageBox("该处地点已完成", ConfirmAndMessage.MessageButtonEvents.Default);
            return;
        }

        //判断点击的房间是否与当前房间连接

        foreach (Room r in BattleHandler.playerCurrentRoom.GetLinkingRoom())
        {
            if (r.GetRoomName() == clickedRoom.GetRoomName())
            {
                Debug.Log("连接中的正向房");
                // The current room and the completed flag change before the new panel opens.
                BattleHandler.playerCurrentRoom = clickedRoom;
                clickedRoom.SetHasCompleted(true);
                Debug.Log("当前所处的房间类型: " + clickedRoom.GetRoomType());

                //根据房间地图类型，调出面板
                switch (r.GetRoomType())
                {
                    case "Spring":
                        Debug.Log("go to spring room");
                        BattleHandler.SwapCanvas(currentCanvasName, "SpringRoom");
                        SpringRoomFunction.SpringRoomInitialize();
                        break;
                    case "Special":
                        Debug.Log("go to special room");
                        BattleHandler.SwapCanvas(currentCanvasName, "SpecialRoom");
                        SpecialRoomFunction.SpecialRoomInitialize();
                        break;
                    case "AdvancedBattle":
                    case "NormalBattle":
                    case "Boss":
                        Debug.Log("go to battle/boss room");
                        // The battle room is set up for this room before its canvas is shown.
                        BattleHandler.BattleRoomInitialize(r.GetRoomName());
                        BattleHandler.SwapCanvas(currentCanvasName, "BattleRoom");
                        break;
                }
                return;
            }
        }
        // Back links follow the same steps as forward links.
        foreach (Room r in BattleHandler.playerCurrentRoom.GetLinkingBackRoom())
        {
            if (r.GetRoomName() == clickedRoom.GetRoomName())
            {
                Debug.Log("连接中的逆向房");
                BattleHandler.playerCurrentRoom = clickedRoom;
                clickedRoom.SetHasCompleted(true);
                Debug.Log("当前所处的房间类型: " + clickedRoom.GetRoomType());

                //根据房间地图类型，调出面板
                switch (r.GetRoomType())
                {
                    case "Spring":
                        Debug.Log("go to spring room");
                        BattleHandler.SwapCanvas(currentCanvasName, "SpringRoom");
                        SpringRoomFunction.SpringRoomInitialize();
                        break;
                    case "Special":
                        Debug.Log("go to special room");
                        BattleHandler.SwapCanvas(currentCanvasName, "SpecialRoom");
                        SpecialRoomFunction.SpecialRoomInitialize();
                        break;
                    case "AdvancedBattle":
                    case "NormalBattle":
                    case "Boss":
                        Debug.Log("go to battle/boss room");
                        BattleHandler.BattleRoomInitialize(r.GetRoomName());
                        BattleHandler.SwapCanvas(currentCanvasName, "BattleRoom");
                        break;
                }
                return;
            }
        }
        // The click leaves the current room as it was, so the icon is put back over it before the
        // message.
        refreshPlayerIcon();
        ConfirmAndMessage.MessageBox("该处地点暂时无法前往", ConfirmAndMessage.MessageButtonEvents.Default);
    }
}
