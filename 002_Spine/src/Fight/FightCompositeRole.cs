/*
 * Simulates one ship in a fight: its weapons fire on cooldowns, disasters block or slow them, and
 * buffs, cards and crew triggers change its attributes. attribute is rebuilt as attributeBase +
 * attributePlus, and weapons read it live for their cooldown and for each new ball. Every event is
 * queued in _listReport; GetReport advances all weapons and expiring dangers to the given time and
 * then hands the queue to the caller. InitCrewSkill must run and fightComposite must be assigned
 * before any weapon fires; StartFight then sets hp and opening cooldowns before the per-tick
 * GetReport calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fight
{
    //船
    public class FightCompositeRole
    {
        public string id;
        public string targetId;
        public FightAttributionShip attribute;
        public FightAttributionShip attributePlus;
        public FightAttributionShip attributeBase;
        public FightAttributionShip attributeSkill;
        /// <summary>
        /// Weapons keyed by their index, 0 to count-1 as built in the constructor; each key equals
        /// the weapon's own index field.
        /// </summary>
        protected Dictionary<int, FightCompositeWeapon> dicWeapont;
        /// <summary>
        /// Holds at most one "weapon", "weaponReload" or "drunken" danger per weapon index; while
        /// an entry exists, DoWeapon does not fire that weapon and only checks whether the danger
        /// has expired.
        /// </summary>
        private Dictionary<int, FightCompositeShipDanger> _dicWeaponDanger;
        /// <summary>
        /// "sailor" dangers keyed by weapon index; they do not stop the weapon but push back its
        /// next shot in DoWeapon.
        /// </summary>
        private Dictionary<int, FightCompositeShipDanger> _dicWeaponSoliderDanger;/// <summary>  船员受击灾难
        /// <summary>
        /// Dangers of every other type, such as "fire" and "leaking"; AddDanger allows only one
        /// entry per type here, whatever the position, and GetReport relieves them once they
        /// expire.
        /// </summary>
        public List<FightCompositeShipDanger> listDanger;
        public List<FightCompositeBuff> listBuff;
        //实时信息
        public float mp;
        /// <summary>
        /// Set in StartFight from attribute.hp scaled by hpBound; repairMaxHp heals it up to
        /// attribute.hp.
        /// </summary>
        public int hp;
        /// <summary>
        /// Changed only by the "shield" attribute effect in this class, which keeps it at zero or
        /// above; rebuilding attribute never touches it.
        /// </summary>
        public int shield;
        public List<FightCompositeSkill> listSkill;
        public List<FightCompositeTrigger> listTrigger;

        /// <summary>
        /// Multiplier applied to attribute.hp when StartFight sets hp, e.g. 1200 × 0.5 gives 600.
        /// </summary>
        public float hpBound;//血量系数
        /// <summary>
        /// Running total of every hurt passed to DoTriggerHp across all trigger types; nothing here
        /// resets it.
        /// </summary>
        private int _hurt;

        /// <summary>
        /// Events queued by the methods of this class until GetReport moves them to the caller's
        /// list and clears this buffer.
        /// </summary>
        protected List<FightReport> _listReport = new List<FightReport>();
        /// <summary>
        /// Not set by the constructor; must be assigned before any weapon fires, because WeaponFire
        /// calls its BuffCount.
        /// </summary>
        public FightComposite fightComposite;

        /// <summary>
        /// attributeBase starts as the given attribute, while attributePlus and attributeSkill
        /// start as new empty sets; listTrigger stays null until InitCrewSkill runs.
        /// </summary>
        public FightCompositeRole(string id, FightAttributionShip attribute, string targetId, float hpBound)
        {
            this.id = id;
            this.attribute = attribute;
            attributeBase = attribute;
            attributePlus = new FightAttributionShip();
            attributeSkill = new FightAttributionShip();
            this.targetId = targetId;
            this.hpBound = hpBound;
            dicWeapont = new Dictionary<int, FightCompositeWeapon>();
            listDanger = new List<FightCompositeShipDanger>();
            listBuff = new List<FightCompositeBuff>();
            listSkill = new List<FightCompositeSkill>();
            _dicWeaponDanger = new Dictionary<int, FightCompositeShipDanger>();
            _dicWeaponSoliderDanger = new Dictionary<int, FightCompositeShipDanger>();
            var count = attribute.weaponNum;
            // A weaponNum of zero means five weapons; the indexes always run from 0 to count-1.
            if (count == 0)
            {
                count = 5;
            }
            for (var i = 0; i < count; i++)
            {
                dicWeapont.Add(i, new FightCompositeWeapon(id, i, this, targetId));
            }
        }

        //战斗开始 炸膛
        public virtual void StartFight()
        {
            // FloorToInt rounds down, so 1001 × 0.5 = 500.5 gives 500 hp.
            hp = Mathf.FloorToInt(attribute.hp * hpBound);
            mp = attribute.mp;
            foreach (var keyValuePair in dicWeapont)
            {
                // Each weapon rolls an integer from 0 to 99; with drunkenDefense 0 the threshold
                // is 5. A weapon that fails the roll starts under a "drunken" danger from time 0,
                // lasting DefaultConst.mark10 scaled by (1 − fixDrunkenTime /
                // DefaultConst.mark100F).
                if (Random.Range(0, 100) < 5 * (1 - attribute.drunkenDefense))
                {
                    AddDanger("drunken", keyValuePair.Key,0, DefaultConst.mark10 * (1F - attribute.fixDrunkenTime / DefaultConst.mark100F));
                }
                else
                {
                    // A weapon that is not drunk gets lastFireTime = −fireCd/2, so its first shot
                    // comes after half a cooldown: fireCd 4 gives lastFireTime −2 and a first shot
                    // at time 2.
                    keyValuePair.Value.lastFireTime = -keyValuePair.Value.fireCd / 2F;
                }
                _listReport.Add(keyValuePair.Value.GetInfoReport());
            }
        }

        private bool _needUpdate;

        /// <summary>
        /// Call after any change to attributePlus. A RatesOfFire change sets _needUpdate, and then
        /// every weapon's info is re-reported because fireCd reads attribute.ratesOfFire.
        /// </summary>
        public void UpdateAttribute()
        {
            attribute = attributeBase + attributePlus;
            if (_needUpdate)
            {
                foreach (var keyValuePair in dicWeapont)
                {
                    _listReport.Add(keyValuePair.Value.GetInfoReport());
                }
                _needUpdate = false;
            }
        }

        /// <summary>
        /// Each weapon runs DoWeapon first; then expired dangers in listDanger are relieved;
        /// finally all queued reports move to listReport in the order they were queued.
        /// </summary>
        public virtual void GetReport(float time, ref List<FightReport> listReport)
        {
            //武器攻击
            foreach (var weapon in dicWeapont.Values)
            {
                DoWeapon(time, weapon);
            }
            // Walks backwards because DisasterRelief removes the entry at i from listDanger; a
            // forward loop would skip the element after each removal.
            for (var i = listDanger.Count - 1; i > -1; i--)
            {
                if (time > listDanger[i].endTime)
                {
                    DisasterRelief(time, listDanger[i].type, listDanger[i].pos);
                }
            }
            listReport.AddRange(_listReport);
            _listReport.Clear();
        }
        /// <summary>
        /// A fresh ball is built for each shot from the current attribute, so changes WeaponFire
        /// makes to one shot do not carry over to later shots.
        /// </summary>
        protected FightAttributionBall GetBall()
        {
            return new FightAttributionBall
            {
                attack = attribute.attack,
                crit = attribute.crit,
                fire = attribute.fire,
                hit = attribute.hit,
                leaking = attribute.leaking,
                sail = attribute.sail,
                sailor = attribute.sailor,
                damageBonus = attribute.damageBonus,
                mustHit = attribute.hitMust
            };
        }

        //开武器
        private void DoWeapon(float time, FightCompositeWeapon weapon)
        {
            // Weapon dangers block firing entirely. Once such a danger has expired it is relieved,
            // but the weapon still waits until the next call before it can fire.
            if (_dicWeaponDanger.ContainsKey(weapon.index))
            {
                if (time > _dicWeaponDanger[weapon.index].endTime)
                {
                    DisasterRelief(time, _dicWeaponDanger[weapon.index].type, _dicWeaponDanger[weapon.index].pos);
                }
                return;
            }
            // A non-zero ballReloadTime marks the reload phase that follows a "weaponReload"
            // danger. Once time passes it, the magazine is refilled to ballNumMax and the cooldown
            // restarts from now.
            if (weapon.ballReloadTime != DefaultConst.mark0)
            {
                if (time > weapon.ballReloadTime)
                {
                    weapon.ballReloadTime = 0;
                    weapon.ballNum = weapon.ballNumMax;
                    weapon.lastFireTime = time;
                    _listReport.Add(weapon.GetInfoReport());
                }
                return;
            }
            // An empty magazine starts an 8-second "weaponReload" danger, and its relief sets
            // ballReloadTime 5 later. Emptied at 20, the weapon is blocked until 28, relieved at
            // say 28.1, and refilled on the first call after 33.1.
            if (weapon.ballNum == DefaultConst.mark0)
            {
                AddDanger("weaponReload", weapon.index, time, time + 8);
                _listReport.Add(weapon.GetInfoReport());
                return;
            }
            var fireTime = weapon.lastFireTime + weapon.fireCd;
            // A crew danger delays the shot by the overlap of the current cooldown window with the
            // danger, divided by DefaultConst.mark2F. With lastFireTime 10, fireCd 4 and a danger
            // from 11 to 20, the overlap is min(14, 20) − max(11, 10) = 3. A danger that ended
            // before the last shot is relieved instead.
            if (_dicWeaponSoliderDanger.ContainsKey(weapon.index))
            {
                var danger = _dicWeaponSoliderDanger[weapon.index];
                if (weapon.lastFireTime < danger.endTime)
                {
                    var leakTime = Mathf.Min(weapon.lastFireTime + weapon.fireCd, danger.endTime) -
                                   Mathf.Max(danger.startTime, weapon.lastFireTime);
                    if (leakTime > DefaultConst.mark0)
                    {
                        fireTime += leakTime / DefaultConst.mark2F;
                    }
                }
                else
                {
                    DisasterRelief(time, danger.type, danger.pos);
                }
            }
            if (time < fireTime)
                return;
            WeaponFire(time, weapon);
        }

        private void WeaponFire(float time, FightCompositeWeapon weapon)
        {
            // This check is needed because the "weaponFire" effect calls this method directly,
            // bypassing DoWeapon's empty-magazine check.
            if (weapon.ballNum == 0)
            {
                return;
            }

            weapon.ballNum--;
            weapon.lastFireTime = time;
            var ball = GetBall();

            // "attack1" triggers may change the ball before it is reported, for example by forcing
            // a hit or crit.
            DoTriggerBall("attack1", ref ball);
            // A queued special ball quadruples hit and adds 100 to sail, sailor, fire or leaking
            // for ids 1 to 4. It is then cleared, so it applies to this one shot only.
            if (weapon.nextBallId != 0)
            {
                ball.hit *= 4;
                switch (weapon.nextBallId)
                {
                    case 1:
                        ball.sail += 100;
                        break;

                    case 2:
                        ball.sailor += 100;
                        break;

                    case 3:
                        ball.fire += 100;
                        break;

                    case 4:
                        ball.leaking += 100;
                        break;
                }
                _listReport.Add(new FightReportAttack(id, targetId, weapon.index, ball, weapon.nextBallId, 0));
                weapon.nextBallId = 0;
            }
            else
            {
                _listReport.Add(new FightReportAttack(id, targetId, weapon.index, ball, 0, 0));
            }

            // Breakdown roll: the threshold is 5 × (1 − weaponDefense/100), so weaponDefense 40
            // gives 3. The "weapon" danger lasts DisasterTime shortened by fixWeaponTime percent,
            // so 25 gives 75% of DisasterTime.
            if (FightComposite.Random(0, 100) < 5 * (1 - (float)attribute.weaponDefense / 100))
            {
                AddDanger("weapon", weapon.index, time,time + FightComposite.DisasterTime * (1 - (float)attribute.fixWeaponTime / 100));
            }
            fightComposite.BuffCount(this, 4);
        }

        /// <summary>
        /// A new danger is dropped if listDanger holds any entry of the same type, whatever its
        /// pos, or if the matching per-weapon slot at pos is taken. "weapon", "weaponReload" and
        /// "drunken" share one slot per pos. A disaster report is queued only when the danger is
        /// stored.
        /// </summary>
        public void AddDanger(string type, int pos,float startTime,float endTime)
        {
            for (var i = 0; i < listDanger.Count; i++)
            {
                if (listDanger[i].type == type)
                {
                    return;
                }
            }
            var danger = new FightCompositeShipDanger(type, pos, startTime, endTime);
            if (type == "sailor")
            {
                if (_dicWeaponSoliderDanger.ContainsKey(pos))
                {
                    return;
                }
                _dicWeaponSoliderDanger[pos] = danger;
            }
            else if (type == "weapon" || type == "weaponReload" || type == "drunken")
            {
                if (_dicWeaponDanger.ContainsKey(pos))
                {
                    return;
                }
                _dicWeaponDanger[pos] = danger;
            }
            else
            {
                listDanger.Add(danger);
            }
            _listReport.Add(new FightReportDisaster(id, type, pos, startTime, endTime));
        }

        /// <summary>
        /// Searches only listDanger, so "sailor" and weapon-type dangers are never found here; a
        /// miss logs an error and returns null.
        /// </summary>
        public FightCompositeShipDanger GetDanger(string type, int pos)
        {
            for (var i = 0; i < listDanger.Count; i++)
            {
                if (listDanger[i].type == type && listDanger[i].pos == pos)
                {
                    return listDanger[i];
                }
            }
            Debug.LogError("GetDanger error " + type + " , " + pos);
            return null;
        }

        /// <summary>
        /// Clears only a "weapon" danger at pos. Unlike DisasterRelief it leaves lastFireTime as it
        /// is, so the weapon can fire on the next DoWeapon call if its cooldown has already passed.
        /// </summary>
        protected void WeaponRepair(int pos)
        {
            if (!_dicWeaponDanger.ContainsKey(pos))
            {
                return;
            }
            if (_dicWeaponDanger[pos].type != "weapon")
            {
                return;
            }
            _dicWeaponDanger.Remove(pos);
            _listReport.Add(new FightReportDisasterRelief(id, "weapon", pos));
        }

        /// <summary>
        /// Removes the crew danger at pos whatever its timing and reports the relief; nothing is
        /// reported when there is none.
        /// </summary>
        protected void SailorCure(int pos)
        {
            if (!_dicWeaponSoliderDanger.ContainsKey(pos))
            {
                return;
            }
            _dicWeaponSoliderDanger.Remove(pos);
            _listReport.Add(new FightReportDisasterRelief(id, "sailor", pos));
        }

        /// <summary>
        /// Lists the hand as "skillId_level" strings, e.g. "s7_2", together with the current mp and
        /// mpSpeed.
        /// </summary>
        internal FightReport GetSkillCardReport()
        {
            var list = new List<string>();
            for (var i = 0; i < listSkill.Count; i++)
            {
                list.Add(listSkill[i].skillId + "_" + listSkill[i].skillLevel);
            }
            return new FightReportSkillQueue(id, list, mp, attribute.mpSpeed);
        }

        /// <summary>
        /// Makes the current attribute the new base and empties the modifiers, so later
        /// UpdateAttribute calls do not add the old modifiers a second time. Percent effects in
        /// DoAttrChange then scale from this new base.
        /// </summary>
        public void SaveAttributeAsBase()
        {
            attributeBase = attribute;
            attributePlus = new FightAttributionShip();
        }

        /// <summary>
        /// Silence above DefaultConst.mark0 blocks casting. Otherwise the first card with this id
        /// is removed from the hand, and a cast report plus the updated hand are queued; an unknown
        /// id does nothing.
        /// </summary>
        protected void CastSkill(string skillId)
        {
            if (attribute.silence > DefaultConst.mark0)
            {
                return;
            }
            FightCompositeSkill useSkill = null;
            for (var i = 0; i < listSkill.Count; i++)
            {
                if (listSkill[i].skillId == skillId)
                {
                    useSkill = listSkill[i];
                    break;
                }
            }
            if (useSkill == null)
            {
                return;
            }
            listSkill.Remove(useSkill);
            _listReport.Add(new FightReportSkillCast(id, useSkill.skillId, useSkill.skillLevel));
            _listReport.Add(GetSkillCardReport());
        }

        public void InitSkill(List<FightSkillData> listSkillData)
        {
            // Appends one card per entry, each with time 0; cards already in the hand stay.
            for (var i = 0; i < listSkillData.Count; i++)
            {
                listSkill.Add(new FightCompositeSkill(id, listSkillData[i].skillID, listSkillData[i].level, 0));
            }
        }
        public void InitCrewSkill(List<FightSkillData> listSkillData)
        {
            // Replaces listTrigger. Only skills with an entry in StaticData.dicTriggerInfo become
            // triggers and the rest are ignored. This must run before the first shot, because
            // WeaponFire reads listTrigger.
            listTrigger = new List<FightCompositeTrigger>();
            for (var i = 0; i < listSkillData.Count; i++)
            {
                var fightSkillData = listSkillData[i];
                if (StaticData.dicTriggerInfo.ContainsKey(fightSkillData.skillID))
                {
                    listTrigger.Add(new FightCompositeTrigger(StaticData.dicTriggerInfo[fightSkillData.skillID]));
                }
            }
        }

        //灾难消除
        public void DisasterRelief(float time, string type, int pos)
        {
            // The relief report is queued before the checks, so it goes out even when no matching
            // danger exists.
            _listReport.Add(new FightReportDisasterRelief(id, type, pos));
            if (type == "sailor")
            {
                if (!_dicWeaponSoliderDanger.ContainsKey(pos))
                {
                    return;
                }
                _dicWeaponSoliderDanger.Remove(pos);
            }
            else if (type == "weapon")
            {
                if (!_dicWeaponDanger.ContainsKey(pos))
                {
                    return;
                }
                _dicWeaponDanger.Remove(pos);
                // Restarts the cooldown from now, so the next shot comes a full fireCd after the
                // repair.
                dicWeapont[pos].lastFireTime = time;

                _listReport.Add(dicWeapont[pos].GetInfoReport());
            }
            else if (type == "weaponReload")
            {
                if (!_dicWeaponDanger.ContainsKey(pos))
                {
                    return;
                }
                _dicWeaponDanger.Remove(pos);
                // Ends the blocked phase and starts a 5-second reload; DoWeapon refills the
                // magazine once time passes ballReloadTime.
                dicWeapont[pos].ballReloadTime = time + 5;
                _listReport.Add(dicWeapont[pos].GetInfoReport());
            }
            else if (type == "drunken")
            {
                if (!_dicWeaponDanger.ContainsKey(pos))
                {
                    return;
                }
                _dicWeaponDanger.Remove(pos);
                dicWeapont[pos].lastFireTime = time;
                _listReport.Add(dicWeapont[pos].GetInfoReport());
            }
            else
            {
                // Any other type removes the first listDanger entry that has a matching type and
                // pos.
                var isHas = false;
                for (var i = 0; i < listDanger.Count; i++)
                {
                    if (listDanger[i].type == type && listDanger[i].pos == pos)
                    {
                        isHas = true;
                        listDanger.RemoveAt(i);
                        break;
                    }
                }
                if (!isHas)
                {
                    return;
                }
            }
        }

        //技能触发从小于的百分比
        public void DoTriggerHp(string triggerType, int hurt)
        {
            // Adds hurt to the running total. Each trigger of this type then fires when total hurt
            // × 100 / base hp / rate reaches its count. With base hp 1000 and rate 10 it fires on
            // the first call and again at totals of 100, 200 and so on. One call fires a trigger
            // at most once, so a single 250 hit catches up over later calls.
            _hurt += hurt;
            for (var i = 0; i < listTrigger.Count; i++)
            {
                var trigger = listTrigger[i];
                if (trigger.info.trigger != triggerType)
                    continue;
                if ((100F * _hurt / attributeBase.hp / trigger.info.rate) < trigger.num)
                {
                    continue;
                }
                trigger.num++;
                
                DoEffect(trigger.info.action, trigger.info.valueString, trigger.info.valueFloat, hurt);

                _listReport.Add(new FightReportSkillTrigger(id, trigger.info.ID));

            }
        }
        //技能触发炮弹属性修改
        private void DoTriggerBall(string triggerType, ref FightAttributionBall ball)
        {
            for (var i = 0; i < listTrigger.Count; i++)
            {
                var trigger = listTrigger[i];
                if (trigger.info.trigger != triggerType)
                    continue;
                // A rate equal to DefaultConst.mark1 fires every time; any other rate is skipped
                // when FightComposite.Random(0, 100) exceeds it.
                if ((trigger.info.rate != DefaultConst.mark1) && FightComposite.Random(0, 100) > trigger.info.rate)
                {
                    continue;
                }
                DoEffect(trigger.info.action, trigger.info.valueString, trigger.info.valueFloat, ref ball);

                _listReport.Add(new FightReportSkillTrigger(id, trigger.info.ID));

            }
        }

        public void DoTrigger(string triggerType)
        {
            for (var i = 0; i < listTrigger.Count; i++)
            {
                var trigger = listTrigger[i];
                if (trigger.info.trigger != triggerType)
                    continue;
                // Same roll as in DoTriggerBall.
                if ((trigger.info.rate != DefaultConst.mark1) && FightComposite.Random(0, 100) > trigger.info.rate)
                {
                    continue;
                }

                DoEffect(trigger.info.action, trigger.info.valueString, trigger.info.valueFloat);

                _listReport.Add(new FightReportSkillTrigger(id, trigger.info.ID));
            }
        }
        /// <summary>
        /// Ignores hurt and forwards to the common effects.
        /// </summary>
        private void DoEffect(string action, string valueString, float value, int hurt)
        {
            DoEffect(action, valueString, value);
        }
        /// <summary>
        /// Ball-only actions change the passed ball, and "ball_crit" forces both hit and crit. The
        /// call then goes on to the common effects, none of which match these ball_ actions.
        /// </summary>
        private void DoEffect(string action, string valueString, float value, ref FightAttributionBall ball)
        {
            switch (action)
            {
                case "ball_hit":
                    ball.mustHit++;
                    break;

                case "ball_crit":
                    ball.mustHit++;
                    ball.mustCrit++;
                    break;

                case "ball_damageHpMax":
                    ball.damageHpMax += value;
                    break;

                case "ball_armor":
                    ball.armorPiercing++;
                    break;
            }
            DoEffect(action, valueString, value);
        }

        private void DoEffect(string action, string valueString, float value)
        {
            switch (action)
            {
                case "buff":
                    {
                        // Adds the buff with this ship as its source.
                        BuffAdd(valueString, id);
                        break;
                    }
                case "attr":
                    {
                        DoEffectAttr(valueString, value);
                        break;
                    }
                case "repairMaxHp":
                    {
                        // Heals attribute.hp × value / DefaultConst.mark100F, capped at
                        // attribute.hp, and reports the real gain as negative hurt. For example,
                        // hp 900, max 1000 and change 150 give hp 1000 and a report of −100.
                        var change = Mathf.FloorToInt(attribute.hp * value / DefaultConst.mark100F);
                        var oldHp = hp;
                        hp = Mathf.Min(hp + change, attribute.hp);
                        change = hp - oldHp;
                        if (change > DefaultConst.mark0)
                        {
                            _listReport.Add(new FightReportSkillHurt(id, string.Empty, 1, -change, hp, false));
                        }
                        break;
                    }
                case "weaponFire":
                    {
                        // Fires every weapon not under a weapon-type danger at once, ignoring
                        // cooldowns and crew dangers; WeaponFire's check skips empty weapons.
                        foreach (var keyValuePair in dicWeapont)
                        {
                            if (!_dicWeaponDanger.ContainsKey(keyValuePair.Value.index))
                            {
                                WeaponFire(Fight3D.instance.fc.GetTime(), keyValuePair.Value);
                            }
                        }
                        break;
                    }
                case "clearShip"://船+火灾
                    {
                        // Walks backwards because DisasterRelief removes entries from listDanger.
                        for (var i = listDanger.Count - 1; i > -DefaultConst.mark1; i--)
                        {
                            if (listDanger[i].type == "leaking" ||
                                listDanger[i].type == "fire")
                            {
                                DisasterRelief(Fight3D.instance.fc.GetTime(), listDanger[i].type,
                                    listDanger[i].pos);
                            }
                        }
                        break;
                    }
                case "clearWeapon"://清除所有正在维修
                    {
                        // Copies the values first, because DisasterRelief removes entries from
                        // _dicWeaponDanger and changing a dictionary during foreach throws
                        // InvalidOperationException. Relieved reload dangers start their 5-second
                        // reload; the others restart the cooldown.
                        var weaponDangers = new List<FightCompositeShipDanger>();
                        foreach (var pair in _dicWeaponDanger)
                        {
                            weaponDangers.Add(pair.Value);
                        }
                        for (var i = weaponDangers.Count - 1; i > -DefaultConst.mark1; i--)
                        {
                            DisasterRelief(Fight3D.instance.fc.GetTime(), weaponDangers[i].type, weaponDangers[i].pos);
                        }
                        break;
                    }
            }
        }

        public void BuffAdd(string buffId, string attackId)
        {
            // A buff id already on the ship is ignored rather than refreshed, and so is one
            // missing from StaticData.dicBuffInfo. Otherwise the buff is recorded with the current
            // fight time and its effect is applied through DoEffectAttr.
            for (var i = 0; i < listBuff.Count; i++)
            {
                if (listBuff[i].buffId == buffId)
                {
                    return;
                }
            }
            if (!StaticData.dicBuffInfo.ContainsKey(buffId))
            {
                return;
            }
            var buffInfo = StaticData.dicBuffInfo[buffId];
            var buff = new FightCompositeBuff(Fight3D.instance.fc.GetTime(), attackId, id, buffInfo.ID);
            listBuff.Add(buff);
            _listReport.Add(new FightReportBuffAdd(id, buffInfo.ID));
            DoEffectAttr(buffInfo.effectType, buffInfo.effectValue);
        }

        public void BuffLost(FightCompositeBuff fightCompositeBuff)
        {
            // Undoes the buff's effect by applying its value negated; listBuff is not changed
            // here. For % effects the amount is recomputed from the current attributeBase, so it
            // matches the amount added only if the base has not changed in between.
            var data = fightCompositeBuff.GetInfo();
            DoEffectAttr(data.effectType, -data.effectValue);
        }

        //属性改变
        private void DoEffectAttr(string type, float value)
        {
            // Applies the change, rebuilds attribute and reports the amount actually added.
            var realValue = DoAttrChange(type, value);
            UpdateAttribute();
            _listReport.Add(new FightReportAttributeChange(id, type, realValue));
        }

        private float DoAttrChange(string type, float value)
        {
            // Returns the amount applied. A trailing % multiplies value by the base stat, so
            // "attack%" 0.1 with base attack 200 adds 20. A % type without a case below keeps the
            // raw value and is applied flat under the stripped name.
            var sign = 1;
            if (value < 0)
            {
                value = -value;
                sign = -1;
            }
            var addValue = value;
            if (type.EndsWith("%"))
            {
                type = type.Substring(0, type.Length - 1);
                switch (type)
                {
                    case "armor":
                        addValue = attributeBase.armor * value;
                        break;

                    case "attack":
                        addValue = attributeBase.attack * value;
                        break;
                    case "dodge":
                        addValue = attributeBase.dodge * value;
                        break;
                    // The short keys atf, atl and acir map to fireDefense, leakingDefense and
                    // sailorDefense, here and in the switch below.
                    case "atf":
                        addValue = attributeBase.fireDefense * value;
                        break;
                    case "hp":
                        addValue = attributeBase.hp * value;
                        break;
                    case "atl":
                        addValue = attributeBase.leakingDefense * value;
                        break;
                    case "acir":
                        addValue = attributeBase.sailorDefense * value;
                        break;
                    case "speed":
                        addValue = attributeBase.speed * value;
                        break;
                    case "hit":
                        addValue = attributeBase.hit * value;
                        break;
                    case "crit":
                        addValue = attributeBase.crit * value;
                        break;
                    case "damageBonus":
                        addValue = attributeBase.damageBonus * value;
                        break;
                    case "damageReduction":
                        addValue = attributeBase.damageReduction * value;
                        break;
                    case "RatesOfFire":
                        addValue = attributeBase.ratesOfFire * value;
                        break;
                    case "weaponDefense":
                        addValue = attributeBase.weaponDefense * value;
                        break;
                }
            }
            addValue *= sign;
            // Integer stats truncate toward zero, so 8.25 adds 8 and −8.25 removes 8. damageBonus,
            // damageReduction and mpSpeed keep fractions.
            switch (type)
            {
                case "armor":
                    attributePlus.armor += (int)addValue;
                    break;

                case "attack":
                    attributePlus.attack += (int)addValue;
                    break;

                case "dodge":
                    attributePlus.dodge += (int)addValue;
                    break;

                case "atf":
                    attributePlus.fireDefense += (int)addValue;
                    break;

                case "hp":
                    attributePlus.hp += (int)addValue;
                    break;

                case "atl":
                    attributePlus.leakingDefense += (int)addValue;
                    break;

                case "acir":
                    attributePlus.sailorDefense += (int)addValue;
                    break;

                case "speed":
                    attributePlus.speed += (int)addValue;
                    break;

                case "hit":
                    attributePlus.hit += (int)addValue;
                    break;
                case "crit":
                    attributePlus.crit += (int)addValue;
                    break;
                case "damageBonus":
                    attributePlus.damageBonus += addValue;
                    break;
                case "damageReduction":
                    attributePlus.damageReduction += addValue;
                    break;
                case "MPRecoverySpeed":
                    attributePlus.mpSpeed += addValue;
                    break;

                case "ballFire":
                    attributePlus.ballFire += (int)addValue;
                    break;

                case "ballLeaking":
                    attributePlus.ballLeaking += (int)addValue;
                    break;

                case "ballSailor":
                    attributePlus.ballSailor += (int)addValue;
                    break;

                case "ballSail":
                    attributePlus.ballSail += (int)addValue;
                    break;

                case "fixFireTime":
                    attributePlus.fixFireTime += (int)addValue;
                    break;

                case "fixLeakingTime":
                    attributePlus.fixLeakingTime += (int)addValue;
                    break;

                case "fixSailorTime":
                    attributePlus.fixSailorTime += (int)addValue;
                    break;

                case "fixWeaponTime":
                    attributePlus.fixWeaponTime += (int)addValue;
                    break;

                case "specialBallTime":
                    attributePlus.specialBallTime += (int)addValue;
                    break;

                case "fireDamageDefense":
                    attributePlus.fireDamageDefense += (int)addValue;
                    break;

                case "fireDamageBouns":
                    attributePlus.fireDamageBouns += (int)addValue;
                    break;

                case "leakingDamageDefense":
                    attributePlus.leakingDamageDefense += (int)addValue;
                    break;

                case "leakingDamageBouns":
                    attributePlus.leakingDamageBouns += (int)addValue;
                    break;

                case "RatesOfFire":
                    // ratesOfFire is the weapon cooldown read by fireCd, so it is subtracted:
                    // value 1 turns a cooldown of 4 into 3. _needUpdate makes UpdateAttribute
                    // re-report every weapon.
                    _needUpdate = true;
                    attributePlus.ratesOfFire -= (int)addValue;
                    break;

                case "silence":
                    attributePlus.silence += (int)addValue;
                    break;

                case "shield":
                    // shield lives outside attributePlus, so it changes at once and is floored at
                    // zero.
                    shield = Mathf.Max(0, shield + (int)addValue);
                    break;

                case "immortal":
                    attributePlus.immortal += (int)addValue;
                    break;

                case "weaponDefense":
                    attributePlus.weaponDefense += (int)addValue;
                    break;
            }
            // Unknown types change nothing but are still logged, returned, and reported by
            // DoEffectAttr.
            Debug.Log("attr change id:" + id + " effect:" + type + " value:" + (int)addValue);
            return addValue;
        }

        public void WeaponAddBall(int v)
        {
            // Adds v to every weapon's magazine without clamping to ballNumMax, and reports each
            // weapon.
            foreach (var keyValuePair in dicWeapont)
            {
                keyValuePair.Value.ballNum += v;
                _listReport.Add(keyValuePair.Value.GetInfoReport());
            }
        }
    }
}
