/*
 * One skill card in a ship's hand: the owner id, skill id, level, and a time that InitSkill sets
 * to 0.
 */
namespace Fight
{
    public class FightCompositeSkill
    {
        public string playerId;
        public string skillId;
        public int skillLevel;
        public float time;
        public FightCompositeSkill(string playerId, string skillId, int level, float time)
        {
            this.playerId = playerId;
            this.skillId = skillId;
            skillLevel = level;
            this.time = time;
        }
    }
}
