// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Audio and .Media): a sound
// device that reads no file and plays nothing aloud; it only keeps what is played.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }
        public void Update() { }
        /// <summary>
        /// Each call returns a fresh category, so a volume set through one is kept nowhere else,
        /// unlike XNA, where SetVolume changes the engine's named category.
        /// </summary>
        public AudioCategory GetCategory(string name) { return new AudioCategory(); }
    }

    public class AudioCategory
    {
        public float Volume;
        public void SetVolume(float volume) { Volume = volume; }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }
        public Cue GetCue(string name) { return new Cue(name); }
        public void PlayCue(string name) { GetCue(name).Play(); }
    }

    public class Cue
    {
        // Every cue played so far, in order.
        internal static List<Cue> Played = new List<Cue>();
        public string Name;
        public bool IsPlaying;

        internal Cue(string name) { Name = name; }
        public void Play() { IsPlaying = true; Played.Add(this); }
        public void Stop(AudioStopOptions options) { IsPlaying = false; }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        public string Name;
        internal Song(string name) { Name = name; }
    }

    public static class MediaPlayer
    {
        public static bool IsRepeating;
        public static float Volume = 1;
        public static MediaState State;
        internal static Song Current;

        public static void Play(Song song) { Current = song; State = MediaState.Playing; }
        public static void Stop() { State = MediaState.Stopped; }
    }
}
