/*
 * Sprite2D is a 48-pixel quad sprite with velocity, gravity and a bounding rectangle that collides
 * against a TileMap's tile rectangles. Each update moves along X, tests every tile rectangle and
 * undoes the move on a hit, then adds gravity and does the same along Y. setVertexPositions
 * rebuilds the quad's corners and rectangle position from the position, and setBuffers copies
 * vertices and indices into dynamic GPU buffers, so both run at the end of every update. The
 * richest update also breaks blocks of type 321 and 322 when hit from below, writing to both maps,
 * rebuilding their chunks and adding breaking-block animations and coin pickups to the caller's
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace GearHead
{
    class Sprite2D
    {
        // New size system, now size is only applied to vertex positions...
        // so what the texture is of the tile can now be a different size than the vertex
        // positions i.e. drawing
        // but bounding rectangle is still percent of the vertex positions.

        Random rand;

        Vector2 position;
        Vector2 velocity;
        /// <summary>
        /// Added to velocity.Y once per physics update, so with the default 1 a sprite falling from
        /// rest moves 1, 2, 3 pixels in successive updates.
        /// </summary>
        float gravity = 1;
        float drag = -.2f;
        Rectangle boundingRectangle;
        /// <summary>
        /// Base edge length in pixels before tileScale; vertex Y positions are shifted by (size -
        /// 48) so a taller sprite grows upward.
        /// </summary>
        int size = 48;
        /// <summary>
        /// Fraction of the scaled size used for the bounding rectangle, so at size 48 and scale 1
        /// the box is (int)43.2 = 43 pixels wide.
        /// </summary>
        float bRectPercent = .9f;
        /// <summary>
        /// Offset fraction: the box is moved by 0.5 * 0.1 * tileScale from the position, 0.05
        /// pixels at scale 1, which the int cast usually drops.
        /// </summary>
        float bRectCompPercent = .1f;

        Vector2 tileScale;

        /// <summary>
        /// Scratch vector reused for each corner in setVertexPositions.
        /// </summary>
        Vector3 tempVector = Vector3.Zero;

        List<Rectangle> closeRects;

        // draw variables...
        GraphicsDeviceManager graphics;
        DynamicVertexBuffer vertexBuffer;
        DynamicIndexBuffer indexBuffer;
        VertexPositionTexture[] vertices;
        int[] indices;

        /// <summary>
        /// Sets up only the random generator; graphics, vertices, indices and tileScale stay unset,
        /// so the physics and buffer methods need one of the other constructors.
        /// </summary>
        public Sprite2D()
        {
            rand = new Random();
        }

        public Sprite2D(GraphicsDeviceManager g, Vector2 tS, float grav)
        {
            gravity = grav;
            SetUpDefaults(g, tS);
            
        }

        public Sprite2D(GraphicsDeviceManager g, Vector2 tS)
        {
            SetUpDefaults(g, tS);
        }

        /// <summary>
        /// The rectangle size is fixed here from size and tileScale; changing Size or TileScale
        /// later does not resize it, only setBoundRectWidthHeight does.
        /// </summary>
        void SetUpDefaults(GraphicsDeviceManager g, Vector2 tS)
        {
            graphics = g;
            velocity = new Vector2(0, 0);
            rand = new Random();
            tileScale = tS;
            closeRects = new List<Rectangle>();
            
            vertices = new VertexPositionTexture[4];
            indices = new int[6];
            setVertexPositions(position);
            boundingRectangle.Width = (int)(size * tileScale.X * bRectPercent);
            boundingRectangle.Height = (int)(size * tileScale.Y * bRectPercent);

            // Two triangles over corners 0 top-left, 1 bottom-right, 2 bottom-left and 3
            // top-right: (0,1,2) and (0,3,1).
            indices[0] = 0;
            indices[1] = 1;
            indices[2] = 2;
            indices[3] = 0;
            indices[4] = 3;
            indices[5] = 1;
        }

        /// <summary>
        /// Refreshes the quad and GPU buffers from the current position without any movement or
        /// collision.
        /// </summary>
        public void update()
        {
            setVertexPositions(position);
            setBuffers();
        }

        /// <summary>
        /// Moving X and Y in separate passes lets a sprite slide along a floor while still being
        /// stopped by a wall, since each axis is undone on its own.
        /// </summary>
        public void update(TileMap map)
        {
            // check tiles surrounding this tile... collisions!! 

            float lastPosition = position.X;
            position.X += velocity.X;
            // The rectangle must follow the trial position before testing, or the test would use
            // last frame's box.
            boundingRectangle.X = (int)(position.X + .5f*bRectCompPercent*tileScale.X);
            boundingRectangle.Y = (int)(position.Y + .5f*bRectCompPercent*tileScale.Y);

            foreach (TileRectangle rect in map.BoundingRectangles)
            {
                if (boundingRectangle.Intersects(rect.BoundingRectangle))
                {
                    // A side hit reverses horizontal direction, so a walking sprite bounces back
                    // and forth between walls.
                    velocity.X *= -1;
                    position.X = lastPosition;
                    break;
                }
            }

            lastPosition = position.Y;
            // Gravity is added before moving so a resting sprite is pushed into the floor each
            // frame and stays grounded.
            velocity.Y += gravity;
            position.Y += velocity.Y;
            boundingRectangle.X = (int)(position.X + .5f * bRectCompPercent * tileScale.X);
            boundingRectangle.Y = (int)(position.Y + .5f * bRectCompPercent * tileScale.Y);
            foreach (TileRectangle rect in map.BoundingRectangles)
            {
                if (boundingRectangle.Intersects(rect.BoundingRectangle))
                {
                    velocity.Y *= -1;
                    position.Y = lastPosition;
                    // Overrides the reversal above, so any vertical hit, floor or ceiling, stops
                    // vertical motion.
                    velocity.Y = 0;
                    break;
                }
            }

            setVertexPositions(position);
            setBuffers();
        }

        /// <summary>
        /// Returns true only when this step broke a block from below, so the caller can tell a
        /// block hit apart from other contact.
        /// </summary>
        public bool update(TileMap map, TileMap coinMap, 
            List<BreakingBlock> animBlocks, List<AnimatedSprite2D> pickUps)
        {
            bool hit1 = false;
            bool hit2 = false;

            float lastPosition = position.X;
            position.X += velocity.X;
            boundingRectangle.X = (int)(position.X + .5f * bRectCompPercent * tileScale.X);
            boundingRectangle.Y = (int)(position.Y + .5f * bRectCompPercent * tileScale.Y);

            foreach (TileRectangle rect in map.BoundingRectangles)
            {
                if (boundingRectangle.Intersects(rect.BoundingRectangle))
                {
                    velocity.X *= -1;
                    hit1 = true;
                    position.X = lastPosition;
                    break;
                }
            }

            lastPosition = position.Y;
            velocity.Y += gravity;
            position.Y += velocity.Y;
            boundingRectangle.X = (int)(position.X + .5f * bRectCompPercent * tileScale.X);
            boundingRectangle.Y = (int)(position.Y + .5f * bRectCompPercent * tileScale.Y);
            foreach (TileRectangle rect in map.BoundingRectangles)
            {
                if (boundingRectangle.Intersects(rect.BoundingRectangle))
                {
                    // Blocks break only when hit while moving up and only if no side hit happened
                    // in the same step, which keeps a sideways bump into a block from breaking it.
                    if (!hit1 && velocity.Y < 0)
                    {
                        switch (rect.BlockType)
                        {
                            case 321:
                                // Map is indexed [row, column], so Location.Y is the tile row and
                                // Location.X the column.
                                map.Map[(int)rect.Location.Y, (int)rect.Location.X] = 0;
                                // r is 0 to 99: 91 to 94 (4 in 100) gives 381, 95 to 99 (5 in 100)
                                // gives 357, and 0 to 90 (91 in 100) gives 377.
                                int r = rand.Next(100);
                                if (r > 90)
                                {
                                    if (r < 95)
                                    {
                                        coinMap.Map[(int)rect.Location.Y, (int)rect.Location.X] = 381;
                                    }
                                    else
                                    {
                                        coinMap.Map[(int)rect.Location.Y, (int)rect.Location.X] = 357;
                                    }
                                }
                                else
                                {
                                    coinMap.Map[(int)rect.Location.Y, (int)rect.Location.X] = 377;
                                }
                                
                                // Both maps are rebuilt so the emptied block cell and the new coin
                                // cell show in their rendered chunks.
                                map.BuildChunk();
                                coinMap.BuildChunk();
                                // At most two breaking animations are added at once; further
                                // breaks still clear the block but add no animation.
                                if (animBlocks.Count < 2)
                                {
                                    // Location times 48 turns tile coordinates into pixel
                                    // coordinates for 48-pixel tiles.
                                    BreakingBlock bB = new BreakingBlock(rect.Location * 48f, graphics);
                                    animBlocks.Add(bB);
                                }
                                hit2 = true; // this is needed so you don't get hit before collecting coin!!
                                break;
                            case 322:
                                map.Map[(int)rect.Location.Y, (int)rect.Location.X] = 0;
                                map.BuildChunk();
                                if (animBlocks.Count < 2)
                                {
                                    BreakingBlock bB = new BreakingBlock(rect.Location * 48f, graphics);
                                    animBlocks.Add(bB);
                                }
                                // startFrame is 0, 4 or 8, so the coin animates over one of three
                                // 4-frame runs: 384 to 387, 388 to 391 or 392 to 395.
                                int startFrame = rand.Next(3) * 4 ;
                                AnimatedSprite2D coin2 = new AnimatedSprite2D(graphics, new int[1, 4] { { 384 + startFrame, 385 + startFrame, 386 + startFrame, 387 + startFrame } }, 5, Vector2.One);
                                coin2.Gravity = .8f;
                                // The coin starts with an upward speed of 15 and falls back under
                                // gravity 0.8.
                                coin2.velocity.Y = -15;
                                coin2.Position = rect.Location * 48f;
                                pickUps.Add(coin2);
                                hit2 = true;
                                break;
                        }
                    }
                    // As in the simpler update, velocity.Y is then zeroed, so blocks or not,
                    // vertical motion stops on contact.
                    velocity.Y *= -1;
                    position.Y = lastPosition;
                    velocity.Y = 0;
                    break;
                }
            }

            setVertexPositions(position);
            setBuffers();
            return hit2;
        }

        /// <summary>
        /// With scale 1 the bottom edge stays at pos.Y + 48 for any size; at size 64 the top is
        /// pos.Y - 16, so taller sprites stand on the same floor line.
        /// </summary>
        public void setVertexPositions(Vector2 pos)
        {
            tempVector.X = pos.X;
            tempVector.Y = (pos.Y - (size- 48));
            vertices[0].Position = tempVector;

            tempVector.X = size * tileScale.X + pos.X;
            tempVector.Y = size * tileScale.Y + pos.Y - (size - 48);
            vertices[1].Position = tempVector;

            tempVector.X = pos.X;
            tempVector.Y = size * tileScale.Y + pos.Y - (size - 48);
            vertices[2].Position = tempVector;

            tempVector.X = size * tileScale.X + pos.X;
            tempVector.Y = (pos.Y - (size - 48));
            vertices[3].Position = tempVector;
            
            // Keeping the rectangle in step here means anything that moves the quad also moves the
            // collision box.
            boundingRectangle.X = (int)(pos.X + .5f * bRectCompPercent * tileScale.X);
            boundingRectangle.Y = (int)(pos.Y + .5f * bRectCompPercent * tileScale.Y);
        }

        /// <summary>
        /// The texture is read as a 40 by 10 tile atlas: tile 85 gives column 5 and row 2, so u
        /// starts at 0.125 and v at 0.2, each tile being 0.025 wide and 0.1 tall, times tileScale.
        /// </summary>
        public void setVertexTextureCoords(int tile)
        {
            int xTile = tile % 40;
            int yTile = tile / 40;
            float xT = xTile / 40.0f;
            float yT = yTile / 10.0f;
            // The left and top edges (corners 0 and 2 in u, 0 and 3 in v) are inset by 0.001, as
            // in AnimatedSprite2D, to keep samples off the neighbouring tile.
            Vertices[0].TextureCoordinate = new Vector2(xT + .001f, yT + .001f);
            Vertices[1].TextureCoordinate = new Vector2(xT + .025f * tileScale.X, yT + .1f * tileScale.Y);
            Vertices[2].TextureCoordinate = new Vector2(xT + .001f, yT + .1f * tileScale.Y);
            Vertices[3].TextureCoordinate = new Vector2(xT + .025f * tileScale.X, yT + .001f);
        }

        /// <summary>
        /// The vertex and index buffers are made on the first call; every call, which is every
        /// update, fills them again.
        /// </summary>
        public void setBuffers()
        {
            if (vertexBuffer == null)
            {
                // Buffers are sized from the array lengths on this first call only, so Vertices
                // and Indices must keep 4 and 6 entries afterwards; 32-bit indices match the int
                // index array.
                vertexBuffer = new DynamicVertexBuffer(graphics.GraphicsDevice, typeof(VertexPositionTexture), vertices.Length, BufferUsage.None);
                indexBuffer = new DynamicIndexBuffer(graphics.GraphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.None);
            }
            vertexBuffer.SetData<VertexPositionTexture>(vertices);
            indexBuffer.SetData<int>(indices);
        }

        public void draw()
        {
        }

        public GraphicsDeviceManager Graphics
        {
            get { return graphics; }
            set { graphics = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Setting the position does not move the quad or rectangle until the next update or
        /// setVertexPositions call.
        /// </summary>
        public float PositionX
        {
            get { return position.X; }
            set { position.X = value; }
        }

        public float PositionY
        {
            get { return position.Y; }
            set { position.Y = value; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public float VelocityX
        {
            get { return velocity.X; }
            set { velocity.X = value; }
        }

        public float VelocityY
        {
            get { return velocity.Y; }
            set { velocity.Y = value; }
        }

        public float Gravity
        {
            get { return gravity; }
            set { gravity = value; }
        }

        public float Drag
        {
            get { return drag; }
            set { drag = value; }
        }

        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
            set { boundingRectangle = value; }
        }

        /// <summary>
        /// Rectangle X and Y are recomputed from the position on every update, so values set here
        /// last only until then.
        /// </summary>
        public int BoundRectangleX
        {
            get { return boundingRectangle.X; }
            set { boundingRectangle.X = value; }
        }

        public int BoundRectangleY
        {
            get { return boundingRectangle.Y; }
            set { boundingRectangle.Y = value; }
        }

        public DynamicVertexBuffer VertexBuffer
        {
            get { return vertexBuffer; }
            set { vertexBuffer = value; }
        }

        public DynamicIndexBuffer IndexBuffer
        {
            get { return indexBuffer; }
            set { indexBuffer = value; }
        }

        public VertexPositionTexture[] Vertices
        {
            get { return vertices; }
            set { vertices = value; }
        }

        public int[] Indices
        {
            get { return indices; }
            set { indices = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public Vector2 TileScale
        {
            get { return tileScale; }
            set { tileScale = value; }
        }

        /// <summary>
        /// Scales the given size by tileScale without the 0.9 factor used at setup, so w = 40 at
        /// scale 1.5 gives a width of 60.
        /// </summary>
        public void setBoundRectWidthHeight(int w, int h)
        {
            boundingRectangle.Width = (int)(w * tileScale.X);
            boundingRectangle.Height = (int)(h * tileScale.Y);
        }
    }
}
