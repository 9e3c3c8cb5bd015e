/*
 * On the first Awake, builds a GameHandler root with PlayerInfoHandler, BattleHandler and
 * MonsterHandler children and keeps it across scene loads. The static hasCreated flag stops later
 * Awakes, for example after a scene reload, from making a second copy.
 */
using UnityEngine;

public class GameStarter : MonoBehaviour
{
    public static bool isNewPlayer = true;
    static bool hasCreated = false;
    private void Awake() {
        if (!hasCreated)
        {
            CreateGameHandler();
        }
    }

    void CreateGameHandler()
    {
        GameObject gameHandler = new GameObject("GameHandler");
        // 玩家信息处理器
        GameObject playerInfoHandler = new GameObject("PlayerInfoHandler");
        // This child is created without a component; only the other two get their handler scripts
        // here.
        GameObject battleHandler = new GameObject("BattleHandler");
        GameObject monsterHandler = new GameObject("MonsterHandler");

        battleHandler.transform.SetParent(gameHandler.transform);

        playerInfoHandler.AddComponent<PlayerInfoHandler>();
        playerInfoHandler.transform.SetParent(gameHandler.transform);
        monsterHandler.AddComponent<MonsterHandler>();  
        monsterHandler.transform.SetParent(gameHandler.transform);


        GameObject.DontDestroyOnLoad(gameHandler);
        hasCreated = true;
    }
}
