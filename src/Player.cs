/*
 * Extends AnimatedSprite2D with a lives count, which starts at 2 and is read and written through
 * Lives. It also holds a private list of BreakingBlock objects, created empty in the constructor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GearHead
{
    class Player : AnimatedSprite2D
    {
        List<BreakingBlock> breakingBlocks;
        int lives;



        public Player(GraphicsDeviceManager g, int[,] frSeq, int frDelay)
            : base(g, frSeq, frDelay, Vector2.One)
        {
            lives = 2;
            breakingBlocks = new List<BreakingBlock>();
        }

        public int Lives
        {
            get { return lives; }
            set { lives = value; }
        }
    }
}
