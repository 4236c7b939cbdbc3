/*
 * An AI opponent role that casts a random skill from its own list at random intervals. It clears
 * its own disasters after DisasterTime, reporting each relief.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fight
{
    public class FightCompositeMonster : FightCompositeRole
    {
        private float _nextSkillTime;

        public FightCompositeMonster(string id, FightAttributionShip attribute, string targetId, float hpBound) : base(id, attribute, targetId, hpBound)
        {
        }

        public override void StartFight()
        {
            base.StartFight();
            if (listSkill.Count > 0)
            {
                // The first cast comes 2 to 10 seconds into the fight, and only if the monster has
                // skills.
                _nextSkillTime = UnityEngine.Random.Range(2f, 10f);
            }
        }

        public override void GetReport(float time, ref List<FightReport> listReport)
        {
            base.GetReport(time, ref listReport);

            if (listSkill.Count > 0)
            {
                if (time > _nextSkillTime)
                {
                    UseCard(listSkill[UnityEngine.Random.Range(0, listSkill.Count)].skillId);
                    // The integer overload excludes the max, so later gaps are whole seconds from
                    // 2 to 9, unlike the fractional first delay.
                    _nextSkillTime = time + UnityEngine.Random.Range(2, 10);
                }
            }

            // Disasters here ignore fix stats and end strictly after DisasterTime. The backward
            // loop lets RemoveAt work without skipping.
            for (int i = listDanger.Count - 1; i > -1; i--)
            {
                var danger = listDanger[i];
                if (time > danger.startTime + FightComposite.DisasterTime)
                {
                    listDanger.RemoveAt(i);
                    listReport.Add(new FightReportDisasterRelief(id, danger.type, danger.pos));
                }
            }
        }

        /// <summary>
        /// Ignores ids not in listSkill. It logs and stops if no static data exists for
        /// "skillId_level", and casts only when both checks pass.
        /// </summary>
        public void UseCard(string skillId)
        {
            FightCompositeSkill fightCompositeSkill = null;
            for (int i = 0; i < listSkill.Count; i++)
            {
                if (listSkill[i].skillId == skillId)
                {
                    fightCompositeSkill = listSkill[i];
                    break;
                }
            }

            if (fightCompositeSkill == null)
            {
                return;
            }

            FightSkillInfo fightSkillInfo = null;
            if (StaticData.dicSkillInfo.ContainsKey(fightCompositeSkill.skillId + "_" + fightCompositeSkill.skillLevel))
            {
                fightSkillInfo = StaticData.dicSkillInfo[fightCompositeSkill.skillId + "_" + fightCompositeSkill.skillLevel];
            }
            else
            {
                Debug.LogError("error not find skill:" + fightCompositeSkill.skillId + "_" + fightCompositeSkill.skillLevel);
                return;
            }

            CastSkill(skillId);
            
        }
    }
}
