/*
 * Runs a two-sided battle on a shared static clock and turns everything that happens into
 * FightReport objects for the caller. Roles are registered with AddPlayer. StartFight then resets
 * the clock and emits the opening info. After that, GetReport is called with each frame's elapsed
 * time. It resolves skills whose sing time has passed, lands shots one second after they were
 * reported, and ticks per-second buffs and disasters. It then asks each role for its own reports
 * and queues newly reported attacks after rolling their hit. Shot, skill and disaster damage and
 * skill healing go through DoDamage, while buff ticks change hp directly. Every private step
 * appends to _listReport, which GetReport hands over and clears at the end of each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fight
{
    public class FightComposite : IFightComposite
    {
        public FightComposite()
        {
            _listAttack = new List<FightReportAttack>();
            _listSkill = new List<FightCompositeSkill>();
            dicPlayer = new Dictionary<string, FightCompositeRole>();
        }

        /// <summary>
        /// AddPlayer sets this to the id of the last FightCompositePlayer added, and enemyPlayerId
        /// to the last role of any other type. GetMain, GetEnemy, GetPlayer and the death report
        /// look roles up by these ids, so those lookups throw until both sides are registered.
        /// </summary>
        public string mainPlayerId;

        public string enemyPlayerId;

        /// <summary>
        /// Shared outbox of pending reports. StartFight, the input handlers and every damage or
        /// buff step add to it, and GetReport empties it into the caller's list.
        /// </summary>
        private List<FightReport> _listReport = new List<FightReport>();

        /// <summary>
        /// Base disaster length in seconds. DoBallEffect and the boss shorten it by the target's
        /// fix*Time percent, while the monster clears its own disasters after exactly this long.
        /// </summary>
        public const float DisasterTime = 10;
        public static float BASESPACE = 3000; //基础时间
        public static float SHOOTSPEED_FIRESPACE = 3000000; //射击速度时间，
        /// <summary>
        /// Keyed by role id; Add throws if a role with the same id is added twice.
        /// </summary>
        private Dictionary<string, FightCompositeRole> dicPlayer;
        /// <summary>
        /// Shots whose hit was already rolled, waiting until the clock is one second past their
        /// report time.
        /// </summary>
        private List<FightReportAttack> _listAttack;
        /// <summary>
        /// Cast skills waiting for their ready time (cast time plus singTime) before DoSkill
        /// applies them.
        /// </summary>
        private List<FightCompositeSkill> _listSkill;
        /// <summary>
        /// Static, so every FightComposite instance shares one clock. Only StartFight resets it and
        /// only GetReport advances it.
        /// </summary>
        private static float _time;

        public static float time
        {
            get { return _time; }
        }

        public FightCompositeRole GetMain()
        {
            return dicPlayer[mainPlayerId];
        }

        public FightCompositeRole GetEnemy()
        {
            return dicPlayer[enemyPlayerId];
        }

        /// <summary>
        /// The role's type decides which side it fills. A second player role replaces mainPlayerId,
        /// but both roles stay in dicPlayer and are still processed.
        /// </summary>
        public void AddPlayer(FightCompositeRole v)
        {
            v.fightComposite = this;
            dicPlayer.Add(v.id, v);

            if (v is FightCompositePlayer)
            {
                mainPlayerId = v.id;
            }
            else
            {
                enemyPlayerId = v.id;
            }
        }

        public void GetReport(float deltaTime, ref List<FightReport> listResult)
        {
            // Advancing first means every check below compares against this frame's time.
            _time += deltaTime;
            //技能施放完成
            for (int i = 0; i < _listSkill.Count; i++)
            {
                // After RemoveAt the next skill shifts into slot i, so i-- keeps it from being
                // skipped.
                if (_listSkill[i].time <= _time)
                {
                    DoSkill(_listSkill[i]);
                    _listSkill.RemoveAt(i);
                    i--;
                }
            }

            //子弹打中
            for (int i = _listAttack.Count - 1; i > -1; i--)
            {
                // Walking backwards lets RemoveAt drop resolved shots without skipping any. A shot
                // lands on the first frame at least one second after its reported time.
                if (_time >= _listAttack[i].time + 1)
                {
                    FightReportAttack attack = _listAttack[i];
                    if (attack.isHit)
                    {
                        if (attack.attackPos == 0) //有的子弹没有指定攻击位置
                        {
                            // Integer Range excludes the max, so this picks 0 to 4. A hit aimed at
                            // position 0 is rerolled as well.
                            attack.attackPos = UnityEngine.Random.Range(0, 5);
                        }

                        FightReportHurt fightReportHurt = GetReportHurt(attack);
                        if (fightReportHurt != null)
                        {
                            _listReport.Add(fightReportHurt);
                            DoBallEffect(dicPlayer[attack.playerId], dicPlayer[attack.targetId], attack.ball,
                                attack.attackPos);
                        }
                    }
                    else
                    {
                        // Misses get a position from 0 to 3.
                        attack.attackPos = UnityEngine.Random.Range(0, 4);
                    }

                    // Every resolved shot, hit or miss, counts one step for the attacker's
                    // timeType 2 buffs.
                    BuffCount(dicPlayer[attack.playerId], 2);

                    _listAttack.RemoveAt(i);
                }
            }

            // When a role is found dead, roles later in the loop are not processed this frame, and
            // no new attacks are queued.
            bool isDoneBreak = false;
            foreach (var role in dicPlayer.Values)
            {
                //死亡
                if (role.hp <= 0)
                {
                    // Each side's hp is reported as a fraction of max hp, for example 300 of 1200
                    // gives 0.25.
                    _listReport.Add(new FightReportDie(role.id,
                        1f * dicPlayer[mainPlayerId].hp / dicPlayer[mainPlayerId].attribute.hp,
                        1f * dicPlayer[enemyPlayerId].hp / dicPlayer[enemyPlayerId].attribute.hp));
                    isDoneBreak = true;
                    break;
                }

                //buff计算触发
                for (int i = 0; i < role.listBuff.Count; i++)
                {
                    var buffinfo = role.listBuff[i].GetInfo();
                    if (buffinfo.timeType != 1)
                    {
                        continue;
                    }

                    // Fires at most once per frame. lastTime moves up one second at a time rather
                    // than jumping to the clock, so a buff at lastTime 3 seen at time 5.5 ticks
                    // now and again next frame until it catches up.
                    if (role.listBuff[i].lastTime + 1 <= time)
                    {
                        BuffDo(role.listBuff[i]);
                        role.listBuff[i].lastTime += 1;
                    }
                }

                //buff持续时间结束
                for (int i = role.listBuff.Count - 1; i > -1; i--)
                {
                    var buffinfo = role.listBuff[i].GetInfo();
                    if (buffinfo.timeType != 1)
                    {
                        continue;
                    }

                    // timeValue is in milliseconds here. A buff started at 2 with timeValue 5000
                    // is removed on the first frame after time 7. The backward loop keeps RemoveAt
                    // from skipping entries.
                    if (role.listBuff[i].startTime + buffinfo.timeValue / 1000f < time)
                    {
                        role.BuffLost(role.listBuff[i]);
                        role.listBuff.RemoveAt(i);
                        _listReport.Add(new FightReportBuffRemove(role.id, buffinfo.ID));
                    }
                }

                //持续灾害伤害计算
                for (int i = 0; i < role.listDanger.Count; i++)
                {
                    FightCompositeShipDanger fightCompositeShipDanger = role.listDanger[i];
                    // Ticks once more than a second has passed. lastTime is set to the current
                    // clock, so the next tick counts from this frame rather than from the previous
                    // tick.
                    if (time - fightCompositeShipDanger.lastTime > 1)
                    {
                        FightReport fightReport = GetReportDisasterHurt(role, fightCompositeShipDanger);
                        if (fightReport != null)
                        {
                            _listReport.Add(fightReport);
                        }

                        fightCompositeShipDanger.lastTime = time;
                    }
                }


                //角色节点计算
                int count = _listReport.Count;
                role.GetReport(_time, ref _listReport);

                //技能计算自己的
                for (int i = count; i < _listReport.Count; i++)
                {
                    if (_listReport[i].type == "skillCast")
                    {
                        FightReportSkillCast fightReportSkillCast = (_listReport[i]) as FightReportSkillCast;
                        // Static skill data is keyed "skillId_level" and the indexer throws if the
                        // key is absent. The skill becomes ready at cast time plus singTime.
                        var skillinfo = StaticData.dicSkillInfo[
                            fightReportSkillCast.skillId + "_" + fightReportSkillCast.level];
                        _listSkill.Add(new FightCompositeSkill(role.id, fightReportSkillCast.skillId,
                            fightReportSkillCast.level, fightReportSkillCast.time + skillinfo.singTime));
                    }
                }
            }

            //记录子弹攻击
            if (!isDoneBreak)
            {
                // The hit is rolled now, when the attack is queued, but damage is applied about a
                // second later in the shot-landing loop.
                for (int i = 0; i < _listReport.Count; i++)
                {
                    if (_listReport[i].type == "attack")
                    {
                        FightReportAttack fightReportAttack = (_listReport[i]) as FightReportAttack;
                        fightReportAttack.isHit = CheckHit(fightReportAttack.ball,
                            dicPlayer[fightReportAttack.targetId].attribute);
                        _listAttack.Add(fightReportAttack);
                    }
                }
            }

            // Hands over everything produced since the last call, then clears the outbox so
            // nothing is reported twice.
            listResult.AddRange(_listReport);
            _listReport.Clear();
        }

        /// <summary>
        /// Counts an event for buffs of the given timeType: 2 for attacker shots and skill damage,
        /// 3 for the target being damaged in DoDamage. Each matching buff's num goes up and the
        /// buff is applied once. The removal pass then checks every buff regardless of timeType.
        /// For example, a timeType 3 buff with timeValue 2 applies on two hits and is removed after
        /// the second.
        /// </summary>
        public void BuffCount(FightCompositeRole player, int timeType)
        {
            for (int i = 0; i < player.listBuff.Count; i++)
            {
                var buffinfo = player.listBuff[i].GetInfo();
                if (buffinfo.timeType != timeType)
                {
                    continue;
                }

                player.listBuff[i].num++;
                BuffDo(player.listBuff[i]);
            }

            //buff持续时间结束
            for (int i = player.listBuff.Count - 1; i > -1; i--)
            {
                var buffinfo = player.listBuff[i].GetInfo();

                if (player.listBuff[i].num >= buffinfo.timeValue)
                {
                    player.BuffLost(player.listBuff[i]);
                    player.listBuff.RemoveAt(i);
                    _listReport.Add(new FightReportBuffRemove(player.id, buffinfo.ID));
                }
            }
        }

        /// <summary>
        /// Damage from hurtType is capped by the hurtMaxType value when that is set, and is never
        /// below 1. It is subtracted from hp directly, so shields, immortal and the hurt triggers
        /// in DoDamage do not apply. Healing is at least 1 but capped at the missing hp, so a
        /// target at full hp gains 0. It is reported as a negative amount.
        /// </summary>
        private void BuffDamage(FightCompositeBuff buffData)
        {
            FightBuffInfo fightSkillInfo = buffData.GetInfo();

            var target = dicPlayer[buffData.playerId];
            //buff引起伤害
            if (fightSkillInfo.hurtType != 0)
            {
                int iDamage = (Mathf.FloorToInt(GetDamage(dicPlayer[buffData.attackerId], target,
                    fightSkillInfo.hurtType,
                    fightSkillInfo.hurtProportion)));
                if (fightSkillInfo.hurtMaxType != 0)
                {
                    //最大伤害计算
                    int iHurtMax = (Mathf.FloorToInt(GetDamage(dicPlayer[buffData.attackerId], target,
                        fightSkillInfo.hurtMaxType,
                        fightSkillInfo.hurtMaxValue)));
                    iDamage = Mathf.Min(iHurtMax, iDamage);
                }

                iDamage = Mathf.Max(1, iDamage);

                target.hp -= iDamage;

                _listReport.Add(new FightReportBuffHurt(target.id, buffData.buffId, iDamage, target.hp, false));
            }

            //持续治疗
            if (fightSkillInfo.repairType != 0)
            {
                int iRepair = (Mathf.FloorToInt(GetRepair(target, fightSkillInfo.repairType,
                    fightSkillInfo.repairProportion)));

                iRepair = Mathf.Max(1, iRepair);
                if (iRepair > target.attribute.hp - target.hp)
                {
                    iRepair = target.attribute.hp - target.hp;
                }

                target.hp += iRepair;
                _listReport.Add(new FightReportBuffHurt(target.id, buffData.buffId, -iRepair, target.hp, false));
            }
        }

        private void BuffDo(FightCompositeBuff fightCompositeBuff)
        {
            BuffDamage(fightCompositeBuff);
        }

        /// <summary>
        /// Damage comes from the ball formula, doubled on a crit and raised to at least 1 before
        /// DoDamage applies shields and clamps. The returned report carries the hp change after the
        /// shield.
        /// </summary>
        private FightReportHurt GetReportHurt(FightReportAttack fightReportAttack)
        {
            var attacker = dicPlayer[fightReportAttack.playerId];
            var target = dicPlayer[fightReportAttack.targetId];

            var ball = fightReportAttack.ball;
            bool isCrit = false;
            float damage = 0;
            damage = GetDamage(ball, target.attribute, target.attributeBase);
            isCrit = CheckCrit(ball);
            if (isCrit)
            {
                damage *= 2f;
            }

            damage = Mathf.Max(damage, 1);
            int damageToHp = DoDamage(target, damage);

            target.DoTrigger("attack2");

            return new FightReportHurt(target.id, fightReportAttack.id, damageToHp, target.hp, isCrit);
        }

        /// <summary>
        /// Leaking deals 2% of the role's max hp scaled by 1 minus its defense percent plus the
        /// opponent's bonus percent. For example, 1000 hp with 20 defense and 10 bonus gives 20 ×
        /// 0.9 = 18. Fire stores its damage on the danger, starting at max(1, 10% of attack) and
        /// growing 10% before each tick. An attack of 50 therefore gives 5.5, then 6.05. Any other
        /// type, such as sailor, deals nothing and returns null.
        /// </summary>
        private FightReportDisasterHurt GetReportDisasterHurt(FightCompositeRole role,
            FightCompositeShipDanger fightCompositeShipDanger)
        {
            float damage = 0;
            if (fightCompositeShipDanger.type == "leaking")
            {
                var target = dicPlayer[role.targetId];
                damage = role.attribute.hp * 0.02f * (1 - (role.attribute.leakingDamageDefense / 100f) +
                                                      (target.attribute.leakingDamageBouns / 100f));
            }
            else if (fightCompositeShipDanger.type == "fire")
            {
                if (fightCompositeShipDanger.damage == 0)
                {
                    fightCompositeShipDanger.damage = Mathf.Max(1, role.attribute.attack * 0.1f);
                }

                fightCompositeShipDanger.damage *= 1.1f;
                var target = dicPlayer[role.targetId];
                damage = fightCompositeShipDanger.damage *
                         (1 - (role.attribute.fireDamageDefense / 100f) +
                          (target.attribute.fireDamageBouns / 100f));
            }
            else
            {
                return null;
            }

            int damageToHp = DoDamage(role, damage);
            return new FightReportDisasterHurt(role.id,
                fightCompositeShipDanger.type, fightCompositeShipDanger.pos, damageToHp, role.hp);
        }

        public FightCompositePlayer GetPlayer()
        {
            return dicPlayer[mainPlayerId] as FightCompositePlayer;
        }

        public FightCompositeRole GetRole(string id)
        {
            return dicPlayer[id];
        }

        /// <summary>
        /// Call after both sides are added. Attributes are recomputed and saved as the base, which
        /// damageHpMax later reads. One info report is emitted per role, then the main role's skill
        /// card report.
        /// </summary>
        public void StartFight()
        {
            _time = 0;
            foreach (var fightCompositeRole in dicPlayer.Values)
            {
                fightCompositeRole.UpdateAttribute();
                fightCompositeRole.SaveAttributeAsBase();

                fightCompositeRole.StartFight();
                _listReport.Add(new FightReportPlayerInfo(fightCompositeRole.id, fightCompositeRole.hp,
                    fightCompositeRole.attribute.hp, fightCompositeRole.mp));
            }

            _listReport.Add(dicPlayer[mainPlayerId].GetSkillCardReport());
        }

        /// <summary>
        /// Positive damage is truncated to int and absorbed by the shield first: 30.7 against a
        /// shield of 10 empties the shield and removes 20 hp. Negative damage is healing, capped at
        /// the missing hp. Immortal roles never drop below 1 hp. Healing returns before the hurt
        /// trigger and the timeType 3 buff count. The return value is the hp change.
        /// </summary>
        private int DoDamage(FightCompositeRole target, float damage)
        {
            int damageToHp = (int) damage;
            if (damageToHp > 0 && target.shield > 0)
            {
                int diff = Mathf.Min(damageToHp, target.shield);
                damageToHp -= diff;
                target.shield -= diff;
            }
            else if (damageToHp < 0)
            {
                if (-damageToHp > target.attribute.hp - target.hp)
                {
                    damageToHp = -(target.attribute.hp - target.hp);
                }
            }

            target.hp -= damageToHp;

            if (target.attribute.immortal > 0 && target.hp < 1)
            {
                target.hp = 1;
            }

            if (damage < 0) return damageToHp;
            target.DoTriggerHp("damageHurt", damageToHp);
            //被攻击计算
            BuffCount(target, 3);
            return damageToHp;
        }

        private void DoBallEffect(FightCompositeRole attacker, FightCompositeRole target, FightAttributionBall ball,
            int pos)
        {
            // Returns early when the three effect values sum to zero.
            if (ball.leaking + ball.fire + ball.sailor == 0)
            {
                return;
            }

            if (ball.leaking != 0)
            {
                // The chance is the ball value minus the target's defense, as a percent. Leaking
                // 40 against leakingDefense 15 gives a 25% chance.
                if (Random(0, 1) < (ball.leaking - target.attribute.leakingDefense) / 100f)
                {
                    // Leaking is placed at position 0 and fire at position 1, while sailor gets a
                    // random position from 0 to 4. Each lasts DisasterTime shortened by the
                    // matching fix percent, so a fix of 30 gives 7 seconds.
                    target.AddDanger("leaking", 0, time,
                        time + DisasterTime * (1 - target.attribute.fixLeakingTime / 100f));
                }
            }

            if (ball.fire != 0)
            {
                if (Random(0, 1) < (ball.fire - target.attribute.fireDefense) / 100f)
                {
                    target.AddDanger("fire", 1, time,
                        time + DisasterTime * (1 - target.attribute.fixFireTime / 100f));
                }
            }

            if (ball.sailor != 0)
            {
                if (Random(0, 1) < (ball.sailor - target.attribute.sailorDefense) / 100f)
                {
                    target.AddDanger("sailor", UnityEngine.Random.Range(0, 5), time,
                        time + DisasterTime * (1 - target.attribute.fixSailorTime / 100f));
                }
            }
        }

        private void DoSkill(FightCompositeSkill v)
        {
            FightSkillInfo fightSkillInfo = StaticData.dicSkillInfo[v.skillId + "_" + v.skillLevel];
            FightCompositeRole attacker = null;
            FightCompositeRole target = null;
            // The attacker is matched by id, and target ends up as whichever other role is
            // iterated last, which is the opponent when there are exactly two roles.
            foreach (var role in dicPlayer.Values)
            {
                if (role.id == v.playerId)
                {
                    attacker = role;
                }
                else
                {
                    target = role;
                }
            }

            // Both damage slots, the repair, up to two buffs, and extra balls are applied in that
            // order. A buff target of 1 means the caster; anything else means the opponent.
            DoSkillDamage(attacker, target, fightSkillInfo, fightSkillInfo.hurtBaseType1, fightSkillInfo.hurtProportion1,
                fightSkillInfo.hurtTarget1, fightSkillInfo.hurtMaxType1, fightSkillInfo.hurtMaxValue1);
            DoSkillDamage(attacker, target, fightSkillInfo, fightSkillInfo.hurtBaseType2, fightSkillInfo.hurtProportion2,
                fightSkillInfo.hurtTarget2, fightSkillInfo.hurtMaxType2, fightSkillInfo.hurtMaxValue2);

            DoSkillRepair(attacker, fightSkillInfo);

            if (!string.IsNullOrEmpty(fightSkillInfo.buffId1))
            {
                if (fightSkillInfo.buffTarget1 == 1)
                {
                    attacker.BuffAdd(fightSkillInfo.buffId1, attacker.id);
                }
                else
                {
                    target.BuffAdd(fightSkillInfo.buffId1, attacker.id);
                }
            }

            if (!string.IsNullOrEmpty(fightSkillInfo.buffId2))
            {
                if (fightSkillInfo.buffTarget2 == 1)
                {
                    attacker.BuffAdd(fightSkillInfo.buffId2, attacker.id);
                }
                else
                {
                    target.BuffAdd(fightSkillInfo.buffId2, attacker.id);
                }
            }

            if (fightSkillInfo.addBall > 0)
            {
                attacker.WeaponAddBall(fightSkillInfo.addBall);
            }

            // The report's first id is the opponent when the skill's target is 1, otherwise the
            // caster.
            _listReport.Add(new FightReportSkillDone(fightSkillInfo.target == 1 ? target.id : attacker.id, v.playerId,
                v.skillId, v.skillLevel));
        }

        /// <summary>
        /// Type 1 scales attack, type 2 scales max hp, and type 3 scales missing hp. Each result is
        /// capped at the missing hp and then raised to at least 1. For example, 600 of 1000 hp with
        /// type 3 and 0.5 gives min(400, 200) = 200. An unknown type returns 0, which makes
        /// DoSkillRepair do nothing.
        /// </summary>
        private float GetRepair(FightCompositeRole attacker, int repairType, float repairProportion)
        {
            if (repairType == 1)
            {
                return Mathf.Max(1,
                    Mathf.Min((attacker.attribute.hp - attacker.hp), attacker.attribute.attack * repairProportion));
            }
            else if (repairType == 2)
            {
                return Mathf.Max(1,
                    Mathf.Min((attacker.attribute.hp - attacker.hp), attacker.attribute.hp * repairProportion));
            }
            else if (repairType == 3)
            {
                return Mathf.Max(1,
                    Mathf.Min((attacker.attribute.hp - attacker.hp),
                        (attacker.attribute.hp - attacker.hp) * repairProportion));
            }

            return 0;
        }

        private void DoSkillRepair(FightCompositeRole attacker, FightSkillInfo skillInfo)
        {
            float repair = GetRepair(attacker, skillInfo.repairBaseType, skillInfo.repairProportion);
            if (repair > 0)
            {
                // Passing the repair as negative damage reuses DoDamage's healing clamp, and the
                // report carries a negative amount.
                int damageToHp = DoDamage(attacker, -repair);
                _listReport.Add(new FightReportSkillHurt(attacker.id, skillInfo.ID, skillInfo.level, damageToHp,
                    attacker.hp,
                    false));
            }
        }

        /// <summary>
        /// Type 1 builds a temporary ball from the attacker's attack and damageBonus and runs the
        /// ball formula against the target. Type 2 scales the attacker's current hp, type 3 the
        /// target's current hp, and type 4 the target's max hp. Each of these is at least 1. Any
        /// other type returns 0, which DoSkillDamage treats as no damage.
        /// </summary>
        private float GetDamage(FightCompositeRole attacker, FightCompositeRole target, int type, float bouns)
        {
            float rt = 0;
            if (type == 1)
            {
                //攻击类
                FightAttributionBall ball = new FightAttributionBall();
                ball.attack = attacker.attribute.attack;
                ball.damageBonus = attacker.attribute.damageBonus;
                float damage = GetDamage(ball, target.attribute, target.attributeBase);
                rt = Mathf.Max(damage * bouns, 1);
            }
            else if (type == 2)
            {
                rt = Mathf.Max(attacker.hp * bouns, 1);
            }
            else if (type == 3)
            {
                rt = Mathf.Max(target.hp * bouns, 1);
            }
            else if (type == 4)
            {
                rt = Mathf.Max(target.attribute.hp * bouns, 1);
            }

            return rt;
        }

        /// <summary>
        /// Lets roles such as the boss place disasters on any registered role by id.
        /// </summary>
        public void AddDanger(string playerId, string type, int pos, float startTime, float endTime)
        {
            dicPlayer[playerId].AddDanger(type, pos, startTime, endTime);
        }

        private void DoSkillDamage(FightCompositeRole attacker, FightCompositeRole target, FightSkillInfo skillInfo,
            int type, float bouns, int targetType, int hurtMaxType, float hurtMaxValue)
        {
            float damage = GetDamage(attacker, target, type, bouns);

            if (damage > 0)
            {
                FightCompositeRole damageTarget = null;
                // targetType 0 hits the opponent and 1 hits the caster; any other value skips this
                // damage slot.
                if (targetType == 0)
                {
                    damageTarget = target;
                }
                else if (targetType == 1)
                {
                    damageTarget = attacker;
                }
                else
                {
                    return;
                }

                if (hurtMaxType != 0)
                {
                    // The cap is computed from the original attacker and opponent, even when the
                    // damage lands on the caster.
                    float damageMax = GetDamage(attacker, target, hurtMaxType, hurtMaxValue);
                    if (damage > damageMax)
                    {
                        damage = damageMax;
                    }
                }

                int damageToHp = DoDamage(damageTarget, damage);
                _listReport.Add(new FightReportSkillHurt(damageTarget.id, skillInfo.ID, skillInfo.level, damageToHp,
                    damageTarget.hp, false));
                // Each skill damage slot that deals damage counts one step for the caster's
                // timeType 2 buffs.
                BuffCount(attacker, 2);
            }
        }


        public void InitComposite(float basespace, float shootspeed_firespace)
        {
            // These are static, so the change affects attack speed for every instance.
            BASESPACE = basespace;
            SHOOTSPEED_FIRESPACE = shootspeed_firespace;
        }


        private float CalculateShipDodge(float speed, float dodge)
        {
            // Converts a percentage to a fraction, for example 25 becomes 0.25.
            return dodge * 0.01f;
        }

        /// <summary>
        /// 计算船射击间隔
        /// </summary>
        /// <param name="fireRate">射击速度等级</param>
        /// <returns></returns>
        public static float CalculateShipAttackSpeed(int fireRate)
        {
            // The interval is in seconds. With the defaults 3000 and 3000000, fireRate 1000 gives
            // (3000 + 3000) / 1000 = 6.
            var attackSpeed = (BASESPACE +
                               Mathf.RoundToInt(SHOOTSPEED_FIRESPACE / fireRate)) / 1000;

            return attackSpeed;
        }

        public bool CheckHit(FightAttributionBall ball, FightAttributionShip target)
        {
            // mustHit wins over dodgeMust. Otherwise the hit chance is hit minus dodge out of 100,
            // so 90 against 20 hits 70% of the time.
            if (ball.mustHit > 0)
            {
                return true;
            }

            if (target.dodgeMust > 0)
            {
                return false;
            }

            var hitValue = ball.hit - target.dodge;
            return Random(0, 100) < hitValue;
        }

        public bool CheckCrit(FightAttributionBall ball)
        {
            if (ball.mustCrit > 0)
            {
                return true;
            }

            float randomNumber = Random(0, 1);
            // crit is a percent, so 15 gives a 0.15 chance unless mustCrit forces the crit.
            return randomNumber < (ball.crit / 100.0f);
        }

        public float GetDamage(FightAttributionBall ball, FightAttributionShip target, FightAttributionShip targetBase)
        {
            // damageHpMax takes a fraction of the target's saved base max hp and ignores attack
            // and armor.
            if (ball.damageHpMax > 0)
            {
                return targetBase.hp * ball.damageHpMax;
            }
            else
            {
                if (ball.armorPiercing > 0)
                {
                    // Armor piercing skips armor: attack² / max(attack, 1) equals attack whenever
                    // attack is at least 1.
                    return ((ball.attack * ball.attack) / Mathf.Max(ball.attack, 1)) *
                           (1 + ball.damageBonus - target.damageReduction);
                }
                else
                {
                    // Armor reduces the result: attack 100 against armor 100 gives 10000 / 200 =
                    // 50. With damageBonus 0.2 and damageReduction 0.1, that becomes 55.
                    return ((ball.attack * ball.attack) /
                            (Mathf.Max(1, ball.attack) + Mathf.Max(0, target.armor))) *
                           (1 + ball.damageBonus - target.damageReduction);
                }
            }
        }

        /// <summary>
        /// Attack 100 with 10 penetration gives 11 against shield 100, because 90 ≤ 90. Against
        /// shield 50 it gives 100 − 40 = 60, and against shield 5 the full 100.
        /// </summary>
        private static int CalculateShipDamage(int ownAttack, int ownPenetrate, int enemyShield, int cannonDamage)
        {
            int res = 0;
            // 如果协议攻击力×0.9小于怪物护盾值-己方穿甲
            if (0.9 * ownAttack <= enemyShield - ownPenetrate)
            {
                res = (int) (ownAttack * 0.1f + 1);
            }
            // 如果怪物护盾-己方穿甲≥0，说明怪物护盾足够抵挡己方穿甲伤害
            else if (enemyShield - ownPenetrate >= 0)
            {
                res = ownAttack - (enemyShield - ownPenetrate);
            }
            // 如果怪物护盾-己方穿甲＜0说明怪物护盾不能抵挡己方穿甲伤害，伤害计算
            else
            {
                res = ownAttack;
            }
            return res;
        }

        private static float CalculateShipCrit(int crit)
        {
            // Converts a percentage to a fraction, for example 15 becomes 0.15.
            return crit * 0.01f;
        }

        public static float Random(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public void TouchUpDisaster(string type, int pos)
        {
            // These input handlers forward to the main player role, and GetPlayer throws before a
            // player is registered.
            GetPlayer().TouchUpDisaster(type, pos);
        }

        public void TouchDownDisaster(string type, int pos)
        {
            GetPlayer().TouchDownDisaster(type, pos);
        }

        public void WeaponBallClick(int pos, int ball)
        {
            GetPlayer().WeaponBallClick(pos, ball);
        }

        public void WeaponRepairClick(int pos)
        {
            GetPlayer().WeaponRepairClick(pos);
        }

        public void UseCard(string skillId)
        {
            GetPlayer().UseCard(skillId);
        }

        public float GetTime()
        {
            return time;
        }

        //物理船场景专用
        public void DisasterRelief(string type, int pos)
        {
            // Relief is stamped with the shared clock.
            GetMain().DisasterRelief(time, type, pos);
        }
    }
}
