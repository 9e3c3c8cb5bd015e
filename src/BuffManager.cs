/*
 * Keeps stat modifiers in 28 separate lists, one buff list and one debuff list per stat kind, and
 * answers queries over them. AddBuff and AddDebuff choose the target list by enum through a
 * switch. GetTargetBuffList and GetTargetDebuffList do the same lookup for the query, sum and
 * removal methods. allBuffList ties all 28 lists together so RoundRefresh and BattleRefresh can
 * expire entries in one pass. Every add and every refresh redraws both the player and monster buff
 * icons through BuffIcons. Buff and debuff values use the same Buff type and are summed as stored,
 * so any sign or direction is up to the caller.
 */
using System.Collections.Generic;

public class BuffManager {

    /// <summary>
    /// Buff kinds, one per buff list. The member in the sixth position is takeDmgDown, while
    /// DebuffType uses takeDmgUp in the same position.
    /// </summary>
    public enum BuffType {
        atk,
        hp,
        pDef,
        mDef,
        dmg,
        takeDmgDown,
        cRate,
        cDmg,
        heal,
        lightValueRestore,
        lightValueConsume,
        shadowCut,
        skillCharge,
        shadowCutResist
    }

    /// <summary>
    /// Mirrors BuffType member for member, so each stat kind has both directions. The two enums are
    /// separate types, so a BuffType value cannot be passed to the debuff methods without a cast.
    /// </summary>
    public enum DebuffType {
        atk,
        hp,
        pDef,
        mDef,
        dmg,
        takeDmgUp,
        cRate,
        cDmg,
        heal,
        lightValueRestore,
        lightValueConsume,
        shadowCut,
        skillCharge,
        shadowCutResist
    }

    /// <summary>
    /// Holds references to the same 28 list objects as the fields below, not copies. An entry added
    /// through a field is therefore seen by the refresh passes. The order alternates buff and
    /// debuff for each stat.
    /// </summary>
    private List<List<Buff>> allBuffList;//用于判定buff是否需要消除
    
    //一下为添加BUFF
    private List<Buff> atkBuff;
    private List<Buff> atkDebuff;
    private List<Buff> hpBuff;
    private List<Buff> hpDebuff;
    private List<Buff> pDefBuff;
    private List<Buff> pDefDebuff;
    private List<Buff> mDefBuff;
    private List<Buff> mDefDebuff;
    private List<Buff> dmgBuff;
    private List<Buff> dmgDebuff;
    /// <summary>
    /// takeDmgUp is filled only through DebuffType.takeDmgUp, and takeDmgDown only through
    /// BuffType.takeDmgDown. Neither carries the Buff or Debuff suffix that the other fields use.
    /// </summary>
    private List<Buff> takeDmgUp;
    private List<Buff> takeDmgDown;
    private List<Buff> cRateBuff;
    private List<Buff> cRateDebuff;
    private List<Buff> cDmgBuff;
    private List<Buff> cDmgDebuff;
    private List<Buff> healBuff;
    private List<Buff> healDebuff;
    private List<Buff> lightValueRestoreBuff;
    private List<Buff> lightValueRestoreDebuff;
    private List<Buff> lightValueConsumeBuff;
    private List<Buff> lightValueConsumeDebuff;
    private List<Buff> shadowCutBuff;
    private List<Buff> shadowCutDebuff;
    private List<Buff> skillChargeBuff;
    private List<Buff> skillChargeDebuff;
    private List<Buff> shadowCutResistBuff;
    private List<Buff> shadowCutResistDebuff;

