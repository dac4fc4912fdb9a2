/*
 * Reads a PcmStream to its end into one DirectSound buffer. Play, Pause, the fades and the setters
 * take the owning AudioDomain's Sync lock. AudioDomain's timer calls Update under that lock: it
 * advances fades, counts wraps of the play cursor as finished passes and clears the looping flag
 * once the repetitions are used up. It also notices the stop and disposes the sound if
 * DisposeOnFinished is set.
 */
using System;
using System.IO;
using Seltalia.Audio.PcmStreams;
using SlimDX.DirectSound;

namespace Seltalia.Audio
{
    /// <summary>
    /// A sound decoded whole into one device buffer. Repetitions left play with the looping flag;
    /// the last pass plays without it, so the buffer stops at its end.
    /// </summary>
    internal class Sound : IInternalSound
    {
        private readonly int bytesPerSecond;
        private readonly int blockAlignment;
        private readonly float definitionVolume;
        private float volume = 1f;
        private float fadeFactor = 1f;
        private float fadeStep;
        private string category;
        private uint? repetitions;
        private uint loopsDone;
        /// <summary>
        /// Play cursor seen at the last Update; a smaller cursor now means the buffer wrapped.
        /// </summary>
        private int lastPosition;
        /// <summary>
        /// Set by Play, cleared by Pause, by the end of playback and by Dispose; Update does
        /// nothing while it is false.
        /// </summary>
        private bool started;

        internal Sound(AudioDomain audioDomain, PcmStream pcmStream, float definitionVolume)
        {
            AudioDomain = audioDomain;
            this.definitionVolume = definitionVolume;
            bytesPerSecond = pcmStream.Format.AverageBytesPerSecond;
            blockAlignment = pcmStream.Format.BlockAlignment;

            byte[] data;
            using (var memory = new MemoryStream())
            {
                var chunk = new byte[65536];
                int read;
                // The whole stream is read into memory before the buffer is created. The stream is
                // not disposed here; PlayPath's using block does that.
                while ((read = pcmStream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    memory.Write(chunk, 0, read);
                }
                data = memory.ToArray();
            }

            // GetCurrentPosition2 asks for an accurate play cursor, which the loop counting relies
            // on. GlobalFocus keeps the sound audible when the window loses focus.
            Buffer = new SecondarySoundBuffer(AudioManager.Device, new SoundBufferDescription
                                                                   {
                                                                       Format = pcmStream.Format,
                                                                       SizeInBytes = data.Length,
                                                                       Flags = BufferFlags.ControlVolume | BufferFlags.GlobalFocus |
                                                                               BufferFlags.GetCurrentPosition2
                                                                   });
            Buffer.Write(data, 0, LockFlags.EntireBuffer);
        }

        internal SecondarySoundBuffer Buffer { get; }

        public AudioDomain AudioDomain { get; }
        public bool IsDisposed { get; private set; }
        public bool DisposeOnFinished { get; set; }
        public event SoundEventHandler OnLoop;

        public uint? Repetitions
        {
            get { return repetitions; }
            set
            {
                lock (AudioDomain.Sync)
                {
                    repetitions = value;
                    if (started)
                    {
                        // Play on a running buffer only changes its flags, so a new repetition
                        // count takes effect without a restart.
                        Buffer.Play(0, LoopFlags);
                    }
                }
            }
        }

        public float Volume
        {
            get { return volume; }
            set
            {
                lock (AudioDomain.Sync)
                {
                    volume = value;
                    UpdateVolume();
                }
            }
        }

        public string Category
        {
            get { return category; }
            set
            {
                lock (AudioDomain.Sync)
                {
                    category = value;
                    UpdateVolume();
                }
            }
        }

        /// <summary>
        /// Seconds.
        /// </summary>
        public float Length => Buffer.SizeInBytes / (float)bytesPerSecond;

        /// <summary>
        /// Seconds. A position past the end wraps around.
        /// </summary>
        public float Position
        {
            get { return Buffer.CurrentPlayPosition / (float)bytesPerSecond; }
            set
            {
                lock (AudioDomain.Sync)
                {
                    var bytes = (long)(value * bytesPerSecond) % Buffer.SizeInBytes;
                    // lastPosition moves with the cursor, so a backward jump is not counted as a
                    // loop. Example: 2.5 s at 176400 bytes per second in a 352800-byte buffer
                    // gives 441000 % 352800 = 88200.
                    Buffer.CurrentPlayPosition = lastPosition = (int)(bytes - bytes % blockAlignment);
                }
            }
        }

        public bool Playing => !IsDisposed && (Buffer.Status & BufferStatus.Playing) != 0;

        /// <summary>
        /// Repetitions counts extra passes. Example: with 2, the first wrap leaves looping on. The
        /// second wrap turns it off, so the sound plays three times; 0 plays once, and null loops
        /// without end.
        /// </summary>
        private PlayFlags LoopFlags => repetitions == null || loopsDone < repetitions ? PlayFlags.Looping : PlayFlags.None;

        public void Play()
        {
            lock (AudioDomain.Sync)
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("Sound");
                }
                // A sound that has played to its end starts over.
                if (Buffer.CurrentPlayPosition >= Buffer.SizeInBytes)
                {
                    Buffer.CurrentPlayPosition = 0;
                    // Resetting the count gives the restarted sound all its repetitions again.
                    loopsDone = 0;
                }
                lastPosition = Buffer.CurrentPlayPosition;
                Buffer.Play(0, LoopFlags);
                started = true;
            }
        }

