#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace PostProcessing
{
	/// <summary>
	/// Separable Gaussian blur: a horizontal pass, then a vertical pass, both at half the
	/// backbuffer size.
	/// </summary>
	public class GaussBlurComponent : PostProcessComponent
	{
        /// <summary>
        /// One centre tap plus five positive/negative pairs; SetBlurEffectParameters fills exactly
        /// indices 0 to 10.
        /// </summary>
        private const int Sample_Count = 11;

        RenderTarget2D intermediateRT;

        Vector4[] sampleOffsetsHoriz;
        Vector4[] sampleOffsetsVert;
        float[] sampleWeightsHoriz;
        float[] sampleWeightsVert;


        public GaussBlurComponent(ContentManager content, GraphicsDevice gDevice)
            :base(content,gDevice)
        {
            initialize();
        }


	    private void initialize()
	    {
            sampleOffsetsHoriz = new Vector4[Sample_Count];
            sampleOffsetsVert = new Vector4[Sample_Count];
            sampleWeightsHoriz = new float[Sample_Count];
            sampleWeightsVert = new float[Sample_Count];

            int width, height;

            // Halved to match the half-size render targets, so dx and dy are one texel of those
            // targets. For example, a 1280 wide viewport gives dx = 1/640.
            width = graphics.Viewport.Width / 2;
            height = graphics.Viewport.Height / 2;

            // Weights and offsets are computed only here, once, in the constructor.
            SetBlurEffectParameters(1.0f / width, 0, ref sampleOffsetsHoriz, ref sampleWeightsHoriz);
            SetBlurEffectParameters(0, 1.0f / height, ref sampleOffsetsVert, ref sampleWeightsVert);
	    }
        
        
        public override void LoadContent()
        {
 	        base.LoadContent();

            // Load the gaussian blur effect.
            effect = content.Load<Effect>("Content/Shaders/GaussianBlur");

            // Look up the resolution and format of our main backbuffer.
            int w = backBuffer.Width / 2;
            // Half width and half height give a quarter of the pixels to blur.
            int h = backBuffer.Height / 2;


            // Create the render targets for the two blur passes.
            outputRT = new RenderTarget2D(graphics, w, h, 1, backBuffer.Format);
            intermediateRT = new RenderTarget2D(graphics, w, h, 1, backBuffer.Format);
        }


        public override void Draw(GameTime gameTime)
        {
            //Horizontal Pass
            effect.Parameters["SceneTex"].SetValue(inputTexture);
            effect.Parameters["SampleOffsets"].SetValue(sampleOffsetsHoriz);
            effect.Parameters["SampleWeights"].SetValue(sampleWeightsHoriz);

            DrawFullscreenQuadUseRT(inputTexture, outputRT, effect);


            //Vertical Pass
            effect.Parameters["SceneTex"].SetValue(outputRT.GetTexture());
            effect.Parameters["SampleOffsets"].SetValue(sampleOffsetsVert);
            effect.Parameters["SampleWeights"].SetValue(sampleWeightsVert);

            DrawFullscreenQuad(outputRT.GetTexture(), intermediateRT, effect);

            // From here on outputRT refers to the target holding the vertical-pass result, and the
            // next frame's passes write the two targets the other way round.
            RenderTarget2D result = intermediateRT;
            intermediateRT = outputRT;
            outputRT = result;
        }

        
        /// <summary>
        /// Layout: index 0 is the centre, odd indices are the positive taps and even indices the
        /// mirrored negative taps. Both arrays must have Sample_Count entries.
        /// </summary>
        private void SetBlurEffectParameters(float dx, float dy, ref Vector4[] offsets, ref float[] weights)
        {
            weights[0] = ComputeGaussian(0);
            offsets[0] = new Vector4(0, 0, 0, 0);

            float totalWeights = weights[0];

            for (int i = 0; i < 5; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                weights[i * 2 + 1] = weight;
                weights[i * 2 + 2] = weight;

                // Each weight is used by two taps, so it counts twice.
                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                // Offsets run 1.5, 3.5, 5.5, 7.5 and 9.5 texels. z and w are scaled too; they are
                // not left at 1.
                Vector4 delta = new Vector4(dx, dy, 1, 1) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                offsets[i * 2 + 1] = delta;
                offsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < weights.Length; i++)
            {
                // Dividing by the total makes the eleven weights sum to one, which keeps overall
                // brightness unchanged.
                weights[i] /= totalWeights;
            }
        }


        private float ComputeGaussian(float n)
        {
            // Read again on every call. A change to HappinessOption after construction does not
            // affect weights already computed.
            float theta = BloomSettings.PresetSettings[RaceGame.RaceGame.HappinessOption].BlurAmount;

            // The leading factor cancels out in the normalisation, so only the exponent shapes the
            // weights.
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) * Math.Exp(-(n * n) / (2 * theta * theta)));
        }
	}
}
