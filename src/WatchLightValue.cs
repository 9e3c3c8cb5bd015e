/*
 * Unity component that shows the light value on a slider and a text label, derives the light level
 * from it and applies that level's rates to PlayerInfoHandler. The UI references are static so
 * that InitLightValue and CalculateLightLevel can run without an instance, but only Start sets
 * them, so Start must have run first. The level compares the value's fraction of the slider
 * maximum with the LV3 and LV2 thresholds. lastLevel makes UpdateLightLevel run only when that
 * level changes or on initialisation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WatchLightValue : MonoBehaviour {

    public GameObject go_DLPanel;
    public GameObject lightValue;
    public GameObject lightLevel;
	
    static Slider slider;
    static TextMeshProUGUI lightValueText;
    static TextMeshProUGUI lightLevelText;

    /// <summary>
    /// Level applied by the last UpdateLightLevel call; compared every frame to detect a change.
    /// </summary>
    static int lastLevel;

    private void Start()
    {
        lightValueText = lightValue.GetComponent<TextMeshProUGUI>();
        lightLevelText = lightLevel.GetComponent<TextMeshProUGUI>();

        slider = go_DLPanel.GetComponent<Slider>();
    }

	void Update()
    {
        // The slider maximum is not refreshed here; only InitLightValue sets it.
        slider.value = PlayerInfoHandler.currLightValue;
        lightValueText.text = PlayerInfoHandler.currLightValue.ToString();
        CalculateLightLevel();
    }


    /// <summary>
    /// 初始化光照值UI
    /// </summary>
    public static void InitLightValue()
    {
        slider.value = PlayerInfoHandler.currLightValue;
        lightValueText.text = PlayerInfoHandler.currLightValue.ToString();
        
        // The maximum is set before the level test because the test divides by it.
        slider.maxValue = PlayerInfoHandler.currMaxLightValue;

        // Checks the higher threshold first; a value of 70 out of a maximum of 100 is 0.7, which
        // gives level 2 if LV3 needs 0.8 and LV2 needs 0.5.
        if(PlayerInfoHandler.currLightValue / slider.maxValue >= PlayerInfoHandler.currReqLV3)
        {
            PlayerInfoHandler.currLVLevel = 3;
            lastLevel = 3;
        }
        else if(PlayerInfoHandler.currLightValue / slider.maxValue >= PlayerInfoHandler.currReqLV2)
        {
            PlayerInfoHandler.currLVLevel = 2;
            lastLevel = 2;
        }
        else
        {
            PlayerInfoHandler.currLVLevel = 1;
            lastLevel = 1;
        }

        // Called unconditionally, so the rates are applied even when the level equals a lastLevel
        // left over from earlier.
        UpdateLightLevel();
    }


    /// <summary>
    /// 根据当前光照值计算当前光照等级
    /// </summary>
    public static void CalculateLightLevel()
    {
        // Same threshold test as InitLightValue, run every frame from Update.
        if (PlayerInfoHandler.currLightValue / slider.maxValue >= PlayerInfoHandler.currReqLV3)
        {
            PlayerInfoHandler.currLVLevel = 3;
        }
        else if (PlayerInfoHandler.currLightValue / slider.maxValue >= PlayerInfoHandler.currReqLV2)
        {
            PlayerInfoHandler.currLVLevel = 2;
        }
        else
        {
            PlayerInfoHandler.currLVLevel = 1;
        }

        // Rates are recomputed only on a level change, so a heal bonus gained while the level
        // stays the same leaves currHealSpeed as it was until the next change or InitLightValue.
        if(lastLevel != PlayerInfoHandler.currLVLevel)
        {
            UpdateLightLevel();
            lastLevel = PlayerInfoHandler.currLVLevel;
        }
    }
    
    private static void UpdateLightLevel()
    {
        // Sets the label colour and copies the level's default skill charge and shadow cut speeds;
        // heal speed is the level default times (1 + HealEffectUp coefficient + heal buffs − heal
        // debuffs), e.g. 10 × (1 + 0.35 + 0.1 − 0) = 14.5.
        switch (PlayerInfoHandler.currLVLevel)
        {
            case 1:
                lightLevelText.text = "<color=#B3A4A4>Lv1</color>";
                PlayerInfoHandler.currSkillChargeSpeed = PlayerInfoHandler.defSkillChargeSpeed1;
                PlayerInfoHandler.currShadowCutSpeed = PlayerInfoHandler.defShadowCutSpeed1;
                PlayerInfoHandler.currHealSpeed = PlayerInfoHandler.defHealSpeed1
                    * (1 
                    + PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.HealEffectUp)
                    + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.heal) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.heal));
                break;
            case 2:
                lightLevelText.text = "<color=#FFFFFF>Lv2</color>";
                PlayerInfoHandler.currSkillChargeSpeed = PlayerInfoHandler.defSkillChargeSpeed2;
                PlayerInfoHandler.currShadowCutSpeed = PlayerInfoHandler.defShadowCutSpeed2;
                PlayerInfoHandler.currHealSpeed = PlayerInfoHandler.defHealSpeed2
                    * (1
                    + PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.HealEffectUp)
                    + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.heal) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.heal));
                break;
            case 3:
                lightLevelText.text = "<color=#FFFF00>Lv3</color>";
                PlayerInfoHandler.currSkillChargeSpeed = PlayerInfoHandler.defSkillChargeSpeed3;
                PlayerInfoHandler.currShadowCutSpeed = PlayerInfoHandler.defShadowCutSpeed3;
                PlayerInfoHandler.currHealSpeed = PlayerInfoHandler.defHealSpeed3
                    * (1
                    + PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.HealEffectUp)
                    + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.heal) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.heal));
                break;
            default:
                break;
        }
    }

    
}
