// A plain stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Content): instead of built .xnb
// files, it reads the content source files (name.png, name.spritefont, name.fx) relative to the
// program's folder.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        internal ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        internal ContentManager() { }

        internal static string PathOf(string file) => Path.Combine(AppContext.BaseDirectory, file);

        /// <summary>
        /// A Texture2D takes its width and height from the PNG's header (the pixels are not
        /// decoded); a SpriteFont needs its font description; an Effect is read from its source.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string extension = typeof(T) == typeof(Texture2D) ? ".png" : typeof(T) == typeof(SpriteFont) ? ".spritefont" : ".fx";
            string file = PathOf(assetName + extension);
            if (!File.Exists(file))
                throw new ContentLoadException("File not found: " + assetName + extension);
            if (typeof(T) == typeof(Texture2D))
            {
                byte[] header = new byte[24];
                using (FileStream stream = File.OpenRead(file))
                    stream.ReadExactly(header);
                return (T)(object)new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
            }
            if (typeof(T) == typeof(SpriteFont))
                return (T)(object)new SpriteFont();
            return (T)(object)new Effect(File.ReadAllText(file));
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }
}