    /// <summary>
    /// Creates every list empty and then registers each one in allBuffList. The fields must be
    /// assigned before the Add calls, since registering a still-null field would put null into
    /// allBuffList and break the refresh loops.
    /// </summary>
    public BuffManager() {
        allBuffList = new List<List<Buff>>();

        atkBuff = new List<Buff>();
        atkDebuff = new List<Buff>();
        hpBuff = new List<Buff>();
        hpDebuff = new List<Buff>();
        pDefBuff = new List<Buff>();
        pDefDebuff = new List<Buff>();
        mDefBuff = new List<Buff>();
        mDefDebuff = new List<Buff>();
        dmgBuff = new List<Buff>();
        dmgDebuff = new List<Buff>();
        takeDmgUp = new List<Buff>();
        takeDmgDown = new List<Buff>();
        cRateBuff = new List<Buff>();
        cRateDebuff = new List<Buff>();
        cDmgBuff = new List<Buff>();
        cDmgDebuff = new List<Buff>();
        healBuff = new List<Buff>();
        healDebuff = new List<Buff>();
        lightValueRestoreBuff = new List<Buff>();
        lightValueRestoreDebuff = new List<Buff>();
        lightValueConsumeBuff = new List<Buff>();
        lightValueConsumeDebuff = new List<Buff>();
        shadowCutBuff = new List<Buff>();
        shadowCutDebuff = new List<Buff>();
        skillChargeBuff = new List<Buff>();
        skillChargeDebuff = new List<Buff>();
        shadowCutResistBuff = new List<Buff>();
        shadowCutResistDebuff = new List<Buff>();

        //Buff
        allBuffList.Add(atkBuff);
        allBuffList.Add(atkDebuff);
        allBuffList.Add(hpBuff);
        allBuffList.Add(hpDebuff);
        allBuffList.Add(pDefBuff);
        allBuffList.Add(pDefDebuff);
        allBuffList.Add(mDefBuff);
        allBuffList.Add(mDefDebuff);
        allBuffList.Add(dmgBuff);
        allBuffList.Add(dmgDebuff);
        allBuffList.Add(takeDmgUp);
        allBuffList.Add(takeDmgDown);
        allBuffList.Add(cRateBuff);
        allBuffList.Add(cRateDebuff);
        allBuffList.Add(cDmgBuff);
        allBuffList.Add(cDmgDebuff);
        allBuffList.Add(healBuff);
        allBuffList.Add(healDebuff);
        allBuffList.Add(lightValueRestoreBuff);
        allBuffList.Add(lightValueRestoreDebuff);
        allBuffList.Add(lightValueConsumeBuff);
        allBuffList.Add(lightValueConsumeDebuff);
        allBuffList.Add(shadowCutBuff);
        allBuffList.Add(shadowCutDebuff);
        allBuffList.Add(skillChargeBuff);
        allBuffList.Add(skillChargeDebuff);
        allBuffList.Add(shadowCutResistBuff);
        allBuffList.Add(shadowCutResistDebuff);
    }

    /// <summary>
    /// 回合更新，判断是否需要消除buff
    /// </summary>
    public void RoundRefresh() {
        // Matches are collected first and removed after the inner loop, because removing from a
        // List while foreach walks it throws InvalidOperationException. The one collector is
        // cleared after each list, so a buff is only removed from the list it came from.
        List<Buff> buffTobeRemoved = new List<Buff>();
        foreach (List<Buff> myBuffList in allBuffList) {
            foreach (Buff myBuff in myBuffList) {
                // A buff survives while the current round is at most endRoundNum. With endRoundNum
                // 5 it stays through round 5 and is removed at the first refresh in round 6 or
                // later. Entries with isInfinite are kept whatever their endRoundNum. The round is
                // read from the static BattleHandler counter once per buff.
                if (BattleHandler.roundCounter.GetRoundNum() > myBuff.endRoundNum && !myBuff.isInfinite) {
                    buffTobeRemoved.Add(myBuff);
                }
            }
            if (buffTobeRemoved.Count!=0) {
                foreach (Buff buffItem in buffTobeRemoved) {
                    myBuffList.Remove(buffItem);
                }
                buffTobeRemoved.Clear();
            }
        }
        // Both the player and monster icon sets are redrawn, since the manager holds no reference
        // to which side owns it. This runs even when nothing was removed.
        BuffIcons.RefreshPlayerBuffIcon();
        BuffIcons.RefreshMonsterBuffIcon();
    }

