// A plain stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): the game loop, its clock and
// the display settings. It renders nothing; it prints what a frame shows as text and sound.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; }
        public TimeSpan ElapsedGameTime { get; }
    }

    /// <summary>
    /// Runs Initialize, then Update and Draw once a frame on a fixed 1/60 s step, for as long as
    /// the input script on standard input lasts or until Exit.
    /// </summary>
    public class Game : IDisposable
    {
        static readonly TimeSpan step = TimeSpan.FromTicks(166667);
        bool exiting;

        public ContentManager Content { get; } = new ContentManager();

        public void Run()
        {
            Frames.Start();
            Script.Start();
            Initialize();
            while (!exiting && Script.Next())
            {
                Frames.Number++;
                TimeSpan total = step * Frames.Number;
                GameTime gameTime = new GameTime(total, step, total, step);
                Update(gameTime);
                Draw(gameTime);
                Frames.Shown();
            }
            UnloadContent();
        }

        public void Exit() => exiting = true;

        protected virtual void Initialize() => LoadContent();
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
        public void Dispose() { }
    }

    /// <summary>The frame count, and the strings the current frame has drawn.</summary>
    static class Frames
    {
        internal static int Number;
        internal static List<string> Strings = new List<string>();
        static string last = "";

        internal static void Start()
        {
            Number = 0;
            Strings.Clear();
            last = "";
        }

        internal static void Print(string what) => Console.WriteLine("frame " + Number + ":" + what);

        /// <summary>Prints the frame's strings when they differ from the previous frame's.</summary>
        internal static void Shown()
        {
            string line = "";
            foreach (string s in Strings)
                line += " \"" + s.Replace("\n", "\\n") + "\"";
            Strings.Clear();
            if (line != last)
                Print(line);
            last = line;
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game) { }

        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public bool IsFullScreen { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        public void ApplyChanges()
        {
            GraphicsDevice ??= new GraphicsDevice();
            GraphicsDevice.Reset(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
