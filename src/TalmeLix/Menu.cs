using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TalmeLix
{
    //The Menu class represents a page where a player can select different options
    public class Menu : GUIFrame
    {
        public enum ESel
        {
            NONE = -1,
            AUTO = -2,
        }

        public enum EPos
        {
            AUTO = -1,
            CENTER = -2
        }

        /*************** START CURSOR CODE *************/

        private Utilities.PadState PrevState;

        //X and Y Coordinates of the Cursor - This menu reports back based
        //on the X and Y positions of the MenuItem that was selected.
        int CursorPosX;
        int CursorPosY;

        //Max X and Max Y allowed
        int CursorMaxX;
        int CursorMaxY = -1;

        //Whether the description of the selected item is drawn automatically
        public static bool AutoDescription = true;

        /**************** END CURSOR CODE ****************/

        //A List of the Items that the Menu will Handle
        private List<MenuItem> Items;

        //What does it do if the player hits cancel?
        private MenuItem DefaultItem;

        //Change this if you want the menu to return to a different menu on Cancel.
        public Menu PreviousMenu;

        //If there is a sub menu assign it here.
        public Menu SubMenu;

        //Where the description is drawn for a menu
        private Rectangle DescriptionRect;

        public String DefaultAction { set { DefaultItem = new MenuItem("", value, ""); } }
        
        public Menu()
        {
            Items = new List<MenuItem>();
            DefaultItem = new MenuItem("", "Break", "");
        }

        public override void Initialize(SpriteBatch sprites, Texture2D tex, SpriteFont font, Rectangle rect)
        {
            base.Initialize(sprites, tex, font, rect);
            DescriptionRect = new Rectangle(250, rect.Bottom, 300, 200);
        }

        //Use this function to have the menu auto size based only on the MenuItems that are in this
        //Structure. Not to be confused with auto sizing the menu items, that is done through the
        //AddItem() function and doesn't take into account the size of the MenuItems.
        public void AutoSize()
        {
            int minX = 100;
            int maxX = 0;
            int minY = 100;
            int maxY = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                Rectangle rect = Items[i].GetSize(Font);
                if (rect.Left < minX)
                    minX = rect.Left;
                if (rect.Right > maxX)
                    maxX = rect.Right;
                if (rect.Top < minY)
                    minY = rect.Top;
                if (rect.Bottom > maxY)
                    maxY = rect.Bottom;
            }

            int width, height;
            MenuManager.Get().GetPreferredViewport(out width, out height);

            if (MenuRect.Width == (int)EPos.AUTO)
                MenuRect.Width = maxX - minX + (int)LineOffset.X * 2;
            if (MenuRect.Height == (int)EPos.AUTO)
                MenuRect.Height = maxY - minY + (int)LineOffset.Y * 2;
            if (MenuRect.X == (int)EPos.CENTER)
                MenuRect.X = (width - MenuRect.Width) / 2;
            if (MenuRect.Y == (int)EPos.CENTER)
                MenuRect.Y = (height - MenuRect.Height) / 2;

            for (int i = 0; i < Items.Count; i++)
            {
                MenuItem item = Items[i];
                if(item.X == (int)EPos.CENTER)
                {
                    Rectangle rect = item.GetSize(Font);
                    item.X = (MenuRect.Width - rect.Width) / 2;
                }
                if (item.Y == (int)EPos.CENTER)
                {
                    Rectangle rect = item.GetSize(Font);
                    item.Y = (MenuRect.Height - rect.Height) / 2;
                }
            }

            DescriptionRect = new Rectangle(MenuRect.X + MenuRect.Width / 2 - 150, MenuRect.Bottom, 300, 100);
        }

        public override void Reset()
        {
            PrevState.Reset();
            PrevState.CursorSpeed = .1f;
            CursorPosX = 0;
            CursorPosY = 0;
        }

        //Adds a MenuItem the the internal list. Takes into account padding in the menu frame.
        //You can still use -2 for SelectX, SelectY, X, and Y so it centers in the middle.
        //If either X or Y are -1 - it means it auto spaces them (by line) - otherwise it won't.
        public void AddItem(MenuItem item)
        {
            if (item.X != (int)EPos.CENTER)
            {
                if (item.X == (int)EPos.AUTO)
                    item.X = 0;
                item.X += (int)(LineOffset.X);
            }

            if (item.Y != (int)EPos.CENTER)
            {
                if (item.Y == (int)EPos.AUTO)
                    item.Y = (int)(LineOffset.Y + LineSize.Y * Items.Count);
                else
                    item.Y += (int)(LineOffset.Y);
            }

            if (item.SelectX == (int)ESel.AUTO)
                item.SelectX = (int)ESel.NONE;

            if (item.SelectY == (int)ESel.AUTO)
            {
                CursorMaxY++;
                item.SelectY = CursorMaxY;
            }

            if (item.SelectX > CursorMaxX)
                CursorMaxX = item.SelectX;
            if (item.SelectY > CursorMaxY)
                CursorMaxY = item.SelectY;

            Items.Add(item);
        }

        //Removes a MenuItem
        public void RemoveItem(MenuItem item)
        {
            int oldPosY = item.SelectY;
            Items.Remove(item);
            foreach (MenuItem i in Items)
            {
                if (i.SelectY > oldPosY)
                    --i.SelectY;
            }
            --CursorMaxY;
            if (CursorMaxY >= 0)
                CursorPosY %= CursorMaxY + 1;
            else
                CursorPosY = 0;
        }

        //Gets the MenuItem at a specific index
        public MenuItem GetItem(int index)
        {
            return Items[index];
        }

        //Deletes all items in the list
        public void Clear()
        {
            Items.Clear();
            CursorPosX = CursorPosY = CursorMaxX = 0;
            CursorMaxY = -1;
        }

        //All important - makes the menu work
        //This function can also send back multiple inputs - it doesn't change any data on the way, it
        //just reports what happened back to the MenuManager
        public MenuItem Update(GameTime gameTime)
        {
            if (SubMenu != null)
                return SubMenu.Update(gameTime);
            
            bool left, right, up, down;
            Utilities.CheckDirections(0, out left, out right, out up, out down, ref PrevState);
            if (down && CursorPosY < CursorMaxY)
            {
                SoundManager.Get().PlaySound("blip1");
                CursorPosY++;
            }
            else if (up && CursorPosY > 0)
            {
                SoundManager.Get().PlaySound("blip1");
                CursorPosY--;
            }

            if (right && CursorPosX < CursorMaxX)
            {
                SoundManager.Get().PlaySound("blip1");
                CursorPosX++;
            }
            else if (left && CursorPosX > 0)
            {
                SoundManager.Get().PlaySound("blip1");
                CursorPosX--;
            }

            bool a, b, x, y;
            bool start, select, lb, rb;
            Utilities.CheckButtons(0, out a, out b, out x, out y, ref PrevState);
            Utilities.CheckExtraButtons(0, out start, out select, out lb, out rb, ref PrevState);

            if (a || start)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].SelectX == CursorPosX || Items[i].SelectX == (int)ESel.NONE)
                    {
                        if (Items[i].SelectY == CursorPosY || Items[i].SelectY == (int)ESel.NONE)
                        {
                            if (Items[i].SelectX != (int)ESel.NONE || Items[i].SelectY != (int)ESel.NONE) //Don't select alone
                            {
                                //Player has unlocked this item - we can select it
                                if (Items[i].Lock == "" || DataCollector.Get().GetBool(Items[i].Lock) == true)
                                {
                                    SoundManager.Get().PlaySound("doubleblip");
                                    PrevState.Reset();
                                    PrevState.CursorSpeed = .1f;
                                    return Items[i];
                                }
                                else
                                {
                                    SoundManager.Get().PlaySound("error2");
                                }
                            }
                        }
                    }
                }
            }
            else if (b || select)
            {
                SoundManager.Get().PlaySound("error2");
                PrevState.Reset();
                PrevState.CursorSpeed = .1f;
                return DefaultItem;
            }

            return null;
        }

        //Run DrawMenuBackground if you've overriden Draw to make a menu appear
        public override void Draw(GameTime gameTime)
        {
            Sprites.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            Color bgColor = Color.White;
            Color nonSelectColor = Color.Gray;
            Color selectColor = Color.White;
            if (SubMenu != null)
            {
                bgColor = Color.Gray;
                nonSelectColor = new Color(50, 50, 50);
                selectColor = nonSelectColor;
            }

            DrawMenuBackground(MenuRect, bgColor);

            Color curColor = Color.Red;
            for (int i = 0; i < Items.Count; i++)
            {
                MenuItem item = Items[i];

                //Find out if it's selected
                if ((item.SelectX == CursorPosX || item.SelectX == (int)ESel.NONE) &&
                    (item.SelectY == CursorPosY || item.SelectY == (int)ESel.NONE))
                {
                    curColor = selectColor;
                    if ((item.SelectX == CursorPosX || item.SelectY == CursorPosY) &&
                        item.Description != "" && AutoDescription)
                    {
                        DrawMenuBackground(DescriptionRect, bgColor);
                        Vector2 descPos = LineOffset;
                        descPos.X = descPos.X + DescriptionRect.Left;
                        descPos.Y = descPos.Y + DescriptionRect.Top;
                        descPos.X = (int)descPos.X; //Truncate Value
                        descPos.Y = (int)descPos.Y;
                        Sprites.DrawString(Font, item.Description, descPos, selectColor);
                    }
                }
                else
                    curColor = nonSelectColor;
                
                DestPos.X = MenuRect.X + item.X;
                DestPos.Y = MenuRect.Y + item.Y;

                item.Draw(Sprites, Font, DestPos, curColor);
            }

            Sprites.End();

            if (SubMenu != null)
                SubMenu.Draw(gameTime);
        }

        //Returns the description of the currently selected item, if one exists.
        public string GetDescription()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].SelectX == CursorPosX || Items[i].SelectX == (int)ESel.NONE)
                    if (Items[i].SelectY == CursorPosY)
                    {
                        return Items[i].Description;
                    }
            }

            return "";
        }
    }
}
