// A plain stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics). It is no renderer:
// the device keeps a back buffer that only Clear paints and refuses a viewport outside it,
// SpriteBatch checks its calls and records the strings it is given, and effects, samplers and
// render targets keep their state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color }
    public enum ImageFileFormat { Bmp }
    public enum TextureFilter { Point, Linear }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class DisplayMode
    {
        internal DisplayMode(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
    }

    public class DisplayModeCollection : ReadOnlyCollection<DisplayMode>
    {
        internal DisplayModeCollection(IList<DisplayMode> modes) : base(modes) { }
    }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();

        /// <summary>
        /// The current mode here is always the first listed, 1280x720, whatever the machine; in XNA
        /// it is the adapter's actual desktop mode.
        /// </summary>
        public DisplayMode CurrentDisplayMode => SupportedDisplayModes[0];

        /// <summary>
        /// A fixed list of four modes, the same on every machine; XNA lists the modes the adapter
        /// reports.
        /// </summary>
        public DisplayModeCollection SupportedDisplayModes { get; } = new DisplayModeCollection(new[]
        {
            new DisplayMode(1280, 720), new DisplayMode(1024, 768), new DisplayMode(800, 600), new DisplayMode(640, 480)
        });
    }

    public class SamplerState
    {
        public TextureFilter MinFilter { get; set; }
        public TextureFilter MagFilter { get; set; }
    }

    public class SamplerStateCollection
    {
        readonly SamplerState[] states = { new SamplerState(), new SamplerState(), new SamplerState(), new SamplerState() };

        public SamplerState this[int index] => states[index];
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public SurfaceFormat BackBufferFormat => SurfaceFormat.Color;
    }

    public class GraphicsDevice
    {
        Color[] backBuffer;
        RenderTarget2D[] renderTargets = new RenderTarget2D[4];
        Viewport viewport;

        public PresentationParameters PresentationParameters { get; } = new PresentationParameters();

        /// <summary>Refuses a viewport that reaches outside the back buffer, as the device does.</summary>
        public Viewport Viewport
        {
            get => viewport;
            set
            {
                if (value.X < 0 || value.Y < 0 || value.X + value.Width > PresentationParameters.BackBufferWidth ||
                    value.Y + value.Height > PresentationParameters.BackBufferHeight)
                    throw new InvalidOperationException("the viewport reaches outside the back buffer");
                viewport = value;
            }
        }

        public SamplerStateCollection SamplerStates { get; } = new SamplerStateCollection();

        internal void Reset(int width, int height)
        {
            PresentationParameters.BackBufferWidth = width;
            PresentationParameters.BackBufferHeight = height;
            backBuffer = new Color[width * height];
            Viewport = new Viewport { Width = width, Height = height };
        }

        /// <summary>Fills the current viewport's rectangle of the back buffer.</summary>
        public void Clear(Color color)
        {
            // Always paints the back buffer, even while a render target is set; in XNA, Clear
            // fills the render target that is current.
            for (int y = Viewport.Y; y < Viewport.Y + Viewport.Height; y++)
                Array.Fill(backBuffer, color, y * PresentationParameters.BackBufferWidth + Viewport.X, Viewport.Width);
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
            if (resolveTarget.Width != PresentationParameters.BackBufferWidth || resolveTarget.Height != PresentationParameters.BackBufferHeight)
                throw new InvalidOperationException("the resolve texture is not the size of the back buffer");
            backBuffer.CopyTo(resolveTarget.Pixels, 0);
        }

        /// <summary>
        /// Only records the target: Clear and ResolveBackBuffer keep working on the back buffer,
        /// and the viewport is left as it was, whereas XNA draws into the target and resets the
        /// viewport to its size.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) => renderTargets[renderTargetIndex] = renderTarget;
    }

    public class Texture2D
    {
        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new Color[width * height];
        }

        internal Color[] Pixels { get; }
        public int Width { get; }
        public int Height { get; }
        public SurfaceFormat Format => SurfaceFormat.Color;

        /// <summary>Writes the texture as a 24-bit BMP, rows bottom-up.</summary>
        public void Save(string filename, ImageFileFormat format)
        {
            int rowSize = (Width * 3 + 3) / 4 * 4;
            using (BinaryWriter w = new BinaryWriter(File.Create(filename)))
            {
                w.Write((byte)'B');
                w.Write((byte)'M');
                w.Write(54 + rowSize * Height);
                w.Write(0);
                w.Write(54);
                w.Write(40);
                w.Write(Width);
                w.Write(Height);
                w.Write((short)1);
                w.Write((short)24);
                w.Write(0);
                w.Write(rowSize * Height);
                w.Write(2835);
                w.Write(2835);
                w.Write(0);
                w.Write(0);
                for (int y = Height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        Color c = Pixels[y * Width + x];
                        w.Write(c.B);
                        w.Write(c.G);
                        w.Write(c.R);
                    }
                    w.Write(new byte[rowSize - Width * 3]);
                }
            }
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height) { }
    }

    public class RenderTarget2D
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            texture = new Texture2D(width, height);
        }

        public Texture2D GetTexture() => texture;
    }

    public class SpriteFont
    {
        internal SpriteFont() { }
    }

    /// <summary>
    /// Draws no pixels, but refuses what XNA refuses, and hands the strings it is given to the
    /// frame's printout.
    /// </summary>
    public class SpriteBatch
    {
        bool begun;

        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) =>
            Begin(blendMode, sortMode, stateMode, Matrix.Identity);

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            if (begun)
                throw new InvalidOperationException("Begin cannot be called again until End has been called");
            begun = true;
        }

        public void End()
        {
            if (!begun)
                throw new InvalidOperationException("Begin must be called before End");
            begun = false;
        }

        void Check(object textureOrFont, string name)
        {
            if (!begun)
                throw new InvalidOperationException("Begin must be called before drawing");
            if (textureOrFont == null)
                throw new ArgumentNullException(name);
        }

        /// <summary>
        /// Checks the call and discards it: no pixel reaches the back buffer or a render target, so
        /// the textures that ResolveBackBuffer and Save produce hold only what Clear painted.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color) =>
            Check(texture, nameof(texture));

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) => Check(texture, nameof(texture));

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) => Check(texture, nameof(texture));

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth) => Check(texture, nameof(texture));

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Check(spriteFont, nameof(spriteFont));
            Frames.Strings.Add(text);
        }
    }

    /// <summary>
    /// An effect read from its .fx source: its global parameters, and one technique holding the
    /// passes the source declares. Nothing is compiled or run.
    /// </summary>
    public class Effect
    {
        internal Effect(string source)
        {
            // Parameters are found by matching declaration lines of the source text, not by
            // compiling it; XNA builds them from the compiled effect.
            foreach (Match m in Regex.Matches(source, @"(?m)^(?:uniform\s+)?\w+\s+(\w+)\s*(?:\[\s*\d+\s*\])?\s*(?::[^;]*)?;"))
                Parameters.Add(m.Groups[1].Value);
            List<EffectPass> passes = new List<EffectPass>();
            foreach (Match m in Regex.Matches(source, @"\bpass\s+\w+"))
                passes.Add(new EffectPass());
            CurrentTechnique = new EffectTechnique(passes);
        }

        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();
        public EffectTechnique CurrentTechnique { get; set; }
        internal bool Begun { get; private set; }

        public void Begin() => Begun = true;
        public void End() => Begun = false;
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal void Add(string name) => parameters[name] = new EffectParameter();

        /// <summary>Null for a name the effect does not declare, as in XNA.</summary>
        public EffectParameter this[string name] => parameters.TryGetValue(name, out EffectParameter p) ? p : null;
    }

    public class EffectParameter
    {
        internal object Value { get; private set; }

        public void SetValue(Texture2D value) => Value = value;
        public void SetValue(Vector4[] value) => Value = value;
        public void SetValue(float[] value) => Value = value;
    }

    public class EffectTechnique
    {
        internal EffectTechnique(IList<EffectPass> passes) => Passes = new EffectPassCollection(passes);

        public EffectPassCollection Passes { get; }
    }

    public class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection(IList<EffectPass> passes) : base(passes) { }
    }

    public class EffectPass
    {
        internal bool Begun { get; private set; }

        public void Begin() => Begun = true;
        public void End() => Begun = false;
    }
}
