/*
 * Runs a monster that cycles among three spell styles (1 to 3, shown as α, β and γ), and its moves
 * change with the current style. All state is static: the style, a charging flag and the round the
 * charge completes. AiBehaviour first handles a pending charge, which takes the whole turn.
 * Otherwise it rolls fear, then either starts a charge, fires 3 to 5 missiles with a
 * style-specific side effect, or spends the turn switching style or reading buffs from the book.
 * BadSwitch strips the book's buffs, cancels a charge and turns the monster's lost health into
 * charge for the player's skills.
 */
using System.Collections.Generic;
using UnityEngine;

public class OOCMagicBook : Monster
{
    /// <summary>
    /// Spell style 1, 2 or 3. SwitchMagicStyle always changes it to a different value.
    /// </summary>
    public static int currMagicStyle;
    public static bool isInCharge;   //是否处于诸法蓄能状态
    /// <summary>
    /// A charge started in round r ends at r + 2 and fires on the first turn whose round is greater
    /// than that.
    /// </summary>
    public static int chargeEndRoundNum;  //诸法蓄能结束回合数
    /// <summary>
    /// Reset to false whenever a new charge starts.
    /// </summary>
    public static bool hasDelayOccured;    //诸法蓄能是否已被延时过

    public OOCMagicBook(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + atk);
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster OOCMagicBook is in map level 1, no add buff");
                break;
            case 2:
                break;

