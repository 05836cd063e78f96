using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;

namespace TalmeLix
{
    public class GUIFrame
    {
        //Used to find the GUIFrame if it's in a list(I use it in the MenuManager)
        public string Name;

        //The text that will be displayed on the screen when this GUIFrame is open
        //Seprate lines with a new line character (\n)
        //Put the string <Dark> before a line to make it appear dark (useful for titles)
        public string DisplayText;

        protected string LongestString = "This is longest string allowed"; // default what if display text is blank.
        protected string DarkString = "<Dark>";

        /*************** START GRAPHICS CODE *************/

        //The Sprite Batch to Draw With (Set at Start of Game)
        protected SpriteBatch Sprites;

        //The Background Image to Use (Set at Initialize)
        //Make this a 1:1 square over 3x - it will make the edges so it can be stretched later
        //All sides have 1 pixel width to stretch in there
        //All side don't need to be the same color
        protected Texture2D MenuTex;

        //The Font to Use (Set at Initialize)
        protected SpriteFont Font;

        char[] Splitters = new char[] { '\n' };

        //The Rectangle to Draw With the Draw Function
        protected Rectangle SourceRect;
        protected Rectangle DestRect;
        public Rectangle MenuRect;

        //Somewhere else to store these so we don't redenote the memory every draw pass
        protected Vector2 DestPos;
        protected Vector2 LineOffset;
        protected Vector2 LineSize;

        //Make Left and Top negative to center this element
        //If Width And Height aren't set the Menu will size the frame to fit all of the items that it has.
        public Rectangle Rect { get { return MenuRect; } set { MenuRect = value; } }

        public int LineHeight { get { return (int)LineSize.Y; } }
        public int BorderWidth { get { return (int)LineOffset.X; } }
        public int BorderHeight { get { return (int)LineOffset.Y; } }

        public virtual void Initialize(SpriteBatch sprites, Texture2D tex, SpriteFont font, Rectangle rect)
        {
            Sprites = sprites;
            MenuTex = tex;
            Font = font;
            MenuRect = rect;
            LineOffset.X = MenuTex.Width / 3.0f;
            LineOffset.Y = MenuTex.Height / 3.0f;
            LineSize = font.MeasureString(LongestString);
            Reset();
        }

        //You must call this BEFORE draw in the main game loop to draw the menu!
        public virtual void Draw(GameTime gameTime)
        {
            Sprites.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            DrawMenuBackground(MenuRect, Color.White);

            String[] displayLines = DisplayText.Split(Splitters);
            DestPos.X = (int)(MenuRect.X + LineOffset.X);
            for (int i = 0; i < displayLines.GetLength(0); i++)
            {
                Color theColor = Color.DarkBlue;
                string myString = displayLines[i];

                if(myString.StartsWith(DarkString))
                {
                    myString = myString.Substring(DarkString.Length);
                    theColor = Color.Gray;
                }

                DestPos.Y = (int)(MenuRect.Y + LineOffset.Y) + LineSize.Y * i;
                Sprites.DrawString(Font, myString, DestPos, theColor);
            }

            Sprites.End();
        }

        //Used to draw the background and outline of a Menu
        protected void DrawMenuBackground(Rectangle rect, Color color)
        {
            SourceRect.Width = MenuTex.Width / 3;
            SourceRect.Height = MenuTex.Height / 3;

            //Top Left
            SourceRect.X = 0;
            SourceRect.Y = 0;
            DestPos.X = rect.X;
            DestPos.Y = rect.Y;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);

            //Top Right
            SourceRect.X = MenuTex.Width * 2 / 3;
            SourceRect.Y = 0;
            DestPos.X = rect.Right - SourceRect.Width;
            DestPos.Y = rect.Y;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);

            //Bottom Left
            SourceRect.X = 0;
            SourceRect.Y = MenuTex.Height * 2 / 3;
            DestPos.X = rect.X;
            DestPos.Y = rect.Bottom - SourceRect.Height;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);

            //Bottom Right
            SourceRect.X = MenuTex.Width * 2 / 3;
            SourceRect.Y = MenuTex.Height * 2 / 3;
            DestPos.X = rect.Right - SourceRect.Width;
            DestPos.Y = rect.Bottom - SourceRect.Height;
            Sprites.Draw(MenuTex, DestPos, SourceRect, color);

            //Top Side
            SourceRect.X = MenuTex.Width / 3;
            SourceRect.Y = 0;
            DestRect.X = rect.X + SourceRect.Width;
            DestRect.Y = rect.Y;
            DestRect.Width = rect.Width - 2 * SourceRect.Width;
            DestRect.Height = SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);

            //Left Side
            SourceRect.X = 0;
            SourceRect.Y = MenuTex.Height / 3;
            DestRect.X = rect.X;
            DestRect.Y = rect.Y + SourceRect.Height;
            DestRect.Width = SourceRect.Width;
            DestRect.Height = rect.Height - 2 * SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);

            //Right Side
            SourceRect.X = MenuTex.Width * 2 / 3;
            SourceRect.Y = MenuTex.Height / 3;
            DestRect.X = rect.Right - SourceRect.Width;
            DestRect.Y = rect.Y + SourceRect.Height;
            DestRect.Width = SourceRect.Width;
            DestRect.Height = rect.Height - 2 * SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);

            //Bottom Side
            SourceRect.X = MenuTex.Width / 3;
            SourceRect.Y = MenuTex.Height * 2 / 3;
            DestRect.X = rect.X + SourceRect.Width;
            DestRect.Y = rect.Bottom - SourceRect.Height;
            DestRect.Width = rect.Width - 2 * SourceRect.Width;
            DestRect.Height = SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);

            //Center
            SourceRect.X = MenuTex.Width / 3;
            SourceRect.Y = MenuTex.Height / 3;
            DestRect.X = rect.X + SourceRect.Width;
            DestRect.Y = rect.Y + SourceRect.Height;
            DestRect.Width = rect.Width - 2 * SourceRect.Width;
            DestRect.Height = rect.Height - 2 * SourceRect.Height;
            Sprites.Draw(MenuTex, DestRect, SourceRect, color);
        }

        /**************** END GRAPHICS CODE *****************/

        public virtual void Reset()
        {
        }
    }
}
