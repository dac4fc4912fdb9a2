// Stand-in for the Mogre renderer (not the real library): the renderer's exception type.
using System;
namespace Mogre
{
    public partial class OgreException : Exception
    {
        public OgreException(string message) : base(message) { }
        public OgreException(string message, Exception inner) : base(message, inner) { }
        public string FullDescription { get { return Message; } }
        public string Description { get { return Message; } }
        public static bool IsThrown { get { return LastException != null; } }
        public static OgreException LastException { get; set; }
    }
}
