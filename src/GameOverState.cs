/*
 * Shows the end-of-game screen for a win or a loss and waits for input to leave it. Other code
 * sets EndGameStatus through the IGameOverState service registered in the constructor. Update and
 * Draw both branch on that status: a win gets scrolling hill and mountain strips and an animated
 * car, and a loss gets static scenery and a broken car. Update also flips the prompt colours and
 * advances the car frame. Y opens a credits overlay that B closes, and A or B outside the overlay
 * switches to the title intro state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using XELibrary4;

namespace GearHead
{
    public sealed class GameOverState : BaseGameState, IGameOverState
    {
        /// <summary>
        /// Stays Play until it is set from outside. With Play, neither the Win nor the Lose branch
        /// runs, so Draw shows only the clouds and the prompts.
        /// </summary>
        int endGameStatus = (int)GameStatuses.Play;

        Texture2D loseTexture;
        Texture2D winTexture;
        Texture2D fixedCarTexture;
        Texture2D brokenCarTexture;
        Texture2D cloudTexture;
        Texture2D hillTexture;
        Texture2D mountainTexture;
        Texture2D creditsTexture;

        Vector2[] hillPos;
        Vector2[] mountainPos;
        Vector2 carPos;

        /// <summary>
        /// Car animation column, kept in 0-2 on a loss and 0-1 otherwise; Draw multiplies it by the
        /// sheet's frame width.
        /// </summary>
        int frame;

        /// <summary>
        /// Chooses white or yellow for the prompt labels.
        /// </summary>
        bool gameFlashFast;

        /// <summary>
        /// While true, Update only listens for B and scrolls the win scenery, and Draw puts the
        /// credits image over everything.
        /// </summary>
        bool showCredits;

        public GameOverState(Game game)
            : base(game)
        {
            // Registers this instance so other states can reach it as IGameOverState. The service
            // container rejects a second registration of the same type, so only one instance can
            // be made per Game.
            game.Services.AddService(typeof(IGameOverState), this);
        }

        // Implement our interface properties
        public int EndGameStatus
        {
            get { return endGameStatus; }
            set { endGameStatus = value; }
        }

        //********************************
        //set up MOUNTAIN background positions
        //******************************
        public override void Initialize()
        {
            // The two hill strips start one screen width (1280) apart, so that as they scroll
            // right the left one fills the space the right one leaves.
            hillPos = new Vector2[2];
            hillPos[0] = new Vector2(0, 462);
            hillPos[1] = new Vector2(-1280, 462);   //width of screen width

            mountainPos = new Vector2[2];
            mountainPos[0] = new Vector2(300, 264);
            // The second mountain strip sits one screen width to the left of the first, so the
            // two tile while moving right.
            mountainPos[1] = new Vector2(300 - 1280, 264);

            base.Initialize();
        }

        //************************
        // Load graphics content for the game.  Will only be called
        // duing LoadContent if the game becomes the "Visible" game
        // state in GameStateManagementGame
        //************************
        protected override void LoadContent()
        {
            //Load Textures

            loseTexture = Content.Load<Texture2D>("Textures\\HireTowTruck");
            winTexture = Content.Load<Texture2D>("Textures\\Congratulations");
            fixedCarTexture = Content.Load<Texture2D>("Textures\\BigHotRod");
            brokenCarTexture = Content.Load<Texture2D>("Textures\\BigBrokenCar");
            cloudTexture = Content.Load<Texture2D>("DesertClouds");
            hillTexture = Content.Load<Texture2D>("Textures\\Hills");
            mountainTexture = Content.Load<Texture2D>("Textures\\Mountains");
            creditsTexture = Content.Load<Texture2D>("Textures\\GearHeadCredits");

            carPos = new Vector2(396, 440);

            base.LoadContent();
        }

        //****************************
        //Update input
        //********************************
        public override void Update(GameTime gameTime)
        {

            // Maps the volume setting to a fraction: the default musicVolume of 5 gives (5 + 2) /
            // 10 = 0.7. The float cast keeps this from being integer division, which would give 0.
            OurGame.sound.SetVolume("Music", (OurGame.musicVolume + 2) / (float)10);
            PlayerIndex player;

            if (showCredits)
            {
                // Closes the overlay only; the early return below means the same B press does not
                // also reach the title-screen check.
                if (OurGame.input.WasPressed(OurGame.controllingPlayer, Buttons.B, Keys.B, out player))
                {
                    showCredits = false;
                }

                // Keeps the win scenery scrolling behind the credits overlay, with the same steps
                // as the main branch below.
                if (endGameStatus == (int)GameStatuses.Win)
                {
                    ///
                    //Move background; first hills to emphisize motion
                    //Then mountains
                    //Loop back once off twise the width of the screen
                    ///
                    for (int i = 0; i < hillPos.Length; i++)
                    {
                        hillPos[i].X += 15;
                        if (hillPos[i].X >= 1280 - 15)
                        {
                            hillPos[i].X = -1280;
                        }

                        mountainPos[i].X += 1;
                        if (mountainPos[i].X >= 1280)
                        {
                            mountainPos[i].X = -1280;
                        }
                    }
                }
                base.Update(gameTime);
                // Skips the state change, the colour flip and the frame advance while the credits
                // are shown.
                return;
            }

            if (OurGame.input.WasPressed(OurGame.controllingPlayer, Buttons.Y, Keys.Y, out player))
            {
                showCredits = true;
            }

            //Some logic loops between title menu and replay/hire screen
            if (OurGame.input.WasPressed(OurGame.controllingPlayer, Buttons.B, Keys.B, out player) ||
                OurGame.input.WasPressed(OurGame.controllingPlayer, Buttons.A, Keys.A, out player))
            {
                // A or B leaves for the title intro state, passing on the controlling player.
                GameManager.ChangeState(OurGame.TitleIntroState.Value, OurGame.controllingPlayer);
            }
            //*******************************************
            //Make things flash on hud menu
            //*****************************************
            if (gameTime.TotalGameTime.Milliseconds % 10 == 0)
            {
                gameFlashFast = !gameFlashFast;
            }

            // The hill loop index also indexes mountainPos, so mountainPos must be at least as
            // long as hillPos; both hold two entries from Initialize.
            if (endGameStatus == (int)GameStatuses.Win)
            {
                ///
                //Move background; first hills to emphisize motion
                //Then mountains
                //Loop back once off twise the width of the screen
                ///
                for (int i = 0; i < hillPos.Length; i++)
                {
                    // Hills step 15 px per update. From 0 they go 15, 30, ... 1260, 1275, and at
                    // 1275 (at least 1265) they jump back to -1280.
                    hillPos[i].X += 15;
                    if (hillPos[i].X >= 1280 - 15)
                    {
                        hillPos[i].X = -1280;
                    }

                    // Mountains creep 1 px per update. One strip reaches 1280 just as the other,
                    // which started 1280 behind, reaches 0, so the reset strip lands directly to
                    // its left.
                    mountainPos[i].X += 1;
                    if (mountainPos[i].X >= 1280)
                    {
                        mountainPos[i].X = -1280;
                    }
                }
            }

            //Advance the frame for animation
            if (gameTime.TotalGameTime.Milliseconds % 5 == 0)
            {
                frame++;
                if (endGameStatus == (int)GameStatuses.Lose)
                {
                    frame %= 3;
                }
                else
                {
                    frame %= 2;
                }
            }

            base.Update(gameTime);
        }

        //*********************
        //DRAAAAAW
        //and draw
        //*************************
        public override void Draw(GameTime gameTime)
        {
            // Default Begin draws in call order, so the clouds come first and the credits, drawn
            // last, lie on top.
            OurGame.SpriteBatch.Begin();
            OurGame.SpriteBatch.Draw(cloudTexture, Vector2.Zero, Color.White);
            switch (endGameStatus)
            {
                case (int)GameStatuses.Win:
                    for (int i = 0; i < 2; i++)
                    {
                        OurGame.SpriteBatch.Draw(mountainTexture, mountainPos[i], Color.White);
                    }
                    for (int i = 0; i < 2; i++)
                    {
                        OurGame.SpriteBatch.Draw(hillTexture, hillPos[i], Color.White);
                    }
                    OurGame.SpriteBatch.Draw(winTexture, new Vector2(309, 305), Color.White);
                    // The source rectangle picks column frame of a strip of 576 × 192 frames;
                    // frame 1 reads from x 576 to 1152.
                    OurGame.SpriteBatch.Draw(fixedCarTexture, new Vector2(356, carPos.Y), new Rectangle(576 * frame, 0, 576, 192), Color.White);
                    break;
                case (int)GameStatuses.Lose:
                    OurGame.SpriteBatch.Draw(mountainTexture, new Vector2(0, 264), Color.White);
                    OurGame.SpriteBatch.Draw(hillTexture, new Vector2(0, 462), Color.White);
                    OurGame.SpriteBatch.Draw(loseTexture, new Vector2(364, 267), Color.White);
                    // The broken-car sheet uses 568 × 190 frames, and frame here runs 0-2, so
                    // frame 2 reads from x 1136.
                    OurGame.SpriteBatch.Draw(brokenCarTexture, new Vector2(356, carPos.Y), new Rectangle(568 * frame, 0, 568, 190), Color.White);
                    break;
            }
            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, ")", new Vector2(520, 185), Color.White, 0, new Vector2(0, 0), .45f, SpriteEffects.None, 1f);

            if (gameFlashFast)
            {
                OurGame.DrawShadowFont(OurGame.gameFont, "Title Screen", new Vector2(565, 210), Color.White, Color.Black);
            }
            else
            {
                OurGame.DrawShadowFont(OurGame.gameFont, "Title Screen", new Vector2(565, 210), Color.Yellow, Color.Black);
            }

            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "(", new Vector2(520, 130), Color.White, 0, new Vector2(0, 0), .45f, SpriteEffects.None, 1f);

            // Half the label's measured width. Subtracting it from 640, the centre of the
            // 1280-wide screen, centres the text, and the extra 15 shifts it left: a 100 px label
            // gives w = 50 and x = 575.
            int w = (int)OurGame.gameFont.MeasureString("Credits").X / 2;
            if (gameFlashFast)
            {
                OurGame.DrawShadowFont(OurGame.gameFont, "Credits", new Vector2(640 - w - 15, 155), Color.White, Color.Black);
            }
            else
            {
                OurGame.DrawShadowFont(OurGame.gameFont, "Credits", new Vector2(640 - w - 15, 155), Color.Yellow, Color.Black);
            }

            if (showCredits)
            {
                // Drawn last inside the batch so the overlay covers the car and the prompts.
                OurGame.SpriteBatch.Draw(creditsTexture, new Vector2(240, 60), Color.White);
            }

            OurGame.SpriteBatch.End();
            //	Unless otherwise stated other, be sure to call the base!
            base.Draw(gameTime);
        }
    }
}
