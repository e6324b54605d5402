namespace GearHead
{
    /// <summary>
    /// Game Over State Interface
    /// </summary>
    public interface IGameOverState : XELibrary4.IGameState
    {
        #region Properties

        /// <summary>
        /// Gets or sets the end game status code.
        /// </summary>
        int EndGameStatus { get; set; }
        #endregion
    }

}
