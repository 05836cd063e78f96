// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Input): the keyboard is the
// game window's, and no game pad is ever connected.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    // Values are the Windows key codes, as in XNA.
    public enum Keys
    {
        Enter = 13, Escape = 27, PageUp = 33, PageDown = 34, End = 35, Home = 36,
        Left = 37, Up = 38, Right = 39, Down = 40,
        A = 65, B = 66, X = 88, Y = 89,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163,
    }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        HashSet<Keys> mDown;

        internal KeyboardState(HashSet<Keys> down) { mDown = down; }
        public bool IsKeyDown(Keys key) { return mDown.Contains(key); }
        public bool IsKeyUp(Keys key) { return !mDown.Contains(key); }
    }

    public static class Keyboard
    {
        // Keys held down in the game window.
        internal static HashSet<Keys> Held = new HashSet<Keys>();

        public static KeyboardState GetState() { return new KeyboardState(new HashSet<Keys>(Held)); }
    }

    public struct GamePadButtons
    {
        public ButtonState A, B, X, Y, Start, Back, LeftShoulder, RightShoulder;
    }

    public struct GamePadDPad
    {
        public ButtonState Left, Right, Up, Down;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
    }
}
