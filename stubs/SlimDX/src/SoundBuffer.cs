// Stand-in for SlimDX DirectSound (not the real library): sound buffers keep the bytes written to them; the play cursor runs on the wall clock, nothing is heard.
using System;
using System.Diagnostics;
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    [Flags]
    public enum BufferFlags
    {
        None = 0,
        ControlVolume = 0x80,
        GlobalFocus = 0x8000,
        GetCurrentPosition2 = 0x10000
    }

    [Flags]
    public enum PlayFlags
    {
        None = 0,
        Looping = 1
    }

    [Flags]
    public enum LockFlags
    {
        None = 0,
        EntireBuffer = 2
    }

    [Flags]
    public enum BufferStatus
    {
        None = 0,
        Playing = 1,
        BufferLost = 2,
        Looping = 4
    }

    public class SoundBufferDescription
    {
        public WaveFormat Format { get; set; }
        public int SizeInBytes { get; set; }
        public BufferFlags Flags { get; set; }
    }

    public class SoundBuffer : IDisposable
    {
        private readonly byte[] data;
        private readonly int bytesPerSecond;
        private readonly Stopwatch clock = new Stopwatch();
        private int startPosition;
        private PlayFlags playFlags;

        protected SoundBuffer(DirectSound device, SoundBufferDescription description)
        {
            if (device == null || device.Disposed || description.Format == null || description.SizeInBytes <= 0)
            {
                throw new ArgumentException("Invalid sound buffer description");
            }
            data = new byte[description.SizeInBytes];
            bytesPerSecond = description.Format.AverageBytesPerSecond;
        }

        public int SizeInBytes => data.Length;
        /// <summary>
        /// Any value is stored without a check, unlike DirectSound, which takes volume only from
        /// -10000 to 0 hundredths of a decibel and only on a buffer created with ControlVolume.
        /// </summary>
        public int Volume { get; set; }
        public bool Disposed { get; private set; }

        public int CurrentPlayPosition
        {
            get
            {
                lock (data)
                {
                    if (!clock.IsRunning)
                    {
                        return startPosition;
                    }
                    var position = startPosition + (long)(clock.Elapsed.TotalSeconds * bytesPerSecond);
                    if ((playFlags & PlayFlags.Looping) != 0)
                    {
                        return (int)(position % data.Length);
                    }
                    if (position >= data.Length)
                    {
                        // A buffer that is not looping stops at its end.
                        clock.Stop();
                        startPosition = data.Length;
                        return startPosition;
                    }
                    return (int)position;
                }
            }
            set
            {
                lock (data)
                {
                    startPosition = Math.Max(0, Math.Min(value, data.Length));
                    if (clock.IsRunning)
                    {
                        clock.Restart();
                    }
                }
            }
        }

        public BufferStatus Status
        {
            get
            {
                lock (data)
                {
                    var position = CurrentPlayPosition;
                    if (!clock.IsRunning)
                    {
                        return BufferStatus.None;
                    }
                    return (playFlags & PlayFlags.Looping) != 0 ? BufferStatus.Playing | BufferStatus.Looping : BufferStatus.Playing;
                }
            }
        }

        public Result Write(byte[] source, int bufferOffset, LockFlags flags)
        {
            lock (data)
            {
                Array.Copy(source, 0, data, bufferOffset, Math.Min(source.Length, data.Length - bufferOffset));
                return Result.Ok;
            }
        }

        public Result Read(byte[] target, int bufferOffset, LockFlags flags)
        {
            lock (data)
            {
                Array.Copy(data, bufferOffset, target, 0, Math.Min(target.Length, data.Length - bufferOffset));
                return Result.Ok;
            }
        }

        // Playing goes on from the current position, as a buffer that is already playing does with new flags.
        public Result Play(int priority, PlayFlags flags)
        {
            // The priority is ignored here, unlike DirectSound, which accepts a nonzero priority
            // only on buffers created for deferred voice management.
            lock (data)
            {
                startPosition = CurrentPlayPosition;
                playFlags = flags;
                clock.Restart();
                return Result.Ok;
            }
        }

        public Result Stop()
        {
            lock (data)
            {
                startPosition = CurrentPlayPosition;
                clock.Reset();
                return Result.Ok;
            }
        }

        public void Dispose()
        {
            Stop();
            Disposed = true;
        }
    }

    public class SecondarySoundBuffer : SoundBuffer
    {
        public SecondarySoundBuffer(DirectSound device, SoundBufferDescription description)
            : base(device, description)
        {
        }
    }
}
