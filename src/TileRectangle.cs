/*
 * Pairs a tile's bounds with its grid location and block type, all three settable through
 * properties. The constructor builds the Rectangle from x, y, w and h, so callers pass the pixel
 * bounds and the grid position separately.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace GearHead
{
    class TileRectangle
    {
        Vector2 location;
        Rectangle boundRect;
        int blockType;

        public TileRectangle(int x, int y, int w, int h, Vector2 loc, int bType)
        {
            boundRect = new Rectangle(x, y, w, h);
            location = loc;
            blockType = bType;
        }

        public Rectangle BoundingRectangle
        {
            get { return boundRect; }
            set { boundRect = value; }
        }

        public Vector2 Location
        {
            get { return location; }
            set { location = value; }
        }

        public int BlockType
        {
            get { return blockType; }
            set { blockType = value; }
        }
    }
}
