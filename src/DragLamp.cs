/*
 * Lets the player pick up a lamp UI element during their round and spend light on whatever trigger
 * it is over: a skill slot, the player or the monster. An animation event calls TakeLamp to start
 * carrying the lamp. Update then moves the lamp with the cursor, puts it back on right click, and
 * on left click checks the light cost before dispatching by the touched collider's name. The 2D
 * trigger callbacks keep touchingObject current. Each effect reads buff sums from the player's and
 * monster's buff managers, writes into static state on PlayerInfoHandler and MonsterHandler, and
 * logs through BattleHandler.console.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragLamp : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// Canvas size in local units; Update maps mouse pixels onto the range of plus or minus half
    /// these values around the centre.
    /// </summary>
    public int canvasWidth = 800;
    public int canvasHeight = 450;

    //和动画相关的变量
    Animator animator;

    RectTransform rtc;//“光照值”UI对象的初始RectTransform

    /// <summary>
    /// Set by TakeLamp and cleared only by a right click; a left click leaves the lamp held for
    /// further uses.
    /// </summary>
    private bool mouseTaking;//光灯是否被拿起
    private Vector3 defPosition;//光灯的初始位置

    //光灯跟随鼠标移动相关的变量
    private float mouseX;
    private float mouseY;
    private float rtcX;
    private float rtcY;

    /// <summary>
    /// Name of the collider the lamp overlaps, or empty when it overlaps none; it is matched
    /// against Skill1 to Skill4, Player and Monster.
    /// </summary>
    public string touchingObject = "";

    // Start is called before the first frame update
    void Start()
    {
        animator = gameObject.GetComponent<Animator>();

        rtc = gameObject.GetComponent<RectTransform>();
        // Captured once, so a right click always returns the lamp to where it started.
        defPosition = rtc.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

        //当玩家被拿起以后，每一帧都设置光灯与鼠标一致地移动
        if (PlayerInfoHandler.isNowPlayerRound && mouseTaking)
        {
            mouseX = Input.mousePosition.x;//鼠标坐标x
            mouseY = Input.mousePosition.y;//鼠标坐标y
                                           //计算光灯应当的位置
            rtcX = (2 * mouseX / Screen.width - 1) * canvasWidth / 2;
            rtcY = (2 * mouseY / Screen.height - 1) * canvasHeight / 2;

            rtc.localPosition = new Vector3(rtcX, rtcY, 0);
        }

        //当玩家直接存在光灯时
        if (mouseTaking)
        {
            //按下右键，放弃使用
            if (Input.GetMouseButtonDown(1))
            {
                mouseTaking = false;
                rtc.localPosition = defPosition;
                // Returning here skips any left-click handling in the same frame.
                return;
            }
            //按下左键，使用
            if (Input.GetMouseButtonDown(0))
            {
                //光照值是否足够
                PlayerInfoHandler.okToUseLightValue = PlayerInfoHandler.currLightValue - (PlayerInfoHandler.defLVConsume * (1 - PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.lightValueConsume) + PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.lightValueConsume))) >= 0 ? true : false;

                if (PlayerInfoHandler.okToUseLightValue)
                {
                    // Any other name, including empty, matches no case, so nothing happens and no
                    // light is spent.
                    switch (touchingObject)
                    {
                        case "Skill1":
                        case "Skill2":
                        case "Skill3":
                        case "Skill4":
                            ChargeSkill();
                            break;
                        case "Player":
                            HealPlayer();
                            break;
                        case "Monster":
                            ReduceShadowBar();
                            break;
                    }
                }
                else
                {
                    BattleHandler.console.Write("<color=yellow>光能不足！</color>");
                }
            }
        }
    }

    private void ReduceShadowBar()
    {
        //layer:使用技能的加成  Skill:光环给予的,光灯使用技能无效(不用写了)。debuff使用技能的削减
        float buffSum = 1 + (PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.ShadowCutEffectUp) + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.shadowCut) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.shadowCut));
        // Monster multiplier: 1 minus its resist buff plus its resist debuff.
        float dbuffSum = (1 - MonsterHandler.monsterBM.GetBuffSum(BuffManager.BuffType.shadowCutResist) + MonsterHandler.monsterBM.GetDebuffSum(BuffManager.DebuffType.shadowCutResist));
        //超级buff的效果
        if(PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.ShadowCutEffectUp))
        {
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ShadowCutEffectUp).Tell();
        }
        // Example: speed 10, buffSum 1.2 and dbuffSum 0.8 give 10 * 0.96 = 9.6.
        float shadowCutVal = PlayerInfoHandler.currShadowCutSpeed * (buffSum * dbuffSum);


        // Shadow is clamped at 0 rather than going negative.
        MonsterHandler.currShadowValue =
            MonsterHandler.currShadowValue - shadowCutVal < 0 ? 0 : MonsterHandler.currShadowValue - shadowCutVal;
        // The type is matched by runtime type name. In engrave status the monster also takes five
        // times the cut as "true" damage, so a cut of 9.6 deals 48 before GetMonsterReceiveDamage
        // adjusts it.
        if (MonsterHandler.currentMonster.GetType().ToString() == "ShadowStoneEngraver" && ShadowStoneEngraver.isInEngraveStatus == true)
        {
            MonsterHandler.DealDamageToMonster(MonsterHandler.GetMonsterReceiveDamage(shadowCutVal * 5, "true"));//这里给定的damageType必须为true
        }
        // Light is spent on every use, even when the shadow was already 0.
        PlayerInfoHandler.ConsumeLightValue();
    }

    /// <summary>
    /// 光灯对玩家使用的回血效果
    /// </summary>
    private void HealPlayer()
    {
        //减少腐败孢子层数
        if (MonsterHandler.currentMonster.GetType().ToString() == "Mushroom" && Mushroom.fbNum != 0 && PlayerInfoHandler.currPlayerHp != PlayerInfoHandler.GetPlayerHp())
        {
            float res = UnityEngine.Random.Range(0f, 1f);
            // The chance of removing one spore is 50%, 65% or 80% for light levels 1, 2 and 3;
            // other levels never remove one.
            switch (PlayerInfoHandler.currLVLevel)//用到了临时光照等级；
            {
                case 1:
                    Mushroom.fbNum = res <= 0.5f ? Mushroom.fbNum - 1 : Mushroom.fbNum;
                    break;
                case 2:
                    Mushroom.fbNum = res <= 0.65f ? Mushroom.fbNum - 1 : Mushroom.fbNum;
                    break;
                case 3:
                    Mushroom.fbNum = res <= 0.8f ? Mushroom.fbNum - 1 : Mushroom.fbNum;
                    break;
                default:
                    break;
            }
            // The status text is refreshed even when the roll removed nothing.
            BattleHandler.SetPlayerStatusText(Mushroom.fbNum);

            Debug.Log("当前腐败孢子层数：" + Mushroom.fbNum);
        }

        //用于计算在不开启超级buff情况下的恢复量（只有此处乘入了恢复量加成）
        int healVal = Mathf.CeilToInt(PlayerInfoHandler.GetPlayerHp() * PlayerInfoHandler.currHealSpeed);

        //超级buff的效果
        if(PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.HealEffectUp))
        {
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.HealEffectUp).Tell();
        }
        

        //治疗情况
        if (PlayerInfoHandler.currPlayerHp == PlayerInfoHandler.GetPlayerHp())
        {
            healVal = 0;
            BattleHandler.console.Write("无法再继续治疗");
        }
        else if (PlayerInfoHandler.currPlayerHp + healVal <= PlayerInfoHandler.GetPlayerHp())
        {
            PlayerInfoHandler.currPlayerHp += healVal;
            PlayerInfoHandler.ConsumeLightValue();
            BattleHandler.console.Write("治疗了 <color=green>" + healVal + "</color> 点生命值");
        }
        else if (PlayerInfoHandler.currPlayerHp + healVal > PlayerInfoHandler.GetPlayerHp())
        {
            // The refund is the same cost formula as in Update, scaled by the overflow share of
            // the heal. Example: max 100, current 95, heal 10 gives an overflow of 5, and 5/10 *
            // cost 8 = 4.00. The F2 text round-trip rounds the refund to two decimals.
            float LVToBack = PlayerInfoHandler.defLVConsume * (1 - PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.lightValueConsume) + PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.lightValueConsume));
            float value = float.Parse(((float)(PlayerInfoHandler.currPlayerHp + healVal - PlayerInfoHandler.GetPlayerHp()) / healVal * LVToBack).ToString("F2"));
            // healVal becomes the HP actually restored (5 in the example), which is the amount the
            // HealAndCharge bonus uses.
            healVal = (int)(PlayerInfoHandler.GetPlayerHp() - PlayerInfoHandler.currPlayerHp);
            // The full cost is taken before the refund is added and capped at the current maximum,
            // so the net spend is cost minus refund.
            PlayerInfoHandler.currPlayerHp = PlayerInfoHandler.GetPlayerHp();
            PlayerInfoHandler.ConsumeLightValue();
            PlayerInfoHandler.currLightValue = PlayerInfoHandler.currLightValue + value > PlayerInfoHandler.currMaxLightValue ? PlayerInfoHandler.currMaxLightValue : PlayerInfoHandler.currLightValue + value;
            BattleHandler.console.Write("治疗溢出，已返还 <color=#FFFF00>" + value + "</color> 点光照值");
        }

        
        //治疗溢出增长点数的超级buff
        if(PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.HealAndCharge))
        {
            float addNum = healVal * PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.HealAndCharge);
            // The upper bound of the int overload is exclusive, so this picks skill 1, 2 or 3 with
            // equal chance.
            switch(UnityEngine.Random.Range(1,4))
            {
                case 1:
                    PlayerInfoHandler.ChargeSkill(1,addNum);
                    break;
                case 2:
                    PlayerInfoHandler.ChargeSkill(2,addNum);
                    break;
                case 3:
                    PlayerInfoHandler.ChargeSkill(3,addNum);
                    break;
            }
        }
    }

    /// <summary>
    /// 光灯对技能的充能效果
    /// </summary>
    private void ChargeSkill()
    {
        //超级buff的效果
        if(PlayerInfoHandler.playerSBM.IsSuperBuffExist(SuperBuff.SuperBuffType.ChargeEffectUp))
        {
            PlayerInfoHandler.playerSBM.GetSuperBuff(SuperBuff.SuperBuffType.ChargeEffectUp).Tell();
        }

        // Example: speed 10, super-buff coefficient 0.5 and no skillCharge buffs give 10 * 1.5 =
        // 15.
        float chargeVal = PlayerInfoHandler.currSkillChargeSpeed * (1 + PlayerInfoHandler.playerSBM.TryGetCoe1(SuperBuff.SuperBuffType.ChargeEffectUp) + PlayerInfoHandler.playerBM.GetBuffSum(BuffManager.BuffType.skillCharge) - PlayerInfoHandler.playerBM.GetDebuffSum(BuffManager.DebuffType.skillCharge));
        float requirement = 0;


        switch (touchingObject)
        {
            case "Skill1":
                {
                    // Each level uses its own threshold. At level 3 the method returns before any
                    // light is spent.
                    switch (PlayerInfoHandler.currentSkill1ChargeLv)
                    {
                        case 0:
                            requirement = PlayerInfoHandler.skill1ChargeLv1Req;
                            break;
                        case 1:
                            requirement = PlayerInfoHandler.skill1ChargeLv2Req;
                            break;
                        case 2:
                            requirement = PlayerInfoHandler.skill1ChargeLv3Req;
                            break;
                        case 3:
                            BattleHandler.console.Write("skill1已达到3级充能，无法继续充能");
                            return;
                    }
                    // The leftover carries over, but only one level is gained per use. For
                    // example, a value of 8 plus a charge of 15 against a threshold of 20 gives
                    // one level and a value of 3.
                    if (PlayerInfoHandler.currentSkill1ChargeVal + chargeVal >= requirement)
                    {
                        PlayerInfoHandler.currentSkill1ChargeLv += 1;
                        PlayerInfoHandler.currentSkill1ChargeVal = PlayerInfoHandler.currentSkill1ChargeVal + chargeVal - requirement;
                        BattleHandler.console.Write("skill1充能等级提升");
                    }
                    else
                    {
                        PlayerInfoHandler.currentSkill1ChargeVal += chargeVal;
                    }
                    PlayerInfoHandler.ConsumeLightValue();
                    break;

                }
            case "Skill2":
                {
                    switch (PlayerInfoHandler.currentSkill2ChargeLv)
                    {
                        case 0:
                            requirement = PlayerInfoHandler.skill2ChargeLv1Req;
                            break;
                        case 1:
                            requirement = PlayerInfoHandler.skill2ChargeLv2Req;
                            break;
                        case 2:
                            requirement = PlayerInfoHandler.skill2ChargeLv3Req;
                            break;
                        case 3:
                            BattleHandler.console.Write("skill2已达到3级充能，无法继续充能");
                            return;
                    }
                    if (PlayerInfoHandler.currentSkill2ChargeVal + chargeVal >= requirement)
                    {
                        PlayerInfoHandler.currentSkill2ChargeLv += 1;
                        PlayerInfoHandler.currentSkill2ChargeVal = PlayerInfoHandler.currentSkill2ChargeVal + chargeVal - requirement;
                        BattleHandler.console.Write("skill2充能等级提升");
                    }
                    else
                    {
                        PlayerInfoHandler.currentSkill2ChargeVal += chargeVal;
                    }
                    PlayerInfoHandler.ConsumeLightValue();
                    break;
                }
            case "Skill3":
                switch (PlayerInfoHandler.currentSkill3ChargeLv)
                {
                    case 0:
                        requirement = PlayerInfoHandler.skill3ChargeLv1Req;
                        break;
                    case 1:
                        requirement = PlayerInfoHandler.skill3ChargeLv2Req;
                        break;
                    case 2:
                        requirement = PlayerInfoHandler.skill3ChargeLv3Req;
                        break;
                    case 3:
                        BattleHandler.console.Write("skill3已达到3级充能，无法继续充能");
                        return;
                }
                if (PlayerInfoHandler.currentSkill3ChargeVal + chargeVal >= requirement)
                {
                    PlayerInfoHandler.currentSkill3ChargeLv += 1;
                    PlayerInfoHandler.currentSkill3ChargeVal = PlayerInfoHandler.currentSkill3ChargeVal + chargeVal - requirement;
                    BattleHandler.console.Write("skill3充能等级提升");
                }
                else
                {
                    PlayerInfoHandler.currentSkill3ChargeVal += chargeVal;
                }
                PlayerInfoHandler.ConsumeLightValue();
                break;
            // Skill4 has no charge track here: nothing changes and no light is spent.
            case "Skill4":
                break;
        }
    }

    //用于检测玩家鼠标是否拾取到了光灯触发器
    private void OnTriggerStay2D(Collider2D collision)
    {
        // This runs every physics step while overlapping, so with several overlaps the name last
        // reported wins.
        touchingObject = collision.transform.name;
    }

    //用于检测玩家鼠标是否离开了光灯触发器
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any exit clears the name, even if another collider still overlaps, until the next Stay
        // call sets it again.
        touchingObject = "";
    }

    //光灯动画中，提灯动作的结尾动画事件，用于触发真正的拿起光灯时间
    public void TakeLamp()
    {
        // Outside the player's round the animation event is ignored, so the lamp is not picked up.
        if (!PlayerInfoHandler.isNowPlayerRound)
        {
            return;
        }
        mouseTaking = true;
    }

    #region 光灯动画的代码，只是将布尔值isMouseOver传递给了动画器而已
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!PlayerInfoHandler.isNowPlayerRound)
        {
            return;
        }
        animator.SetBool("isMouseOver", true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!PlayerInfoHandler.isNowPlayerRound)
        {
            return;
        }
        animator.SetBool("isMouseOver", false);
    }
    #endregion
}
