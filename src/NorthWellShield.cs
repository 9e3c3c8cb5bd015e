/*
 * Drives the turns of a shielded monster through shared static state: whether its tagged shield is
 * up, whether it is weakened, and the round after which it may shield again. The constructor
 * writes the skill descriptions and resets that state for a new battle. In round 1 AiBehaviour
 * always raises the shield. On later turns it may skip from fear, attack with one of two moves,
 * raise the shield again once the cooldown has passed, or heal itself, using a weaker heal while
 * isInWeakness is set.
 */
using UnityEngine;

public class NorthWellShield : Monster
{
    /// <summary>
    /// When this is true, attack 2 and skill 2 look up the shield by the "NWS" tag, so it should
    /// only be true while that shield exists.
    /// </summary>
    public static bool hasShield;
    /// <summary>
    /// While set, the shield cannot be raised again, and skill 2 costs and heals one fifth as much
    /// as normal.
    /// </summary>
    public static bool isInWeakness;
    public static int weaknessEndRound;
    /// <summary>
    /// The casting round plus 4. Re-raising needs a round strictly greater than this, so a shield
    /// raised in round 1 allows the next one from round 6 on.
    /// </summary>
    public static int nextShieldRound;

    public NorthWellShield(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + atk);
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster NorthWellShield is in map level 1, no add buff");
                break;
            case 2:
                break;

