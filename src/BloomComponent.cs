#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Bloom post-process. It draws after the scene: it copies the back buffer,
    /// extracts the brightest parts into a half-size render target, blurs them in
    /// two passes, and combines the blurred glow with the original image on screen.
    /// Settings choose how strong the glow is and may be swapped at any time.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        #region Fields

        SpriteBatch spriteBatch;

        Effect bloomExtractEffect;
        Effect bloomCombineEffect;
        Effect gaussianBlurEffect;

        ResolveTexture2D resolveTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;
        int targetWidth;
        int targetHeight;

        // Number of taps of the blur filter, matching the blur effect.
        const int SampleCount = 15;

        BloomSettings settings = BloomSettings.PresetSettings[0];

        #endregion

        #region Initialization

        public BloomComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Choose what display settings the bloom should use.
        /// </summary>
        public BloomSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            bloomExtractEffect = Game.Content.Load<Effect>("BloomExtract");
            bloomCombineEffect = Game.Content.Load<Effect>("BloomCombine");
            gaussianBlurEffect = Game.Content.Load<Effect>("GaussianBlur");

            // The back buffer is copied into a texture of its own size; the glow
            // is worked on at half that size.
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;

            resolveTarget = new ResolveTexture2D(GraphicsDevice, width, height, 1, SurfaceFormat.Color);

            targetWidth = width / 2;
            targetHeight = height / 2;

            renderTarget1 = new RenderTarget2D(GraphicsDevice, targetWidth, targetHeight, 1, SurfaceFormat.Color);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, targetWidth, targetHeight, 1, SurfaceFormat.Color);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Adds the glow to what has been drawn so far.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Copy the scene out of the back buffer.
            GraphicsDevice.ResolveBackBuffer(resolveTarget);

            // Pass 1: keep only the parts brighter than the threshold.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
            DrawFullscreenQuad(resolveTarget, renderTarget1, bloomExtractEffect);

            // Pass 2: blur them horizontally,
            SetBlurEffectParameters(1.0f / targetWidth, 0);
            DrawFullscreenQuad(renderTarget1.GetTexture(), renderTarget2, gaussianBlurEffect);

            // Pass 3: then vertically.
            SetBlurEffectParameters(0, 1.0f / targetHeight);
            DrawFullscreenQuad(renderTarget2.GetTexture(), renderTarget1, gaussianBlurEffect);

            // Pass 4: draw the glow and the original scene together onto the screen.
            GraphicsDevice.SetRenderTarget(0, null);

            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
            parameters["BaseTexture"].SetValue(resolveTarget);

            Viewport viewport = GraphicsDevice.Viewport;
            DrawFullscreenQuad(renderTarget1.GetTexture(), viewport.Width, viewport.Height, bloomCombineEffect);
        }

        /// <summary>
        /// Draws a texture through an effect into a render target.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(0, renderTarget);

            DrawFullscreenQuad(texture, targetWidth, targetHeight, effect);

            GraphicsDevice.SetRenderTarget(0, null);
        }

        /// <summary>
        /// Draws a texture through an effect over the given area.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect)
        {
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
                pass.End();
            }
            spriteBatch.End();
            effect.End();
        }

        /// <summary>
        /// Sets the offsets and weights of the blur filter for one direction.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy)
        {
            float[] sampleWeights = new float[SampleCount];
            Vector2[] sampleOffsets = new Vector2[SampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            sampleOffsets[0] = Vector2.Zero;

            float totalWeights = sampleWeights[0];

            // Pairs of samples the same distance either side of the centre.
            for (int i = 0; i < SampleCount / 2; i++)
            {
                float weight = ComputeGaussian(i + 1);

                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // Reading between two texels blends both for free, so the offsets
                // sit halfway between them.
                float sampleOffset = i * 2 + 1.5f;

                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = new Vector2(-delta.X, -delta.Y);
            }

            // The weights add up to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                sampleWeights[i] /= totalWeights;
            }

            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(sampleWeights);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(sampleOffsets);
        }

        /// <summary>
        /// The bell curve of the blur, as wide as Settings.BlurAmount.
        /// </summary>
        float ComputeGaussian(float n)
        {
            float theta = Settings.BlurAmount;

            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) *
                           Math.Exp(-(n * n) / (2 * theta * theta)));
        }

        #endregion
    }
}
