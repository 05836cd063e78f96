/*
 * Describes one map tile whose behaviour comes from two numbers, a TileType value and a level,
 * with everything else derived from them. Setting Type fills Breakable, Enterable and base stats,
 * and for stone, water, acid, lava and trap it also sets Level to 3. Setting Level then fills
 * Damage, Strength and ActionPenalty for that type, so Type must be set before Level. Both setters
 * end by recomputing SpriteIndex through TileSpriteIndex, and TypeName gives the matching display
 * name. EnterTile applies the stored stats to a creature stepping on the tile.
 */
using System;

namespace Bricklike
{
    public class BLTile
    {
        /// <summary>
        /// Values are stored as plain ints in Type, so each switch casts these members; a number
        /// outside 0 to 10 matches no case.
        /// </summary>
        public enum TileType
        {
            FLOOR = 0,
            STONE = 1,
            IMMOVEABLE = 2,
            VOID = 3,
            WATER = 4,
            LAVA = 5,
            ACID = 6,
            TRAP = 7,
            STAIR_DOWN = 8,
            SPAWNER = 9,
            ARROW_SHOOTER = 10,
        }

        /// <summary>
        /// Backing field for Type; it starts at 0, which is FLOOR, so a new tile acts as floor for
        /// the Level setter until Type is assigned.
        /// </summary>
        private int mType;
        public int Type 
        {
            get { return mType; }
            set 
            {
                mType = value;
                // Each branch sets the flags; types whose stats depend on level assign Level
                // instead of Damage and Strength, and the other types keep the current Level.
                switch (mType)
                {
                    case (int)TileType.FLOOR:
                        Breakable = false;
                        Enterable = true;
                        Damage = 0;
                        Strength = 0;
                        break;    
                    case (int)TileType.STONE:
                        Breakable = true;
                        Enterable = false;
                        // Assigning Level here runs the Level setter with mType already STONE, so
                        // the tile ends with Strength 4 and sprite 3.
                        Level = 3; //Make it the max level for future hitpoint bashing
                        break;
                    case (int)TileType.IMMOVEABLE: 
                        Breakable = false;
                        Enterable = false;
                        Damage = 0;
                        Strength = 10;
                        break;
                    case (int)TileType.VOID:
                        Breakable = false;
                        Enterable = false;
                        Damage = 0;
                        Strength = 10;
                        break;
                    case (int)TileType.WATER:
                        Breakable = true;
                        Enterable = true;
                        Level = 3; //Make it the max level for future shallowness
                        break;
                    case (int)TileType.ACID:
                        Breakable = true;
                        Enterable = true;
                        Level = 3;
                        break;
                    case (int)TileType.LAVA:
                        Breakable = true;
                        Enterable = true;
                        Level = 3;
                        break;
                    case (int)TileType.TRAP:
                        Breakable = true;
                        Enterable = true;
                        Level = 3;
                        break;
                    case (int)TileType.STAIR_DOWN:
                        Breakable = false;
                        Enterable = true;
                        Damage = 0;
                        Strength = 0;
                        break;
                    case (int)TileType.ARROW_SHOOTER:
                        Breakable = true;
                        Enterable = false;
                        Damage = 0;
                        Strength = 10;
                        break;
                }
                // Uses whatever Level the tile already had for types that do not assign it: a tile
                // at level 3 switched to ARROW_SHOOTER gets sprite 22, the west-facing one.
                SpriteIndex = TileSpriteIndex(mType, Level);
            }
        }
        /// <summary>
        /// Level 0 gives the generic name for the leveled types, such as "Stone", but "Arrow
        /// Shooter (N)" for arrow shooters, since NORTH is 0.
        /// </summary>
        public static string TypeName(int type)
        {
            return TypeName(type, 0);
        }
        /// <summary>
        /// Leveled types name levels 1 to 3 and fall back to a bare name otherwise; arrow shooters
        /// name the four Direction values.
        /// </summary>
        public static string TypeName(int type, int level)
        {
            switch(type)
            {
                case (int)TileType.FLOOR : return "Floor";
                case (int)TileType.STONE:
                    if (level == 1)
                        return "Loose Stone";
                    if (level == 2)
                        return "Weak Stone";
                    if (level == 3)
                        return "Strong Stone";
                    return "Stone"; //Won't use
                case (int)TileType.IMMOVEABLE: return "Immoveable";
                case (int)TileType.VOID: return "Void";
                case (int)TileType.WATER:
                    if (level == 1)
                        return "Puddle";
                    if (level == 2)
                        return "Shallow Water";
                    if (level == 3)
                        return "Deep Water";
                    return "Water"; //Won't use
                case (int)TileType.ACID: 
                    if (level == 1)
                        return "Acid (Lvl 1)";
                    if (level == 2)
                        return "Acid (Lvl 2)";
                    if (level == 3)
                        return "Acid (Lvl 3)";
                    return "Acid"; //Won't use
                case (int)TileType.LAVA:
                    if (level == 1)
                        return "Lava (Lvl 1)";
                    if (level == 2)
                        return "Lava (Lvl 2)";
                    if (level == 3)
                        return "Lava (Lvl 3)";
                    return "Lava"; //Won't use
                case (int)TileType.TRAP: 
                    if (level == 1)
                        return "Broken Trap";
                    if (level == 2)
                        return "Simple Trap";
                    if (level == 3)
                        return "Deadly Trap";
                    return "Trap"; //Won't use
                case (int)TileType.STAIR_DOWN: return "Stairs";
                case (int)TileType.ARROW_SHOOTER:
                    if (level == (int)BLArrowTile.Direction.NORTH)
                        return "Arrow Shooter (N)";
                    if (level == (int)BLArrowTile.Direction.EAST)
                        return "Arrow Shooter (E)";
                    if (level == (int)BLArrowTile.Direction.SOUTH)
                        return "Arrow Shooter (S)";
                    if (level == (int)BLArrowTile.Direction.WEST)
                        return "Arrow Shooter (W)";
                    return "Arrow Shooter";
            }
            // Types outside TileType get an empty name.
            return "";
        }

