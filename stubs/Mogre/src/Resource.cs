// Stand-in for the Mogre renderer (not the real library): base of loadable resources (meshes, materials, textures...).
using System;
namespace Mogre
{
    public partial class Resource : IDisposable
    {
        static ulong nextHandle = 1;
        public Resource() { Handle = nextHandle++; }
        public string Name { get; internal set; }
        public string Group { get; internal set; }
        public ulong Handle { get; private set; }
        public ResourceManager Creator { get; internal set; }
        public bool IsLoaded { get; internal set; }
        public bool IsManuallyLoaded { get; internal set; }
        public virtual uint Size { get { return 0; } }
        public bool IsNull { get { return false; } }
        public string Origin { get; set; }
        public virtual void Load(bool backgroundThread = false) { if (!IsLoaded) { LoadImpl(); IsLoaded = true; } }
        public virtual void Unload() { IsLoaded = false; }
        public virtual void Reload() { Unload(); Load(); }
        public void Touch() { Load(); }
        protected virtual void LoadImpl() { }
        public virtual void Dispose() { }
    }
    public partial class ResourcePtr : Resource
    {
        public Resource Target { get; private set; }
        public ResourcePtr(Resource r) { Target = r; Name = r == null ? null : r.Name; Group = r == null ? null : r.Group; }
        public new bool IsNull { get { return Target == null; } }
    }
}
