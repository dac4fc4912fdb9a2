/*
 * Extends the public sound contract with its owning domain, a volume refresh and disposal state.
 */
using Seltalia.Audio.PcmStreams;

namespace Seltalia.Audio
{
    internal interface IInternalSound : ISound
    {
        AudioDomain AudioDomain { get; }

        void UpdateVolume()
            ;

        bool IsDisposed { get; }
    }
}
