/*
 * Creates enemies from name strings and drives each enemy's turn. EnemyNameToClass maps a name to
 * a fresh subclass instance, whose constructor only overrides stat fields on top of the BLEnemy
 * defaults. On each turn ChooseAction attacks an orthogonally adjacent player. Otherwise, when the
 * player lies within SearchDistance on both axes, it follows a cached path from BLPathFinding and
 * breaks a tile in the way when able; failing both, it idles. The chosen action's end time is then
 * set from a per-case wait and the action is run.
 */
using System;
using System.Linq;

namespace Bricklike
{
    public class BLEnemyFactory
    {
        /// <summary>
        /// Names offered for spawning; each has a branch in EnemyNameToClass, which also accepts
        /// "Bunny" although it is not listed here.
        /// </summary>
        public static string[] Enemies = 
            { "Rat", "Orc", "Goblin", "FireDemon", "WaterDemon", "Turtle", 
                "Tornado", "Tipsy", "AcidSlug", "LavaSlug", "TrapMaster", "Dragon" };

        public static BLEnemy EnemyNameToClass(string name)
        {
            if (name == "Rat")
                return new BLRat();
            else if (name == "Orc")
                return new BLOrc();
            else if (name == "Goblin")
                return new BLGoblin();
            else if (name == "FireDemon")
                return new BLFireDemon();
            else if (name == "WaterDemon")
                return new BLWaterDemon();
            else if (name == "Turtle")
                return new BLTurtle();
            else if (name == "Tornado")
                return new BLTornado();
            else if (name == "Tipsy")
                return new BLTipsy();
            else if (name == "AcidSlug")
                return new BLAcidSlug();
            else if (name == "LavaSlug")
                return new BLLavaSlug();
            else if (name == "TrapMaster")
                return new BLTrapMaster();
            else if (name == "Dragon")
                return new BLDragon();
            else if(name == "Bunny")
                return new BLBunny();

            // Any unrecognised name, including null, falls through to a rat.
            return new BLRat();
        }
    }

    public class BLEnemy : BLCreature
    {
        public int AttackStrength = 1;
        /// <summary>
        /// Attacking waits AttackDuration instead of the default BLAction.WaitTime.
        /// </summary>
        public double AttackDuration = 3;
        /// <summary>
        /// A tile counts as breakable for this enemy only when its Strength is below TileStrength,
        /// both in ChooseAction and in the path search.
        /// </summary>
        public int TileStrength = 0;
        /// <summary>
        /// The search range is a square: both axis distances must be at most this, so with 5 a
        /// player 5 and 5 away is chased but one 6 and 0 away is not.
        /// </summary>
        public int SearchDistance = 5;
        // Maximum number of moves until it recalculates path
        public int MaxMoves = 5;
        // Amount of moves since last path calculation
        public int Moves = 0;

        /// Path to player
        public PathNode Path;

