#region File Description
//-----------------------------------------------------------------------------
// GameStateManagementGame.cs
//
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using XELibrary4;
#endregion

namespace GearHead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GearHead : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Fixed 1280x720 back buffer; GameOverState's hard-coded positions assume these sizes.
        /// </summary>
        private const int screenWidth = 1280;
        private const int screenHeight = 720;

        #region Fields

        //	Graphics and Screen class 
        public GraphicsDeviceManager graphics;
        public SpriteBatch SpriteBatch;

        //   Sounds manager
        public SoundManager sound;

        //   Fonts
        public SpriteFont bigGameFont;
        public SpriteFont medGameFont;
        public SpriteFont gameFont;
        public SpriteFont controllerFont;

        //   FPS counter
        public FPS fps;

        //   Audio Manager
        public string introSong = "MrTheme";
        public string jungleSong = "TinyGiantWorld";
        public string desertSong = "LazyDaze";
        public string iceSong = "SuperSleuth_short";
        /// <summary>
        /// Cue names are looked up in the "GhereHeadAudio" sound bank given to SoundManager.
        /// </summary>
        public string endGameSong = "f";

        //	System components
        public InputHandler input;
        public GameStateManager gameManager;

        //	And our Game States
        public IPlayingState PlayingState = null;
        public ITitleIntroState TitleIntroState = null;
        public IGameOverState GameOverState = null;
        public IDevIntroState DevIntroState = null;
        public IFadingState FadingState = null;
        public IPausedState PausedState = null;

        public IBuyScreenState BuyScreenState;

        //*********Audio data**********
        public int musicVolume = 5;
        public int sfxVolume = 7;

        //*********HUD message about updates on settings
        public string menuMessage;
        public Color menuMessageColor = Color.Yellow;
        public int menuMessageDisplay;

        //********Used for Dash autocheck
        public bool invertYSet;

        //*******Alert for not signed in when this event is triggered*******
        public int[] gamerIndex;
        public string prevGamerTag = "";
        /// <summary>
        /// Defaults to player four until a state assigns the controlling pad.
        /// </summary>
        public PlayerIndex controllingPlayer = PlayerIndex.Four;
        public bool displayNotSignedin;
        public bool displayNotAllowed;
        public int displayCounter;

        #endregion

        #region Initialization

        /// <summary>
        /// The main game constructor.
        /// </summary>
        public GearHead()
        {
            //   Graphics handler
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferHeight = screenHeight;
            graphics.PreferredBackBufferWidth = screenWidth;

            //	Content
            Content.RootDirectory = "Content";

            IsFixedTimeStep = true;
            // Fixed 16 ms steps, about 62.5 updates a second; per-tick speeds and counters such as
            // the 180-tick message timer depend on this.
            TargetElapsedTime = TimeSpan.FromMilliseconds(16);

            //	Create components
            input = new InputHandler(this);
            Components.Add(input);

            //	Create game state manager and add a game state
            gameManager = new GameStateManager(this);
            Components.Add(gameManager);
            // Components update in the order added, so input is read before the state manager runs
            // its states.
            sound = new SoundManager(this, "GhereHeadAudio");
            Components.Add(sound);
            // Needed before Gamer, Guide or SignedInGamer events can be used.
            Components.Add(new GamerServicesComponent(this));

            //	We will cover game states in upcoming articles
            DevIntroState = new DevIntroState(this);
            PlayingState = new PlayingState(this);
            TitleIntroState = new TitleIntroState(this);
            GameOverState = new GameOverState(this);
            FadingState = new FadingState(this);
            PausedState = new PausedState(this);
            BuyScreenState = new BuyScreenState(this);

            // add the game states to the game
            gameManager.ChangeState(DevIntroState.Value, null);

            // Event system for users signing in and out
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
        }

        public void killAllVibration()
        {
            PlayerIndex i;

            // Loop runs through all four pads, One to Four inclusive.
            for (i = PlayerIndex.One; (int)i <= (int)PlayerIndex.Four; i++)
            {
                GamePad.SetVibration(i, 0, 0);
            }
        }

        /// <summary>
        /// Signin method to grab a list of users who are signed in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // Ignored during gameplay, so gamerIndex may stay stale until a sign-in outside
            // PlayingState.
            if (gameManager.State == PlayingState.Value) return;
            // Resets all slots to -1 (no gamer), then maps each pad index to its position in
            // SignedInGamers.
            for (int i = 0; i < 4; i++)
            {
                gamerIndex[i] = -1;
            }
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                gamerIndex[(int)Gamer.SignedInGamers[i].PlayerIndex] = i;
            }
        }

        /// <summary>
        /// Sign out method kicks user out when they sign out
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Clears the leaving pad, then remaps the rest, since positions in SignedInGamers can
            // shift after a sign-out.
            gamerIndex[(int)e.Gamer.PlayerIndex] = -1;
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                gamerIndex[(int)Gamer.SignedInGamers[i].PlayerIndex] = i;
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Always runs as the full game, never as a trial.
            Guide.SimulateTrialMode = false;

            //   Create a new array to hold the four gamer indexes
            gamerIndex = new int[4];

            base.Initialize();

            // Only gamers already signed in at start-up get their presence set here, once
            // base.Initialize has started the gamer services; later sign-ins are not updated.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.PuzzleMode;
            }
        }

        /// <summary>
        /// Initializes the graphics objects.
        /// </summary>
        protected override void LoadContent()
        {
            //	Load the various fonts used in the game
            bigGameFont = Content.Load<SpriteFont>("Fonts/FerroRosso96");

            medGameFont = Content.Load<SpriteFont>("Fonts/FerroRossoMed");

            gameFont = Content.Load<SpriteFont>("Fonts/FerroRossoSmall");

            controllerFont = Content.Load<SpriteFont>("Fonts\\xboxControllerSpriteFont");

            // Create the device sprite batch object
            SpriteBatch = new SpriteBatch(GraphicsDevice);
        }


        /// <summary>
        /// Unload graphics content used by the game.  Called by
        /// GameStateManagement.UnloadContent
        /// </summary>
        protected override void UnloadContent()
        {
            // The content manager unloads our assets, but custom game
            // components (derived from DrawableGameComponents) that
            // we are sharing between all our game states will need
            // to wave their clean up here
        }

        #endregion

        #region Update & Draw

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// Calling base.Update will enumerate through any
        /// game components to update them, and update our game state manager
        /// which is how we switch between states and trigger input on game
        /// screens.
        /// </summary>
        // <param name="gameTime">Timing infomation for game play</param>
        protected override void Update(GameTime gameTime)
        {
            //	Be sure to call the base class Update!
            base.Update(gameTime);
        }

        /// <summary>
        /// As with the Update method, you never call this method. GameScreens that have
        /// draw calls for the graphics device are drawn when the GameScreens are
        /// updated and go through our draw call. Background GameScreens that don't want to draw
        /// can set this property. The draw method will be called for GameScreens that are
        /// "Visible" by the Game State Manager.
        /// </summary>
        /// <param name="gameTime">Timing infomation for game play</param>
        protected override void Draw(GameTime gameTime)
        {
            //	Clear the screen
            GraphicsDevice.Clear(Color.Black);

            //	Draw our game state and any components connected
            //	directly to our game
            //	XNA will call draw on our components

            //	Be sure to call the base so our components draw!
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the text four times offset by 2 px diagonally in the shadow colour, then the text
        /// on top, giving an outline.
        /// </summary>
        public void DrawShadowFont(SpriteFont font, string text, Vector2 pos,
            Color textColor, Color shadowColor)
        {
            SpriteBatch.DrawString(font, text, pos + new Vector2(-2, -2), shadowColor);
            SpriteBatch.DrawString(font, text, pos + new Vector2(2, -2), shadowColor);
            SpriteBatch.DrawString(font, text, pos + new Vector2(-2, 2), shadowColor);
            SpriteBatch.DrawString(font, text, pos + new Vector2(2, 2), shadowColor);
            SpriteBatch.DrawString(font, text, pos, textColor);
        }

        /// <summary>
        /// Formats seconds as m:ss, dropping the minutes when zero: 75.4 gives "1:15", 42 gives
        /// ":42".
        /// </summary>
        public string toMinSec(float time)
        {
            string s;
            int min, sec;

            min = (int)(time / 60);
            sec = (int)(time % 60);
            if (min == 0)
            {
                s = ":" + sec.ToString("00");
            }
            else
            {
                s = min.ToString() + ":" + sec.ToString("00");
            }
            return s;
        }



        /// <summary>
        /// Opens the marketplace only for a Live-signed-in gamer allowed to buy; otherwise plays an
        /// error and shows a message for 180 ticks.
        /// </summary>
        public void TryToPurchase(PlayerIndex playerIndex)
        {
            int index = -1;

            try
            {
                index = gamerIndex[(int)playerIndex];
                if (index != -1 && Gamer.SignedInGamers[index].IsSignedInToLive &&
                    Gamer.SignedInGamers[index].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(playerIndex);
                }
                else
                {
                    sound.Play("ErrorSound");

                    // Signed in to Live without purchase rights shows "not allowed"; every other
                    // failure shows "not signed in".
                    if (index != -1 && Gamer.SignedInGamers[index].IsSignedInToLive &&
                        !Gamer.SignedInGamers[index].Privileges.AllowPurchaseContent)
                    {
                        displayNotAllowed = true;
                        displayCounter = 180;
                    }
                    else
                    {
                        displayNotSignedin = true;
                        displayCounter = 180;
                    }
                }
            }
            catch (Exception)
            {
                sound.Play("ErrorSound");
                displayNotSignedin = true;
                displayCounter = 180;
            }
        }
        #endregion
    }
}
