/*
 * Shows a full-screen splash with a timed sequence of caption and sounds, then moves on to the
 * title intro state. Update counts screenTimer down once per call and leaves when the timer drops
 * below zero or A is pressed. Draw reads the same counter to decide when the caption appears, when
 * the rev sound plays and when the intro music starts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace GearHead
{
    public sealed class DevIntroState : BaseGameState, IDevIntroState
    {


        #region Fields

        SpriteFont devFont;
        /// <summary>
        /// Counts down from 300, one step per Update; the state changes when it reaches -1, after
        /// 301 updates.
        /// </summary>
        int screenTimer = 300;
        int colorValue = 255;
        string text = "Presents";
        Texture2D devIntroTexture;
        Vector2 textPos;
        int revTimes;
        #endregion

        #region Constructor
        public DevIntroState(Game game)
            : base(game)
        {

            // Add ourselves to the service container
            game.Services.AddService(typeof(IDevIntroState), this);
        }
        #endregion

        #region State Event and Content Handlers

        protected override void LoadContent()
        {



            devIntroTexture = Content.Load<Texture2D>("Textures\\DevSplash");
            //State contect provides a helper function for loading game assets/
            //All XNA content loading MUST be done in a LoadContent override.

            base.LoadContent();
        }

        #endregion

        #region State Management
        public override void Update(GameTime gameTime)
        {
            screenTimer--;

            PlayerIndex playerIndex;
            //Check for and handle input.

            if (Input.WasPressed(null, Buttons.A, Keys.A, out playerIndex) || screenTimer < 0)
            {
                GameManager.ChangeState(OurGame.TitleIntroState.Value, null);
            }



            base.Update(gameTime);
        }

        #endregion

        #region Drawing
        public override void Draw(GameTime gameTime)
        {

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(devIntroTexture, new Rectangle(0, 0, GraphicsDevice.Viewport.Width,
                GraphicsDevice.Viewport.Height), Color.White);

            // Centred horizontally by subtracting half the measured caption width from the
            // viewport midpoint, 450 pixels down.
            textPos = new Vector2(OurGame.GraphicsDevice.Viewport.Width / 2, 450);
            textPos.X -= OurGame.bigGameFont.MeasureString(text).X / 2;



            // Below 222 means 78 updates have passed since the timer started.
            if (screenTimer < 222)
            {
                // Plays the rev cue at most twice, each time only after the previous one has
                // stopped.
                if (revTimes < 2 && OurGame.sound.IsPlaying("dragsterRev") == false)

                {
                    OurGame.sound.Play("dragsterRev");
                    revTimes++;
                }



                OurGame.DrawShadowFont(OurGame.bigGameFont, text, textPos, Color.Black, Color.Red);

            }

            // From 96 down, the song is started again whenever it is not playing, until the state
            // changes.
            if (screenTimer < 96)
            {

                if (OurGame.sound.IsPlaying(OurGame.introSong) == false)
                    OurGame.sound.Play(OurGame.introSong);

            }
            OurGame.SpriteBatch.End();



            base.Draw(gameTime);
        }




        #endregion
    }
}
