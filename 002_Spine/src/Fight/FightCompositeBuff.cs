/*
 * Holds one applied buff: who applied it, who carries it, which static definition it uses, a hit
 * count num for count-based expiry, and startTime and lastTime for timed ticks and expiry. Both
 * times start at creation.
 */
using UnityEngine;

namespace Fight
{
    public class FightCompositeBuff
    {
        public FightCompositeBuff(float time, string attackerId, string playerId, string buffId)
        {
            this.startTime = time;
            this.lastTime = time;
            this.attackerId = attackerId;
            this.playerId = playerId;
            this.buffId = buffId;
        }

        public string attackerId;
        public string playerId;
        public string buffId;
        public int num;
        public float lastTime;
        public float startTime;

        public FightBuffInfo GetInfo()
        {
            return StaticData.dicBuffInfo[buffId];
        }
    }
}
