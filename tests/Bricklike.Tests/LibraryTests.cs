/*
 * Checks the TalmeLix menus, saved data, colour helpers, texture-free sound code and music as the
 * game sets them up. Every test but the colour one first constructs a TestGame and then reaches
 * MenuManager, DataCollector and SoundManager through Get(). Menus are driven by filling
 * Keyboard.Held between Update calls, since Keyboard.GetState copies that set, and are checked by
 * the returned MenuItem, the last entry of Cue.Played and pixels read back through the game.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TalmeLix;
using Xunit;

namespace Bricklike.Tests
{
    // The TalmeLix library as the game loads it
    public class LibraryTests
    {
        /// <summary>
        /// Four children in order: a locked item, an ActionElement, a plain item and an image.
        /// GetItem(2) being the image shows the ActionElement is not an item of its own, and the
        /// first test shows its Action and Data are appended to the Secret item's lists after the
        /// item's own.
        /// </summary>
        const string TestMenus = @"<Menus>
  <Menu Name=""Vault"" X=""100"" Y=""100"" Width=""Auto"" Height=""Auto"" DefaultAction=""Leave"">
    <Item Text=""Secret"" Action=""Open"" Data=""vault"" Lock=""VaultKey"" Description=""A locked door"" />
    <ActionElement Action=""Play"" Data=""fanfare"" />
    <Item Text=""Plain"" Action=""Walk"" Description=""An open door"" />
    <Image X=""0"" Y=""80"" Asset=""Items/Hammer"" />
  </Menu>
</Menus>";

        static Menu LoadVault()
        {
            // LoadMenus takes a path, so the XML is written to a file first; every call overwrites
            // the same file.
            string file = Path.Combine(Path.GetTempPath(), "TestMenus.xml");
            File.WriteAllText(file, TestMenus);
            MenuManager.Get().LoadMenus(file);
            return MenuManager.Get().GetMenu("Vault");
        }

        // Lets go of every key for one update, then holds the key for the next
        static MenuItem Press(Menu menu, Keys key)
        {
            // Updating once with nothing held means the key is up in the update before the one
            // that sees it down.
            Keyboard.Held.Clear();
            menu.Update(new GameTime());
            Keyboard.Held.Add(key);
            MenuItem item = menu.Update(new GameTime());
            Keyboard.Held.Clear();
            return item;
        }

        // Draws the menu alone on a cleared screen and reads the pixels of one area
        static uint[] Drawn(TestGame game, Menu menu, Rectangle area)
        {
            // Black wherever the menu does not draw, so two reads of the same area differ only by
            // what the menu drew.
            game.GraphicsDevice.Clear(Color.Black);
            menu.Draw(new GameTime());
            uint[] pixels = new uint[area.Width * area.Height];
            // Row-major: i % Width is the column and i / Width the row; with Width 300, i = 605
            // reads (X + 5, Y + 2).
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = game.Pixel(area.X + i % area.Width, area.Y + i / area.Width);
            return pixels;
        }

        [Fact]
        public void ALockedItemIsRefusedAndMarkedUntilItsBoolIsSet()
        {
            TestGame game = new TestGame();
            Menu menu = LoadVault();
            MenuItem secret = menu.GetItem(0);
            // Item offsets are relative to MenuRect, so its origin is added; the area is 300
            // pixels wide and one line high.
            Rectangle line = new Rectangle(menu.MenuRect.X + secret.X, menu.MenuRect.Y + secret.Y, 300, menu.LineHeight);

            // Enter on a locked item returns no item and plays the error2 cue.
            Assert.Null(Press(menu, Keys.Enter));
            Assert.Equal("error2", Cue.Played.Last().Name);
            uint[] locked = Drawn(game, menu, line);

            // Setting the bool named by the item's Lock attribute unlocks it, and the same Enter
            // now returns the item with the doubleblip cue.
            DataCollector.Get().SetValue("VaultKey", true);
            Assert.Same(secret, Press(menu, Keys.Enter));
            Assert.Equal("doubleblip", Cue.Played.Last().Name);
            Assert.Equal(new[] { "Open", "Play" }, secret.Actions);
            Assert.Equal(new[] { "vault", "fanfare" }, secret.Datas);

            // " (Locked)" is drawn after the text, and only while locked
            uint[] open = Drawn(game, menu, line);
            // The column of each pixel that differs between the locked and unlocked drawings; all
            // must lie at or beyond the width of the item text in the menu font.
            int[] changed = Enumerable.Range(0, locked.Length).Where(i => locked[i] != open[i]).Select(i => i % line.Width).ToArray();
            Assert.NotEmpty(changed);
            Assert.True(changed.Min() >= game.Content.Load<SpriteFont>("Menu/MenuFont").MeasureString("Secret").X);
        }

        [Fact]
        public void TheCursorPicksTheDescriptionAndEscapeOrBGiveTheDefaultAction()
        {
            new TestGame();
            Menu menu = LoadVault();
            Assert.Equal("A locked door", menu.GetDescription());
            Press(menu, Keys.Down);
            Assert.Equal("An open door", menu.GetDescription());
            Assert.Equal("Walk", Press(menu, Keys.Enter).Actions[0]);

            // Escape gives a MenuItem carrying the menu's DefaultAction, with the error2 cue; B
            // gives the same.
            Assert.Equal("Leave", Press(menu, Keys.Escape).Actions[0]);
            Assert.Equal("error2", Cue.Played.Last().Name);
            Assert.Equal("Leave", Press(menu, Keys.B).Actions[0]);

            // Removing the first item moves the second up to the cursor's row
            menu.RemoveItem(menu.GetItem(0));
            Assert.Equal("Walk", Press(menu, Keys.Enter).Actions[0]);
            menu.Clear();
            Assert.Null(Press(menu, Keys.Enter));
        }

        [Fact]
        public void AnImageIsDrawnOnlyWhileImagesAreEnabled()
        {
            TestGame game = new TestGame();
            Menu menu = LoadVault();
            MenuItem image = menu.GetItem(2);
            Rectangle area = new Rectangle(menu.MenuRect.X + image.X, menu.MenuRect.Y + image.Y, 32, 32);
            uint hammer = 0xFFA0A0C0;

            // Every pixel of the area has the expected colour while images are enabled, and none
            // has it once ImagesEnabled is false.
            Assert.All(Drawn(game, menu, area), pixel => Assert.Equal(hammer, pixel));
            DataCollector.Get().SetValue("ImagesEnabled", false);
            Assert.DoesNotContain(hammer, Drawn(game, menu, area));
        }

        [Fact]
        public void SavedDataKeepsDefaultsIncrementsOnlyWhatExistsAndResets()
        {
            string file = ScreenTests.SaveFile;
            File.Delete(file);
            new TestGame();
            DataCollector data = DataCollector.Get();
            data.SetValue("Deaths", 2);
            // Increment adds one to a value that exists (2 becomes 3) and does nothing to one that
            // does not, so GetInt on Wins returns the given default 7.
            data.Increment("Deaths");
            data.Increment("Wins");
            Assert.Equal(3, data.GetInt("Deaths", 0));
            Assert.Equal(7, data.GetInt("Wins", 7));

            // A getter with a default stores it, so the calls without one on the next line read 7,
            // true, Bran and 0.5.
            data.GetBool("Hard", true);
            data.GetString("Hero", "Bran");
            data.GetFloat("Gamma", 0.5f);
            Assert.Equal(new object[] { 7, true, "Bran", 0.5f }, new object[] { data.GetInt("Wins"), data.GetBool("Hard"), data.GetString("Hero"), data.GetFloat("Gamma") });

            data.SaveData();
            Assert.True(File.Exists(file));
            // ResetData deletes the save file and drops every value, including the SoundEnabled
            // the game starts with, so getters without a default read 0 and false.
            data.ResetData();
            Assert.False(File.Exists(file));
            Assert.Equal(0, data.GetInt("Deaths"));
            Assert.False(data.GetBool("SoundEnabled"));
        }

        [Fact]
        public void ColorsAndVectorsAgreeAndPalettesAppendNewColorsInReadingOrder()
        {
            Color color = Color.Black;
            // Each channel is scaled by 255: 0.6 gives 153 and 0.2 gives 51; ColorToVec3 divides
            // back to the same floats.
            Utilities.BuildColor(1.0f, 0.6f, 0.2f, 1.0f, ref color);
            Assert.Equal(new Color(255, 153, 51), color);
            Vector3 vec = Utilities.ColorToVec3(color);
            Assert.Equal(new[] { 1.0f, 0.6f, 0.2f }, new[] { vec.X, vec.Y, vec.Z });
            // Components are clamped before scaling: 2.0 gives 255 and -1.0 gives 0.
            Assert.Equal(new Color(255, 0, 51), Utilities.Vec3ToColor(new Vector3(2.0f, -1.0f, 0.2f)));

            Color red = Color.Red, white = Color.White, gray = Color.Gray, blue = Color.DarkBlue;
            Texture2D image = new Texture2D(null, 3, 2);
            // SetData fills rows in order: the top row is red, blue, white and the bottom row
            // gray, gray, red.
            image.SetData(new[] { red, blue, white, gray, gray, red });
            int[,] grid = null;
            Color[] palette = { blue };
            // Colours are looked up in the given palette and new ones appended as first met, so
            // blue keeps index 0 and red, white and gray get 1, 2 and 3. The grid is indexed [x,
            // y]: column 0 holds red then gray, giving { 1, 3 }.
            Utilities.PalettizeBitmap(image, ref grid, ref palette);
            Assert.Equal(new[] { blue, red, white, gray }, palette);
            Assert.Equal(new[,] { { 1, 3 }, { 0, 3 }, { 2, 1 } }, grid);

            // A palette longer than the image, and a colour new to it
            Texture2D dot = new Texture2D(null, 1, 1);
            dot.SetData(new[] { Color.Black });
            // The grid is replaced by one sized to the new image, while the palette keeps its
            // colours and gains black at index 4.
            Utilities.PalettizeBitmap(dot, ref grid, ref palette);
            Assert.Equal(new[] { blue, red, white, gray, Color.Black }, palette);
            Assert.Equal(new[,] { { 4 } }, grid);
        }

        [Fact]
        public void SoundsRepeatOnceAndStop()
        {
            new TestGame();
            SoundManager sound = SoundManager.Get();
            // Counted relative to the cues already recorded, so earlier tests do not matter.
            int played = Cue.Played.Count(cue => cue.Name == "hum");
            sound.RepeatSound("hum");
            // A second RepeatSound for a sound already repeating starts no new cue.
            sound.RepeatSound("hum");
            Assert.Equal(played + 1, Cue.Played.Count(cue => cue.Name == "hum"));
            Assert.True(sound.IsRepeatingSoundPlaying("hum"));

            sound.StopSound("hum");
            Assert.False(sound.IsRepeatingSoundPlaying("hum"));
            sound.StopSound("never played");
        }

        [Fact]
        public void MusicMovesOnFromFinishedSectionsLoopsAndFollowsTheSettings()
        {
            new TestGame();
            SoundManager sound = SoundManager.Get();
            // Update starts the Dungeon intro; each MediaPlayer.Stop ends the current section, and
            // the next Update moves from the intro to the loop and then restarts the loop.
            sound.PlayMusic("Dungeon");
            sound.Update(new GameTime());
            Assert.Equal("Music/DungeonIntro", MediaPlayer.Current.Name);
            MediaPlayer.Stop();
            sound.Update(new GameTime());
            Assert.Equal("Music/DungeonLoop", MediaPlayer.Current.Name);
            MediaPlayer.Stop();
            sound.Update(new GameTime());
            Assert.Equal(new object[] { "Music/DungeonLoop", MediaState.Playing }, new object[] { MediaPlayer.Current.Name, MediaPlayer.State });

            DataCollector.Get().SetValue("MusicVolume", 0.375f);
            sound.Update(new GameTime());
            Assert.Equal(0.375f, MediaPlayer.Volume);

            // Music is stopped first, so the Stopped state checked below shows that PlayMusic
            // started nothing while sound is disabled.
            sound.StopMusic();
            DataCollector.Get().SetValue("SoundEnabled", false);
            sound.PlayMusic("Title");
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
        }
    }
}
