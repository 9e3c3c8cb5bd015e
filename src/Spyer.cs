/*
 * Runs a basic monster whose turn is either a physical attack or a self-buff. At shadow level 1 it
 * may skip the turn on a scare roll. Otherwise MonsterHandler.willAttack chooses between an even
 * split of two attacks and a skill that restores shadow value and raises its damage. It keeps no
 * state of its own beyond the entries the constructor adds to skillList.
 */
using UnityEngine;
using UnityEngine.UI;


public class Spyer : Monster
{
    //窥视者-一级
    public Spyer(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        Debug.Log(this.name + atk);
        //难度增压
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster spyer is in map level 1, no add buff");
                break;
            case 2:
                break;
            case 3:
                break;
        }
        skillList.Add("【攻击1】造成攻击力100%的物理伤害");
        skillList.Add("【攻击2】造成攻击力80%的物理伤害，降低玩家20%攻击力，持续2回合");
        skillList.Add("【技能1】回复自身10%暗影值，且2回合内自身造成伤害提高10%");
    }

    public static new void AiBehaviour()
    {
        //A层胆怯
        if (MonsterHandler.currShadowLevel == 1 && Random.Range(0f, 1f) <= MonsterHandler.currentMonster.scareProb)
        {
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
            return;
        }

        // 普通攻击
        if (MonsterHandler.willAttack())
        {
            // A roll at or below 0.5 picks the full-power attack; the rest pick the weaker attack
            // with an attack debuff.
            int damage;
            //普通攻击50%
            if (Random.Range(0f, 1f) <= 0.5f)
            {
                //【攻击1】造成攻击力100%的物理伤害
                damage = PlayerInfoHandler.GetPlayerReceiveDamage(MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "phy");
                BattleHandler.console.Write("窥视者使用了攻击1，造成了" + damage + "点物理伤害");
                PlayerInfoHandler.DealDamageToPlayer(damage);
            }
            //降攻击力+50%
            else
            {
                //【攻击2】造成攻击力80%的物理伤害，降低玩家20%攻击力，持续2回合
                damage = PlayerInfoHandler.GetPlayerReceiveDamage(0.8f * MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate(), "phy");
                BattleHandler.console.Write("窥视者使用了攻击2，造成了" + damage + "点物理伤害");
                // This call passes no source tag and, unlike the tagged debuffs in the other
                // monsters, is not preceded by a check for an existing one.
                PlayerInfoHandler.playerBM.AddDebuff(BuffManager.DebuffType.atk, 0.2f, 2);
                BattleHandler.console.Write(PlayerInfoHandler.playerName + "的攻击力降低了");
                PlayerInfoHandler.DealDamageToPlayer(damage);
            }
        }
        //技能
        else
        {
            //【技能1】回复自身10%暗影值，且2回合内自身造成伤害提高10%
            NextRound.AddShadowValue(MonsterHandler.currentMonster.maxShadowValue * 0.1f);
            MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.dmg, 0.1f, 2);
            BattleHandler.console.Write("窥视者使用了技能1，回复了一定暗影值并使伤害提高了");
        }
    }
}