    /// <summary>
    /// 战斗结束后刷新，判定无限buff
    /// </summary>
    public void BattleRefresh() {
        // Ignores rounds entirely: every buff and debuff without isInfinite is dropped, so only
        // infinite ones remain after this call. Uses the same collect-then-remove pattern as
        // RoundRefresh.
        List<Buff> buffTobeRemoved = new List<Buff>();
        foreach (List<Buff> myBuffList in allBuffList) {
            foreach (Buff myBuff in myBuffList) {
                if (!myBuff.isInfinite) {
                    buffTobeRemoved.Add(myBuff);
                }
            }
            if (buffTobeRemoved.Count!=0) {
                foreach (Buff buffItem in buffTobeRemoved) {
                    myBuffList.Remove(buffItem);
                }
                buffTobeRemoved.Clear();
            }
        }
        BuffIcons.RefreshPlayerBuffIcon();
        BuffIcons.RefreshMonsterBuffIcon();
    }
    
    /// <summary>
    /// 添加BUFF
    /// </summary>
    /// <param name="e">BUFF类型</param>
    /// <param name="value">BUFF数值</param>
    /// <param name="roundNum">BUFF持续回合</param>
    public void AddBuff(BuffType e, float value, int roundNum) {
        // Nothing checks for an existing buff of the same kind, so repeated calls stack extra
        // entries that GetBuffSum adds together.
        UnityEngine.Debug.Log("added 1 buff");
        // There is no default branch. An enum value outside the declared members adds nothing, yet
        // the log line and icon refresh still run.
        switch (e) {
            case BuffType.atk:
                // roundNum is handed to the Buff constructor as given. How it becomes endRoundNum
                // or isInfinite is decided there, not here.
                atkBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.hp:
                hpBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.pDef:
                pDefBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.mDef:
                mDefBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.dmg:
                dmgBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.takeDmgDown:
                takeDmgDown.Add(new Buff(value, roundNum));
                break;
            case BuffType.cRate:
                cRateBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.cDmg:
                cDmgBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.heal:
                healBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.lightValueRestore:
                lightValueRestoreBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.lightValueConsume:
                lightValueConsumeBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.shadowCut:
                shadowCutBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.skillCharge:
                skillChargeBuff.Add(new Buff(value, roundNum));
                break;
            case BuffType.shadowCutResist:
                shadowCutResistBuff.Add(new Buff(value, roundNum));
                break;
        }
        // Icons are refreshed after the list changes, so the display includes the new entry.
        BuffIcons.RefreshPlayerBuffIcon();
        BuffIcons.RefreshMonsterBuffIcon();
    }

    /// <summary>
    /// 添加带描述的BUFF
    /// </summary>
    /// <param name="e">BUFF类型</param>
    /// <param name="value">BUFF数值</param>
    /// <param name="roundNum">BUFF持续回合</param>
    /// <param name="description">BUFF描述</param>
    public void AddBuff(BuffType e, float value, int roundNum, string description) {
        // Same routing as the three-argument AddBuff. The description is what RemoveBuffByDes,
        // GetBuffByDes and the HasTarget methods match on later, so it serves as the key for
        // finding this buff again.
        UnityEngine.Debug.Log("added 1 buff");
        switch (e) {
            case BuffType.atk:
                atkBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.hp:
                hpBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.pDef:
                pDefBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.mDef:
                mDefBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.dmg:
                dmgBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.takeDmgDown:
                takeDmgDown.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.cRate:
                cRateBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.cDmg:
                cDmgBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.heal:
                healBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.lightValueRestore:
                lightValueRestoreBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.lightValueConsume:
                lightValueConsumeBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.shadowCut:
                shadowCutBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.skillCharge:
                skillChargeBuff.Add(new Buff(value, roundNum, description));
                break;
            case BuffType.shadowCutResist:
                shadowCutResistBuff.Add(new Buff(value, roundNum, description));
                break;
        }
        BuffIcons.RefreshPlayerBuffIcon();
        BuffIcons.RefreshMonsterBuffIcon();
    }
    
