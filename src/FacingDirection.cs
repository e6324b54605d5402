using Microsoft.Xna.Framework;

namespace GearHead
{
    /// <summary>
    /// Simple type to represent the direction the player/enemy is facing
    /// and the direction they are falling to.
    /// </summary>
    public enum FacingDirection
    {
        /// <summary>
        /// Right is 0 and Left is 1 by declaration order.
        /// </summary>
        Right,
        Left
    }
}
