/*
 * Runs one monster's turn logic and its reaction to a Breakdown, keeping its battle state in
 * static fields that the constructor zeroes. Each AiBehaviour call picks one action in priority
 * order: lose the turn on a scare roll, enter the rising state once cagedLight reaches 15, attack
 * when MonsterHandler.willAttack() allows or the player is already caged, and otherwise cage the
 * player. Entering the rising state turns 30% of cagedLight into permanent atk and defence gains.
 * BreakDownJudge, while that state is active, ends it and converts the remaining caged light into
 * skill charge or player light before zeroing cagedLight.
 */
using UnityEngine;

public class AmberShadowServer : Monster
{
    /// <summary>
    /// Caged light count used by three skills: Dirge adds 5 magic damage per point, Sanctuary
    /// grants 10 shield per point, and the rising state assimilates it while Breakdown converts it.
    /// It is a float, so Breakdown rounds it up before converting.
    /// </summary>
    public static float cagedLight;
    public static bool isPlayerInLightCage;
    /// <summary>
    /// Set to the current round plus 5 (cage) or plus 3 (rising) when those states start;
    /// AiBehaviour and BreakDownJudge branch on the bool flags, not on these rounds.
    /// </summary>
    public static int playerLightCageEndRound;
    public static bool isInDirtyRise;
    public static int dirtyRiseEndRound;
    /// <summary>
    /// Running total of assimilated caged light, shown as the monster status text; it only grows
    /// here and is zeroed by the constructor.
    /// </summary>
    public static int usedCagedLight;

    public AmberShadowServer(string hardness, string name, int monsterLevel, int mapLevel) : base(hardness, name, monsterLevel, mapLevel)
    {
        // The base constructor has already read the stats from XML, so atk here is the loaded
        // value.
        Debug.Log(this.name + this.atk);

        // No branch changes any stat; level 1 only logs and the other levels do nothing.
        switch (this.mapLevel)
        {
            //Modification of monster abilities in different map level.
            case 1:
                Debug.Log("monster AmberShadowServer is in map level 1, no add buff");
                break;
            case 2:
                break;
            case 3:
                break;
            default:
                break;
        }

        //所有地图均为1级
        //地图1/2/3:
        this.skillList.Add(@"【悼词】造成攻击力100%的魔法伤害，并附加当前【囚禁微光】计数*5的魔法伤害");
        // AiBehaviour hardcodes its own multipliers rather than reading them from these
        // description strings.
        this.skillList.Add(@"【庇护】造成攻击力75%的魔法伤害，并为自身附加当前【囚禁微光】计数*10的护盾");
        this.skillList.Add(@"【光之囚笼】为目标施加【光之囚笼】状态，该状态下每回合回复光照值后，都将吸收并囚禁当前光照值20%的光照值，并等额转化为【囚禁微光】计数，持续5回合，不叠加。【光之囚笼】状态结束后，【囚禁微光】计数不会消失");
        this.skillList.Add(@"【污浊飞升】进入持续3回合的【污浊飞升】状态，立即同化当前 ⟨囚禁微光⟩ 计数的30%，且每回合行动前，吸收当前【囚禁微光】计数的20%，持续3回合。同化：永久提升同化量*1的攻击力，以及同化量*3的物理防御和魔法防御。若通过Breakdown打断【污浊飞升】状态，则会立刻退出该状态，并失去所有【囚禁微光】计数，失去的【囚禁微光】计数将2倍转化为技能充能值，随机分配给所有技能石。若所有技能石均达到3级充能，则转为补充光照值");

        // The state is static, so it must be zeroed for each new instance or a previous fight's
        // caged light and flags would carry over.
        dirtyRiseEndRound = 0;
        usedCagedLight = 0;
        playerLightCageEndRound = 0;
        cagedLight = 0;
        isPlayerInLightCage = false;
        isInDirtyRise = false;
    }

