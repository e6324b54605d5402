/*
 * Fades the screen to a solid colour over about four seconds, optionally lowering the music, then
 * plays a win or lose cue and switches to the game-over state. StateChanged clears the fade
 * progress and start time whenever this state becomes current, and the first Update after that
 * records the start time. Draw tints a white full-screen texture with Color, using the growing
 * fadeAmount as alpha. It then overlays the win or lose image chosen from
 * GameOverState.EndGameStatus. Color, MusicFade and Volume are set from outside before entry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace GearHead
{
    public sealed class FadingState : BaseGameState, IFadingState
    {

        #region Fields

        Texture2D fadeTexture, gameOverTexture, congratsTexture;
        float fadeAmount;
        /// <summary>
        /// Zero means the fade has not started yet; StateChanged resets it, so each entry restarts
        /// the four-second timer.
        /// </summary>
        double fadeStartTime;

        int tempVolume;

        Color color;
        int fadeCode;

        bool newLevel;

        bool musicFade;
        float volume;
        #endregion

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
        public int FadeCode
        {
            get { return fadeCode; }
            set { fadeCode = value; }
        }
        public bool MusicFade
        {
            get { return musicFade; }
            set { musicFade = value; }
        }
        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        #region Constructor
        public FadingState(Game game)
            : base(game)
        {
            // Add ourselves to the service container

            game.Services.AddService(typeof(IFadingState), this);
        }
        #endregion

        #region Updating
        public override void Update(GameTime gameTime)
        {
            if (fadeStartTime == 0)
                fadeStartTime = gameTime.TotalGameTime.TotalMilliseconds;



            GamePad.SetVibration(OurGame.controllingPlayer, 0, 0);

            if (musicFade)
            {


                // A fixed step per update: at 60 updates per second, about 240 updates run before
                // the switch, lowering the volume by about 0.48.
                volume -= .002f;


                if (volume < 0)
                    volume = 0;


                OurGame.sound.SetVolume("Music", volume);

            }

            // Grows by 0.25 per second of game time, so it reaches about 1.0, fully opaque, at the
            // four-second mark.
            fadeAmount += .25f *
              (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (gameTime.TotalGameTime.TotalMilliseconds > fadeStartTime + 4000)
            {
                // Stops every sound first so the win or lose cue plays alone.
                OurGame.sound.StopAll();

                if (OurGame.GameOverState.EndGameStatus == (int)GameStatuses.Win)
                    OurGame.sound.Play("endGameWin");
                else
                    OurGame.sound.Play("endGameLose");

                GameManager.ChangeState(OurGame.GameOverState.Value, PlayerIndexInControl);

            }


        }
        #endregion

        #region Drawing
        public override void Draw(GameTime gameTime)
        {

            Vector4 colVec4 = color.ToVector4();

            // Only the alpha channel is replaced by fadeAmount, keeping the red, green and blue of
            // Color.
            colVec4.W = fadeAmount;


            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(fadeTexture, Vector2.Zero, new Color(colVec4));

            // Both images sit at fixed screen positions; a status other than Win or Lose draws
            // only the fade.
            if (OurGame.GameOverState.EndGameStatus == (int)GameStatuses.Win)
                OurGame.SpriteBatch.Draw(congratsTexture, new Vector2(309, 305), Color.White);
            else if (OurGame.GameOverState.EndGameStatus == (int)GameStatuses.Lose)
                OurGame.SpriteBatch.Draw(gameOverTexture, new Vector2(419, 320), Color.White);


            OurGame.SpriteBatch.End();


            base.Draw(gameTime);
        }
        #endregion

        #region State Event and Content Handlers

        /// <summary>
        /// Runs on any GameManager state change, but only resets when this state is the one now
        /// current.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            //When the state of the GameManager changes this code will be executed.
            if (GameManager.State == Value)
            {
                fadeAmount = 0;
                fadeStartTime = 0;



            }

        }


        protected override void LoadContent()
        {

            //This creates our full screen fading texture.
            fadeTexture = CreateFadeTexture(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);


            congratsTexture = Content.Load<Texture2D>("Textures\\Congratulations");
            gameOverTexture = Content.Load<Texture2D>("Textures\\GameOver");






            //State contect provides a helper function for loading game assets/
            //All XNA content loading MUST be done in a LoadContent override.

            base.LoadContent();
        }

        /// <summary>
        /// White pixels let the tint colour passed to Draw through unchanged, so one texture serves
        /// any fade colour. The size is the viewport's at load time; for example, a 1280 by 720
        /// viewport fills 921,600 pixels.
        /// </summary>
        private Texture2D CreateFadeTexture(int width, int height)
        {

            Texture2D tex = new Texture2D(GraphicsDevice, width, height);

            int numPixels = width * height;

            Color[] pixels = new Color[numPixels];

            for (int j = 0; j < numPixels; j++)
            {
                pixels[j] = Color.White;
            }

            tex.SetData<Color>(pixels);

            return tex;




        }

        #endregion






    }
}
