//-----------------------------------------------------------------------------
// GameState.cs
//
// REPLACEMENT for the outside XELibrary4 game-state library, which no registry
// serves: written from the game's calls, with only the members it uses.
//-----------------------------------------------------------------------------
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace XELibrary4
{
    /// <summary>
    /// A game state as the game and the state manager see it.
    /// </summary>
    public interface IGameState
    {
        GameState Value { get; }
    }

    /// <summary>
    /// One screen of the game. The GameStateManager adds it to the game's components the first
    /// time it becomes current, and by default it is drawn and updated only while it is current.
    /// </summary>
    public class GameState : DrawableGameComponent, IGameState
    {
        #region Fields

        protected InputHandler Input;
        protected GameStateManager GameManager;

        #endregion

        #region Constructor

        public GameState(Game game)
            : base(game)
        {
            Input = (InputHandler)game.Services.GetService(typeof(InputHandler));
            GameManager = (GameStateManager)game.Services.GetService(typeof(GameStateManager));

            // Every state hears each change of the stack.
            GameManager.StateChanged += StateChanged;
        }

        #endregion

        #region Properties

        public GameState Value
        {
            get { return this; }
        }

        /// <summary>
        /// The player the state was handed to; null when anyone may control it.
        /// </summary>
        public PlayerIndex? PlayerIndexInControl { get; internal set; }

        #endregion

        #region State Event Handlers

        /// <summary>
        /// Called after every change of the state stack.
        /// </summary>
        protected virtual void StateChanged(object sender, EventArgs e)
        {
            Visible = Enabled = GameManager.State == Value;
        }

        #endregion
    }
}
