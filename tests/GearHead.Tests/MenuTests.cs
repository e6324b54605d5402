/*
 * Drives the game through its menus with scripted key presses; each test yields its steps from a
 * static local iterator passed to GameDriver.Play, and each script starts with SkipToPlay. Choose
 * steers the pause menu by reading PausedState's private selected index between presses, so
 * scripts name an entry by position rather than counting key presses. Results are checked through
 * gameManager.State, private fields read by name, which sounds are playing, and single screen
 * pixels compared with the flat placeholder colours.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GearHead.Tests.PlaceholderColors;

namespace GearHead.Tests
{
    /// <summary>
    /// The pause menu, game over, the trial's buy screen and the win.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Moves the highlight to the given zero-based entry, then presses Enter on it. The index
        /// is read again after every press, so going from entry 0 to entry 3 sends Down until
        /// selected reaches 3 and then Enter. An entry that is already highlighted gets only the
        /// Enter.
        /// </summary>
        static IEnumerable<object> Choose(GameDriver d, int entry)
        {
            while (d.Get<int>("selected", d.Game.PausedState) < entry)
                yield return d.Press(Keys.Down);
            while (d.Get<int>("selected", d.Game.PausedState) > entry)
                yield return d.Press(Keys.Up);
            yield return d.Press(Keys.Enter);
        }

        [Fact]
        public void PauseMenuSetsVolumesShowsHelpAndBuysInTheTrial()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.Press(Keys.Enter);
                Assert.Same(d.Game.PausedState, d.Game.gameManager.State);
                Assert.False(d.Game.PlayingState.Value.Enabled);
                // Read once, before any change. A Dictionary is a reference type, so the later
                // asserts see the values the menu writes into it.
                Dictionary<string, float> volumes = d.Get<Dictionary<string, float>>("volumes", d.Game.sound);

                // Choosing entry 1 sets music level 6, which the sound's table holds as 6 / 10 =
                // 0.6. Entry 2 likewise gives sound effects level 8, stored as 0.8 under the
                // Default key.
                yield return Choose(d, 1);
                Assert.Equal(6, d.Game.musicVolume);
                Assert.Equal(0.6f, volumes["Music"], 3);
                yield return Choose(d, 2);
                Assert.Equal(8, d.Game.sfxVolume);
                Assert.Equal(0.8f, volumes["Default"], 3);

                // Help covers the screen, checked at pixel (300, 50). B takes it away while the
                // game stays paused.
                yield return Choose(d, 3);
                yield return d.Capture();
                Assert.Equal(Help, d.Pixel(300, 50));
                yield return d.Press(Keys.B);
                yield return d.Capture();
                Assert.NotEqual(Help, d.Pixel(300, 50));
                Assert.Same(d.Game.PausedState, d.Game.gameManager.State);

                // In the trial, entry 4 is the purchase one; choosing it sets displayNotSignedin
                // and plays ErrorSound.
                yield return Choose(d, 4);
                Assert.True(d.Game.displayNotSignedin);
                Assert.True(d.Game.sound.IsPlaying("ErrorSound"));

                // B closes the menu, and Resume does too.
                yield return d.Press(Keys.B);
                Assert.Same(d.Game.PlayingState, d.Game.gameManager.State);
                yield return d.Press(Keys.Enter);
                Assert.Same(d.Game.PausedState, d.Game.gameManager.State);
                yield return Choose(d, 0);
                Assert.Same(d.Game.PlayingState, d.Game.gameManager.State);
            }
        }

        [Fact]
        public void PauseMenuExitAsksAndReturnsToTheTitle()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.Press(Keys.Enter);
                // The answering process is started before entry 5 is chosen, so it is already
                // running when the confirmation opens. Its exit code of 0 is the check that it
                // answered.
                Process answer = GameDriver.AnswerDialog("Leave the game?", "Return");
                yield return Choose(d, 5);
                answer.WaitForExit();
                Assert.Equal(0, answer.ExitCode);
                yield return 2;
                Assert.Same(d.Game.TitleIntroState, d.Game.gameManager.State);
            }
        }

        [Fact]
        public void LosingTheLastLifeEndsInGameOverAndANewGameStartsFresh()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                // Three deaths in a row. Holding Right runs the player into the pit, and each pass
                // waits for Lives to fall below the loop value: from 2 to 1, from 1 to 0, then
                // from 0 to -1.
                for (int lives = 2; lives >= 0; lives--)
                {
                    yield return d.UntilCountdownEnds();
                    d.KeyDown(Keys.Right);
                    yield return d.Until(() => d.Get<int>("Lives", d.Player) < lives, 600, "falling into the pit");
                    d.KeyUp(Keys.Right);
                }

                // The fade comes first and then game over. EndGameStatus 2 marks this loss; the
                // win in the last test sets 1.
                yield return d.Until(() => d.Game.gameManager.State == d.Game.FadingState.Value, 200, "the fade");
                yield return d.Until(() => d.Game.gameManager.State == d.Game.GameOverState.Value, 400, "game over");
                Assert.Equal(2, d.Game.GameOverState.EndGameStatus);
                Assert.True(d.Game.sound.IsPlaying("endGameLose"));
                yield return d.Capture();
                Assert.Equal(BrokenCar, d.Pixel(600, 530));

                // Y shows the credits over the game-over screen, and B closes them without leaving
                // it. A then goes to the title.
                yield return d.Press(Keys.Y);
                yield return d.Capture();
                Assert.Equal(Credits, d.Pixel(260, 80));
                yield return d.Press(Keys.B);
                Assert.Same(d.Game.GameOverState, d.Game.gameManager.State);
                yield return d.Capture();
                Assert.NotEqual(Credits, d.Pixel(260, 80));

                yield return d.Press(Keys.A);
                Assert.Same(d.Game.TitleIntroState, d.Game.gameManager.State);
                yield return d.Press(Keys.Space);
                Assert.Same(d.Game.PlayingState, d.Game.gameManager.State);
                // The new game starts from fresh values, not the ones the three deaths left, and
                // the player can walk again.
                Assert.Equal(2, d.Get<int>("Lives", d.Player));
                Assert.Equal(0, d.Get<int>("currentLevel"));
                Assert.Equal(0, d.Get<int>("score"));
                yield return d.UntilCountdownEnds();
                yield return d.WalkTo(300);
            }
        }

        [Fact]
        public void TheTrialStopsAtTheBuyScreenAtTheSecondLevelsGoal()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                // PlayLevel finishes the first level, and in the trial that goal does not open the
                // buy screen; the second level's goal does.
                yield return d.PlayLevel();
                Assert.NotSame(d.Game.BuyScreenState.Value, d.Game.gameManager.State);
                yield return d.UntilCountdownEnds();
                yield return d.CollectParts();
                yield return d.HopUntil(() => d.Game.gameManager.State == d.Game.BuyScreenState.Value, "the buy screen");
                // The goal has moved the level on, with the player still at it.
                Assert.Equal(2, d.Get<int>("currentLevel"));
                Assert.True(d.PlayerX > 9000);
                // The game stays drawn under the buy screen, frozen.
                Assert.True(d.Game.PlayingState.Value.Visible);
                Assert.False(d.Game.PlayingState.Value.Enabled);

                // On the buy screen, A gives the same not-signed-in flag and error sound as the
                // pause menu. B leaves to the title.
                yield return d.Press(Keys.A);
                Assert.True(d.Get<bool>("displayNotSignedin", d.Game.BuyScreenState));
                Assert.True(d.Game.sound.IsPlaying("ErrorSound"));
                yield return d.Press(Keys.B);
                Assert.Same(d.Game.TitleIntroState, d.Game.gameManager.State);
            }
        }

        [Fact]
        public void BoughtGameHasNoPurchaseEntryAndEndsOnTheWinScreen()
        {
            GameDriver.Play(Script, licensed: true);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.Press(Keys.Enter);
                // With a license the pause menu has five entries, the purchase entry dropped, so
                // Exit is entry 4 here rather than 5.
                Assert.Equal(new[] { "Resume", "Music Lvl", "Sound LVL", "Help", "Exit" },
                    d.Get<string[]>("menuSelections", d.Game.PausedState));
                yield return d.Press(Keys.B);

                // Twelve levels would take too long: the game is ended as PlayingState ends it
                // after the last one.
                d.Game.GameOverState.EndGameStatus = 1;
                // Fading gets the music level as a fraction from 0 to 1, so level 6 becomes 0.6.
                // Pushing it starts the fade that leads on to GameOverState.
                d.Game.FadingState.Volume = d.Game.musicVolume / 10.0f;
                d.Game.FadingState.MusicFade = true;
                d.Game.gameManager.PushState(d.Game.FadingState.Value, d.Game.controllingPlayer);
                yield return d.Until(() => d.Game.gameManager.State == d.Game.GameOverState.Value, 400, "the win screen");
                Assert.True(d.Game.sound.IsPlaying("endGameWin"));
                yield return d.Capture();
                Assert.Equal(Congratulations, d.Pixel(320, 320));
                yield return d.Press(Keys.A);
                Assert.Same(d.Game.TitleIntroState, d.Game.gameManager.State);
            }
        }
    }
}
