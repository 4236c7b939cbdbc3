/*
 * A timed state with buff attributes; for type 1, the constructor rolls num between attr.data1 and
 * attr.data2 using FightComposite.Random.
 */
namespace Fight
{
    public class FightCompositeState
    {
        public int type;
        public float time;
        public float lastTime;
        public FightAttributionBuff attr;
        public float num;
        public FightCompositeState(int type, float time, FightAttributionBuff attr)
        {
            this.type = type;
            this.time = time;
            this.attr = attr;
            if (type == 1)
            {
                num = FightComposite.Random(attr.data1, attr.data2);
            }
        }
    }
}
