/*
 * Lazily built singleton holding the four playable characters and the index of the chosen one.
 * BricklikeGame's character screen moves CurrentSelection, and StartRun copies the chosen
 * Character's stats into a new BLPlayer. The tile specialty is kept as the int value of a
 * BLTile.TileType.
 */
using System;
using System.Collections.Generic;

namespace Bricklike
{
    // The characters a run can start with, and which one is chosen
    public class BLCharSelector
    {
        public class Character
        {
            public string Name;
            public string Class;
            public int ImageID;
            public int MaxHealth;
            public int InventorySize;
            public float WalkDuration;
            public float PickupDuration;
            public float CreateDuration;
            public int TileSpecialty;

            public Character(string name, string characterClass, int imageID, int maxHealth, int inventorySize,
                             float walkDuration, float pickupDuration, float createDuration, BLTile.TileType tileSpecialty)
            {
                Name = name;
                Class = characterClass;
                ImageID = imageID;
                MaxHealth = maxHealth;
                InventorySize = inventorySize;
                WalkDuration = walkDuration;
                PickupDuration = pickupDuration;
                CreateDuration = createDuration;
                TileSpecialty = (int)tileSpecialty;
            }
        }

        private static BLCharSelector mInstance;

        public List<Character> Characters = new List<Character>();
        /// <summary>
        /// Index into Characters; BricklikeGame wraps it, so it stays within 0 to Count−1.
        /// </summary>
        public int CurrentSelection = 0;

        private BLCharSelector()
        {
            // List order is the selection index, 0 to 3, and here each ImageID equals that index.
            Characters.Add(new Character("Bran", "Stone Mason", 0, 10, 8, 1.0f, 1.0f, 1.0f, BLTile.TileType.TRAP));
            Characters.Add(new Character("Sigrun", "Viking", 1, 14, 6, 1.3f, 1.0f, 1.0f, BLTile.TileType.LAVA));
            Characters.Add(new Character("Ada", "Chemist", 2, 8, 10, 1.0f, 0.7f, 1.3f, BLTile.TileType.ACID));
            Characters.Add(new Character("Finn", "Scuba Diver", 3, 10, 8, 0.7f, 1.3f, 1.0f, BLTile.TileType.WATER));
        }

        /// <summary>
        /// Built on the first call; later calls return the same instance, so the last selection
        /// carries over to the next run's character screen.
        /// </summary>
        public static BLCharSelector Get()
        {
            if (mInstance == null)
            {
                mInstance = new BLCharSelector();
            }
            return mInstance;
        }
    }
}