    /// <summary>
    /// 添加DEBUFF
    /// </summary>
    /// <param name="e">DEBUFF类型</param>
    /// <param name="value">DEBUFF数值</param>
    /// <param name="roundNum">DEBUFF持续回合</param>
    public void AddDebuff(DebuffType e, float value, int roundNum) {
        // Same routing as AddBuff but over the debuff lists. DebuffType.takeDmgUp goes to the
        // takeDmgUp field, which has no Debuff suffix.
        UnityEngine.Debug.Log("added 1 Debuff");
        switch (e) {
            case DebuffType.atk:
                atkDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.hp:
                hpDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.pDef:
                pDefDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.mDef:
                mDefDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.dmg:
                dmgDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.takeDmgUp:
                takeDmgUp.Add(new Buff(value, roundNum));
                break;
            case DebuffType.cRate:
                cRateDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.cDmg:
                cDmgDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.heal:
                healDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.lightValueRestore:
                lightValueRestoreDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.lightValueConsume:
                lightValueConsumeDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.shadowCut:
                shadowCutDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.skillCharge:
                skillChargeDebuff.Add(new Buff(value, roundNum));
                break;
            case DebuffType.shadowCutResist:
                shadowCutResistDebuff.Add(new Buff(value, roundNum));
                break;
        }
        BuffIcons.RefreshPlayerBuffIcon();
        BuffIcons.RefreshMonsterBuffIcon();
    }

    /// <summary>
    /// 添加带描述的DEBUFF
    /// </summary>
    /// <param name="e">DEBUFF类型</param>
    /// <param name="value">DEBUFF数值</param>
    /// <param name="roundNum">DEBUFF持续回合</param>
    /// <param name="description">DEBUFF描述</param>
    public void AddDebuff(DebuffType e, float value, int roundNum, string description) {
        // Debuff with a description. The description is the only way RemoveDebuffByDes and
        // GetDebuffByDes can single it out, and it is matched by exact string equality.
        UnityEngine.Debug.Log("added 1 Debuff");
        switch (e) {
            case DebuffType.atk:
                atkDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.hp:
                hpDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.pDef:
                pDefDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.mDef:
                mDefDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.dmg:
                dmgDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.takeDmgUp:
                takeDmgUp.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.cRate:
                cRateDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.cDmg:
                cDmgDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.heal:
                healDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.lightValueRestore:
                lightValueRestoreDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.lightValueConsume:
                lightValueConsumeDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.shadowCut:
                shadowCutDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.skillCharge:
                skillChargeDebuff.Add(new Buff(value, roundNum, description));
                break;
            case DebuffType.shadowCutResist:
                shadowCutResistDebuff.Add(new Buff(value, roundNum, description));
                break;
        }
        BuffIcons.RefreshPlayerBuffIcon();
        BuffIcons.RefreshMonsterBuffIcon();
    }

    /// <summary>
    /// 进行BUFF数值的计算
    /// </summary>
    /// <param name="enumBuffType">BUFF类型</param>
    /// <returns>返回对应类型BUFF总和</returns>
    public float GetBuffSum(BuffType enumBuffType) {
        // Plain addition over every stacked entry of one kind, with no cap or sign change. Two atk
        // buffs of 0.1 and 0.2 give 0.3, and an empty list gives 0.
        float sum = 0;
        // GetTargetBuffList returns null for an enum value outside the declared members, and the
        // foreach below would then throw NullReferenceException.
        List<Buff> tempBuffList = GetTargetBuffList(enumBuffType);
        foreach (Buff item in tempBuffList) {
            sum += item.buffValue;
        }
        return sum;
    }

    /// <summary>
    /// 进行DEBUFF数值计算
    /// </summary>
    /// <param name="enumDebuffType">DEBUFF类型</param>
    /// <returns>返回对应类型DEBUFF总和</returns>
    public float GetDebuffSum(DebuffType enumDebuffType) {
        // Debuff values are added as stored, the same way as buffs. A debuff of 0.2 contributes
        // +0.2, so the caller decides whether to subtract the total.
        float sum = 0;
        List<Buff> tempDebuffList = GetTargetDebuffList(enumDebuffType);
        foreach (Buff item in tempDebuffList) {
            sum += item.buffValue;
        }
        return sum;
    }

    /// <summary>
    /// 消除利用描述判断buff
    /// </summary>
    /// <param name="enumBuffType">buff对应类型</param>
    /// <param name="description">描述</param>
    public void RemoveBuffByDes(BuffType enumBuffType, string description) {

        // Removes every entry of this kind whose description equals the argument, not just the
        // first. String == is ordinal and case-sensitive, so a null argument matches only entries
        // whose description is null. Unlike the add and refresh methods, this does not call
        // BuffIcons.
        List<Buff> tempBuffList = GetTargetBuffList(enumBuffType);
        //移除之前临时储存buff容器
        List<Buff> readyToDelete = new List<Buff>();

        // Matches are gathered first because removing from tempBuffList inside this foreach would
        // throw InvalidOperationException.
        foreach (Buff item in tempBuffList) {
            if (item.description == description) {
                readyToDelete.Add(item);
            }
        }

        foreach (Buff item in readyToDelete) {
            // tempBuffList is the stored field itself, so this Remove changes the manager's state
            // directly.
            tempBuffList.Remove(item);
        }
    }

