using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XELibrary4;

namespace GearHead
{
    /// <summary>
    /// State used to to house a simple start up sequence after the main menu.
    /// Just to make the game seem a little more cool :)
    /// </summary>
    public sealed class TitleIntroState : BaseGameState,
        ITitleIntroState
    {
        #region Fields
        //list of buttons for yes/no confirmation

        static readonly string[] yesnoButtons = new string[] { "Exit to Dashboard.", "Return to Game" };
        
        // Random number generator
        Random rand;
        
        // Store the various textures we will be using
        Texture2D cloudTexture;
        Texture2D hillTexture;
        Texture2D mountainTexture;
        Texture2D gearTexture;
        Texture2D headTexture;
        Texture2D carTexture;
        Texture2D brokenCarTexture;
        Texture2D helpImage;
        Texture2D alsoAvailableTexture;

        // Current animation frame
        int frame;

        // Screen positions
        Vector2 carPos;
        Vector2 gearPos;
        Vector2 headPos;

        // the direction the car is moving along the screen
        int dir;

        //determins if the help screen is on or off
        bool helpState;

        // determins if the also available screen is on or off
        bool alsoAvailableState;

        // To decided if the car has been blown up yet
        bool carIsBroken;

        // true if the car is driving away from the screen
        bool carIsDying;

        // the amound of times the car has gone off the screen (max 2)
        int screenCrossings;

        // new way to handle the little movements that used to be in the states
        // using this so that skipping the intro doesnt break anything
        bool gearDone;
        bool headDone;

        // used to flash the controls if display is on
        bool gameFlash;
        bool gameFlashFast;
        #endregion

        #region Initialization and New Game

        public TitleIntroState(Game game)
            : base(game)
        {            
            // Register the service; that's it
            game.Services.AddService(typeof(ITitleIntroState), this);
        }

        public override void Initialize()
        {
            // Setup the random number generator
            rand = new Random();

            // Setup the screen positions
            carPos = new Vector2(-1000, 436);
            gearPos = new Vector2(-1000, 250);
            headPos = new Vector2(1500, 250);

            gearDone = false;
            headDone = false;

            base.Initialize();
        }
        #endregion

        #region Loading / Unloading
        /// <summary>
        /// Load assets
        /// </summary>
        protected override void LoadContent()
        {
            cloudTexture = Content.Load<Texture2D>(@"DesertClouds");
            hillTexture = Content.Load<Texture2D>(@"Textures\Hills");
            mountainTexture = Content.Load<Texture2D>(@"Textures\Mountains");
            carTexture = Content.Load<Texture2D>(@"Textures\BigHotRod");
            brokenCarTexture = Content.Load<Texture2D>(@"Textures\BigBrokenCar");
            helpImage = Content.Load<Texture2D>(@"Textures\GearHeadHelp");
            alsoAvailableTexture = Content.Load<Texture2D>(@"Textures\AlsoAvailable");
            gearTexture = Content.Load<Texture2D>(@"Textures\Gear");
            headTexture = Content.Load<Texture2D>(@"Textures\Head");

            base.LoadContent();
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Update the game logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            PlayerIndex controllingPlayer;

            // sets the music to desired volume. 
            OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10f);

            // The counter keeps purchase error messages on screen; once it reaches zero both flags
            // are cleared so the text disappears.
            if (OurGame.displayCounter > 0)
            {
                OurGame.displayCounter--;
            }
            else
            {
                OurGame.displayNotSignedin = false;
                OurGame.displayNotAllowed = false;
            }

            // The frame clock takes a new frame every 5 milliseconds
            if (gameTime.TotalGameTime.Milliseconds % 5 == 0)
            {
                // Advance the frame
                frame++;

                // Ensure that we stay within the frame range either 0 or 1 or 0-2 if car is broke
                if (!carIsBroken)
                {
                    // Two frames while driving; frame is reduced again when the car breaks, so a
                    // value of 2 can only appear in the broken sprite.
                    frame %= 2;
                }
                else
                {
                    frame %= 3;
                }
                
            }

            // if the Gear hasnt stopped moving and the car is moving away from the center of the scrren
            if (!gearDone && dir == 2)
            {
                // keeps the gear away from the car while its moving towards the center of the screen
                gearPos.X = (carPos.X - 300);

                // stops when it reaches the proper position
                if (gearPos.X >= 375)
                {
                    // The gear follows 300 pixels behind the car on the rightward pass and locks
                    // once the car reaches X 675.
                    gearDone = true;
                }
            }

            // if the gear is done moving then force it to the correct palce
            if (gearDone)
                gearPos.X = 375;

            // If the Head hasnt stopped moving and the car is moving away from the center of thescreen and the gear is done moving
            if ((!headDone && dir == 0) && gearDone)
            {
                // keeps the head away from the car while its moving towards the center of the screen
                headPos.X = (carPos.X + 600);

                // stops when it reaches the correct position
                if (headPos.X <= 650)
                {
                    // The head trails 600 pixels ahead on a leftward pass after the gear is done,
                    // locking once the car reaches X 50.
                    headDone = true;
                }
            }

            // CARS MOVEMENT
            if (!carIsBroken)
            {
                // If the car is moving left to right AND not broken
                if (dir == 2)
                {
                    // Move right
                    carPos.X += 10;

                    // Screen wrapping
                    if (carPos.X > 1480)
                    {
                        // advances the screen crossing by one everytime he comes back onto the screen
                        screenCrossings++;

                        // then sets to drive back off the screen
                        dir = 0;

                        // if the car has crossed the screen twice cause to die
                        if (screenCrossings >= 2)
                        {
                            // Forces the car to die
                            carIsDying = true;

                            // On the second exit past the right edge the car turns back and slows
                            // down instead of crossing again.
                            OurGame.sound.Stop("dragsterLR");

                            OurGame.sound.Play("CarDying");
                        }
                        else
                        {
                            OurGame.sound.Play("dragsterRL");

                            //stop the sound 
                            OurGame.sound.Stop("dragsterLR");
                        }
                    }
                }

                // if the car is moving right to left AND not broken
                if (dir == 0)
                {
                    // if the car is dying to drive off the screen
                    if (carIsDying)
                    {
                        // if he is within the center of the screen then move sloooow to
                        // emphasis the pause
                        if (carPos.X > 900)
                        {
                            // At 5 pixels per update from 1480, the car crawls for about 116
                            // updates before speeding up irregularly at 2 to 5 pixels.
                            carPos.X -= 5;
                        }
                        else
                        {
                            // once past that oint complete the drive off screen a 
                            // little faster but still random
                            carPos.X -= (rand.Next(4) + 2);
                        }
                    }
                    else
                    {                        
                        // Otherwise move left normally
                        carPos.X -= 10;                        
                    }

                    // Screen wrapping
                    if (carPos.X < -776)
                    {
                        // drive the other direction back acrose the screen
                        dir = 2;
                        // -776 is past the left edge for a 576-wide sprite, so the car is fully
                        // off screen before it turns.
                        OurGame.sound.Play("dragsterLR");

                        //stop the sound 
                        OurGame.sound.Stop("dragsterRL");

                    }

                    // after leaving the screen the car is broken then
                    // make another check for the car stopping his backwards movement
                    // before leaving the screen again
                    if (carIsDying && carPos.X <= 356)
                    {
                        // The dying car breaks at X 356, the same place a skipped intro puts it.
                        carIsBroken = true; 
                        
                        OurGame.sound.Stop("CarDying");

                        OurGame.sound.Play("Explosion");
                    }

                }



            }
            // Restarting clears every other cue first, so the intro song always starts alone
            // whenever it has stopped.
            if (!OurGame.sound.IsPlaying(OurGame.introSong))
            {
                OurGame.sound.StopAll();

                OurGame.sound.Play(OurGame.introSong);
            }


            // flashes teh buttons
            if (gameTime.TotalGameTime.Milliseconds % 100 == 0)
            {
                gameFlash = !gameFlash;
            }

            // flashes teh buttons
            if (gameTime.TotalGameTime.Milliseconds % 10 == 0)
            {
                gameFlashFast = !gameFlashFast;
            }

            // While the Guide is showing, input is skipped so a press aimed at the system overlay
            // does not also act on this screen.
            if (Guide.IsVisible)
            {
                base.Update(gameTime);
                return;
            }

            // this changes the way input is handled. when to help or buy screens are up
            // then buttons should do something else
            // INPUT HANDLING
            if (helpState || alsoAvailableState)
            {
                // B to close the help. and buy screen
                if (Input.WasPressed(null, Buttons.B, Keys.B, out controllingPlayer))
                {
                    helpState = false;
                    alsoAvailableState = false;
                }

                // Returning here makes the overlays modal: only B is read while help or the also
                // available screen is open.
                base.Update(gameTime);
                return;
            }

            //if trial mode
            if (Guide.IsTrialMode)
            {

                // Right shoulder will open the also available screen
                if (Input.WasPressed(null, Buttons.RightShoulder, Keys.I, out controllingPlayer))
                {
                    alsoAvailableState = true;
                }

                // Pressing Y will Buy the new version. only seeable in trial mode.
                if (Input.WasPressed(null, Buttons.Y, Keys.Y, out controllingPlayer))
                {
                    OurGame.TryToPurchase(controllingPlayer);
                }
            }
            else
            {
                // if not in trail mode then go straight to also available page
                if (Input.WasPressed(null, Buttons.Y, Keys.Y, out controllingPlayer) ||
                    Input.WasPressed(null, Buttons.RightShoulder, Keys.I, out controllingPlayer))
                {
                    alsoAvailableState = true;
                }
            }



            // The start button causes the fun stuff
            if (Input.WasPressed(null, Buttons.Start, Keys.Space, out controllingPlayer) ||
                Input.WasPressed(null, Buttons.A, Keys.A, out controllingPlayer))
            {               
                // First hit will blow up the car
                if (!carIsBroken)
                {
                    // Forces the car to blow up
                    carIsBroken = true;
                    // Skipping the intro snaps everything to the resting places the animation
                    // would reach, so the broken scene looks the same either way.
                    carPos.X = 356;
                    gearPos.X = 375;
                    headPos.X = 650;

                    // makes sure the gear and head are done moving
                    gearDone = true;
                    headDone = true;

                    if (OurGame.sound.IsPlaying("CarDying"))
                    {
                        OurGame.sound.Stop("CarDying");
                    }
                }
                else // Second hit starts the game
                {
                    // Stopping this cue before StopAll is redundant but harmless; StopAll then
                    // silences everything before the state change.
                    if (OurGame.sound.IsPlaying("DesertRun"))
                    {
                        OurGame.sound.Stop("DesertRun");
                    }

                    // Change to the playing state
                    OurGame.controllingPlayer = controllingPlayer;
                    OurGame.sound.StopAll();
                    // The playing state must be active before StartGame is called on it.
                    GameManager.ChangeState(OurGame.PlayingState.Value, OurGame.controllingPlayer);

                    // Start the game
                    OurGame.PlayingState.StartGame();
                }
            }

            //keeps the gear in his position
            if (carIsBroken)
            {
                // Keeps gear and head pinned once broken, even if the movement code above set them
                // elsewhere this frame.
                gearPos.X = 375;
                headPos.X = 650;
            }

            // opens the help screen
            if (Input.WasPressed(null, Buttons.X, Keys.X, out controllingPlayer))
            {
                helpState = true;
            }

            // press escape to open the exit confirm Box
            if (Input.WasPressed(null, Buttons.Back, Keys.Escape, out controllingPlayer))
            {
                // Guards against opening a second message box while one is already up.
                if (!Guide.IsVisible)
                {                    
                    Guide.BeginShowMessageBox(
                        controllingPlayer,
                        "Exit",
                        "Are you sure you wish to exit the game?",
                        yesnoButtons,
                        0,
                        MessageBoxIcon.Alert,
                        asyncResult =>
                        {
                            // Result is null when the box is dismissed without a choice, which
                            // never equals 0, so the game keeps running.
                            int? result = Guide.EndShowMessageBox(asyncResult);

                            // Button 0 is "Exit to Dashboard." in yesnoButtons, so reordering that
                            // array changes what exits.
                            if (result == 0)
                                // Exit to XBox dashboard with no chance to return
                                OurGame.Exit();
                        },
                        null);
                }
            }


            // Move to the base update method
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the main menu background
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = this.GraphicsDevice;
            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.Default;


            // Start drawing
            OurGame.SpriteBatch.Begin();

            // Draw the background
            OurGame.SpriteBatch.Draw(cloudTexture,Vector2.Zero,Color.White);

            // Draw the mountains
            OurGame.SpriteBatch.Draw(mountainTexture, new Vector2(0, 264), Color.White);

            // Draw the hills
            OurGame.SpriteBatch.Draw(hillTexture, new Vector2(0, 462), Color.White);


            if (carIsBroken)
            {
                // shows a labnel to hit start after overlaying it in the proper manner
                if (gameFlash && OurGame.displayCounter <= 0)
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Press Start", new Vector2(550, 400), Color.Red, Color.Black);
                }
            }

