/*
 * Makes a small debris effect from two pieces, textured with indices 328 and 329, that start where
 * the block was. Each piece takes one of five upward launch velocities at random, so both may
 * share one. Each update adds gravity and then moves a piece by 0.8 of its velocity before
 * rebuilding its vertices and buffers.
 */
using System;
using Microsoft.Xna.Framework;

namespace GearHead
{
    class BreakingBlock
    {
        private Random rand;
        private Vector2 Position;
        private Sprite2D[] blockParts;
        private Vector2 gravity = new Vector2(0.0f, 1.0f);
        private Vector2[] velocities = { new Vector2(-5.0f, -10.0f), new Vector2(-7.0f, -10.0f), new Vector2(0.0f, -10.0f), new Vector2(5.0f, -10.0f), new Vector2(7.0f, -10.0f) };
        private int numParts = 2;

        public BreakingBlock(Vector2 pos, GraphicsDeviceManager g)
        {
            rand = new Random();
            blockParts = new Sprite2D[numParts];


            for (int i = 0; i < numParts; i++)
            {
                blockParts[i] = new Sprite2D( g, Vector2.One, 1.0f);
                blockParts[i].Velocity = velocities[rand.Next(5)];
                blockParts[i].Position = pos;
                blockParts[i].setVertexTextureCoords(328+i);
            }
        }

        #region update method
        public void update()
        {
            for (int i = 0; i < numParts; i++)
            {
                blockParts[i].Velocity += gravity;
                // Example: a piece launched at (-5, -10) has velocity (-5, -9) after one update
                // and moves by (-4, -7.2).
                blockParts[i].Position += blockParts[i].Velocity * 0.8f;
                blockParts[i].setVertexPositions(blockParts[i].Position);
                blockParts[i].setBuffers();
            }
        }
        #endregion

        #region properties
        public Sprite2D[] Blocks
        {
            get { return blockParts; }
            set { blockParts = value; }
        }
        #endregion
    }
}
