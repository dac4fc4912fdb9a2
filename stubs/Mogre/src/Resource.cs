// Stand-in for the Mogre renderer (not the real library): base of loadable resources (meshes, materials, textures...); ResourcePtr forwards to its target.
using System;
namespace Mogre
{
    public partial class Resource : IDisposable
    {
        static ulong nextHandle = 1;
        string name, group, origin;
        ulong handle;
        ResourceManager creator;
        bool loaded, manual;
        public Resource() { handle = nextHandle++; }
        internal virtual Resource Self { get { return this; } }
        public string Name { get { return Self.name; } internal set { Self.name = value; } }
        public string Group { get { return Self.group; } internal set { Self.group = value; } }
        public ulong Handle { get { return Self.handle; } }
        public ResourceManager Creator { get { return Self.creator; } internal set { Self.creator = value; } }
        public bool IsLoaded { get { return Self.loaded; } internal set { Self.loaded = value; } }
        /// <summary>
        /// IsLoading is always false in this stub, unlike Ogre, which reports true while a load is
        /// in progress.
        /// </summary>
        public bool IsLoading { get { return false; } }
        public bool IsPrepared { get { return Self.loaded; } }
        public bool IsReloadable { get { return !Self.manual; } }
        public bool IsManuallyLoaded { get { return Self.manual; } internal set { Self.manual = value; } }
        public virtual uint Size { get { return Self == this ? 0 : Self.Size; } }
        public bool IsNull { get { return Self == null; } }
        public string Origin { get { return Self.origin; } set { Self.origin = value; } }
        public virtual void Load(bool backgroundThread = false) { var s = Self; if (s != this) { s.Load(backgroundThread); return; } if (!loaded) { LoadImpl(); loaded = true; } }
        /// <summary>
        /// Unload here only clears the loaded flag, while Ogre also frees the resource's data.
        /// </summary>
        public virtual void Unload() { Self.loaded = false; }
        public virtual void Reload() { Unload(); Load(); }
        protected virtual void LoadImpl() { }
        public virtual void Dispose() { }
    }
    public partial class ResourcePtr : Resource
    {
        public Resource Target { get; private set; }
        public ResourcePtr(Resource r) { Target = r; }
        internal override Resource Self { get { return Target; } }
    }
}
