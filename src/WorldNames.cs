using Microsoft.Xna.Framework;

namespace GearHead
{
    /// <summary>
    /// Enumeration of all the worlds in the game.
    /// Used to select what background landscapes are drawn to screen.
    /// Use the name as the prefix to all the background tiles for that world.
    /// </summary>
    public enum WorldNames
    {
        /// <summary>
        /// Names are used as asset prefixes, so renaming one requires renaming its background
        /// tiles.
        /// </summary>
        Desert1, Desert2, Desert3, Desert4, //world one - desert
        Ice1, Ice2, Ice3, Ice4, //world two - ice
        Jungle1, Jungle2, Jungle3, Jungle4 //World 3 - jungle
    };
}
