/*
 * Describes a pickup placed on the map and applies its effect to a player when collected. An item
 * carries only its kind and grid cell. OnReceive switches on the kind to raise health or inventory
 * size, shorten action durations, grant tile immunities or preservations, or end the game in
 * victory, and it reports each effect through the shared log.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bricklike
{
    public class BLItem
    {
        /// <summary>
        /// Declaration order matters: the map generator draws random items with an exclusive bound
        /// over these ordinals, so the first three, seven, nine or fourteen values form the pools
        /// by level, and MASONS_TREASURE, last, is never drawn that way.
        /// </summary>
        public enum ItemType
        {
            HEALTH_POTION,
            SPEED_BOOTS,
            GAUNTLET,
            HAMMER_OF_GREAT_JUSTICE,
            BAG_OF_SLIGHTLY_MORE_HOLDING,
            HEART,
            TILE_SPECIALTY_LAVA,
            TILE_SPECIALTY_ACID,
            TILE_SPECIALTY_WATER,
            TILE_SPECIALTY_TRAP,
            TILE_NODECAY_LAVA,
            TILE_NODECAY_ACID,
            TILE_NODECAY_WATER,
            TILE_NODECAY_TRAP,
            MASONS_TREASURE
        }

        /// <summary>
        /// Each entry sits at the same position as its ItemType value, fifteen in both, so
        /// reordering or adding to one needs the same change in the other.
        /// </summary>
        public static string[] ItemNames = { "Health Potion", "Speed Boots", "Gauntlet",
                                               "Hammer of Great Justice", "Bag of Slightly More Holding", "Heart",
                                               "Lava Specialty", "Acid Specialty", "Water Specialty", "Trap Specialty",
                                               "Lava Preservation", "Acid Preservation", "Water Preservation", "Trap Preservation",
                                               "Mason's Treasure" };
        public ItemType Type;
        /// <summary>
        /// Grid cell the item occupies, set by the map generator from a free floor cell.
        /// </summary>
        public int X, Y;

        /// <summary>
        /// Checks Type against each kind in turn, and exactly one branch matches. Numeric effects
        /// stack every time this is called, while the tile-list effects add their tile type at most
        /// once.
        /// </summary>
        public void OnReceive(BLPlayer player)
        {
            if (Type == ItemType.HEALTH_POTION)
            {
                // Heals by 5, then caps at MaxHealth: at 18 of 20, health becomes 23 and is cut
                // back to 20.
                player.Health += 5;
                if (player.Health > player.MaxHealth)
                {
                    player.Health = player.MaxHealth;
                }
                BLLog.Get().Log("Health potion restored 5 HP");
            }
            if (Type == ItemType.BAG_OF_SLIGHTLY_MORE_HOLDING)
            {
                player.MaxInventorySize += 1;
                BLLog.Get().Log("Bag o' More Holding raised your inventory!");
            }
            if (Type == ItemType.GAUNTLET)
            {
                // Each duration drops by 0.1 with a floor of 0.1, so from 0.35 successive pickups
                // give 0.25, 0.15, then 0.1 instead of 0.05; CreateDuration and WalkDuration below
                // follow the same rule.
                player.PickupDuration -= 0.1f;
                if (player.PickupDuration < 0.1f)
                {
                    player.PickupDuration = 0.1f;
                }
                BLLog.Get().Log("The Gauntlet makes you pick up things faster!");
            }
            if (Type == ItemType.HAMMER_OF_GREAT_JUSTICE)
            {
                player.CreateDuration -= 0.1f;
                if (player.CreateDuration < 0.1f)
                {
                    player.CreateDuration = 0.1f;
                }
                BLLog.Get().Log("The Hammer lets you build faster!");
            }
            if (Type == ItemType.HEART)
            {
                // Raises only the cap; current Health is unchanged until healed.
                player.MaxHealth += 5;
                BLLog.Get().Log("Your health goes up a little.");
            }
            if (Type == ItemType.SPEED_BOOTS)
            {
                player.WalkDuration -= 0.1f;
                if (player.WalkDuration < 0.1f)
                {
                    player.WalkDuration = 0.1f;
                }
                BLLog.Get().Log("These boots definitely make you walk faster.");
            }
            if (Type == ItemType.TILE_SPECIALTY_ACID)
            {
                // The Contains check keeps each tile type in the list at most once, so a second
                // identical item only repeats the log line.
                if (!player.TileSpecialties.Contains((int)BLTile.TileType.ACID)) { player.TileSpecialties.Add((int)BLTile.TileType.ACID); }
                BLLog.Get().Log("Acid no longer hurts you.");
            }
            if (Type == ItemType.TILE_SPECIALTY_LAVA)
            {
                if (!player.TileSpecialties.Contains((int)BLTile.TileType.LAVA)) { player.TileSpecialties.Add((int)BLTile.TileType.LAVA); }
                BLLog.Get().Log("Lava no longer hurts you.");
            }
            if (Type == ItemType.TILE_SPECIALTY_TRAP)
            {
                if (!player.TileSpecialties.Contains((int)BLTile.TileType.TRAP)) { player.TileSpecialties.Add((int)BLTile.TileType.TRAP); }
                BLLog.Get().Log("Traps no longer scare you!");
            }
            if (Type == ItemType.TILE_SPECIALTY_WATER)
            {
                if (!player.TileSpecialties.Contains((int)BLTile.TileType.WATER)) { player.TileSpecialties.Add((int)BLTile.TileType.WATER); }
                BLLog.Get().Log("You're no longer afraid of the water.");
            }
            if (Type == ItemType.TILE_NODECAY_ACID)
            {
                // Preservations go to a list separate from specialties, keyed by the same tile
                // type values.
                if (!player.TilePreservations.Contains((int)BLTile.TileType.ACID)) { player.TilePreservations.Add((int)BLTile.TileType.ACID); }
                BLLog.Get().Log("Acid no longer decays while you hold it.");
            }
            if (Type == ItemType.TILE_NODECAY_LAVA)
            {
                if (!player.TilePreservations.Contains((int)BLTile.TileType.LAVA)) { player.TilePreservations.Add((int)BLTile.TileType.LAVA); }
                BLLog.Get().Log("Lava no longer decays while you hold it.");
            }
            if (Type == ItemType.TILE_NODECAY_TRAP)
            {
                if (!player.TilePreservations.Contains((int)BLTile.TileType.TRAP)) { player.TilePreservations.Add((int)BLTile.TileType.TRAP); }
                BLLog.Get().Log("Traps no longer decay while you hold them.");
            }
            if (Type == ItemType.TILE_NODECAY_WATER)
            {
                if (!player.TilePreservations.Contains((int)BLTile.TileType.WATER)) { player.TilePreservations.Add((int)BLTile.TileType.WATER); }
                BLLog.Get().Log("Water no longer decays while you hold it.");
            }
            if (Type == ItemType.MASONS_TREASURE)
            {
                BLLog.Get().Log("You found the Mason's Treasure!");
                // Picking up the treasure ends the run by switching the game into its VICTORY
                // state.
                BricklikeGame.Game.ChangeState(BricklikeGame.GameState.VICTORY);
            }
        }
    }
}
