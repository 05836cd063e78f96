/*
 * Runs the whole game through a TestGame, pressing keys to move it through the title menu,
 * character selection, story, play, game over and victory, and checks its State together with the
 * menus, story lines, drawn pixels, cues and music. ToStory is the shared path from the title to
 * the story for one character, and SaveFile is the settings file that tests delete to start from
 * default settings.
 */
using System;
using System.IO;
using System.Linq;
using Bricklike;
using BLSimulator;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using TalmeLix;
using Xunit;

namespace Bricklike.Tests
{
    public class ScreenTests
    {
        internal static string SaveFile = Path.Combine(StorageContainer.TitleLocation, "Savegame.xml");

        // From the title through New Game and the chosen character to the story
        static TestGame ToStory(int character)
        {
            TestGame game = new TestGame();
            // Reset so that the number of Right presses alone picks the character.
            BLCharSelector.Get().CurrentSelection = 0;
            // Enter on the title picks New Game, the first item of Main; A then chooses the
            // selected character.
            game.Press(Keys.Enter);
            for (int i = 0; i < character; i++)
                game.Press(Keys.Right);
            game.Press(Keys.A);
            return game;
        }

        [Fact]
        public void TheTitleShowsTheMainMenuAndControlsWithSound()
        {
            TestGame game = new TestGame();

            Assert.Equal(BricklikeGame.GameState.TITLE, game.State);
            Menu menu = MenuManager.Get().GetMenu("Main");
            Assert.Equal(new[] { "New Game", "Quit" }, new[] { menu.GetItem(0).Text, menu.GetItem(1).Text });
            Assert.Contains("A: pick up a tile", MenuManager.Get().GetFrame("Controls").DisplayText);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("Music/Title", MediaPlayer.Current.Name);

            // Down moves to Quit with the blip1 cue, and choosing it plays doubleblip and makes
            // the game exit.
            game.Press(Keys.Down);
            Assert.Equal("blip1", Cue.Played.Last().Name);
            game.Press(Keys.Enter);
            Assert.Equal("doubleblip", Cue.Played.Last().Name);
            Assert.True(game.IsExiting);
        }

        [Fact]
        public void TheCharacterSelectionBrowsesChoosesAndGoesBack()
        {
            TestGame game = new TestGame();
            BLCharSelector.Get().CurrentSelection = 0;
            game.Press(Keys.Enter);
            Assert.Equal(BricklikeGame.GameState.CHARACTER_SELECT, game.State);

            // The selection wraps: Left from 0 gives 3, and two Rights from 3 give 0 and then 1.
            game.Press(Keys.Left);
            Assert.Equal(3, BLCharSelector.Get().CurrentSelection);
            game.Press(Keys.Right);
            game.Press(Keys.Right);
            Assert.Equal(1, BLCharSelector.Get().CurrentSelection);

            // Escape and B both leave the selection for the title.
            game.Press(Keys.Escape);
            Assert.Equal(BricklikeGame.GameState.TITLE, game.State);
            game.Press(Keys.Enter);
            game.Press(Keys.B);
            Assert.Equal(BricklikeGame.GameState.TITLE, game.State);

            game.Press(Keys.Enter);
            // Enter chooses a character as A does.
            game.Press(Keys.Enter);
            Assert.Equal(BricklikeGame.GameState.STORY, game.State);
        }

        [Fact]
        public void TheStoryStartsARunWithTheChosenCharacter()
        {
            TestGame game = ToStory(2);
            Assert.Equal(BricklikeGame.GameState.STORY, game.State);
            Assert.Contains("treasure", string.Join(" ", game.Renderer.StoryLines));

            // A ends the story and starts the run; character 2 gives the player these stats and
            // Image 2.
            game.Step(Keys.A);
            Assert.Equal(BricklikeGame.GameState.PLAYING, game.State);
            BLPlayer p = Simulator.Player;
            Assert.Equal(new object[] { "Ada", "Chemist", 2, 8, 8, 10 }, new object[] { p.Name, p.Class, p.Image, p.Health, p.MaxHealth, p.MaxInventorySize });
            // The durations are doubles, so they are rounded to three places before comparing.
            Assert.Equal(new[] { 1.0, 0.7, 1.3 }, new[] { p.WalkDuration, p.PickupDuration, p.CreateDuration }.Select(d => Math.Round(d, 3)));
            Assert.Equal(new[] { (int)BLTile.TileType.ACID }, p.TileSpecialties);
            Assert.Equal(1, Simulator.CurrentLevel);
            Assert.Equal("Music/DungeonIntro", MediaPlayer.Current.Name);

            // The A that ended the story is still held: it must not also pick up
            game.Step(Keys.A);
            Assert.Null(p.LastAction);
        }

