/*
 * Mutable pair of integer x and y coordinates, used as a maze position.
 */
namespace AI
{
    public struct MazePoint
    {
        public int x;

        public int y;
    }
}
