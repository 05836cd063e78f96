// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): sprites and text
// are drawn with System.Drawing onto a 1280x720 back buffer that the window shows.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    public enum TextureFilter { None, Point, Linear }

    // Packed as XNA 3.1 packs it: alpha in the top byte, then red, green and blue.
    public struct Color
    {
        public uint PackedValue;

        public Color(byte r, byte g, byte b) { PackedValue = 0xFF000000u | (uint)(r << 16 | g << 8 | b); }
        Color(uint argb) { PackedValue = argb; }

        public byte R { get { return (byte)(PackedValue >> 16); } }
        public byte G { get { return (byte)(PackedValue >> 8); } }
        public byte B { get { return (byte)PackedValue; } }
        public byte A { get { return (byte)(PackedValue >> 24); } }

        public static Color White { get { return new Color(0xFFFFFFFF); } }
        public static Color Black { get { return new Color(0xFF000000); } }
        public static Color Gray { get { return new Color(0xFF808080); } }
        public static Color Red { get { return new Color(0xFFFF0000); } }
        public static Color DarkBlue { get { return new Color(0xFF00008B); } }

        public static bool operator ==(Color a, Color b) { return a.PackedValue == b.PackedValue; }
        public static bool operator !=(Color a, Color b) { return a.PackedValue != b.PackedValue; }
        public override bool Equals(object obj) { return obj is Color && (Color)obj == this; }
        public override int GetHashCode() { return (int)PackedValue; }
        internal System.Drawing.Color ToDrawing() { return System.Drawing.Color.FromArgb((int)PackedValue); }
    }

    public class Viewport
    {
        public int Width, Height;
    }

    public class SamplerState
    {
        public TextureFilter MagFilter;
    }

    public class GraphicsDevice
    {
        internal Bitmap BackBuffer;
        internal System.Drawing.Graphics Surface;
        public Viewport Viewport = new Viewport();
        public SamplerState[] SamplerStates = { new SamplerState() };

        public GraphicsDevice(int width, int height)
        {
            BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Surface = System.Drawing.Graphics.FromImage(BackBuffer);
            Surface.InterpolationMode = InterpolationMode.NearestNeighbor;
            Surface.PixelOffsetMode = PixelOffsetMode.Half;
            Viewport.Width = width;
            Viewport.Height = height;
        }

        public void Clear(Color color) { Surface.Clear(color.ToDrawing()); }
    }

    public class Texture2D
    {
        internal Bitmap Bitmap;

        public Texture2D(GraphicsDevice device, int width, int height) { Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb); }
        internal Texture2D(Image image) { Bitmap = new Bitmap(image); }

        public int Width { get { return Bitmap.Width; } }
        public int Height { get { return Bitmap.Height; } }

        public void SetData<T>(T[] data) where T : struct
        {
            // Only Color arrays work here; any other T fails this cast, while XNA accepts other
            // struct types that match the texture's format.
            Color[] colors = (Color[])(object)data;
            int[] argb = new int[colors.Length];
            for (int i = 0; i < argb.Length; i++) argb[i] = (int)colors[i].PackedValue;
            BitmapData bits = Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(argb, 0, bits.Scan0, argb.Length);
            Bitmap.UnlockBits(bits);
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Color[] colors = (Color[])(object)data;
            int[] argb = new int[Width * Height];
            BitmapData bits = Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(bits.Scan0, argb, 0, argb.Length);
            Bitmap.UnlockBits(bits);
            for (int i = 0; i < argb.Length; i++) colors[i].PackedValue = (uint)argb[i];
        }
    }

    public class SpriteFont
    {
        static System.Drawing.Graphics Measurer = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        internal Font Font;

        internal SpriteFont(Font font) { Font = font; }

        public Vector2 MeasureString(string text)
        {
            SizeF size = Measurer.MeasureString(text, Font, PointF.Empty, StringFormat.GenericTypographic);
            return new Vector2(size.Width, Math.Max(size.Height, Font.GetHeight(Measurer)));
        }

        public Vector2 MeasureString(StringBuilder text) { return MeasureString(text.ToString()); }
    }

    // Blend, sort, save-state and sampler settings and the tint of a sprite are taken and ignored.
    public class SpriteBatch
    {
        GraphicsDevice mDevice;

        public SpriteBatch(GraphicsDevice device) { mDevice = device; }

        public void Begin() { Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None); }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { Begin(blendMode, sortMode, stateMode, Matrix.CreateScale(1)); }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transform)
        {
            mDevice.Surface.Transform = new System.Drawing.Drawing2D.Matrix(transform.M11, transform.M12, transform.M21, transform.M22, transform.M41, transform.M42);
        }

        public void End() { mDevice.Surface.ResetTransform(); }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            // The position is truncated to whole pixels, while XNA places sprites at fractional
            // positions.
            Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height), color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Draw(texture, new Rectangle((int)position.X, (int)position.Y, source.Width, source.Height), source, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, new Rectangle(0, 0, texture.Width, texture.Height), color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Rectangle s = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Rectangle d = destinationRectangle;
            if (d.Width <= 0 || d.Height <= 0 || s.Width <= 0 || s.Height <= 0) return;
            System.Drawing.Rectangle dest = new System.Drawing.Rectangle(d.X, d.Y, d.Width, d.Height);
            if (s.X == 0 && s.Y == 0 && s.Width == texture.Width && s.Height == texture.Height)
                mDevice.Surface.DrawImage(texture.Bitmap, dest);
            else if (s.Width == d.Width && s.Height == d.Height)
                mDevice.Surface.DrawImage(texture.Bitmap, dest, new System.Drawing.Rectangle(s.X, s.Y, s.Width, s.Height), GraphicsUnit.Pixel);
            else
            {
                // libgdiplus cuts a stretched part of an image short, so the part is cut out first
                using (Bitmap part = texture.Bitmap.Clone(new System.Drawing.Rectangle(s.X, s.Y, s.Width, s.Height), PixelFormat.Format32bppArgb))
                    mDevice.Surface.DrawImage(part, dest);
            }
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color.ToDrawing()))
                mDevice.Surface.DrawString(text, spriteFont.Font, brush, position.X, position.Y, StringFormat.GenericTypographic);
        }
    }
}
