/*
 * A pvp opponent that adds nothing to FightCompositeRole, so the base role drives it entirely.
 */
namespace Fight
{
    /// <summary>
    /// pvp的对手
    /// </summary>
    public class FightCompositePvpEnemy : FightCompositeRole
    {
        public FightCompositePvpEnemy(string id, FightAttributionShip attribute, string targetId, float hpBound) : base(id, attribute, targetId, hpBound)
        {
        }
    }
}
