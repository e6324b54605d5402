/*
 * Animates a textured quad by stepping through a table of atlas tile indices. Each row of
 * frameSequence is one animation, chosen by AnimType, and each column is one frame. Every update
 * overload advances a shared frame timer and moves to the next column once the delay is exceeded.
 * It then rewrites the quad's texture coordinates and hands off to a base-class update. The
 * constructors build a four-vertex, six-index quad once, so only the texture coordinates change
 * while animating.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GearHead
{
    class AnimatedSprite2D : Sprite2D
    {
        #region animation variables, keys, and info
        //holds our frame sequence starting index for the various animations
        int[,] frameSequence;
        int currentFrame;

        //how fast we cycle through the "film"
        int frameDelay;
        /// <summary>
        /// Counts update calls since the last frame change.
        /// </summary>
        int frameTimer;

        //key for the type of motion
        int animType;

        FacingDirection dir;
        #endregion


        #region Constructors

        public AnimatedSprite2D(GraphicsDeviceManager g, int[,] frSeq, int frDelay, Vector2 tS)
        {

            SetUpDefaults(g, frSeq, frDelay, tS);

        }

        public AnimatedSprite2D(GraphicsDeviceManager g, int[,] frSeq, int frDelay, Vector2 tS, float grav)
        {
            Gravity = grav;
            SetUpDefaults(g, frSeq, frDelay, tS);

        }

        /// <summary>
        /// Must run before any update, since setVertexTextureCoords writes into the Vertices array
        /// allocated here.
        /// </summary>
        private void SetUpDefaults(GraphicsDeviceManager g, int[,] frSeq, int frDelay, Vector2 tS)
        {
            frameSequence = frSeq;
            frameDelay = frDelay;
            TileScale = tS;

            Velocity = new Vector2(0, 0);
            Graphics = g;
            // Set vertices
            Vertices = new VertexPositionTexture[4];



            Indices = new Int32[6];

            setVertexPositions(Position);
            setVertexTextureCoords();
            
            // Size is read as it stands when this runs. Example: a Size of 64 gives (int)57.6 =
            // 57, so the bounding rectangle is 57 by 57.
            int newSize = (int)(Size * 0.90f); //shave off a little space, so it's easier to stay "above" blocks on collision detection

            setBoundRectWidthHeight(newSize, newSize);

            



            // Two triangles, 0-1-2 and 0-3-1, share the diagonal from vertex 0 to vertex 1, which
            // setVertexTextureCoords maps to opposite corners of the tile.
            Indices[0] = 0;
            Indices[1] = 1;
            Indices[2] = 2;
            Indices[3] = 0;
            Indices[4] = 3;
            Indices[5] = 1;


        }


        #endregion

        #region Animation

        public Int32 AnimType
        {
            get { return animType; }
            set { animType = value; }
        }

        public void update(GameTime gameTime)
        {
            // Because of the pre-increment, the frame changes only once the timer passes
            // frameDelay: with frameDelay 3, the frame advances on every fourth call.
            if ((++frameTimer) > frameDelay)
            {
                frameTimer = 0;
                currentFrame++;

                // Wraps at the column count of frameSequence, not at a per-animation length: with
                // 6 columns, frames run 0 to 5 and then back to 0.
                if (currentFrame >= (frameSequence.GetUpperBound(1) - frameSequence.GetLowerBound(1)) + 1)
                {
                    currentFrame = 0;
                }

                setVertexTextureCoords();
            }

            // Uses the same frame stepping as the other overloads, then runs the parameterless
            // base update.
            update();
        }

        public void update(TileMap map)
        {
            if ((++frameTimer) > frameDelay)
            {
                frameTimer = 0;
                currentFrame++;

                if (currentFrame >= (frameSequence.GetUpperBound(1) - frameSequence.GetLowerBound(1)) + 1)
                {
                    currentFrame = 0;
                }

                setVertexTextureCoords();
            }

            base.update(map);
        }

        public bool update(GameTime gameTime, TileMap map, TileMap coinMap, List<BreakingBlock> animBlocks, List<AnimatedSprite2D> pickUps)
        {
            if ((++frameTimer) > frameDelay)
            {
                frameTimer = 0;
                currentFrame++;

                if (currentFrame >= (frameSequence.GetUpperBound(1) - frameSequence.GetLowerBound(1)) + 1)
                {
                    currentFrame = 0;
                }

                setVertexTextureCoords();
            }

            // Returns whatever the base overload taking the map, coin map, block list and pick-up
            // list returns.
            return update(map, coinMap, animBlocks, pickUps);

        }



        public void setVertexTextureCoords()
        {


            // The index addresses an atlas 40 tiles wide and 10 tiles high. Example: index 85
            // gives xTile 5 and yTile 2, so tx = 0.125 and ty = 0.2.
            int xTile = frameSequence[animType, currentFrame] % 40;
            int yTile = frameSequence[animType, currentFrame] / 40;

            Single tx = (Single)(xTile) / 40;
            Single ty = (Single)(yTile) / 10;

            // The 0.001 offset keeps this corner slightly inside the tile's top-left edge.
            Vertices[0].TextureCoordinate = new Vector2(tx + 0.001f, ty + 0.001f);
            // One tile spans 0.025 (1/40) horizontally and 0.1 (1/10) vertically, and TileScale
            // stretches that span, so a scale of (2, 2) covers a 2 by 2 block of tiles. With the
            // example above and a scale of (1, 1), this corner is (0.15, 0.3).
            Vertices[1].TextureCoordinate = new Vector2(tx + (0.025f * TileScale.X), ty + (0.1f * TileScale.Y));
            Vertices[2].TextureCoordinate = new Vector2(tx + 0.001f, ty + (0.1f * TileScale.Y));
            Vertices[3].TextureCoordinate = new Vector2(tx + (0.025f * TileScale.X), ty + 0.001f);
        }
        #endregion

        #region Accessors and Mutators



        public int CurrentFrame
        {
            // Must stay below the column count of the frame table, since setVertexTextureCoords
            // indexes it directly.
            set { currentFrame = value; }
            get { return currentFrame; }
        }

        public FacingDirection Direction
        {
            set { dir = value; }
            get { return dir; }
        }

        #endregion



    }
}
