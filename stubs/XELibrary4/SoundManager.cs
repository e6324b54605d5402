//-----------------------------------------------------------------------------
// SoundManager.cs
//
// REPLACEMENT for the outside XELibrary4 game-state library's sound manager:
// written from the game's calls, with only the members it uses. It hands on to
// MonoGame's SoundEffect. A sound bank is the folder of that name under the
// content folder, holding one folder per category ("Music", "Default"), each
// with one PCM .wav file per cue, read at run time with SoundEffect.FromStream.
//-----------------------------------------------------------------------------
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace XELibrary4
{
    /// <summary>
    /// Plays the cues of one sound bank and sets the volume of its categories.
    /// </summary>
    public sealed class SoundManager : GameComponent
    {
        #region Fields

        /// <summary>
        /// One playing or paused cue.
        /// </summary>
        sealed class PlayingCue
        {
            public string Name;
            public string Category;
            public SoundEffectInstance Instance;
        }

        readonly string soundBankName;
        readonly Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        readonly Dictionary<string, string> categories = new Dictionary<string, string>();
        readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
        readonly List<PlayingCue> playing = new List<PlayingCue>();

        #endregion

        #region Constructor and Loading

        public SoundManager(Game game, string soundBankName)
            : base(game)
        {
            this.soundBankName = soundBankName;
        }

        /// <summary>
        /// Loads every cue of the sound bank, learning its category from its folder.
        /// </summary>
        public override void Initialize()
        {
            string bank = Path.Combine(AppContext.BaseDirectory, Game.Content.RootDirectory, soundBankName);

            foreach (string categoryFolder in Directory.GetDirectories(bank))
            {
                string category = Path.GetFileName(categoryFolder);
                volumes[category] = 1f;

                foreach (string file in Directory.GetFiles(categoryFolder, "*.wav"))
                {
                    string cue = Path.GetFileNameWithoutExtension(file);
                    using (Stream stream = File.OpenRead(file))
                    {
                        sounds[cue] = SoundEffect.FromStream(stream);
                    }
                    categories[cue] = category;
                }
            }

            base.Initialize();
        }

        #endregion

        #region Cues

        /// <summary>
        /// Starts a new instance of the cue.
        /// </summary>
        public void Play(string cueName)
        {
            SoundEffect sound;
            if (!sounds.TryGetValue(cueName, out sound))
                throw new ArgumentException("No cue named \"" + cueName + "\" in " + soundBankName + ".");

            PlayingCue cue = new PlayingCue();
            cue.Name = cueName;
            cue.Category = categories[cueName];
            cue.Instance = sound.CreateInstance();
            cue.Instance.Volume = volumes[cue.Category];
            cue.Instance.Play();
            playing.Add(cue);
        }

        /// <summary>
        /// Stops every instance of the cue.
        /// </summary>
        public void Stop(string cueName)
        {
            StopWhere(cue => cue.Name == cueName);
        }

        public void StopAll()
        {
            StopWhere(cue => true);
        }

        /// <summary>
        /// True while an instance of the cue plays or is paused; false for a cue never played or
        /// finished.
        /// </summary>
        public bool IsPlaying(string cueName)
        {
            foreach (PlayingCue cue in playing)
            {
                if (cue.Name == cueName && cue.Instance.State != SoundState.Stopped)
                    return true;
            }
            return false;
        }

        void StopWhere(Predicate<PlayingCue> match)
        {
            foreach (PlayingCue cue in playing)
            {
                if (match(cue))
                    cue.Instance.Stop();
            }
            RemoveStopped();
        }

        void RemoveStopped()
        {
            playing.RemoveAll(cue =>
            {
                if (cue.Instance.State != SoundState.Stopped)
                    return false;
                cue.Instance.Dispose();
                return true;
            });
        }

        #endregion

        #region Categories

        /// <summary>
        /// Sets the volume, 0 to 1, of the category's cues, those playing now and those played
        /// later.
        /// </summary>
        public void SetVolume(string categoryName, float volume)
        {
            volume = MathHelper.Clamp(volume, 0f, 1f);
            volumes[categoryName] = volume;

            foreach (PlayingCue cue in playing)
            {
                if (cue.Category == categoryName)
                    cue.Instance.Volume = volume;
            }
        }

        public void PauseCategory(string categoryName)
        {
            foreach (PlayingCue cue in playing)
            {
                if (cue.Category == categoryName && cue.Instance.State == SoundState.Playing)
                    cue.Instance.Pause();
            }
        }

        public void ResumeCategory(string categoryName)
        {
            foreach (PlayingCue cue in playing)
            {
                if (cue.Category == categoryName && cue.Instance.State == SoundState.Paused)
                    cue.Instance.Resume();
            }
        }

        #endregion

        #region Updating

        /// <summary>
        /// Lets go of the cues that have finished.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            RemoveStopped();
            base.Update(gameTime);
        }

        #endregion
    }
}
