// A plain stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): the keyboard and the
// four pads are read from a script on standard input, one line per step: "N [NAME ...]" holds the
// named keys (Keys names) and pad buttons (One.A ... Four.DPadDown) down for N frames.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Only seven keys exist here, with the same values as the same-named keys in XNA, whose Keys
    /// enum has many more.
    /// </summary>
    public enum Keys { Left = 37, Right = 39, A = 65, P = 80, S = 83, X = 88, Z = 90 }

    public enum ButtonState { Released, Pressed }

    /// <summary>Reads the script line by line, as the frames need it.</summary>
    static class Script
    {
        static readonly string[] buttons = { "A", "B", "X", "Y", "Start", "DPadLeft", "DPadRight", "DPadUp", "DPadDown" };
        static int framesLeft;
        internal static KeyboardState Keyboard;
        internal static GamePadState[] Pads = new GamePadState[4];

        internal static void Start()
        {
            framesLeft = 0;
            Keyboard = new KeyboardState();
            Pads = new GamePadState[4];
        }

        /// <summary>Moves to the next frame's input; false once the script has ended.</summary>
        internal static bool Next()
        {
            while (framesLeft == 0)
            {
                string line = Console.In.ReadLine();
                if (line == null)
                    return false;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (!int.TryParse(words[0], out framesLeft) || framesLeft < 0)
                    throw new FormatException("input line must start with a frame count: " + line);
                HashSet<Keys> keys = new HashSet<Keys>();
                int[] held = new int[4];
                for (int i = 1; i < words.Length; i++)
                {
                    string[] parts = words[i].Split('.');
                    int button;
                    if (parts.Length == 1 && Enum.TryParse(parts[0], out Keys key) && Enum.IsDefined(key))
                        keys.Add(key);
                    else if (parts.Length == 2 && Enum.TryParse(parts[0], out PlayerIndex pad) && Enum.IsDefined(pad)
                             && (button = Array.IndexOf(buttons, parts[1])) >= 0)
                        held[(int)pad] |= 1 << button;
                    else
                        throw new FormatException("unknown key or button: " + words[i]);
                }
                Keyboard = new KeyboardState(keys);
                for (int i = 0; i < 4; i++)
                    Pads[i] = new GamePadState(held[i]);
            }
            framesLeft--;
            return true;
        }

        internal static ButtonState Of(int held, string button) =>
            (held >> Array.IndexOf(buttons, button) & 1) == 1 ? ButtonState.Pressed : ButtonState.Released;
    }

    public struct KeyboardState
    {
        readonly HashSet<Keys> down;

        internal KeyboardState(HashSet<Keys> down) => this.down = down;

        public bool IsKeyDown(Keys key) => down != null && down.Contains(key);
        public bool IsKeyUp(Keys key) => !IsKeyDown(key);
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() => Script.Keyboard;
    }

    public struct GamePadState
    {
        readonly int held;

        internal GamePadState(int held) => this.held = held;

        public GamePadButtons Buttons => new GamePadButtons(held);
        public GamePadDPad DPad => new GamePadDPad(held);
        /// <summary>The sticks stay centred.</summary>
        public GamePadThumbSticks ThumbSticks => new GamePadThumbSticks();
    }

    public struct GamePadButtons
    {
        readonly int held;

        internal GamePadButtons(int held) => this.held = held;

        public ButtonState A => Script.Of(held, "A");
        public ButtonState B => Script.Of(held, "B");
        public ButtonState X => Script.Of(held, "X");
        public ButtonState Y => Script.Of(held, "Y");
        public ButtonState Start => Script.Of(held, "Start");
    }

    /// <summary>
    /// Only Left and Right can be read here, although the script can hold DPadUp and DPadDown;
    /// XNA's GamePadDPad also has Up and Down.
    /// </summary>
    public struct GamePadDPad
    {
        readonly int held;

        internal GamePadDPad(int held) => this.held = held;

        public ButtonState Left => Script.Of(held, "DPadLeft");
        public ButtonState Right => Script.Of(held, "DPadRight");
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left => Vector2.Zero;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) => Script.Pads[(int)playerIndex];
    }

    /// <summary>
    /// Empty here, whereas XNA's MouseState carries the cursor position, scroll wheel value and
    /// button states.
    /// </summary>
    public struct MouseState { }

    public static class Mouse
    {
        public static MouseState GetState() => new MouseState();
    }
}
