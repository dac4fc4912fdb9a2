// Stand-in for the Mogre renderer (not the real library): resource groups and their folders; finds files by name in them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
namespace Mogre
{
    public partial class ResourceGroupManager : IDisposable
    {
        public const string DEFAULT_RESOURCE_GROUP_NAME = "General";
        public const string INTERNAL_RESOURCE_GROUP_NAME = "Internal";
        public const string AUTODETECT_RESOURCE_GROUP_NAME = "Autodetect";
        static ResourceGroupManager instance = new ResourceGroupManager();
        public static ResourceGroupManager Singleton { get { return instance; } }
        internal class Location { public string Path, Type; public bool Recursive; }
        internal class Group { public string Name; public bool Initialised; public readonly List<Location> Locations = new List<Location>(); }
        readonly List<Group> groups = new List<Group>();
        public event Action ResourceLoadEnded;
        internal void RaiseLoadEnded() { var h = ResourceLoadEnded; if (h != null) h(); }
        public ResourceGroupManager() { groups.Add(new Group { Name = DEFAULT_RESOURCE_GROUP_NAME }); groups.Add(new Group { Name = INTERNAL_RESOURCE_GROUP_NAME }); groups.Add(new Group { Name = AUTODETECT_RESOURCE_GROUP_NAME }); }
        Group Get(string name, bool create)
        {
            var g = groups.Find(x => x.Name == name);
            if (g == null && create) { g = new Group { Name = name }; groups.Add(g); }
            return g;
        }
        public void AddResourceLocation(string name, string locType, string resGroup = DEFAULT_RESOURCE_GROUP_NAME, bool recursive = false)
        { Get(resGroup, true).Locations.Add(new Location { Path = name, Type = locType, Recursive = recursive }); }
        void Initialise(Group g)
        {
            if (g.Initialised) return;
            g.Initialised = true;
            // Initialising a group here only parses .particle scripts from its locations, while
            // Ogre parses every registered script type (materials, overlays, fonts and others) and
            // declares the group's resources.
            foreach (var l in g.Locations) ParticleSystemManager.Singleton.LoadScripts(Files(l, "*.particle"), g.Name);
        }
        public void InitialiseResourceGroup(string name) { Initialise(Get(name, true)); }
        /// <summary>
        /// The load flags are ignored and nothing beyond initialisation happens, while Ogre also
        /// loads every declared resource of the group.
        /// </summary>
        public void LoadResourceGroup(string name, bool loadMainResources = true, bool loadWorldGeom = true) { Initialise(Get(name, true)); }
        public bool IsResourceGroupInitialised(string name) { var g = Get(name, false); return g != null && g.Initialised; }
        public void ClearResourceGroup(string name) { foreach (var m in AllManagers()) m.RemoveGroup(name); ParticleSystemManager.Singleton.RemoveTemplatesByResourceGroup(name); var g = Get(name, false); if (g != null) g.Initialised = false; }
        /// <summary>
        /// This does nothing in the stub, while Ogre unloads the group's resources.
        /// </summary>
        public void UnloadResourceGroup(string name, bool reloadableOnly = true) { }
        public void DestroyResourceGroup(string name) { ClearResourceGroup(name); groups.RemoveAll(g => g.Name == name); }
        public StringVector GetResourceGroups() { var v = new StringVector(); foreach (var g in groups) v.Add(g.Name); return v; }
        static IEnumerable<ResourceManager> AllManagers()
        { yield return MeshManager.Singleton; yield return MaterialManager.Singleton; yield return TextureManager.Singleton; }
        static IEnumerable<string> Files(Location l, string pattern)
        {
            if (!Directory.Exists(l.Path)) return new string[0];
            try { return Directory.GetFiles(l.Path, pattern, l.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly); }
            catch (Exception) { return new string[0]; }
        }
        internal string FindFile(string name, string group, out string foundGroup)
        {
            foundGroup = null;
            if (string.IsNullOrEmpty(name)) return null;
            string fileName = System.IO.Path.GetFileName(name);
            foreach (var g in groups)
            {
                if (group != null && group != AUTODETECT_RESOURCE_GROUP_NAME && g.Name != group) continue;
                foreach (var l in g.Locations)
                {
                    string direct = System.IO.Path.Combine(l.Path, name);
                    if (File.Exists(direct)) { foundGroup = g.Name; return direct; }
                    foreach (var f in Files(l, fileName)) { foundGroup = g.Name; return f; }
                }
            }
            return null;
        }
        internal string FindFile(string name, string group) { string g; return FindFile(name, group, out g); }
        public string FindGroupContainingResource(string filename) { string g; FindFile(filename, null, out g); return g; }
        public bool ResourceExists(string group, string filename) { return FindFile(filename, group) != null; }
        public FileInfoListPtr FindResourceFileInfo(string group, string pattern, bool dirs = false)
        {
            var r = new FileInfoListPtr();
            var g = Get(group, false);
            // Asking for directories gives an empty list here, while Ogre returns the matching
            // directories.
            if (g == null || dirs) return r;
            foreach (var l in g.Locations)
                foreach (var f in Files(l, pattern))
                {
                    string rel = f.Substring(l.Path.Length).TrimStart('/', '\\');
                    r.Add(new FileInfo_NativePtr { archive = new Archive(l.Path, l.Type), filename = rel, basename = System.IO.Path.GetFileName(f), path = System.IO.Path.GetDirectoryName(rel), uncompressedSize = (uint)new FileInfo(f).Length, compressedSize = (uint)new FileInfo(f).Length });
                }
            return r;
        }
        public void Dispose() { }
    }
    public partial class Archive
    {
        public Archive(string name, string type) { Name = name; Type = type; }
        public string Name { get; private set; }
        public string Type { get; private set; }
    }
    public partial struct FileInfo_NativePtr
    {
        public Archive archive;
        public string filename, path, basename;
        public uint compressedSize, uncompressedSize;
    }
    public partial class FileInfoList : List<FileInfo_NativePtr> { }
    public partial class FileInfoListPtr : FileInfoList, IDisposable { public void Dispose() { } }
    public partial class StringVector : List<string> { }
    public partial class StringVectorPtr : StringVector, IDisposable { public void Dispose() { } }
}
