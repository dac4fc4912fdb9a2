/*
 * Turns a path without extension into a WavePcmStream for the .wav file beside it. It returns null
 * when the file is absent or cannot be parsed, and logs the parse error.
 */
using System;
using System.IO;
using Seltalia.Audio.PcmStreams;
using Seltalia.Util.LogSystem;

namespace Seltalia.Audio.PcmStreamBuilders
{
    internal class WavePcmStreamBuilder : IPcmStreamBuilder
    {
        #region IPcmStreamBuilder Members

        public PcmStream Create(string shortenedAudioPath)
        {
            // Same contract as the Ogg Vorbis builder, for .wav files.
            var audioPath = shortenedAudioPath + ".wav";
            // An absent file returns null without logging; only failures to open or parse are
            // logged.
            if (!File.Exists(audioPath))
            {
                return null;
            }

            try
            {
                return new WavePcmStream(audioPath);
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
