/*
 * Declares a class with a private vertex array field and an empty constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GearHead
{
    class Tile
    {
        VertexPositionTexture[] vertices;

        public Tile()
        {

        }
    }
}
