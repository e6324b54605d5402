//-----------------------------------------------------------------------------
// GameStateManager.cs
//
// REPLACEMENT for the outside XELibrary4 game-state library: written from the
// game's calls, with only the members it uses.
//-----------------------------------------------------------------------------
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#endregion

namespace XELibrary4
{
    /// <summary>
    /// Keeps the stack of game states; the top one is current.
    /// </summary>
    public sealed class GameStateManager : GameComponent
    {
        #region Fields

        readonly List<GameState> states = new List<GameState>();

        /// <summary>
        /// Raised after every change of the stack.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

        #region Constructor

        public GameStateManager(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(GameStateManager), this);
        }

        #endregion

        #region State Stack

        /// <summary>
        /// The current state, at the top of the stack; null when the stack is empty.
        /// </summary>
        public GameState State
        {
            get { return states.Count > 0 ? states[states.Count - 1] : null; }
        }

        public bool ContainsState(GameState state)
        {
            return states.Contains(state);
        }

        /// <summary>
        /// Empties the stack and makes the state the only one.
        /// </summary>
        public void ChangeState(GameState newState, PlayerIndex? player)
        {
            while (states.Count > 0)
                RemoveState();
            AddState(newState, player);
            OnStateChanged();
        }

        /// <summary>
        /// Puts the state on top of the others.
        /// </summary>
        public void PushState(GameState newState, PlayerIndex? player)
        {
            AddState(newState, player);
            OnStateChanged();
        }

        /// <summary>
        /// Removes the state on top.
        /// </summary>
        public void PopState()
        {
            if (states.Count > 0)
                RemoveState();
            OnStateChanged();
        }

        /// <summary>
        /// A state off the stack is neither updated nor drawn.
        /// </summary>
        void RemoveState()
        {
            GameState state = states[states.Count - 1];
            states.RemoveAt(states.Count - 1);
            state.Enabled = state.Visible = false;
        }

        void AddState(GameState state, PlayerIndex? player)
        {
            state.PlayerIndexInControl = player;
            // States draw in stack order.
            state.DrawOrder = states.Count;
            states.Add(state);
            state.Enabled = state.Visible = true;

            // Added once, the first time it becomes current: the game then initializes it and
            // loads its content before its first update.
            if (!Game.Components.Contains(state))
                Game.Components.Add(state);
        }

        void OnStateChanged()
        {
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }

        #endregion
    }
}
