/*
 * Anything placed in the maze exposes a settable MazePoint position.
 */
namespace AI
{
    public interface IMazeContentObject
    {
        MazePoint Point { get; set; }
    }
}