    public static void AiBehaviour()
    {
        // Only at shadow level 1 can the monster lose its turn, with chance scareProb; the return
        // skips every other branch.
        if (MonsterHandler.currShadowLevel == 1 && Random.Range(0f, 1f) <= MonsterHandler.currentMonster.scareProb)
        {
            BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"胆怯了");
            return;
        }
        else
        {
            // Entering the rising state outranks attacking and needs at least 15 caged light with
            // no rising state active. Example: 15 caged light gives CeilToInt(4.5) = 5
            // assimilated, leaving 10; atk rises by 5 and pDef and mDef by 15 each.
            if(cagedLight >= 15 && !isInDirtyRise)
            {
                isInDirtyRise = true;
                dirtyRiseEndRound = BattleHandler.roundCounter.GetRoundNum() + 3;
                BattleHandler.console.Write(@"安布尔侍影者已进入污浊飞升状态，开始持续同化已囚禁微光");
                Sprite statusSprite = Resources.Load("StatusIcon/DirtyRise", typeof(Sprite)) as Sprite;
                BattleHandler.SetMonsterStatus("污浊飞升-已同化囚禁微光数", statusSprite);
                // Shows the total before this entry; the text is refreshed with the new total once
                // the assimilation below is done.
                BattleHandler.SetMonsterStatusText(usedCagedLight);

                int assimilatedLight = Mathf.CeilToInt(cagedLight * 0.3f);
                cagedLight -= assimilatedLight;
                usedCagedLight += assimilatedLight;
                BattleHandler.console.Write(@"安布尔侍影者同化了" + assimilatedLight.ToString() + @"点囚禁微光，属性永久提升了");

                // Changes the monster's base stats directly, and BreakDownJudge does not undo
                // these gains.
                MonsterHandler.currentMonster.atk += assimilatedLight;
                MonsterHandler.currentMonster.pDef += assimilatedLight * 3;
                MonsterHandler.currentMonster.mDef += assimilatedLight * 3;

                BattleHandler.SetMonsterStatusText(usedCagedLight);

            }
            else if (MonsterHandler.willAttack() || isPlayerInLightCage)
            {
                // Reached when the monster attacks or the player is already caged; while
                // isPlayerInLightCage is true the cast branch below is skipped, so the cage is not
                // reapplied. Dirge and Sanctuary each have a 50% chance.
                int finalDmg;
                if (Random.Range(0f, 1f) <= 0.5f)
                {
                    // Dirge adds caged light before the damage-up rate. Example: atk 20 and 3
                    // caged light give (20 + 15) × rate before the player's defences.
                    finalDmg =
                        PlayerInfoHandler.GetPlayerReceiveDamage((MonsterHandler.GetMonsterAtk() + cagedLight * 5) * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                    BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"使用了【悼词】，造成了" + finalDmg.ToString() + @"点魔法伤害");
                    PlayerInfoHandler.DealDamageToPlayer(finalDmg);
                }
                else
                {
                    // Sanctuary hits for 75% of atk, with no caged light term in its damage.
                    finalDmg =
                        PlayerInfoHandler.GetPlayerReceiveDamage(0.75f * (MonsterHandler.GetMonsterAtk()) * MonsterHandler.GetMonsterDMGUpRate(), "mag");
                    BattleHandler.console.Write(MonsterHandler.currentMonster.name + @"使用了【庇护】，造成了" + finalDmg.ToString() + @"点魔法伤害");
                    PlayerInfoHandler.DealDamageToPlayer(finalDmg);

                    // Zero caged light skips the shield; 2.5 caged light would give a 25-point
                    // shield.
                    if (cagedLight != 0)
                    {
                        MonsterHandler.monsterSM.AddShield(cagedLight * 10, 999);
                        BattleHandler.console.Write(@"【庇护】已为" + MonsterHandler.currentMonster.name + @"添加了护盾");
                    }
                }
            }
            else
            {
                // Casting only starts the cage: this method moves no light into cagedLight, and
                // the status text shows the current count with one decimal.
                isPlayerInLightCage = true;
                playerLightCageEndRound = BattleHandler.roundCounter.GetRoundNum() + 5;
                BattleHandler.console.Write(@"安布尔侍影者对" + PlayerInfoHandler.playerName + @"施放了光之囚笼");
                Sprite statusSprite = Resources.Load("StatusIcon/LightCage", typeof(Sprite)) as Sprite;
                BattleHandler.SetPlayerStatus("光之囚笼-囚禁微光计数", statusSprite);
                BattleHandler.SetPlayerStatusText(cagedLight.ToString("F1"));
            }
        }
    }

    /// <summary>
    /// Does nothing unless the rising state is active. Then the flag is cleared, each caged light
    /// point, rounded up, is converted, and cagedLight and the player's status count go to zero.
    /// </summary>
    public static void BreakDownJudge()
    {
        if(isInDirtyRise)
        {
            isInDirtyRise = false;
            BattleHandler.resetMonsterStatus();
            // Example: 4.2 caged light gives 5 conversions, each worth 2 charge on one stone or 3
            // light.
            int breakCharge = Mathf.CeilToInt(cagedLight);
            for (int i = 1; i <= breakCharge; i++)
            {
                // Integer Random.Range excludes its upper bound, so each pick is stone 1, 2 or 3
                // with equal chance; a stone already at charge level 3 turns that point into light
                // instead.
                switch (Random.Range(1, 4))
                {
                    case 1:
                        if (PlayerInfoHandler.currentSkill1ChargeLv != 3)
                        {
                            PlayerInfoHandler.ChargeSkill(1, 2);
                        }
                        else
                        {
                            // Adds 3 light clamped to currMaxLightValue; for example 98 of 100
                            // becomes 100, not 101.
                            PlayerInfoHandler.currLightValue =
                                PlayerInfoHandler.currLightValue + 3 >= PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + 3;
                        }
                        break;
                    case 2:
                        if (PlayerInfoHandler.currentSkill2ChargeLv != 3)
                        {
                            PlayerInfoHandler.ChargeSkill(2, 2);
                        }
                        else
                        {
                            PlayerInfoHandler.currLightValue =
                                PlayerInfoHandler.currLightValue + 3 >= PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + 3;
                        }
                        break;
                    case 3:
                        if (PlayerInfoHandler.currentSkill3ChargeLv != 3)
                        {
                            PlayerInfoHandler.ChargeSkill(3, 2);
                        }
                        else
                        {
                            PlayerInfoHandler.currLightValue =
                                PlayerInfoHandler.currLightValue + 3 >= PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + 3;
                        }
                        break;
                    default:
                        break;
                }
            }

            // Cleared after the loop because breakCharge was taken from it; usedCagedLight and the
            // stat gains remain.
            cagedLight = 0;
            BattleHandler.SetPlayerStatusText(0);
            BattleHandler.console.Write(@"安布尔侍影者的【污浊飞升】已被终止，被囚禁的光能尽数回归了");
        }
    }
}
