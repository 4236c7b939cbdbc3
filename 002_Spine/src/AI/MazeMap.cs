/*
 * Holds a grid of MazeContent cells, each carrying an item plus per-search state, and finds a
 * route between two cells over eight-way moves. OnSearchAStar resets every cell, then keeps an
 * open list as a doubly linked chain through Previous and Next, expanding its head and then moving
 * the lowest-G entry to the front. The result is the target cell, whose Parent links lead back to
 * the start.
 */
using UnityEngine;
using System;

namespace AI
{
    public class MazeMap
    {
        private int maxLine;
        private int maxColumn;
        private MazeContent[,] map;


        /// <summary>
        /// Eight neighbour offsets, diagonals included, tried in this order by the search.
        /// </summary>
        private int[] tx = new int[] { -1, -1, -1, 0, 0, 1, 1, 1 };
        private int[] ty = new int[] { -1, 0, 1, -1, 1, -1, 0, 1 };

        public MazeMap(int line, int column)
        {
            maxLine = line;
            maxColumn = column;
            map = new MazeContent[line, column];
            // Every cell gets a MazeContent whose item stays null until set.
            Loop((x, y) => map[x, y] = new MazeContent(x, y));
        }


        public int MaxLine { get { return maxLine; } }

        public int MaxColumn { get { return maxColumn; } }

        public IMazeContentObject GetMapContent(int x, int y)
        {
            return map[x, y].item;
        }

        public void SetMapContent(int x, int y, IMazeContentObject ptr)
        {
            map[x, y].item = ptr;
            // Also writes the coordinates into the object so it knows its own cell.
            ptr.Point = new MazePoint() { x = x, y = y };
        }

        public class MazeContent
        {
            int x, y;

            public IMazeContentObject item;

            /// <summary>
            /// Search state, meaningful only within one OnSearchAStar call; Previous and Next link
            /// open cells.
            /// </summary>
            public bool IsOpen, IsClose;
            public float G;
            public MazeContent Parent;

            public MazeContent Previous, Next;


            public MazeContent(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public int X { get { return x; } }

            public int Y { get { return y; } }

            public void BeforeSearch()
            {
                IsOpen = false;
                IsClose = false;
                Previous = null;
                Next = null;
                Parent = null;
                // Clears state left by an earlier search; G starts at 10000.
                G = 10000f;
            }
        }

        public void Loop(Action<MazeContent> func)
        {
            for (int i = 0; i < maxLine; i++)
            {
                for (int j = 0; j < maxColumn; j++)
                {
                    func.Invoke(map[i, j]);
                }
            }
        }


        /// <summary>
        /// Stops the whole scan at the first cell for which func returns true.
        /// </summary>
        public void LoopWithRT(Func<MazeContent,bool> func)
        {
            bool stop = false;

            for (int i = 0; i < maxLine; i++)
            {
                for (int j = 0; j < maxColumn; j++)
                {
                    stop = func.Invoke(map[i, j]);
                    if (stop)
                    {
                        break;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
        }

        private void Loop(Action<int, int> func)
        {
            for (int i = 0; i < maxLine; i++)
            {
                for (int j = 0; j < maxColumn; j++)
                {
                    func.Invoke(i, j);
                }
            }
        }

        public MazeContent OnSearchAStar(MazePoint begin, MazePoint end, Func<IMazeContentObject, bool> func)
        {
            Loop(e => e.BeforeSearch());

            var node = map[begin.x, begin.y];
            var target = map[end.x, end.y];
            // The start cell is pushed without the passability test, so begin is expanded even if
            // its own item would fail func.
            var queue = pushOpen(null, node);
            while (queue != null)
            {
                MazeContent head;
                queue = popOpen(queue, out head);
                if (head == target)
                {
                    //找到终点了
                    return head;
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        int x = head.X + tx[i];
                        int y = head.Y + ty[i];

                        if (x < 0 || x >= maxLine || y < 0 || y >= maxColumn)
                        {
                            continue;
                        }
                        else
                        {
                            //直线距离确定
                            float dist = (x - target.X) * (x - target.X) + (y - target.Y) * (y - target.Y);
                            // G holds dist, the squared straight-line distance from this neighbour
                            // to target, not a cost summed from begin, so the search expands
                            // whichever open cell lies nearest the target. Example: neighbour (3,
                            // 4), target (0, 0) gives 25.
                            var next = map[x, y];
                            if (!func.Invoke(next.item))
                            {
                                continue;
                            }
                            if (next.IsOpen)
                            {
                                //如果该点在开放列表中，则检测如果用当前路线到达该点与用之前路线到达该点哪个更近，用更近的路线更新该点
                                if (dist < next.G)
                                {
                                    //更新
                                    next.Parent = head;
                                    next.G = dist;
                                }
                            }
                            else
                            {
                                //如果该点既不在开放列表也不在关闭列表，则将其放入开放列表
                                if (next.IsClose)
                                {
                                    continue;
                                }
                                //加入
                                next.Parent = head;
                                next.G = dist;
                                queue = pushOpen(queue, next);
                            }
                        }
                    }
                    // Closed only after all neighbours are checked; a closed cell is skipped
                    // whenever seen again.
                    pushClose(head);
                }

                //排序选出最短的
                queue = sort(queue);
            }
            // The open list emptied without reaching target, so there is no route.
            return null;
        }

        MazeContent popOpen(MazeContent queue, out MazeContent head)
        {
            // Returns the rest of the list after the head and clears the head's open mark.
            head = queue;
            queue = queue.Next;
            head.IsOpen = false;
            return queue;
        }

        MazeContent pushOpen(MazeContent queue, MazeContent m)
        {
            // Prepends m, so new cells sit ahead of older ones until sort runs.
            m.IsOpen = true;
            if (queue == null)
            {
                queue = m;
            }
            else
            {
                m.Previous = null;
                m.Next = queue;
                queue.Previous = m;
                queue = m;
            }
            return queue;
        }

        void pushClose(MazeContent head)
        {
            head.IsClose = true;
        }

        MazeContent sort(MazeContent queue)
        {
            if (queue != null)
            {
                // One pass finds the lowest G, keeping the earlier cell on ties because the test
                // is strict, and only that cell moves to the front; the rest keep their order.
                var first = queue;
                var node = queue;
                var counter = 0;
                do
                {
                    // Throws once the open list holds more than 10001 cells.
                    if (counter++ > 10000)
                    {
                        throw new UnityException("sort overtime");
                    }
                    if (first.G > node.G)
                    {
                        first = node;
                    }
                    node = node.Next;
                }
                while (node != null);

                if (first != queue)
                {
                    // Unlinks first from its neighbours before relinking it at the head.
                    if (first.Previous != null)
                    {
                        first.Previous.Next = first.Next;
                    }
                    if (first.Next != null)
                    {
                        first.Next.Previous = first.Previous;
                    }
                    first.Previous = null;
                    first.Next = queue;
                    queue.Previous = first;
                    queue = first;
                }
            }
            return queue;
        }
    }
}
