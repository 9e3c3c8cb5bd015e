/*
 * Slides this UI panel in and out horizontally on button clicks and, when it opens, fills it with
 * the player's current stats and experience. Two flags block a second slide while one is running
 * and pick the direction from where the panel last came to rest.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class PlayerInfoPanel : MonoBehaviour
{
    /// <summary>
    /// The difference between start and end sets the slide distance, and time is the slide duration
    /// in seconds at 50 fixed steps per second.
    /// </summary>
    public float start;
    public float end;
    public float time;
    public GameObject infoText;
    public GameObject expText1;
    public GameObject expText2;
    public GameObject expBar;
    private RectTransform rtc;
    // 是否是隐藏状态(这一状态最初始化是不属于在原位的)
    private bool isHiding;
    // 是否回退完成(或者是进入完成)
    private bool finished;

    // Start is called before the first frame update
    void Start()
    {
        rtc = this.gameObject.GetComponent<RectTransform>();
        // 初始化为隐藏状态
        isHiding = true;
        finished = true;
    }

    /// <summary>
    /// Clicks are ignored while a slide is running. The text is updated only on opening, so it
    /// shows values as of that click.
    /// </summary>
    public void ClickPlayerInfoPanelButton()
    {
        if (isHiding == true && finished == true)
        {
            StartCoroutine(PanelExist(start, end));
            UpdateInfoText();
        }
        else if (isHiding == false && finished == true)
        {
            StartCoroutine(PanelClose(start, end));
        }
    }

    void UpdateInfoText()
    {
        TextMeshProUGUI textMeshProUGUI_infoText = this.infoText.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI textMeshProUGUI_expText1 = this.expText1.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI textMeshProUGUI_expText2 = this.expText2.GetComponent<TextMeshProUGUI>();
        Slider slider_expBar = this.expBar.GetComponent<Slider>();

        // Attack, HP and crit go through the handler's getters, while defenses are scaled here
        // with buffs and not rounded, so they may print with decimals.
        textMeshProUGUI_infoText.text = string.Format("攻击力\t\t{0}\n生命值\t\t{1}\n物理防御\t\t{2}\n魔法防御\t\t{3}\n暴击率\t\t{4}\n暴击伤害\t\t{5}\n",
            PlayerInfoHandler.GetPlayerAtk(),
            PlayerInfoHandler.GetPlayerHp(),
            PlayerInfoHandler.pDef * (1 + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.pDef) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.pDef)),
            PlayerInfoHandler.mDef * (1 + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.mDef) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.mDef)),
            (PlayerInfoHandler.GetPlayerCriRate() * 100f).ToString("F2") + "%",
            (PlayerInfoHandler.GetPlayerCriDmg() * 100f).ToString("F2") + "%"
            );
        textMeshProUGUI_expText1.text = "Lv. " + PlayerInfoHandler.playerStageLevel.ToString();
        textMeshProUGUI_expText2.text = string.Format("{0} / {1}", PlayerInfoHandler.playerCurrentExp, PlayerInfoHandler.nextLevelExp);
        // maxValue is set before the value, so the value is not clamped to the old max.
        slider_expBar.maxValue = PlayerInfoHandler.nextLevelExp;
        slider_expBar.value = PlayerInfoHandler.playerCurrentExp;
    }

    IEnumerator PanelClose(float start,float end)
    {
        finished = false;
        // Step size is (end − start)/(time × 50); start 0, end 400 and time 1 give 50 steps of 8
        // units. The panel moves relative to its current position rather than to absolute start or
        // end positions.
        float delta = (-1 * start - (-1 * end)) / (time * 50);
        // One step per physics update; at Unity's default fixed timestep of 0.02 s, time × 50
        // steps last about time seconds. A fractional count rounds up, since the loop runs while i
        // is below it.
        for (int i = 0; i < time * 50; i++)
        {
            rtc.localPosition = new Vector3(rtc.localPosition.x - delta, rtc.localPosition.y, 0);
            yield return new WaitForFixedUpdate();
        }
        // The flags change only after the last step, and that re-enables the button.
        finished = true;
        isHiding = true;
    }

    IEnumerator PanelExist(float start, float end)
    {
        finished= false;
        // Same step size as PanelClose but added, so opening and closing move the same distance in
        // opposite directions.
        float delta = (-1 * start - (-1 * end)) / (time * 50);
        for (int i = 0; i < time * 50; i++)
        {
            rtc.localPosition = new Vector3(rtc.localPosition.x + delta, rtc.localPosition.y, 0);
            yield return new WaitForFixedUpdate();
        }
        finished= true;
        isHiding = false;
    }


}
