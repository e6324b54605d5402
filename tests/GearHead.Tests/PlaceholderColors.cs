using Microsoft.Xna.Framework;

namespace GearHead.Tests
{
    /// <summary>
    /// The flat colours of the placeholder pictures in src/Content, as the tests read them on screen.
    /// </summary>
    static class PlaceholderColors
    {
        public static readonly Color Car = new Color(0xc0, 0x30, 0x30);
        public static readonly Color BrokenCar = new Color(0x60, 0x50, 0x50);
        public static readonly Color Sky = new Color(0x87, 0xb7, 0xe0);
        public static readonly Color Help = new Color(0x20, 0x60, 0x80);
        public static readonly Color OtherGames = new Color(0x80, 0x40, 0x80);
        public static readonly Color Credits = new Color(0x30, 0x30, 0x70);
        public static readonly Color Congratulations = new Color(0xe0, 0xb0, 0x20);
        public static readonly Color Head = new Color(0xf0, 0xc0, 0x90);
    }
}
