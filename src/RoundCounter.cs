/*
 * Counts battle rounds from 1 and shows the count in the text object tagged RoundCounter. Reset
 * must run before NextRound, because only Reset looks up that text.
 */
using TMPro;
using UnityEngine;

public class RoundCounter
{
    private int roundNum;
    private TextMeshProUGUI roundText;
    public RoundCounter()
    {
        roundNum = 1;
    }
    public void Reset()
    {
        roundNum = 1;
        roundText = GameObject.FindGameObjectWithTag("RoundCounter").GetComponent<TextMeshProUGUI>();
        roundText.text = roundNum.ToString();
    }

    public void NextRound()
    {
        //回合计数加1
        this.roundNum += 1;
        roundText.text = roundNum.ToString();
    }

    //提供获取当前回合数的方法
    public int GetRoundNum()
    {
        return this.roundNum;
    }
}
