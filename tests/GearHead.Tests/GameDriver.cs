using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GearHead.Tests
{
    /// <summary>
    /// Runs the real game with its own loop and plays a script inside it, one step a frame:
    /// the script yields how many updates to wait, or a part of the script to play first.
    /// Keys are pressed as a person does, through SDL's event queue, which the game's loop reads
    /// on its next frame.
    /// </summary>
    public sealed class GameDriver : DrawableGameComponent
    {
        readonly Stack<IEnumerator<object>> script = new Stack<IEnumerator<object>>();
        int wait;
        bool captureNext;
        Color[] frame;
        public Exception Failure;
        bool finished;

        /// <summary>
        /// Set by a script that ends the game itself; otherwise the game must not end before the
        /// script does.
        /// </summary>
        public bool EndExpected;

        public new GearHead Game { get; }
        public int Updates { get; private set; }

        GameDriver(GearHead game, Func<GameDriver, IEnumerable<object>> script) : base(game)
        {
            Game = game;
            DrawOrder = int.MaxValue;
            this.script.Push(script(this).GetEnumerator());
        }

        /// <summary>
        /// Plays the script in a new game in a process of its own (MonoGame cannot start a
        /// second game in one process here) and fails with what that process printed. The
        /// script must be a static method.
        /// </summary>
        public static void Play(Func<GameDriver, IEnumerable<object>> script, bool licensed = false)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            start.ArgumentList.Add("exec");
            start.ArgumentList.Add(typeof(GameDriver).Assembly.Location);
            start.ArgumentList.Add(script.Method.DeclaringType.AssemblyQualifiedName);
            start.ArgumentList.Add(script.Method.Name);
            start.ArgumentList.Add(licensed.ToString());
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;

            using (Process game = Process.Start(start))
            {
                Task<string> output = game.StandardOutput.ReadToEndAsync();
                Task<string> errors = game.StandardError.ReadToEndAsync();
                if (!game.WaitForExit(600000))
                {
                    game.Kill(true);
                    Assert.Fail("The game did not end: " + output.Result + errors.Result);
                }
                Assert.True(game.ExitCode == 0, output.Result + errors.Result);
            }
        }

        /// <summary>
        /// In the game's own process: starts a new game, runs the script in it, and returns when
        /// the game has ended.
        /// </summary>
        public static int Main(string[] args)
        {
            // The script, or the script of the test of that name.
            MethodInfo method = Type.GetType(args[0]).GetMethods(BindingFlags.Static | BindingFlags.Public |
                BindingFlags.NonPublic).First(m => m.Name == args[1] || m.Name.StartsWith("<" + args[1] + ">"));
            Func<GameDriver, IEnumerable<object>> script =
                d => (IEnumerable<object>)method.Invoke(null, new object[] { d });
            Guide.SetLicenseForTest(bool.Parse(args[2]));

            using (GearHead game = new GearHead())
            {
                GameDriver driver = new GameDriver(game, script);
                game.Components.Add(driver);
                game.Run();
                if (driver.Failure != null)
                {
                    Console.Error.WriteLine(driver.Failure);
                    Console.Error.WriteLine("State " + game.gameManager.State);
                    if (driver.Get<object>("mySprite") != null)
                        Console.Error.WriteLine("Player at " + driver.Get<Vector2>("Position", driver.Player) +
                            " moving " + driver.Get<Vector2>("Velocity", driver.Player) + " on level " +
                            driver.Get<int>("currentLevel") + " with " + driver.Get<int>("parts") + " parts and " +
                            driver.Get<int>("Lives", driver.Player) + " lives after " + driver.Updates + " updates");
                    return 1;
                }
                if (!driver.finished && !driver.EndExpected)
                {
                    Console.Error.WriteLine("The game ended before the script did.");
                    return 2;
                }
            }
            return 0;
        }

        int lives = int.MaxValue;

        public override void Update(GameTime gameTime)
        {
            Updates++;
            // Each lost life is told, to explain a failure.
            if (Game.gameManager.State == Game.PlayingState.Value && Get<object>("mySprite") != null)
            {
                int now = Get<int>("Lives", Player);
                if (now < lives && lives != int.MaxValue)
                    Console.Error.WriteLine("Life lost at " + Get<Vector2>("Position", Player) + " with " +
                        Get<int>("gears") + " gears on level " + Get<int>("currentLevel") + " after " + Updates + " updates");
                lives = now;
            }
            if (wait-- > 0)
                return;
            try
            {
                while (script.Count > 0)
                {
                    if (!script.Peek().MoveNext())
                    {
                        script.Pop();
                        continue;
                    }
                    object step = script.Peek().Current;
                    if (step is IEnumerable<object> part)
                    {
                        script.Push(part.GetEnumerator());
                        continue;
                    }
                    wait = (int)step;
                    return;
                }
                finished = true;
                Game.Exit();
            }
            catch (Exception e)
            {
                Failure = e;
                Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (captureNext)
            {
                frame = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth *
                    GraphicsDevice.PresentationParameters.BackBufferHeight];
                GraphicsDevice.GetBackBufferData(frame);
                captureNext = false;
            }
        }

        #region Script helpers

        /// <summary>
        /// Presses and releases a key, each seen by the game's loop for at least one update.
        /// </summary>
        public IEnumerable<object> Press(Keys key)
        {
            KeyEvent(key, true);
            yield return Until(() => Keyboard.GetState().IsKeyDown(key), 60, key + " down");
            yield return 1;
            KeyEvent(key, false);
            yield return Until(() => Keyboard.GetState().IsKeyUp(key), 60, key + " up");
            yield return 1;
        }

        public void KeyDown(Keys key)
        {
            KeyEvent(key, true);
        }

        public void KeyUp(Keys key)
        {
            KeyEvent(key, false);
        }

        /// <summary>
        /// Waits, a frame at a time, until the condition holds; fails after the given updates.
        /// </summary>
        public IEnumerable<object> Until(Func<bool> condition, int updates, string what)
        {
            int start = Updates;
            while (!condition())
            {
                if (Updates - start > updates)
                    throw new Exception("Timed out waiting for " + what);
                yield return 0;
            }
        }

        /// <summary>
        /// Takes the next drawn frame; read it with Pixel.
        /// </summary>
        public IEnumerable<object> Capture()
        {
            // A state made current in this update is drawn from the next one.
            yield return 1;
            frame = null;
            captureNext = true;
            while (frame == null)
                yield return 0;
        }

        public Color Pixel(int x, int y)
        {
            return frame[y * GraphicsDevice.PresentationParameters.BackBufferWidth + x];
        }

        /// <summary>
        /// From the splash, A goes to the title screen.
        /// </summary>
        public IEnumerable<object> SkipToTitle()
        {
            yield return Until(() => Game.gameManager.State == Game.DevIntroState.Value, 10, "the splash");
            yield return Press(Keys.A);
            yield return Until(() => Game.gameManager.State == Game.TitleIntroState.Value, 10, "the title");
        }

        /// <summary>
        /// From the splash, A goes to the title screen, where Space breaks the car and Space again starts play.
        /// </summary>
        public IEnumerable<object> SkipToPlay()
        {
            yield return SkipToTitle();
            yield return Press(Keys.Space);
            yield return Press(Keys.Space);
            yield return Until(() => Game.gameManager.State == Game.PlayingState.Value, 10, "play");
        }

        /// <summary>
        /// Reads a field or property of an object of the game, public or not: of the playing
        /// state when no object is given.
        /// </summary>
        public T Get<T>(string name, object of = null)
        {
            of = of ?? Game.PlayingState;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = of.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, any);
                if (field != null)
                    return (T)field.GetValue(of);
                PropertyInfo property = type.GetProperty(name, any);
                if (property != null)
                    return (T)property.GetValue(of);
            }
            throw new MissingMemberException(of.GetType().Name, name);
        }

        public object Player
        {
            get { return Get<object>("mySprite"); }
        }

        #endregion

        #region Playing a level

        public float PlayerX
        {
            get { return Get<Vector2>("Position", Player).X; }
        }

        /// <summary>
        /// Standing on the floor (not at the top of a jump, where the speed is also zero).
        /// </summary>
        public bool OnGround
        {
            get { return Get<Vector2>("Velocity", Player).Y == 0 && Get<Vector2>("Position", Player).Y > 520; }
        }

        /// <summary>
        /// Waits for the level to load, if one was completed, and for the countdown to end.
        /// </summary>
        public IEnumerable<object> UntilCountdownEnds()
        {
            yield return Until(() => !Get<bool>("levelComplete"), 2000, "the level to load");
            yield return Until(() => Get<int>("readyCounter") == 0, 600, "the countdown");
        }

        /// <summary>
        /// Waits to stand on the floor, then jumps, again until the player leaves the ground.
        /// </summary>
        public IEnumerable<object> Jump()
        {
            for (int tries = 0; tries < 10; tries++)
            {
                yield return Until(() => OnGround, 200, "landing");
                float ground = Get<Vector2>("Position", Player).Y;
                yield return Press(Keys.Space);
                if (Get<Vector2>("Position", Player).Y < ground - 10)
                    yield break;
            }
            throw new Exception("The player does not jump.");
        }

        public IEnumerable<object> WalkTo(float x, Keys direction = Keys.Right)
        {
            KeyDown(direction);
            yield return Until(() => direction == Keys.Right ? PlayerX >= x : PlayerX <= x, 3000, "walking to " + x);
            KeyUp(direction);
            yield return Until(() => Keyboard.GetState().IsKeyUp(direction), 60, direction + " up");
            yield return Until(() => OnGround, 120, "landing");
        }

        /// <summary>
        /// Collects the placeholder layout's 27 parts: walks under each of its nine columns of
        /// three part blocks and jumps into them, and the parts fall back onto the player, who
        /// walks on once they are all taken. The player (43 pixels wide) stops from 40 pixels
        /// before a column on, so that it stands under the column and catches its parts however
        /// late the game sees the key go up.
        /// </summary>
        public IEnumerable<object> CollectParts()
        {
            for (int column = 6; column <= 22; column += 2)
            {
                yield return WalkTo(column * 48 - 40);
                int[,] map = Get<int[,]>("Map", Get<Array>("myMaps").GetValue(0));
                for (int jump = 0; map[7, column] + map[8, column] + map[9, column] != 0; jump++)
                {
                    if (jump == 6)
                        throw new Exception("The part blocks in column " + column + " do not break.");
                    yield return Jump();
                }
                yield return Until(() => Get<System.Collections.IList>("pickupObjects").Count == 0, 300,
                    "the parts of column " + column);
            }
        }

        /// <summary>
        /// Runs right, jumping whenever standing (on the floor or a platform) from x 1300 on,
        /// until the condition holds: the first jump clears the pit (x 1440 to 1536) from
        /// anywhere between there and the pit's edge.
        /// </summary>
        public IEnumerable<object> HopUntil(Func<bool> condition, string what)
        {
            KeyDown(Keys.Right);
            int start = Updates, standing = 0;
            float from = PlayerX;
            bool spaceDown = false, spaceUp = true;
            // The condition is checked every update; Space goes down and up, each seen by the game.
            while (!condition())
            {
                if (Updates - start > 4000)
                    throw new Exception("Timed out hopping to " + what + "; at " + PlayerX + " from " + from);
                standing = Get<Vector2>("Velocity", Player).Y == 0 && PlayerX > 1300 ? standing + 1 : 0;
                if (spaceDown && Keyboard.GetState().IsKeyDown(Keys.Space))
                {
                    KeyUp(Keys.Space);
                    spaceDown = false;
                }
                else if (!spaceDown && !spaceUp && Keyboard.GetState().IsKeyUp(Keys.Space))
                    spaceUp = true;
                else if (spaceUp && standing > 2)
                {
                    KeyDown(Keys.Space);
                    spaceDown = true;
                    spaceUp = false;
                }
                yield return 0;
            }
            if (spaceDown || !spaceUp)
                KeyUp(Keys.Space);
            KeyUp(Keys.Right);
            yield return Until(() => Keyboard.GetState().IsKeyUp(Keys.Right) && Keyboard.GetState().IsKeyUp(Keys.Space), 60, "keys up");
        }

        /// <summary>
        /// Plays a level of the placeholder layout to its end: the parts, then the car.
        /// </summary>
        public IEnumerable<object> PlayLevel()
        {
            yield return UntilCountdownEnds();
            yield return CollectParts();
            yield return HopUntil(() => Get<bool>("levelComplete"), "the car");
        }

        #endregion


        #region SDL keyboard

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(byte[] sdlEvent);

        static void KeyEvent(Keys key, bool pressed)
        {
            int scancode, keycode;
            switch (key)
            {
                case Keys.Space: scancode = 44; keycode = 32; break;
                case Keys.Enter: scancode = 40; keycode = 13; break;
                case Keys.Escape: scancode = 41; keycode = 27; break;
                case Keys.Right: scancode = 79; keycode = 0x4000004F; break;
                case Keys.Left: scancode = 80; keycode = 0x40000050; break;
                case Keys.Down: scancode = 81; keycode = 0x40000051; break;
                case Keys.Up: scancode = 82; keycode = 0x40000052; break;
                default:
                    if (key < Keys.A || key > Keys.Z)
                        throw new ArgumentException("No SDL code for " + key);
                    scancode = 4 + (key - Keys.A);
                    keycode = 'a' + (key - Keys.A);
                    break;
            }

            byte[] e = new byte[56];
            BitConverter.GetBytes(pressed ? 0x300 : 0x301).CopyTo(e, 0);
            e[12] = (byte)(pressed ? 1 : 0);
            BitConverter.GetBytes(scancode).CopyTo(e, 16);
            BitConverter.GetBytes(keycode).CopyTo(e, 20);
            SDL_PushEvent(e);
        }

        #endregion

        /// <summary>
        /// Answers the next dialog with this title by pressing a key in it, as a person would.
        /// </summary>
        public static Process AnswerDialog(string title, string key)
        {
            return Process.Start("bash", new[] { "-c",
                "for i in $(seq 100); do " +
                "w=$(xwininfo -root -tree | awk -v t='\"" + title + "\": (' 'index($0, t) { print $1; exit }'); " +
                "if [ -n \"$w\" ]; then sleep 0.5; xdotool key --window $w " + key + "; exit 0; fi; " +
                "sleep 0.1; done; exit 1" });
        }
    }
}
