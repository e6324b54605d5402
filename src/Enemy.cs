/*
 * Drives an enemy sprite that starts moving right at 4 units and picks its facing and run
 * animation from the sign of its horizontal velocity before each animation and map update. A mad
 * counter is decremented on each update while positive. IsAlive and IsMad are plain flags.
 */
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
    class Enemy : AnimatedSprite2D
    {
        #region fields

        bool isAlive;
        bool isMad;
        int madCounter;


        Vector2 startVel = new Vector2(4, 0);

        #endregion

        #region constructors

        public Enemy(GraphicsDeviceManager g, int[,] frSeq, int frDelay, Vector2 tS) : base(g, frSeq, frDelay, tS)
        {
            // Set after the base constructor has already sized the bounding rectangle from Size.
            Size = 64;
            Velocity = startVel;

        }

        public Enemy(GraphicsDeviceManager g, int[,] frSeq, int frDelay, Vector2 tS, float grav)
            : base(g, frSeq, frDelay, tS, grav)
        {
            Size = 64;
            Velocity = startVel;
        }

        #endregion

        #region animation
        public void update(GameTime gameTime, TileMap map, TileMap coinMap, List<BreakingBlock> animBlocks, List<AnimatedSprite2D> pickups)
        {


            // Stops at zero rather than going negative.
            if (madCounter > 0)
                madCounter--;



            // A horizontal velocity of exactly zero changes nothing, so the enemy keeps its last
            // facing and animation row.
            if (Velocity.X > 0)
            {
                Direction = FacingDirection.Right;
                AnimType = (int)EnemyAnimations.RunRight;
            }
            else if (Velocity.X < 0)
            {
                Direction = FacingDirection.Left;
                AnimType = (int)EnemyAnimations.RunLeft;
            }

            // Frame stepping and map handling happen in the base overload; its bool result is
            // discarded here.
            base.update(gameTime, map, coinMap, animBlocks, pickups);
        }

        #endregion

        #region ACCESSORS
        public bool IsAlive
        {
            get { return isAlive; }
            set { isAlive = value; }
        }

        public bool IsMad
        {
            get { return isMad; }
            set { isMad = value; }
        }

        #endregion


    }
}
