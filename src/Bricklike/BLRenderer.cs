/*
 * Renders every screen of the game with the shared SpriteBatch: the dungeon view, the title image,
 * character selection, wrapped story text and the side status panel. LoadContent must run first,
 * because it fills the texture arrays, and the order of each name list fixes the indices that tile
 * sprite indices, item types and the creature-to-sprite mapping point into. Draw reads the
 * simulator's map, creatures, items and player and builds a camera translation centred on the
 * player. It then draws the world layers in a fixed order inside one batch. The HUD, title,
 * character and story screens each open their own batch in screen coordinates, placed by public
 * static layout fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BLSimulator;

namespace Bricklike
{
    public class BLRenderer
    {
        /// <summary>
        /// Pixel size of one map tile on screen and of the source cell taken from each sprite
        /// texture; world positions are tile coordinates times this value.
        /// </summary>
        private const int TILE_SIZE = 32;

        /// <summary>
        /// Recomputed from the player's position on every Draw, so any value set from outside is
        /// overwritten on the next frame.
        /// </summary>
        public Vector2 CameraOffset;
	    /// <summary>
	    /// Applied after the camera translation, so the offset is scaled too and zoom happens about
	    /// the screen's top-left corner.
	    /// </summary>
	    public float Scale = 1f;

        /// <summary>
        /// Indexed by BLTile SpriteIndex values, in the order of the tile names in LoadContent.
        /// </summary>
        private Texture2D[] mTileImages;
        /// <summary>
        /// Indexed by CreatureTypeToImage; entries 12 to 15 are the four player characters.
        /// </summary>
        private Texture2D[] mSpriteImages;
        private Texture2D mTileHighlights;
        private Texture2D mHurtImage;
        /// <summary>
        /// Entry 0 is drawn cropped to a creature's health fraction, and entry 1 is drawn at full
        /// width beneath it.
        /// </summary>
        private Texture2D[] mHealthIndicators;
        private Texture2D[] mItemImages;
        private SpriteFont CharSelectFont;
	    private Texture2D TitleTex;
	    private Texture2D CharSelectTex;
        /// <summary>
        /// Source rectangles into HUDButtonIcon, indexed by an action's Button value.
        /// </summary>
        private Rectangle[] ButtonRects;
	    private Texture2D HUDBackground;
	    private Texture2D HUDInventorySlot;
	    private Texture2D HUDInventoryHighlight;
	    private Texture2D HUDButtonIcon;
	    private Texture2D HUDAbilityHighlight;
        private SpriteFont HUDFont;
	    /// <summary>
	    /// Filled by SetStoryLines and null until then.
	    /// </summary>
	    public List<string> StoryLines;
	    /// <summary>
	    /// DrawStory sets this to the line count, so every stored line is drawn.
	    /// </summary>
	    public int CurrentLine = 1;

        /// <summary>
        /// Draws the dungeon view for one frame; LoadContent must have run and the simulator's
        /// Player must be set. Immediate sorting draws in call order, so later layers cover earlier
        /// ones: tiles, creatures, items, facing highlight, hurt flash, then health bars on top.
        /// </summary>
        public void Draw()
        {
            //Center camera on the player
            int Width = 1280;
            int Height = 720;
            BLPlayer player = BLSimulator.Simulator.Player;
            // Example with HUDOffsetX at -160: a player at tile X 10 gives -(320 + 16) + 640 - 160
            // = 144, so the tile centre at world x 336 lands at screen x 480 at Scale 1. The
            // half-tile term centres the view on the middle of the tile rather than its corner.
            CameraOffset.X = -( (player.X * TILE_SIZE) + (TILE_SIZE >> 1)) + Width / 2 + HUDOffsetX;
            // Same rule for Y with HUDOffsetY at -72: tile Y 5 gives -(160 + 16) + 360 - 72 = 112,
            // which puts the tile centre at screen y 288.
            CameraOffset.Y = -((player.Y * TILE_SIZE) + (TILE_SIZE >> 1)) + Height / 2 + HUDOffsetY;
            Matrix t = Matrix.CreateTranslation(new Vector3(CameraOffset.X, CameraOffset.Y, 0f));
	        // Translation comes first and scale second, so positions are shifted and then
	        // multiplied by Scale.
	        t *= Matrix.CreateScale(Scale);

            BricklikeGame.Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, t);

	        //Game display
            DrawMap(BLSimulator.Simulator.Tiles);
            DrawCreatures();
            DrawItems();
            DrawHighlight();
            DrawHurtPlayer();
            DrawHealthIndicators();

            BricklikeGame.Game.SpriteBatch.End();            
	
        }//Draw

	    /// <summary>
	    /// Wraps the text with WordWrapper against HUDFont and StoryWidth, so LoadContent must have
	    /// loaded the font first.
	    /// </summary>
	    public void SetStoryLines(string text)
	    {
		    StoryLines = WordWrapper.GetWrappedLines(text, HUDFont, StoryWidth);
	    }
	    /// <summary>
	    /// Draws every stored story line in screen coordinates, each centred on x 640, starting at
	    /// y 100 and 22 pixels apart. SetStoryLines must have run first, because StoryLines starts
	    /// null.
	    /// </summary>
	    public void DrawStory()
	    {
		    CurrentLine = StoryLines.Count;
		    int lineSpacing = 22;
		    SpriteBatch spriteBatch = BricklikeGame.Game.SpriteBatch;
		    spriteBatch.Begin();
			    Vector2 pos = new Vector2(640 - StoryWidth / 2,100);
			    for(int i=0;i<CurrentLine;i++)
			    {
				    pos.X = 640 - HUDFont.MeasureString(StoryLines[i]).X / 2;
				    // The position is truncated to whole pixels before drawing.
				    spriteBatch.DrawString(HUDFont,StoryLines[i],new Vector2((int)pos.X,(int)pos.Y),Color.White);
                    pos.Y += lineSpacing;
			    }
		    spriteBatch.End();
	    }

        /// <summary>
        /// Loads every texture and font. The order of each name array fixes the index each image
        /// gets, so inserting a name shifts the indices that BLTile sprite indices, item types and
        /// CreatureTypeToImage rely on.
        /// </summary>
        public void LoadContent()
        {
            string[] TileNames = { 
                "Tiles/Floor",
                "Tiles/Stone1", "Tiles/Stone2", "Tiles/Stone3",
                "Tiles/Immoveable", "Tiles/Void",
                "Tiles/Water1", "Tiles/Water2", "Tiles/Water3",
                "Tiles/Lava1", "Tiles/Lava2", "Tiles/Lava3",
                "Tiles/Acid1", "Tiles/Acid2", "Tiles/Acid3",
                "Tiles/Trap1", "Tiles/Trap2", "Tiles/Trap3",
                "Tiles/StairDown",
                "Tiles/ArrowTrapN", "Tiles/ArrowTrapE", "Tiles/ArrowTrapS", "Tiles/ArrowTrapW"
            };
            mTileImages = LoadContentSet(TileNames);

            string[] SpriteNames = { "Sprites/Goblin", "Sprites/Orc", "Sprites/Rat", 
                                       "Sprites/AcidSlug", "Sprites/Dragon", "Sprites/FireDemon",
                                       "Sprites/LavaSlug", "Sprites/Tipsy", "Sprites/Tornado",
                                       "Sprites/TrapMaster", "Sprites/Turtle", "Sprites/WaterDemon",
                "Sprites/Mason", "Sprites/Viking", "Sprites/Chemist", "Sprites/Scuba", "Sprites/Arrow", "Sprites/Rabbit"
                
            };
            mSpriteImages = LoadContentSet(SpriteNames);

            // The order must match the numeric values of the item types, because DrawItems indexes
            // this array with (int)item.Type.
            string[] ItemNames = { "Items/HealthPotion", "Items/SpeedyBoots", "Items/Gauntlet", 
                "Items/Hammer", "Items/Inventory", 
                "Items/HealthUpgrade",
                "Items/LavaSpecialty", "Items/AcidSpecialty", "Items/WaterSpecialty", 
                "Items/TrapSpecialty", "Items/LavaPreservation", "Items/AcidPreservation", 
                "Items/WaterPreservation", "Items/TrapPreservation",
                "Items/GoldenShovel"
            };
            mItemImages = LoadContentSet(ItemNames);

            mTileHighlights = BricklikeGame.Game.Content.Load<Texture2D>("Hud/TileHighlightSheet");
            mHurtImage = BricklikeGame.Game.Content.Load<Texture2D>("Sprites/Hurt");

            string[] HealthIndicators = {"Hud/EnemyFullHealth", "Hud/EnemyNoHealth" };
            mHealthIndicators = LoadContentSet(HealthIndicators);

            CharSelectFont = BricklikeGame.Game.Content.Load<SpriteFont>("Menu/CharSelectFont");

            ContentManager content = BricklikeGame.Game.Content;
            HUDBackground = content.Load<Texture2D>("Hud/HUDBackground");
            HUDInventorySlot = content.Load<Texture2D>("Hud/HUDInventorySlot");            
            HUDInventoryHighlight = content.Load<Texture2D>("Hud/HUDInventoryHighlight");
            HUDButtonIcon = content.Load<Texture2D>("Hud/HUDButtonIcon");
            HUDAbilityHighlight = content.Load<Texture2D>("Hud/HUDAbilityHighlight");
            HUDFont = content.Load<SpriteFont>("Menu/Courier12Font");
            // Entries 1 to 4 are the four 16-pixel quadrants of the button icon sheet and index 0
            // is an empty rectangle; for example, index 2 takes the top-right quadrant at (16, 0).
            ButtonRects = new Rectangle[5];
            ButtonRects[0] = new Rectangle(0, 0, 0, 0);
            ButtonRects[1] = new Rectangle(16, 16, 16, 16);
            ButtonRects[2] = new Rectangle(16, 0, 16, 16);
            ButtonRects[3] = new Rectangle(0, 16, 16, 16);
            ButtonRects[4] = new Rectangle(0, 0, 16, 16);
		    TitleTex = content.Load<Texture2D>("Title");
		    CharSelectTex = content.Load<Texture2D>("CharacterSelect");
        }

	    //Title screen
	    public void DrawTitle()
	    {
		    SpriteBatch spriteBatch = BricklikeGame.Game.SpriteBatch;
		    GraphicsDevice graphicsDevice = BricklikeGame.Game.GraphicsDevice;
		    // Blending is off, so the title image is drawn opaque and stretched over the full
		    // 1280x720 screen.
		    spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
		    graphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
		    spriteBatch.Draw(TitleTex, new Rectangle(0, 0, 1280, 720), Color.White);
		    spriteBatch.End();
	    }

	    /// <summary>
	    /// Pixel layout of the character selection page.
	    /// </summary>
	    public static int CharIconX = 160;
	    public static int CharIconY = 288;
	    public static int CharWidth = 192;
	    public static int CharHeight = 192;
	    public static int CharStatsX = 448;
	    public static int CharStatsY = 288;
	    public static int CharStatsSpacingY = 16;
	    public static int CharTileTextX = 1024;
	    public static int CharTileTextY = 288;
	    public static int CharTileX = 960;
	    public static int CharTileY = 352;
	    public static int CharTileWidth = 128;
	    public static int CharTileHeight = 128;
	    /// <summary>
	    /// Wrap width in pixels for story text, also used by SetStoryLines.
	    /// </summary>
	    public static int StoryWidth = 600;
	

        /// <summary>
        /// Maps a creature to its slot in mSpriteImages by concrete type. Players use their Image
        /// value 0 to 3 for slots 12 to 15. Any other player Image value and any unlisted type fall
        /// through to 0, the goblin sprite.
        /// </summary>
        public static int CreatureTypeToImage(BLCreature creature)
        {
            if (creature is BLGoblin)
                return 0;
            else if (creature is BLOrc)
                return 1;
            else if (creature is BLRat)
                return 2;
            else if (creature is BLDragon)
                return 4;
            else if (creature is BLWaterDemon)
                return 11;
            else if (creature is BLFireDemon)
                return 5;
            else if (creature is BLLavaSlug)
                return 6;
            else if (creature is BLTipsy)
                return 7;
            else if (creature is BLTornado)
                return 8;
            else if (creature is BLTrapMaster)
                return 9;
            else if (creature is BLAcidSlug)
                return 3;
            else if (creature is BLTurtle)
                return 10;
            else if (creature is BLArrow)
                return 16;
            else if (creature is BLPlayer)
            {
                BLPlayer p = creature as BLPlayer;
                if (p.Image == 0)
                    return 12;
                else if (p.Image == 1)
                    return 13;
                else if (p.Image == 2)
                    return 14;
                else if (p.Image == 3)
                    return 15;
            }
            else if (creature is BLBunny)
                return 17;

            return 0;
        }

        /// <summary>
        /// Loads each named texture through the game's content manager into an array in the same
        /// order as the names.
        /// </summary>
        Texture2D[] LoadContentSet(string[] names)
        {
            Texture2D[] textures = new Texture2D[names.Length];
            for (int i = 0; i < names.Length; ++i)
            {
                textures[i] = BricklikeGame.Game.Content.Load<Texture2D>(names[i]);            
            }

            return textures;
        }
        /// <summary>
        /// Draws the facing marker a third of a tile toward the heading, which is 10 pixels by
        /// integer division, using a 32-pixel cell of the highlight sheet picked by heading.
        /// Example: heading (1, 0) draws at X + 10 pixels from source cell (64, 32), and heading
        /// (0, 0) uses the centre cell (32, 32) with no shift.
        /// </summary>
        public void DrawHighlight()
        {
            BLPlayer p = BLSimulator.Simulator.Player;
            Rectangle RectPos = new Rectangle(p.X * TILE_SIZE + p.HeadingX * TILE_SIZE / 3, p.Y * TILE_SIZE + p.HeadingY * TILE_SIZE / 3, TILE_SIZE, TILE_SIZE);
            Rectangle SourceRect = new Rectangle(TILE_SIZE + p.HeadingX * TILE_SIZE, TILE_SIZE + p.HeadingY * TILE_SIZE, TILE_SIZE, TILE_SIZE);

            BricklikeGame.Game.SpriteBatch.Draw(mTileHighlights, RectPos, SourceRect, Color.White);
        }

        /// <summary>
        /// Each item is drawn at its tile from the top-left 32-pixel cell of its type's texture.
        /// </summary>
        public void DrawItems()
        {
            foreach (BLItem item in BLSimulator.Simulator.Items)
            {
                Rectangle SourceRect = new Rectangle(0, 0, TILE_SIZE, TILE_SIZE);
                Rectangle RectPos = new Rectangle(item.X * TILE_SIZE, item.Y * TILE_SIZE, TILE_SIZE, TILE_SIZE);

                BricklikeGame.Game.SpriteBatch.Draw(mItemImages[(int)item.Type], RectPos, SourceRect, Color.White);
            }
        }

        /// <summary>
        /// Draws each creature, the player included, at its tile using the sprite that
        /// CreatureTypeToImage picks.
        /// </summary>
        public void DrawCreatures()
        {
            foreach (BLCreature creature in BLSimulator.Simulator.Creatures)
            {
                int SpriteIndex = CreatureTypeToImage(creature);
                Rectangle SourceRect = new Rectangle(0, 0, TILE_SIZE, TILE_SIZE);
                Rectangle RectPos = new Rectangle(creature.X * TILE_SIZE, creature.Y * TILE_SIZE, TILE_SIZE, TILE_SIZE);

                BricklikeGame.Game.SpriteBatch.Draw(mSpriteImages[SpriteIndex], RectPos, SourceRect, Color.White);
            }
        }
        /// <summary>
        /// Draws a 5-pixel bar 7 pixels above each non-player creature's tile. The empty texture
        /// spans the whole tile width, and the full texture is cropped, not scaled, to the health
        /// fraction. Example: Health 3 of MaxHealth 4 gives 0.75, so 24 of 32 pixels are filled.
        /// </summary>
        public void DrawHealthIndicators()
        {
            foreach (BLCreature creature in BLSimulator.Simulator.Creatures)
            {
                if (creature is BLPlayer)
                    continue;
                // Health is cast to float first, because integer division would give 0 for any
                // partial health.
                float HealthPercent = (float)creature.Health / creature.MaxHealth;
                Rectangle BackSourceRect = new Rectangle(0, 0, TILE_SIZE, 5);
                Rectangle FrontSourceRect = new Rectangle(0, 0, (int)(TILE_SIZE * HealthPercent), 5);

                Rectangle BackRectPos = new Rectangle(creature.X * TILE_SIZE, creature.Y * TILE_SIZE - 7, TILE_SIZE, 5);
                Rectangle FrontRectPos = new Rectangle(BackRectPos.X, BackRectPos.Y, (int)(TILE_SIZE * HealthPercent), 5);
                BricklikeGame.Game.SpriteBatch.Draw(mHealthIndicators[1], BackRectPos, BackSourceRect, Color.White);
                BricklikeGame.Game.SpriteBatch.Draw(mHealthIndicators[0], FrontRectPos, FrontSourceRect, Color.White);
            }
        }        
        /// <summary>
        /// Draws every cell of the map column by column, indexed [x, y]; each cell's SpriteIndex
        /// selects its texture from mTileImages.
        /// </summary>
        public void DrawMap(BLTile[,] map)
        {
            for (int x = 0; x < map.GetLength(0); ++x)
            {
                for (int y = 0; y < map.GetLength(1); ++y)
                {
                    uint TileIndex = map[x, y].SpriteIndex;
                    Rectangle SourceRect = new Rectangle(0, 0, TILE_SIZE, TILE_SIZE);
                    Rectangle RectPos = new Rectangle(x * TILE_SIZE, y * TILE_SIZE, TILE_SIZE, TILE_SIZE);

                    BricklikeGame.Game.SpriteBatch.Draw(mTileImages[TileIndex], RectPos, SourceRect, Color.White);

                }
            }
        }
        /// <summary>
        /// Draws the hurt overlay on the player's tile and clears HurtNow, so each time the flag is
        /// set the overlay shows for one Draw only.
        /// </summary>
        public void DrawHurtPlayer()
        {
            BLPlayer p = BLSimulator.Simulator.Player;
            if (!p.HurtNow)
                return;

            p.HurtNow = false;
            Rectangle SourceRect = new Rectangle(0, 0, TILE_SIZE, TILE_SIZE);
            Rectangle RectPos = new Rectangle(p.X * TILE_SIZE, p.Y * TILE_SIZE, TILE_SIZE, TILE_SIZE);

            BricklikeGame.Game.SpriteBatch.Draw(mHurtImage, RectPos, SourceRect, Color.White);
        }

        #region CharacterSelect
        /// <summary>
        /// Turns a duration multiplier into a star rating in which a shorter duration earns more
        /// stars: below 0.8 gives five, 0.8 to 1.2 inclusive gives three, and above 1.2 gives one.
        /// Example: 0.7 gives "*****" and 1.5 gives "*". NaN fails every comparison and reaches the
        /// final return of three stars.
        /// </summary>
        public string ConvertFloatToStars(float f)
        {
            if (f >= 0.8f && f <= 1.2f)
                return "***";
            else if (f < 0.8f)
                return "*****";
            else if (f > 1.2f)
                return "*";
            return "***";
        }
        /// <summary>
        /// Draws the page for the character at CurrentSelection over the background image, with the
        /// 32-pixel character sprite stretched to CharWidth by CharHeight.
        /// </summary>
        public void DrawCharSelect()
        {
            SpriteBatch spriteBatch = BricklikeGame.Game.SpriteBatch;
            BLCharSelector selector = BLCharSelector.Get();

            BLCharSelector.Character c = selector.Characters[selector.CurrentSelection];
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            BricklikeGame.Game.Graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
            spriteBatch.Draw(CharSelectTex, new Rectangle(0, 0, 1280, 720), Color.White);

            Rectangle SourceRect = new Rectangle(0, 0, TILE_SIZE, TILE_SIZE);
            Rectangle RectPos = new Rectangle(CharIconX,CharIconY, CharWidth, CharHeight);

            // Adding 12 to ImageID reaches the player sprites, the same slots CreatureTypeToImage
            // uses for player images 0 to 3.
            spriteBatch.Draw(mSpriteImages[c.ImageID + 12], RectPos, SourceRect, Color.White);

            Vector2 Pos = new Vector2(CharStatsX,CharStatsY);
            spriteBatch.DrawString(HUDFont, "Name: " + c.Name + " the " + c.Class, Pos, Color.White);
            Pos.Y += CharStatsSpacingY;
            spriteBatch.DrawString(HUDFont, "HP: " + c.MaxHealth, Pos, Color.White);
            Pos.Y += CharStatsSpacingY;
            spriteBatch.DrawString(HUDFont, "Inventory: " + c.InventorySize, Pos, Color.White);
            Pos.Y += CharStatsSpacingY;

            spriteBatch.DrawString(HUDFont, "Speed: " + ConvertFloatToStars(c.WalkDuration), Pos, Color.White);
            Pos.Y += CharStatsSpacingY;

            spriteBatch.DrawString(HUDFont, "Pickup: " + ConvertFloatToStars(c.PickupDuration), Pos, Color.White);
            Pos.Y += CharStatsSpacingY;

            spriteBatch.DrawString(HUDFont, "Create: " + ConvertFloatToStars(c.CreateDuration), Pos, Color.White);
            Pos.Y += CharStatsSpacingY;

            Pos.X = CharTileTextX;
            Pos.Y = CharTileTextY;
            Vector2 textSize = HUDFont.MeasureString("Specialty");
            // Shifting left by half the measured width centres the label on CharTileTextX.
            Pos.X = Pos.X - textSize.X / 2;
            spriteBatch.DrawString(HUDFont, "Specialty",new Vector2((int)Pos.X,(int)Pos.Y), Color.White);

            // The specialty tile is drawn at CharTileWidth by CharTileHeight from the image that
            // BLTile.TileSpriteIndex picks.
            spriteBatch.Draw(mTileImages[BLTile.TileSpriteIndex(c.TileSpecialty)], new Rectangle(CharTileX,CharTileY,CharTileWidth,CharTileHeight), Color.White);

            spriteBatch.End();
        }

#endregion

#region HUD
        /// <summary>
        /// Added to the camera in Draw, which moves the player's centre point 160 pixels left and
        /// 72 pixels up from the middle of the 1280x720 screen.
        /// </summary>
        public static int HUDOffsetX = -160;
        public static int HUDOffsetY = -72;

        public static int StatsX = 1024;
        public static int StatsY = 58;
        public static int StatSpacingY = 16;

        public static int AbilitiesX = 1040;
        public static int AbilitiesY = 464;
        public static int AbilitySpacingY = 24;

        public static int IconsX = 1016;
        public static int IconsY = 464;
        public static int IconSpacingY = 24;
        public static int LogX = 544;
        public static int LogY = 656;
        /// <summary>
        /// Negative, so log lines stack upward from LogY.
        /// </summary>
        public static int LogSpacingY = -16;

        public static int InventoryX = 48;
        public static int InventoryY = 576;
        public static int InventorySpacingX = 48;
        public static int InventorySpacingY = 48;
        /// <summary>
        /// Slots wrap to a new row after this many.
        /// </summary>
        public static int InventorySlotsPerLine = 9;

        public static int AbilityHighlightX = 1008;
        public static int AbilityHighlightY = 452;
        public static int AbilityHighlightSpacingY = 24;

        /// <summary>
        /// Offset 8 pixels left of and above InventoryX and InventoryY.
        /// </summary>
        public static int InventoryHighlightX = 40;
        public static int InventoryHighlightY = 568;

        /// <summary>
        /// Draws the status panel in screen coordinates with no camera transform: background,
        /// player and dungeon stats, abilities, the action list with button icons, the message log
        /// and the inventory grid. Each text line moves pos down by StatSpacingY, and the step is
        /// doubled to leave a blank line between groups.
        /// </summary>
        public void DrawHUD()
        {
            SpriteBatch spriteBatch = BricklikeGame.Game.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(HUDBackground, Vector2.Zero, Color.White);

            BLPlayer p = BLSimulator.Simulator.Player;


            Vector2 pos = Vector2.Zero;
            pos.X = StatsX;
            pos.Y = StatsY;

            spriteBatch.DrawString(HUDFont, p.Name, pos, Color.White);

            pos.Y += StatSpacingY;
            spriteBatch.DrawString(HUDFont, p.Race + " " + p.Class, pos, Color.White);

            pos.Y += StatSpacingY * 2;
            spriteBatch.DrawString(HUDFont, String.Format("HP: {0:0}/{1:0}", p.Health, p.MaxHealth), pos, Color.White);

            pos.Y += StatSpacingY * 2;
            string WalkString = String.Format("Move: {0:0.0}", p.WalkDuration);
            spriteBatch.DrawString(HUDFont, WalkString, pos, Color.White);
            // The modifier is shown in red, 10 pixels after the move value, only when it is
            // nonzero.
            if (p.WalkDurationModifier != 0)
            {
                Vector2 modPos = pos;
                modPos.X = modPos.X + HUDFont.MeasureString(WalkString).X + 10;
                spriteBatch.DrawString(HUDFont, String.Format(" + {0:0.0}", p.WalkDurationModifier), modPos, Color.Red);
            }
            pos.Y += StatSpacingY;
            spriteBatch.DrawString(HUDFont, String.Format("Lift: {0:0.0}", p.PickupDuration), pos, Color.White);

            pos.Y += StatSpacingY;
            spriteBatch.DrawString(HUDFont, String.Format("Build: {0:0.0}", p.CreateDuration), pos, Color.White);

            //dungeon stats
            pos.Y += StatSpacingY * 2;
            spriteBatch.DrawString(HUDFont, String.Format("Depth: {0:0}/{1:0}", Simulator.CurrentLevel, Simulator.MaxLevel), pos, Color.White);
            pos.Y += StatSpacingY * 2;
            spriteBatch.DrawString(HUDFont, String.Format("Kills: {0}",Simulator.Kills), pos, Color.White);
            pos.Y += StatSpacingY;
            spriteBatch.DrawString(HUDFont, String.Format("Time in Dungeon: {0:0.0}",Simulator.SimTime), pos, Color.White);

            //Specialty and Preservation
            pos.Y += StatSpacingY * 2;
            spriteBatch.DrawString(HUDFont, "Abilities:", pos, Color.White);
            pos.Y += StatSpacingY;

			// Each entry takes a line even if it matches none of the four types, which leaves a
			// blank row.
			for(int i=0;i<Simulator.Player.TileSpecialties.Count;i++)
			{
				int specialty = Simulator.Player.TileSpecialties[i];
                //Add in Specialties!
                if (specialty == (int)BLTile.TileType.LAVA)
                    spriteBatch.DrawString(HUDFont, "Fire Specialty", pos, Color.White);
                if (specialty == (int)BLTile.TileType.ACID)
                    spriteBatch.DrawString(HUDFont, "Acid Specialty", pos, Color.White);
                if (specialty == (int)BLTile.TileType.WATER)
                    spriteBatch.DrawString(HUDFont, "Water Specialty", pos, Color.White);
                if (specialty == (int)BLTile.TileType.TRAP)
                    spriteBatch.DrawString(HUDFont, "Trap Specialty", pos, Color.White);
                pos.Y += StatSpacingY;
			}

            // Preservations continue below the specialties from the same pos.
            for(int i=0;i<Simulator.Player.TilePreservations.Count;i++)
            {
                int preservation = Simulator.Player.TilePreservations[i];

                //Add in Preservations!
                if (preservation == (int)BLTile.TileType.LAVA)
                    spriteBatch.DrawString(HUDFont, "Fire Preservation", pos, Color.White);
                if (preservation == (int)BLTile.TileType.ACID)
                    spriteBatch.DrawString(HUDFont, "Acid Preservation", pos, Color.White);
                if (preservation == (int)BLTile.TileType.WATER)
                    spriteBatch.DrawString(HUDFont, "Water Preservation", pos, Color.White);
                if (preservation == (int)BLTile.TileType.TRAP)
                    spriteBatch.DrawString(HUDFont, "Trap Preservation", pos, Color.White);
                pos.Y += StatSpacingY;
			}

            pos.X = AbilitiesX;
            pos.Y = AbilitiesY;
            // Descriptions and button icons are drawn in separate loops from the same starting Y
            // with the same 24-pixel step, so row i of text lines up with icon i.
            for (int i = 0; i < p.AvailableActions.Count; ++i)
            {
                spriteBatch.DrawString(HUDFont, p.AvailableActions[i].Description, pos, Color.White);
                pos.Y += AbilitySpacingY;
            }

            pos.X = IconsX;
            pos.Y = IconsY;
            for (int i = 0; i < p.AvailableActions.Count; ++i)
            {
                // The action's Button value indexes ButtonRects, so it must lie between 0 and 4.
                spriteBatch.Draw(HUDButtonIcon, pos, ButtonRects[(int)p.AvailableActions[i].Button], Color.White);
                pos.Y += IconSpacingY;
            }

            pos.X = LogX;
            pos.Y = LogY;
            // Walks the log from its last line to its first, so the newest line sits at LogY and
            // each older one 16 pixels higher.
            for (int i = BLLog.Get().Lines.Count - 1; i >= 0; --i)
            {
                spriteBatch.DrawString(HUDFont, BLLog.Get().Lines[i]
                    , pos, Color.White);
                pos.Y += LogSpacingY;
            }

            // Draws MaxInventorySize slots in rows of InventorySlotsPerLine. Example: slot 10 is
            // column 1, row 1, at (96, 624).
            for (int i = 0; i < p.MaxInventorySize; ++i)
            {
                pos.X = InventoryX + (i % InventorySlotsPerLine) * InventorySpacingX;
                pos.Y = InventoryY + (i / InventorySlotsPerLine) * InventorySpacingY;
				if(i<p.Inventory.Count)
				{
	                // Only tile items get an image, chosen by tile type and level; the slot frame
	                // is drawn after it and so lies on top.
	                if (p.Inventory[i].Type == BLInventoryItem.ItemType.TILE)
	                {
	                    spriteBatch.Draw(mTileImages[BLTile.TileSpriteIndex(p.Inventory[i].TileType, p.Inventory[i].TileLevel)], pos, Color.White);
	                }
				}
                spriteBatch.Draw(HUDInventorySlot, pos, Color.White);
            }

            //inventory highlight
            pos.X = InventoryHighlightX + (p.SelectedInventoryItem % InventorySlotsPerLine) * InventorySpacingX;
            pos.Y = InventoryHighlightY + (p.SelectedInventoryItem / InventorySlotsPerLine) * InventorySpacingY;
            // The highlight is placed by the same grid arithmetic as the slots, starting from the
            // highlight origin; SelectedInventoryItem 10 gives (88, 616).
            spriteBatch.Draw(HUDInventoryHighlight, pos, Color.White);

            spriteBatch.End();
        }

        #endregion

    }
}
