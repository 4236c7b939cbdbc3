using System.Collections.Generic;

namespace Fight
{
    /// <summary>
    /// A fight's simulation as Fight3D and the fight views use it: run here (FightComposite) or on
    /// the server (FightPvpComposite). GetTime is the fight's clock in seconds.
    /// </summary>
    public interface IFightComposite
    {
        void GetReport(float deltaTime, ref List<FightReport> listResult);

        void StartFight();

        void UseCard(string skillId);

        void WeaponBallClick(int pos, int ball);

        void DisasterRelief(string type, int pos);

        float GetTime();
    }
}
