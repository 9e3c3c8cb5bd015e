/*
 * Unity component that mirrors both combatants' health onto two sliders and two text labels every
 * frame. Start caches the Slider and TextMeshProUGUI components from the four assigned objects, so
 * those objects must carry them before Update runs. Health and shields are read from the static
 * PlayerInfoHandler and MonsterHandler state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WatchBothHealthValue : MonoBehaviour
{
    public GameObject playerHpBar;
    public GameObject playerHpValue;
    public GameObject monsterHpBar;
    public GameObject monsterHpValue;

    Slider playerSlider;
    Slider monsterSlider;
    TextMeshProUGUI playerText;
    TextMeshProUGUI monsterText;

    private void Start()
    {
        playerSlider = playerHpBar.GetComponent<Slider>();
        monsterSlider = monsterHpBar.GetComponent<Slider>();

        playerText = playerHpValue.GetComponent<TextMeshProUGUI>();
        monsterText = monsterHpValue.GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        playerSlider.maxValue = PlayerInfoHandler.GetPlayerHp();
        playerSlider.value = PlayerInfoHandler.currPlayerHp;
        // The shield total is added in brackets only when it is non-zero, e.g. 120 (30).
        if (PlayerInfoHandler.playerSM.GetShieldSum() != 0)
        {
            playerText.text = $"<color=#00FF00>{PlayerInfoHandler.currPlayerHp}</color> (<color=#E0E0E0>{PlayerInfoHandler.playerSM.GetShieldSum()}</color>)";
        }
        else
        {
            playerText.text = $"<color=#00FF00>{ PlayerInfoHandler.currPlayerHp}</color>";
        }
        // With no current monster, the monster bar and text keep whatever they last showed.
        if (MonsterHandler.currentMonster != null)
        {
            monsterSlider.maxValue = MonsterHandler.GetMonsterHp();
            monsterSlider.value = MonsterHandler.currMonsterHp;
            if (MonsterHandler.monsterSM.GetShieldSum() != 0)
            {
                monsterText.text = $"<color=#FF0000>{MonsterHandler.currMonsterHp}</color> (<color=#660033>{MonsterHandler.monsterSM.GetShieldSum()}</color>)";
            }
            else
            {
                monsterText.text = $"<color=#FF0000>{ MonsterHandler.currMonsterHp}</color>";
            }
        }

    }



    /// <summary>
    /// Only logs the outcome, and only during a stage; both checks run, so if both sides are at
    /// zero, both lines are logged.
    /// </summary>
    public void CheckWinOrLose()
    {
        if(PlayerInfoHandler.isInStage)
        {
            if (PlayerInfoHandler.currPlayerHp <= 0)
            {
                // lose
                Debug.Log("Player lose!");
            }

            if (MonsterHandler.currMonsterHp <= 0)
            {
                // win
                Debug.Log("Player win!");
            }
        }

    }
}
