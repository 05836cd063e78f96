/*
 * XNA game that runs a screen state machine: TITLE, CHARACTER_SELECT, STORY, PLAYING, GAME_OVER
 * and VICTORY. Update and Draw both branch on State. While playing, elapsed game seconds go to
 * Simulator.Update. The title screen reads input through its menu, and the other screens read the
 * pad through Utilities with mPadState. ChangeState sets State, resets mPadState and starts the
 * music or story text for the new screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TalmeLix;
using BLSimulator;

namespace Bricklike
{
    // The game: loads the TalmeLix managers and the renderer, and runs the screens in turn
    public class BricklikeGame : Microsoft.Xna.Framework.Game
    {
        public enum GameState
        {
            TITLE,
            CHARACTER_SELECT,
            STORY,
            PLAYING,
            GAME_OVER,
            VICTORY
        }

        /// <summary>
        /// Set by the constructor, so it refers to the most recent instance.
        /// </summary>
        public static BricklikeGame Game;
        public static bool DrawHUD = true;

        public GraphicsDeviceManager Graphics;
        public SpriteBatch SpriteBatch;
        /// <summary>
        /// Starts as an empty GameTime and is replaced at the top of each Update.
        /// </summary>
        public GameTime Time = new GameTime();
        public GameState State;
        public BLRenderer Renderer;

        /// <summary>
        /// Passed by ref to all three Utilities checks and reset on every state change.
        /// </summary>
        private Utilities.PadState mPadState;

        private const string IntroText = "Long ago a master mason hid his treasure at the bottom of a dungeon he built " +
            "eight levels deep. Take what you can carry from its walls, build your way past its beasts and traps, " +
            "and find the stairs down. Press A or Enter to descend.";

        public BricklikeGame()
        {
            Game = this;
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);

            DataCollector.Get().LoadContent();
            DataCollector.Get().GetBool("SoundEnabled", true);
            DataCollector.Get().GetBool("ImagesEnabled", true);
            DataCollector.Get().GetFloat("SoundVolume", 1.0f);
            DataCollector.Get().GetFloat("MusicVolume", 1.0f);

            MenuManager.Get().LoadContent(Content, GraphicsDevice, "Menu/MenuFont", "Menu/MenuBorder");
            MenuManager.Get().LoadMenus("Content/Data/Menus.xml");
            SoundManager.Get().LoadContent("Content/Audio/Bricklike.xgs", "Content/Audio/Wave Bank.xwb", "Content/Audio/Sound Bank.xsb");
            SoundManager.Get().LoadMusic("Content/Data/Music.xml", Content);
            ResourceCollector.Get().LoadContent(Content, GraphicsDevice);

            Renderer = new BLRenderer();
            Renderer.LoadContent();

            // Entering TITLE uses the menus and music loaded above, so this comes last.
            ChangeState(GameState.TITLE);
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            // Settings are saved before the base handler runs.
            DataCollector.Get().SaveData();
            base.OnExiting(sender, args);
        }

        public void ChangeState(GameState state)
        {
            State = state;
            mPadState.Reset();

            if (state == GameState.TITLE)
            {
                MenuManager.Get().GetMenu("Main").Reset();
                SoundManager.Get().PlayMusic("Title");
            }
            else if (state == GameState.STORY)
            {
                Renderer.SetStoryLines(IntroText);
            }
            else if (state == GameState.PLAYING)
            {
                SoundManager.Get().PlayMusic("Dungeon");
            }
            else if (state == GameState.GAME_OVER)
            {
                // {3:0.0} prints one decimal, so 12.345 seconds shows as 12.3.
                Renderer.SetStoryLines(String.Format("GAME OVER. You fell on depth {0} of {1} after {2} kills and {3:0.0} seconds in the dungeon. " +
                    "Press A or Enter to return to the title.", Simulator.CurrentLevel, Simulator.MaxLevel, Simulator.Kills, Simulator.SimTime));
            }
            else if (state == GameState.VICTORY)
            {
                Renderer.SetStoryLines(String.Format("VICTORY! You carried the Mason's Treasure out of depth {0} after {1} kills and {2:0.0} seconds in the dungeon. " +
                    "Press A or Enter to return to the title.", Simulator.CurrentLevel, Simulator.Kills, Simulator.SimTime));
            }
        }

        // A new run for the chosen character
        private void StartRun()
        {
            // CurrentSelection is used straight as an index into Characters.
            BLCharSelector.Character c = BLCharSelector.Get().Characters[BLCharSelector.Get().CurrentSelection];
            BLPlayer player = new BLPlayer();
            player.Name = c.Name;
            player.Class = c.Class;
            player.Image = c.ImageID;
            // A run starts at full health.
            player.Health = c.MaxHealth;
            player.MaxHealth = c.MaxHealth;
            player.MaxInventorySize = c.InventorySize;
            player.WalkDuration = c.WalkDuration;
            player.PickupDuration = c.PickupDuration;
            player.CreateDuration = c.CreateDuration;
            player.TileSpecialties.Add(c.TileSpecialty);

            // The simulator must hold the player before PLAYING begins, since the next Update in
            // that state calls Simulator.Update.
            Simulator.StartGame(player);
            ChangeState(GameState.PLAYING);
        }

        protected override void Update(GameTime gameTime)
        {
            Time = gameTime;
            SoundManager.Get().Update(gameTime);

            if (State == GameState.TITLE)
            {
                MenuItem item = MenuManager.Get().GetMenu("Main").Update(gameTime);
                if (item != null && item.Actions[0] == "NewGame")
                    ChangeState(GameState.CHARACTER_SELECT);
                else if (item != null && item.Actions[0] == "Quit")
                    Exit();
                // On the title screen only the menu reads input; the Utilities checks below are
                // skipped.
                return;
            }
            if (State == GameState.PLAYING)
            {
                // Elapsed game time in seconds is the simulator's deltaTime.
                Simulator.Update(gameTime.ElapsedGameTime.TotalSeconds);
                return;
            }

            bool left, right, up, down, a, b, x, y, start, back, lb, rb;
            Utilities.CheckDirections(0, out left, out right, out up, out down, ref mPadState);
            Utilities.CheckButtons(0, out a, out b, out x, out y, ref mPadState);
            Utilities.CheckExtraButtons(0, out start, out back, out lb, out rb, ref mPadState);

            if (State == GameState.CHARACTER_SELECT)
            {
                BLCharSelector selector = BLCharSelector.Get();
                int count = selector.Characters.Count;
                // Wraps both ways: with 4 characters, left from 0 gives (0 + 4 − 1) % 4 = 3, and
                // right from 3 gives 0.
                if (left)
                    selector.CurrentSelection = (selector.CurrentSelection + count - 1) % count;
                if (right)
                    selector.CurrentSelection = (selector.CurrentSelection + 1) % count;
                // A confirm press wins over a back press in the same frame.
                if (a || start)
                    ChangeState(GameState.STORY);
                else if (b || back)
                    ChangeState(GameState.TITLE);
            }
            else if (State == GameState.STORY && (a || start))
            {
                StartRun();
            }
            else if (a || start)
            {
                ChangeState(GameState.TITLE);
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (State == GameState.TITLE)
            {
                Renderer.DrawTitle();
                MenuManager.Get().GetMenu("Main").Draw(gameTime);
                MenuManager.Get().GetFrame("Controls").Draw(gameTime);
            }
            else if (State == GameState.CHARACTER_SELECT)
            {
                Renderer.DrawCharSelect();
            }
            else if (State == GameState.PLAYING)
            {
                Renderer.Draw();
                if (DrawHUD)
                    Renderer.DrawHUD();
            }
            else
            {
                // STORY, GAME_OVER and VICTORY all draw the story lines that ChangeState set.
                Renderer.DrawStory();
            }
        }
    }
}