        /// <summary>
        /// Picks and immediately runs one action per call; every branch sets LastAction before its
        /// timing and Owner are applied and DoAction is called.
        /// </summary>
        public override void ChooseAction()
        {
            BLCreature Player = BLSimulator.Simulator.Player;
            // The following two numbers decide whether the enemy is adjacent
            int xDistance = Math.Abs(Player.X - X);// Ranges from 0 to infinity
            int yDistance = Math.Abs(Player.Y - Y);// Ranges from 0 to infinity
            // Default wait time
            double waitTime = BLAction.WaitTime;

            // Attack if one tile away
            if ((xDistance <= 1 && yDistance <= 0) || (xDistance <= 0 && yDistance <= 1))
            {
                // Attack
                BLAttack act = new BLAttack();
                // Reached when one distance is 0 and the other at most 1, so a diagonal neighbour
                // at distances 1 and 1 is chased rather than attacked, while sharing the player's
                // tile also counts.
                act.Victim = Player;
                act.Damage = AttackStrength;
                waitTime = AttackDuration;

                LastAction = act;
            }
            // Otherwise chase or destroy
            else if (xDistance <= SearchDistance && yDistance <= SearchDistance)
            {
                BLMove act = new BLMove();

                // Calculate path
                if (Path == null || Moves > MaxMoves)
                {
                    // The path is rebuilt when none is cached or after more than MaxMoves walked
                    // steps. With MaxMoves 5, Moves climbs from 0 to 6 before the test passes, so
                    // one path serves 6 steps.
                    Path = BLPathFinding.FindPath(X, Y, Player.X, Player.Y, BLSimulator.Simulator.Tiles, this);
                    Moves = 0;
                }

                if (Path != null)
                {
                    // FindPath searches from the player back toward this enemy, so following
                    // Parent leads toward the player. MoveX and MoveY take only the sign of the
                    // offset to the current node, e.g. Path.X 7 with X 6 gives 1, so a step is at
                    // most one tile per axis.
                    act.MoveX = Path.X > this.X ? 1 : Path.X < this.X ? -1 : 0;
                    act.MoveY = Path.Y > this.Y ? 1 : Path.Y < this.Y ? -1 : 0;

                    // The tile about to be entered decides between breaking it and walking.
                    BLTile travel = BLSimulator.Simulator.Tiles[X + act.MoveX, Y + act.MoveY];

                    if (!travel.Enterable && travel.Breakable && travel.Strength < TileStrength)
                    {
                        // Has to destroy to get there
                        BLDestroy destroy = new BLDestroy();
                        destroy.X = X + act.MoveX;
                        destroy.Y = Y + act.MoveY;
                        // Path is not advanced here, so the same step is taken from Path again on
                        // the next turn.
                        waitTime = DestroyDuration;

                        LastAction = destroy;
                    }
                    else
                    {
                        waitTime = WalkDuration + WalkDurationModifier;
                        LastAction = act;
                        // Only a walk consumes a path node and counts toward MaxMoves; stepping
                        // past the last node leaves Path null, which forces a rebuild next turn.
                        Path = Path.Parent;
                        Moves++;
                    }
                }
                else // No path found
                {
                    // An empty action with the default wait; Path stays null, so the search runs
                    // again next turn.
                    LastAction = new BLAction();
                }
            }
            else // Too far away, idle 
            {
                LastAction = new BLAction();
            }

            // Execute Action
            LastAction.EndTime = LastAction.StartTime + waitTime;
            LastAction.Owner = this;
            LastAction.DoAction();
        }
    }

    //// SPECIFIC ENEMIES ////

    #region Goblin
    public class BLGoblin : BLEnemy
    {
        public BLGoblin()
        {
            // Sets only fields that differ from BLEnemy; DestroyDuration and TileStrength keep
            // their inherited values, so TileStrength stays 0.
            Health = 5;
            MaxHealth = 5;
            AttackStrength = 2;
            WalkDuration = 2;
            AttackDuration = 3;
            SearchDistance = 10;
            MaxMoves = 4;
            Name = "Goblin";
        }
    }
    #endregion

    #region Orc
    public class BLOrc : BLEnemy
    {
        public BLOrc()
        {
            Health = 10;
            MaxHealth = 10;
            AttackStrength = 4;
            WalkDuration = 3;
            AttackDuration = 5;
            DestroyDuration = 3;
            // TileStrength 5 lets the orc path through and break any breakable tile whose Strength
            // is under 5.
            TileStrength = 5;
            SearchDistance = 25;
            MaxMoves = 3;
            Name = "Orc";
        }
    }
    #endregion

    #region Dragon
    public class BLDragon : BLEnemy
    {
        public BLDragon()
        {
            Health = 20;
            MaxHealth = 20;
            AttackStrength = 5;
            WalkDuration = 2;
            AttackDuration = 4;
            DestroyDuration = 3;
            TileStrength = 5;
            SearchDistance = 20;
            // With MaxMoves 2 the path is rebuilt after every 3 walked steps.
            MaxMoves = 2;
            Name = "Dragon";
        }
    }
    #endregion

    #region Fire Demon
    public class BLFireDemon : BLEnemy
    {
        public BLFireDemon()
        {
            Health = 7;
            MaxHealth = 7;
            AttackStrength = 3;
            WalkDuration = 2;
            AttackDuration = 3;
            DestroyDuration = 3;
            TileStrength = 2;
            MaxMoves = 3;
            Name = "Fire Demon";

            TileSpecialties.Add((int)BLTile.TileType.LAVA);
        }
    }
    #endregion

