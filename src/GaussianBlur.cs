using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GearHead
{
    /// <summary>
    /// Class for computing Gaussian weights based on a given kernel size and amount.
    /// </summary>
    public class GaussianBlur
    {
        #region Fields

        Game game;
        Effect effect;

        // Blur constants
        int radius; // the radius of the blur kernel
        float amount, // the intensity of the blur
            sigma; // standard deviation

        float[] kernel; // the kernel
        Vector2[] offsetsHoriz; // pixel texture coordinate offsets in the x-direction
        Vector2[] offsetsVert; // pixel texture coordinate offsets in the y-direction

        #endregion

        #region Properties

        public int Radius { get { return radius; } }

        public float Amount { get { return amount; } }

        public float Sigma { get { return sigma; } }

        public float[] Kernel { get { return kernel; } }

        public Vector2[] TextureOffsetsX { get { return offsetsHoriz; } }

        public Vector2[] TextureOffsetsY { get { return offsetsVert; } }

        #endregion

        #region Constructors

        public GaussianBlur()
        {
        }


        /// <summary>
        /// Tries the effect under the Effects folder first and falls back to the content root, so
        /// either content layout loads.
        /// </summary>
        public GaussianBlur(Game game)
        {
            this.game = game;

            try
            {
                effect = game.Content.Load<Effect>("Effects\\GaussianBlur");
            }
            catch (Microsoft.Xna.Framework.Content.ContentLoadException)
            {
                effect = game.Content.Load<Effect>("GaussianBlur");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Computes sample weightings and texture coordinate offsets 
        /// for gaussian blur effect.
        /// 
        /// The radius (aka samples) controls how many pixels in each 
        /// direction are blurred. Larger values increase the blur effect,
        /// at the cost of lower performance.
        /// 
        /// The amount parameter controls the standard deviation of the
        /// gaussian blur. Higher values spread out the blur effect, 
        /// spreading it wider around the screen. Lower values focus
        /// the effect, making it more concentrated around the source.
        /// 
        /// The amount parameter can therefore allow for more strongly blurred
        /// images at the same performance cost (same radius) as a weaker blur.
        /// 
        /// Lower the amount and raise the radius to add more performance cost.
        /// 
        /// More blurring is as simple as calling ComputeKernel and 
        /// ComputeOffsets again.
        /// </summary>
        public void ComputeKernel(int blurRadius, float blurAmount)
        {
            radius = blurRadius;
            amount = blurAmount;

            kernel = null;
            // The kernel holds one weight per tap from -radius to +radius, so radius 2 gives five
            // entries with the centre at index 2.
            kernel = new float[radius * 2 + 1];
            // Sigma grows with the radius and shrinks with the amount; radius 6 and amount 2 give
            // sigma 3. An amount of zero makes sigma infinite and fills the kernel with NaN.
            sigma = radius / amount;

            
            float twoSigmaSquare = 2.0f * sigma * sigma;
            // This scale factor is divided out again by the normalisation below, so only the
            // relative weights matter.
            float sigmaRoot = (float)Math.Sqrt(twoSigmaSquare * Math.PI);
            float total = 0.0f;
            float distance = 0.0f;
            int index = 0;

            for(int i = -radius; i <= radius; ++i)
            {
                distance = i * i;
                
                // Shifts the tap offset into a zero-based array index, so i = -radius lands at 0.
                index = i + radius;
                kernel[index] = (float)Math.Exp(-distance / twoSigmaSquare) / sigmaRoot;
                
                total += kernel[index];
            }

            // Normalising makes the weights sum to 1 so the blur keeps overall brightness; radius
            // 0 gives a single weight of 1 and copies the source unchanged.
            for (int i = 0; i < kernel.Length; ++i)
            {
                kernel[i] /= total;
            }
        }


        /// <summary>
        /// Create texture reading offsets for the gaussian blur algorithm.
        /// </summary>
        /// <param name="textureWidth">The width of the texture to be blurred.</param>
        /// <param name="textureHeight">The height of the texture to be blurred.</param>
        public void ComputeOffsets(float textureWidth, float textureHeight)
        {
            offsetsHoriz = null;
            offsetsHoriz = new Vector2[radius * 2 + 1];
                        offsetsVert = null;
            offsetsVert = new Vector2[radius * 2 + 1];

            int index = 0;
            // One texel in texture coordinates; a 1280-wide texture gives 1/1280, so tap i reads i
            // pixels to the side.
            float refPixelX = 1.0f / textureWidth;
            float refPixelY = 1.0f / textureHeight;

            for (int i = -radius; i <= radius; ++i)
            {
                index = i + radius;
                offsetsHoriz[index] = new Vector2(i * refPixelX, 0.0f);
                offsetsVert[index] = new Vector2(0.0f, i * refPixelY);
            }

            return;
        }


        /// <summary>
        /// Performs the gaussian blur weighting and offsetting given a 
        /// source texture.
        /// </summary>
        public Texture2D PerformGaussianBlur(Texture2D srcTexture, RenderTarget2D renderTarget1, RenderTarget2D renderTarget2, SpriteBatch spriteBatch)
        {
            // Throw if the shader wasn't found.
            if (effect == null)
            {
                throw new InvalidOperationException("GaussianBlur.fx effect not loaded.");
            }

            Texture2D dstTexture = null;
            Rectangle dstRectangle1 = new Rectangle(0, 0, renderTarget1.Width, renderTarget1.Height);
            Rectangle dstRectangle2 = new Rectangle(0, 0, renderTarget2.Width, renderTarget2.Height);


            // -------- Horizontal Pass --------
            game.GraphicsDevice.SetRenderTarget(renderTarget1);
            game.GraphicsDevice.Clear(Color.Transparent);

            effect.CurrentTechnique = effect.Techniques["GaussianBlur"];
            // The weights stay the same for both passes; only the texture and the offsets change
            // between them.
            effect.Parameters["weights"].SetValue(kernel);
            effect.Parameters["colorMapTexture"].SetValue(srcTexture);
            effect.Parameters["offsets"].SetValue(offsetsHoriz);

            // Opaque blending writes the shader output straight over the cleared target instead of
            // mixing with it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);

            spriteBatch.Draw(srcTexture, dstRectangle1, Color.White);

            spriteBatch.End();
            // -------- End Horizontal Pass --------


            // -------- Vertical Pass --------
            game.GraphicsDevice.SetRenderTarget(renderTarget2);
            game.GraphicsDevice.Clear(Color.Transparent);

            // The second pass must read the first pass result, so renderTarget1 cannot also be the
            // target being drawn to here.
            dstTexture = renderTarget1; // switch textures

            effect.Parameters["colorMapTexture"].SetValue(dstTexture);
            effect.Parameters["offsets"].SetValue(offsetsVert);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);

            spriteBatch.Draw(dstTexture, dstRectangle2, Color.White);

            spriteBatch.End();
            // -------- End Vertical Pass --------

            // Set render target back
            game.GraphicsDevice.SetRenderTarget(null);
            game.GraphicsDevice.Clear(Color.Transparent);

            dstTexture = renderTarget2; // switch textures again, for return purposes


            return dstTexture;
        }
        #endregion
    }
}
