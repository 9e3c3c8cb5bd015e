/*
 * Shows a floating description box that follows the mouse while the pointer is over the object
 * this component is on. Start finds the shared "DescriptionBox" image and "DescriptionText" label
 * by name and hides them. OnMouseEnter shows them and fills the text according to the object's
 * tag. While the image is enabled, Update moves the box to the cursor each frame, and OnMouseExit
 * hides both again. For skill blocks the text combines name, level, charge level and progress
 * toward the next charge level, which CalculateNextChargePercent computes from PlayerInfoHandler
 * values. The box is looked up by name, so every instance of this component drives the same box.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowDescriptionByMouseOver : MonoBehaviour
{
    private Image descripBoxImage;
    private TMPro.TextMeshProUGUI descripText;

    /// <summary>
    /// RectTransform of the same DescriptionBox object; its localPosition follows the mouse and its
    /// width is set per tag on hover.
    /// </summary>
    private RectTransform rtc;
    /// <summary>
    /// Canvas size that screen coordinates are mapped into; these must match the canvas holding the
    /// box, or the box drifts away from the cursor.
    /// </summary>
    public int canvasWidth = 800;
    public int canvasHeight = 450;
    private float mouseX;
    private float mouseY;
    private float rtcX;
    private float rtcY;

    /// <summary>
    /// Scratch values rebuilt on each skill-block hover and used only to format the description
    /// text.
    /// </summary>
    private string heading;
    private string body;
    private int sLv;
    private int sChargeLv;
    private string nextChargePercent;

    //This script is used to control the display of compact description box.
    //The compact description box is shown when mouse hovers over a compact object and will give a brief description of the object.
    //In order to use this script, the object itself should be tagged as "SkillBlock"/"BuffIcon".

    //It will be used for the buff icons and the skill blocks.
    void Start()
    {
        // GameObject.Find only returns active objects, so both the box and the text must be active
        // when Start runs; they are hidden just afterwards.
        descripBoxImage = GameObject.Find("DescriptionBox").GetComponent<Image>();
        descripText = GameObject.Find("DescriptionText").GetComponent<TMPro.TextMeshProUGUI>();

        rtc = GameObject.Find("DescriptionBox").GetComponent<RectTransform>();

        // Both stay hidden until the first hover.
        descripBoxImage.enabled = false;
        descripText.enabled = false;
    }
    void Update()
    //When descripBoxImage is activated, it will update its position according to the mouse.
    {
        // The enabled flag of the image doubles as the "box is showing" state, so no positioning
        // work is done while it is hidden.
        if (descripBoxImage.enabled == true)
        {
            mouseX = Input.mousePosition.x;
            mouseY = Input.mousePosition.y;

            //The below code is a mapping function from coordinate in screen size to coordinate in canvas size.
            rtcX = ((2 * mouseX / Screen.width) - 1) * canvasWidth / (2) + 5; //The added number is to make the effect more smooth
            // Maps screen 0..Screen.width to -canvasWidth/2..+canvasWidth/2, which suits a
            // localPosition measured from the canvas centre. For example, with Screen.width 1600
            // and mouseX 1200: 2*1200/1600 - 1 = 0.5, times 800/2 gives 200, plus 5 gives 205.
            rtcY = ((2 * mouseY / Screen.height) - 1) * canvasHeight / (2) + 5;

            rtc.localPosition = new Vector3(rtcX, rtcY, 0);

        }

    }

    /// <summary>
    /// Unity calls this when the pointer enters this object's collider. With a tag other than
    /// SkillBlock or BuffIcon, the box still appears, but with its previous text and width.
    /// </summary>
    public void OnMouseEnter()
    //When mouse enters, activate descripBoxImage and descripText. Find their info from object's description.
    {
        descripBoxImage.enabled = true;
        descripText.enabled = true;
        switch (this.gameObject.tag)
        {
            case "SkillBlock":
                {
                    // Skill blocks get a 195-unit-wide box for the multi-part text, and buff icons
                    // get 70.
                    rtc.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 195);
                    // Only Skill1 to Skill3 are handled. Any other name leaves heading, body and
                    // levels as they were after the previous skill hover.
                    switch (gameObject.name)
                    {
                        case "Skill1":
                            // The "phy" style picks the physical name and description. Any other
                            // style value falls through to the magical ones.
                            heading = PlayerInfoHandler.playerStyle == "phy" ? PlayerSkills.phySkill1Name : PlayerSkills.magSkill1Name;
                            body = PlayerInfoHandler.playerStyle == "phy" ? PlayerSkills.phySkill1Des : PlayerSkills.magSkill1Des;
                            sLv = PlayerInfoHandler.skill1Lv;
                            sChargeLv = PlayerInfoHandler.currentSkill1ChargeLv;
                            nextChargePercent = CalculateNextChargePercent("Skill1", sChargeLv);
                            break;
                        case "Skill2":
                            heading = PlayerInfoHandler.playerStyle == "phy" ? PlayerSkills.phySkill2Name : PlayerSkills.magSkill2Name;
                            body = PlayerInfoHandler.playerStyle == "phy" ? PlayerSkills.phySkill2Des : PlayerSkills.magSkill2Des;
                            sLv = PlayerInfoHandler.skill2Lv;
                            sChargeLv = PlayerInfoHandler.currentSkill2ChargeLv;
                            nextChargePercent = CalculateNextChargePercent("Skill2", sChargeLv);
                            break;
                        case "Skill3":
                            heading = PlayerInfoHandler.playerStyle == "phy" ? PlayerSkills.phySkill3Name : PlayerSkills.magSkill3Name;
                            body = PlayerInfoHandler.playerStyle == "phy" ? PlayerSkills.phySkill3Des : PlayerSkills.magSkill3Des;
                            sLv = PlayerInfoHandler.skill3Lv;
                            sChargeLv = PlayerInfoHandler.currentSkill3ChargeLv;
                            nextChargePercent = CalculateNextChargePercent("Skill3", sChargeLv);
                            break;
                    }
                    // The first line holds heading, level, charge level and percentage, and the
                    // body goes on the second line. At charge level 3 the percentage field is
                    // "Max", so it reads "Max%".
                    descripText.text = string.Format("{0} - Lv:{1} - 充能:{2} - {3}%\n{4}", heading, sLv, sChargeLv, nextChargePercent, body);
                    break;
                }
            case "BuffIcon":
                {
                    rtc.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 70);
                    // A buff icon's description is just its GameObject name.
                    descripText.text = this.gameObject.name;
                    break;
                }
        }

    }

    /// <summary>
    /// Hides the box, which also stops Update from repositioning it.
    /// </summary>
    public void OnMouseExit()
    //When mouse exits, disable descripBoxImage and descripText.
    {
        descripBoxImage.enabled = false;
        descripText.enabled = false;
    }

    /// <summary>
    /// Returns progress toward the next charge level as a percentage with two decimals. For
    /// example, currentSkill1ChargeVal 30 against skill1ChargeLv1Req 120 gives 30*100f/120 = 25, so
    /// the result is "25.00". Level 3 gives "Max". A charge level outside 0 to 3, or a skill name
    /// such as "Skill4", returns an empty string.
    /// </summary>
    private string CalculateNextChargePercent(string skill, int currentChargeLv)
    {
        string nextChargePercent = "";
        switch (skill)
        {
            case "Skill1":
                {
                    switch (currentChargeLv)
                    {
                        case 0:
                            // Multiplying by 100f makes the division floating-point even when both
                            // operands are integers. Each charge level divides by the requirement
                            // for the level after it.
                            nextChargePercent = (PlayerInfoHandler.currentSkill1ChargeVal * 100f / PlayerInfoHandler.skill1ChargeLv1Req).ToString("F2");
                            break;
                        case 1:
                            nextChargePercent = (PlayerInfoHandler.currentSkill1ChargeVal * 100f / PlayerInfoHandler.skill1ChargeLv2Req).ToString("F2");
                            break;
                        case 2:
                            nextChargePercent = (PlayerInfoHandler.currentSkill1ChargeVal * 100f / PlayerInfoHandler.skill1ChargeLv3Req).ToString("F2");
                            break;
                        case 3:
                            nextChargePercent = "Max";
                            break;
                    }
                }
                break;
            case "Skill2":
                {
                    switch (currentChargeLv)
                    {
                        case 0:
                            nextChargePercent = (PlayerInfoHandler.currentSkill2ChargeVal * 100f / PlayerInfoHandler.skill2ChargeLv1Req).ToString("F2");
                            break;
                        case 1:
                            nextChargePercent = (PlayerInfoHandler.currentSkill2ChargeVal * 100f / PlayerInfoHandler.skill2ChargeLv2Req).ToString("F2");
                            break;
                        case 2:
                            nextChargePercent = (PlayerInfoHandler.currentSkill2ChargeVal * 100f / PlayerInfoHandler.skill2ChargeLv3Req).ToString("F2");
                            break;
                        case 3:
                            nextChargePercent = "Max";
                            break;
                    }
                }
                break;
            case "Skill3":
                {
                    switch (currentChargeLv)
                    {
                        case 0:
                            nextChargePercent = (PlayerInfoHandler.currentSkill3ChargeVal * 100f / PlayerInfoHandler.skill3ChargeLv1Req).ToString("F2");
                            break;
                        case 1:
                            nextChargePercent = (PlayerInfoHandler.currentSkill3ChargeVal * 100f / PlayerInfoHandler.skill3ChargeLv2Req).ToString("F2");
                            break;
                        case 2:
                            nextChargePercent = (PlayerInfoHandler.currentSkill3ChargeVal * 100f / PlayerInfoHandler.skill3ChargeLv3Req).ToString("F2");
                            break;
                        case 3:
                            nextChargePercent = "Max";
                            break;
                    }
                }
                break;
            case "Skill4":
                {
                    break;
                }
        }
        return nextChargePercent;
    }
}
