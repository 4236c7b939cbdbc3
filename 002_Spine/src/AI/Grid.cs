/*
 * Holds a maze cell's flag value V and coordinates for MazeMap; IsWall is true only when V equals
 * exactly 1.
 */
using UnityEngine;

namespace AI
{
    public class Grid : IMazeContentObject
    {
        MazePoint point;

        public int V;

        public Grid(int v,int x,int y)
        {
            V = v;
            point = new MazePoint() { x = x, y = y };
        }

        public MazePoint Point { get { return point; } set { point = value; } }

        public bool IsWall()
        {
            return V == 1;
        }
    }
}