    #region Water Demon
    public class BLWaterDemon : BLFireDemon
    {
        public BLWaterDemon()
        {
            Name = "Water Demon";
            // The BLFireDemon constructor runs first and has already added LAVA, so the list is
            // cleared before WATER goes in; all other fire demon stats are kept.
            TileSpecialties.Clear();
            TileSpecialties.Add((int)BLTile.TileType.WATER);
        }
    }
    #endregion

    #region Tornado
    public class BLTornado : BLEnemy
    {
        public BLTornado()
        {
            Health = 1;
            MaxHealth = 1;
            AttackStrength = 1;
            DestroyDuration = 1;
            AttackDuration = 5;
            TileStrength = 2;
            WalkDuration = 1;
            SearchDistance = 20;
            MaxMoves = 2;
            Name = "Tornado";

            TileSpecialties.Add((int)BLTile.TileType.WATER);
            TileSpecialties.Add((int)BLTile.TileType.TRAP);
            TileSpecialties.Add((int)BLTile.TileType.LAVA);
            TileSpecialties.Add((int)BLTile.TileType.ACID);
        }
    }
    #endregion

    #region Turtle
    public class BLTurtle : BLEnemy
    {
        public BLTurtle()
        {
            Health = 30;
            MaxHealth = 30;
            AttackStrength = 2;
            AttackDuration = 3;
            DestroyDuration = 10;
            WalkDuration = 20;
            SearchDistance = 7;
            MaxMoves = 2;
            TileStrength = 2;
            Name = "Turtle-insky";
        }
    }
    #endregion

    #region Tipsy
    public class BLTipsy : BLEnemy
    {
        public BLTipsy()
        {
            Health = 5;
            MaxHealth = 5;
            AttackStrength = 10;
            AttackDuration = 10;
            // With DestroyDuration 0 a destroy action gets an EndTime equal to its StartTime;
            // MaxMoves 1 rebuilds the path every 2 steps.
            DestroyDuration = 0;
            WalkDuration = 1;
            SearchDistance = 3;
            MaxMoves = 1;
            TileStrength = 5;
            Name = "Tipsy";
        }
    }
    #endregion

    #region AcidSlug
    public class BLAcidSlug : BLEnemy
    {
        public BLAcidSlug()
        {
            Health = 3;
            MaxHealth = 3;
            AttackStrength = 1;
            WalkDuration = 1;
            AttackDuration = 5;
            DestroyDuration = 1;
            TileStrength = 0;
            MaxMoves = 3;
            Name = "Acid Slug";

            // LavaSlug and TrapMaster run this constructor first and then repeat the same three
            // steps with their own tile type, keeping the rest of these stats.
            Trail = (int)BLTile.TileType.ACID;
            TileSpecialties.Clear();
            TileSpecialties.Add(Trail);
        }
    }
    #endregion

    #region Lava Slug
    public class BLLavaSlug : BLAcidSlug
    {
        public BLLavaSlug()
        {
            Name = "Lava Slug";
            Trail = (int)BLTile.TileType.LAVA;
            TileSpecialties.Clear();
            TileSpecialties.Add(Trail);
        }
    }

    #endregion

    #region TrapMaster
    public class BLTrapMaster : BLAcidSlug
    {
        public BLTrapMaster()
        {
            Name = "Trap Master";
            Trail = (int)BLTile.TileType.TRAP;
            TileSpecialties.Clear();
            TileSpecialties.Add(Trail);
        }
    }
    #endregion

    #region Rat
    public class BLRat : BLEnemy
    {
        public BLRat()
        {
            Health = 2;
            MaxHealth = 2;
            AttackStrength = 1;
            // Keeps the default SearchDistance 5, MaxMoves 5 and TileStrength 0; this is also the
            // factory's fallback type.
            WalkDuration = .75;
            AttackDuration = 2;
            Name = "Rat";
        }
    }
    #endregion

    #region Easter Bunny
    public class BLBunny : BLEnemy
    {
        public BLBunny()
        {
            Health = 99;
            MaxHealth = 99;
            AttackStrength = 99;
            WalkDuration = 1;
            AttackDuration = 2;
            TileStrength = 0;
            MaxMoves = 3;
            Name = "The Killer Rabbit of Caerbannog";
        }
    }
    #endregion
}
