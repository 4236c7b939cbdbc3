/*
 * Cell attributes for a grid; InWarFog is explicitly 4, so value 3 goes unused.
 */
namespace AI
{
    public enum GridAttributes
    {
        None,
        Wall,
        InFog,
        InWarFog = 4
    }
}