        public void Pause()
        {
            lock (AudioDomain.Sync)
            {
                Buffer.Stop();
                started = false;
                // Clearing fadeStep stops a running fade; the fade factor stays where it was.
                fadeStep = 0;
            }
        }

        /// <summary>
        /// Fades from silence to the full volume within time seconds, starting playback.
        /// </summary>
        public void FadeIn(float time)
        {
            lock (AudioDomain.Sync)
            {
                // A time of zero or less sets full volume at once. Example: time 2 gives 0.5 per
                // second, so the factor rises by 0.01 on each 20 ms update.
                fadeFactor = time > 0 ? 0f : 1f;
                fadeStep = time > 0 ? 1f / time : 0f;
                UpdateVolume();
                Play();
            }
        }

        /// <summary>
        /// Fades to silence within time seconds and pauses then.
        /// </summary>
        public void FadeOut(float time)
        {
            lock (AudioDomain.Sync)
            {
                if (time <= 0)
                {
                    Pause();
                    return;
                }
                // Update pauses the sound when the factor reaches 0 and then sets it back to 1, so
                // the next Play is audible.
                fadeStep = -1f / time;
            }
        }

        /// <summary>
        /// The effective volume is the product of the sound's, the definition's, the category's and
        /// the master volume, set on the buffer in hundredths of a decibel.
        /// </summary>
        public void UpdateVolume()
        {
            var controller = AudioManager.VolumeController;
            var linear = volume * definitionVolume * fadeFactor * controller.GetMasterVolume() *
                         controller.GetCategoryVolume(category);
            // Example: linear 0.5 gives 2000·log10(0.5) ≈ -602, that is -6 dB. At or below 0.0001
            // the buffer is set to -10000, so log10 of zero is never taken. Products above 1 are
            // capped at 0.
            Buffer.Volume = linear <= 0.0001f ? -10000 : Math.Max(-10000, Math.Min(0, (int)(2000 * Math.Log10(linear))));
        }

        internal void Update(float elapsed)
        {
            // AudioDomain calls this under Sync, so the fields are used without a lock of their
            // own.
            if (IsDisposed || !started)
            {
                return;
            }

            if (fadeStep != 0)
            {
                fadeFactor = Math.Max(0f, Math.Min(1f, fadeFactor + fadeStep * elapsed));
                if (fadeFactor >= 1f && fadeStep > 0)
                {
                    fadeStep = 0;
                }
                else if (fadeFactor <= 0f)
                {
                    // Pause also clears started, so the return below skips the end and loop
                    // checks.
                    Pause();
                    fadeFactor = 1f;
                }
                UpdateVolume();
                if (!started)
                {
                    return;
                }
            }

            // The buffer has stopped on its own at the end of a non-looping pass. Clearing started
            // makes this run once.
            if ((Buffer.Status & BufferStatus.Playing) == 0)
            {
                started = false;
                if (DisposeOnFinished)
                {
                    Dispose();
                }
                return;
            }

            var position = Buffer.CurrentPlayPosition;
            if (position < lastPosition)
            {
                loopsDone++;
                OnLoop?.Invoke(this, new SoundEventArgs());
                // loopsDone has just grown; once the repetitions are used up, the flag is dropped
                // so the buffer stops at the end of this pass.
                if (LoopFlags == PlayFlags.None)
                {
                    Buffer.Play(0, PlayFlags.None);
                }
            }
            lastPosition = position;
        }

        public void Dispose()
        {
            lock (AudioDomain.Sync)
            {
                if (IsDisposed)
                {
                    return;
                }
                IsDisposed = true;
                started = false;
                Buffer.Dispose();
                // AudioDomain's Update and Dispose loop over copies of the list, so a removal
                // during their loops leaves those loops intact. The nested lock is the same Sync
                // monitor, which the thread already holds.
                AudioDomain.Remove(this);
            }
        }
    }
}