            // trial mode explaination screen
            if (Guide.IsTrialMode)
            {
                OurGame.SpriteBatch.DrawString(OurGame.controllerFont,"(",new Vector2(300f, 80f),Color.White,0f,Vector2.Zero,0.45f,SpriteEffects.None,1f);
                if (gameFlashFast)
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Purchase", new Vector2(250, 155), Color.White, Color.Black);
                }
                else
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Purchase", new Vector2(250, 155), Color.Yellow, Color.Black);
                }

                OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "*", new Vector2(590f, 75f), Color.White, 0f, Vector2.Zero, 0.45f, SpriteEffects.None, 1f);

                if (!gameFlashFast)
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Other Dorrenex Games", new Vector2(500, 155), Color.Yellow, Color.Black);
                }
                else
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Other Dorrenex Games", new Vector2(500, 155), Color.White, Color.Black);
                }
            }
            else
            {
                OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "(", new Vector2(300f, 80f), Color.White, 0f, Vector2.Zero, 0.45f, SpriteEffects.None, 1f);
                if (!gameFlashFast)
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Other Dorrenex Games", new Vector2(170, 155), Color.Yellow, Color.Black);
                }
                else
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, "Other Dorrenex Games", new Vector2(170, 155), Color.White, Color.Black);
                } 
            }

            // draws the gear and head
            OurGame.SpriteBatch.Draw(gearTexture, gearPos, Color.White);
            OurGame.SpriteBatch.Draw(headTexture, headPos, Color.White);

            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "&", new Vector2(920f, 80f), Color.White, 0f, Vector2.Zero, 0.45f, SpriteEffects.None, 1f);
            if (!gameFlashFast)
            {
                OurGame.DrawShadowFont(OurGame.gameFont, "Help", new Vector2(900, 155), Color.Yellow, Color.Black);
            }
            else
            {
                OurGame.DrawShadowFont(OurGame.gameFont, "Help", new Vector2(900, 155), Color.White, Color.Black);
            }


            // Two different car images, depending on the mood
            if (!carIsBroken)
            {
                // The source rectangle picks a 576x192 cell at column frame + dir, so dir 0 uses
                // cells 0-1 and dir 2 uses cells 2-3; changing dir to values other than 0 or 2
                // would read the wrong sprites.
                OurGame.SpriteBatch.Draw(carTexture, carPos, new Rectangle(576 * (frame + dir), 0, 576, 192), Color.White);
            }
            else
            {
                // The broken car is always drawn at X 356 whatever carPos.X holds, cycling three
                // 568-wide cells as frame runs 0-2.
                OurGame.SpriteBatch.Draw(brokenCarTexture, new Vector2(356, carPos.Y), new Rectangle(568 * frame, 0, 568, 190), Color.White);
            }

            string text;
            if (OurGame.displayNotSignedin)
            {
                text = "You must be signed into LIVE to purchase the full version.";
                // Centres the text on X 640, half of a 1280-wide screen: for a 500-pixel string it
                // starts at 390.
                float length = (640 - (OurGame.gameFont.MeasureString(text).X / 2));

                // text flashing
                if (!gameFlash)
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, text, new Vector2(length, 450), Color.White, Color.Black);
                }
            }
            else if (OurGame.displayNotAllowed)
            {
                text = "Your profile is not allowed to purchase content.";
                float length = (640 - (OurGame.gameFont.MeasureString(text).X / 2));

                // text flashing
                if (!gameFlash)
                {
                    OurGame.DrawShadowFont(OurGame.gameFont, text, new Vector2(length, 450), Color.White, Color.Black);
                }
            }

            //draws the help screen
            if (helpState)
            {
                OurGame.SpriteBatch.Draw(helpImage, new Vector2(290, 40), Color.White);
            }

            //draws the also available screen
            if (alsoAvailableState)
            {
                OurGame.SpriteBatch.Draw(alsoAvailableTexture, new Vector2(240, 110), Color.White);
            }


            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion
    }
}
