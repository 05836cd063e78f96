/*
 * Describes one inventory entry; tile entries carry a tile type and level.
 */
namespace Bricklike {
    public class BLInventoryItem {

        public enum ItemType { TILE };

        public BLInventoryItem() {
        }

        public ItemType Type;
        public int TileType;
        public int TileLevel;

    }
}
