/*
 * Opens a RIFF WAVE file and walks its chunks to take the PCM format, stopping at the data chunk
 * with the reader on the first sample. Read then hands out bytes until the data chunk's size is
 * used up, so chunks after it are never read as audio.
 */
using System;
using System.IO;
using System.Text;
using SlimDX.Multimedia;

namespace Seltalia.Audio.PcmStreams
{
    /// <summary>
    /// Reads the PCM data chunk of a RIFF WAVE file.
    /// </summary>
    public class WavePcmStream : PcmStream
    {
        private readonly BinaryReader reader;
        private long remaining;

        public WavePcmStream(string path)
        {
            reader = new BinaryReader(File.OpenRead(path));
            try
            {
                // The RIFF size is only checked for a negative value and is not used further.
                if (ReadId() != "RIFF" || reader.ReadInt32() < 0 || ReadId() != "WAVE")
                {
                    throw new InvalidDataException("Not a RIFF WAVE file: " + path);
                }
                while (true)
                {
                    var id = ReadId();
                    var size = reader.ReadInt32();
                    // The data chunk ends the walk, so a fmt chunk placed after it is never read
                    // and the check below throws.
                    if (id == "data")
                    {
                        remaining = size;
                        break;
                    }
                    if (id == "fmt ")
                    {
                        var tag = reader.ReadInt16();
                        var channels = reader.ReadInt16();
                        var samplesPerSecond = reader.ReadInt32();
                        // Average bytes per second and block alignment are skipped;
                        // CreatePcmFormat derives both from channels and bits.
                        reader.ReadInt32();
                        reader.ReadInt16();
                        var bitsPerSample = reader.ReadInt16();
                        if (tag != (short)WaveFormatTag.Pcm)
                        {
                            throw new InvalidDataException("Only PCM wave files are supported: " + path);
                        }
                        Format = CreatePcmFormat(channels, samplesPerSecond, bitsPerSample);
                        // Takes off the 16 bytes just read, so the seek below skips any extension.
                        // Example: size 18 leaves 2, which is even and needs no padding.
                        size -= 16;
                    }
                    // Chunks are padded to an even size.
                    reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
                if (Format == null)
                {
                    throw new InvalidDataException("Wave file without format chunk: " + path);
                }
            }
            catch
            {
                // The constructor is throwing, so no caller gets the object; the file is closed
                // here instead.
                reader.Dispose();
                throw;
            }
        }

        public override WaveFormat Format { get; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Limiting count to remaining keeps Read inside the data chunk. Once remaining is 0,
            // the count is 0 and Read returns 0.
            var read = reader.Read(buffer, offset, (int)Math.Min(count, remaining));
            remaining -= read;
            return read;
        }

        public override void Dispose()
        {
            reader.Dispose();
        }

        private string ReadId()
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
