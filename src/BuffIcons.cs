/*
 * Shows the player's and the monster's active stat modifiers as rows of icons, plus a monster
 * state icon and a counter. Start looks up the scene containers and loads one prefab and a buff
 * and a debuff sprite per stat into static fields, so the static refresh methods only work after
 * some instance's Start has run. Each refresh clears its container, walks the owner's outer buff
 * list, where the index picks the stat and direction, and adds one icon per non-empty list showing
 * the summed value as a percentage. The monster refresh also toggles the breakdown icon by round
 * number and writes a count into the other icon's text.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

/// <summary>
/// Every field is static, so all instances share one set of references and each instance's Start
/// overwrites them with fresh lookups.
/// </summary>
public class BuffIcons : MonoBehaviour
{
    /// <summary>
    /// Parent of the player's icons; its children are destroyed and rebuilt on each refresh, so
    /// nothing else should be kept under it.
    /// </summary>
    static GameObject playerBuffIcon;
    static GameObject monsterBuffIcon;
    /// <summary>
    /// Shown or hidden as a whole by RefreshMonsterBuffIcon, which needs an Image, a
    /// CircleCollider2D and a ShowDescriptionByMouseOver component on it.
    /// </summary>
    static GameObject monsterBKIcon;
    /// <summary>
    /// Its first child must carry a TextMeshProUGUI, which receives MonsterHandler.shadowBackCount
    /// on each monster refresh.
    /// </summary>
    static GameObject monsterSBIcon;


    /// <summary>
    /// Template for one icon: the root needs an Image for the sprite and its first child a
    /// TextMeshProUGUI for the percentage, since both refresh methods reach them without checks.
    /// </summary>
    static GameObject buffPrefab;

    /// <summary>
    /// Buff and debuff sprites come in pairs per stat; the switch statements below map each
    /// buff-list index to one of them.
    /// </summary>
    static Sprite bufficon_atk;
    static Sprite bufficon_hp;
    static Sprite bufficon_pdef;
    static Sprite bufficon_mdef;
    static Sprite bufficon_dmg;
    static Sprite bufficon_takedmg;
    static Sprite bufficon_crate;
    static Sprite bufficon_cdmg;
    static Sprite bufficon_heal;
    static Sprite bufficon_LVRestore;
    static Sprite bufficon_LVConsume;
    static Sprite bufficon_shadowcut;
    static Sprite bufficon_skillcharge;
    static Sprite bufficon_shadowcutresist;

    static Sprite debufficon_atk;
    static Sprite debufficon_hp;
    static Sprite debufficon_pdef;
    static Sprite debufficon_mdef;
    static Sprite debufficon_dmg;
    static Sprite debufficon_takedmg;
    static Sprite debufficon_crate;
    static Sprite debufficon_cdmg;
    static Sprite debufficon_heal;
    static Sprite debufficon_LVRestore;
    static Sprite debufficon_LVConsume;
    static Sprite debufficon_shadowcut;
    static Sprite debufficon_skillcharge;
    static Sprite debufficon_shadowcutresist;

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find only returns an active object with the exact name and gives null
        // otherwise, which would make the later refresh calls throw on the transform access.
        playerBuffIcon = GameObject.Find("PlayerBuffIcon");
        monsterBuffIcon = GameObject.Find("MonsterBuffIcon");
        monsterBKIcon = GameObject.Find("Breakdown可用");
        monsterSBIcon = GameObject.Find("死线回潮计数");

        // The as cast yields null if the asset is missing or is not a GameObject, and Instantiate
        // would then fail in both refresh methods.
        buffPrefab = Resources.Load("Prefabs/BuffImage") as GameObject;


        // Resources.Load returns null for a missing path, and that null is later assigned to an
        // icon's Image without a check.
        bufficon_atk = Resources.Load<Sprite>("BuffIcons/bufficon_atk");
        bufficon_hp = Resources.Load<Sprite>("BuffIcons/bufficon_hp");
        bufficon_pdef = Resources.Load<Sprite>("BuffIcons/bufficon_pdef");
        bufficon_mdef = Resources.Load<Sprite>("BuffIcons/bufficon_mdef");
        bufficon_dmg = Resources.Load<Sprite>("BuffIcons/bufficon_dmg");
        bufficon_takedmg = Resources.Load<Sprite>("BuffIcons/bufficon_takedmg");
        bufficon_crate = Resources.Load<Sprite>("BuffIcons/bufficon_crate");
        bufficon_cdmg = Resources.Load<Sprite>("BuffIcons/bufficon_cdmg");
        bufficon_heal = Resources.Load<Sprite>("BuffIcons/bufficon_heal");
        bufficon_LVRestore = Resources.Load<Sprite>("BuffIcons/bufficon_LVRestore");
        bufficon_LVConsume = Resources.Load<Sprite>("BuffIcons/bufficon_LVConsume");
        bufficon_shadowcut = Resources.Load<Sprite>("BuffIcons/bufficon_shadowcut");
        bufficon_skillcharge= Resources.Load<Sprite>("BuffIcons/bufficon_skillcharge");
        bufficon_shadowcutresist= Resources.Load<Sprite>("BuffIcons/bufficon_shadowcutresist");


        debufficon_atk = Resources.Load<Sprite>("DebuffIcons/debufficon_atk");
        debufficon_hp = Resources.Load<Sprite>("DebuffIcons/debufficon_hp");
        debufficon_pdef = Resources.Load<Sprite>("DebuffIcons/debufficon_pdef");
        debufficon_mdef = Resources.Load<Sprite>("DebuffIcons/debufficon_mdef");
        debufficon_dmg = Resources.Load<Sprite>("DebuffIcons/debufficon_dmg");
        debufficon_takedmg = Resources.Load<Sprite>("DebuffIcons/debufficon_takedmg");
        debufficon_crate = Resources.Load<Sprite>("DebuffIcons/debufficon_crate");
        debufficon_cdmg = Resources.Load<Sprite>("DebuffIcons/debufficon_cdmg");
        debufficon_heal = Resources.Load<Sprite>("DebuffIcons/debufficon_heal");
        debufficon_LVRestore = Resources.Load<Sprite>("DebuffIcons/debufficon_LVRestore");
        debufficon_LVConsume = Resources.Load<Sprite>("DebuffIcons/debufficon_LVConsume");
        debufficon_shadowcut = Resources.Load<Sprite>("DebuffIcons/debufficon_shadowcut");
        debufficon_skillcharge = Resources.Load<Sprite>("DebuffIcons/debufficon_skillcharge");
        debufficon_shadowcutresist = Resources.Load<Sprite>("DebuffIcons/debufficon_shadowcutresist");
    }

    /// <summary>
    /// Calls the battle-win handler directly; this method does no state check before it.
    /// </summary>
    public void TestButton()
    {
        BattleHandler.BattleResultWin();

    }

    

    /// <summary>
    /// Rebuilds the player's row from PlayerInfoHandler.playerBM; the position of each inner list
    /// in the outer list decides the icon's name and sprite, so that order must match the case
    /// numbers below.
    /// </summary>
    public static void RefreshPlayerBuffIcon()
    {
        //先全部清除
        for (int i = 0; i < playerBuffIcon.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every old child is reached; the old icons still exist alongside the
            // new ones until then.
            Destroy(playerBuffIcon.transform.GetChild(i).gameObject);
        }

        Debug.Log("RefreshPlayerBuffIcon()");

        // Counts only non-empty lists, so icons are packed without gaps where a stat has no
        // entries.
        int count = 0;
        float value = 0;
        // Each inner list holds the active Buff entries for one stat and direction; only their
        // buffValue fields are read here.
        List<List<Buff>> playerAllBuff = PlayerInfoHandler.playerBM.GetAllBuffList();
        for (int i = 0; i < playerAllBuff.Count; i++)
        {
            // Reset per list so each icon shows only its own stat's total.
            value = 0;
            if (playerAllBuff[i].Count != 0)
            {
                count += 1;
                GameObject playerBuffIconInstance;
                foreach (Buff bi in playerAllBuff[i])
                {
                    // Values are summed, not averaged: entries of 0.10 and 0.05 give 0.15.
                    value += bi.buffValue;
                }
                // Parented under the container, so the clearing loop of the next refresh removes
                // it.
                playerBuffIconInstance = Instantiate(buffPrefab, playerBuffIcon.transform);
                // Only indices 0 to 25 have a case; a non-empty list at any other index still gets
                // an icon and a slot, keeping the prefab's own name and sprite.
                switch (i)
                {
                    case 0:
                        playerBuffIconInstance.name = "攻击力上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_atk;
                        break;
                    case 1:
                        playerBuffIconInstance.name = "攻击力下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_atk;
                        break;
                    case 2:
                        playerBuffIconInstance.name = "生命值上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_hp;
                        break;
                    case 3:
                        playerBuffIconInstance.name = "生命值下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_hp;
                        break;
                    case 4:
                        playerBuffIconInstance.name = "物理抗性上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_pdef;
                        break;
                    case 5:
                        playerBuffIconInstance.name = "物理抗性下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_pdef;
                        break;
                    case 6:
                        playerBuffIconInstance.name = "魔法抗性上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_mdef;
                        break;
                    case 7:
                        playerBuffIconInstance.name = "魔法抗性下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_mdef;
                        break;
                    case 8:
                        playerBuffIconInstance.name = "造成伤害上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_dmg;
                        break;
                    case 9:
                        playerBuffIconInstance.name = "造成伤害下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_dmg;
                        break;
                    // Taking more damage is harmful, so the increase gets the debuff sprite and
                    // the decrease in case 11 gets the buff sprite.
                    case 10:
                        playerBuffIconInstance.name = "受到伤害上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_takedmg;
                        break;
                    case 11:
                        playerBuffIconInstance.name = "受到伤害下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_takedmg;
                        break;
                    case 12:
                        playerBuffIconInstance.name = "暴击率上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_crate;
                        break;
                    case 13:
                        playerBuffIconInstance.name = "暴击率下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_crate;
                        break;
                    case 14:
                        playerBuffIconInstance.name = "暴击伤害上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_cdmg;
                        break;
                    case 15:
                        playerBuffIconInstance.name = "暴击伤害下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_cdmg;
                        break;
                    case 16:
                        playerBuffIconInstance.name = "治疗效率上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_heal;
                        break;
                    case 17:
                        playerBuffIconInstance.name = "治疗效率下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_heal;
                        break;
                    case 18:
                        playerBuffIconInstance.name = "光照值回复上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_LVRestore;
                        break;
                    case 19:
                        playerBuffIconInstance.name = "光照值回复下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_LVRestore;
                        break;
                    case 20:
                        playerBuffIconInstance.name = "光照值消耗下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_LVConsume;
                        break;
                    case 21:
                        playerBuffIconInstance.name = "光照值消耗上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_LVConsume;
                        break;
                    case 22:
                        playerBuffIconInstance.name = "暗影值削减效率上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_shadowcut;
                        break;
                    case 23:
                        playerBuffIconInstance.name = "暗影值削减效率下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_shadowcut;
                        break;
                    case 24:
                        playerBuffIconInstance.name = "技能充能效率上升";
                        playerBuffIconInstance.GetComponent<Image>().sprite = bufficon_skillcharge;
                        break;
                    case 25:
                        playerBuffIconInstance.name = "技能充能效率下降";
                        playerBuffIconInstance.GetComponent<Image>().sprite = debufficon_skillcharge;
                        break;
                }
                // Player icons run leftward from the container's origin: count 1 sits at x = -10,
                // count 2 at -30, count 3 at -50.
                playerBuffIconInstance.transform.localPosition = new Vector3(-10 - ((count - 1) * 20), 0, 0);
                // The sum becomes a percentage with one decimal: 0.15 shows as 15.0%, and a
                // negative sum keeps its sign, so -0.2 shows as -20.0%.
                playerBuffIconInstance.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = (value * 100).ToString("F1") + "%";
            }
        }


    }

    /// <summary>
    /// Same rebuild as the player version but reading MonsterHandler.monsterBM with the row growing
    /// rightward, then refreshes the breakdown icon and the counter text.
    /// </summary>
    public static void RefreshMonsterBuffIcon()
    {
        //先全部清除
        for (int i = 0; i < monsterBuffIcon.transform.childCount; i++)
        {
            // As in the player method, the deferred Destroy keeps childCount stable so the whole
            // old row is removed at the end of the frame.
            Destroy(monsterBuffIcon.transform.GetChild(i).gameObject);
        }

        Debug.Log("RefreshMonsterBuffIcon()");

        int count = 0;
        float value = 0;
        // Indices are read with the same meaning as in the player method, since the shared cases
        // give the same names and sprites.
        List<List<Buff>> monsterAllBuff = MonsterHandler.monsterBM.GetAllBuffList();
        for (int i = 0; i < monsterAllBuff.Count; i++)
        {
            value = 0;
            if (monsterAllBuff[i].Count != 0)
            {
                // Only non-empty lists advance the slot, as on the player side.
                count += 1;
                GameObject monsterBuffIconInstance;
                foreach (Buff bi in monsterAllBuff[i])
                {
                    value += bi.buffValue;
                }
                // Parented under the monster container so the next call's clearing loop removes
                // it.
                monsterBuffIconInstance = Instantiate(buffPrefab, monsterBuffIcon.transform);
                // Cases cover indices 0 to 11 and 26 to 27; a non-empty list at 12 to 25 or any
                // other index still takes a slot with the prefab's default name and sprite.
                switch (i)
                {
                    case 0:
                        monsterBuffIconInstance.name = "攻击力上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_atk;
                        break;
                    case 1:
                        monsterBuffIconInstance.name = "攻击力下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_atk;
                        break;
                    case 2:
                        monsterBuffIconInstance.name = "生命值上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_hp;
                        break;
                    case 3:
                        monsterBuffIconInstance.name = "生命值下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_hp;
                        break;
                    case 4:
                        monsterBuffIconInstance.name = "物理抗性上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_pdef;
                        break;
                    case 5:
                        monsterBuffIconInstance.name = "物理抗性下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_pdef;
                        break;
                    case 6:
                        monsterBuffIconInstance.name = "魔法抗性上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_mdef;
                        break;
                    case 7:
                        monsterBuffIconInstance.name = "魔法抗性下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_mdef;
                        break;
                    case 8:
                        monsterBuffIconInstance.name = "造成伤害上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_dmg;
                        break;
                    case 9:
                        monsterBuffIconInstance.name = "造成伤害下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_dmg;
                        break;
                    case 10:
                        monsterBuffIconInstance.name = "受到伤害上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_takedmg;
                        break;
                    case 11:
                        monsterBuffIconInstance.name = "受到伤害下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_takedmg;
                        break;
                    case 26:
                        monsterBuffIconInstance.name = "暗影值削减抗性上升";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = bufficon_shadowcutresist;
                        break;
                    case 27:
                        monsterBuffIconInstance.name = "暗影值削减抗性下降";
                        monsterBuffIconInstance.GetComponent<Image>().sprite = debufficon_shadowcutresist;
                        break;
                }
                // Mirrors the player layout to the right: count 1 at x = 10, count 2 at 30, count
                // 3 at 50.
                monsterBuffIconInstance.transform.localPosition = new Vector3(10 + ((count - 1) * 20), 0, 0);
                // Same formatting as the player icons, e.g. a summed 0.3 shows as 30.0%.
                monsterBuffIconInstance.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = (value * 100).ToString("F1") + "%";
            }
        }

        //刷新Breakdown
        if (BattleHandler.roundCounter.GetRoundNum() > MonsterHandler.nextBreakDownRound)
        {
            // The comparison is strict: with nextBreakDownRound at 5, round 5 keeps the icon
            // hidden and round 6 shows it.
            monsterBKIcon.GetComponent<Image>().enabled = true;
            monsterBKIcon.GetComponent<CircleCollider2D>().enabled = true;
            monsterBKIcon.GetComponent<ShowDescriptionByMouseOver>().enabled = true;
        }
        else
        {
            // Image, collider and hover script are switched together so the hidden icon neither
            // draws nor has an enabled collider for the pointer to hit.
            monsterBKIcon.GetComponent<Image>().enabled = false;
            monsterBKIcon.GetComponent<CircleCollider2D>().enabled = false;
            monsterBKIcon.GetComponent<ShowDescriptionByMouseOver>().enabled = false;
        }

        //刷新死线Icon
        monsterSBIcon.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = MonsterHandler.shadowBackCount.ToString();
    }
}
