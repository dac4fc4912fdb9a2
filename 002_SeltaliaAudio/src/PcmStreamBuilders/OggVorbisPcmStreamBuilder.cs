/*
 * Opens .ogg files as PCM streams for the audio manager's builder chain.
 */
using System;
using System.IO;
using Seltalia.Audio.PcmStreams;
using Seltalia.Util.LogSystem;

namespace Seltalia.Audio.PcmStreamBuilders
{
    internal class OggVorbisPcmStreamBuilder : IPcmStreamBuilder
    {
        #region IPcmStreamBuilder Members

        /// <summary>
        /// Appends .ogg to the path. Returns null when the file is absent, or when opening it
        /// throws, in which case the error is logged, so the next builder can be tried.
        /// </summary>
        public PcmStream Create(string shortenedAudioPath)
        {
            var audioPath = shortenedAudioPath + ".ogg";
            if (!File.Exists(audioPath))
            {
                return null;
            }

            try
            {
                return new OggVorbisPcmStream(audioPath);
            }
            catch (Exception e)
            {
                Logging.Error(e);
                return null;
            }
        }

        #endregion
    }
}
