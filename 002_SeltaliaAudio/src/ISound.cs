using System;

namespace Seltalia.Audio
{
    public interface ISound : IDisposable
    {
        void Play();

        void Pause();

        /// <summary>
        /// time is a fade duration. The unit is not fixed here.
        /// </summary>
        void FadeOut(float time);

        void FadeIn(float time);

        event SoundEventHandler OnLoop;

        /// <summary>
        /// If null, the sound will loop infinitely many times. If zero, the sound will play just once and then stop. Any
        /// other numeric value indicates, how often the sound will be repeated after the initial play has finished.
        /// </summary>
        uint? Repetitions { get; set; }

        float Volume { get; set; }

        float Length { get; }

        float Position { get; set; }

        /// <summary>
        /// Must be a registered category name, because its volume is looked up by this name.
        /// </summary>
        string Category { get; set; }

        bool Playing { get; }

        /// <summary>
        /// When true, the sound releases itself once playback ends.
        /// </summary>
        bool DisposeOnFinished { get; set; }
    }
}
