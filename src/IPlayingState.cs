using Microsoft.Xna.Framework;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// Interface used by PlayingState.
    /// </summary>
    public interface IPlayingState : IGameState
    {
        /// <summary>
        /// Method to begin a new game.
        /// </summary>
        void StartGame();
    }
}
