/*
 * One disaster on a ship: its type, the weapon index or position it affects, and its start and end
 * times.
 */
namespace Fight
{
    public class FightCompositeShipDanger
    {
        public string type;
        public int pos;
        public float startTime;
        public float endTime;
        public float lastTime;
        public float damage;
        public FightCompositeShipDanger(string type, int pos, float startTime, float endTime)
        {
            this.type = type;
            this.pos = pos;
            this.startTime = startTime;
            this.endTime = endTime;
        }
    }
}
