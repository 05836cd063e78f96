/*
 * Moves an arrow one tile per turn along its fixed MoveX/MoveY step until it strikes something or
 * leaves the map. Each ChooseAction call looks only at the next tile. A solid tile or a creature
 * standing there ends the arrow, which removes itself through the simulator. An open tile yields a
 * short BLMove instead, and damage dealt to the arrow is ignored.
 */
using System;

namespace Bricklike
{
    public class BLArrow : BLEnemy
    {
        public int MoveX;
        public int MoveY;

        /// <summary>
        /// Ignoring all damage keeps the arrow alive until its own flight ends it.
        /// </summary>
        public override void Hurt(int damage)
        {
            return;
        }

        public override void ChooseAction()
        {
            double waitTime = .05;
            int newX = X + MoveX;
            int newY = Y + MoveY;
            BLTile[,] tiles = BLSimulator.Simulator.Tiles;

            // Set once the next tile stops the arrow, whether by a wall or a creature; it alone
            // decides between self-destruction and a move.
            bool AllHit = false;

            // If collides with tiles
            if (newX >= 0 && newX < tiles.GetLength(0) &&
                newY >= 0 && newY < tiles.GetLength(1))
            {
                BLTile t = tiles[newX, newY];

                // First check if Tile broken
                if (!t.Enterable)
                {
                    if (t.Breakable)
                    {
                        // Each arrow strike takes one Level off a breakable tile, and at 0 or
                        // below the tile is swapped for a fresh floor tile. A tile at Level 2
                        // survives one arrow with Level 1, yet the arrow is spent either way.
                        t.Level -= 1;
                        if (t.Level <= 0)
                        {
                            BLTile newT = new BLTile();
                            newT.Type = (int)BLTile.TileType.FLOOR;
                            tiles[newX, newY] = newT;
                            BLLog.Get().Log("Arrow destroyed a tile.");
                        }
                    }
                    AllHit = true;
                }

                
                // Attack all hit enemies
                if(!AllHit)
                {
                    // Only the first creature found on the tile is hit, for 1 damage.
                    foreach (BLCreature creature in BLSimulator.Simulator.Creatures)
                    {
                        if (newX == creature.X && newY == creature.Y)
                        {
                            creature.Hurt(1);
                            BLLog.Get().Log("Arrow shot a " + creature.Name + "!");
                            AllHit = true;
                            break;
                        }
                    }
                }

                // Hit everything possible. Destroy self!
                if (AllHit)
                {
                    BLSimulator.Simulator.DestroyCreature(this);
                    LastAction = new BLAction();
                    // A spent arrow waits a full 1 instead of the .05 used for a flight step.
                    waitTime = 1;
                }
                // Move
                else
                {
                    BLMove act = new BLMove();
                    act.MoveX = MoveX;
                    act.MoveY = MoveY;

                    LastAction = act;
                }
            }
            // Past the map edge there is nothing left to hit. Destroy self!
            else
            {
                BLSimulator.Simulator.DestroyCreature(this);
                LastAction = new BLAction();
                waitTime = 1;
            }

            LastAction.EndTime = LastAction.StartTime + waitTime;
            LastAction.Owner = this;
            LastAction.DoAction();

        }

    }
}
