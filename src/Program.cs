#region Using Statements
#endregion
namespace GearHead
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // Disposing the game frees the graphics device and content after Run returns.
            using (GearHead game = new GearHead())
            { game.Run(); }
        }
    }
}
