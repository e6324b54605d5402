using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GearHead.Tests.PlaceholderColors;

namespace GearHead.Tests
{
    /// <summary>
    /// Playing a level of the placeholder layout: part blocks in columns 6 to 22; a gear, five
    /// gears and a gear in columns 24 to 26 and ten seconds in column 27, with a coin block over
    /// column 25; a pit at columns 30 and 31.
    /// </summary>
    public class PlayTests
    {
        [Fact]
        public void CountdownThenRunJumpAndCollect()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                Assert.True(d.Game.sound.IsPlaying(d.Game.desertSong));
                Assert.True(d.Get<int>("readyCounter") > 200);
                yield return d.UntilCountdownEnds();
                Assert.Equal(180f, d.Get<float>("gameTimer"), 1);

                // The HUD draws a head for each life.
                yield return d.Capture();
                Assert.Equal(Head, d.Pixel(270, 140));
                Assert.Equal(Head, d.Pixel(310, 140));

                // The player's quad is drawn from the same buffers all along, filled again each
                // update.
                object buffer = d.Get<object>("VertexBuffer", d.Player);

                // A part block breaks and its part falls back onto the player.
                yield return d.WalkTo(6 * 48 - 40);
                yield return d.Jump();
                yield return d.Until(() => d.Get<int>("parts") == 1, 120, "a part");

                // Walking on under the coin block: a gear, five gears, and the gear of column 26
                // where the player's box has stopped over it; past the right edge the camera
                // scrolls.
                float timer = d.Get<float>("gameTimer");
                yield return d.WalkTo(24 * 48 + 10);
                int gears = d.Get<Rectangle>("BoundingRectangle", d.Player).Right > 26 * 48 ? 7 : 6;
                Assert.Equal(gears, d.Get<int>("gears"));
                Assert.True(d.Get<Vector2[]>("pos")[0].X < 0);

                // The coin block overhead gives a coin, which the next jump takes.
                yield return d.Jump();
                yield return d.Jump();
                yield return d.Until(() => d.Get<int>("gears") > gears || d.Get<float>("gameTimer") > timer + 5, 100, "the coin");
                Assert.True(d.Game.sound.IsPlaying("CoinSound") || d.Get<float>("gameTimer") > timer + 5);

