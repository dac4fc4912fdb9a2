/*
 * Decodes an Ogg Vorbis file with NVorbis and converts its float samples to little-endian signed
 * 16 bit PCM on each Read. One float buffer is kept and only grows, so it is reused across calls.
 */
using System;
using NVorbis;
using SlimDX.Multimedia;

namespace Seltalia.Audio.PcmStreams
{
    /// <summary>
    /// Decodes an Ogg Vorbis file through NVorbis into 16 bit PCM.
    /// </summary>
    public class OggVorbisPcmStream : PcmStream
    {
        private readonly VorbisReader reader;
        private float[] samples = new float[0];

        public OggVorbisPcmStream(string path)
        {
            reader = new VorbisReader(path);
            Format = CreatePcmFormat(reader.Channels, reader.SampleRate, 16);
        }

        public override WaveFormat Format { get; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Whole sample frames only, so that channels stay interleaved across calls.
            var wanted = count / 2;
            // Example: count 4098 with 2 channels gives 2049 samples, trimmed to 2048, so 4096
            // bytes are filled.
            wanted -= wanted % reader.Channels;
            if (samples.Length < wanted)
            {
                samples = new float[wanted];
            }
            var read = reader.ReadSamples(samples, 0, wanted);
            for (int i = 0; i < read; i++)
            {
                // Clamping keeps samples outside -1..1 from wrapping: 1.2 scales to 39320 and
                // becomes 32767 rather than a negative short.
                var value = (int)Math.Round(samples[i] * 32767f);
                value = Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
                buffer[offset + 2 * i] = (byte)value;
                buffer[offset + 2 * i + 1] = (byte)(value >> 8);
            }
            // Two bytes per sample; 0 once the reader has nothing left, which ends the caller's
            // read loop.
            return read * 2;
        }

        public override void Dispose()
        {
            reader.Dispose();
        }
    }
}
