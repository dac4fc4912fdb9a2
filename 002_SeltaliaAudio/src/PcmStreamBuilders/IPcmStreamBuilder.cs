/*
 * Turns an extensionless audio path into a PCM stream, or returns null so the next builder is
 * tried.
 */
using Seltalia.Audio.PcmStreams;

namespace Seltalia.Audio.PcmStreamBuilders
{
    public interface IPcmStreamBuilder
    {
        PcmStream Create(string shortenedAudioPath);
    }
}
