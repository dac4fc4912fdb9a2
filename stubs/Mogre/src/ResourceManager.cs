// Stand-in for the Mogre renderer (not the real library): base of the resource managers; keeps resources by name.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class ResourceManager
    {
        protected readonly Dictionary<string, Resource> resources = new Dictionary<string, Resource>(StringComparer.Ordinal);
        public string ResourceType { get; protected set; }
        public ulong MemoryBudget { get; set; } = ulong.MaxValue;
        public ulong MemoryUsage { get { ulong u = 0; foreach (var r in resources.Values) u += r.Size; return u; } }
        internal T Register<T>(T r, string name, string group) where T : Resource
        {
            if (resources.ContainsKey(name)) throw new OgreException("Resource with the name " + name + " already exists.");
            r.Name = name; r.Group = group; r.Creator = this;
            resources[name] = r;
            return r;
        }
        internal Resource Find(string name) { Resource r; return name != null && resources.TryGetValue(name, out r) ? r : null; }
        public ResourcePtr GetByName(string name) { var r = Find(name); return r == null ? null : new ResourcePtr(r); }
        public bool ResourceExists(string name) { return Find(name) != null; }
        public void Remove(string name) { Resource r = Find(name); if (r != null) { resources.Remove(name); r.Unload(); } }
        public void Remove(Resource r) { if (r != null) Remove(r.Name); }
        public void Remove(ResourcePtr r) { if (r != null && r.Target != null) Remove(r.Target.Name); }
        public void Unload(string name) { var r = Find(name); if (r != null) r.Unload(); }
        public void ReloadAll() { foreach (var r in resources.Values) r.Reload(); }
        public void RemoveAll() { resources.Clear(); }
        internal void RemoveGroup(string group) { foreach (var r in new List<Resource>(resources.Values)) if (r.Group == group) resources.Remove(r.Name); }
        /// <summary>
        /// This does nothing in the stub, while Ogre unloads resources that nothing outside the
        /// manager still references.
        /// </summary>
        public void UnloadUnreferencedResources(bool reloadableOnly = true) { }
        public ResourceMapIterator GetResourceIterator() { return new ResourceMapIterator(resources.Values); }
        public partial class ResourceMapIterator : MapIterator<ResourcePtr>
        {
            internal ResourceMapIterator(IEnumerable<Resource> rs) : base(Wrap(rs)) { }
            static IEnumerable<ResourcePtr> Wrap(IEnumerable<Resource> rs) { var l = new List<ResourcePtr>(); foreach (var r in rs) l.Add(new ResourcePtr(r)); return l; }
        }
    }
}
