// Stand-in for SlimDX DirectSound (not the real library): an audio device that accepts the buffers it is given and plays nothing.
using System;

namespace SlimDX.DirectSound
{
    public enum CooperativeLevel
    {
        Normal = 1,
        Priority = 2,
        WritePrimary = 4
    }

    public class DirectSound : IDisposable
    {
        public CooperativeLevel CooperativeLevel { get; private set; }
        public bool Disposed { get; private set; }

        public Result SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
        {
            // A level is bound to a window: without one the call fails as DSERR_INVALIDPARAM.
            if (windowHandle == IntPtr.Zero)
            {
                return new Result(unchecked((int)0x80070057), "DSERR_INVALIDPARAM");
            }
            CooperativeLevel = level;
            return Result.Ok;
        }

        public void Dispose()
        {
            Disposed = true;
        }
    }
}
