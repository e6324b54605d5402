/*
 * Holds a graphics manager plus empty vertex, index and collision-rectangle lists. The constructor
 * fills only those, leaving both dynamic buffers null, and Draw does no work.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GearHead
{
    /// <summary>
    /// A collection of sprites to be rendered to the SpriteBatch.
    /// </summary>
    class SpriteGroup
    {
        #region Members

        private GraphicsDeviceManager graphics;
        private DynamicVertexBuffer vertexBuffer;
        private DynamicIndexBuffer indexBuffer;
        /// <summary>
        /// Collision rectangles use the same TileRectangle type that the tile map exposes for coin
        /// collisions.
        /// </summary>
        private List<TileRectangle> boundingRectangles;
        private List<VertexPositionTexture> vertList;
        private List<int> indList;

        #endregion

        #region Constructors

        public SpriteGroup(GraphicsDeviceManager g)
        {
            graphics = g;
            vertList = new List<VertexPositionTexture>();
            indList = new List<int>();
            boundingRectangles = new List<TileRectangle>();
        }

        #endregion

        public void Draw()
        {
        }
    }
}
