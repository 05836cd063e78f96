/*
 * Arrow shooter tile whose Level stores a Direction; each action it chooses is a shot from its X
 * and Y in that direction, ending one time unit after its start time.
 */
using System;

namespace Bricklike
{
    public class BLArrowTile : BLActiveTile
    {
        public int X;
        public int Y;
        public enum Direction
        {
            NORTH = 0,
            EAST = 1,
            SOUTH = 2,
            WEST = 3,
        }

        public BLArrowTile()
        {
            Type = (int)BLTile.TileType.ARROW_SHOOTER;
            // Set after Type so the Level setter sees ARROW_SHOOTER and picks the north sprite.
            Level = (int)BLArrowTile.Direction.NORTH;
        }

        public override void ChooseAction()
        {
            BLArrowShoot shoot = new BLArrowShoot();
            shoot.X = X;
            shoot.Y = Y;
            shoot.ShootDirection = Level;
            shoot.EndTime = shoot.StartTime + 1;
            LastAction = shoot;
            LastAction.DoAction();
        }
    }
}