    /// <summary>
    /// 消除利用描述判断debuff
    /// </summary>
    /// <param name="enumDebuffType">debuff对应类型</param>
    /// <param name="description">描述</param>
    public void RemoveDebuffByDes(DebuffType enumDebuffType, string description) {

        // Debuff counterpart of RemoveBuffByDes. All matching entries of the given kind are
        // removed, and other kinds are left alone even if they carry the same description.
        List<Buff> tempDebuffList = GetTargetDebuffList(enumDebuffType);
        //移除之前临时储存buff容器
        List<Buff> readyToDelete = new List<Buff>();

        foreach (Buff item in tempDebuffList) {
            if (item.description == description) {
                readyToDelete.Add(item);
            }
        }

        foreach (Buff item in readyToDelete) {
            tempDebuffList.Remove(item);
        }
    }

    /// <summary>
    /// 获取属性BUFF
    /// </summary>
    /// <param name="enumBuffType">属性BUFF类型</param>
    /// <param name="description">描述</param>
    /// <returns>返回对应BUFF</returns>
    public Buff GetBuffByDes(BuffType enumBuffType, string description) {
        // Returns the first match in insertion order, so when two stacked buffs share a
        // description the older one comes back. Returns null when none match. The returned Buff is
        // the stored object, so changing its fields changes the live buff.
        foreach (Buff item in GetTargetBuffList(enumBuffType)) {
            if (item.description == description) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取属性DEBUFF
    /// </summary>
    /// <param name="enumDebuffType">属性DEBUFF类型</param>
    /// <param name="description">描述</param>
    /// <returns>返回对应DEBUFF</returns>
    public Buff GetDebuffByDes(DebuffType enumDebuffType, string description) {
        // Same first-match lookup over one debuff kind. Returns null when that kind has no entry
        // with this description.
        foreach (Buff item in GetTargetDebuffList(enumDebuffType)) {
            if (item.description == description) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取对应描述的BUFF列表
    /// </summary>
    /// <param name="description">描述</param>
    /// <returns>返回获取存有相同描述的BUFF列表</returns>
    public List<Buff> GetAllBuffByDes(string description) {
        // Searches all 14 buff lists but no debuffs. Returns a new list holding the matching
        // stored Buff objects, so removing from the returned list does not remove them from the
        // manager.
        List<Buff> tempBuffList = new List<Buff>();
        foreach (List<Buff> targetBuffList in GetBuffList()) {
            foreach (Buff buffItem in targetBuffList) {
                if (buffItem.description == description) {
                    tempBuffList.Add(buffItem);
                }
            }
        }
        return tempBuffList;
    }

    /// <summary>
    /// 获取对应描述的DEBUFF列表
    /// </summary>
    /// <param name="description">描述</param>
    /// <returns>返回获取存有相同描述的DEBUFF列表</returns>
    public List<Buff> GetAllDebuffByDes(string description) {
        // Debuff-only counterpart of GetAllBuffByDes. When a buff and a debuff share a
        // description, only the debuff is returned here.
        List<Buff> tempDebuffList = new List<Buff>();
        foreach (List<Buff> targetDebuffList in GetDebuffList()) {
            foreach (Buff debuffItem in targetDebuffList) {
                if (debuffItem.description == description) {
                    tempDebuffList.Add(debuffItem);
                }
            }
        }
        return tempDebuffList;
    }

    /// <summary>
    /// 判断是否有指定的BUFF
    /// </summary>
    /// <param name="enumBuffType">BUFF类型</param>
    /// <param name="description">描述</param>
    /// <returns>判断结果</returns>
    public bool HasTargetBuff(BuffType enumBuffType, string description) {
        // Looks only inside the one kind given and stops at the first matching description. An
        // empty list returns false without looping.
        List<Buff> tempBuffList = GetTargetBuffList(enumBuffType);

        if (tempBuffList.Count != 0) {
            foreach (Buff buffItem in tempBuffList) {
                if (buffItem.description == description) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否有指定DEBUFF
    /// </summary>
    /// <param name="enumDebuffType">DEBUFF类型</param>
    /// <param name="description">描述</param>
    /// <returns>判断结果</returns>
    public bool HasTargetDebuff(DebuffType enumDebuffType, string description) {
        // Debuff version of HasTargetBuff, with the same early return on the first match.
        List<Buff> tempDebuffList = GetTargetDebuffList(enumDebuffType);

        if (tempDebuffList.Count != 0) {
            foreach (Buff debuffItem in tempDebuffList) {
                if (debuffItem.description == description) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否有指定描述的BUFF
    /// </summary>
    /// <param name="description">描述</param>
    /// <returns>判断结果</returns>
    public bool HasTargetDesBuff(string description) {
        // Like HasTargetBuff but across every buff kind. GetBuffList builds a new outer list for
        // each call.
        foreach (List<Buff> target in GetBuffList()) {
            foreach (Buff buffItem in target) {
                if (buffItem.description == description) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是是否有指定描述的DEBUFF
    /// </summary>
    /// <param name="description">描述</param>
    /// <returns>判断结果</returns>
    public bool HasTargetDesDebuff(string description) {
        // Checks every debuff kind for the description. Buffs are not examined.
        foreach (List<Buff> target in GetDebuffList()) {
            foreach (Buff debuffItem in target) {
                if (debuffItem.description == description) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获取指定属性BUFF列表
    /// </summary>
    /// <param name="enumBuffType">属性BUFF枚举类型</param>
    /// <returns>BUFF列表</returns>
    private List<Buff> GetTargetBuffList(BuffType enumBuffType) {
        // Maps each BuffType member to its field. The returned list is the live field, which the
        // add, remove and sum methods all rely on. It starts as null, so a value outside the
        // enum's members falls through the switch and null is returned.
        List<Buff> tempBuffList = null;
        //获取对应目标列表
        switch (enumBuffType) {
            case BuffType.atk:
                tempBuffList = atkBuff;
                break;
            case BuffType.hp:
                tempBuffList = hpBuff;
                break;
            case BuffType.pDef:
                tempBuffList = pDefBuff;
                break;
            case BuffType.mDef:
                tempBuffList = mDefBuff;
                break;
            case BuffType.dmg:
                tempBuffList = dmgBuff;
                break;
            case BuffType.takeDmgDown:
                tempBuffList = takeDmgDown;
                break;
            case BuffType.cRate:
                tempBuffList = cRateBuff;
                break;
            case BuffType.cDmg:
                tempBuffList = cDmgBuff;
                break;
            case BuffType.heal:
                tempBuffList = healBuff;
                break;
            case BuffType.lightValueRestore:
                tempBuffList = lightValueRestoreBuff;
                break;
            case BuffType.lightValueConsume:
                tempBuffList = lightValueConsumeBuff;
                break;
            case BuffType.shadowCut:
                tempBuffList = shadowCutBuff;
                break;
            case BuffType.skillCharge:
                tempBuffList = skillChargeBuff;
                break;
            case BuffType.shadowCutResist:
                tempBuffList = shadowCutResistBuff;
                break;
        }
        return tempBuffList;
    }

    /// <summary>
    /// 获取指定属性DEBUFF列表
    /// </summary>
    /// <param name="enumDebuffType">属性DEBUFF枚举类型</param>
    /// <returns>DEBUFF列表</returns>
    private List<Buff> GetTargetDebuffList(DebuffType enumDebuffType) {
        // Debuff mapping. DebuffType.takeDmgUp is the one case whose field name lacks the Debuff
        // suffix.
        List<Buff> tempDebuffList = null;
        //获取对应目标列表
        switch (enumDebuffType) {
            case DebuffType.atk:
                tempDebuffList = atkDebuff;
                break;
            case DebuffType.hp:
                tempDebuffList = hpDebuff;
                break;
            case DebuffType.pDef:
                tempDebuffList = pDefDebuff;
                break;
            case DebuffType.mDef:
                tempDebuffList = mDefDebuff;
                break;
            case DebuffType.dmg:
                tempDebuffList = dmgDebuff;
                break;
            case DebuffType.takeDmgUp:
                tempDebuffList = takeDmgUp;
                break;
            case DebuffType.cRate:
                tempDebuffList = cRateDebuff;
                break;
            case DebuffType.cDmg:
                tempDebuffList = cDmgDebuff;
                break;
            case DebuffType.heal:
                tempDebuffList = healDebuff;
                break;
            case DebuffType.lightValueRestore:
                tempDebuffList = lightValueRestoreDebuff;
                break;
            case DebuffType.lightValueConsume:
                tempDebuffList = lightValueConsumeDebuff;
                break;
            case DebuffType.shadowCut:
                tempDebuffList = shadowCutDebuff;
                break;
            case DebuffType.skillCharge:
                tempDebuffList = skillChargeDebuff;
                break;
            case DebuffType.shadowCutResist:
                tempDebuffList = shadowCutResistDebuff;
                break;
        }
        return tempDebuffList;
    }

    /// <summary>
    /// 判断是否具有buff
    /// </summary>
    /// <returns>获得判断结果</returns>
    public bool HasAnyBuff() {
        // True as soon as any of the 14 buff lists is non-empty. Infinite and timed buffs count
        // alike.
        foreach (List<Buff> targetBuffList in GetBuffList()) {
            if (targetBuffList.Count != 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否具有debuff
    /// </summary>
    /// <returns>获取判断结果</returns>
    public bool HasAnyDebuff() {
        // Same check over the debuff lists only.
        foreach (List<Buff> targetDebuffList in GetDebuffList()) {
            if (targetDebuffList.Count != 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取Buff列表
    /// </summary>
    /// <returns>Buff列表</returns>
    public List<List<Buff>> GetBuffList() {
        // A fresh outer list is built on every call, but the inner lists are the live stored ones,
        // so changing them changes this manager.
        List<List<Buff>> buffLists = new List<List<Buff>>();
        // Lists are added in BuffType declaration order, so a list's index here equals the integer
        // value of its enum member.
        buffLists.Add(atkBuff);
        buffLists.Add(hpBuff);
        buffLists.Add(pDefBuff);
        buffLists.Add(mDefBuff);
        buffLists.Add(dmgBuff);
        buffLists.Add(takeDmgDown);
        buffLists.Add(cRateBuff);
        buffLists.Add(cDmgBuff);
        buffLists.Add(healBuff);
        buffLists.Add(lightValueRestoreBuff);
        buffLists.Add(lightValueConsumeBuff);
        buffLists.Add(shadowCutBuff);
        buffLists.Add(skillChargeBuff);
        buffLists.Add(shadowCutResistBuff);
        return buffLists;
    }

    /// <summary>
    /// 获取Debuff列表
    /// </summary>
    /// <returns>Debuff列表</returns>
    public List<List<Buff>> GetDebuffList() {
        // Built the same way as GetBuffList: a new outer list on each call, wrapping the live
        // debuff lists in DebuffType order.
        List<List<Buff>> debuffLists = new List<List<Buff>>();
        debuffLists.Add(atkDebuff);
        debuffLists.Add(hpDebuff);
        debuffLists.Add(pDefDebuff);
        debuffLists.Add(mDefDebuff);
        debuffLists.Add(dmgDebuff);
        debuffLists.Add(takeDmgUp);
        debuffLists.Add(cRateDebuff);
        debuffLists.Add(cDmgDebuff);
        debuffLists.Add(healDebuff);
        debuffLists.Add(lightValueRestoreDebuff);
        debuffLists.Add(lightValueConsumeDebuff);
        debuffLists.Add(shadowCutDebuff);
        debuffLists.Add(skillChargeDebuff);
        debuffLists.Add(shadowCutResistDebuff);
        return debuffLists;
    }
    /// <summary>
    /// Unlike GetBuffList and GetDebuffList, this returns the stored allBuffList itself. Adding or
    /// removing lists through it changes what RoundRefresh and BattleRefresh walk.
    /// </summary>
    public List<List<Buff>> GetAllBuffList() {
        return allBuffList;
    }
}
