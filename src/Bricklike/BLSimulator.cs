/*
 * Static state of the current run, reached by every other class through these fields. StartGame
 * resets the counters and calls NextLevel, which builds fresh lists, generates a map from a new
 * random seed and puts the player first in Creatures. Update advances SimTime and reads the
 * player's input. It then simulates the creatures and the active tiles, and decays the inventory
 * whenever SimTime crosses a multiple of DecayTime.
 */
using System;
using System.Collections.Generic;
using Bricklike;

namespace BLSimulator
{
    // Holds the dungeon of the current run and advances it in dungeon time
    public static class Simulator
    {
        /// <summary>
        /// NextLevel raises CurrentLevel before generating, so the first level is 1, and the
        /// generator is told it builds the last level when CurrentLevel reaches this.
        /// </summary>
        public const int MaxLevel = 8;
        // Held water, lava, acid and trap tiles lose a level this often, in seconds
        public const double DecayTime = 30;

        public static int Width = 64;
        public static int Height = 64;

        public static BLPlayer Player;
        public static BLTile[,] Tiles;
        public static List<BLCreature> Creatures = new List<BLCreature>();
        public static List<BLActiveTile> ActiveTiles = new List<BLActiveTile>();
        public static List<BLItem> Items = new List<BLItem>();

        public static double SimTime;
        public static int Kills;
        public static int CurrentLevel;

        /// <summary>
        /// One generator per process; each level takes its map seed from it.
        /// </summary>
        private static Random mSeeds = new Random();

        public static void StartGame(BLPlayer player)
        {
            Player = player;
            SimTime = 0;
            Kills = 0;
            CurrentLevel = 0;
            NextLevel();
        }

        public static void NextLevel()
        {
            CurrentLevel++;
            Creatures = new List<BLCreature>();
            ActiveTiles = new List<BLActiveTile>();
            Items = new List<BLItem>();
            Tiles = BLMapGenerator.GenerateRandomMap(mSeeds.Next(), Width, Height, Player,
                Creatures, ActiveTiles, Items, CurrentLevel == MaxLevel, CurrentLevel);
            // At index 0 the player is simulated before every other creature.
            Creatures.Insert(0, Player);
        }

        public static void Update(double deltaTime)
        {
            SimTime += deltaTime;
            Player.GetInput();

            // Creatures die, arrows appear and the depth may change meanwhile
            foreach (BLCreature creature in new List<BLCreature>(Creatures))
            {
                // Skips creatures removed earlier in the same pass.
                if (Creatures.Contains(creature))
                    creature.Simulate(deltaTime);
            }
            foreach (BLActiveTile tile in ActiveTiles)
            {
                BLArrowTile shooter = tile as BLArrowTile;
                // An arrow tile shoots only while it is still the tile stored at its own square;
                // once picked up or destroyed, it stops.
                if (shooter == null || Tiles[shooter.X, shooter.Y] == shooter)
                    tile.Simulate(deltaTime);
            }

            // Example: SimTime goes from 29.9 to 30.1. floor(30.1/30) = 1 beats floor(29.9/30) =
            // 0, so decay runs once. A step that crosses two multiples still decays only once.
            if (Math.Floor(SimTime / DecayTime) > Math.Floor((SimTime - deltaTime) / DecayTime))
                DecayInventory();
        }

        public static void DecayInventory()
        {
            // Walking backward keeps RemoveAt from shifting items that are still unvisited.
            for (int i = Player.Inventory.Count - 1; i >= 0; i--)
            {
                BLInventoryItem item = Player.Inventory[i];
                // Only types from WATER through TRAP decay, and not those the player preserves.
                if (item.TileType < (int)BLTile.TileType.WATER || item.TileType > (int)BLTile.TileType.TRAP ||
                    Player.TilePreservations.Contains(item.TileType))
                    continue;

                item.TileLevel--;
                if (item.TileLevel <= 0)
                {
                    Player.Inventory.RemoveAt(i);
                    BLLog.Get().Log("Your " + BLTile.TypeName(item.TileType) + " decayed away.");
                }
            }
        }

        public static void DestroyCreature(BLCreature creature)
        {
            Creatures.Remove(creature);
        }
    }
}
