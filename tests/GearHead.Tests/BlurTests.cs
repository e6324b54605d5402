/*
 * Draws a half-black, half-white texture through the game's GaussianBlur inside a running game and
 * checks one row: the flat ends keep their colour while the sharp edge becomes a ramp.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GearHead.Tests
{
    /// <summary>
    /// The level-complete blur, through the GaussianBlur effect the build makes.
    /// </summary>
    public class BlurTests
    {
        [Fact]
        public void BlurSpreadsASharpEdgeAndKeepsFlatAreas()
        {
            // Play runs the script in a separate game process and fails the test with that
            // process's output.
            GameDriver.Play(Script);

            static IEnumerable<object> Script(GameDriver d)
            {
                // Reaching the title first lets the game create its graphics device and
                // SpriteBatch.
                yield return d.SkipToTitle();
                const int width = 64, height = 8;
                GraphicsDevice device = d.Game.GraphicsDevice;

                // Black on the left half, white on the right.
                Texture2D source = new Texture2D(device, width, height);
                // Pixel i lies in column i % width, so columns 0 to 31 are black and 32 to 63
                // white.
                source.SetData(Enumerable.Range(0, width * height)
                    .Select(i => i % width < width / 2 ? Color.Black : Color.White).ToArray());
                RenderTarget2D target1 = new RenderTarget2D(device, width, height);
                RenderTarget2D target2 = new RenderTarget2D(device, width, height);

                GaussianBlur blur = new GaussianBlur(d.Game);
                blur.ComputeKernel(10, 5);
                blur.ComputeOffsets(width, height);
                Texture2D result = blur.PerformGaussianBlur(source, target1, target2, d.Game.SpriteBatch);

                Color[] pixels = new Color[width * height];
                result.GetData(pixels);
                // Row 3 is taken, reading only red.
                int[] row = pixels.Skip(3 * width).Take(width).Select(c => (int)c.R).ToArray();

                Assert.True(row[1] < 8 && row[width - 2] > 247, string.Join(" ", row));
                // The edge between pixels 31 and 32 now climbs over several pixels.
                Assert.True(row.Count(r => r > 20 && r < 235) >= 4, string.Join(" ", row));
                // Pixel 30 has lightened and pixel 33 darkened, so both sides of the edge moved.
                Assert.True(row[30] > 20 && row[33] < 235, string.Join(" ", row));
                yield return 1;
            }
        }
    }
}
