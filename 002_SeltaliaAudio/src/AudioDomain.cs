using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Seltalia.Util.LogSystem;

namespace Seltalia.Audio
{
    /// <summary>
    /// A group of sounds that is disposed together. A timer watches its sounds for loops, fades
    /// and their end.
    /// </summary>
    public class AudioDomain : IDisposable
    {
        private const int UPDATE_INTERVAL_MS = 20;

        internal readonly Object Sync = new Object();
        private readonly List<Sound> sounds = new List<Sound>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Timer timer;
        private double lastUpdate;

        internal AudioDomain()
        {
            timer = new Timer(Update, null, UPDATE_INTERVAL_MS, UPDATE_INTERVAL_MS);
        }

        /// <summary>
        /// Plays the sound once.
        /// </summary>
        public ISound Play(string audioId, string category)
        {
            return Play(audioId, 0u, category);
        }

        public ISound Play(string audioId, bool looped, string category, float volume = 1f)
        {
            return Play(audioId, looped ? (uint?)null : 0u, category, volume);
        }

        /// <summary>
        /// Looks the id up in the audio definition. Returns null, with a warning, for an unknown id
        /// or a missing file.
        /// </summary>
        public ISound Play(string audioId, uint? repetitions, string category, float volume = 1f)
        {
            Tuple<string, float> definition;
            if (!AudioManager.AudioDefinition.TryGetValue(audioId, out definition))
            {
                Logging.Warn("Unknown audio id '{0}'", audioId);
                return null;
            }
            return PlayPath(audioId, repetitions, category, volume, false, definition.Item2,
                            Path.Combine(AudioManager.BaseAudioPath, definition.Item1));
        }

        /// <summary>
        /// Plays the file at path (without extension) directly. definitionVolume takes the place
        /// of the volume that the audio definition gives.
        /// </summary>
        public ISound PlayPath(string audioId, uint? repetitions, string category, float volume, bool paused,
                               float definitionVolume, string path)
        {
            var pcmStream = AudioManager.GetPcmStream(path, string.Empty);
            if (pcmStream == null)
            {
                Logging.Warn("No audio file for '{0}' at '{1}'", audioId, path);
                return null;
            }

            Sound sound;
            using (pcmStream)
            {
                sound = new Sound(this, pcmStream, definitionVolume);
            }
            lock (Sync)
            {
                sound.Repetitions = repetitions;
                sound.Category = category;
                sound.Volume = volume;
                sounds.Add(sound);
                if (!paused)
                {
                    sound.Play();
                }
            }
            return sound;
        }

        internal void UpdateCategoryVolume(string category)
        {
            lock (Sync)
            {
                foreach (var sound in sounds)
                {
                    if ("master" == category || sound.Category == category)
                    {
                        sound.UpdateVolume();
                    }
                }
            }
        }

        internal void Remove(Sound sound)
        {
            lock (Sync)
            {
                sounds.Remove(sound);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
            lock (Sync)
            {
                foreach (var sound in sounds.ToArray())
                {
                    sound.Dispose();
                }
            }
        }

        private void Update(object state)
        {
            lock (Sync)
            {
                var now = clock.Elapsed.TotalSeconds;
                var elapsed = (float)(now - lastUpdate);
                lastUpdate = now;
                // A copy, because sounds that dispose themselves leave the list.
                try
                {
                    foreach (var sound in sounds.ToArray())
                    {
                        sound.Update(elapsed);
                    }
                }
                catch (Exception e)
                {
                    // An exception left on the timer thread would end the process.
                    Logging.Error(e);
                }
            }
        }
    }
}
