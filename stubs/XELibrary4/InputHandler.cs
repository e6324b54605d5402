//-----------------------------------------------------------------------------
// InputHandler.cs
//
// REPLACEMENT for the outside XELibrary4 game-state library's input component:
// written from the game's calls, with only the members it uses.
//
// DEVICE STAND-IN: no controller is attached on these machines, and the game
// pauses while pad one is not connected and moves the player only by D-pad or
// stick. So while pad one reports not connected, GamePads[0] reads as a
// connected pad whose D-pad left and right are the Left and Right arrow keys,
// and nothing else. Every other button already has its key in the game.
//-----------------------------------------------------------------------------
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace XELibrary4
{
    /// <summary>
    /// The keyboard as this frame and the last one saw it.
    /// </summary>
    public sealed class KeyboardHandler
    {
        KeyboardState previous;
        KeyboardState current;

        internal void Update()
        {
            previous = current;
            current = Keyboard.GetState();
        }

        public bool IsKeyDown(Keys key)
        {
            return current.IsKeyDown(key);
        }

        /// <summary>
        /// True on the frame the key goes down.
        /// </summary>
        public bool WasKeyPressed(Keys key)
        {
            return current.IsKeyDown(key) && !previous.IsKeyDown(key);
        }
    }

    /// <summary>
    /// Reads the keyboard and the four pads once a frame, before the game states update.
    /// </summary>
    public sealed class InputHandler : GameComponent
    {
        #region Fields

        readonly KeyboardHandler keyboard = new KeyboardHandler();
        readonly GamePadState[] gamePads = new GamePadState[4];
        readonly GamePadState[] previousGamePads = new GamePadState[4];

        #endregion

        #region Constructor

        public InputHandler(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(InputHandler), this);
        }

        #endregion

        #region Properties

        public KeyboardHandler KeyboardState
        {
            get { return keyboard; }
        }

        public GamePadState[] GamePads
        {
            get { return gamePads; }
        }

        #endregion

        #region Updating

        public override void Update(GameTime gameTime)
        {
            keyboard.Update();

            for (int i = 0; i < gamePads.Length; i++)
            {
                previousGamePads[i] = gamePads[i];
                gamePads[i] = GamePad.GetState((PlayerIndex)i);
            }

            // The device stand-in: pad one's D-pad left and right from the arrow keys.
            if (!gamePads[0].IsConnected)
            {
                gamePads[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                    new GamePadButtons(), new GamePadDPad(ButtonState.Released, ButtonState.Released,
                        keyboard.IsKeyDown(Keys.Left) ? ButtonState.Pressed : ButtonState.Released,
                        keyboard.IsKeyDown(Keys.Right) ? ButtonState.Pressed : ButtonState.Released));
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// True on the frame the button (on that player's pad, or on any pad when player is null)
        /// or the key goes down; playerIndex tells who pressed it. A key press counts as player
        /// one's.
        /// </summary>
        public bool WasPressed(PlayerIndex? player, Buttons button, Keys key, out PlayerIndex playerIndex)
        {
            if (keyboard.WasKeyPressed(key))
            {
                playerIndex = PlayerIndex.One;
                return true;
            }

            for (int i = 0; i < gamePads.Length; i++)
            {
                if (player.HasValue && (int)player.Value != i)
                    continue;

                if (gamePads[i].IsButtonDown(button) && previousGamePads[i].IsButtonUp(button))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            playerIndex = player ?? PlayerIndex.One;
            return false;
        }

        #endregion
    }
}
