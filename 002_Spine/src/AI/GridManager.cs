/*
 * Builds a walkability grid over a 2D scene and answers movement queries on it. After SetLineCol
 * sizes the grid, CreatMapGrid probes each cell centre for colliders tagged "Island", stores
 * per-cell flags in ways, lists the free cells, then InitMap copies the flags into a MazeMap. The
 * random-position, direction-search, CanMove and OnSearch methods read that state, and
 * PosToMazePoint and GetGridPosition convert between world positions and cells.
 */
using System.Collections.Generic;
using UnityEngine;


namespace AI
{
    public class GridManager
    {

        private static GridManager instance;

        public int maxLine;
        public int maxColumn;
        public float width;
        public float height;

        /// <summary>
        /// Cell flags indexed [x, y], x below maxLine and y below maxColumn; bit 0 set means
        /// blocked for the queries below.
        /// </summary>
        public int[,] ways;

        /// <summary>
        /// World positions of cells free in CreatMapGrid's first pass, in scan order;
        /// randomPathIndex maps key x * 10000 + y of each to its index here.
        /// </summary>
        public List<Vector3> canMovePaths;

        public List<Vector3> moveWays;

        Dictionary<int,int> randomPathIndex;

        public MazeMap mMap;

        private GridManager() { }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner one stops two threads from both creating it.
        /// </summary>
        public static GridManager GetInstance()
        {
            if(instance == null)
            {
                lock (syncObject)
                {
                    if(instance == null)
                    {
                        instance = new GridManager();
                    }
                }
            }
            return instance;
        }

        static readonly System.Object syncObject = new System.Object();

        //设置网格行列
        public void SetLineCol(int line, int col, float width, float height)
        {
            // Must run before CreatMapGrid: it allocates an all-zero ways and sets the cell size
            // both coordinate conversions use.
            maxLine = line;
            maxColumn = col;
            ways = new int[maxLine, maxColumn];
            this.width = width;
            this.height = height;
        }


        public List<Vector3> tempways;
        //创建网格数据
        public void CreatMapGrid()
        {
            canMovePaths = new List<Vector3>();

            moveWays = new List<Vector3>();

            randomPathIndex = new Dictionary<int, int>();

            for (int i = 0; i < ways.GetLength(0); i++)
            {
                for (int j = 0; j < ways.GetLength(1); j++)
                {
                    //获取世界坐标位置
                    Vector3 cellPos = GetGridPosition(i, j);
                    //获取该位置的碰撞体数组
                    Collider2D[] colliders = Physics2D.OverlapCircleAll(cellPos, 0.03f);

                    //默认设置一个可移动 可反弹
                    ways[i, j] = 2;
                    // A free cell ends with 6; a wall adds bit 0, giving 7.
                    ways[i, j] |= 4;
                    //新增不可靠近点
                    bool canClose = true;
                    //遍历这些碰撞体是否存在墙
                    for (int j1 = 0; j1 < colliders.Length; j1++)
                    {
                        //如果存在墙
                        if (colliders[j1].tag == "Island")
                        {
                            //不可移动
                            ways[i, j] |= 1;
                            canClose = false;
                            //一个点只需检测一次能不能移动
                            break;
                        }
                    }

                    //防止pcaman卡在障碍缝隙
                    if (canClose)
                    {
                        canMovePaths.Add(cellPos);
                        // Example: with 30 lines, only i from 11 through 19 passes, so moveWays
                        // keeps a 10-cell margin.
                        if (i > 10 && i < ways.GetLength(0) - 10 && j > 10 && j < ways.GetLength(1) - 10)
                        {
                            moveWays.Add(cellPos);
                        }

                        // Count before the add equals this cell's index in canMovePaths, as both
                        // grow together; cell (3, 7) gets key 30007.
                        randomPathIndex.Add(i * 10000 + j, randomPathIndex.Count);

                    }
                }
            }

            for (int i = 0; i < ways.GetLength(0); i++)
            {
                for (int j = 0; j < ways.GetLength(1); j++)
                {
                    //如果是墙则继续判断下一个点
                    if (ways[i, j] == 1)
                    {
                        continue;
                    }

                    int[] searchGapX = new int[] { -1, -1, -1, 0, 0, 1, 1, 1 };
                    int[] searchGapY = new int[] { -1, 0, 1, -1, 1, -1, 0, 1 };
                    //默认设置该点为墙
                    bool canSetArround = false;
                    //依次判断临近的点状态
                    for (int k = 0; k < 8; k++)
                    {
                        //探测点
                        int x = i + searchGapX[k];
                        int y = j + searchGapY[k];

                        //如果探测点超出列表则跳过
                        if (x < 0 || x > ways.GetLength(0) - 1 || y < 0 || y > ways.GetLength(1) - 1)
                        {
                            continue;
                        }
                        else
                        {
                            //判断探测点是否墙
                            if ((ways[x, y] & 1) == 0)
                            {
                                //如果探测点不是墙则设置改点为路
                                canSetArround = true;
                            }
                        }
                    }

                    //确认有路能否走通
                    if (!canSetArround)
                    {
                        // A cell with no in-bounds free neighbour becomes exactly 1; with bit 0
                        // set it then counts as a wall for later cells in this scan, so scan order
                        // matters.
                        ways[i, j] = 1;
                    }
                }
            }

            InitMap();
        }

