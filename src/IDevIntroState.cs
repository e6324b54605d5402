using Microsoft.Xna.Framework;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// Interface used by DevIntroState.
    /// </summary>
    public interface IDevIntroState : IGameState
    {
    }
}
