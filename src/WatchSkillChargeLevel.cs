/*
 * Keeps the three skill charge-level icons and cooldown labels in step with PlayerInfoHandler.
 * Each frame it compares the current values with cached ones and touches the UI only when a value
 * changed. A charge level picks a sprite by index, and a cooldown sets the label text and whether
 * the skill button can be pressed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WatchSkillChargeLevel : MonoBehaviour
{
    public Sprite[] spriteList;
    public GameObject[] watcherList;
    public GameObject[] skillList;
    public GameObject[] skillCDTextList;
    /// <summary>
    /// Starting at -1 makes the first frames write every icon and label, unless a tracked value is
    /// itself -1.
    /// </summary>
    private int lastS1Lv = -1;
    private int lastS2Lv = -1;
    private int lastS3Lv = -1;
    private int lastS1CD = -1;
    private int lastS2CD = -1;
    private int lastS3CD = -1;
    private void Update()
    {
        // Because of the else-if chain, at most one icon changes per frame. The others still
        // differ from their cached values and are handled in the following frames.
        if (lastS1Lv != PlayerInfoHandler.currentSkill1ChargeLv)
        {
            lastS1Lv = PlayerInfoHandler.currentSkill1ChargeLv;
            // The charge level is used directly as the sprite index, so level 2 shows
            // spriteList[2].
            watcherList[0].GetComponent<Image>().sprite = spriteList[PlayerInfoHandler.currentSkill1ChargeLv];
        }
        else if (lastS2Lv != PlayerInfoHandler.currentSkill2ChargeLv)
        {
            lastS2Lv = PlayerInfoHandler.currentSkill2ChargeLv;
            watcherList[1].GetComponent<Image>().sprite = spriteList[PlayerInfoHandler.currentSkill2ChargeLv];
        }
        else if (lastS3Lv != PlayerInfoHandler.currentSkill3ChargeLv)
        {
            lastS3Lv = PlayerInfoHandler.currentSkill3ChargeLv;
            watcherList[2].GetComponent<Image>().sprite = spriteList[PlayerInfoHandler.currentSkill3ChargeLv];
        }

        if(lastS1CD != PlayerInfoHandler.currentSkill1CD)
        {
            lastS1CD = PlayerInfoHandler.currentSkill1CD;
            skillCDTextList[0].GetComponent<TextMeshProUGUI>().text = "CD: " + PlayerInfoHandler.currentSkill1CD;
            // Any nonzero cooldown disables the button; for example, CD 3 shows "CD: 3" and blocks
            // presses, and 0 enables it again. As with the icons, only one cooldown is processed
            // per frame.
            if (PlayerInfoHandler.currentSkill1CD != 0)
            {
                skillList[0].GetComponent<Button>().interactable = false;
            }
            else
            {
                skillList[0].GetComponent<Button>().interactable = true;
            }
        }
        else if (lastS2CD != PlayerInfoHandler.currentSkill2CD)
        {
            lastS2CD = PlayerInfoHandler.currentSkill2CD;
            skillCDTextList[1].GetComponent<TextMeshProUGUI>().text = "CD: " + PlayerInfoHandler.currentSkill2CD;
            if (PlayerInfoHandler.currentSkill2CD != 0)
            {
                skillList[1].GetComponent<Button>().interactable = false;
            }
            else
            {
                skillList[1].GetComponent<Button>().interactable = true;
            }
        }
        else if (lastS3CD != PlayerInfoHandler.currentSkill3CD)
        {
            lastS3CD = PlayerInfoHandler.currentSkill3CD;
            skillCDTextList[2].GetComponent<TextMeshProUGUI>().text = "CD: " + PlayerInfoHandler.currentSkill3CD;
            if (PlayerInfoHandler.currentSkill3CD != 0)
            {
                skillList[2].GetComponent<Button>().interactable = false;
            }
            else
            {
                skillList[2].GetComponent<Button>().interactable = true;
            }
        }
    }
}
