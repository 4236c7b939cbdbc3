/*
 * The main player's role. On top of the base role's reports, it offers a special ball every few
 * seconds. It also handles the input that FightComposite forwards to it: skill cards, weapon
 * repair, disaster touches and ball selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fight
{
    /// <summary>
    /// 主角合成类
    /// </summary>
    public class FightCompositePlayer : FightCompositeRole
    {
        private float _lastSpecialBall;
        private float _lastSpecialBallCD;

        public FightCompositePlayer(string id, FightAttributionShip attribute, string targetId, float hpBound) : base(id, attribute, targetId, hpBound)
        {
        }

        public override void StartFight()
        {
            base.StartFight();
            // The first offer comes 5 to 8 seconds in, since _lastSpecialBall starts at 0.
            _lastSpecialBallCD = FightComposite.Random(5, 8);
        }

        public override void GetReport(float time, ref List<FightReport> listReport)
        {
            base.GetReport(time, ref listReport);

            if (time > (_lastSpecialBall + _lastSpecialBallCD))
            {
                var index = GetSpecialBall();
                float pressTime = 0;
                // One offer in five gets a press time of 3 to 12 seconds; the rest use 0.
                if (UnityEngine.Random.Range(0f, 1f) < 0.2)
                {
                    pressTime = UnityEngine.Random.Range(3f, 12f);
                }
                // The report's time is floored to whole seconds. The next gap is rerolled to 5 to
                // 8 seconds.
                listReport.Add(new FightReportSpecialBall(id, Mathf.FloorToInt(time), index, pressTime, 8));
                _lastSpecialBall = time;
                _lastSpecialBallCD = FightComposite.Random(5, 8);
            }
        }

        private int GetSpecialBall()
        {
            // Indices 2, 3 and 4 each get roughly a third of the draws.
            float rand = FightComposite.Random(0, 90);
            int index = 0;
            if (rand < 30)
            {
                index = 2;
            }
            else if (rand < 60)
            {
                index = 3;
            }
            else
            {
                index = 4;
            }

            return index;
        }

        public void UseCard(string skillId)
        {
            CastSkill(skillId);
        }

        public void WeaponRepairClick(int pos)
        {
            WeaponRepair(pos);
        }

        public void TouchDownDisaster(string type, int pos)
        {
      
        }

        public void TouchUpDisaster(string type, int pos)
        {
            
        }


        public void WeaponBallClick(int pos, int ball)
        {
            // Out-of-range slots snap to the nearest end, so -2 becomes 0 and 7 becomes 4.
            if (pos < 0)
            {
                pos = 0;
            }
            else if (pos > 4)
            {
                pos = 4;
            }

            // Sets the weapon's next ball and adds its info report to the role's report list.
            dicWeapont[pos].nextBallId = ball;
            _listReport.Add(dicWeapont[pos].GetInfoReport());
        }
    }
}
