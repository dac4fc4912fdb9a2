using System;

namespace Seltalia.Audio
{
    /// <summary>
    /// Arguments of a sound event. The sound itself is passed beside them.
    /// </summary>
    public class SoundEventArgs : EventArgs
    {
    }
}
