/*
 * Loads menu and frame definitions from an XML file into one shared manager and looks them up by
 * name. LoadContent must run first, since it creates the lists, the sprite batch and the default
 * font and border texture that every parsed element falls back on. LoadMenus streams the XML once
 * and builds each Menu from its attributes. It attaches the Item and Image elements that follow to
 * that menu, ActionElement entries to the latest item, and Frame elements to a separate list. A
 * menu is auto-sized once all its children have been read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml;

namespace TalmeLix
{
    public class MenuManager
    {
        /// <summary>
        /// Lazily created shared instance; the private constructor leaves Get as the only way to
        /// obtain one.
        /// </summary>
        private static MenuManager Self;
        /// <summary>
        /// Filled by LoadMenus; a second LoadMenus call appends to them, while LoadContent replaces
        /// them with empty lists.
        /// </summary>
        private List<Menu> LoadedMenus;
        private List<GUIFrame> LoadedFrames;
        private SpriteBatch Sprites;
        private Texture2D MenuTex;
        private SpriteFont Font;
        private ContentManager Content;
        private int ViewportWidth, ViewportHeight;

        private MenuManager() { }
        
        public static MenuManager Get()
        {
            if (Self == null) { Self = new MenuManager(); }
            return Self;
        }

        /// <summary>
        /// The viewport size is copied from the device here and can be overridden with
        /// SetPreferredViewport; the manager only stores and returns it.
        /// </summary>
        public void LoadContent(ContentManager content, GraphicsDevice device, string fontContent, string borderTexContent)
        {
            Content = content;
            LoadedMenus = new List<Menu>();
            LoadedFrames = new List<GUIFrame>();
            Sprites = new SpriteBatch(device);
            Font = content.Load<SpriteFont>(fontContent);
            MenuTex = content.Load<Texture2D>(borderTexContent);

            ViewportWidth = device.Viewport.Width;
            ViewportHeight = device.Viewport.Height;
        }

        public void SetPreferredViewport(int width, int height)
        {
            ViewportWidth = width;
            ViewportHeight = height;
        }

        public void GetPreferredViewport(out int width, out int height)
        {
            width = ViewportWidth;
            height = ViewportHeight;
        }

        public void LoadMenus(string filename)
        {
            // Setting XmlResolver to null keeps the reader from resolving external DTDs or
            // entities referenced by the file.
            XmlTextReader xml = new XmlTextReader(filename);
            xml.XmlResolver = null;
            Menu currentmenu = null;
            MenuItem currentItem = null;
            using (xml)
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    // A new Menu closes the previous one, so that one is auto-sized here, now that
                    // all its items have been added.
                    if (xml.Name == "Menu")
                    {
                        if (null != currentmenu)
                        {
                            currentmenu.AutoSize();
                        }

                        currentmenu = new Menu();
                        currentItem = null;
                        // Attributes left out stay 0 in this rectangle. X and Y also accept
                        // Center, and Width and Height accept Auto, stored as Menu.EPos sentinels;
                        // any other value must parse as an integer or Convert.ToInt32 throws
                        // FormatException.
                        Rectangle size = new Rectangle();
                        // Start from the manager-wide defaults set in LoadContent.
                        SpriteFont font = Font;
                        Texture2D border = MenuTex;

                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "X")
                            {
                                if (xml.Value == "Center")
                                {
                                    size.X = (int)Menu.EPos.CENTER;
                                } else
                                {
                                    size.X = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Y")
                            {
                                if (xml.Value == "Center")
                                {
                                    size.Y = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    size.Y = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Width")
                            {
                                if (xml.Value == "Auto")
                                {
                                    size.Width = (int)Menu.EPos.AUTO;
                                }
                                else
                                {
                                    size.Width = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Height")
                            {
                                if (xml.Value == "Auto")
                                {
                                    size.Height = (int)Menu.EPos.AUTO;
                                }
                                else
                                {
                                    size.Height = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Font")
                            {
                                // Font and Border replace the defaults for this menu only, loaded
                                // through the content manager by asset name.
                                font = Content.Load<SpriteFont>(xml.Value);
                            }
                            else if (xml.Name == "Border")
                            {
                                border = Content.Load<Texture2D>(xml.Value);
                            }
                            else if (xml.Name == "DefaultAction")
                            {
                                currentmenu.DefaultAction = xml.Value;
                            }
                            else if (xml.Name == "Name")
                            {
                                currentmenu.Name = xml.Value;
                            }
                        }
                        // Initialize runs after the attribute loop, so attributes may appear in
                        // any order and all of them are already in size, font and border.
                        currentmenu.Initialize(Sprites, border, font, size);
                        LoadedMenus.Add(currentmenu);
                    }
                    else if (xml.Name == "Item")
                    {
                        // An Item attaches to the most recent Menu, so it must follow a Menu
                        // element; its position and selection default to AUTO, unlike a menu's
                        // rectangle.
                        string text = "Default";
                        string action = "";
                        string data = "";
                        string desc = "";
                        string locks = "";
                        int x = (int)Menu.EPos.AUTO, y = (int)Menu.EPos.AUTO;
                        int selX = (int)Menu.ESel.AUTO, selY = (int)Menu.ESel.AUTO;

                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "Text")
                            {
                                text = xml.Value;
                            }
                            else if (xml.Name == "Action")
                            {
                                action = xml.Value;
                            }
                            else if (xml.Name == "Data")
                            {
                                data = xml.Value;
                            }
                            else if (xml.Name == "X")
                            {
                                if (xml.Value == "Center")
                                {
                                    x = (int)Menu.EPos.CENTER;
                                } else
                                {
                                    x = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Y")
                            {
                                if (xml.Value == "Center")
                                {
                                    y = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    y = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Select")
                            {
                                if (xml.Value == "None")
                                {
                                    selX = (int)Menu.ESel.NONE;
                                    selY = (int)Menu.ESel.NONE;
                                }
                                else
                                {
                                    // Select takes None, a single number, or x,y: 2,4 gives selX 2
                                    // and selY 4, while 3 alone sets only selY and leaves selX at
                                    // AUTO. A comma in first position falls to the single-number
                                    // branch.
                                    int commaPos = xml.Value.IndexOf(',');
                                    if (commaPos >= 1)
                                    {
                                        selX = Convert.ToInt32(xml.Value.Substring(0, commaPos));
                                        selY = Convert.ToInt32(xml.Value.Substring(commaPos+1));
                                    }
                                    else
                                    {
                                        selY = Convert.ToInt32(xml.Value);
                                    }
                                }
                            }
                            else if (xml.Name == "Description")
                            {
                                desc = xml.Value;
                            }
                            else if (xml.Name == "Lock")
                            {
                                locks = xml.Value;
                            }
                        }
                        // The new item becomes the target of the ActionElement entries that follow
                        // it.
                        currentItem = new MenuItem(text, action, data, desc, locks, x, y, selX, selY);
                        currentmenu.AddItem(currentItem);
                    }
                    else if (xml.Name == "ActionElement" && null != currentItem)
                    {
                        // Each ActionElement appends its Action and Data, where present, to the
                        // current item's lists, so one item can carry several in file order.
                        // ActionElements met before a menu's first item are ignored because a new
                        // Menu clears currentItem.
                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "Action")
                            {
                                currentItem.Actions.Add(xml.Value);
                            }
                            if (xml.Name == "Data")
                            {
                                currentItem.Datas.Add(xml.Value);
                            }
                        }
                    }
                    else if (xml.Name == "Frame")
                    {
                        // Frames are independent of menus and go to their own list. Their
                        // coordinates are plain integers with no Center or Auto, and a frame
                        // leaves currentItem unchanged.
                        GUIFrame frame = new GUIFrame();
                        Rectangle size = new Rectangle();
                        SpriteFont font = Font;
                        Texture2D border = MenuTex;
                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "X")
                            {
                                size.X = Convert.ToInt32(xml.Value);
                            }
                            else if (xml.Name == "Y")
                            {
                                size.Y = Convert.ToInt32(xml.Value);
                            }
                            else if (xml.Name == "Width")
                            {
                                size.Width = Convert.ToInt32(xml.Value);
                            }
                            else if (xml.Name == "Height")
                            {
                                size.Height = Convert.ToInt32(xml.Value);
                            }
                            else if (xml.Name == "Name")
                            {
                                frame.Name = xml.Value;
                            }
                            else if (xml.Name == "Text")
                            {
                                frame.DisplayText = xml.Value;
                            }
                            else if (xml.Name == "Font")
                            {
                                font = Content.Load<SpriteFont>(xml.Value);
                            }
                            else if (xml.Name == "Border")
                            {
                                border = Content.Load<Texture2D>(xml.Value);
                            }
                        }
                        frame.Initialize(Sprites, border, font, size);
                        LoadedFrames.Add(frame);
                    } else if (xml.Name == "Image")
                    {
                        // An Image defaults to position 0, 0 and attaches to the current menu like
                        // an Item; without an Asset attribute it is built with a null texture and
                        // an empty asset name.
                        int x = 0, y = 0;
                        string asset = "";
                        Texture2D img = null;
                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "X")
                            {
                                if (xml.Value == "Center")
                                {
                                    x = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    x = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Y")
                            {
                                if (xml.Value == "Center")
                                {
                                    y = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    y = Convert.ToInt32(xml.Value);
                                }
                            }
                            else if (xml.Name == "Asset")
                            {
                                asset = xml.Value;
                                img = Content.Load<Texture2D>(xml.Value);
                            }

                        }
                        ImageItem imgItem = new ImageItem(img, asset, x, y);
                        currentmenu.AddItem(imgItem);
                        // The image becomes the current item, so ActionElements after it attach to
                        // the image.
                        currentItem = imgItem;
                    }
                }
            }

            // The last menu has no following Menu element to trigger its auto-size, so it is sized
            // here after the loop.
            if (null != currentmenu)
            {
                currentmenu.AutoSize();
            }
        }

        /// <summary>
        /// Linear search that returns the first menu with a matching name, or null; with duplicate
        /// names, the first loaded wins.
        /// </summary>
        public Menu GetMenu(string name)
        {
            foreach (Menu menu in LoadedMenus)
            {
                if (menu.Name == name) return menu;
            }
            return null;
        }

        /// <summary>
        /// Same first-match-or-null search over the frames.
        /// </summary>
        public GUIFrame GetFrame(string name)
        {
            foreach (GUIFrame frame in LoadedFrames)
            {
                if (frame.Name == name) { return frame; }
            }
            return null;
        }
    }
}
