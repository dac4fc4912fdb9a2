/*
 * Base of the decoded audio sources: a subclass reports a WaveFormat and fills byte buffers until
 * Read returns 0. CreatePcmFormat builds the uncompressed format a subclass reports.
 */
using System;
using SlimDX.Multimedia;

namespace Seltalia.Audio.PcmStreams
{
    /// <summary>
    /// Decoded audio as interleaved PCM bytes in the given format. Read returns 0 at the end.
    /// </summary>
    public abstract class PcmStream : IDisposable
    {
        public abstract WaveFormat Format { get; }

        public abstract int Read(byte[] buffer, int offset, int count);

        public virtual void Dispose()
        {
        }

        protected static WaveFormat CreatePcmFormat(int channels, int samplesPerSecond, int bitsPerSample)
        {
            // Bytes per sample frame. Example: 2 channels of 16 bits give 4, so 44100 samples per
            // second give 176400 average bytes per second.
            var blockAlignment = (short)(channels * bitsPerSample / 8);
            return new WaveFormat
                   {
                       FormatTag = WaveFormatTag.Pcm,
                       Channels = (short)channels,
                       SamplesPerSecond = samplesPerSecond,
                       BitsPerSample = (short)bitsPerSample,
                       BlockAlignment = blockAlignment,
                       AverageBytesPerSecond = samplesPerSecond * blockAlignment
                   };
        }
    }
}