        [Fact]
        public void PlayAdvancesTheDungeonAndDrawsItWithTheHUD()
        {
            TestGame game = ToStory(3);
            // Enter ends the story as A does.
            game.Press(Keys.Enter);
            for (int i = 0; i < 30; i++)
                game.Step();

            // The expected 31/60 is one sixtieth more than the 30 Steps give, so the update in
            // which Enter starts play also advances the simulation.
            Assert.Equal(31 / 60.0, Simulator.SimTime, 3);
            Color[] scuba = new Color[32 * 32];
            ResourceCollector.Get().GetTexture("Sprites/Scuba").GetData(scuba);
            // The pixel at (470, 300) must match the top-left pixel of the chosen character's
            // sprite, Sprites/Scuba for character 3.
            Assert.Equal(scuba[0].PackedValue, game.Pixel(470, 300));
            Assert.Equal(0xFF202830, game.Pixel(1270, 10));
        }

        [Fact]
        public void DeathAndVictoryTellTheRunAndReturnToTheTitle()
        {
            TestGame game = ToStory(0);
            game.Press(Keys.Enter);
            // Hurt beyond the player's health moves the game to GAME_OVER without a Step in
            // between.
            Simulator.Player.Hurt(50);

            Assert.Equal(BricklikeGame.GameState.GAME_OVER, game.State);
            string text = string.Join(" ", game.Renderer.StoryLines);
            // The text gives the depth reached out of eight and the kill count taken from
            // Simulator.
            Assert.Contains("depth 1 of 8 after " + Simulator.Kills + " kills", text);
            game.Step();
            game.Press(Keys.A);
            Assert.Equal(BricklikeGame.GameState.TITLE, game.State);

            // VICTORY is entered directly; Enter leaves it for the title as A leaves the game over
            // screen.
            game.ChangeState(BricklikeGame.GameState.VICTORY);
            Assert.Contains("VICTORY", string.Join(" ", game.Renderer.StoryLines));
            game.Step();
            game.Press(Keys.Enter);
            Assert.Equal(BricklikeGame.GameState.TITLE, game.State);
        }

        [Fact]
        public void SettingsGetDefaultsAndAreSavedAtExitForTheNextStart()
        {
            File.Delete(SaveFile);
            TestGame game = new TestGame();
            // With no save file the game starts with sound and images enabled and SoundVolume at
            // 1.0.
            Assert.True(DataCollector.Get().GetBool("SoundEnabled"));
            Assert.True(DataCollector.Get().GetBool("ImagesEnabled"));
            Assert.Equal(1.0f, DataCollector.Get().GetFloat("SoundVolume"));

            DataCollector.Get().SetValue("MusicVolume", 0.25f);
            // Quit writes the settings to SaveFile, and the next TestGame reads MusicVolume back
            // from it.
            game.Quit();
            Assert.True(File.Exists(SaveFile));

            new TestGame();
            Assert.Equal(0.25f, DataCollector.Get().GetFloat("MusicVolume"));
            // Deleted again so later tests start from defaults.
            File.Delete(SaveFile);
        }

        [Fact]
        public void TheResourceCollectorKeepsEachTextureOnce()
        {
            new TestGame();
            ResourceCollector resources = ResourceCollector.Get();
            // A texture is loaded on its first GetTexture and the same object returned after that;
            // GetTextureFromFile caches by file path in the same way.
            Assert.False(resources.IsTextureLoaded("Items/Hammer"));
            Texture2D hammer = resources.GetTexture("Items/Hammer");
            Assert.Same(hammer, resources.GetTexture("Items/Hammer"));
            Assert.True(resources.IsTextureLoaded("Items/Hammer"));

            string file = Path.Combine(StorageContainer.TitleLocation, "Content/Items/GoldenShovel.png");
            Texture2D shovel = resources.GetTextureFromFile(file);
            Assert.Same(shovel, resources.GetTextureFromFile(file));
            Color[] pixels = new Color[shovel.Width * shovel.Height];
            shovel.GetData(pixels);
            Assert.Equal(0xFFFFD700, pixels[5].PackedValue);
        }
    }
}
