using Microsoft.Xna.Framework;

namespace GearHead
{
    /// <summary>
    /// Enumeration of animation types.
    /// </summary>
    public enum AnimationType
    {
        /// <summary>
        /// The order matters wherever these values are used as numbers, such as frame rows;
        /// appending is safer than inserting.
        /// </summary>
        NoneLeft,       // Still frame; facing left
        NoneRight,      // Still frame; facing right
        RunLeft,        // Running animation; facing left
        RunRight,       // Running animation; facing right
        JumpLeft,       // Jumping animation; facing left
        JumpRight,      // Jumping animation; facing right
        Die             // For the player to die
    };

    /// <summary>
    /// Available animation states for the enemy class.
    /// </summary>
    enum EnemyAnimations
    {
        /// <summary>
        /// Values 0 and 1; keep the order if used as sprite indices.
        /// </summary>
        RunLeft,                 // Moving left
        RunRight,                // Moving right
    }
}
