/*
 * Holds the player's perks in a list and answers lookups by perk type. AddSuperBuff keeps one
 * entry per type by levelling up an existing entry instead of adding a second. The TryGetCoe
 * methods return 0 for a missing type, so callers can add the result straight into a (1 + bonus)
 * multiplier, as WatchLightValue does.
 */
using System.Collections.Generic;

public class SuperBuffManager
{
    List<SuperBuff> superBuffList;



    public SuperBuffManager()
    {
        superBuffList = new List<SuperBuff>();
    }

    /// <summary>
    /// 在背包中添加一个词条
    /// </summary>
    /// <param name="superBuff"></param>
    public void AddSuperBuff(SuperBuff superBuff)
    {
        // A duplicate type is merged through LevelUp on the existing entry, and the incoming
        // object is not stored.
        if(IsSuperBuffExist(superBuff.GetSuperBuffType()))
        {
            GetSuperBuff(superBuff.GetSuperBuffType()).LevelUp(superBuff.GetSuperBuffLevel());
        }
        else
        {
            superBuffList.Add(superBuff);
        }
    }

    /// <summary>
    /// 检测背包中是否存在指定类型的词条
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsSuperBuffExist(SuperBuff.SuperBuffType type)
    {
        foreach (var sb in superBuffList)
        {
            if (sb.GetSuperBuffType() == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 若背包中存在指定类型词条，返回系数一
    /// </summary>
    /// <param name="superBuffType"></param>
    /// <returns></returns>
    public float TryGetCoe1(SuperBuff.SuperBuffType superBuffType)
    {
        // Scans once to test and once to fetch; absence yields 0, meaning no bonus.
        if(IsSuperBuffExist(superBuffType))
        {
            return GetSuperBuff(superBuffType).GetCoe1();
        }
        return 0;
    }

    /// <summary>
    /// 若背包中存在指定类型词条，返回系数二
    /// </summary>
    /// <param name="superBuffType"></param>
    /// <returns></returns>
    public float TryGetCoe2(SuperBuff.SuperBuffType superBuffType)
    {
        if (IsSuperBuffExist(superBuffType))
        {
            return GetSuperBuff(superBuffType).GetCoe2();
        }
        return 0;
    }

    public SuperBuff GetSuperBuff(SuperBuff.SuperBuffType type)
    {
        // Linear scan returning the first match, or null when the type is absent.
        foreach (var sb in superBuffList)
        {
            if (sb.GetSuperBuffType() == type)
            {
                return sb;
            }
        }

        return null;
    }

    public List<SuperBuff> GetSuperBuffList()
    {
        // Returns the field itself, so changes a caller makes to the list affect the manager.
        return superBuffList;
    }

}