        /// <summary>
        /// Backing field for Level; its meaning depends on Type: a strength or depth from 1 to 3
        /// for leveled types, and a Direction value for arrow shooters.
        /// </summary>
        private int mLevel;
        public int Level
        {
            get { return mLevel; }
            set 
            { 
                mLevel = value;
                // Switches on the current type, so setting Level before Type fills no stats for
                // the intended type; types not listed here only get their sprite updated.
                switch (mType)
                {
                    case (int)TileType.STONE:
                        // In this and the following inner switches, levels other than 1, 2 or 3
                        // leave the stats as they were.
                        switch (mLevel)
                        {
                            case 1:
                                Damage = 0;
                                Strength = 1;
                                break;
                            case 2:
                                Damage = 0;
                                Strength = 2;
                                break;
                            case 3:
                                Damage = 0;
                                Strength = 4;
                                break;
                        }
                        break;
                    case (int)TileType.WATER:
                        // Water never hurts; deeper water only raises ActionPenalty, from 0.5 at
                        // level 1 to 5 at level 3, which EnterTile adds to a creature's current
                        // action.
                        switch (mLevel)
                        {
                            case 1: 
                                Damage = 0;
                                Strength = 10;
                                ActionPenalty = 0.5;
                                break;
                            case 2:
                                Damage = 0;
                                Strength = 10;
                                ActionPenalty = 2;
                                break;
                            case 3:
                                Damage = 0;
                                Strength = 10;
                                ActionPenalty = 5;
                                break;
                        }
                        break;
                    case (int)TileType.LAVA: //Cross/Swing Hits
                        switch (mLevel)
                        {
                            case 1:
                                Damage = 3;
                                Strength = 10;
                                break;
                            case 2:
                                Damage = 7;
                                Strength = 10;
                                break;
                            case 3:
                                Damage = 12;
                                Strength = 10;
                                break;
                        }
                        break;
                    case (int)TileType.ACID: //Stab Hits
                        // Acid both hurts and delays: at level 2 a creature entering takes 4
                        // damage and its current action ends 1 time unit later.
                        switch (mLevel)
                        {
                            case 1:
                                Damage = 2;
                                Strength = 10;
                                ActionPenalty = 0.5f;
                                break;
                            case 2:
                                Damage = 4;
                                Strength = 10;
                                ActionPenalty = 1f;
                                break;
                            case 3:
                                Damage = 8;
                                Strength = 10;
                                ActionPenalty = 2f;
                                break;
                        }
                        break;
                    case (int)TileType.TRAP:
                        // Trap penalties go to the creature's WalkDurationModifier in EnterTile
                        // rather than to a single action.
                        switch (mLevel)
                        {
                            case 1:
                                Damage = 1;
                                Strength = 10;
                                ActionPenalty = 1;
                                break;
                            case 2:
                                Damage = 2;
                                Strength = 10;
                                ActionPenalty = 2;
                                break;
                            case 3:
                                Damage = 4;
                                Strength = 10;
                                ActionPenalty = 4;
                                break;
                        }
                        break;
                }
                // Reads Type through its getter; SpriteIndex stays in step with both numbers after
                // every assignment.
                SpriteIndex = TileSpriteIndex(Type, mLevel);
            }
        }

