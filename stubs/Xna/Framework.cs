// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): the game loop runs in a
// Windows Forms window and the maths types hold only what the game calls.
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class Game : IDisposable
    {
        public ContentManager Content = new ContentManager();
        public GraphicsDevice GraphicsDevice { get; internal set; }
        internal bool IsExiting;

        // Shows a 1280x720 window and updates and draws about 60 times a second until Exit or close.
        public void Run()
        {
            Initialize();
            LoadContent();
            Form form = new GameForm(GraphicsDevice.BackBuffer);
            form.Text = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            ExceptionDispatchInfo error = null;
            Timer timer = new Timer();
            timer.Interval = 16;
            timer.Tick += delegate
            {
                try
                {
                    TimeSpan now = clock.Elapsed;
                    // The elapsed time is measured wall-clock time between timer ticks, unlike
                    // XNA's default fixed time step, which reports a constant 1/60 second.
                    GameTime time = new GameTime(now - last);
                    last = now;
                    Update(time);
                    Draw(time);
                    form.Invalidate();
                }
                catch (Exception e)
                {
                    // An exception stops the loop and closes the window, then is rethrown from Run
                    // after OnExiting; in XNA it surfaces straight from Update or Draw.
                    error = ExceptionDispatchInfo.Capture(e);
                    IsExiting = true;
                }
                if (IsExiting) { timer.Stop(); form.Close(); }
            };
            timer.Start();
            Application.Run(form);
            OnExiting(this, EventArgs.Empty);
            if (error != null) error.Throw();
        }

        public void Exit() { IsExiting = true; }
        protected virtual void Initialize() { }
        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
        protected virtual void OnExiting(object sender, EventArgs args) { }
        public void Dispose() { }
    }

    class GameForm : Form
    {
        System.Drawing.Bitmap mBackBuffer;

        public GameForm(System.Drawing.Bitmap backBuffer)
        {
            mBackBuffer = backBuffer;
            ClientSize = backBuffer.Size;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            DoubleBuffered = true;
            Deactivate += delegate { Keyboard.Held.Clear(); };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageUnscaled(mBackBuffer, 0, 0);
        }

        protected override void OnPaintBackground(PaintEventArgs e) { }

        // Key codes match XNA's Keys; left and right Ctrl and Shift are told apart by the X key code.
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x100 || m.Msg == 0x101)
            {
                int key = (int)m.WParam & 0xFFFF;
                int xKey = (int)(((long)m.LParam >> 16) & 0xFF);
                if (key == (int)System.Windows.Forms.Keys.ControlKey) key = xKey == 105 ? (int)Keys.RightControl : (int)Keys.LeftControl;
                if (key == (int)System.Windows.Forms.Keys.ShiftKey) key = xKey == 62 ? (int)Keys.RightShift : (int)Keys.LeftShift;
                if (m.Msg == 0x100) Keyboard.Held.Add((Keys)key); else Keyboard.Held.Remove((Keys)key);
            }
            base.WndProc(ref m);
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDevice GraphicsDevice;

        public GraphicsDeviceManager(Game game)
        {
            // The back buffer is fixed at 1280x720, while XNA's default is 800x600 and can be
            // changed.
            GraphicsDevice = game.GraphicsDevice = new GraphicsDevice(1280, 720);
        }
    }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime;

        public GameTime() { }
        public GameTime(TimeSpan elapsedGameTime) { ElapsedGameTime = elapsedGameTime; }
    }

    public struct Vector2
    {
        public float X, Y;
        public static Vector2 Zero { get { return new Vector2(); } }
        public Vector2(float x, float y) { X = x; Y = y; }
        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public static Vector3 One { get { return new Vector3(1, 1, 1); } }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
    }

    // Only the 2D part that translation and scale use: a point (x, y) maps to
    // (x * M11 + y * M21 + M41, x * M12 + y * M22 + M42).
    public struct Matrix
    {
        public float M11, M12, M21, M22, M41, M42;

        public static Matrix CreateTranslation(Vector3 position)
        {
            Matrix m = CreateScale(1);
            m.M41 = position.X;
            m.M42 = position.Y;
            return m;
        }

        public static Matrix CreateScale(float scale)
        {
            Matrix m = new Matrix();
            m.M11 = m.M22 = scale;
            return m;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            Matrix m;
            m.M11 = a.M11 * b.M11 + a.M12 * b.M21;
            m.M12 = a.M11 * b.M12 + a.M12 * b.M22;
            m.M21 = a.M21 * b.M11 + a.M22 * b.M21;
            m.M22 = a.M21 * b.M12 + a.M22 * b.M22;
            m.M41 = a.M41 * b.M11 + a.M42 * b.M21 + b.M41;
            m.M42 = a.M41 * b.M12 + a.M42 * b.M22 + b.M42;
            return m;
        }
    }
}
