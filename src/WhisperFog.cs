/*
 * Runs a fog monster whose attack and shadow gain grow as the player's light falls below its
 * maximum, in steps of 15% capped at 5. After a possible scare skip at shadow level 1,
 * MonsterHandler.willAttack picks either a scaled magic attack or one of three skills chosen from
 * a single roll. A skill whose Fog-tagged effect is already active is passed over for the next
 * one. It keeps no static state.
 */
using UnityEngine;
using UnityEngine.UI;


public class WhisperFog: Monster
{
	//低语迷雾-一级
	public WhisperFog(string hardness, string name,int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
	{
        Debug.Log(this.name + atk);
        //难度增压
        switch (this.mapLevel)
        {
            case 1:
                Debug.Log("monster WhisperFog is in map level 1, no add buff");
                break;
            case 2:
                break;
            case 3:
                break;
        }
        skillList.Add("【攻击1】造成攻击力100%的魔法伤害，当前光照值每低于最大光照值的15%，该次攻击伤害都会提升10%，该效果最多计算5层");
        skillList.Add("【技能1】催动迷雾笼罩提灯，使光照值的每回合自动回复量降低50%，持续2回合，不叠加");
        skillList.Add("【技能2】凝聚身形，基于最大暗影值的10%，增加自身当前暗影值。当前光照值每低于最大光照值的15%，该次暗影值增加量都会提升5%，该效果最多计算5层");
        skillList.Add("【技能3】分散身形，提升自身伤害抗性20%，但同时也提升自身暗影值削减抗性20%，持续2回合，不叠加");
    }

    public static new void AiBehaviour()
    {
        // rand is reused: the scare roll sets it at shadow level 1, and it is drawn again for the
        // skill choice.
        float rand = 0f;
        //A层胆怯
        if (MonsterHandler.currShadowLevel == 1)
        {
            rand = Random.Range(0f, 1f);
            if (rand <= MonsterHandler.currentMonster.scareProb)
            {
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "胆怯了");
                return;
            }
        }

        //普通攻击
		if(MonsterHandler.willAttack())
		{
            //包括攻击1内
            int count = (int)((1 - PlayerInfoHandler.currLightValue / PlayerInfoHandler.currMaxLightValue) / 0.15f) >= 5 ? 5 : (int)((1 - PlayerInfoHandler.currLightValue / PlayerInfoHandler.currMaxLightValue) / 0.15f);
            // count above is the number of whole 15% steps by which light is below max, capped at
            // 5; with light at half its max, 0.5 / 0.15 truncates to 3 and the attack deals 130%.
            Debug.Log("count = " + count);
            int damage = PlayerInfoHandler.GetPlayerReceiveDamage(MonsterHandler.GetMonsterAtk() * MonsterHandler.GetMonsterDMGUpRate() * (1 + 0.1f * count), "mag");
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了攻击1，造成了" + damage + "点魔法伤害");
            PlayerInfoHandler.DealDamageToPlayer(damage);

        }
        else
        {
            rand = Random.Range(0f, 1f);
            // If rand is at most 0.3 but the light debuff is present, the same roll falls to the
            // next test, so it can pick skill 3 or skill 2 instead.
            if (rand <= 0.3f && !PlayerInfoHandler.playerBM.HasTargetDebuff(BuffManager.DebuffType.lightValueRestore, "Fog"))
            {
                PlayerInfoHandler.playerBM.AddDebuff(BuffManager.DebuffType.lightValueRestore, 0.5f, 2, "Fog");
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "的黑雾笼罩了提灯，光照值回复量大幅降低了");

            }
            else if (rand <= 0.6f && !MonsterHandler.monsterBM.HasTargetDebuff(BuffManager.DebuffType.shadowCutResist, "Fog"))
            {
                // Skill 3 pairs a 20% damage-taken reduction with a 20% shadow-cut resist debuff,
                // both for 2 rounds; only the debuff is checked before casting.
                MonsterHandler.monsterBM.AddBuff(BuffManager.BuffType.takeDmgDown, 0.2f, 2, "Fog");
                MonsterHandler.monsterBM.AddDebuff(BuffManager.DebuffType.shadowCutResist, 0.2f, 2, "Fog");
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了技能3，身形变得虚无缥缈");

            }
            else
            {
                int count = (int)((1 - PlayerInfoHandler.currLightValue / PlayerInfoHandler.currMaxLightValue) / 0.15f) >= 5 ? 5 : (int)((1 - PlayerInfoHandler.currLightValue / PlayerInfoHandler.currMaxLightValue) / 0.15f);
                Debug.Log("count = " + count);
                // The gain is 10% of max shadow times 1 + 0.05 per step, capped at max: max 200
                // with 3 steps gives 20 * 1.15 = 23.
                MonsterHandler.currShadowValue = (MonsterHandler.currShadowValue + MonsterHandler.currentMonster.maxShadowValue * 0.1f * (1 + 0.05f * count) >= MonsterHandler.currentMonster.maxShadowValue) ? (MonsterHandler.currentMonster.maxShadowValue) : (MonsterHandler.currShadowValue + MonsterHandler.currentMonster.maxShadowValue * 0.1f * (1 + 0.05f * count));
                BattleHandler.console.Write(MonsterHandler.currentMonster.name + "使用了技能2，身形变得更加凝聚，并回复了暗影值");
            }
        }
    }
}
