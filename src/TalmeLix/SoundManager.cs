/*
 * Plays sound effects through an XACT audio engine and music through MediaPlayer, with most
 * playback gated by the "SoundEnabled" flag read from DataCollector. One shared instance comes
 * from Get, and the playback methods do nothing until LoadContent sets Initialized. LoadMusic
 * depends on the SongMap that LoadContent creates, so LoadContent must run first. LoadMusic reads
 * songs from XML as lists of segments. PlayMusic starts segment 0, and Update, called each frame,
 * moves to the next segment whenever MediaPlayer stops, wrapping back to LoopIndex after the last
 * one. Looping effects are tracked by name in SoundMap so they can be queried or stopped later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml; 

namespace TalmeLix
{
    /// <summary>
    /// One song split into ordered segments; Progress is the segment now playing. For example, with
    /// 4 segments and LoopIndex 1, playback runs 0,1,2,3,1,2,3 and so on.
    /// </summary>
    class SongData
    {
        public String Name;
        public List<Song> Segments;
        public int LoopIndex;
        public int Progress;
    }

    // Somewhat of a singleton class for the sound effects.
    class SoundManager
    {
        /// <summary>
        /// Created on first call to Get and shared after that.
        /// </summary>
        private static SoundManager Self;
        
        private AudioEngine Engine;
        private WaveBank Waves;
        private SoundBank Sounds;
        private AudioCategory DefaultCategory;
        private Dictionary <string, SongData> SongMap;
        /// <summary>
        /// Holds the most recent cue started by RepeatSound for each sound name.
        /// </summary>
        private Dictionary <string, Cue> SoundMap;

        private SongData       CurrentSong;
        private bool           Initialized;

        /// <summary>
        /// Private so that instances are only made through Get.
        /// </summary>
        private SoundManager()
        {
        }

        public void LoadContent(string XGSPath, string wavePath, string soundPath)
        {
            // The engine is created first because the wave and sound banks both take it.
            Engine = new AudioEngine(XGSPath);
            Waves  = new WaveBank(Engine, wavePath);
            Sounds = new SoundBank(Engine, soundPath);

            DefaultCategory = Engine.GetCategory("Default");
            SongMap = new Dictionary<string, SongData>();
            SoundMap = new Dictionary<string, Cue>();
            // Repeat is off so that a finished segment leaves the player Stopped, which is the
            // signal Update uses to advance.
            MediaPlayer.IsRepeating = false;
            Initialized = true;

            
        }

        public static SoundManager Get()
        {
            if (Self == null)
            {
                Self = new SoundManager();
            }
            return Self;
        }

        /// <summary>
        /// Volume is reapplied on every call, so settings changes take effect without any other
        /// call.
        /// </summary>
        public void Update(GameTime time)
        {
            if (DataCollector.Get().GetBool("SoundEnabled") && Initialized)
            {
                UpdateVolume();
                Engine.Update();
                // StopMusic clears CurrentSong, so a deliberate stop is not mistaken for a
                // finished segment.
                if (CurrentSong != null && MediaPlayer.State == MediaState.Stopped)
                {
                    CurrentSong.Progress++;
                    // With 3 segments and LoopIndex 1, Progress goes 2 to 3, fails the bound and
                    // is reset to 1.
                    if (CurrentSong.Progress >= CurrentSong.Segments.Count)
                    {
                        CurrentSong.Progress = CurrentSong.LoopIndex;
                    }
                    MediaPlayer.Play(CurrentSong.Segments[CurrentSong.Progress]);
                }
            }
        }

        public void PlaySound(String sound)
        {
            if (DataCollector.Get().GetBool("SoundEnabled") && Initialized)
            {
                Sounds.PlayCue(sound);
            }
        }

        /// <summary>
        /// A fresh cue is fetched only when the name is untracked or its tracked cue has finished,
        /// so calling this every frame keeps a single instance playing.
        /// </summary>
        public void RepeatSound(String sound)
        {
            if (DataCollector.Get().GetBool("SoundEnabled") && Initialized)
            {
                Cue currentSound = null;
                try
                {
                    currentSound = SoundMap[sound];
                    if (currentSound != null && !currentSound.IsPlaying)
                    {
                        currentSound = Sounds.GetCue(sound);
                        SoundMap[sound] = currentSound;
                        currentSound.Play();
                    }
                }
                catch (KeyNotFoundException)
                {
                    currentSound = Sounds.GetCue(sound);
                    SoundMap[sound] = currentSound;
                    currentSound.Play();
                }
            }
        }

        /// <summary>
        /// Returns false when sound is disabled or the name was never started by RepeatSound.
        /// </summary>
        public bool IsRepeatingSoundPlaying(String sound)
        {
            if (DataCollector.Get().GetBool("SoundEnabled") && Initialized)
            {
                try
                {
                    return SoundMap[sound].IsPlaying;
                }
                catch (KeyNotFoundException)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only Initialized, so a sound can still be stopped after sound is disabled;
        /// unknown names are ignored.
        /// </summary>
        public void StopSound(String sound)
        {
            if (Initialized)
            {
                try
                {
                    SoundMap[sound].Stop(AudioStopOptions.AsAuthored);
                }
                catch (KeyNotFoundException)
                {
                }
            }
        }

        public void PlayMusic(String songName)
        {
            if (!(DataCollector.Get().GetBool("SoundEnabled") && Initialized))
            {
                return;
            }
            // Stopping first clears CurrentSong, so an unknown name below leaves no music playing.
            if (CurrentSong != null)
            {
                StopMusic();
            }
            try
            {
                CurrentSong = SongMap[songName];
            }
            catch (KeyNotFoundException)
            {
                return;
            }
            CurrentSong.Progress = 0;
            MediaPlayer.Play(CurrentSong.Segments[CurrentSong.Progress]);
        }

        public void StopMusic()
        {
            if (Initialized)
            {
                MediaPlayer.Stop();
                CurrentSong = null;
            }

        }

        /// <summary>
        /// A Song element with a Name attribute begins a new entry in SongMap, and a repeated Name
        /// makes Add throw. Each Section's ContentName is loaded and appended to the current song.
        /// Elements that come before any Song are ignored.
        /// </summary>
        public void LoadMusic(String filename, ContentManager content)
        {
            XmlTextReader reader = new XmlTextReader(filename);
            // With no resolver, external resources referenced by the file are not fetched.
            reader.XmlResolver = null;
            SongData currentSong = null;

            using (reader)
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "Song")
                    {
                        currentSong = new SongData();
                        currentSong.Segments = new List<Song>();
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "Name")
                            {
                                currentSong.Name = reader.Value;
                            }
                        }

                        SongMap.Add(currentSong.Name, currentSong);

                    }
                    else if (reader.Name == "LoopStart")
                    {
                        if (currentSong != null)
                        {
                            // The loop starts at the next segment to be added; after two Sections,
                            // LoopIndex becomes 2.
                            currentSong.LoopIndex = currentSong.Segments.Count;
                        }
                    }
                    else if (reader.Name == "Section")
                    {

                        if (currentSong != null)
                        {
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.Name == "ContentName")
                                {
                                    currentSong.Segments.Add(content.Load<Song>(reader.Value));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Effect volume goes to the engine's Default category and music volume goes to
        /// MediaPlayer.
        /// </summary>
        public void UpdateVolume()
        {
            if (Initialized)
            {
                float volume;
                volume = DataCollector.Get().GetFloat("SoundVolume");
                DefaultCategory.SetVolume(volume);
                volume = DataCollector.Get().GetFloat("MusicVolume");
                MediaPlayer.Volume = volume;
            }

        }

    }
}
