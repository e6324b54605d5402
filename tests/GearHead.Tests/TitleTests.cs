using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GearHead.Tests.PlaceholderColors;

namespace GearHead.Tests
{
    /// <summary>
    /// The splash and the title screen.
    /// </summary>
    public class TitleTests
    {
        [Fact]
        public void SplashMovesToTheTitleAfterItsTime()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return 200;
                Assert.Same(d.Game.DevIntroState, d.Game.gameManager.State);
                yield return d.Until(() => d.Game.gameManager.State == d.Game.TitleIntroState.Value, 150, "the title");
            }
        }

        [Fact]
        public void CarDrivesAcrossTheTitleAndSpaceBreaksIt()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToTitle();
                Assert.True(d.Game.sound.IsPlaying(d.Game.introSong));
                // The car comes in from the left edge at 10 pixels an update. From x 0 on it still
                // covers x 560 for 56 updates, more than the game's loop runs before it draws.
                yield return d.Until(() => d.Get<Vector2>("carPos", d.Game.TitleIntroState).X >= 0, 150, "the car");
                yield return d.Capture();
                Assert.Equal(Car, d.Pixel(560, 530));

                yield return d.Press(Keys.Space);
                yield return d.Capture();
                Assert.Equal(BrokenCar, d.Pixel(600, 530));
                Assert.Same(d.Game.TitleIntroState, d.Game.gameManager.State);
            }
        }

        [Fact]
        public void HelpAndOtherGamesOpenAndBCloses()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToTitle();
                yield return d.Press(Keys.X);
                yield return d.Capture();
                Assert.Equal(Help, d.Pixel(300, 50));
                // While help is open, only B is read.
                yield return d.Press(Keys.I);
                yield return d.Press(Keys.B);
                yield return d.Capture();
                Assert.Equal(Sky, d.Pixel(300, 50));
                Assert.Equal(Sky, d.Pixel(250, 230));

                yield return d.Press(Keys.I);
                yield return d.Capture();
                Assert.Equal(OtherGames, d.Pixel(250, 230));
                yield return d.Press(Keys.B);
                yield return d.Capture();
                Assert.Equal(Sky, d.Pixel(250, 230));
            }
        }

        [Fact]
        public void BuyingInTheTrialSaysSignInWithTheErrorSound()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToTitle();
                Assert.False(d.Game.displayNotSignedin);
                yield return d.Press(Keys.Y);
                Assert.True(d.Game.displayNotSignedin);
                Assert.True(d.Game.sound.IsPlaying("ErrorSound"));
                // The message goes after its 180 updates.
                yield return 200;
                Assert.False(d.Game.displayNotSignedin);
            }
        }

        [Fact]
        public void EscapeAsksAndTheSecondButtonStaysOnTheTitle()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToTitle();
                // Escape in the dialog picks its last button, "Return to Game".
                Process answer = GameDriver.AnswerDialog("Exit", "Escape");
                yield return d.Press(Keys.Escape);
                answer.WaitForExit();
                Assert.Equal(0, answer.ExitCode);
                yield return 10;
                Assert.Same(d.Game.TitleIntroState, d.Game.gameManager.State);
            }
        }

        [Fact]
        public void EscapeAsksAndTheFirstButtonEndsTheGame()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToTitle();
                // The dialog holds the game until answered: Return picks "Exit to Dashboard.".
                GameDriver.AnswerDialog("Exit", "Return");
                d.EndExpected = true;
                yield return d.Press(Keys.Escape);
                // Exit to Dashboard ends the game's loop before this script goes on.
                yield return 600;
                throw new Exception("The game still runs after Exit to Dashboard.");
            }
        }
    }
}
