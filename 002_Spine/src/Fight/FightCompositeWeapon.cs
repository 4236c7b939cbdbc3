/*
 * One ship weapon: the magazine, reload and firing times that FightCompositeRole advances, with a
 * cooldown read live from the owning ship's attribute.
 */
using UnityEngine;

namespace Fight
{
    //武器
    public class FightCompositeWeapon
    {
        public string playerId;
        public string targetId;
        public int index;
        public int ballNum;
        public int ballNumMax;
        public float ballReloadTime;
        public float lastFireTime;
        public int nextBallId;
        private FightCompositeRole fightPlayer;
        public FightCompositeWeapon(string playerId, int id, FightCompositeRole fightPlayer, string targetId)
        {
            this.playerId = playerId;
            this.targetId = targetId;
            index = id;
            this.fightPlayer = fightPlayer;
            ballNumMax = DefaultConst.mark10;
            // Starts with a random ammo count from Random.Range(DefaultConst.mark3,
            // DefaultConst.mark10), where the upper bound is excluded, and a maximum of
            // DefaultConst.mark10.
            ballNum = Random.Range(DefaultConst.mark3, DefaultConst.mark10);
        }

        /// <summary>
        /// Recomputed on each access, so attribute changes take effect at once; it never goes below
        /// DefaultConst.mark1.
        /// </summary>
        public float fireCd { get { return Mathf.Max(DefaultConst.mark1, fightPlayer.attribute.ratesOfFire); } }

        public FightReportWeaponInfo GetInfoReport()
        {
            return new FightReportWeaponInfo(playerId, index, lastFireTime, fireCd, nextBallId, ballNum, ballReloadTime);
        }
    }
}
