/*
 * A sprite platform that moves 3 units per update along Y and turns back once Y leaves 150 to 450;
 * for example, Y 449 becomes 452, reverses, then returns to 449.
 */
using Microsoft.Xna.Framework;

namespace GearHead
{
    class MovingPlatform : Sprite2D
    {
        #region Constructors
        public MovingPlatform(GraphicsDeviceManager g, Vector2 pos, Vector2 tS) : base( g, tS)
        {
            Position = pos;
            Velocity = Vector2.UnitY * 3.0f;
            setVertexTextureCoords(83);
        }
        #endregion



        public void update()
        {
            Position += Velocity;

            if (Position.Y < 150.0f || Position.Y > 450.0f)
            {
                VelocityY *= -1.0f;
            }
            BoundRectangleX = (int)Position.X;
            BoundRectangleY = (int)Position.Y;

            base.update();
        }








    }
}
