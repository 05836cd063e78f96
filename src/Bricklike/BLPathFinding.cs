/*
 * Finds a grid path for an enemy with an A*-style search over four orthogonal neighbours. FindPath
 * clears the shared static FilledTiles grid, allocated once at the simulator's size, then searches
 * from its end point back to its start point. The node it returns therefore belongs to the
 * caller's start, and its Parent links step toward the end. Nodes wait in a MinHeap, enterable
 * tiles and tiles the traveller can break are passable, and null means no route.
 */
using System;

namespace Bricklike
{
    public class BLPathFinding
    {
        /// <summary>
        /// One node slot per map cell, shared by every call and sized from the simulator on first
        /// use.
        /// </summary>
        public static PathNode[,] FilledTiles = null;

        public static int PlayerX = 0;
        public static int PlayerY = 0;

        /// <summary>
        /// The four orthogonal offsets; each changes exactly one axis, so every step cost computed
        /// below is 1.
        /// </summary>
        private static PathNode[] surrounding = new PathNode[4] 
        { 
            new PathNode(0, -1), new PathNode(-1, 0),
            new PathNode(1, 0), new PathNode(0, 1) 
        };

        public static PathNode FindPath(int startX, int startY, int endX, int endY, BLTile[,] tiles, BLEnemy traveller)
        {
            if (FilledTiles == null)
                FilledTiles = new PathNode[BLSimulator.Simulator.Width, BLSimulator.Simulator.Height];

            // Every slot is reset so nodes from an earlier search are not taken as open or closed.
            for (int i = 0; i < FilledTiles.GetLength(0); i++)
            {
                for (int j = 0; j < FilledTiles.GetLength(1); j++)
                {
                    FilledTiles[i, j] = null;
                }
            }

            PlayerX = BLSimulator.Simulator.Player.X;
            PlayerY = BLSimulator.Simulator.Player.Y;

            // Swapping the ends makes the returned node the caller's start, so walking Parent from
            // it runs toward the caller's end.
            return FindPathReversed(endX, endY, startX, startY, tiles, traveller);
        }

        private static PathNode FindPathReversed(int startX, int startY, int endX, int endY, BLTile[,] tiles, BLEnemy traveller)
        {
            MinHeap<PathNode> heap = new MinHeap<PathNode>(512);

            // Insert start tile
            PathNode it = new PathNode(startX, startY);
            // A node's Cost holds steps so far plus GoalDistance; the start has taken no steps, so
            // its Cost is just its distance.
            it.Cost = it.GoalDistance(endX, endY);

            PathNode goalTile = new PathNode(endX, endY);

            FilledTiles[it.X, it.Y] = it;
            heap.Add(it);

            while (heap.Count > 0)
            {
                // Nodes are closed when taken from the heap and are never reopened.
                it = heap.ExtractFirst();
                it.OnClosed = true;


                for (int i = 0; i < surrounding.Length; i++)
                {
                    int newX = it.X + surrounding[i].X;
                    int newY = it.Y + surrounding[i].Y;
                    BLTile newTile = tiles[newX, newY];

                    // The same passability rule BLEnemy.ChooseAction uses: enterable, or breakable
                    // with Strength below the traveller's TileStrength.
                    if (newTile.Enterable || (newTile.Breakable && 
                        newTile.Strength < traveller.TileStrength))
                    {
                        PathNode newPathTile;

                        if (FilledTiles[newX, newY] == null)
                        {
                            newPathTile = new PathNode(newX, newY);
                            FilledTiles[newX, newY] = newPathTile;
                        }
                        else
                        {
                            newPathTile = FilledTiles[newX, newY];
                        }

                        if (!newPathTile.OnClosed) // If not on closed
                        {
                            // Calculate cost
                            int stepCost = 0;

                            // Add one step per axis moved along
                            if (it.X != newPathTile.X)
                                stepCost++;
                            if (it.Y != newPathTile.Y)
                                stepCost++;

                            // Cost is the steps taken plus the distance left, so the previous tile's distance is taken out
                            int total = it.Cost - it.GoalDistance(endX, endY) + stepCost + newPathTile.GoalDistance(endX, endY);

                            if (total < newPathTile.Cost)
                            {
                                // A tile already in the heap is not moved up by a new cost: it goes in again as a new tile
                                if (newPathTile.OnOpen)
                                    FilledTiles[newX, newY] = newPathTile = new PathNode(newX, newY);
                                newPathTile.Cost = total;
                                newPathTile.Parent = it;
                            }

                            // The goal is returned as soon as it is first reached as a neighbour,
                            // before it enters the heap, with its Parent set to the current node.
                            if (!newPathTile.OnOpen)
                            {
                                if (newPathTile.Equals(goalTile))
                                {
                                    newPathTile.Parent = it;
                                    return newPathTile;
                                }

                                // Add it to heap
                                newPathTile.OnOpen = true;
                                heap.Add(newPathTile);
                            }
                        }
                    }
                }
            }

            // No path found
            return null;
        }
    }
}
