/*
 * Static trigger data plus num, the activation count used by DoTriggerHp.
 */
namespace Fight
{
    public class FightCompositeTrigger
    {
        public FightTriggerInfo info;
        public int num;
        public FightCompositeTrigger(FightTriggerInfo info)
        {
            this.info = info;
        }
    }
}
