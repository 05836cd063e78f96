/*
 * Actions that the simulator's creatures and active tiles perform. Each subclass's DoAction
 * applies its effect at once, reading and writing Simulator's shared Tiles, Creatures and Items.
 * DoProgress then meters out the time from StartTime to EndTime. StartTime is taken from
 * Simulator.SimTime when the object is built, and EndTime is left for the creator to set. Pickup
 * and placement replace entries in Simulator.Tiles with new BLTile objects, while BLDestroy lowers
 * a tile's level in place. BLPickup and BLPlace cast Owner to BLPlayer, so they need a player as
 * owner.
 */
using System;
using BLSimulator;

namespace Bricklike
{
    // Something a creature or an active tile does: DoAction applies the effect at once, and the
    // action then takes from StartTime to EndTime of dungeon time to finish. The base one waits.
    public class BLAction
    {
        public static double WaitTime = 0.5;

        /// <summary>
        /// The initializer runs at construction, so this is the dungeon time when the action was
        /// created, not when DoAction ran.
        /// </summary>
        public double StartTime = Simulator.SimTime;
        public double EndTime;
        public BLCreature Owner;
        public double Progress;

        /// <summary>
        /// Total of every deltaTime passed to DoProgress so far.
        /// </summary>
        private double mElapsed;

        // Advances the action; returns the part of deltaTime left over once it has finished
        public double DoProgress(double deltaTime)
        {
            mElapsed += deltaTime;
            // Example with a duration of 1.0: calls of 0.4 and 0.4 give Progress 0.4 and then 0.8,
            // and each returns 0. A third call of 0.4 makes mElapsed 1.2, sets Progress to 1 and
            // returns 0.2. A duration of zero never divides, because the test fails on the first
            // call and the whole delta comes back.
            double duration = EndTime - StartTime;
            if (mElapsed < duration)
            {
                Progress = mElapsed / duration;
                return 0;
            }
            Progress = 1;
            return mElapsed - duration;
        }

        public virtual void DoAction()
        {
        }
    }

    public class BLMove : BLAction
    {
        public int MoveX;
        public int MoveY;

        public override void DoAction()
        {
            // A zero step does nothing: no trail is laid and the tile is not entered.
            if (MoveX == 0 && MoveY == 0)
                return;

            BLTile[,] tiles = Simulator.Tiles;
            int oldX = Owner.X;
            int oldY = Owner.Y;
            int newX = oldX + MoveX;
            int newY = oldY + MoveY;

            // A blocked move returns without effect. The owner is excluded from the occupancy
            // test.
            if (newX < 0 || newY < 0 || newX >= tiles.GetLength(0) || newY >= tiles.GetLength(1) ||
                !tiles[newX, newY].Enterable ||
                Simulator.Creatures.Exists(c => c != Owner && c.X == newX && c.Y == newY))
                return;

            Owner.X = newX;
            Owner.Y = newY;

            // The trail goes through BLBasicCreate, which writes only over floor, so a vacated
            // square holding another tile keeps it; the trail tile is always level 1.
            if (Owner.Trail != 0)
            {
                BLBasicCreate trail = new BLBasicCreate();
                trail.X = oldX;
                trail.Y = oldY;
                trail.Type = Owner.Trail;
                trail.Level = 1;
                trail.DoAction();
            }

            // The tile's penalties lengthen the owner's current action, so it must be this one
            Owner.LastAction = this;
            // This tile object is read before EnterTile, so the stair test below looks at it even
            // if entering replaces the array entry.
            BLTile tile = tiles[newX, newY];
            tile.EnterTile(Owner);

            BLPlayer player = Owner as BLPlayer;
            if (player == null)
                return;

            // Only the player collects items. The item leaves the list before OnReceive runs.
            BLItem item = Simulator.Items.Find(i => i.X == newX && i.Y == newY);
            if (item != null)
            {
                Simulator.Items.Remove(item);
                item.OnReceive(player);
            }

            if (tile.Type == (int)BLTile.TileType.STAIR_DOWN)
            {
                BLLog.Get().Log("You descend the stairs.");
                // NextLevel replaces Tiles and all three lists, so nothing after this should use
                // the old ones.
                Simulator.NextLevel();
            }
        }
    }

    public class BLAttack : BLAction
    {
        public BLCreature Victim;
        public int Damage;

        public override void DoAction()
        {
            // The damage lands when the action starts, not when it ends.
            Victim.Hurt(Damage);
        }
    }

    public class BLDestroy : BLAction
    {
        public int X;
        public int Y;

