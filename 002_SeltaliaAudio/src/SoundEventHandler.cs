/*
 * Signature for sound events such as ISound.OnLoop, receiving the sound and its event arguments.
 */
namespace Seltalia.Audio
{
    public delegate void SoundEventHandler(ISound sound, SoundEventArgs eventArgs);
}
