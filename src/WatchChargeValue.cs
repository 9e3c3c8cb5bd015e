/*
 * Unity component that fills a Slider on the same object with one skill's progress toward its next
 * charge level. The target text picks which skill's state is read from PlayerInfoHandler. Progress
 * is the current charge value divided by the requirement of the next level, and a skill at level 3
 * shows full.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchChargeValue : MonoBehaviour
{
    /// <summary>
    /// Skill1/2/3
    /// </summary>
    public string target;
    /// <summary>
    /// Charge level read this frame; levels 0 to 3 are handled, and any other value leaves result
    /// unchanged.
    /// </summary>
    int currentChargeLv;
    /// <summary>
    /// Kept between frames, so a target of Skill4 or an unknown name keeps showing the last value,
    /// which starts at 0.
    /// </summary>
    float result;

    private void Update()
    {
        switch (target)
        {
            case "Skill1":
                currentChargeLv = PlayerInfoHandler.currentSkill1ChargeLv;
                switch (currentChargeLv)
                {
                    // Level 0 divides by the level-1 requirement, level 1 by the level-2
                    // requirement and so on, so the bar always measures the step toward the next
                    // level.
                    case 0:
                        result = PlayerInfoHandler.currentSkill1ChargeVal / PlayerInfoHandler.skill1ChargeLv1Req;
                        break;
                    case 1:
                        result = PlayerInfoHandler.currentSkill1ChargeVal / PlayerInfoHandler.skill1ChargeLv2Req;
                        break;
                    case 2:
                        result = PlayerInfoHandler.currentSkill1ChargeVal / PlayerInfoHandler.skill1ChargeLv3Req;
                        break;
                    // Level 3 is the top level, so the bar is drawn full.
                    case 3:
                        result = 1;
                        break;
                }
                break;
            case "Skill2":
                currentChargeLv = PlayerInfoHandler.currentSkill2ChargeLv;
                switch (currentChargeLv)
                {
                    case 0:
                        result = PlayerInfoHandler.currentSkill2ChargeVal / PlayerInfoHandler.skill2ChargeLv1Req;
                        break;
                    case 1:
                        result = PlayerInfoHandler.currentSkill2ChargeVal / PlayerInfoHandler.skill2ChargeLv2Req;
                        break;
                    case 2:
                        result = PlayerInfoHandler.currentSkill2ChargeVal / PlayerInfoHandler.skill2ChargeLv3Req;
                        break;
                    case 3:
                        result = 1;
                        break;
                }
                break;
            case "Skill3":
                currentChargeLv = PlayerInfoHandler.currentSkill3ChargeLv;
                switch (currentChargeLv)
                {
                    case 0:
                        result = PlayerInfoHandler.currentSkill3ChargeVal / PlayerInfoHandler.skill3ChargeLv1Req;
                        break;
                    case 1:
                        result = PlayerInfoHandler.currentSkill3ChargeVal / PlayerInfoHandler.skill3ChargeLv2Req;
                        break;
                    case 2:
                        result = PlayerInfoHandler.currentSkill3ChargeVal / PlayerInfoHandler.skill3ChargeLv3Req;
                        break;
                    case 3:
                        result = 1;
                        break;
                }
                break;
            // Skill4 has no body, so its bar keeps the previous result.
            case "Skill4":
                break;
        }

        // GetComponent runs every frame, and the object must carry a Slider.
        gameObject.GetComponent<Slider>().value = result;
    }
}
