/*
 * Runs one monster's turn in a turn-based battle. The monster spends a share of its shadow value
 * on an attack, a heal or a longer ritual. AiBehaviour picks the action, and on the attack and
 * heal paths it passes the amount spent to UpdateShadowStoneChargeValue. Once that skill-stone
 * gauge reaches 1000, UpdateShadowStoneChargeValue fires ShadowStoneSkill and empties the gauge.
 * All battle state lives in static fields, so only one set of this monster's state exists at a
 * time, and the constructor resets it for each new monster.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShadowStoneEngraver: Monster
{
    /// <summary>
    /// Skill-stone gauge. At 1000 or more, UpdateShadowStoneChargeValue fires the strong skill and
    /// sets it back to 0.
    /// </summary>
    public static int shadowStoneChargeValue;
    /// <summary>
    /// Round number at which the ritual started in AiBehaviour should end, two rounds after the
    /// cast.
    /// </summary>
    public static int engraveStatusEndRound;
    /// <summary>
    /// Per-round charge amount saved by the ritual: half of its shadow cost, rounded up.
    /// </summary>
    public static int engraveStatusChargeValue;
    public static bool isInEngraveStatus;

    /// <summary>
    /// After the base setup, clears the shared static state so a new fight starts with an empty
    /// gauge and no ritual, then shows the gauge at 0.00% in the monster status slot.
    /// </summary>
    public ShadowStoneEngraver(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + atk);
        //难度增压
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster ShadowStoneEngraver is in map level 1, no add buff");
                break;
            case 2:
                break;
            case 3:
                break;
        }
        skillList.Add("【黑暗精通】被动：影石镌刻师拥有相比于其它怪物而言极高的最大暗影值与暗影值回复量，且不受Breakown机制的影响");
        skillList.Add("【影之技能石】被动：影石镌刻师通过消耗暗影值来进行攻击或施放技能，每次消耗暗影值后，均会根据暗影值消耗量为自身独特的技能石充能，当技能石充能完毕后，会立即释放一次强化版攻击或技能，随后清空技能石充能值");
        skillList.Add("【黑蚀刻刀】消耗当前暗影值的30%，造成消耗量50%+攻击力50%的魔法伤害。强化版：造成目标最大生命值20%的魔法伤害");
        skillList.Add("【粉尘】消耗当前暗影值的20%，造成消耗量50%+攻击力50%的魔法伤害，并使目标光照值回复效率降低20%，持续3回合，重复释放不叠加效果但延长回合数。强化版：造成攻击力150%的魔法伤害，并使目标暗影值削减效率降低50%，持续3回合，不叠加");
        skillList.Add("【复苏】消耗当前暗影值的25%，为自身回复消耗量100%的生命值，溢出的回复量将转化为护盾。强化版：为自身回复当前暗影值50%的生命值，溢出的回复量将转化为护盾，并使自身受到伤害降低30%，持续3回合，不叠加");
        skillList.Add("【达洛姆异端镌刻术】消耗当前暗影值的75%与自身最大生命值20%，并在接下来两回合内，每回合行动前为影石提供本次暗影值消耗量50%的充能值。效果持续期间，若自身暗影值受到削减，还会同时受到等同于暗影值削减量5倍的真实伤害");
        shadowStoneChargeValue = engraveStatusChargeValue = engraveStatusEndRound = 0;
        isInEngraveStatus = false;
        // The icon is loaded by path from a Resources folder; the as-cast leaves icon null if no
        // sprite is found at that path.
        Sprite icon = Resources.Load("StatusIcon/ShadowStone", typeof(Sprite)) as Sprite;
        BattleHandler.SetMonsterStatus("影之技能石-充能进度", icon);
        // A charge of 455 shows as "45.50%".
        BattleHandler.SetMonsterStatusText(string.Format("{0}%", (shadowStoneChargeValue / 10f).ToString("F2")));
    }
    /// <summary>
    /// The new modifier hides the base method, so callers must invoke it through this class to get
    /// this behaviour.
    /// </summary>
    public static new void AiBehaviour()
    {
        //A层胆怯
        if (MonsterHandler.currShadowLevel == 1 && Random.Range(0f, 1f) <= MonsterHandler.currentMonster.scareProb)
        {
            // At shadow level 1, a roll at or below the monster's scareProb skips the whole turn:
            // no shadow is spent and the gauge does not move.
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
            return;
        }

        //普通攻击
        if (MonsterHandler.willAttack())
        {
            // Both attack branches spend shadow first, deal damage, then charge the gauge with the
            // amount spent. Example: shadow 200 and attack 40 give a blade cost of ceil(60) = 60
            // and raw damage 0.5*40 + 0.5*60 = 50, before the damage-up rate and the player's
            // magic reduction.
            int shadowValuePotential, damage;
            // 70%
            if (Random.Range(0f, 1f) <= 0.7f)
            {
                //【黑蚀刻刀】消耗当前暗影值30%，造成消耗量50%+自身攻击力50%的魔法伤害。
                shadowValuePotential = Mathf.CeilToInt(MonsterHandler.currShadowValue * 0.3f);
                MonsterHandler.currShadowValue -= shadowValuePotential;
                float originDamage = 0.5f * MonsterHandler.GetMonsterAtk() + 0.5f * shadowValuePotential;
                damage = PlayerInfoHandler.GetPlayerReceiveDamage(originDamage * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了【黑蚀刻刀】，造成了" + damage + "点魔法伤害");
                PlayerInfoHandler.DealDamageToPlayer(damage);
                UpdateShadowStoneChargeValue(shadowValuePotential);
            }
            // 30%
            else
            {
                //【粉尘】消耗当前暗影值的20%，造成消耗量50%+攻击力50%的魔法伤害，并使目标光照值回复效率降低20%，持续3回合，重复释放不叠加效果但延长回合数
                shadowValuePotential = Mathf.CeilToInt(MonsterHandler.currShadowValue * 0.2f);
                MonsterHandler.currShadowValue -= shadowValuePotential;
                float originDamage = 0.5f * MonsterHandler.GetMonsterAtk() + 0.5f * shadowValuePotential;
                damage = PlayerInfoHandler.GetPlayerReceiveDamage(originDamage * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了【粉尘】，造成了" + damage + "点魔法伤害并影响了光照值回复效率");
                PlayerInfoHandler.DealDamageToPlayer(damage);
                // A debuff tagged with this class name is found again on later casts, so a repeat
                // only moves its end round to three rounds from now and keeps the 20% value.
                if (PlayerInfoHandler.playerBM.HasTargetDebuff(BuffManager.DebuffType.lightValueRestore, "ShadowStoneEngraver"))
                {
                    PlayerInfoHandler.playerBM.GetDebuffByDes(BuffManager.DebuffType.lightValueRestore, "ShadowStoneEngraver").endRoundNum = BattleHandler.roundCounter.GetRoundNum() + 3;
                }
                else
                {
                    PlayerInfoHandler.playerBM.AddDebuff(BuffManager.DebuffType.lightValueRestore, 0.2f, 3, "ShadowStoneEngraver");
                }
                UpdateShadowStoneChargeValue(shadowValuePotential);
            }
        }
        //技能
        else
        {
            //70% 启动蚀刻术
            if (Random.Range(0f, 1f) <= 0.7f)
            {
                // The ritual adds nothing to the gauge here; it stores a per-round charge and an
                // end round in the static fields instead.
                isInEngraveStatus = true;
                engraveStatusEndRound = BattleHandler.roundCounter.GetRoundNum() + 2;
                //【达洛姆异端镌刻术】消耗当前暗影值的75%与当前生命值的20%，并在接下来两回合内，每回合行动前为影石提供本次暗影值消耗量50%的充能值
                engraveStatusChargeValue = Mathf.CeilToInt(MonsterHandler.currShadowValue * 0.75f * 0.5f);
                // The charge is ceil(shadow * 0.375) and twice that is removed, which rounds the
                // 75% cost up: shadow 101 gives a charge of 38 and a cost of 76.
                MonsterHandler.currShadowValue -= engraveStatusChargeValue * 2;
                // The HP cost is 20% of current HP, rounded up: 150 HP loses 30.
                MonsterHandler.currMonsterHp -= Mathf.CeilToInt(MonsterHandler.currMonsterHp * 0.2f);
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了【达洛姆异端镌刻术】，将持续为影之技能石充能");
                Sprite icon = Resources.Load("StatusIcon/Engraver", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus1("达洛姆异端镌刻术-剩余持续回合", icon);
                // Shows 2 right after the cast, since the end round is the current round plus 2.
                BattleHandler.SetMonsterStatus1Text(engraveStatusEndRound - BattleHandler.roundCounter.GetRoundNum());
            }
            //30%恢复生命，溢出转化为护盾
            else
            {
                // The heal size equals the shadow spent: 25% of current shadow, rounded up.
                int healPotential = Mathf.CeilToInt(MonsterHandler.currShadowValue * 0.25f);
                MonsterHandler.currShadowValue -= healPotential;
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了【复苏】，回复了" + healPotential + "点生命值");
                // Overflow becomes a shield. At 90 of 100 HP, a heal of 25 sets HP to 100 and adds
                // a shield of 15, with 999 passed as the second AddShield argument.
                if (MonsterHandler.currMonsterHp + healPotential > MonsterHandler.GetMonsterHp())
                {
                    //超出最大生命值的部分转化为护盾
                    MonsterHandler.monsterSM.AddShield((MonsterHandler.currMonsterHp + healPotential) - MonsterHandler.GetMonsterHp(), 999);
                    BattleHandler.console.Write("溢出的治疗量已转化为护盾");
                    MonsterHandler.currMonsterHp = MonsterHandler.GetMonsterHp();
                }
                else
                {
                    MonsterHandler.currMonsterHp += healPotential;
                }
                // The gauge is charged with the full heal size, including any part that became
                // shield.
                UpdateShadowStoneChargeValue(healPotential);
            }
        }
    }
    /// <summary>
    /// Fires one strong skill when the gauge fills. It spends no shadow and does not touch the
    /// gauge, so it never calls back into UpdateShadowStoneChargeValue.
    /// </summary>
    private static void ShadowStoneSkill()
    {
        float rand = Random.Range(0f, 1f);
        // One roll splits the strong skills: up to 0.35 is the blade, above 0.35 up to 0.675 is
        // the dust, and above 0.675 is the heal, roughly 35%, 32.5% and 32.5%.
        if (rand <= 0.35f)
        {
            //强化版影之技能石-【黑蚀刻刀】造成目标最大生命值20%的魔法伤害。
            int damage = PlayerInfoHandler.GetPlayerReceiveDamage(0.2f * PlayerInfoHandler.GetPlayerHp() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了强化版【黑蚀刻刀】，造成了" + damage + "点魔法伤害");
            PlayerInfoHandler.DealDamageToPlayer(damage);
        }
        //粉尘
        else if (rand <= 0.675f)
        {
            //强化版粉尘-【粉尘】造成攻击力150%的魔法伤害，并使目标暗影值削减效率降低50%，持续3回合
            int damage = PlayerInfoHandler.GetPlayerReceiveDamage(1.5f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "mag");
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了强化版【粉尘】，造成了" + damage + "点魔法伤害");
            PlayerInfoHandler.DealDamageToPlayer(damage);
            // Unlike normal dust, an existing debuff from this class is left as is, so its
            // duration is not extended.
            if (PlayerInfoHandler.playerBM.HasTargetDebuff(BuffManager.DebuffType.shadowCut, "ShadowStoneEngraver"))
            {
                //do nothing
            }
            else
            {
                PlayerInfoHandler.playerBM.AddDebuff(BuffManager.DebuffType.shadowCut, 0.5f, 3, "ShadowStoneEngraver");
                BattleHandler.console.Write(PlayerInfoHandler.playerName + "的暗影值削减效率大幅下降了");
            }
        }
        //恢复生命
        else
        {
            //强化版治疗-【复苏】为自身回复当前暗影值50%的生命值，溢出的回复量将转化为护盾，并使自身受到伤害降低30%，持续3回合
            int healPotential = Mathf.CeilToInt(MonsterHandler.currShadowValue * 0.5f);
            // The strong heal above is half of current shadow, rounded up, and leaves the shadow
            // value unchanged.
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了强化版【复苏】，回复了" + healPotential + "点生命值");
            if (MonsterHandler.currMonsterHp + healPotential > MonsterHandler.GetMonsterHp())
            {
                //超出最大生命值的部分转化为护盾
                MonsterHandler.monsterSM.AddShield((MonsterHandler.currMonsterHp + healPotential) - MonsterHandler.GetMonsterHp(), 999);
                BattleHandler.console.Write("溢出的治疗量已转化为护盾");
                MonsterHandler.currMonsterHp = MonsterHandler.GetMonsterHp();
            }
            else
            {
                MonsterHandler.currMonsterHp += healPotential;
            }
            // The damage-taken reduction is added only if none from this class is active, so a
            // repeat neither stacks nor extends it.
            if (MonsterHandler.monsterBM.HasTargetBuff(BuffManager.BuffType.takeDmgDown, "ShadowStoneEngraver"))
            {
                //do nothing
            }
            else
            {
                MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.takeDmgDown, 0.3f, 3, "ShadowStoneEngraver");
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "受到的伤害降低了");
            }
        }
    }
    /// <summary>
    /// Adds a spend to the gauge and, at 1000 or more, fires the strong skill and resets to 0,
    /// dropping any excess: 980 plus 60 fires once and leaves 0, not 40.
    /// </summary>
    public static void UpdateShadowStoneChargeValue(int addValue)
    {
        shadowStoneChargeValue += addValue;
        if (shadowStoneChargeValue >= 1000)
        {
            BattleHandler.console.Write("影之技能石已充能完毕");
            ShadowStoneSkill();
            shadowStoneChargeValue = 0;
            // Both branches refresh the status text; after a fire it always reads 0.00%.
            BattleHandler.SetMonsterStatusText(string.Format("{0}%", (shadowStoneChargeValue / 10f).ToString("F2")));
        }
        else
        {
            BattleHandler.SetMonsterStatusText(string.Format("{0}%", (shadowStoneChargeValue / 10f).ToString("F2")));
        }
    }
}
