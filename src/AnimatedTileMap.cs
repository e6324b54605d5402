/*
 * Declares a class with only an empty parameterless constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace GearHead
{
    class AnimatedTileMap
    {
        public AnimatedTileMap()
        {
        }
    }
}
