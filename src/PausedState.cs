/*
 * Runs the pause menu. It chooses between a regular list and a trial list that adds Purchase,
 * moves a highlighted selection with keyboard, D-pad or thumbstick, and acts on A or Enter. Update
 * handles, in order, the help overlay, the purchase message timer, the Guide overlay, selection
 * actions, navigation and B to resume. Draw renders the title, a pulsing highlighted entry, volume
 * readouts, purchase messages and the help image. Music and sound levels are whole steps from 0 to
 * 10 kept on the game object and applied as fractions of one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GearHead
{
    public sealed class PausedState : BaseGameState, IPausedState
    {
        #region Fields

        private Player player;
        Vector2 scrCenter;
        string[] regularSelections = { "Resume", "Music Lvl", "Sound LVL", "Help", "Exit" };
        /// <summary>
        /// Both lists share their first four entries and end with Exit, so indices 0 to 3 and the
        /// last-index exit check mean the same in either mode.
        /// </summary>
        string[] trialMenuSelections = { "Resume", "Music Lvl", "Sound LVL", "Help", "Purchase", "Exit" };
        bool showHelp;


        string[] menuSelections;
        int scaleValue;
        /// <summary>
        /// Button order matters: the message box callback treats choice 0 as leaving.
        /// </summary>
        static readonly string[] exitGameButtons = { "Exit", "Return" };

        /// <summary>
        /// Index into menuSelections; it is wrapped back into range after each navigation step.
        /// </summary>
        int selected;


        Texture2D texture;
        Texture2D helpTexture;

        #endregion


        #region Gamepad States
        /// <summary>
        /// Stored at the end of each Update, so the edge checks compare the two most recently
        /// stored states.
        /// </summary>
        GamePadState currentGamePadState;
        GamePadState previousGamePadState;
        #endregion

        #region Constructor
        public PausedState(Game game)
            : base(game)
        {

            scrCenter = new Vector2(640, 360);

            game.Services.AddService(typeof(IPausedState), this);
        }
        #endregion

        #region Initialization
        public override void Initialize()
        {

            menuSelections = regularSelections;

            base.Initialize();
        }
        #endregion

        #region Updating
        public override void Update(GameTime gameTime)
        {


            PlayerIndex playerIndex;

            // While help is open, only B is read, and the rest of Update, including navigation, is
            // skipped.
            if (showHelp)
            {
                if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.B, out playerIndex))
                {
                    showHelp = false;
                }

                base.Update(gameTime);
                return;
            }

            // Counts down once per update and clears both purchase messages once it reaches zero.
            if (OurGame.displayCounter > 0)
            {
                OurGame.displayCounter--;
            }
            else
            {
                OurGame.displayNotSignedin = false;
                OurGame.displayNotAllowed = false;
            }




            // Re-evaluated every update, so the Purchase entry appears or disappears as trial
            // status changes.
            if (!Guide.IsTrialMode)
            {
                menuSelections = regularSelections;
            }
            else
            {
                menuSelections = trialMenuSelections;
            }


            OurGame.killAllVibration();

            // While the Guide is shown, the music is muted and menu input is ignored; the next
            // update without it restores the level from musicVolume.
            if (Guide.IsVisible == true)
            {
                OurGame.sound.SetVolume("Music",0);

                base.Update(gameTime);
                return;
            }

            OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10.0f);

            //check for selected
            if (Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.Enter, out playerIndex))
            {

                //only for exit
                if (selected == menuSelections.Length - 1 && Guide.IsVisible == false)
                {


                    // The box opens asynchronously and its callback runs later, leaving the game
                    // only when the Exit button, index 0, is chosen. A dismissed box gives no
                    // value and keeps the pause menu open.
                    Guide.BeginShowMessageBox(playerIndex,
                        "Leave the game?",
                        "If you exit the game, you will be returned to the main menu.  ",
                        exitGameButtons, 0, MessageBoxIcon.Alert,
                        result =>
                        {
                            int? choice = Guide.EndShowMessageBox(result);

                            if (choice.HasValue && choice.Value == 0)
                            {
                                OurGame.sound.StopAll();
                                GameManager.ChangeState(OurGame.TitleIntroState.Value, PlayerIndexInControl);

                            }
                        },
                        null);




                }

                if (selected == 0)
                    GameManager.PopState();

                if (selected == 1)
                {
                    // Cycles from 0 to 10: from 10, one press gives 11, which wraps to 0. The
                    // level is applied as a fraction, so 7 becomes 0.7.
                    OurGame.musicVolume++;
                    if (OurGame.musicVolume > 10)
                        OurGame.musicVolume = 0;
                    OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10.0f);

                }

                if (selected == 2)
                {

                    // Same cycle as the music level, applied to the "Default" sound category.
                    OurGame.sfxVolume++;
                    if (OurGame.sfxVolume > 10)
                        OurGame.sfxVolume = 0;
                    OurGame.sound.SetVolume("Default", OurGame.sfxVolume / 10.0f);


                }

                if (selected == 3)
                {
                    showHelp = true;
                }


                // In the regular list, index 4 is Exit, which is handled above, so this branch is
                // limited to trial mode.
                if (Guide.IsTrialMode == true && selected == 4)
                {
                    OurGame.TryToPurchase(playerIndex);
                }



            }

            // Edge-triggered: a key press, a D-pad press that was released before, or the stick
            // crossing 0.25 upward each move the highlight once, so holding does not scroll.
            if (Input.KeyboardState.WasKeyPressed(Keys.Up) ||
                (currentGamePadState.DPad.Up == ButtonState.Pressed &&
                previousGamePadState.DPad.Up == ButtonState.Released) ||
                (currentGamePadState.ThumbSticks.Left.Y > .25f &&
                previousGamePadState.ThumbSticks.Left.Y <= .25f))
            {
                selected--;
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.Down) ||
                (currentGamePadState.DPad.Down == ButtonState.Pressed &&
                previousGamePadState.DPad.Down == ButtonState.Released) ||
                (currentGamePadState.ThumbSticks.Left.Y < -.25f &&
                previousGamePadState.ThumbSticks.Left.Y >= -.25f))
            {
                selected++;
            }

            // Wraps both ways: up from the first entry goes to the last, and down from the last
            // goes to the first.
            if (selected < 0)
                selected = menuSelections.Length - 1;

            if (selected == menuSelections.Length)
                selected = 0;


            // B resumes the game just as the Resume entry does.
            if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.B, out playerIndex))
            {
                GameManager.PopState();
            }


            previousGamePadState = currentGamePadState;
            // playerIndex is whatever the last WasPressed call wrote out.
            currentGamePadState = Input.GamePads[(int)playerIndex];

            base.Update(gameTime);

        }
        #endregion

        #region Drawing
        public override void Draw(GameTime gameTime)
        {

            Viewport viewport = GraphicsDevice.Viewport;

            Vector2 vpDim = new Vector2(viewport.Width, GraphicsDevice.Viewport.Height);

            float titleWidth, menuWidth;

            float menuScale, glow;
            Color color;

            Vector2 menuCenterPosition, menuPosition, titlePosition;
            // The menu block is centred on the size of "Resume", then shifted 80 pixels up and
            // left. Example: a 1280 by 720 viewport and a 100 by 30 measurement give (590, 345),
            // so the first entry starts at (510, 265).
            titleWidth = OurGame.gameFont.MeasureString("Resume").X;

            menuCenterPosition = new Vector2(titleWidth, OurGame.gameFont.MeasureString("Resume").Y);
            menuCenterPosition = (vpDim - menuCenterPosition) / 2;

            titlePosition = menuCenterPosition;
            // The title is centred horizontally on its own width and placed 230 pixels above the
            // menu centre.
            titlePosition.X = (vpDim.X - OurGame.bigGameFont.MeasureString("Pause Menu").X) / 2;
            titlePosition.Y += -230;

            menuCenterPosition.X += -80;
            menuCenterPosition.Y += -80;

            // Advances 10 degrees per draw, so the highlight scale swings between 1.05 and 1.45,
            // with one full cycle every 36 draws.
            scaleValue += 10;
            menuScale = (float)(1.25 + 0.2 * Math.Sin(MathHelper.ToRadians(scaleValue)));

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(texture, Vector2.Zero, Color.White);

            OurGame.SpriteBatch.DrawString(OurGame.bigGameFont, "Pause Menu", titlePosition,
                                              Color.White);

            for (int i = 0; i < menuSelections.Length; i++)
            {
                if (i == selected)
                {
                    glow = menuScale;
                    color = Color.Yellow;
                    // Used as the layer depth: 1 for the highlighted entry and 0 for the rest.
                    menuWidth = 1;
                }
                else
                {
                    glow = 1;
                    color = Color.Red;
                    menuWidth = 0;
                }

                OurGame.SpriteBatch.DrawString(OurGame.gameFont, menuSelections[i], menuCenterPosition,
                                              color, 0, Vector2.Zero, glow, SpriteEffects.None, menuWidth);
                // Entries are 40 pixels apart.
                menuCenterPosition.Y += 40f;
            }


            menuPosition = menuCenterPosition;

            int yPos = 550, xPos = 700;

            if (Guide.IsTrialMode == false)
            {
                // In the regular list (length 5, so below 3), only the two volume entries, indices
                // 1 and 2, pass this test.
                if (selected > 0 && selected < menuSelections.Length - 2)
                    OurGame.SpriteBatch.DrawString(OurGame.gameFont, "Current Value:", new Vector2(500f, yPos),
                         Color.Yellow);
            }
            else
            {
                // The trial list has one more entry, so subtracting 3 again limits the label to
                // indices 1 and 2.
                if (selected > 0 && selected < menuSelections.Length - 3)
                    OurGame.SpriteBatch.DrawString(OurGame.gameFont, "Current Value:", new Vector2(500f, yPos),
                         Color.Yellow);

            }



            // Shown as a percentage: a musicVolume of 7 reads "70%".
            if (selected == 1)
                OurGame.SpriteBatch.DrawString(OurGame.gameFont, (OurGame.musicVolume * 10) + "%", new Vector2(xPos + 50, yPos),
                    Color.Yellow);

            if (selected == 2)
                OurGame.SpriteBatch.DrawString(OurGame.gameFont, (OurGame.sfxVolume * 10) + "%", new Vector2(xPos + 50, yPos),
                                             Color.Yellow);


            // Both messages are centred on x = 640; the not-signed-in message takes precedence
            // when both flags are set.
            if (OurGame.displayNotSignedin == true)
            {

                Vector2 loc = new Vector2(640 - OurGame.gameFont.MeasureString("You must be signed into LIVE to purchase the full version.").X / 2, 500);

                OurGame.DrawShadowFont(OurGame.gameFont, "You must be signed into LIVE to purchase the full version.", loc, Color.White, Color.Black);
            }
            else if (OurGame.displayNotAllowed == true)
            {
                Vector2 loc = new Vector2(640 - OurGame.gameFont.MeasureString("Your profile is not allowed to purchase content.").X / 2, 500);

                OurGame.DrawShadowFont(OurGame.gameFont, "Your profile is not allowed to purchase content.", loc, Color.White, Color.Black);

            }

            // Drawn last so it covers the menu while showHelp is set.
            if (showHelp)
                OurGame.SpriteBatch.Draw(helpTexture, new Vector2(290, 40), Color.White);


            OurGame.SpriteBatch.End();


            base.Draw(gameTime);


        }
        #endregion

        #region Accessors and Mutators
        private Player Player
        {
            get { return player; }
            set { player = value; }
        }
        #endregion


        protected override void LoadContent()
        {

            //State contect provides a helper function for loading game assets/
            //All XNA content loading MUST be done in a LoadContent override.
            texture = Content.Load<Texture2D>("Textures/BlackHalfAlpha");
            helpTexture = Content.Load<Texture2D>("Textures\\GearHeadHelp");

            base.LoadContent();
        }

    }
}
