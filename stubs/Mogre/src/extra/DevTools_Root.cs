// Stand-in for the Mogre renderer (not the real library): the root's frame-started event (FrameListener's handler, FrameEvent).
namespace Mogre
{
    public partial class FrameEvent
    {
        public float timeSinceLastFrame;
        public float timeSinceLastEvent;
    }
    public partial class FrameListener
    {
        public delegate bool FrameStartedHandler(FrameEvent evt);
    }
    public partial class Root
    {
        // Singleton and constructor of the Root stand-in (Root.cs holds the rest).
        public static Root Singleton { get; private set; }
        public Root(string pluginFileName, string configFileName, string logFileName) { Singleton = this; }
        public event FrameListener.FrameStartedHandler FrameStarted;
        internal bool RaiseFrameStarted(FrameEvent evt)
        {
            bool go = true;
            if (FrameStarted != null)
                foreach (FrameListener.FrameStartedHandler h in FrameStarted.GetInvocationList()) go &= h(evt);
            return go;
        }
    }
}