        public override void DoAction()
        {
            BLTile t = Simulator.Tiles[X, Y];
            if (!t.Breakable)
            {
                BLLog.Get().Log(BLTile.TypeName(t.Type, t.Level) + " can't be destroyed.");
                return;
            }

            // Example: Level 2 logs "damaged" and drops to 1; the next hit reaches 0 and the
            // square becomes a fresh floor tile.
            t.Level -= 1;
            if (t.Level <= 0)
            {
                BLTile newT = new BLTile();
                newT.Type = (int)BLTile.TileType.FLOOR;
                Simulator.Tiles[X, Y] = newT;
                BLLog.Get().Log(Owner.Name + " destroyed a tile.");
            }
            else
            {
                BLLog.Get().Log(Owner.Name + " damaged a tile.");
            }
        }
    }

    public class BLPickup : BLAction
    {
        public int X;
        public int Y;

        public override void DoAction()
        {
            BLPlayer player = (BLPlayer)Owner;
            BLTile t = Simulator.Tiles[X, Y];

            // Stone, or any type from WATER through TRAP inclusive, which depends on the enum's
            // order.
            if (t.Type != (int)BLTile.TileType.STONE &&
                (t.Type < (int)BLTile.TileType.WATER || t.Type > (int)BLTile.TileType.TRAP))
            {
                BLLog.Get().Log("You can't pick that up.");
                return;
            }
            // The full check comes before any change, so a refusal leaves the tile where it is.
            if (player.Inventory.Count >= player.MaxInventorySize)
            {
                BLLog.Get().Log("Your inventory is full.");
                return;
            }

            BLInventoryItem item = new BLInventoryItem();
            item.Type = BLInventoryItem.ItemType.TILE;
            item.TileType = t.Type;
            item.TileLevel = t.Level;
            player.Inventory.Add(item);

            // The tile's type and level live on only in the inventory item; the square becomes a
            // new floor.
            BLTile newT = new BLTile();
            newT.Type = (int)BLTile.TileType.FLOOR;
            Simulator.Tiles[X, Y] = newT;
            BLLog.Get().Log("Picked up " + BLTile.TypeName(item.TileType, item.TileLevel) + ".");
        }
    }

    public class BLPlace : BLAction
    {
        public int X;
        public int Y;

        public override void DoAction()
        {
            BLPlayer player = (BLPlayer)Owner;

            if (player.SelectedInventoryItem >= player.Inventory.Count)
            {
                BLLog.Get().Log("That inventory slot is empty.");
                return;
            }
            // The square must be floor and hold no creature, the player included.
            if (Simulator.Tiles[X, Y].Type != (int)BLTile.TileType.FLOOR ||
                Simulator.Creatures.Exists(c => c.X == X && c.Y == Y))
            {
                BLLog.Get().Log("There's no room to place a tile there.");
                return;
            }

            BLInventoryItem item = player.Inventory[player.SelectedInventoryItem];
            // The item is removed before the tile is created; the floor test above has already
            // ensured BLBasicCreate will write.
            player.Inventory.RemoveAt(player.SelectedInventoryItem);

            BLBasicCreate create = new BLBasicCreate();
            create.X = X;
            create.Y = Y;
            create.Type = item.TileType;
            create.Level = item.TileLevel;
            create.DoAction();
            BLLog.Get().Log("Placed " + BLTile.TypeName(item.TileType, item.TileLevel) + ".");
        }
    }

    public class BLBasicCreate : BLAction
    {
        public int X;
        public int Y;
        public int Type;
        public int Level;

        public override void DoAction()
        {
            // On any tile but floor this does nothing, and nothing is logged.
            if (Simulator.Tiles[X, Y].Type != (int)BLTile.TileType.FLOOR)
                return;

            BLTile t = new BLTile();
            t.Type = Type;
            t.Level = Level;
            Simulator.Tiles[X, Y] = t;
        }
    }

    public class BLArrowShoot : BLAction
    {
        public int X;
        public int Y;
        public int ShootDirection;

        public override void DoAction()
        {
            BLArrow arrow = new BLArrow();
            arrow.X = X;
            arrow.Y = Y;
            // EAST gives +1 and WEST −1 on x. SOUTH gives +1 and NORTH −1 on y, so y grows
            // southward. Any other value gives a zero step on that axis.
            arrow.MoveX = ShootDirection == (int)BLArrowTile.Direction.EAST ? 1 :
                          ShootDirection == (int)BLArrowTile.Direction.WEST ? -1 : 0;
            arrow.MoveY = ShootDirection == (int)BLArrowTile.Direction.SOUTH ? 1 :
                          ShootDirection == (int)BLArrowTile.Direction.NORTH ? -1 : 0;
            // Simulator.Update walks a copy of Creatures, so an arrow added during an update is
            // first simulated on the next one.
            Simulator.Creatures.Add(arrow);
        }
    }
}
