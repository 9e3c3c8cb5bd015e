/*
 * Drives the result panel buttons. Win hides its panel and opens a SuperBuff offer whose size,
 * level and number of picks depend on the current room type. Lose hides its panel and loads scene
 * index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultPanelButtonFunction : MonoBehaviour
{
    public void ButtonClick_WinPanel()
    {
        GameObject.Find("ResultPanelWin").SetActive(false);
        //判断当前房间类型
        if (BattleHandler.playerCurrentRoom.GetRoomType() == "Boss")
        {
            // Arguments are title, entries offered, level and picks: the Boss offers 3 entries at
            // level 2, and the player picks 1.
            ProvideSuperBuff.RandomSuperBuff("选择1个随机<color=#D030FF>2级词条</color>", 3, 2, 1);
        }
        else if (BattleHandler.playerCurrentRoom.GetRoomType() == "AdvancedBattle")
        {
            // Three level 1 entries with two picks, so the panel redraws once before it closes.
            ProvideSuperBuff.RandomSuperBuff("选择2个随机<color=#00CC00>1级词条</color>", 3, 1, 2);
        }
        else if (BattleHandler.playerCurrentRoom.GetRoomType() == "NormalBattle")
        {
            ProvideSuperBuff.RandomSuperBuff("选择1个随机<color=#00CC00>1级词条</color>", 3, 1, 1);
        }
        else if (BattleHandler.playerCurrentRoom.GetRoomType() == "Special")
        {
            // Branches on the battle type chosen inside the special room. Any other value, like a
            // Spring room, opens no offer.
            if (SpecialRoomFunction.selectedBattleRoomType == "NormalBattle")
            {
                // Special rooms offer a single perk: level 1 after a normal battle, level 2 after
                // an advanced one.
                ProvideSuperBuff.RandomSuperBuff("获得了武器中残余的<color=#00CC00>些许</color>力量", 1, 1, 1);
            }
            else if (SpecialRoomFunction.selectedBattleRoomType == "AdvancedBattle")
            {
                ProvideSuperBuff.RandomSuperBuff("获得了武器中残余的<color=#D030FF>许多</color>力量", 1, 2, 1);
            }
        }
    }

    public void ButtonClick_LosePanel()
    {
        GameObject.Find("ResultPanelLose").SetActive(false);
        SceneManager.LoadScene(1);//回到初始界面
    }
}
