using Microsoft.Xna.Framework;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// The Fading State Interface
    /// Used to fade in or out another game state. This is a
    /// top-most state. Never disabled or paused.
    /// </summary>
    public interface IFadingState : IGameState
    {
        #region Properties
        /// <summary>
        /// Gets or sets the fade color.
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// Gets or sets the fade processing code.
        /// Text is either fading in or out.
        /// </summary>
        int FadeCode { get; set; }

        /// <summary>
        /// Gets or sets the boolean on whether the music needs to fade as well.
        /// </summary>
        bool MusicFade { get; set; }

        /// <summary>
        /// Gets or sets the float on what the volume needs to be.
        /// </summary>
        float Volume { get; set; }
        #endregion
    }
}