        /// <summary>
        /// Amount passed to Hurt when a creature enters acid or lava.
        /// </summary>
        public int Damage;
        /// <summary>
        /// Set from type and level: 1, 2 or 4 for stone by level, 0 for floor and stairs, and 10
        /// for the rest.
        /// </summary>
        public int Strength;
        /// <summary>
        /// Written only by the Level setter for water, acid and trap; the Type setter never resets
        /// it.
        /// </summary>
        public double ActionPenalty;
        /// <summary>
        /// Both flags start true and are overwritten by every listed Type value.
        /// </summary>
        public bool Breakable = true;
        public bool Enterable = true;
        /// <summary>
        /// Index into the tile sprite set, from 0 to 22, recomputed on each Type or Level
        /// assignment.
        /// </summary>
        public uint SpriteIndex;

        /// <summary>
        /// Level 0 picks the level-1 sprite for leveled types and the north sprite for arrow
        /// shooters.
        /// </summary>
        public static uint TileSpriteIndex(int type)
        {
            return TileSpriteIndex(type, 0);
        }

        /// <summary>
        /// Each type owns a fixed block of indices; for example WATER at level 2 returns 7, and an
        /// out-of-range level falls back to the first index of its block. Acid's block, 12 to 14,
        /// comes after lava's, 9 to 11, unlike their enum order.
        /// </summary>
        public static uint TileSpriteIndex(int type, int level)
        {
            switch (type)
            {
                case (int)TileType.FLOOR:
                    return 0;
                case (int)TileType.STONE:
                    if (level == 1)
                        return 1;
                    if (level == 2)
                        return 2;
                    if (level == 3)
                        return 3;
                    return 1;
                case (int)TileType.IMMOVEABLE:
                    return 4;
                case (int)TileType.VOID:
                    return 5;
                case (int)TileType.WATER:
                    if (level == 1)
                        return 6;
                    if (level == 2)
                        return 7;
                    if (level == 3)
                        return 8;
                    return 6;
                case (int)TileType.ACID:
                    if (level == 1)
                        return 12;
                    if (level == 2)
                        return 13;
                    if (level == 3)
                        return 14;
                    return 12;
                case (int)TileType.LAVA:
                    if (level == 1)
                        return 9;
                    if (level == 2)
                        return 10;
                    if (level == 3)
                        return 11;
                    return 9;
                case (int)TileType.TRAP:
                    if (level == 1)
                        return 15;
                    if (level == 2)
                        return 16;
                    if (level == 3)
                        return 17;
                    return 15;
                case (int)TileType.STAIR_DOWN:
                    return 18;
                case (int)TileType.ARROW_SHOOTER:
                    if (level == (int)BLArrowTile.Direction.NORTH)
                        return 19;
                    if (level == (int)BLArrowTile.Direction.EAST)
                        return 20;
                    if (level == (int)BLArrowTile.Direction.SOUTH)
                        return 21;
                    if (level == (int)BLArrowTile.Direction.WEST)
                        return 22;
                    return 19;
                
            }
            // Unknown types share index 0 with FLOOR.
            return 0;
        }

        //Applies the tile's effect to a creature stepping on it
        public virtual void EnterTile(BLCreature treader)
        {
            //Acid hurts on step
            if (mType == (int)BLTile.TileType.ACID && 
                !treader.TileSpecialties.Contains(mType))
            {
                // Hurt uses the Damage set by Level; creatures listing ACID in TileSpecialties
                // skip this whole branch.
                treader.Hurt(Damage);
                // Acid delays only an action already under way; with none running, the creature is
                // only hurt.
                if (treader.LastAction != null)
                    treader.LastAction.EndTime += ActionPenalty;
            }
            else if (mType == (int)BLTile.TileType.LAVA &&
                !treader.TileSpecialties.Contains(mType))
            { 
                // Lava only hurts; unlike acid, it has no ActionPenalty to apply.
                treader.Hurt(Damage);
            }
            else if (mType == (int)BLTile.TileType.TRAP &&
                !treader.TileSpecialties.Contains(mType))
            {
                // Each entry adds the penalty again: entering a level-3 trap twice raises the
                // modifier by 8.
                treader.WalkDurationModifier += ActionPenalty;
                // Names the trap by its level, for example "A Deadly Trap slows down" followed by
                // the creature's name at level 3.
                BLLog.Get().Log("A " + TypeName(Type, Level) + " slows down " + treader.Name);
            }
            else if (mType == (int)BLTile.TileType.WATER &&
                !treader.TileSpecialties.Contains(mType) &&
                treader.LastAction != null)
            {
                // Water only pushes back the end of the running action: at level 3 it ends 5 time
                // units later, and with no action, entering water has no effect.
                treader.LastAction.EndTime += ActionPenalty;
            }
        }

    }
}
