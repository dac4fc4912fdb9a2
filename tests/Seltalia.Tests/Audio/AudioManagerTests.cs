using System;
using System.Globalization;
using System.IO;
using NVorbis;
using Seltalia.Audio;
using Seltalia.Util.Configuration;
using SlimDX.DirectSound;
using Xunit;

namespace Seltalia.Tests.Audio
{
    /// <summary>
    /// Runs 002's AudioManager against the SlimDX stand-in, with an audio CSV and a configuration
    /// written into a temp folder. The AudioManager is static, so these tests share one class.
    /// </summary>
    public class AudioManagerTests : IDisposable
    {
        /// <summary>
        /// Read from the test output folder: it is copied into each temp folder, and VorbisReader
        /// also decodes it directly as the reference the buffer contents are compared against.
        /// </summary>
        private static readonly string TONE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Audio", "data", "tone.ogg");

        /// <summary>
        /// A new GUID per instance keeps each test's CSV, configuration and sound file apart from
        /// every other run.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "seltalia-audio-" + Guid.NewGuid().ToString("N"));
        private readonly Configuration config;
        private readonly AudioDomain domain;

        public AudioManagerTests()
        {
            Directory.CreateDirectory(folder);
            File.Copy(TONE, Path.Combine(folder, "tone.ogg"));
            // Two rows: fx_tone names the copied tone file at volume 0.5, while fx_gone names a
            // file "gone" that the folder never gets, so that id is defined but cannot be loaded.
            File.WriteAllText(Path.Combine(folder, "audio.csv"),
                              "audio_id,comment,filename,volume\r\nfx_tone,a sine,tone,0.5\r\nfx_gone,no file,gone,1\r\n");
            File.WriteAllText(Path.Combine(folder, "default.cfg"), "Audio.Volume.master = 1\nAudio.Volume.effect = 1\n");
            config = new Configuration(Path.Combine(folder, "default.cfg"), null);

            Assert.True(AudioManager.TryInitialize(new IntPtr(1), new ConfigVolumeController(config),
                                                   Path.Combine(folder, "audio.csv"), 1f));
            AudioManager.RegisterCategory("effect");
            // Without this handler a change to the effect volume would never reach playing
            // buffers, and CategoryVolumeFollowsTheConfiguration relies on it.
            config.AddDataChangedEventHandler("Audio.Volume.effect", AudioManager.UpdateCategoryVolumes);
            domain = AudioManager.CreateAudioDomain();
        }

        public void Dispose()
        {
            AudioManager.Deinitialize();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void InitializeReadsTheAudioDefinition()
        {
            Assert.Equal(2, AudioManager.AudioDefinition.Count);
            Assert.Equal(Tuple.Create("tone", 0.5f), AudioManager.AudioDefinition["fx_tone"]);
            Assert.Equal(Tuple.Create("gone", 1f), AudioManager.AudioDefinition["fx_gone"]);
            // A key for a category that was never registered makes the update throw rather than be
            // ignored.
            Assert.Throws<InvalidOperationException>(() => AudioManager.UpdateCategoryVolumes("Audio.Volume.tv", "1", "0"));
        }

        [Fact]
        public void PlayingAnOggFileDecodesItsSamplesIntoTheBuffer()
        {
            var sound = domain.Play("fx_tone", "effect");

            Assert.True(sound.Playing);
            var buffer = ((Sound)sound).Buffer;
            var bytes = new byte[buffer.SizeInBytes];
            buffer.Read(bytes, 0, LockFlags.EntireBuffer);
            using (var reader = new VorbisReader(TONE))
            {
                // TotalSamples counts per channel, so the interleaved array holds that count times
                // the channel count.
                var samples = new float[reader.TotalSamples * reader.Channels];
                Assert.Equal(samples.Length, reader.ReadSamples(samples, 0, samples.Length));
                // Each float sample becomes one 16-bit PCM value, so the buffer holds exactly two
                // bytes per sample.
                Assert.Equal(samples.Length * 2, bytes.Length);
                Assert.Equal(samples.Length / (float)reader.SampleRate, sound.Length, 3);
                for (int i = 0; i < samples.Length; i++)
                {
                    // Each little-endian 16-bit value at byte 2*i is scaled back by 32767 and must
                    // lie within 0.0001 of the float sample it came from.
                    Assert.InRange(BitConverter.ToInt16(bytes, 2 * i) / 32767f - samples[i], -0.0001f, 0.0001f);
                }
            }
        }

        [Fact]
        public void CategoryVolumeFollowsTheConfiguration()
        {
            var sound = domain.Play("fx_tone", true, "effect");
            var buffer = ((Sound)sound).Buffer;
            // The definition volume 0.5 is -6.02 dB.
            Assert.Equal(-602, buffer.Volume);

            // Setting the key fires the handler registered in the constructor, and the next assert
            // expects the buffer to be updated by the time the setter returns.
            config["Audio.Volume.effect"] = "0.1";

            // Definition 0.5 times effect 0.1 gives 0.05, and 20 * log10(0.05) = -26.02 dB, which
            // is -2602 in hundredths of a decibel.
            Assert.Equal(-2602, buffer.Volume);
        }

        [Fact]
        public void UnknownIdOrMissingFilePlaysNothing()
        {
            // fx_unknown is not in the definition at all, while fx_gone is defined but has no
            // file; both give null.
            Assert.Null(domain.Play("fx_unknown", "effect"));
            Assert.Null(domain.Play("fx_gone", "effect"));
        }

        /// <summary>
        /// Reads the volumes from the configuration on every call, so a changed value is seen at
        /// once. Parsing uses the invariant culture, so "0.1" parses the same under any system
        /// locale.
        /// </summary>
        private class ConfigVolumeController : IVolumeController
        {
            private readonly Configuration config;

            public ConfigVolumeController(Configuration config)
            {
                this.config = config;
            }

            public float GetMasterVolume()
            {
                return float.Parse(config["Audio.Volume.master"], CultureInfo.InvariantCulture);
            }

            public float GetCategoryVolume(string category)
            {
                return float.Parse(config["Audio.Volume." + category], CultureInfo.InvariantCulture);
            }
        }
    }
}