                // Ten seconds more on the clock.
                timer = d.Get<float>("gameTimer");
                yield return d.WalkTo(27 * 48 + 5);
                Assert.True(d.Get<float>("gameTimer") > timer + 9);
                Assert.Same(buffer, d.Get<object>("VertexBuffer", d.Player));
            }
        }

        [Fact]
        public void PartsThenTheCarCompleteTheLevelAndTheNextLoads()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                // The enemies are tested on their own: here one met on the way could scatter the
                // gears that the level's end pays for, so they are taken out of this level.
                foreach (object enemy in d.Get<IEnumerable>("enemies"))
                    enemy.GetType().GetProperty("IsAlive").SetValue(enemy, false);
                yield return d.PlayLevel();
                Assert.Equal(1, d.Get<int>("currentLevel"));
                Assert.True(d.Game.sound.IsPlaying("FinishLevel"));

                // The scene is blurred while the gears turn into points, 50 each, one a frame
                // drawn; then the next level loads, with the countdown.
                int score = d.Get<int>("score"), gears = d.Get<int>("gears");
                Assert.True(gears > 0);
                yield return d.Until(() => d.Get<int>("blurCount") < 9, 200, "the blur");
                yield return d.Until(() => !d.Get<bool>("levelComplete"), 1000, "the next level");
                Assert.True(d.Get<int>("gears") < gears);
                Assert.Equal(score + 50 * (gears - d.Get<int>("gears")), d.Get<int>("score"));
                Assert.Equal(240, d.Get<int>("readyCounter"));
                Assert.Equal(0, d.Get<int>("parts"));
                Assert.True(d.PlayerX < 200);
            }
        }

        [Fact]
        public void TheCarWithoutEnoughPartsSaysHowManyAreMissing()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.WalkTo(23 * 48);
                yield return d.HopUntil(() => d.Get<bool>("needsMoreParts"), "the car");
                Assert.False(d.Get<bool>("levelComplete"));
                Assert.Equal(0, d.Get<int>("currentLevel"));
            }
        }

        [Fact]
        public void SecondStompKillsAnEnemyForAHundredPoints()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.WalkTo(23 * 48);
                IEnumerable<object> enemies = d.Get<IEnumerable>("enemies").Cast<object>();
                // A first stomp makes an enemy mad, and sends it back half as fast again.
                yield return d.HopUntil(() => enemies.Any(e => d.Get<bool>("IsMad", e) && d.Get<bool>("IsAlive", e)), "a stomp");
                Assert.True(d.Game.sound.IsPlaying("EnemySmash"));

                // The second kills it, for 100 points.
                yield return d.HopUntil(() => d.Get<int>("score") > 0, "a kill");
                Assert.Equal(100, d.Get<int>("score"));
                object dead = enemies.Single(e => !d.Get<bool>("IsAlive", e));
                Assert.True(d.Get<bool>("IsMad", dead));
                Assert.Equal(6f, System.Math.Abs(d.Get<Vector2>("Velocity", dead).X));
            }
        }

        [Fact]
        public void AnEnemyTakesTheGearsThenALife()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.WalkTo(27 * 48);
                yield return d.HopUntil(() => d.PlayerX > 32 * 48, "over the pit");
                Assert.True(d.Get<int>("gears") > 0);

                // Walking on the floor into enemies: with gears they scatter, without them a
                // life goes.
                d.KeyDown(Keys.Right);
                yield return d.Until(() => d.Get<int>("invincibleCounter") > 0, 3000, "a hit");
                Assert.Equal(0, d.Get<int>("gears"));
                Assert.Single(d.Get<IList>("looseCoins"));
                Assert.True(d.Game.sound.IsPlaying("Grunt"));
                Assert.Equal(2, d.Get<int>("Lives", d.Player));

                yield return d.Until(() => d.Get<int>("Lives", d.Player) < 2, 3000, "a lost life");
                Assert.True(d.Get<bool>("isDying"));
                Assert.True(d.Game.sound.IsPlaying("DieSound"));
                d.KeyUp(Keys.Right);
                yield return 2;
            }
        }

        [Fact]
        public void FallingOffAndTheClockRunningOutEachCostALife()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                d.KeyDown(Keys.Right);
                yield return d.Until(() => d.Get<int>("Lives", d.Player) == 1, 600, "falling into the pit");
                d.KeyUp(Keys.Right);
                Assert.True(d.Game.sound.IsPlaying("DieSound"));
                // Back at the start after the death and the countdown.
                yield return d.Until(() => !d.Get<bool>("isDying"), 100, "the respawn");
                Assert.True(d.PlayerX < 200);
                // Stopped, not still falling (which would carry it through the floor).
                Assert.InRange(d.Get<Vector2>("Velocity", d.Player).Y, 0f, 2f);
                yield return d.UntilCountdownEnds();

                // Three minutes would take too long to wait for: the clock is set near its end.
                typeof(PlayingState).GetField("gameTimer", System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.NonPublic).SetValue(d.Game.PlayingState, 0.5f);
                yield return d.Until(() => d.Get<int>("Lives", d.Player) == 0, 60, "the time to run out");
                Assert.Equal(0f, d.Get<float>("gameTimer"));
                Assert.True(d.Game.sound.IsPlaying("DieSound"));

                // Any other tile of the coin layer is a hazard; the placeholder layout has none, so
                // two are put where the player stands across a column's edge. Touching both at
                // once costs one life, the last.
                yield return d.Until(() => !d.Get<bool>("isDying"), 100, "the respawn");
                yield return d.UntilCountdownEnds();
                Rectangle box = d.Get<Rectangle>("BoundingRectangle", d.Player);
                for (; box.Left / 48 == (box.Right - 1) / 48; box = d.Get<Rectangle>("BoundingRectangle", d.Player))
                    yield return d.WalkTo(d.PlayerX + 10);
                object coinMap = d.Get<System.Array>("myMaps").GetValue(1);
                int[,] map = d.Get<int[,]>("Map", coinMap);
                map[(box.Bottom - 1) / 48, box.Left / 48] = 1;
                map[(box.Bottom - 1) / 48, (box.Right - 1) / 48] = 1;
                coinMap.GetType().GetMethod("BuildChunk").Invoke(coinMap, null);
                yield return d.Until(() => d.Get<bool>("isDying"), 10, "the hazards");
                Assert.Equal(-1, d.Get<int>("Lives", d.Player));
            }
        }

        [Fact]
        public void MovingPlatformsCarryThePlayer()
        {
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                yield return d.SkipToPlay();
                yield return d.UntilCountdownEnds();
                yield return d.WalkTo(23 * 48);
                yield return d.HopUntil(() => d.PlayerX > 44 * 48, "the first platform");

                // The first platform, at column 52, goes up and down between y 150 and 450.
                object platform = d.Get<IEnumerable>("platforms").Cast<object>()
                    .Single(p => d.Get<Vector2>("Position", p).X == 52 * 48);
                // It shows the whole of tile 83 (column 3, row 2 of the sheet): the left and top
                // edges are inset alike, and little.
                Vector2[] corners = d.Get<VertexPositionTexture[]>("Vertices", platform).Select(v => v.TextureCoordinate).ToArray();
                Assert.Equal(corners[0].X, corners[2].X);
                Assert.Equal(corners[0].Y, corners[3].Y);
                Assert.InRange(corners[0].X - 3 / 40f, 0f, .002f);
                Assert.InRange(corners[0].Y - 2 / 10f, 0f, .002f);
                for (int tries = 0; !d.Get<bool>("onPlatform"); tries++)
                {
                    Assert.True(tries < 8, "The player does not land on the platform.");
                    yield return d.WalkTo(50 * 48 - 10, d.PlayerX < 50 * 48 - 10 ? Keys.Right : Keys.Left);

                    // Jumping right from here, the player reaches the platform's left edge after
                    // some updates, at a known height: jump when the platform will be just below.
                    float x = d.PlayerX;
                    int updates = (int)((52 * 48 - (x + 43)) / 5) + 1;
                    float top = 533 - Enumerable.Range(1, updates).Sum(i => 20 - i);
                    float wanted = top + 21 - 3 * (updates + 1);
                    yield return d.Until(() => d.Get<Vector2>("Velocity", platform).Y > 0 &&
                        System.Math.Abs(d.Get<Vector2>("Position", platform).Y - wanted) <= 2, 600, "the platform");
                    d.KeyDown(Keys.Right);
                    d.KeyDown(Keys.Space);
                    yield return d.Until(() => d.Get<bool>("onPlatform") || d.PlayerX > 56 * 48, 100, "the jump");
                    d.KeyUp(Keys.Space);
                    d.KeyUp(Keys.Right);
                    yield return 2;
                }

                // The player stands on the platform and goes up and down with it.
                float y = d.Get<Vector2>("Position", d.Player).Y;
                yield return 10;
                Assert.True(d.Get<bool>("onPlatform"));
                Assert.NotEqual(y, d.Get<Vector2>("Position", d.Player).Y);
                Assert.InRange(d.Get<Vector2>("Position", platform).Y - 43 - d.Get<Vector2>("Position", d.Player).Y, -3.5f, 3.5f);
            }
        }
    }
}
