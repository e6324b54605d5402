/*
 * Passes the graphics manager and tile grid straight to the TileMap constructor and adds no state
 * of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GearHead
{
    class HitBlockMap : TileMap
    {

        public HitBlockMap(GraphicsDeviceManager g, int[,] tMap)
             : base(g, tMap)
        {

        }

        public void update()
        {
        }
    }
}
