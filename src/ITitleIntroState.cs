using Microsoft.Xna.Framework;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// Interface used by TitleIntroState.
    /// </summary>
    public interface ITitleIntroState : IGameState
    {
    }
}
