/*
 * Owns the process-wide DirectSound device and the shared audio state. TryInitialize opens the
 * device at priority level, reads the CSV audio definition into a map of id to filename and
 * volume, and registers the music category and the Ogg and wave stream builders. Callers then
 * create audio domains, which the manager tracks so that UpdateCategoryVolumes can push volume
 * changes to each of them and Deinitialize can dispose them. The category and builder collections
 * are replaced by fresh copies on each registration, so GetPcmStream can walk the builders without
 * the lock. Deinitialize clears the state again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Seltalia.Audio.PcmStreamBuilders;
using Seltalia.Audio.PcmStreams;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using SlimDX;
using SlimDX.DirectSound;

namespace Seltalia.Audio
{
    public static class AudioManager
    {
        /// <summary>
        /// Category name registered automatically by TryInitialize.
        /// </summary>
        public const string MUSIC = "music";

        /// <summary>
        /// Guards every write to the static state. Monitor locks are reentrant, so TryInitialize
        /// can call RegisterCategory and RegisterPcmStreamBuilder while already holding it.
        /// </summary>
        private static readonly Object SYNC = new Object();
        private const string BASE_AUDIO_CONFIG_KEY = "Audio.Volume.";

        internal static IVolumeController VolumeController { get; private set; }
        internal static DirectSound Device { get; private set; }
        internal static string BaseAudioPath { get; private set; }
        internal static float MusicCrossfadeTime { get; private set; }
        /// <summary>
        /// Maps each audio id to its filename and volume as read from the definition CSV; only rows
        /// with a parseable volume are present.
        /// </summary>
        internal static Dictionary<string, Tuple<String, float>> AudioDefinition { get; private set; }

        private static List<AudioDomain> audioDomains;
        private static HashSet<string> registeredCategories;
        private static List<IPcmStreamBuilder> pcmStreamBuilders;

        /// <summary>
        /// Returns false if the cooperative level cannot be set or if any later step throws, such
        /// as a missing or malformed definition file; in both cases the device is disposed and
        /// Device is null.
        /// </summary>
        public static bool TryInitialize(IntPtr windowHandle, IVolumeController volumeController,
                                         string audioDefinitionCsv,
                                         float musicCrossfadeTime)
        {
            lock (SYNC)
            {
                Device = new DirectSound();
                try
                {
                    var result = Device.SetCooperativeLevel(windowHandle, CooperativeLevel.Priority);
                    if (result.IsFailure)
                    {
                        result.LoggingWarn();
                        Device.Dispose();
                        Device = null;
                        return false;
                    }

                    VolumeController = volumeController;
                    // Only the directory part of the CSV path is kept.
                    BaseAudioPath = Path.GetDirectoryName(audioDefinitionCsv);
                    MusicCrossfadeTime = musicCrossfadeTime;

                    // These must exist before the registrations below, which read and copy them.
                    audioDomains = new List<AudioDomain>();
                    registeredCategories = new HashSet<string>();
                    pcmStreamBuilders = new List<IPcmStreamBuilder>();

                    AudioDefinition = ParseAudioDefinition(audioDefinitionCsv);

                    RegisterCategory(MUSIC);

                    // Registration order is lookup order in GetPcmStream, so an .ogg file that
                    // exists and opens wins over the wave builder.
                    RegisterPcmStreamBuilder(new OggVorbisPcmStreamBuilder());
                    RegisterPcmStreamBuilder(new WavePcmStreamBuilder());
                    return true;
                }
                catch (Exception e)
                {
                    Device.Dispose();
                    Device = null;
                    Logging.Warn(e, "Could not initialize DirectSound");
                    return false;
                }
            }
        }

        /// <summary>
        /// Rejects names that differ from their trimmed lower-case form or that contain a dot. A
        /// dot would make the name unreachable from UpdateCategoryVolumes, which keys on the text
        /// after the last dot. Registering an existing name does nothing.
        /// </summary>
        public static void RegisterCategory(string category)
        {
            if (category != category.Trim().ToLower() || category.Contains('.') || category.Contains(' ')
                && string.IsNullOrEmpty(category))
            {
                throw new ApplicationException("Invalid audio category name");
            }

            lock (SYNC)
            {
                if (registeredCategories.Contains(category))
                {
                    return;
                }

                // The set is copied and the field swapped rather than mutated. The barrier orders
                // the copy's writes before the swap, so a reader outside the lock sees either the
                // old set or the full new one.
                var newRegisteredCategories = new HashSet<string>(registeredCategories) { category };
                Thread.MemoryBarrier();
                registeredCategories = newRegisteredCategories;
            }
        }

        public static void RegisterPcmStreamBuilder(IPcmStreamBuilder pcmStreamBuilder)
        {
            lock (SYNC)
            {
                // Duplicates are detected by the list's default equality, and a builder already
                // present is ignored.
                if (pcmStreamBuilders.Contains(pcmStreamBuilder))
                {
                    return;
                }

                // Same copy-and-swap as in RegisterCategory, which lets GetPcmStream iterate the
                // list without locking.
                var newPcmStreamBuilders = new List<IPcmStreamBuilder>(pcmStreamBuilders) { pcmStreamBuilder };
                Thread.MemoryBarrier();
                pcmStreamBuilders = newPcmStreamBuilders;
            }

        }

        /// <summary>
        /// Needs a successful TryInitialize, because the domain list exists only from then until
        /// Deinitialize. The domain is tracked for volume updates and disposal.
        /// </summary>
        public static AudioDomain CreateAudioDomain()
        {
            var audioDomain = new AudioDomain();
            lock (SYNC)
            {
                audioDomains.Add(audioDomain);
            }
            return audioDomain;
        }

        /// <summary>
        /// Appends postfix to path and asks each builder in registration order. It returns the
        /// first non-null stream, or null if no builder can open it. Each builder adds its own
        /// extension, so path carries none.
        /// </summary>
        internal static PcmStream GetPcmStream(String path, String postfix)
        {
            path = path + postfix;

            var builderCount = pcmStreamBuilders.Count;
            for (int i = 0; i < builderCount; i++)
            {
                var pcmStream = pcmStreamBuilders[i].Create(path);
                if (pcmStream != null)
                {
                    return pcmStream;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns at once if not initialized. Otherwise it disposes every tracked domain, clears
        /// the shared state, resets MusicCrossfadeTime to NaN and finally disposes the device.
        /// </summary>
        public static void Deinitialize()
        {
            if (Device == null)
            {
                return;
            }
            lock (SYNC)
            {
                foreach (var item in audioDomains)
                {
                    item.Dispose();
                }

                Thread.MemoryBarrier();
                audioDomains = null;
                pcmStreamBuilders = null;
                registeredCategories = null;
                VolumeController = null;
                BaseAudioPath = null;
                MusicCrossfadeTime = float.NaN;
                AudioDefinition = null;

                Device.Dispose();
                Device = null;
            }
        }

        /// <summary>
        /// Takes the category from the text after the last dot of key, so "Audio.Volume.music"
        /// gives "music". A key with no dot is used whole, since LastIndexOf yields -1 and the
        /// substring starts at 0. It then asks each domain to refresh that category.
        /// </summary>
        public static void UpdateCategoryVolumes(string key, string oldValue, string newValue)
        {
            var item = key.Substring(key.LastIndexOf('.') + 1);
            lock (SYNC)
            {
                // Before initialization or after Deinitialize the call does nothing.
                if (registeredCategories == null)
                {
                    return;
                }
                // "master" is accepted without registration; any other unregistered name throws.
                if ("master" != item && !registeredCategories.Contains(item))
                {
                    throw new InvalidOperationException();
                }
                foreach (var audioDomain in audioDomains)
                {
                    audioDomain.UpdateCategoryVolume(item);
                }
            }
        }

        /// <summary>
        /// Reads a CSV whose header row names the columns audio_id, filename and volume, in any
        /// order and possibly among others. If any of the three is missing, ApplicationException is
        /// thrown.
        /// </summary>
        private static Dictionary<String, Tuple<string, float>> ParseAudioDefinition(string audioDefinitionCsv)
        {
            var result = new Dictionary<string, Tuple<string, float>>();
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing.
            using (var fileStream = new FileStream(audioDefinitionCsv, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var streamReader = new StreamReader(fileStream, Encoding.UTF8))
            {
                int audioIdIndex = -1, filenameIndex = -1, volumeIndex = -1;
                var eos = false;
                var eol = false;
                var index = 0;

                // Header pass: one value per column until the end of the first line, recording
                // where each wanted column sits. For example, "audio_id,volume,filename" puts
                // audio_id at 0, volume at 1 and filename at 2.
                while (!eos && !eol)
                {
                    var item = Utils.ParseCsvValue(streamReader, ref eol, ref eos).Trim();
                    if ("audio_id".Equals(item))
                    {
                        audioIdIndex = index;
                    }
                    if ("filename".Equals(item))
                    {
                        filenameIndex = index;
                    }
                    if ("volume".Equals(item))
                    {
                        volumeIndex = index;
                    }
                    index++;
                }

                if (audioIdIndex == -1)
                {
                    throw new ApplicationException("Invalid audio definition format");
                }
                if (filenameIndex == -1)
                {
                    throw new ApplicationException("Invalid audio definition format");
                }
                if (volumeIndex == -1)
                {
                    throw new ApplicationException("Invalid audio definition format");
                }

                // Data pass: values of unwanted columns are skipped, and wanted ones are trimmed
                // and kept until the row ends.
                string idOfItem = null, filenameOfItem = null, volumeOfItem = null;
                index = 0;
                while (!eos)
                {
                    if (index != audioIdIndex && index != filenameIndex && index != volumeIndex)
                    {
                        Utils.SkipCsvValue(streamReader, ref eol, ref eos);
                    }
                    else
                    {
                        var item = Utils.ParseCsvValue(streamReader, ref eol, ref eos).Trim();

                        if (audioIdIndex == index)
                        {
                            idOfItem = item;
                        }
                        if (filenameIndex == index)
                        {
                            filenameOfItem = item;
                        }
                        if (volumeIndex == index)
                        {
                            volumeOfItem = item;
                        }
                    }

                    index++;

                    // At the end of a row it commits the row and resets for the next. Rows lacking
                    // an id or a volume are dropped silently, and for a repeated id the first
                    // accepted row wins.
                    if (eol)
                    {
                        if (idOfItem != null && result.ContainsKey(idOfItem))
                        {
                            Logging.Warn("Duplicate key '{0}' in audio definition, ignoring it.", idOfItem);
                        }
                        else if (idOfItem != null && !string.IsNullOrEmpty(volumeOfItem))
                        {
                            var volume = 1f;
                            // TryParse uses the invariant culture, so "0.5" parses the same under
                            // every locale.
                            if (!float.TryParse(volumeOfItem, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
                            {
                                Logging.Warn("Invalid volume '{0}' in audio definition of key '{1}', ignoring it",
                                             volumeOfItem, idOfItem);
                            }
                            else
                            {
                                // Under the header above, the row "step,0.5,step_01" gives step
                                // mapped to (step_01, 0.5).
                                result.Add(idOfItem, Tuple.Create(filenameOfItem, volume));
                            }
                        }

                        // Cleared so that a short row cannot inherit values from the row before
                        // it.
                        idOfItem = null;
                        filenameOfItem = null;
                        volumeOfItem = null;
                        index = 0;
                    }
                }
            }
            return result;
        }
    }
}
