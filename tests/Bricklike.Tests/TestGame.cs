/*
 * Drives the game in tests without a window. TestGame runs whole frames of update and draw with a
 * chosen set of held keys, while its static helpers rebuild Simulator's shared state into a walled
 * arena and tick the simulation directly. Both paths share the static Keyboard.Held set, so each
 * clears it before use. Put, PutItem and Add write into the tiles and lists that Arena replaces
 * with fresh ones.
 */
using System;
using System.Collections.Generic;
using Bricklike;
using BLSimulator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The game keeps its state in singletons, so the tests take turns
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bricklike.Tests
{
    // The game as Program starts it, run frame by frame without a window
    public class TestGame : BricklikeGame
    {
        public TestGame()
        {
            // Clears keys left held by an earlier test so startup sees none; the closing Step
            // leaves one drawn frame in the back buffer.
            Keyboard.Held.Clear();
            Initialize();
            LoadContent();
            Step();
        }

        public void Step(params Keys[] held)
        {
            Keyboard.Held.Clear();
            Keyboard.Held.UnionWith(held);
            // TicksPerSecond / 60 is 10,000,000 / 60, truncated to 166,666 ticks, about 16.7 ms
            // per frame.
            TimeSpan elapsed = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            GameTime time = new GameTime(elapsed);
            Update(time);
            Draw(time);
        }

        public void Press(Keys key)
        {
            // The key is down for exactly one frame and up on the next.
            Step(key);
            Step();
        }

        public void Quit()
        {
            OnExiting(this, EventArgs.Empty);
        }

        public uint Pixel(int x, int y)
        {
            return (uint)GraphicsDevice.BackBuffer.GetPixel(x, y).ToArgb();
        }

        // An empty 64 by 64 floor walled round, with the player alone at (10, 10)
        public static BLPlayer Arena(BLPlayer player)
        {
            BLTile[,] tiles = new BLTile[Simulator.Width, Simulator.Height];
            // Cells in the first or last row or column become IMMOVEABLE; all others become FLOOR
            // at level 0.
            for (int x = 0; x < Simulator.Width; x++)
                for (int y = 0; y < Simulator.Height; y++)
                    tiles[x, y] = Tile(x == 0 || y == 0 || x == Simulator.Width - 1 || y == Simulator.Height - 1 ?
                        BLTile.TileType.IMMOVEABLE : BLTile.TileType.FLOOR, 0);
            Simulator.Player = player;
            Simulator.Tiles = tiles;
            // The player is the only creature, and the lists and counters below are reset so
            // nothing carries over from a previous test.
            Simulator.Creatures = new List<BLCreature> { player };
            Simulator.ActiveTiles = new List<BLActiveTile>();
            Simulator.Items = new List<BLItem>();
            Simulator.SimTime = 0;
            Simulator.Kills = 0;
            Simulator.CurrentLevel = 1;
            player.X = 10;
            player.Y = 10;
            player.LastAction = null;
            Keyboard.Held.Clear();
            Simulator.Update(0);
            return player;
        }

        public static BLTile Put(int x, int y, BLTile.TileType type, int level)
        {
            // Returns the new tile so a test can keep the reference.
            return Simulator.Tiles[x, y] = Tile(type, level);
        }

        static BLTile Tile(BLTile.TileType type, int level)
        {
            BLTile tile = new BLTile();
            tile.Type = (int)type;
            tile.Level = level;
            return tile;
        }

        public static BLItem PutItem(BLItem.ItemType type, int x, int y)
        {
            BLItem item = new BLItem();
            item.Type = type;
            item.X = x;
            item.Y = y;
            Simulator.Items.Add(item);
            return item;
        }

        public static T Add<T>(T creature, int x, int y) where T : BLCreature
        {
            creature.X = x;
            creature.Y = y;
            Simulator.Creatures.Add(creature);
            return creature;
        }

        // Advances the dungeon in steps of a tenth of a second with the keys held
        public static void Run(double seconds, params Keys[] held)
        {
            Keyboard.Held.Clear();
            Keyboard.Held.UnionWith(held);
            // The 1e-9 margin absorbs drift from summing 0.1: ten additions give
            // 0.9999999999999999, so without it Run(1) would take 11 steps instead of 10.
            for (double t = 0; t < seconds - 1e-9; t += 0.1)
                Simulator.Update(0.1);
            // Keys are released at the end so later updates start with none held.
            Keyboard.Held.Clear();
        }

        // One player action as a player does it: press, let go, wait until done
        public static void Act(params Keys[] keys)
        {
            Run(0.1, keys);
            // Five seconds with nothing held is 50 steps.
            Run(5);
        }
    }
}
