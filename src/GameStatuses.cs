namespace GearHead
{
    /// <summary>
    /// Game status enumeration, to know what the status of the game is.
    /// This includes:
    /// Game status -
    ///     In play
    ///     Won
    ///     Lost
    /// </summary>
    public enum GameStatuses
    {
        /// <summary>
        /// Play is 0, Win is 1 and Lose is 2 if stored as numbers.
        /// </summary>
        Play,
        Win,
        Lose,
    }
}
