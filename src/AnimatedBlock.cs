/*
 * Extends AnimatedSprite2D with a lifetime count. The constructor passes the frame sequence and
 * delay to the base with Vector2.One and 0, then stores lf, which Life reads and writes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace GearHead
{
    class AnimatedBlock : AnimatedSprite2D
    {
        int life;           //time in ticks to exist


        public AnimatedBlock(GraphicsDeviceManager g, int[,] frSeq, int frDelay, int lf)
            : base(g, frSeq, frDelay, Vector2.One, 0)
        {
            life = lf;
        }


       public int Life
        {
            get { return life; }
            set { life = value; }
        }


    }
}
