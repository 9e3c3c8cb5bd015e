/*
 * A plain class, not a component, that appends battle log lines to the TextMeshPro object named
 * Console. ConsoleInit must run first, since Write uses the text and scrollbar it finds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Console
{
    private TextMeshProUGUI consoleText;
    private Scrollbar scrollbar;
    public void ConsoleInit()
    {
        consoleText = GameObject.Find("Console").GetComponent<TextMeshProUGUI>();
        scrollbar = GameObject.Find("Console Scrollbar").GetComponent<Scrollbar>();
        consoleText.text = "【战斗开始】";
    }

    public void Write(string str)
    {
        consoleText.text = consoleText.text + "\n" + $"【回合{BattleHandler.roundCounter.GetRoundNum()}】" + str;
        scrollbar.value = -0.1f;
    }
}