        void InitMap()
        {
            MazeMap maps = new MazeMap(ways.GetLength(0), ways.GetLength(1));
            // Each Grid copies the int flag, so later writes to ways reach mMap only when InitMap
            // runs again.
            maps.Loop(e => e.item = new Grid(ways[e.X, e.Y],e.X,e.Y));

            mMap = maps;
        }

        public List<Vector3> GetCanMovePath(int pathLenth)
        {
            List<Vector3> paths = new List<Vector3>();


            return paths;
        }

        ////返回随机可移动世界坐标
        public Vector3 GetCanMovePos(Vector3 origin)
        {
            // The origin's entry is taken out and put back with the same value, so randomPathIndex
            // ends as it was. The pick skips the origin's own place in canMovePaths.
            MazePoint originCell = PosToMazePoint(origin);
            int curIndex = 0;
            bool removed = false;
            if (randomPathIndex.ContainsKey(originCell.x * 10000 + originCell.y))
            {
                curIndex = randomPathIndex[originCell.x * 10000 + originCell.y];
                randomPathIndex.Remove(originCell.x * 10000 + originCell.y);
                removed = true;
            }
       
            int pick = UnityEngine.Random.Range(0, canMovePaths.Count - (removed ? 1 : 0));
            // Picking from one fewer slot and shifting picks at or past curIndex up by one skips
            // the origin. Example: 5 paths, origin at index 2; picks 0, 1, 2, 3 map to indexes 0,
            // 1, 3, 4. With the origin as the only path, the pick + 1 bound keeps index 0 and
            // returns the origin itself.
            Vector3 pos = canMovePaths[removed && pick >= curIndex && pick + 1 < canMovePaths.Count ? pick + 1 : pick];

            if (removed && !randomPathIndex.ContainsKey(originCell.x * 10000 + originCell.y))
            {
                randomPathIndex.Add(originCell.x * 10000 + originCell.y, curIndex);
            }

            return pos;
        }

        public Vector3 GetCanMovePos()
        {
            // Throws when moveWays is empty, since Range(0, 0) returns 0.
            Vector3 pos = moveWays[UnityEngine.Random.Range(0, moveWays.Count)];
            return pos;
        }

