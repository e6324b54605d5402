using Microsoft.Xna.Framework;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// Interface used by BuyScreenState.
    /// </summary>
    public interface IBuyScreenState : IGameState
    {
    }
}
