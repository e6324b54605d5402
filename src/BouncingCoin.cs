/*
 * Spawns a burst of coin sprites at one point and bounces each one off a tile map's collision
 * rectangles. The constructor gives every coin the same start position, an upward push and a
 * random sideways speed. Each update call lowers a shared countdown. It then moves and tests each
 * coin on X first and on Y second, undoing only the axis that caused an overlap, so a corner hit
 * does not reverse both directions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GearHead
{
    class BouncingCoin
    {
        private Vector2 Position;
        private Vector2 gravity = new Vector2(0.0f, 1.0f);
        private int coinTimer;
        List<AnimatedSprite2D> coins;

        #region Constructors
        public BouncingCoin(Vector2 pos, int numCoins, GraphicsDeviceManager g)
        {
            // Countdown of update calls; update lowers it by one each time and nothing here stops
            // it going below zero.
            coinTimer = 60;
            Random rand = new Random();
            coins = new List<AnimatedSprite2D>();


            for (int i = 0; i < numCoins; i++)
            {
                 AnimatedSprite2D tempCoin = new AnimatedSprite2D(g, new int[1, 4] { { 376, 377, 378, 379 } }, 5, Vector2.One);
                // rand.Next(10) - 5 gives whole numbers from -5 to 4, and -5 on Y starts the coin
                // moving toward smaller Y.
                tempCoin.Velocity = new Vector2((rand.Next(10) - 5), -5.0f);
                tempCoin.Position = pos;
                tempCoin.setVertexTextureCoords();
                tempCoin.Drag = 0.1f;
                coins.Add(tempCoin);
            }
        }
        #endregion

        #region Properties

        public int CoinTimer { get { return coinTimer; } set { coinTimer = value; } }

        #endregion


        #region Methods

        public void update(GameTime gameTime, TileMap map)
        {
            coinTimer--;

            for (int i = 0; i < coins.Count; i++)
            {
                coins[i].update(gameTime);

                float previousX = coins[i].Position.X;
                coins[i].PositionX += coins[i].VelocityX;
                // The bounding rectangle is synced after each move because the collision test
                // reads it, not Position.
                coins[i].BoundRectangleX = (int)coins[i].Position.X;
                coins[i].BoundRectangleY = (int)coins[i].Position.Y;

                foreach (TileRectangle rect in map.BoundingRectangles)
                {
                    Rectangle coinRect = coins[i].BoundingRectangle;

                    if (coinRect.Intersects(rect.BoundingRectangle))
                    {
                        // Reverse and restore the pre-move X so the coin is not left inside the
                        // tile; one hit is enough, so the loop stops.
                        coins[i].VelocityX *= -1.0f;
                        coins[i].PositionX = previousX;
                        break;
                    }
                }

                float previousY = coins[i].Position.Y;
                coins[i].VelocityY += coins[i].Gravity;
                coins[i].PositionY += coins[i].Velocity.Y;
                coins[i].BoundRectangleX = (int)coins[i].Position.X;
                coins[i].BoundRectangleY = (int)coins[i].Position.Y; 

                foreach(TileRectangle rect in map.BoundingRectangles)
                {
                   if (coins[i].BoundingRectangle.Intersects(rect.BoundingRectangle) )
                   {
                      coins[i].VelocityY *= -1.0f;
                      coins[i].PositionY = previousY;
                      break;
                   }
                }
            }
        }
        #endregion

        #region Properties
        public List<AnimatedSprite2D> Coins
        {
            get {  return coins; }
            set { coins = value; }
        }

        #endregion        


    }//end of class bouncing coins
}
