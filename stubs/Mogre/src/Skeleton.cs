// Stand-in for the Mogre renderer (not the real library): skeletons, bones and tag points; bones asked for by name are made on demand (blank art has none).
// Skeleton file form read by SkeletonManager.Load when the file is found in a resource location: plain text, one
// bone a line as `b <bone name>` (the name may hold spaces), '#' starts a comment.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class Bone : Node
    {
        public Bone(string name, ushort handle, Skeleton creator) : base(name) { Handle = handle; Creator = creator; }
        public ushort Handle { get; private set; }
        public Skeleton Creator { get; private set; }
        public bool IsManuallyControlled { get; set; }
        public Bone CreateChild(ushort handle, Vector3? translate = null, Quaternion? rotate = null)
        {
            var b = Creator.CreateBone(handle);
            b.Position = translate ?? Vector3.ZERO; b.Orientation = rotate ?? Quaternion.IDENTITY;
            AddChild(b);
            return b;
        }
    }
    public partial class Skeleton : Resource
    {
        internal readonly List<Bone> bones = new List<Bone>();
        public ushort NumBones { get { return (ushort)bones.Count; } }
        public Bone CreateBone() { return CreateBone("Bone" + bones.Count, (ushort)bones.Count); }
        public Bone CreateBone(ushort handle) { return CreateBone("Bone" + handle, handle); }
        public Bone CreateBone(string name) { return CreateBone(name, (ushort)bones.Count); }
        public Bone CreateBone(string name, ushort handle) { var b = new Bone(name, handle, this); bones.Add(b); return b; }
        public bool HasBone(string name) { return bones.Exists(b => b.Name == name); }
        /// <summary>
        /// A missing handle makes a new bone, whereas Ogre throws when no bone has that handle.
        /// </summary>
        public Bone GetBone(ushort handle) { return bones.Find(b => b.Handle == handle) ?? CreateBone(handle); }
        /// <summary>
        /// A missing name makes a new bone, whereas Ogre throws when no bone has that name.
        /// </summary>
        public Bone GetBone(string name) { return bones.Find(b => b.Name == name) ?? CreateBone(name); }
        public partial class BoneIterator : MapIterator<Bone> { internal BoneIterator(IEnumerable<Bone> s) : base(s) { } }
        public void Reset(bool resetManualBones = false) { foreach (var b in bones) if (resetManualBones || !b.IsManuallyControlled) b.ResetToInitialState(); }
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public SkeletonAnimationBlendMode BlendMode { get; set; }
        public bool HasAnimation(string name) { return animations.ContainsKey(name); }
        public Animation CreateAnimation(string name, float length)
        {
            if (animations.ContainsKey(name)) throw new OgreException("An animation with the name " + name + " already exists");
            return animations[name] = new Animation(name, length);
        }
        /// <summary>
        /// An unknown name makes a new animation 1 long, whereas Ogre throws when the animation is
        /// not found.
        /// </summary>
        public Animation GetAnimation(string name) { Animation a; return animations.TryGetValue(name, out a) ? a : CreateAnimation(name, 1); }
        public Animation GetAnimation(ushort index) { int i = 0; foreach (var a in animations.Values) if (i++ == index) return a; return null; }
        public void RemoveAnimation(string name) { animations.Remove(name); }
    }
    public partial class SkeletonPtr : Skeleton
    {
        public Skeleton Target { get { return this; } }
        public new bool IsNull { get { return false; } }
        public static explicit operator SkeletonPtr(ResourcePtr r) { return r == null ? null : r.Target as SkeletonPtr; }
        public static implicit operator ResourcePtr(SkeletonPtr p) { return p == null ? null : new ResourcePtr(p); }
    }
    public partial class SkeletonManager : ResourceManager
    {
        static SkeletonManager instance = new SkeletonManager();
        public static SkeletonManager Singleton { get { return instance; } }
        public SkeletonManager() { ResourceType = "Skeleton"; }
        public SkeletonPtr Load(string name, string group)
        {
            var s = Find(name) as SkeletonPtr;
            if (s != null) return s;
            s = Register(new SkeletonPtr(), name, group ?? ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME); s.IsLoaded = true;
            string path = ResourceGroupManager.Singleton.FindFile(name, group) ?? ResourceGroupManager.Singleton.FindFile(name, null);
            // When no file is found, an empty skeleton is kept, whereas Ogre throws because the
            // file was not found.
            if (path != null)
                foreach (string raw in System.IO.File.ReadAllLines(path))
                {
                    string line = raw.Split('#')[0].Trim();
                    if (line.StartsWith("b ")) s.CreateBone(line.Substring(2).Trim());
                }
            return s;
        }
    }
    public partial class SkeletonInstance : Skeleton
    {
        public SkeletonInstance(Skeleton master)
        {
            Master = master; Name = master.Name;
            foreach (var b in master.bones) { var c = CreateBone(b.Name, b.Handle); c.Position = b.Position; c.Orientation = b.Orientation; c.SetScale(b.GetScale()); c.SetInitialState(); }
            foreach (var b in master.bones) if (b.Parent is Bone) GetBone(((Bone)b.Parent).Name).AddChild(GetBone(b.Name));
        }
        public Skeleton Master { get; private set; }
    }
    public partial class TagPoint : Bone
    {
        public TagPoint(Entity parentEntity, string boneName) : base(boneName + "_tag", 0, null) { ParentEntity = parentEntity; }
        public Entity ParentEntity { get; private set; }
        public Bone Bone { get; internal set; }
        Node EntityNode { get { return ParentEntity == null ? null : ParentEntity.ParentNode; } }
        public override Quaternion _getDerivedOrientation()
        {
            Quaternion q = Bone != null ? Bone._getDerivedOrientation() * Orientation : Orientation;
            return EntityNode != null ? EntityNode._getDerivedOrientation() * q : q;
        }
        public override Vector3 _getDerivedScale()
        {
            Vector3 s = Bone != null ? Bone._getDerivedScale() * GetScale() : GetScale();
            return EntityNode != null ? EntityNode._getDerivedScale() * s : s;
        }
        public override Vector3 _getDerivedPosition()
        {
            Vector3 p = Bone != null ? Bone._getDerivedOrientation() * (Bone._getDerivedScale() * Position) + Bone._getDerivedPosition() : Position;
            return EntityNode != null ? EntityNode.ConvertLocalToWorldPosition(p) : p;
        }
    }
}
