/*
 * A chapter boss role that, on top of the base role's reports, performs one scripted action every
 * six seconds. It cycles through five steps in order. First a must-hit attack from one of two
 * setups. Second a skill cast plus sailor disasters on all five positions of its target. Third one
 * of two skills at random, and fourth another skill. Fifth a skill plus a leaking disaster.
 * Disasters are placed through the FightComposite reached via Fight3D.instance.fc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fight
{
    /// <summary>
    /// 章节boss
    /// </summary>
    public class FightCompositeBoss1 : FightCompositeRole
    {
        public FightCompositeBoss1(string id, FightAttributionShip attribute, string targetId, float hpBound) : base(id, attribute, targetId,
            hpBound)
        {
            _skillTime1 = 0;
        }

        private float _skillTime1;
        private int _actionIndex;

        public override void StartFight()
        {
            base.StartFight();
        }

        public override void GetReport(float time, ref List<FightReport> listReport)
        {
            base.GetReport(time, ref listReport);
            // _skillTime1 starts at 0, so the first action comes just after six seconds, and each
            // later one six seconds after the previous action.
            if(time > _skillTime1 + 6)
            {
                _skillTime1 = time;
                switch(_actionIndex)
                {
                    case 0:
                    var ball = GetBall();
                    ball.mustHit = 1;
                    if(UnityEngine.Random.Range(0f, 1f) < 0.5f)
                    {
                        listReport.Add(new FightReportAttack(id, targetId, 0, ball, 0, 6));
                    } else {
                        listReport.Add(new FightReportAttack(id, targetId, 1, ball, 0, 7));
                    }
                    break;
                    case 1:
                    listReport.Add(new FightReportSkillCast(id, "OctopusSkill1", 1));
                    
                    var fc = Fight3D.instance.fc as FightComposite;
                    // The duration uses the main player's fixSailorTime percent; a fix of 20 gives
                    // 8 seconds.
                    float endTime = time + FightComposite.DisasterTime * (1 - fc.GetPlayer().attribute.fixSailorTime / 100f);
                    fc.AddDanger(targetId, "sailor", 0, time, endTime);
                    fc.AddDanger(targetId, "sailor", 1, time, endTime);
                    fc.AddDanger(targetId, "sailor", 2, time, endTime);
                    fc.AddDanger(targetId, "sailor", 3, time, endTime);
                    fc.AddDanger(targetId, "sailor", 4, time, endTime);
                    break;
                    case 2:
                    if(UnityEngine.Random.Range(0f, 1f) < 0.5f)  
                    {
                        listReport.Add(new FightReportSkillCast(id, "OctopusSkill21", 1));
                    } else {
                        listReport.Add(new FightReportSkillCast(id, "OctopusSkill22", 1));
                    }
                    break;
                    case 3:
                    listReport.Add(new FightReportSkillCast(id, "OctopusSkill3", 1));
                    break;
                    case 4:
                    listReport.Add(new FightReportSkillCast(id, "OctopusSkill4", 1));
                    
                    fc = Fight3D.instance.fc as FightComposite;
                    endTime = time + FightComposite.DisasterTime * (1 - fc.GetPlayer().attribute.fixLeakingTime / 100f);
                    fc.AddDanger(targetId, "leaking", 0, time, endTime);
                    break;
                }
                // Wraps back to the first action after the fifth.
                _actionIndex = (_actionIndex + 1) % 5;
            }
        }
    }
}
