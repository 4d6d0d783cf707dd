using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PostProcessing
{
    /// <summary>
    /// What every post processing step shares: the content and device it works with, its effect,
    /// the texture it reads, the render target it writes, and a texture the size and format of
    /// the back buffer.
    /// </summary>
    public abstract class PostProcessBase
    {
        protected ContentManager content;
        protected GraphicsDevice graphics;
        protected Effect effect;
        protected Texture2D inputTexture;
        protected RenderTarget2D outputRT;
        protected ResolveTexture2D backBuffer;

        private bool isFinal;

        public PostProcessBase(ContentManager content, GraphicsDevice graphics)
        {
            this.content = content;
            this.graphics = graphics;
        }

        /// <summary>
        /// A final step draws its result to the screen instead of to its render target.
        /// </summary>
        public virtual bool IsFinal
        {
            get { return isFinal; }
            set { isFinal = value; }
        }

        public virtual void LoadContent()
        {
            PresentationParameters pp = graphics.PresentationParameters;
            backBuffer = new ResolveTexture2D(graphics, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);
        }

        public virtual void UnLoadContent()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    /// <summary>
    /// One step of a PostProcessEffect chain, drawing its input through its effect as a full
    /// screen quad.
    /// </summary>
    public abstract class PostProcessComponent : PostProcessBase
    {
        private SpriteBatch spriteBatch;

        public PostProcessComponent(ContentManager content, GraphicsDevice graphics)
            : base(content, graphics)
        {
            spriteBatch = new SpriteBatch(graphics);
        }

        public Texture2D InputTexture
        {
            set { inputTexture = value; }
        }

        public RenderTarget2D OutputTexture
        {
            get { return outputRT; }
        }

        /// <summary>
        /// Draws the texture through the effect's first pass into the render target.
        /// </summary>
        protected void DrawFullscreenQuadUseRT(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            graphics.SetRenderTarget(0, renderTarget);
            DrawQuad(texture, effect);
            graphics.SetRenderTarget(0, null);
        }

        /// <summary>
        /// As DrawFullscreenQuadUseRT, except that a final component draws to the screen.
        /// </summary>
        protected void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            if (IsFinal)
                DrawQuad(texture, effect);
            else
                DrawFullscreenQuadUseRT(texture, renderTarget, effect);
        }

        private void DrawQuad(Texture2D texture, Effect effect)
        {
            Viewport viewport = graphics.Viewport;

            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture, new Rectangle(0, 0, viewport.Width, viewport.Height), null, Color.White);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
            spriteBatch.End();
        }
    }

    /// <summary>
    /// The blur presets the options menu offers as happiness: option 0 is the default, and the
    /// blur grows with the option.
    /// </summary>
    public class BloomSettings
    {
        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(1.0f),
            new BloomSettings(2.0f),
            new BloomSettings(4.0f),
        };

        private float blurAmount;

        public BloomSettings(float blurAmount)
        {
            this.blurAmount = blurAmount;
        }

        public float BlurAmount
        {
            get { return blurAmount; }
        }
    }
}
