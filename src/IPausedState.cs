using Microsoft.Xna.Framework;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// Interface used by PausedState.
    /// </summary>
    public interface IPausedState : IGameState
    {
    }
}
