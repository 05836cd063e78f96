/*
 * Checks the BLSimulator rules with a TestGame per test: new runs and depths, walking and
 * blocking, hazards and specialties, tile pickup and placing, items, enemies and their path
 * finding, arrow traps, stairs and treasure, decay of held tiles, action timing and the MinHeap.
 * Most tests build a small map with Arena, Put, PutItem and Add from TestGame, imported by using
 * static, then drive the player with Act or advance simulated time with Run while keys are held.
 * The helpers here assume the player stands at (10, 10) facing the tile (10, 9), and tiles are
 * read as Tiles[x, y].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bricklike;
using BLSimulator;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Bricklike.Tests.TestGame;

namespace Bricklike.Tests
{
    public class SimulationTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test has its own
        /// TestGame; the victory test reads its State.
        /// </summary>
        TestGame mGame = new TestGame();

        static int CountTiles(BLTile.TileType type)
        {
            // Cast flattens the two-dimensional map so every cell is counted once; Type is stored
            // as an int.
            return Simulator.Tiles.Cast<BLTile>().Count(t => t.Type == (int)type);
        }

        // The steps of the way that an enemy finds to the player at (10, 10)
        static int Steps(BLEnemy enemy)
        {
            int steps = 0;
            // Counts Parent links, not nodes: a way of n moves has n + 1 nodes and gives n.
            for (PathNode node = BLPathFinding.FindPath(enemy.X, enemy.Y, 10, 10, Simulator.Tiles, enemy); node.Parent != null; node = node.Parent)
                steps++;
            return steps;
        }

        // Walls above and below row 10, so that the way along it is the only way
        static void Corridor()
        {
            for (int x = 5; x < 20; x++)
            {
                Put(x, 9, BLTile.TileType.IMMOVEABLE, 0);
                Put(x, 11, BLTile.TileType.IMMOVEABLE, 0);
            }
        }

        [Fact]
        public void ANewRunGoesDownEightDepthsWithTheSamePlayer()
        {
            BLPlayer player = new BLPlayer();
            Simulator.StartGame(player);

            // A new run starts at depth 1 with the player first in Creatures, on floor, with at
            // least one enemy and exactly one down stair.
            Assert.Equal(1, Simulator.CurrentLevel);
            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[player.X, player.Y].Type);
            Assert.Same(player, Simulator.Creatures[0]);
            Assert.Contains(Simulator.Creatures, c => c is BLEnemy);
            Assert.Equal(1, CountTiles(BLTile.TileType.STAIR_DOWN));

            player.Inventory.Add(new BLInventoryItem());
            Simulator.Kills = 3;
            BLTile[,] first = Simulator.Tiles;
            // NextLevel builds a new map but keeps the player object, its inventory and the kill
            // count, and puts the player on floor again.
            Simulator.NextLevel();

            Assert.Equal(2, Simulator.CurrentLevel);
            Assert.NotSame(first, Simulator.Tiles);
            Assert.Single(player.Inventory);
            Assert.Equal(3, Simulator.Kills);
            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[player.X, player.Y].Type);

            while (Simulator.CurrentLevel < Simulator.MaxLevel)
                Simulator.NextLevel();
            // The last depth has no down stair; the treasure item lies on it instead.
            Assert.Equal(0, CountTiles(BLTile.TileType.STAIR_DOWN));
            Assert.Contains(Simulator.Items, i => i.Type == BLItem.ItemType.MASONS_TREASURE);
        }

        [Fact]
        public void WalkingStepsOneTileAndTakesTheWalkDuration()
        {
            BLPlayer player = Arena(new BLPlayer());

            // The move to x = 11 happens when the walk starts; its action is still running at 0.9
            // s and gone by 1.2 s, so the walk lasts between them.
            Run(0.1, Keys.Right);
            Assert.Equal(11, player.X);
            Run(0.8);
            Assert.NotNull(player.LastAction);
            Run(0.3);
            Assert.Null(player.LastAction);

            // Home steps diagonally up and left, from (11, 10) to (10, 9).
            Run(0.1, Keys.Home);
            Assert.Equal(new[] { 10, 9 }, new[] { player.X, player.Y });
        }

        [Fact]
        public void WallsAndCreaturesBlockAndShiftOnlyTurns()
        {
            BLPlayer player = Arena(new BLPlayer());
            Put(11, 10, BLTile.TileType.STONE, 3);
            Add(new BLRat(), 9, 10);

            // The stone blocks the step right and the rat the step left; Shift with Down only
            // turns the heading to (0, 1), which points down since Up lowers y.
            Act(Keys.Right);
            Act(Keys.Left);
            Act(Keys.LeftShift, Keys.Down);

            Assert.Equal(new[] { 10, 10 }, new[] { player.X, player.Y });
            Assert.Equal(new[] { 0, 1 }, new[] { player.HeadingX, player.HeadingY });
        }

        [Fact]
        public void EnteringHazardsHurtsAndSlowsUnlessItIsTheSpecialty()
        {
            BLPlayer player = Arena(new BLPlayer());
            Put(11, 10, BLTile.TileType.ACID, 1);
            Put(10, 11, BLTile.TileType.WATER, 3);
            Put(9, 10, BLTile.TileType.TRAP, 2);

            // Level 1 acid leaves 8 health and stretches the walk to 1.5 s; level 3 water
            // stretches it to 6 s; a level 2 trap leaves a WalkDurationModifier of 2.
            Run(0.1, Keys.Right);
            Assert.Equal(8, player.Health);
            Assert.Equal(1.5, player.LastAction.EndTime - player.LastAction.StartTime, 3);

            Arena(player);
            Put(10, 11, BLTile.TileType.WATER, 3);
            Run(0.1, Keys.Down);
            Assert.Equal(6.0, player.LastAction.EndTime - player.LastAction.StartTime, 3);

            Arena(player);
            Put(9, 10, BLTile.TileType.TRAP, 2);
            Act(Keys.Left);
            Assert.Equal(2.0, player.WalkDurationModifier, 3);

            Arena(player);
            player.TileSpecialties.Add((int)BLTile.TileType.LAVA);
            Put(11, 10, BLTile.TileType.LAVA, 3);
            Act(Keys.Right);
            // With lava in TileSpecialties the step onto it succeeds, and health is expected at 8
            // afterwards.
            Assert.Equal(11, player.X);
            Assert.Equal(8, player.Health);
        }

        [Fact]
        public void PickUpPlaceAndDestroyTheFacedTile()
        {
            BLPlayer player = Arena(new BLPlayer());
            Put(10, 9, BLTile.TileType.STONE, 2);

            // A takes the faced tile at (10, 9) into the inventory with its type and level and
            // leaves floor; X puts it back unchanged; each B lowers its level by one, and at level
            // 1 turns it to floor.
            Act(Keys.A);
            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[10, 9].Type);
            BLInventoryItem item = Assert.Single(player.Inventory);
            Assert.Equal(new[] { (int)BLTile.TileType.STONE, 2 }, new[] { item.TileType, item.TileLevel });

            Act(Keys.X);
            Assert.Empty(player.Inventory);
            Assert.Equal(new[] { (int)BLTile.TileType.STONE, 2 }, new[] { Simulator.Tiles[10, 9].Type, Simulator.Tiles[10, 9].Level });

            Act(Keys.B);
            Assert.Equal(1, Simulator.Tiles[10, 9].Level);
            Act(Keys.B);
            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[10, 9].Type);
        }

        [Fact]
        public void PickUpAndPlaceRefuseWhenFullEmptyOrOccupied()
        {
            BLPlayer player = Arena(new BLPlayer());
            // With room for two, A on floor takes nothing, and the third pickup is refused with a
            // log line and leaves the acid in place.
            player.MaxInventorySize = 2;

            Act(Keys.A);
            Assert.Empty(player.Inventory);

            Put(10, 9, BLTile.TileType.WATER, 3);
            Act(Keys.A);
            Put(10, 9, BLTile.TileType.LAVA, 3);
            Act(Keys.A);
            Put(10, 9, BLTile.TileType.ACID, 3);
            Act(Keys.A);
            Assert.Equal(2, player.Inventory.Count);
            Assert.Equal((int)BLTile.TileType.ACID, Simulator.Tiles[10, 9].Type);
            Assert.Equal("Your inventory is full.", BLLog.Get().Lines.Last());

            // X onto the acid is refused, and so is X onto floor with a turtle standing on it.
            Act(Keys.X);
            Assert.Equal(2, player.Inventory.Count);

            Put(10, 9, BLTile.TileType.FLOOR, 0);
            Add(new BLTurtle(), 10, 9);
            Act(Keys.X);
            Assert.Equal(2, player.Inventory.Count);
            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[10, 9].Type);
        }

        [Fact]
        public void CtrlChoosesTheSlotThatIsPlaced()
        {
            BLPlayer player = Arena(new BLPlayer());
            // Control moves the selected slot and wraps: LeftControl from 0 gives MaxInventorySize
            // - 1, and two RightControls then give 0 and 1.
            Act(Keys.LeftControl);
            Assert.Equal(player.MaxInventorySize - 1, player.SelectedInventoryItem);
            Act(Keys.RightControl);
            Act(Keys.RightControl);
            Assert.Equal(1, player.SelectedInventoryItem);

            Act(Keys.X);
            Assert.Equal("That inventory slot is empty.", BLLog.Get().Lines.Last());

            Put(10, 9, BLTile.TileType.WATER, 3);
            Act(Keys.A);
            Put(10, 9, BLTile.TileType.TRAP, 3);
            Act(Keys.A);
            // Pickups fill slots in order, water in 0 and trap in 1, so X with slot 1 selected
            // places the trap and keeps the water.
            Act(Keys.X);
            Assert.Equal((int)BLTile.TileType.TRAP, Simulator.Tiles[10, 9].Type);
            Assert.Equal((int)BLTile.TileType.WATER, Assert.Single(player.Inventory).TileType);
        }

        [Fact]
        public void SteppingOnAnItemGivesItToThePlayer()
        {
            BLPlayer player = Arena(new BLPlayer());
            player.Health = 2;
            PutItem(BLItem.ItemType.HEALTH_POTION, 11, 10);

            // The potion raises health from 2 to 7 and is removed from Items.
            Act(Keys.Right);

            Assert.Equal(7, player.Health);
            Assert.Empty(Simulator.Items);
            Assert.Equal("Water Preservation", BLItem.ItemNames[(int)BLItem.ItemType.TILE_NODECAY_WATER]);
        }

        [Fact]
        public void EnemiesChaseAndAttackWithinTheirSearchDistance()
        {
            BLPlayer player = Arena(new BLPlayer());
            BLRat rat = Add(new BLRat(), 15, 10);
            BLRat far = Add(new BLRat(), 30, 30);

            // In 4.5 s the near rat walks to (11, 10), next to the player, and hits once, leaving
            // 9; the rat 20 tiles away on each axis does not move.
            Run(4.5);

            Assert.Equal(new[] { 11, 10 }, new[] { rat.X, rat.Y });
            Assert.Equal(9, player.Health);
            Assert.Equal(new[] { 30, 30 }, new[] { far.X, far.Y });
        }

        [Fact]
        public void EnemiesFindTheShortestWayRoundWalls()
        {
            Arena(new BLPlayer());
            foreach (int y in new[] { 5, 6, 7, 8 })
                Put(5, y, BLTile.TileType.IMMOVEABLE, 0);
            Put(6, 9, BLTile.TileType.IMMOVEABLE, 0);
            Put(8, 9, BLTile.TileType.IMMOVEABLE, 0);
            Put(8, 10, BLTile.TileType.IMMOVEABLE, 0);
            Assert.Equal(13, Steps(Add(new BLRat(), 3, 6)));

            // A tile already waiting in the search is reached again by a shorter way
            Arena(new BLPlayer());
            Put(10, 8, BLTile.TileType.IMMOVEABLE, 0);
            Put(15, 9, BLTile.TileType.IMMOVEABLE, 0);
            Put(16, 8, BLTile.TileType.IMMOVEABLE, 0);
            Assert.Equal(9, Steps(Add(new BLRat(), 17, 8)));
        }

        [Fact]
        public void EnemiesBreakWeakTilesAndSlugsLeaveTrails()
        {
            Arena(new BLPlayer());
            Corridor();
            // The level 1 stone between the orc at (13, 10) and the player becomes floor within
            // 3.5 s; the slug leaves lava on the tile it started on.
            Put(12, 10, BLTile.TileType.STONE, 1);
            Add(new BLOrc(), 13, 10);
            BLLavaSlug slug = Add(new BLLavaSlug(), 5, 12);

            Run(3.5);

            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[12, 10].Type);
            Assert.Equal((int)BLTile.TileType.LAVA, Simulator.Tiles[5, 12].Type);
            Assert.NotEqual(5, slug.X);
        }

        [Fact]
        public void EnemiesDieInHazardsAndCountAsKills()
        {
            Arena(new BLPlayer());
            Put(12, 10, BLTile.TileType.LAVA, 3);
            BLRat rat = Add(new BLRat(), 13, 10);
            // With walls above and below row 10, the rat's way to the player leads through the
            // lava at (12, 10), where it dies and counts as one kill.
            Corridor();

            Run(2);

            Assert.DoesNotContain(rat, Simulator.Creatures);
            Assert.Equal(1, Simulator.Kills);
        }

        [Fact]
        public void ArrowTrapsShootEachSecondUntilDestroyed()
        {
            BLPlayer player = Arena(new BLPlayer());
            BLArrowTile shooter = new BLArrowTile();
            shooter.X = 16;
            shooter.Y = 10;
            // The direction is held in Level; west points along row 10 toward the player at (10,
            // 10).
            shooter.Level = (int)BLArrowTile.Direction.WEST;
            Simulator.Tiles[16, 10] = shooter;
            Simulator.ActiveTiles.Add(shooter);

            // The arrows reach the player, leaving 8 health, and hitting the player adds no kill.
            Run(2.05);
            Assert.Equal(8, player.Health);
            Assert.Equal(0, Simulator.Kills);

            // Out of the row, the arrows hit a level 2 stone at (4, 10) instead and lower it to 1;
            // after the shooter is replaced by floor the stone still becomes floor and no arrow
            // remains.
            player.Y = 20;
            Put(4, 10, BLTile.TileType.STONE, 2);
            Run(1);
            Assert.Equal(1, Simulator.Tiles[4, 10].Level);

            Put(16, 10, BLTile.TileType.FLOOR, 0);
            Run(2);
            Assert.Equal((int)BLTile.TileType.FLOOR, Simulator.Tiles[4, 10].Type);
            Assert.DoesNotContain(Simulator.Creatures, c => c is BLArrow);
        }

        [Fact]
        public void ArrowsStopAtTheMapEdge()
        {
            Arena(new BLPlayer());
            BLArrowShoot shoot = new BLArrowShoot();
            shoot.X = 3;
            shoot.Y = 30;
            shoot.ShootDirection = (int)BLArrowTile.Direction.WEST;
            shoot.DoAction();
            // Floor at the edge cell, so the arrow can only end by passing the map edge, not by
            // hitting a tile.
            Put(0, 30, BLTile.TileType.FLOOR, 0);

            Run(1);

            Assert.DoesNotContain(Simulator.Creatures, c => c is BLArrow);
        }

        [Fact]
        public void StairsLeadDownAndTheTreasureWins()
        {
            BLPlayer player = Arena(new BLPlayer());
            Put(11, 10, BLTile.TileType.STAIR_DOWN, 0);
            // Walking onto the down stair goes to depth 2 and moves the same player into the new
            // Creatures; stepping onto the treasure ends in VICTORY.
            Act(Keys.Right);
            Assert.Equal(2, Simulator.CurrentLevel);
            Assert.Contains(player, Simulator.Creatures);

            Arena(player);
            PutItem(BLItem.ItemType.MASONS_TREASURE, 10, 9);
            Act(Keys.Up);
            Assert.Equal(BricklikeGame.GameState.VICTORY, mGame.State);
        }

        [Fact]
        public void HeldHazardTilesDecayEveryThirtySecondsUnlessPreserved()
        {
            BLPlayer player = Arena(new BLPlayer());
            int[] types = { (int)BLTile.TileType.WATER, (int)BLTile.TileType.ACID, (int)BLTile.TileType.LAVA, (int)BLTile.TileType.STONE };
            foreach (int type in types)
            {
                BLInventoryItem item = new BLInventoryItem();
                item.TileType = type;
                item.TileLevel = type == (int)BLTile.TileType.WATER ? 1 : 2;
                player.Inventory.Add(item);
            }
            // Water at level 1, acid, lava and stone at level 2, with lava preserved.
            player.TilePreservations.Add((int)BLTile.TileType.LAVA);

            Run(29.9);
            Assert.Equal(4, player.Inventory.Count);
            // Between 29.9 s and 30.1 s one decay happens: water drops from 1 and is removed, acid
            // falls to 1, preserved lava and stone stay at 2, and the log tells of the water.
            Run(0.2);

            Assert.Equal(new[] { 1, 2, 2 }, player.Inventory.Select(i => i.TileLevel));
            Assert.Equal(types.Skip(1), player.Inventory.Select(i => i.TileType));
            Assert.Equal("Your Water decayed away.", BLLog.Get().Lines.Last());
        }

        [Fact]
        public void ActionsReportTheTimeLeftOverAndMayBeLengthened()
        {
            Simulator.SimTime = 4;
            BLAction action = new BLAction();
            action.EndTime = action.StartTime + 1;

            // Worked: 0.5 of a 1 s action returns nothing left over and Progress 0.5; with EndTime
            // one second later, another 1.75 makes 2.25 of 2 s, returning the 0.25 beyond the end,
            // and Progress stops at 1.
            Assert.Equal(0, action.DoProgress(0.5));
            Assert.Equal(0.5, action.Progress, 3);
            action.EndTime += 1;
            Assert.Equal(0.25, action.DoProgress(1.75), 3);
            Assert.Equal(1, action.Progress);
        }

        [Fact]
        public void TheHeapHandsOutItsLeastFirstPastItsStartingCapacity()
        {
            // A starting capacity of 2 against 100 values makes the heap grow; the fixed seed
            // keeps the values repeatable, duplicates included, and ExtractFirst must give them in
            // sorted order.
            MinHeap<int> heap = new MinHeap<int>(2);
            Random random = new Random(7);
            List<int> numbers = Enumerable.Range(0, 100).Select(i => random.Next(1000)).ToList();
            numbers.ForEach(heap.Add);

            List<int> taken = new List<int>();
            while (heap.Count > 0)
                taken.Add(heap.ExtractFirst());

            numbers.Sort();
            Assert.Equal(numbers, taken);
        }
    }
}
