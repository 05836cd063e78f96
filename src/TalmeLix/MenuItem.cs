using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TalmeLix
{
    //This class is a single line on a Menu
    public class MenuItem
    {
        public string Text;
        public List<String> Actions; //These are the things the player can do
        public List<String> Datas; //These are some strings that describe what the action is talking about
        public string Description; //If this menu text has a popup description, enter it here
        public string Lock; //The name of bool in DataCollector that controls whether or not this item can be used

        public int X = -1; //Do not use -2 - -1 is default value that auto chooses X value when added to Menu. -2 centers it on the draw pass.
        public int Y = -1; //Do not use -2 - -1 is default value that auto chooses value when added to Menu. -2 centers it on the draw pass.
        public int SelectX = -1; //The X to Select. -1 and -2 allow any X or any Y, respectively
        public int SelectY = -1; //The Y to Select. -1 and -2 allow any X or any Y, respectively

        public MenuItem(string text, string action, string data)
        {
            Text = text;
            Actions = new List<String>();
            Actions.Add(action);
            Datas = new List<String>();
            Datas.Add(data);
            Description = "";
            Lock = "";
        }

        public MenuItem(string text, string action, string data, int x, int y)
        {
            Text = text;
            X = x;
            Y = y;
            Actions = new List<String>();
            Actions.Add(action);
            Datas = new List<String>();
            Datas.Add(data);
            Description = "";
            Lock = "";
        }

        public MenuItem(string text, string action, string data, int x, int y, int selectX, int selectY)
        {
            Text = text;
            X = x;
            Y = y;
            SelectX = selectX;
            SelectY = selectY;
            Actions = new List<String>();
            Actions.Add(action);
            Datas = new List<String>();
            Datas.Add(data);
            Description = "";
            Lock = "";
        }

        public MenuItem(string text, string action, string data, string description, string lockName, int x, int y, int selectX, int selectY)
        {
            Text = text;
            X = x;
            Y = y;
            SelectX = selectX;
            SelectY = selectY;
            Actions = new List<String>();
            Actions.Add(action);
            Datas = new List<String>();
            Datas.Add(data);
            Description = description;
            Lock = lockName;
        }

        //Override these functions to make different kinds of MenuItems!

        public virtual Rectangle GetSize(SpriteFont font)
        {
            int x = 0;
            int y = 0;
            Vector2 size = font.MeasureString(Text);

            if (X != (int)Menu.EPos.CENTER && X != (int)Menu.EPos.AUTO) //Centered - Menu will take care of it
            {
                x = X;
            }

            if (Y != (int)Menu.EPos.CENTER && Y != (int)Menu.EPos.AUTO) //Centered - Menu will take care of it
            {
                y = Y;
            }

            return new Rectangle(x, y, (int)size.X, (int)size.Y);
        }

        //Draws a single line using the Text variable. Override this if you want to
        //make more complex drawing operations (such as Image Drawing).
        public virtual void Draw(SpriteBatch Sprites, SpriteFont font, Vector2 destPos, Color color)
        {
            String display = Text;
            if (Lock != "" && DataCollector.Get().GetBool(Lock) == false) //Can't be unlocked, show locked.
                display += " (Locked)";
            Sprites.DrawString(font, display, destPos, color);
        }
    }

    //Image Item Is An Item That Draws An Image Instead Of A String
    class ImageItem : MenuItem
    {
        Texture2D Image;

        public ImageItem(Texture2D image, string imageName, int x, int y)
            : base(imageName, "", "", x, y)
        {
            Image = image;
        }

        public override Rectangle GetSize(SpriteFont font)
        {
            return new Rectangle(X, Y, Image.Width, Image.Height);
        }

        public override void Draw(SpriteBatch Sprites, SpriteFont font, Vector2 destPos, Color color)
        {
            if (DataCollector.Get().GetBool("ImagesEnabled")) //Show Image
                Sprites.Draw(Image, destPos, color);
        }
    }
}
