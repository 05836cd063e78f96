using System;
using System.Drawing;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace TalmeLix
{
    // Grouping of a bunch of utility functions and wrapper functions used to keep data types in line.
    public class Utilities
    {
        // Builds a color from floats in the 0 to 1 range.
        public static void BuildColor(float red, float green, float blue, float alpha, ref Color dest)
        {
            dest.PackedValue = (uint)((uint)((byte)(red * 255) * 65536) + (byte)(green * 255) * 256 + (byte)(blue * 255) + (byte)(alpha*255) * 16777216);
        }

        // Turns a Microsoft.Xna.Framework.Graphics.Color into a Vector3 that has it's xyz values from 0.0 to 1.0
        public static void ColorToVec3(Color input, ref Vector3 output)
        {
            output.X = input.R/255.0f;
            output.Y = input.G/255.0f;
            output.Z = input.B/255.0f;
        }

        // returns a Vector3 that has values from 0.0 to 1.0
        public static Vector3 ColorToVec3(Color input)
        {
            Vector3 result = Vector3.One;
            ColorToVec3(input, ref result);
            return result;
        }

        // Reverses what ColorToVec3 does. Clamps the Vector3 between 0 and 1.
        public static void Vec3ToColor(Vector3 input, ref Color output)
        {
            float normalizedX = Math.Max(Math.Min(input.X, 1.0f), 0.0f);
            float normalizedY = Math.Max(Math.Min(input.Y, 1.0f), 0.0f);
            float normalizedZ = Math.Max(Math.Min(input.Z, 1.0f), 0.0f);
            Utilities.BuildColor(normalizedX, normalizedY, normalizedZ, 1.0f, ref output);
        }

        public static Color Vec3ToColor(Vector3 input)
        {
            Color result = Color.White;
            Vec3ToColor(input, ref result);
            return result;
        }

        // Loads a bitmap file and turns it into a Texture2D.
        public static Texture2D BitmapToTex2D(String fileName, GraphicsDevice device)
        {
            Bitmap tex1 = new Bitmap(fileName, true);
            Color[] data = new Color[tex1.Height*tex1.Width];
            for (int y = 0; y < tex1.Height; y++)
            {
                for (int x = 0; x < tex1.Width; x++)
                {
                    System.Drawing.Color currentColor = tex1.GetPixel(x,y);
                    data[y * tex1.Width + x].PackedValue = (uint)((uint)(currentColor.R * 65536) + currentColor.G * 256 + currentColor.B + currentColor.A * 16777216);
                }
            }
            Texture2D result = new Texture2D(device, tex1.Width, tex1.Height);
            result.SetData<Color>(data);
            tex1.Dispose();
            return result;
        }

        // Converts an arbitrary texture map into an indexed array that uses a palette for it's colors.
        // The supplied palette entries come first; colors not found in it are appended, and the
        // resulting palette is handed back through the ref parameter.
        public static void PalettizeBitmap(Texture2D image, ref int[,] grid, ref Color[] palette)
        {
            int paletteCount = 0;
            int width = image.Width;
            int height = image.Height;
            Color[] tempPalette = new Color[palette.Length + width * height];
            Color[] colors = new Color[width * height];
            image.GetData<Color>(colors);
            grid = new int[width, height];

            for (int i = 0; i < palette.Length; i++)
            {
                tempPalette[i] = palette[i];
                paletteCount++;
            }

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    bool found = false;
                    for (int count = 0; count < paletteCount; count++)
                    {
                        if (colors[x + y * width] == tempPalette[count])
                        {
                            grid[x,y] = count;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        tempPalette[paletteCount] = colors[x + y * width];
                        grid[x, y] = paletteCount;
                        paletteCount++;
                    }
                }


            }

            palette = new Color[paletteCount];
            for (int i = 0; i < paletteCount; i++)
            {
                palette[i] = tempPalette[i];
            }
        }

        // Checks to see what buttons are being pressed and and determines if the buttons are being held
        // or are just pressed. The struct that holds the previous button press is grouped in the
        // utilities class, but doesn't have to be used.
        static public void CheckButtons(int Player, out bool A, out bool B, out bool X, out bool Y, ref PadState PreviousState)
        {
            bool Ad = false;
            bool Bd = false;
            bool Xd = false;
            bool Yd = false;
            for (int i = 1; i < 5; i++)
            {
                if (Player == i || Player == 0)
                {
                    if (GamePad.GetState((PlayerIndex)(i - 1)).IsConnected)
                    {
                        Ad |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.A == ButtonState.Pressed);
                        Bd |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.B == ButtonState.Pressed);
                        Xd |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.X == ButtonState.Pressed);
                        Yd |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.Y == ButtonState.Pressed);
                    }
                }
            }
            Ad |= Keyboard.GetState().IsKeyDown(Keys.A);
            Bd |= Keyboard.GetState().IsKeyDown(Keys.B);
            Xd |= Keyboard.GetState().IsKeyDown(Keys.X);
            Yd |= Keyboard.GetState().IsKeyDown(Keys.Y);
            A = Ad && !PreviousState.A;
            B = Bd && !PreviousState.B;
            X = Xd && !PreviousState.X;
            Y = Yd && !PreviousState.Y;
            PreviousState.A = Ad;
            PreviousState.B = Bd;
            PreviousState.X = Xd;
            PreviousState.Y = Yd;
        }

        // Checks the extra buttons on a gamepad. In this game's case, it is two bumpers, a start, and a back button.
        // Also checks to see if a button has just been pressed, or is held, and stores it's information in a PadState.
        static public void CheckExtraButtons(int player, out bool start, out bool back, out bool leftBumper, out bool rightBumper, ref PadState PreviousState)
        {
            bool startD = false;
            bool backD = false;
            bool LBD = false;
            bool RBD = false;
            for (int i = 1; i < 5; i++)
            {
                if (player == i || player == 0)
                {
                    if (GamePad.GetState((PlayerIndex)(i - 1)).IsConnected)
                    {
                        startD |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.Start == ButtonState.Pressed);
                        backD |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.Back == ButtonState.Pressed);
                        LBD |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.LeftShoulder == ButtonState.Pressed);
                        RBD |= (GamePad.GetState((PlayerIndex)(i - 1)).Buttons.RightShoulder == ButtonState.Pressed);
                    }
                }
            }
            startD |= Keyboard.GetState().IsKeyDown(Keys.Enter);
            backD |= Keyboard.GetState().IsKeyDown(Keys.Escape);
            LBD |= Keyboard.GetState().IsKeyDown(Keys.LeftControl);
            RBD |= Keyboard.GetState().IsKeyDown(Keys.RightControl);
            start = startD && !PreviousState.Start;
            back = backD && !PreviousState.Back;
            leftBumper = LBD && !PreviousState.LB;
            rightBumper = RBD && !PreviousState.RB;
            PreviousState.Start = startD;
            PreviousState.Back = backD;
            PreviousState.LB = LBD;
            PreviousState.RB = RBD;
        }

        // Checks the direction on and determines if the direction button or stick is being held,
        // or is just pressed, and store the info in a padstate. If a new direction is pressed ( like Left and Right
        // down simulataneously) the first direction pressed with be ignored and only the new direction will be returned.
        static public void CheckDirections(int Player, out bool Left, out bool Right, out bool Up, out bool Down, ref PadState PreviousState)
        {
            // directions are based on cartesian coordinates for playability
            // so, upper left is -x, -y, lower right is x, y
            Vector2 inputDir = Vector2.Zero;
            for (int i = 1; i < 5; i++)
            {
                if (Player == i || Player == 0) // leave player as 0 to allow any controller
                {
                    // A fresh press moves one step at once; holding the stick or pad moves at the cursor speed.
                    if (GamePad.GetState((PlayerIndex)(i - 1)).IsConnected)
                    {
                        if (!PreviousState.Left && (GamePad.GetState((PlayerIndex)(i - 1)).ThumbSticks.Left.X < -0.1f || GamePad.GetState((PlayerIndex)(i - 1)).DPad.Left == ButtonState.Pressed))
                            inputDir.X = -1.0f;
                        else if (!PreviousState.Right && (GamePad.GetState((PlayerIndex)(i - 1)).ThumbSticks.Left.X > 0.1f || GamePad.GetState((PlayerIndex)(i - 1)).DPad.Right == ButtonState.Pressed))
                            inputDir.X = 1.0f;
                        else
                        {
                            inputDir.X += GamePad.GetState((PlayerIndex)(i - 1)).ThumbSticks.Left.X*PreviousState.CursorSpeed;
                            inputDir.X -= (GamePad.GetState((PlayerIndex)(i - 1)).DPad.Left == ButtonState.Pressed) ? PreviousState.CursorSpeed : 0;
                            inputDir.X += (GamePad.GetState((PlayerIndex)(i - 1)).DPad.Right == ButtonState.Pressed) ? PreviousState.CursorSpeed : 0;
                        }
                        if (!PreviousState.Up && (GamePad.GetState((PlayerIndex)(i - 1)).ThumbSticks.Left.Y > 0.1f || GamePad.GetState((PlayerIndex)(i - 1)).DPad.Up == ButtonState.Pressed))
                            inputDir.Y = -1.0f;
                        else if (!PreviousState.Down && (GamePad.GetState((PlayerIndex)(i - 1)).ThumbSticks.Left.Y < -0.1f || GamePad.GetState((PlayerIndex)(i - 1)).DPad.Down == ButtonState.Pressed))
                            inputDir.Y = 1.0f;
                        else
                        {
                            inputDir.Y -= GamePad.GetState((PlayerIndex)(i - 1)).ThumbSticks.Left.Y*PreviousState.CursorSpeed;
                            inputDir.Y -= (GamePad.GetState((PlayerIndex)(i - 1)).DPad.Up == ButtonState.Pressed) ? PreviousState.CursorSpeed : 0;
                            inputDir.Y += (GamePad.GetState((PlayerIndex)(i - 1)).DPad.Down == ButtonState.Pressed) ? PreviousState.CursorSpeed : 0;
                        }
                    }
                }
            }

            {
                if (Keyboard.GetState().IsKeyDown(Keys.Left) && !PreviousState.Left)
                    inputDir.X = -1.0f;
                else if (Keyboard.GetState().IsKeyDown(Keys.Left))
                    inputDir.X -= PreviousState.CursorSpeed;

                if (Keyboard.GetState().IsKeyDown(Keys.Right) && !PreviousState.Right)
                    inputDir.X = 1.0f;
                else if (Keyboard.GetState().IsKeyDown(Keys.Right))
                    inputDir.X += PreviousState.CursorSpeed;

                if (Keyboard.GetState().IsKeyDown(Keys.Up) && !PreviousState.Up)
                    inputDir.Y = -1.0f;
                else if (Keyboard.GetState().IsKeyDown(Keys.Up))
                    inputDir.Y -= PreviousState.CursorSpeed;

                if (Keyboard.GetState().IsKeyDown(Keys.Down) && !PreviousState.Down)
                    inputDir.Y = 1.0f;
                else if (Keyboard.GetState().IsKeyDown(Keys.Down))
                    inputDir.Y += PreviousState.CursorSpeed;

                PreviousState.fX += inputDir.X;
                PreviousState.fY += inputDir.Y;
                if (inputDir.X < .01f && inputDir.X > -.01f)
                    PreviousState.fX = 0.0f;
                if (inputDir.Y < .01f && inputDir.Y > -.01f)
                    PreviousState.fY = 0.0f;
                Left = false;
                Right = false;
                Up = false;
                Down = false;
                while (PreviousState.fX >= 1.0f)
                {
                    Right = true;
                    PreviousState.fX -= 1.0f;
                }
                while (PreviousState.fX <= -1.0f)
                {
                    Left = true;
                    PreviousState.fX += 1.0f;
                }
                while (PreviousState.fY <= -1.0f)
                {
                    Up = true;
                    PreviousState.fY += 1.0f;
                }
                while (PreviousState.fY >= 1.0f)
                {
                    Down = true;
                    PreviousState.fY -= 1.0f;
                }
                PreviousState.Left = (inputDir.X <= -0.01f);
                PreviousState.Right = (inputDir.X >= 0.01f);
                PreviousState.Up = (inputDir.Y <= -0.01f);
                PreviousState.Down = (inputDir.Y >= 0.01f);

            }
        }



        // Struct to hold button states. 
        public struct PadState 
        {

            public bool A;
            public bool B;
            public bool X;
            public bool Y;
            public bool Start;
            public bool Back;
            public bool LB;
            public bool RB;
            public bool Left;
            public bool Right;
            public bool Up;
            public bool Down;
            public float fX;
            public float fY;
            public float CursorSpeed;

            // Resets the struct: buttons count as held so a press must be released first, directions are cleared.
            public void Reset()
            {
                A = true;
                B = true;
                X = true;
                Y = true;
                Start = true;
                Back = true;
                LB = true;
                RB = true;
                Left = false;
                Right = false;
                Up = false;
                Down = false;
                fX = 0.0f;
                fY = 0.0f;
                CursorSpeed = 0.1f;
            }
        } 
    }
}