        /// <summary>
        /// Returns a free cell near where a diagonal from origin toward dir meets the grid edge,
        /// chosen at random among the first cells scanned; with none found it falls back to a
        /// random free cell.
        /// </summary>
        public MazePoint FindCanMovePosByDir(Vector3 origin,Vector3 dir)
        {
            MazePoint cur = PosToMazePoint(origin);

            List<MazePoint> canMovePointArr = new List<MazePoint>();
            tempways = new List<Vector3>();

            // Only the signs of dir count; dir.y > 0 picks y index 0, since larger y indexes lie
            // lower in the world.
            int maxX = dir.x > 0 ? (ways.GetLength(0) - 1) : 0;
            int maxY = dir.y > 0 ? 0 : (ways.GetLength(1) - 1);
            int curX = cur.x, curY = cur.y;
            int deltaMin = Mathf.Min(Mathf.Abs(curX - maxX), Mathf.Abs(curY - maxY));
            // Moves from cur toward that corner by deltaMin diagonal steps, stopping at the nearer
            // edge. Example: cur (5, 8), 20 by 20 grid, dir (1, 1): corner (19, 0), deltaMin 8,
            // end point (13, 0).
            maxX = curX - (int)Mathf.Sign(curX - maxX) * deltaMin;
            maxY = curY - (int)Mathf.Sign(curY - maxY) * deltaMin;
            int whileCount = 0;

            // tempX and tempY step from the end point back toward cur; both are 0 when deltaMin is
            // 0.
            int tempX = curX - maxX > 0 ? 1 : (curX - maxX < 0 ? -1 : 0);
            int tempY = curY - maxY > 0 ? 1 : (curY - maxY < 0 ? -1 : 0);

            int maxWayX = tempX > 0 ? (ways.GetLength(0) - 1) : 0;
            int maxWayY = tempY > 0 ? (ways.GetLength(1) - 1) : 0;

            int tempMaxX = maxX;
            int tempMaxY = maxY;

            // Each round scans an L-shaped band, column tempMaxX and row tempMaxY walked from the
            // end point, keeping cells not yet past cur; the band widens one step per round until
            // both lines leave the grid.
            while (true)
            {
                if (tempMaxX * tempX > maxWayX && tempMaxY * tempY > maxWayY)
                {
                    break;
                }

                if (tempMaxX * tempX > maxWayX)
                {
                    tempMaxX = maxWayX * tempX;
                }

                if (tempMaxY * tempY > maxWayY)
                {
                    tempMaxY = maxWayY * tempY;
                }

                for (int tempCurX = maxX, tempCurY = maxY; tempCurX * tempX <= tempMaxX * tempX && tempCurY * tempY <= tempMaxY * tempY; tempCurX += tempX, tempCurY += tempY)
                {
                    if (tempCurY * tempY <= curY * tempY)
                    {
                        if ((ways[tempMaxX, tempCurY] & 1) == 0)
                        {
                            canMovePointArr.Add(new MazePoint() { x = tempMaxX, y = tempCurY });
                        }
                        tempways.Add(GetGridPosition(tempMaxX, tempCurY));
                    }
                    if (tempCurX * tempX <= curX * tempX && tempMaxX != tempCurX && tempMaxY != tempCurY)
                    {
                        if ((ways[tempCurX, tempMaxY] & 1) == 0)
                        {
                            canMovePointArr.Add(new MazePoint() { x = tempCurX, y = tempMaxY });
                        }
                        tempways.Add(GetGridPosition(tempCurX, tempMaxY));
                    }

                    whileCount++;
                    // The shared cap ends both loops; when tempX and tempY are 0 no bound ever
                    // trips, so this cap alone stops the scan.
                    if (whileCount > 3000)
                    {
                        break;
                    }
                }
                if (whileCount > 3000)
                {
                    break;
                }

                tempMaxX += tempX;
                tempMaxY += tempY;
            }
            if (canMovePointArr.Count > 0)
            {
                // Candidates are in scan order, so picking among the first third plus one favours
                // cells near the end point. Example: 9 candidates give indexes 0 through 3.
                return canMovePointArr[UnityEngine.Random.Range(0, (canMovePointArr.Count / 3) + 1)];
            }
            return PosToMazePoint(GetCanMovePos(origin));
        }



        /// <summary>
        /// 检测此番位置是否可以移动
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool CanMove(int x, int y)
        {
            if (x >= 0 && x < ways.GetLength(0) && y >= 0 && y < ways.GetLength(1))
            {
                return (ways[x, y] & 1) == 0;
            }
            return false;
        }

        //获取世界坐标对于的网格
        public MazePoint PosToMazePoint(Vector3 pos)
        {
            // Inverse of GetGridPosition, rounded then clamped, so off-grid positions map to an
            // edge cell. Example: 20 lines of width 1, x = -9.5 gives round(-9.5 + 10 - 0.5) = 0.
            int x = Mathf.RoundToInt(pos.x / width + maxLine / 2f - .5f);
            x = Mathf.Clamp(x, 0, maxLine - 1);
            int y = Mathf.RoundToInt(maxColumn / 2f-0.5f - pos.y / height);
            y = Mathf.Clamp(y, 0, maxColumn - 1);


            return new MazePoint()
            {
                x = x,
                y = y
            };
        }


        //由x，y 坐标获取对应世界位置
        public Vector3 GetGridPosition(int x, int y)
        {
            // The grid is centred on the world origin, x growing rightward and y downward.
            // Example: 20 by 20 cells of size 1 put cell (0, 0) at (-9.5, 9.5).
            return new Vector3(-maxLine / 2f * width + x * width + width / 2,
                maxColumn / 2f * height - y * height - height / 2);
        }

        /// <summary>
        /// 寻找最短路
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool OnSearch(MazePoint start, MazePoint end, out List<Vector3> path)
        {
            path = new List<Vector3>();
            // A neighbour is passable when bit 0 of its Grid value is clear; start and end outside
            // the grid make the map indexing throw.
            MazeMap.MazeContent result = mMap.OnSearchAStar(start, end, e => (((Grid)e).V & 1) == 0);
            if(result == null)
            {
                Debug.Log("No Way");
                return false;
            }
            int counter = 0;
            // Follows Parent links from the end cell back to the start, so reversing puts the
            // start first; chains longer than 10001 cells throw.
            for (; result != null; result = result.Parent)
            {
                if (counter++ > 10000)
                {
                    throw new UnityException("xxx overtime");
                }
                path.Add(GetGridPosition(result.X, result.Y));
            }
            path.Reverse();
            return true;
        }

    }






}