            case 3:
                break;
        }
        skillList.Add("【攻击1】造成攻击力100%的物理伤害，攻击后有25%概率提升自身攻击力15%，持续2回合，可叠加");
        skillList.Add("【攻击2】造成攻击力75%的物理伤害，若释放该技能时自身存在晦暗护盾，还会额外附加当前护盾值50%的伤害");
        skillList.Add("【技能1】激发体内的暗影力量，基于自身最大生命值的20%，为自身附加晦暗护盾。晦暗护盾持续期间，自身默认攻击欲望提高至70%，造成伤害提高25%，且不会进入Breakdown状态。破除护盾后，将陷入持续2回合的虚弱状态，虚弱状态下默认攻击欲望降低至20%，攻击力与双抗降低50%");
        skillList.Add("【技能2】消耗自身当前暗影值的20%，为自身回复最大生命值10%的生命值，若释放该技能时自身存在晦暗护盾，还会同时为晦暗护盾回复自身最大生命值5%的护盾值。自身处于虚弱状态时，该技能消耗量与回复效果均降低80%");
        hasShield = isInWeakness = false;
        weaknessEndRound = nextShieldRound = 0;
    }

    public static void AiBehaviour()
    {
        float rand;
        //第一回合开局释放“晦暗护盾”
        if (BattleHandler.roundCounter.GetRoundNum() == 1)
        {
            // The shield is worth 20% of max health and lasts 999 rounds. It and the 25% damage
            // buff share the "NWS" tag, so later code can look them up by it.
            MonsterHandler.monsterSM.AddShield(MonsterHandler.GetMonsterHp() * 0.2f, 999,"NWS");
            hasShield = true;
            MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.dmg, 0.25f, 999, "NWS");
            nextShieldRound = BattleHandler.roundCounter.GetRoundNum() + 4;
            BattleHandler.console.Write("诺斯维尔盾卫已展开晦暗护盾，攻击欲望与伤害大幅提高了");
            Sprite newSprite = Resources.Load("StatusIcon/NorthWellShield", typeof(Sprite)) as Sprite;
            BattleHandler.SetMonsterStatus("晦暗护盾生效中", newSprite);            
            BattleHandler.SetMonsterStatusText("∞");
        }
        else if(MonsterHandler.currShadowLevel == 1 && (rand = UnityEngine.Random.Range(0f, 1f)) <= MonsterHandler.currentMonster.scareProb && !hasShield)
        {        
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
        }
        //后续行动均检测是否存在“晦暗护盾”
        else
        {       
            if (MonsterHandler.willAttack())
            {
                // Attacking turns split evenly between attack 1 and attack 2.
                rand = Random.Range(0f, 1f);
                //攻击1
                if (rand <= 0.5f)
                {
                    int damage = PlayerInfoHandler.GetPlayerReceiveDamage(MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "phy");
                    BattleHandler.console.Write("诺斯维尔盾卫使用了攻击1，造成了" + damage + "点物理伤害");
                    PlayerInfoHandler.DealDamageToPlayer(damage);
                    rand = Random.Range(0f, 1f);
                    // The 25% attack buff lasts 2 rounds and, unlike the shield buffs, carries no
                    // tag.
                    if (rand <= 0.25f)
                    {
                        MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.atk, 0.15f, 2);
                        BattleHandler.console.Write("诺斯维尔盾卫的攻击力提高了");
                    }

                }
                //攻击2
                else
                {
                    float damageValue = 0.75f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate();                    
                    if (hasShield)
                    {                      
                        // Adds half the current shield value. With 100 attack, a rate of 1 and a
                        // 40-point shield, the raw damage is 75 + 20 = 95.
                        damageValue += MonsterHandler.monsterSM.GetCertainShield("NWS").shieldValue * 0.5f;
                    }
                    int damage = PlayerInfoHandler.GetPlayerReceiveDamage(damageValue, "phy");
                    BattleHandler.console.Write("诺斯维尔盾卫使用了攻击2，造成了" + damage + "点物理伤害");
                    PlayerInfoHandler.DealDamageToPlayer(damage);
                }
            }
            else
            {
                rand = Random.Range(0f, 1f);
                //技能1：展开晦暗护盾
                if (rand <= 0.6f && !isInWeakness && BattleHandler.roundCounter.GetRoundNum() > nextShieldRound)
                {
                    // This needs a 60% roll, no weakness, and a round past nextShieldRound; if any
                    // of these fails, the turn falls through to skill 2.
                    MonsterHandler.monsterSM.AddShield(MonsterHandler.GetMonsterHp() * 0.2f, 999,"NWS");
                    hasShield = true;
                    MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.dmg, 0.25f, 999, "NWS");
                    nextShieldRound = BattleHandler.roundCounter.GetRoundNum() + 4;
                    BattleHandler.console.Write("诺斯维尔盾卫已展开晦暗护盾，攻击欲望与伤害大幅提高了");
                    Sprite newSprite = Resources.Load("StatusIcon/NorthWellShield", typeof(Sprite)) as Sprite;
                    BattleHandler.SetMonsterStatus("晦暗护盾生效中", newSprite);
                    BattleHandler.SetMonsterStatusText("∞");
                }
                //技能2
                else
                {
                    if (!isInWeakness)
                    {
                        // Removes 20% of the current shadow value, so 50 becomes 40.
                        MonsterHandler.currShadowValue = MonsterHandler.currShadowValue - (MonsterHandler.currShadowValue * 0.2f);
                        MonsterHandler.HealMonster(MonsterHandler.GetMonsterHp() * 0.1f);
                        BattleHandler.console.Write("诺斯维尔盾卫使用了技能2，回复了生命值");

                        //晦暗护盾增强
                        if (hasShield)
                        {
                            // The shield gains 5% of max health, rounded up, written straight into
                            // the tagged shield's value.
                            MonsterHandler.monsterSM.GetCertainShield("NWS").shieldValue += Mathf.CeilToInt(MonsterHandler.GetMonsterHp() * 0.05f);
                            BattleHandler.console.Write("诺斯维尔盾卫的晦暗护盾被增强了");
                        }
                    }
                    else
                    {
                        // The weakened version costs 4% of shadow value and heals 2% of max
                        // health, one fifth of the normal amounts.
                        MonsterHandler.currShadowValue = MonsterHandler.currShadowValue - (MonsterHandler.currShadowValue * 0.04f);
                        MonsterHandler.HealMonster(MonsterHandler.GetMonsterHp() * 0.02f);
                        BattleHandler.console.Write("虚弱的诺斯维尔盾卫使用了技能2，勉强回复了少量生命值");
                        if (Random.Range(0f, 1f) <= 0.5f)
                        {
                            BattleHandler.console.Write("“快离开这...”");
                        }
                    }

                }
            }        
            

        }
    }

}
