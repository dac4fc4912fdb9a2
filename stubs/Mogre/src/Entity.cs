// Stand-in for the Mogre renderer (not the real library): an instance of a mesh with sub-entities, materials, animation states and bone attachments.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class Entity : MovableObject
    {
        readonly List<SubEntity> subEntities = new List<SubEntity>();
        internal readonly List<MovableObject> boneObjects = new List<MovableObject>();
        AnimationStateSet animStates;
        public Entity(string name, MeshPtr mesh) : base(name)
        {
            Mesh = mesh;
            for (ushort i = 0; i < mesh.NumSubMeshes; i++) subEntities.Add(new SubEntity(this, mesh.GetSubMesh(i)));
            // A skeleton instance is made even when the mesh has none, so Skeleton is never null
            // here, while Ogre gives null for an entity without a skeleton.
            Skeleton = new SkeletonInstance(mesh.GetSkeleton());
        }
        public override string MovableType { get { return "Entity"; } }
        MeshPtr Mesh;
        public MeshPtr GetMesh() { return Mesh; }
        public override AxisAlignedBox BoundingBox { get { return Mesh.Bounds; } }
        public uint NumSubEntities { get { return (uint)subEntities.Count; } }
        public SubEntity GetSubEntity(uint i) { return GetSubEntity((int)i); }
        public SubEntity GetSubEntity(int i)
        {
            // a placeholder (missing) mesh grows empty parts on demand
            while (Mesh.IsPlaceholder && i >= subEntities.Count) subEntities.Add(new SubEntity(this, Placeholder(null)));
            return subEntities[i];
        }
        public SubEntity GetSubEntity(string name)
        {
            var s = subEntities.Find(x => x.SubMesh.Name == name);
            if (s == null && Mesh.IsPlaceholder) subEntities.Add(s = new SubEntity(this, Placeholder(name)));
            if (s == null) throw new OgreException("No SubEntity named " + name + " found.");
            return s;
        }
        SubMesh Placeholder(string name) { var sm = new SubMesh { Parent = Mesh, Name = name }; sm.indexData.indexBuffer = HardwareBufferManager.Singleton.CreateIndexBuffer(HardwareIndexBuffer.IndexType.IT_16BIT, 0, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY); return sm; }
        public void SetMaterialName(string name, string group = ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME) { foreach (var s in subEntities) s.SetMaterialName(name, group); }
        public void SetMaterial(MaterialPtr m) { foreach (var s in subEntities) s.SetMaterial(m); }
        public bool HasSkeleton { get { return Mesh.HasSkeleton; } }
        public SkeletonInstance Skeleton { get; private set; }
        public AnimationStateSet AllAnimationStates { get { return animStates ?? (animStates = new AnimationStateSet()); } }
        public bool HasAnimationState(string name) { return AllAnimationStates.HasAnimationState(name); }
        public AnimationState GetAnimationState(string name)
        {
            var set = AllAnimationStates;
            // Unlike Ogre, which throws for an unknown animation name, a missing state is created
            // here with time position 0 and length 1 and then returned.
            return set.HasAnimationState(name) ? set.GetAnimationState(name) : set.CreateAnimationState(name, 0, 1);
        }
        public TagPoint AttachObjectToBone(string boneName, MovableObject obj, Quaternion? offsetOrientation = null, Vector3? offsetPosition = null)
        {
            if (obj.ParentNode != null) throw new OgreException("Object already attached to a sceneNode or a Bone");
            var tp = new TagPoint(this, boneName) { Position = offsetPosition ?? Vector3.ZERO, Orientation = offsetOrientation ?? Quaternion.IDENTITY };
            // An unknown bone name still attaches the object, to a tag point with no bone, while
            // Ogre throws when the skeleton has no such bone.
            if (Skeleton != null && Skeleton.HasBone(boneName)) tp.Bone = Skeleton.GetBone(boneName);
            obj.ParentNode = tp;
            boneObjects.Add(obj);
            return tp;
        }
        public MovableObject DetachObjectFromBone(string name) { var o = boneObjects.Find(x => x.Name == name); if (o != null) DetachObjectFromBone(o); return o; }
        public void DetachObjectFromBone(MovableObject obj) { if (boneObjects.Remove(obj)) obj.ParentNode = null; }
        public void DetachAllObjectsFromBone() { foreach (var o in boneObjects) o.ParentNode = null; boneObjects.Clear(); }
        public ChildObjectListIterator GetAttachedObjectIterator() { return new ChildObjectListIterator(boneObjects); }
        public partial class ChildObjectListIterator : MapIterator<MovableObject> { internal ChildObjectListIterator(IEnumerable<MovableObject> s) : base(s) { } }
        public uint NumAttachedObjects() { return (uint)boneObjects.Count; }
        public Entity Clone(string newName)
        {
            var e = Creator != null ? Creator.CreateEntity(newName, Mesh.Name) : new Entity(newName, Mesh);
            for (int i = 0; i < subEntities.Count && i < e.subEntities.Count; i++) e.subEntities[i].SetMaterialName(subEntities[i].MaterialName);
            return e;
        }
    }
    public partial class SubEntity
    {
        readonly Dictionary<int, Vector4> customParams = new Dictionary<int, Vector4>();
        internal SubEntity(Entity parent, SubMesh sub) { Parent = parent; SubMesh = sub; MaterialName = sub.MaterialName; Visible = true; }
        public Entity Parent { get; private set; }
        public SubMesh SubMesh { get; private set; }
        public string MaterialName { get; set; }
        public bool Visible { get; set; }
        public bool IsVisible { get { return Visible; } }
        public void SetVisible(bool v) { Visible = v; }
        public void SetMaterialName(string name, string group = ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME) { MaterialName = name; }
        public void SetMaterial(MaterialPtr m) { MaterialName = m == null ? "BaseWhite" : m.Name; }
        public MaterialPtr GetMaterial() { return MaterialManager.Singleton.GetOrDefault(MaterialName); }
        public void SetCustomParameter(uint index, Vector4 value) { customParams[(int)index] = value; }
        public void SetCustomParameter(int index, Vector4 value) { customParams[index] = value; }
        public Vector4 GetCustomParameter(uint index) { Vector4 v; if (!customParams.TryGetValue((int)index, out v)) throw new OgreException("Parameter at the given index was not found."); return v; }
    }
}