            case 3:
                break;
        }
        skillList.Add("...");
        isInCharge = hasDelayOccured = false;
        chargeEndRoundNum = 0;
        // Seeding a random style before SwitchMagicStyle lets that method run its usual reroll and
        // icon update. Together the two steps give each of the three styles a one-in-three chance.
        currMagicStyle = Random.Range(1, 4);
        SwitchMagicStyle();
        Debug.Log("初始法术形态：" + currMagicStyle);
    }

    public static void AiBehaviour()
    {
        float rand;
        int damage;
        //进入诸法蓄能状态
        if (isInCharge)
        {
            //蓄能结束，发射魔导
            if(BattleHandler.roundCounter.GetRoundNum() > chargeEndRoundNum)
            {
                // The charge fires once the round has passed chargeEndRoundNum. The charging flag
                // and its status icon are cleared before the payoff.
                BattleHandler.console.Write("失控的魔典蓄能成功了");
                isInCharge = false;
                BattleHandler.resetMonsterStatus1();
                // AiBehaviour never switches style while a charge is pending, because every
                // charging turn returns early.
                switch (currMagicStyle)
                {
                    case 1:
                        // Deals 3.5 times attack, scaled by the damage-up rate, as magic damage.
                        damage = PlayerInfoHandler.GetPlayerReceiveDamage(3.5f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                        PlayerInfoHandler.DealDamageToPlayer(damage);
                        BattleHandler.console.Write("α形态下的【诸法精通】释放了强力魔法洪流，造成了" + damage + "点魔法伤害");
                        break;
                    case 2:
                        // Adds an untagged shield of 30% of max health, rounded up; for example,
                        // 1111 max health gives ceil(333.3) = 334.
                        int newShieldValue = Mathf.CeilToInt(0.3f * MonsterHandler.GetMonsterHp());
                        MonsterHandler.monsterSM.AddShield(newShieldValue, 999);
                        BattleHandler.console.Write("β形态下的【诸法精通】提供了" + newShieldValue + "点护盾");
                        break;
                    case 3:
                        // If book buffs exist, each has its value doubled in place, so a 0.1
                        // attack buff becomes 0.2. Otherwise, two ReadBook calls add two fresh
                        // sets.
                        if (MonsterHandler.monsterBM.HasTargetDesBuff("OOCMagicBook"))
                        {
                            Debug.Log("生效中的增益数量：" + MonsterHandler.monsterBM.GetAllBuffByDes("OOCMagicBook").Count);
                            foreach (Buff b in MonsterHandler.monsterBM.GetAllBuffByDes("OOCMagicBook"))
                            {
                                Debug.Log(b.buffValue);
                                b.buffValue = b.buffValue * 2f;
                            }
                            BattleHandler.console.Write("γ形态下的【诸法精通】使增益翻倍了");
                        }
                        else
                        {
                            BattleHandler.console.Write("γ形态下的【诸法精通】提供了大量增益");
                            ReadBook();
                            ReadBook();
                        }
                        break;
                }
            }
            //蓄能中
            else
            {
                // While still charging, the status shows the rounds left. For a charge started in
                // round r it shows 1 in round r + 1 and 0 in round r + 2, and the charge fires in
                // round r + 3.
                BattleHandler.console.Write("失控的魔典聚集了能量");
                BattleHandler.SetMonsterStatus1Text(chargeEndRoundNum - BattleHandler.roundCounter.GetRoundNum());
            }
            // Both charging branches end the turn here, so a charging book never rolls fear or
            // picks another action.
            return;
        }


        rand = 0f;
        // Fear is rolled only at shadow level 1 and ends the turn when the roll is at or under
        // scareProb.
        if (MonsterHandler.currShadowLevel == 1)
        {
            rand = Random.Range(0f, 1f);
            if (rand <= MonsterHandler.currentMonster.scareProb)
            {
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
                return;
            }
        }
        //攻击时
        if (MonsterHandler.willAttack() )
        {
            // On attacking turns, 40% start a charge and 60% fire missiles.
            rand = Random.Range(0f, 1f);
            //攻击1：大招
            if (!isInCharge && rand <= 0.4f)
            {
                isInCharge = true;
                // The charge ends two rounds from now, so the status text set just after shows 2.
                chargeEndRoundNum = BattleHandler.roundCounter.GetRoundNum() + 2;
                hasDelayOccured = false;
                Sprite newSprite = Resources.Load("StatusIcon/OOCMagicBook", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus1("诸法精通-蓄能状态持续回合数", newSprite);
                BattleHandler.SetMonsterStatus1Text(chargeEndRoundNum - BattleHandler.roundCounter.GetRoundNum());
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了【诸法精通】，进入持续2回合的蓄能状态");
            }
            //攻击2：多段法术飞弹
            else
            {
                // Random.Range excludes its integer maximum, so 3 to 5 missiles are fired.
                int count = Random.Range(3, 6);
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了【法术群星】，发射" + count + "枚法术飞弹");
                for (int i = 1; i <= count; i++)
                {
                    damage = PlayerInfoHandler.GetPlayerReceiveDamage(0.3f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                    PlayerInfoHandler.DealDamageToPlayer(damage);
                    BattleHandler.console.Write("法术飞弹造成了" + damage + "点魔法伤害");
                    // After each missile, the current style's side effect runs once for that
                    // missile.
                    switch (currMagicStyle)
                    {
                        case 1:
                            rand = Random.Range(0f, 1f);
                            if (rand <= 0.5f)
                            {
                                // Under α, each missile has a 50% chance of a companion missile at
                                // half the base missile's attack factor.
                                damage = PlayerInfoHandler.GetPlayerReceiveDamage(0.15f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                                PlayerInfoHandler.DealDamageToPlayer(damage);
                                BattleHandler.console.Write("α形态下的【法术群星】发射了伴生飞弹，造成了" + damage + "点魔法伤害");
                            }
                            break;
                        case 2:
                            // Under β, the book heals half of what this missile dealt, as returned
                            // by GetPlayerReceiveDamage.
                            MonsterHandler.HealMonster(damage * 0.5f);
                            BattleHandler.console.Write("β形态下的【法术群星】为失控的魔典回复了生命值");
                            break;
                        case 3:
                            if (MonsterHandler.monsterBM.HasTargetDesBuff("OOCMagicBook"))
                            {
                                List<Buff> monsterBuffs = MonsterHandler.monsterBM.GetAllBuffByDes("OOCMagicBook");
                                // Under γ, one book buff is chosen at random and its end round is
                                // pushed back by one. The HasTargetDesBuff check keeps the list
                                // non-empty, so the index is always valid.
                                monsterBuffs[Random.Range(0, monsterBuffs.Count)].endRoundNum += 1;
                                BattleHandler.console.Write("γ形态下的【法术群星】为失控的魔典延长了一个增益");
                            }
                            break;
                    }
                }
            }
           
        }
        //未攻击时
        else
        {
            // Non-attacking turns split evenly between GoodSwitch and ReadBook.
            rand = Random.Range(0f, 1f);
            if (rand <= 0.5f)
                GoodSwitch();
            else
                ReadBook();
        }

    }
    /// <summary>
    /// 查阅魔法字符增益
    /// </summary>
    private static void ReadBook()
    {
        // Draws two different picks from 1 to 3; the loop rerolls the second until it differs, so
        // each call applies exactly two of the three buff sets.
        int selection1 = Random.Range(1, 4);
        int selection2;
        do
        {
            selection2 = Random.Range(1, 4);
        } while (selection2 == selection1);
        Debug.Log("a=" + selection1 + "; b=" + selection2);
        List<int> selectionList = new List<int>();
        selectionList.Add(selection1);
        selectionList.Add(selection2);
        BattleHandler.console.Write(MonsterHandler.currentMonster.name + "开始查阅身上的魔法字符");
        foreach (int selection in selectionList)
        {
            switch (selection)
            {
                case 1:
                    // Every book buff carries the "OOCMagicBook" tag and a 999-round duration. The
                    // tag is how BadSwitch, the γ missile and the γ charge payoff find these
                    // buffs.
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.pDef, 0.3f, 999, "OOCMagicBook");
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.mDef, 0.3f, 999, "OOCMagicBook");
                    BattleHandler.console.Write("【安布尔】使其物理抗性与魔法抗性提升了");
                    break;
                case 2:
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.atk, 0.1f, 999, "OOCMagicBook");
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.takeDmgDown, 0.075f, 999, "OOCMagicBook");
                    BattleHandler.console.Write("【诺斯维尔】使其攻击力与伤害减免提升了");
                    break;
                case 3:
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.dmg, 0.075f, 999, "OOCMagicBook");
                    BattleHandler.console.Write("【达洛姆】使其造成伤害提升了");
                    break;
            }
        }
    }
    /// <summary>
    /// 糟糕的形态切换：损失生命值与增益，随机充能技能
    /// </summary>
    public static void BadSwitch()
    {
        // Switches style first, then strips the book buffs, cancels any charge, and converts the
        // monster's missing health into skill charge for the player.
        SwitchMagicStyle();
        //清除增益
        if (MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.pDef, "OOCMagicBook"))
        {
            // ReadBook always adds pDef with mDef and atk with takeDmgDown, so checking one type
            // of each pair is enough to remove both.
            MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.pDef, "OOCMagicBook");
            MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.mDef, "OOCMagicBook");
        }
        if (MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.atk, "OOCMagicBook"))
        {
            MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.atk, "OOCMagicBook");
            MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.takeDmgDown, "OOCMagicBook");
        }          
        if (MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.dmg, "OOCMagicBook"))
        {
            MonsterHandler.monsterBM.RemoveBuffByDes(BuffManager.BuffType.dmg, "OOCMagicBook");
        }
        BattleHandler.console.Write("失控的魔典已失去来自【博览群籍】的增益");
        //诸法精通的延时
        float chargeValue = 0f;
        // Cancelling a pending charge makes each conversion step worth 3 instead of 1.5.
        if (isInCharge)
        {
            isInCharge = false;
            BattleHandler.resetMonsterStatus1();
            chargeValue = 3f;
        }
        else
        {
            chargeValue = 1.5f;
        }
        //损失生命值的充能
        int count = (int)((MonsterHandler.GetMonsterHp() - MonsterHandler.currMonsterHp) / MonsterHandler.GetMonsterHp() / 0.025f);     
        Debug.Log("损失2.5%生命值计数：" + count);
        for (int i = 1; i <= count; i++)
        {         
            // Each step picks one of the player's three skills at random.
            switch (Random.Range(1, 4))
            {
                case 1:
                    // A skill below charge level 3 gains chargeValue. One already at level 3 gives
                    // 3 light value instead, capped at currMaxLightValue, so 98 of 100 becomes
                    // 100.
                    if (PlayerInfoHandler.currentSkill1ChargeLv != 3)
                        PlayerInfoHandler.ChargeSkill(1, chargeValue);
                    else
                        PlayerInfoHandler.currLightValue = PlayerInfoHandler.currLightValue + 3f >= PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + 3f;                 
                    break;
                case 2:
                    if (PlayerInfoHandler.currentSkill2ChargeLv != 3)
                        PlayerInfoHandler.ChargeSkill(2, chargeValue);
                    else
                        PlayerInfoHandler.currLightValue = PlayerInfoHandler.currLightValue + 3f >= PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + 3f;
                    break;
                case 3:
                    if (PlayerInfoHandler.currentSkill3ChargeLv != 3)
                        PlayerInfoHandler.ChargeSkill(3, chargeValue);
                    else
                        PlayerInfoHandler.currLightValue = PlayerInfoHandler.currLightValue + 3f >= PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + 3f;
                    break;
            }
            
        }

    }
    /// <summary>
    /// 有利的形态切换：减益回合缩短
    /// </summary>
    public static void GoodSwitch()
    {
        // Switches style, then shortens every debuff on the monster by one round by lowering its
        // end round. It then refreshes the monster's icons so the shown durations match.
        SwitchMagicStyle();
        //所有debuff回合数减1
        foreach (List<Buff> bl in MonsterHandler.monsterBM.GetDebuffList())
        {
            foreach (Buff b in bl)
            {
                b.endRoundNum -= 1;
            }
        }
        BuffIcons.RefreshMonsterBuffIcon();
    }
    /// <summary>
    /// 随机切换法术形态
    /// </summary>
    private static void SwitchMagicStyle()
    {
        int newStyle;
        //确保不会出现上次已经出现过的形态
        do
        {
            // Rerolls until the style differs from the current one, so each switch moves to one of
            // the other two styles with equal odds.
            newStyle = Random.Range(1, 4);
        } while (newStyle == currMagicStyle);
        currMagicStyle = newStyle;
        // Each style writes its own console line and replaces the main status icon.
        switch (currMagicStyle)
        {
            case 1:
                BattleHandler.console.Write("失控的魔典已切换至法术形态-α");
                Sprite alphaIcon = Resources.Load("StatusIcon/MagicStyle_Alpha", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus("玄奥多态-α", alphaIcon);
                break;
            case 2:
                BattleHandler.console.Write("失控的魔典已切换至法术形态-β");
                Sprite betaIcon = Resources.Load("StatusIcon/MagicStyle_Beta", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus("玄奥多态-β", betaIcon);
                break;
            case 3:
                BattleHandler.console.Write("失控的魔典已切换至法术形态-γ");
                Sprite gamaIcon = Resources.Load("StatusIcon/MagicStyle_Gama", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus("玄奥多态-γ", gamaIcon);
                break;
        }

    }
}
