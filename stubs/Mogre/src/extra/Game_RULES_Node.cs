// Stand-in for the Mogre renderer (not the real library): the native handle of a scene node, zero once the node is destroyed.
using System;

namespace Mogre
{
    public partial class Node
    {
        public IntPtr NativePtr { get { return IsDisposed ? IntPtr.Zero : new IntPtr(1); } }
    }
}
