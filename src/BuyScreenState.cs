#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XELibrary4;
#endregion

namespace GearHead
{
    /// <summary>
    /// This is the game state for the screen offering to buy the full version
    /// </summary>
    /// 
    public sealed class BuyScreenState : BaseGameState, IBuyScreenState
    {
        #region Fields

        SpriteFont fontArial;
        Texture2D buyTexture;
        bool displayNotSignedin = false;
        bool displayNotAllowed = false;
        int displayCounter = 0;

        #endregion

        #region Constructor

        public BuyScreenState(Game game) : base(game)
        {
            // Registered as a service so other code can reach this screen through IBuyScreenState.
            game.Services.AddService(typeof(IBuyScreenState), this);
        }

        #endregion

        #region Content Loading

        protected override void LoadContent()
        {
            //set up buy game screen
            buyTexture = Content.Load<Texture2D>(@"Textures\NewBuyScreen");

            base.LoadContent();
        }

        #endregion

        #region Updating

        public override void Update(GameTime gameTime)
        {
            // Leave this screen if the game is no longer in trial mode
            if (!Guide.IsTrialMode)
            {
                OurGame.gameManager.PopState();
            }

            OurGame.killAllVibration();

            // Make selection based on A or B button
            PlayerIndex player;

            // The counter is decremented every frame; once it drops below zero the error messages
            // are hidden again. 60 * 3 keeps them up for about three seconds at 60 updates a
            // second.
            if (displayCounter-- < 0)
            {
                displayNotSignedin = false;
                displayNotAllowed = false;
            }

            int selectedPlayer = -1;

            // If player clicked buy
            if (!Guide.IsVisible && Input.WasPressed(PlayerIndexInControl, Buttons.A, Microsoft.Xna.Framework.Input.Keys.A, out player))
            {
                try
                {
                    // Check if signed in
                    selectedPlayer = OurGame.gamerIndex[(int)OurGame.controllingPlayer];
                    if (selectedPlayer != -1 && Gamer.SignedInGamers[selectedPlayer].IsSignedInToLive && Gamer.SignedInGamers[selectedPlayer].Privileges.AllowPurchaseContent)
                    {
                        // Create offer that asks user to buy full version for normal retail price
                        Guide.ShowMarketplace(player);
                    }
                    else
                    {
                        OurGame.sound.Play("ErrorSound");
                        // Signed in to LIVE but lacking purchase rights shows the not-allowed
                        // message; every other failure shows the not-signed-in message.
                        if (selectedPlayer != -1 && Gamer.SignedInGamers[selectedPlayer].IsSignedInToLive && !Gamer.SignedInGamers[selectedPlayer].Privileges.AllowPurchaseContent)
                        {
                            displayNotAllowed = true;
                            displayCounter = (60 * 3); // 60 steps per second * 3 seconds
                    
                        }
                        else
                        {
                            displayNotSignedin = true;
                            displayCounter = (60 * 3); // 60 steps per second * 3 seconds
                    
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exception is called when something goes wrong not because the player is not signed in
                    OurGame.sound.Play("ErrorSound");
                    displayNotSignedin = true;
                    displayCounter = (60 * 3); // 60 steps per second * 3 seconds
                    
                }
                
            }

            // If player clicked exit
            if (!Guide.IsVisible && Input.WasPressed(PlayerIndexInControl, Microsoft.Xna.Framework.Input.Buttons.B, Keys.B, out player))
            {
                //go back to the title screen
                OurGame.sound.StopAll();
                // Pops this screen before changing to the title screen so it does not remain on
                // the state stack.
                GameManager.PopState();
                GameManager.ChangeState(OurGame.TitleIntroState.Value, player);
            }

            base.Update(gameTime);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Vector2 location;

            Viewport v = GraphicsDevice.Viewport;

            //set up buy screen
            location = new Vector2((v.Width - buyTexture.Width) / 2, (v.Height - buyTexture.Height) / 2);

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(buyTexture, location, Color.White);

            if (displayNotSignedin)
            {
                // Centres the text on x = 640, half of a 1280-pixel-wide screen, whatever the
                // actual viewport width.
                float midDrawX = 640.0f - (OurGame.gameFont.MeasureString("You must be signed into LIVE to purchase the full version.").X / 2);
                OurGame.SpriteBatch.DrawString(OurGame.gameFont, "You must be signed into LIVE to purchase the full version.", new Vector2(midDrawX, 525f), Color.Yellow);
            }
            else if (displayNotAllowed)
            {
                float midDrawX = 640.0f - (OurGame.gameFont.MeasureString("Your profile is not allowed to purchase content.").X / 2);
                OurGame.SpriteBatch.DrawString(OurGame.gameFont, "Your profile is not allowed to purchase content.", new Vector2(midDrawX, 525f), Color.Yellow);
            }

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }


        #endregion

    }
}
