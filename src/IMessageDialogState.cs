namespace GearHead
{
    /// <summary>
    /// MessageDialogState asks the user a yes/no question (such as "Are you sure?") and
    /// waits for a response before returning to the previous state on the stack.
    /// This game state is displayed in the center of the screen.
    /// </summary>
    public interface IMessageDialogState : XELibrary4.IGameState
    {
        #region Properties
        /// <summary>
        /// Gets or sets the message of the message box.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Gets or sets if the message is an error. Changes the look of the dialog.
        /// </summary>
        bool IsError { get; set; }
        #endregion
    }
}
