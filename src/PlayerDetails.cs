/*
 * Builds the character detail panel from the static values in PlayerInfoHandler. It fills one
 * TextMeshPro block with base stats and light-level settings, then a scrolling list with one
 * prefab instance per super buff the player holds. Nothing is cached between calls, so
 * RefreshPlayerDetails must be called again whenever those values change, and each call rebuilds
 * both the text and the list from scratch.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PlayerDetails : MonoBehaviour
{
    /// <summary>
    /// The child paths passed to Find below must exist under this object, since Find returns null
    /// and the following .gameObject access would then throw.
    /// </summary>
    public void RefreshPlayerDetails()
    {
        TextMeshProUGUI textMeshProUGUI = gameObject.transform.Find("BackGround/DataBackGround/DataText").gameObject.GetComponent<TextMeshProUGUI>();
        // Ratios are stored as fractions and shown as percentages with one decimal; a cRate of
        // 0.05 prints as "5.0".
        string basicInfo = string.Format("<size=10>角色基础属性</size>\n" +
            "角色等级：{0}\t\t攻击力：{1}\t最大生命值：{2}\n" +
            "物理防御：{3}\t魔法防御：{4}\n" +
            "暴击率：{5}%\t暴击伤害：{6}%", 
            PlayerInfoHandler.playerStageLevel,
            PlayerInfoHandler.atk,
            PlayerInfoHandler.maxPlayerHp,
            PlayerInfoHandler.pDef,
            PlayerInfoHandler.mDef,
            (PlayerInfoHandler.cRate * 100f).ToString("F1"),
            (PlayerInfoHandler.cDmg * 100f).ToString("F1"));
        // These start empty, so a light level outside 1 to 3 leaves the three entries blank
        // instead of failing.
        string healSpeedInfo = "";
        string shadowReduceSpeedInfo = "";
        string skillChargeSpeedInfo = "";
        // Each setting has one value per light level, and all three are shown separated by slashes
        // with the current level's value wrapped in a green color tag. Example: currLVLevel 2 with
        // heal speeds 0.01, 0.02 and 0.03 yields "1.00/<color=green>2.00</color>/3.00%最大生命值".
        switch (PlayerInfoHandler.currLVLevel)
        {
            case 1:
                healSpeedInfo = string.Format("<color=green>{0}</color>/{1}/{2}%最大生命值", 
                    (PlayerInfoHandler.defHealSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defHealSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defHealSpeed3 * 100f).ToString("F2"));
                shadowReduceSpeedInfo = string.Format("<color=green>{0}</color>/{1}/{2}%",
                    (PlayerInfoHandler.defShadowCutSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defShadowCutSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defShadowCutSpeed3 * 100f).ToString("F2"));
                skillChargeSpeedInfo = string.Format("<color=green>{0}</color>/{1}/{2}%",
                    (PlayerInfoHandler.defSkillChargeSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defSkillChargeSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defSkillChargeSpeed3 * 100f).ToString("F2"));
                break;
            case 2:
                healSpeedInfo = string.Format("{0}/<color=green>{1}</color>/{2}%最大生命值",
                    (PlayerInfoHandler.defHealSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defHealSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defHealSpeed3 * 100f).ToString("F2"));
                shadowReduceSpeedInfo = string.Format("{0}/<color=green>{1}</color>/{2}%",
                    (PlayerInfoHandler.defShadowCutSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defShadowCutSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defShadowCutSpeed3 * 100f).ToString("F2"));
                skillChargeSpeedInfo = string.Format("{0}/<color=green>{1}</color>/{2}%",
                    (PlayerInfoHandler.defSkillChargeSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defSkillChargeSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defSkillChargeSpeed3 * 100f).ToString("F2"));
                break;
            case 3:
                healSpeedInfo = string.Format("{0}/{1}/<color=green>{2}</color>%最大生命值",
                    (PlayerInfoHandler.defHealSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defHealSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defHealSpeed3 * 100f).ToString("F2"));
                shadowReduceSpeedInfo = string.Format("{0}/{1}/<color=green>{2}</color>%",
                    (PlayerInfoHandler.defShadowCutSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defShadowCutSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defShadowCutSpeed3 * 100f).ToString("F2"));
                skillChargeSpeedInfo = string.Format("{0}/{1}/<color=green>{2}</color>%",
                    (PlayerInfoHandler.defSkillChargeSpeed1 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defSkillChargeSpeed2 * 100f).ToString("F2"),
                    (PlayerInfoHandler.defSkillChargeSpeed3 * 100f).ToString("F2"));
                break;
        }
        // Light requirements are fractions shown as percentages, while max light and the restore
        // rate are printed as raw values with one decimal.
        string moreInfo = string.Format("<size=10>详细战斗配置</size>\n" +
            "光照等级要求：{0}%（2级）；{1}%（3级）\n" +
            "当前光照等级：{2}\t最大光照值：{3}\t光照值自动回复：{4}\n" +
            "当前治疗系数：{5}\n" +
            "当前暗影值削减系数：{6}\n" +
            "当前技能石充能系数：{7}", 
            (PlayerInfoHandler.currReqLV2 * 100f).ToString("F1"),
            (PlayerInfoHandler.currReqLV3 * 100f).ToString("F1"),
            PlayerInfoHandler.currLVLevel,
            PlayerInfoHandler.currMaxLightValue.ToString("F1"),
            PlayerInfoHandler.defLVRestore.ToString("F1"),
            healSpeedInfo,
            shadowReduceSpeedInfo,
            skillChargeSpeedInfo);
        // The two blocks, separated by a blank line, replace any previous text entirely.
        textMeshProUGUI.text = basicInfo + "\n\n" + moreInfo;

        // 增益被动加载
        GameObject _superBuff = Resources.Load("Prefabs/SuperBuff") as GameObject;
        // Container that receives one row per super buff, built from the SuperBuff prefab loaded
        // from Resources just above.
        GameObject _superBuffContent = gameObject.transform.Find("BackGround/SuperBuffScrollView/Viewport/Content").gameObject;
        // 清空
        if (_superBuffContent.transform.childCount != 0)
        {
            // Destroy only takes effect at the end of the frame, so childCount does not shrink
            // during this loop and every existing row is marked for removal; the old rows stay
            // visible until then alongside the new ones added below.
            for (int i = 0; i < _superBuffContent.transform.childCount; i++)
            {
                Destroy(_superBuffContent.transform.GetChild(i).gameObject);
            }
        }
        // 实例化UI
        List<SuperBuff> superBuffs = PlayerInfoHandler.playerSBM.GetSuperBuffList();
        foreach (SuperBuff s in superBuffs)
        {
            // Rows are created in the order GetSuperBuffList returns them, parented directly under
            // the content object, and each row is named after its buff.
            GameObject _newSuperBuff = Instantiate(_superBuff, _superBuffContent.transform);
            _newSuperBuff.name = s.GetName();
            // The prefab must contain children named NameAndLevel and Description, each carrying a
            // TextMeshPro component.
            _newSuperBuff.transform.Find("NameAndLevel").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("{0} - Lv. {1}", s.GetName(), s.GetSuperBuffLevel());
            _newSuperBuff.transform.Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = s.printDescription();
        }
    }
}
