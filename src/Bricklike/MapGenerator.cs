/*
 * Builds a dungeon level as a grid of tiles and populates it. RandomMapGenerator reads room
 * templates from a text file and stamps a first room at the grid centre. It then repeatedly joins
 * random templates onto open exits, closes dead exits and turns the rest into doorways.
 * BLMapGenerator converts that integer grid into BLTile objects and sprinkles hazard and stone
 * clusters over the floor. It then hands out the remaining floor cells from one free list to the
 * player, the stairs or final treasure, enemies, arrow tiles and items, so no two share a cell,
 * with every random choice drawn from one Random seeded by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bricklike
{
    /// <summary>
    /// Mutable integer grid coordinate, used for room exits, free floor cells and placement
    /// positions.
    /// </summary>
    public class IntVector2
    {
        public int X { get; set; }
        public int Y { get; set; }

        public IntVector2() { }
        public IntVector2(int x, int y) { X = x; Y = y; }
    }

    /// <summary>
    /// A room template: a Width by Height grid of raw tile codes indexed [x, y], the positions of
    /// its exit cells, and a relative weight for random selection.
    /// </summary>
    public class Room
    {
        protected string mName;
        protected int mWidth;
        protected int mHeight;
        protected int[,] mMap;
        protected float mProbability;
        protected List<IntVector2> mExits = new List<IntVector2>();

        public Room(string name, int width, int height, float prob)
        {
            mName = name;
            mWidth = width;
            mHeight = height;
            mMap = new int[mWidth, mHeight];
            mProbability = prob;
        }

        public string Name { get { return mName; } }
        public int Width { get { return mWidth; } }
        public int Height { get {return mHeight;}}
        public int[,] Map { get { return mMap; } set { mMap = value; } }
        public float Probability { get { return mProbability; } }
        public List<IntVector2> Exits { get { return mExits; } set { mExits = value; } }
    }

    /// <summary>
    /// Weighted pool of room templates; mTotalProbability holds the sum of the weights of added
    /// rooms, so selection needs no rescan.
    /// </summary>
    public class RoomSet
    {
        protected float mTotalProbability = 0;
        protected List<Room> mRooms = new List<Room>();

        public RoomSet() { }

        public void AddRoom(Room room)
        {
            mRooms.Add(room);
            mTotalProbability += room.Probability;
        }

        public void RemoveRoom(Room room)
        {
            mTotalProbability -= room.Probability;
            mRooms.Remove(room);
        }

        /// <summary>
        /// Picks a room with chance proportional to its weight by walking a running sum. With
        /// weights 1 and 3 the target lies in [0, 4). A target of 0.8 is at most 1 and picks the
        /// first room (25% of draws), while 2.5 passes it and picks the second. The final Last()
        /// covers a target that floating-point rounding leaves just above the summed weights.
        /// </summary>
        public Room GetRandomRoom(Random rng)
        {
            float targetIndex = (float) rng.NextDouble() * mTotalProbability;
            float index = 0;
            foreach (Room room in mRooms)
            {
                index += room.Probability;
                if (targetIndex <= index)
                {
                    return room;
                }
            }
            return mRooms.Last();
        }
    }

    public class BLMapGenerator
    {
        /// <summary>
        /// Order matters here: walls are sprinkled before the free list is built, so hazards never
        /// sit under placed objects. The player is placed before the stairs, enemies, arrows and
        /// items, each taking and removing a random free cell. The caller's creature, active-tile
        /// and item lists receive what is placed.
        /// </summary>
        public static BLTile[,] GenerateRandomMap(int seed, int width, int height, BLPlayer player,
                                    List<BLCreature> creatures, List<BLActiveTile> activeTiles, List<BLItem> items,
                                    bool finalLevel, int levelNum)
        {
            List<IntVector2> freeList = new List<IntVector2>();

            RandomMapGenerator gen = new RandomMapGenerator();
            Random rng = new Random(seed);
            int[,] map = gen.GenerateDungeon(width, height, rng);

            // Upper bounds of Random.Next are exclusive: at level 3 this gives 13 to 15 enemies
            // and 6 to 8 arrow tiles; at level 0 both bounds are equal, giving exactly 10 enemies
            // and 3 arrows. Items are always 3 to 5.
            int numEnemies = rng.Next(10 + levelNum, 10+2*levelNum);
            int numArrows = rng.Next(3 + levelNum, 3+2*levelNum);
            int numItems = rng.Next(3, 6);
            // Exclusive bound on ItemType ordinals for random items. Levels 0-2 draw from the
            // first three kinds, 3-4 from seven, 5-6 from nine, and 7 on from fourteen, which
            // stops just before MASONS_TREASURE.
            int itemType = 1;
            if (levelNum < 3)
            {
                itemType = 3;
            }
            else if (levelNum < 5)
            {
                itemType = 7;
            }
            else if (levelNum < 7)
            {
                itemType = 9;
            }
            else
            {
                itemType = 14;
            }

            // Enemies are drawn from the first enemyType names in the factory list, a growing
            // share by level: a sixth, a third, two thirds, then all. With 12 names that is 2, 4,
            // 8 and 12.
            int enemyType = 1;
            if (levelNum < 3)
            {
                enemyType = BLEnemyFactory.Enemies.Length / 6;
            } else if (levelNum < 5)
            {
                enemyType = BLEnemyFactory.Enemies.Length / 3;
            } else if (levelNum < 7)
            {
                enemyType = (int) (BLEnemyFactory.Enemies.Length / 1.5);
            } else
            {
                enemyType = BLEnemyFactory.Enemies.Length;
            }

            BLTile[,] convMap = new BLTile[width, height];
            for (int i = 0; i < map.GetLength(0); i++)
            {
                for (int j = 0; j < map.GetLength(1); j++)
                {
                    convMap[i,j] = new BLTile();
                    convMap[i, j].Type = ConvertTile(map[i,j], rng);
                }
            }
            PlaceRandomWalls(convMap, rng);
            
            for (int i = 0; i < convMap.GetLength(0); i++)
            {
                for (int j = 0; j < convMap.GetLength(1); j++)
                {
                    if (convMap[i, j].Type == (int)BLTile.TileType.FLOOR)
                    {
                        freeList.Add(new IntVector2(i, j));
                    }
                }
            }

            // The player takes the first random free cell; removing it from the list keeps later
            // placements off that cell.
            int temp = rng.Next(freeList.Count);
            IntVector2 tempLoc = freeList[temp];
            player.X = tempLoc.X;
            player.Y = tempLoc.Y;
            freeList.RemoveAt(temp);

            // Regular levels get a down staircase on a free cell; the final level gets the Mason's
            // Treasure item instead, whose pickup triggers victory.
            if (!finalLevel)
            {
                PlaceStairs(convMap, rng, freeList);
            } else
            {
                BLItem stuff = new BLItem();
                stuff.Type = BLItem.ItemType.MASONS_TREASURE;
                temp = rng.Next(freeList.Count);
                tempLoc = freeList[temp];
                stuff.X = tempLoc.X;
                stuff.Y = tempLoc.Y;
                items.Add(stuff);
                freeList.RemoveAt(temp);
            }
            
            bool putBunny = false;
            
            for (int i = 0; i < numEnemies; i++)
            {
                // Placement stops early once the free cells run out, so a cramped map yields fewer
                // enemies than numEnemies.
                if (freeList.Count == 0) break;
                temp = rng.Next(freeList.Count);
                tempLoc = freeList[temp];
                string enemyName;
                // Each enemy has a 0.5% chance to be a Bunny, but once one is placed putBunny
                // forces normal draws, so a level holds at most one.
                if (putBunny || rng.NextDouble() < 0.995)
                {
                    enemyName = BLEnemyFactory.Enemies[rng.Next(enemyType)];
                } else
                {
                    enemyName = "Bunny";
                    putBunny = true;
                }
                BLEnemy enem = BLEnemyFactory.EnemyNameToClass(enemyName);
                enem.X = tempLoc.X;
                enem.Y = tempLoc.Y;
                freeList.RemoveAt(temp);
                creatures.Add(enem);
            }

            for (int i = 0; i < numArrows; i++)
            {
                if (freeList.Count == 0) break;
                temp = rng.Next(freeList.Count);
                tempLoc = freeList[temp];
                BLArrowTile tile = new BLArrowTile();
                tile.X = tempLoc.X;
                tile.Y = tempLoc.Y;
                tile.Level = rng.Next(4);
                // The arrow tile replaces the floor tile in the grid, and the same object is
                // listed in activeTiles; its Level is 0 to 3.
                convMap[tempLoc.X, tempLoc.Y] = tile;
                freeList.RemoveAt(temp);
                activeTiles.Add(tile);
            }

            for (int i = 0; i < numItems; i++)
            {
                if (freeList.Count == 0) break;
                temp = rng.Next(freeList.Count);
                tempLoc = freeList[temp];
                BLItem item = new BLItem();
                item.Type = (BLItem.ItemType) rng.Next(itemType);
                item.X = tempLoc.X;
                item.Y = tempLoc.Y;
                freeList.RemoveAt(temp);
                items.Add(item);
            }

            return convMap;
        }

        /// <summary>
        /// Turns one random free floor cell into a down staircase and removes it from the free
        /// list.
        /// </summary>
        private static void PlaceStairs(BLTile[,] map, Random rng, List<IntVector2> freeList)
        {
            int rand = rng.Next(freeList.Count);
            IntVector2 loc = freeList[rand];
            map[loc.X, loc.Y].Type = (int)BLTile.TileType.STAIR_DOWN;
            freeList.RemoveAt(rand);
        }

        /// <summary>
        /// Maps the generator's raw codes to BLTile types: empty to VOID, exit to STAIR_DOWN, wall
        /// to IMMOVEABLE and floor to FLOOR. Any other code, such as a room digit above 3, becomes
        /// VOID.
        /// </summary>
        private static int ConvertTile(int type, Random rng)
        {
            if (type == RandomMapGenerator.TILETYPE_EMPTY)
            {
                return (int) BLTile.TileType.VOID;
            } else if (type == RandomMapGenerator.TILETYPE_EXIT)
            {
                return (int) BLTile.TileType.STAIR_DOWN;
            } else if (type == RandomMapGenerator.TILETYPE_WALL)
            {
                return (int) BLTile.TileType.IMMOVEABLE;
            } else if (type == RandomMapGenerator.TILETYPE_FLOOR)
            {
                return (int) BLTile.TileType.FLOOR;
            }
            return (int) BLTile.TileType.VOID;
        }

        /// <summary>
        /// Scans the grid and rolls for every cell that is still floor when reached; cells already
        /// turned by an earlier cluster are skipped.
        /// </summary>
        private static void PlaceRandomWalls(BLTile[,] map, Random rng)
        {
            for (int i = 0; i < map.GetLength(0); i++)
            {
                for (int j = 0; j < map.GetLength(1); j++)
                {
                    if (map[i,j].Type == (int)BLTile.TileType.FLOOR)
                    {
                        PlaceRandomWall(i, j, map, rng);
                    }
                }
            }
        }

        /// <summary>
        /// The first roll picks the material: 2.5% each for acid, lava, water and trap at level 1
        /// to 3, 5% level-3 stone, 25% level-2 stone, and otherwise type and level stay 0. The
        /// second roll picks the shape: 10% a filled 3x3 block, 15% a plus, 5% a graded 3x3, and in
        /// the other 70% of cases nothing is written.
        /// </summary>
        private static void PlaceRandomWall(int x, int y, BLTile[,] map, Random rng)
        {
            double temp = rng.NextDouble();
            
            int wallType = 0;
            int wallLevel = 0;

            if (temp < 0.025)
            {
                wallType = (int) BLTile.TileType.ACID;
                wallLevel = rng.Next(3) + 1;
            } else if (temp < 0.05)
            {
                wallType = (int)BLTile.TileType.LAVA;
                wallLevel = rng.Next(3) + 1;
            } else if (temp < 0.075)
            {
                wallType = (int)BLTile.TileType.WATER;
                wallLevel = rng.Next(3) + 1;
            } else if (temp < 0.1)
            {
                wallType = (int)BLTile.TileType.TRAP;
                wallLevel = rng.Next(3) + 1;
            } else if (temp < 0.15)
            {
                wallType = (int)BLTile.TileType.STONE;
                wallLevel = 3;
            } else if (temp < 0.4)
            {
                wallType = (int)BLTile.TileType.STONE;
                wallLevel = 2;
            }

            double clust = rng.NextDouble();
            if (clust < 0.1)
            {
                for (int i = -1; i <= 1; i++)
                {
                    for (int j = -1; j <= 1; j++)
                    {
                        int nx = x + i;
                        int ny = y + j;
                        if (nx >= 0 && ny >= 0 &&
                            nx < map.GetLength(0) &&
                            ny < map.GetLength(1) && map[nx, ny].Type == (int)BLTile.TileType.FLOOR)
                        {
                            map[nx, ny].Type = wallType;
                            map[nx, ny].Level = wallLevel;
                        }
                    }
                }
            }
            else if (clust < 0.25)
            {
                for (int i = -1; i <= 1; i++)
                {
                    for (int j = -1; j <= 1; j++)
                    {
                        int nx = x + i;
                        int ny = y + j;
                        // The distance test admits the centre (0) and the four orthogonal offsets
                        // (1) but not diagonals (about 1.41), giving a plus shape.
                        if (Math.Sqrt(i*i + j*j) <= 1 &&
                            nx >= 0 && ny >= 0 &&
                            nx < map.GetLength(0) &&
                            ny < map.GetLength(1) && map[nx, ny].Type == (int)BLTile.TileType.FLOOR)
                        {
                            map[nx, ny].Type = wallType;
                            map[nx, ny].Level = wallLevel;
                        }
                    }
                }
            } else if (clust < 0.3)
            {
                // The graded block ignores the rolled level: centre 3, edges 2, corners 1.
                // Coordinates are clamped rather than skipped, so near the border several offsets
                // can land on the same edge cell, and only the first write sticks there when the
                // new type is not floor.
                PlaceSafeTile(x-1, y-1, wallType, 1, map);
                PlaceSafeTile(x, y-1, wallType, 2, map);
                PlaceSafeTile(x+1, y-1, wallType, 1, map);
                PlaceSafeTile(x-1, y, wallType, 2, map);
                PlaceSafeTile(x, y, wallType, 3, map);
                PlaceSafeTile(x+1, y, wallType, 2, map);
                PlaceSafeTile(x-1, y+1, wallType, 1, map);
                PlaceSafeTile(x, y+1, wallType, 2, map);
                PlaceSafeTile(x+1, y+1, wallType, 1, map);
            }

        }

        /// <summary>
        /// Writes only onto cells that are still floor, so existing walls and hazards are kept.
        /// </summary>
        private static void PlaceSafeTile(int x, int y, int type, int level, BLTile[,] map)
        {
            GetSafeCoords(ref x, ref y, map);
            if (map[x,y].Type == (int)BLTile.TileType.FLOOR)
            {
                map[x, y].Type = type;
                map[x, y].Level = level;
            }
        }

        /// <summary>
        /// Clamps each coordinate into the grid: in a grid 40 wide, x of -1 becomes 0 and 40
        /// becomes 39.
        /// </summary>
        private static void GetSafeCoords(ref int x, ref int y, BLTile[,] map)
        {
            x = Math.Min(Math.Max(0, x), map.GetLength(0) - 1);
            y = Math.Min(Math.Max(0, y), map.GetLength(1) - 1);
        }
    }
  
    /// <summary>
    /// Lays out the raw room skeleton with the integer codes 0 empty, 1 wall, 2 exit and 3 floor,
    /// the same codes used in the room file.
    /// </summary>
    public class RandomMapGenerator
    {
        public static int TILETYPE_EMPTY = 0;
        public static int TILETYPE_WALL = 1;
        public static int TILETYPE_EXIT = 2;
        public static int TILETYPE_FLOOR = 3;

        /// <summary>
        /// The spawn room is stamped so that one of its randomly chosen exits sits on the map
        /// centre, and that exit is not added to the open list. Then up to 5000 attempts each pick
        /// a random open exit plus a random template and template exit, stopping early once 50
        /// rooms fit.
        /// </summary>
        public int[,] GenerateDungeon(int width, int height, Random rng)
        {
            int[,] map = new int[width, height];
            
            RoomSet roomSet = ReadRoomSet("Content/Data/roomset.txt");
            List<IntVector2> exitList = new List<IntVector2>();

            IntVector2 spawnLocation = new IntVector2(width / 2, height / 2);
            Room spawnMap = roomSet.GetRandomRoom(rng);
            IntVector2 spawnExit = spawnMap.Exits[rng.Next(spawnMap.Exits.Count)];
            PlaceRoom(map, spawnLocation, spawnMap, spawnExit, exitList);

            // i counts the rooms still wanted and x the attempts left; a failed fit spends only an
            // attempt.
            for (int i = 50, x = 5000; i > 0 && x > 0; --x)
            {
                int exitIndex = rng.Next(exitList.Count);
                IntVector2 mapExit = exitList[exitIndex];
                Room nextRoom = roomSet.GetRandomRoom(rng);
                int nextExitIndex = rng.Next(nextRoom.Exits.Count);
                IntVector2 roomExit = nextRoom.Exits[nextExitIndex];

                if (TestRoom(map, mapExit, nextRoom, roomExit, width, height))
                {
                    PlaceRoom(map, mapExit, nextRoom, roomExit, exitList);
                    --i;
                }
            }
            
            PostPass(map, width, height);
            return map;
        }

        /// <summary>
        /// Two passes, in this order. First, an exit with at most one floor among its four
        /// neighbours, such as one facing empty space, becomes wall; then every remaining exit
        /// becomes floor. Merging the passes would let doorways already turned to floor change the
        /// neighbour counts of exits checked later.
        /// </summary>
        protected void PostPass(int[,] map, int width, int height)
        {
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    if (map[i, j] == TILETYPE_EXIT)
                    {
                        int unexplored = 0;
                        if (i - 1 >= 0 && IsFloor(map[i - 1, j])) { ++unexplored; }
                        if (i + 1 < width && IsFloor(map[i + 1, j])) { ++unexplored; }
                        if (j - 1 >= 0 && IsFloor(map[i, j - 1])) { ++unexplored; }
                        if (j + 1 < height && IsFloor(map[i, j + 1])) { ++unexplored; }
                        if (unexplored <= 1)
                        {
                            map[i,j] = TILETYPE_WALL;
                        }
                    }
                }
            }

            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    if (map[i,j] == TILETYPE_EXIT)
                    {
                        map[i,j] = TILETYPE_FLOOR;
                    } 
                    if (IsWall(map[i,j]))
                    {
                        map[i,j] = TILETYPE_WALL;
                    }
                }
            }
        }

        public bool IsFloor(int tile)
        {
            return tile == TILETYPE_FLOOR;
        }

        /// <summary>
        /// Checks whether the room fits when its roomExit cell is laid on mapExit. Room cell (i, j)
        /// maps to (mapExit.X - roomExit.X + i, mapExit.Y - roomExit.Y + j); with mapExit (20, 10)
        /// and roomExit (0, 2), room cell (3, 0) lands on (23, 8). After the folding below, a room
        /// empty or floor cell needs empty map beneath it, and a room wall needs empty or wall. New
        /// rooms may therefore share walls but never cover floor, and any cell off the grid fails.
        /// </summary>
        protected bool TestRoom(int[,] map, IntVector2 mapExit, Room room, IntVector2 roomExit, int width, int height)
        {
            for (int i = 0; i < room.Width; ++i)
            {
                for (int j = 0; j < room.Height; ++j)
                {
                    int mapX = mapExit.X - (roomExit.X - i);
                    int mapY = mapExit.Y - (roomExit.Y - j);
                    if (mapX < 0 || mapY < 0 || mapX >= width || mapY >= height) { return false; }
                    int mapTile = map[mapX, mapY];
                    int roomTile = room.Map[i, j];

                    // We can pretend walls are exits and exits are walls when testing
                    if (mapTile == TILETYPE_EXIT) { mapTile = TILETYPE_WALL; }
                    if (roomTile == TILETYPE_EXIT) { roomTile = TILETYPE_WALL; }

                    // Colored tiles don't exist in our map, but we will treat them as empty later
                    if (roomTile >= TILETYPE_FLOOR) { roomTile = TILETYPE_EMPTY; }

                    // We don't care what type the map is, only what type the room is
                    if (mapTile != roomTile)
                    {
                        if (roomTile != TILETYPE_WALL || mapTile != TILETYPE_EMPTY)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Stamps every room cell, empty ones included, at the same offset as TestRoom, so it
        /// relies on a passing test to keep the offsets inside the map. Each room exit except the
        /// one laid on mapExit joins the open list.
        /// </summary>
        protected void PlaceRoom(int[,] map, IntVector2 mapExit, Room room, IntVector2 roomExit, List<IntVector2> exits)
        {
            for (int i = 0; i < room.Width; ++i)
            {
                for (int j = 0; j < room.Height; ++j)
                {
                    int mapX = mapExit.X - (roomExit.X - i);
                    int mapY = mapExit.Y - (roomExit.Y - j);
                    map[mapX, mapY] = room.Map[i, j];

                    if (room.Map[i, j] == TILETYPE_EXIT)
                    {
                        // Don't add the segment we taped our room off of
                        if (mapX != mapExit.X || mapY != mapExit.Y)
                        {
                            exits.Add(new IntVector2(mapX, mapY));
                        }
                    }
                }
            }
        }

        public bool IsWall(int tile)
        {
            return tile == TILETYPE_WALL;
        }

        /// <summary>
        /// Expects a header line whose space-separated fields 1 to 4 are name, width, height and
        /// weight (field 0 is not read), followed by height lines of at least width characters. The
        /// file is reread on every GenerateDungeon call.
        /// </summary>
        public RoomSet ReadRoomSet(String fileName)
        {
                StreamReader roomReader = new StreamReader(fileName);
                RoomSet currentSet = new RoomSet();

                using (roomReader)
                while (!roomReader.EndOfStream)
                {
                    String currentLine = roomReader.ReadLine();
                    if (currentLine.CompareTo("") != 0)      //skips empty lines
                    {
                        if (currentLine.CompareTo("exit") == 0)      //checks if the line is asking it to stop reading
                        {
                            break;
                        }
                        else
                        {
                            //splits up the information that's given on the line, the name of the room and the rooms dimensions
                            String[] lineSplit = currentLine.Split(new char[] { ' ', '\n' });
                            String roomName = lineSplit[1];
                            int roomX = int.Parse(lineSplit[2]);
                            int roomY = int.Parse(lineSplit[3]);
                            float prob = float.Parse(lineSplit[4]);

                            //creates the room with the given information and declares the variables it will use, then it runs through to assign values into the room
                            Room currentRoom = new Room(roomName, roomX, roomY, prob);
                            int j, i;
                            String currentString;
                            int tileType;
                            for (j = 0; j < roomY; ++j)
                            {
                                currentString = roomReader.ReadLine();
                                for (i = 0; i < roomX; ++i)
                                {
                                    // GetNumericValue returns a double, and adding 0.5 before the
                                    // cast rounds it: '2' gives 2.5, cut to 2 (exit). A non-digit
                                    // gives -1, and (int)(-0.5) truncates to 0, so it reads as
                                    // empty.
                                    tileType = (int)(char.GetNumericValue(currentString[i]) + .5);
                                    currentRoom.Map[i, j] = tileType;
                                    if (tileType == TILETYPE_EXIT)
                                    {
                                        currentRoom.Exits.Add(new IntVector2(i, j));
                                    }
                                }
                            }
                            currentSet.AddRoom(currentRoom);        //finally, adds the room into the roomset, repeates the loop
                        }
                    }
                }
            return currentSet;
        }
    }
}
