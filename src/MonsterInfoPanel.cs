/*
 * Slides a monster info panel in and out along x when its button is clicked, and fills its text
 * from MonsterHandler's current state. Each click starts one coroutine that moves the panel by end
 * minus start over time × 50 fixed-update steps. finished stays false while the panel moves, so
 * clicks in the meantime are ignored, and isHiding flips only when a slide completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MonsterInfoPanel : MonoBehaviour
{
    /// <summary>
    /// start and end matter only through end - start, because each slide begins at the panel's
    /// current x. Example: start -400, end 0 and time 0.5 give 25 steps of 16.
    /// </summary>
    public float start, end, time;
    public GameObject infoText;
    private RectTransform rtc;
    bool isHiding;
    bool finished;


    // Start is called before the first frame update
    void Start()
    {
        rtc = this.gameObject.GetComponent<RectTransform>();
        // The panel is assumed to begin in its hidden position.
        isHiding = true;
        finished = true;
    }

    public void ClickMonsterInfoPanelButton()
    {
        if (isHiding && finished)
        {
            StartCoroutine(PanelExist(start, end));
            // The text is filled as the slide begins, with values from the moment of the click.
            UpdateInfoText();

        }
        else if (!isHiding && finished)
        {
            StartCoroutine(PanelClose(start, end));
        }
    }


    private void UpdateInfoText()
    {
        WatchShadowValue.RefreshShadowLevel();
        // Defences are shown as the buffed value, the same product GetMonsterPdefRate and
        // GetMonsterMdefRate use, not as rates. The attack chance shows currAtkProb alone, so 0.35
        // prints as 35.00.
        string str = string.Format("当前属性：\n" +
                                    "攻击力\t\t{0}\n" +
                                    "生命值\t\t{1}\n" +
                                    "物理防御\t\t{2}\n" +
                                    "魔法防御\t\t{3}\n\n" +
                                    "当前攻击欲望：{4}%\n\n",
                                MonsterHandler.GetMonsterAtk(), 
                                MonsterHandler.GetMonsterHp(),
                                MonsterHandler.currMonsterPdef * (1f + MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.pDef) - MonsterHandler.monsterBM.GetDebuffSum(BuffManager.DebuffType.pDef)), 
                                MonsterHandler.currMonsterMdef * (1f + MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.mDef) - MonsterHandler.monsterBM.GetDebuffSum(BuffManager.DebuffType.mDef)), 
                                (MonsterHandler.currAtkProb * 100).ToString("F2"));

        if (MonsterHandler.currentMonster.buffList.Count != 0)
        {
            str += "当前词条：\n";
            for (int i = 0; i < MonsterHandler.currentMonster.buffList.Count; i++)
            {
                str += MonsterHandler.currentMonster.buffList[i] + "\n";
            }
            str += "\n";
        }
        else
        {
            str += "当前无词条\n\n";
        }

        str += "攻击与技能描述：\n";
        for (int i = 0; i < MonsterHandler.currentMonster.skillList.Count; i++)
        {
            str += MonsterHandler.currentMonster.skillList[i] + "\n";
        }

        infoText.GetComponent<TextMeshProUGUI>().text = str;
    }

    private IEnumerator PanelClose(float start, float end)
    {
        finished = false;
        // Equals end - start divided by the step count.
        float deltaPos = (-start - (-end)) / (time * 50);
        for (int i = 0; i < time * 50; i++)
        {
            rtc.localPosition = new Vector3(rtc.localPosition.x - deltaPos, rtc.localPosition.y, 0f);
            yield return new WaitForFixedUpdate();
        }
        finished = true;
        isHiding = true;
    }

    private IEnumerator PanelExist(float start, float end)
    {
        finished = false;
        float deltaPos = (-start - (-end)) / (time * 50);
        for (int i = 0; i < time * 50; i++)
        {
            rtc.localPosition = new Vector3(rtc.localPosition.x + deltaPos, rtc.localPosition.y, 0f);
            yield return new WaitForFixedUpdate();
        }
        finished = true;
        isHiding = false;
    }
}
