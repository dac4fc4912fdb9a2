// Stand-in for the Mogre renderer (not the real library): owns the scene graph and its movable objects by name; draws nothing.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public enum SceneType : ushort { ST_GENERIC = 1, ST_EXTERIOR_CLOSE = 2, ST_EXTERIOR_FAR = 4, ST_EXTERIOR_REAL_FAR = 8, ST_INTERIOR = 16 }
    public enum ShadowTechnique { SHADOWTYPE_NONE = 0, SHADOWDETAILTYPE_ADDITIVE = 1, SHADOWDETAILTYPE_MODULATIVE = 2, SHADOWDETAILTYPE_INTEGRATED = 4, SHADOWDETAILTYPE_STENCIL = 16, SHADOWDETAILTYPE_TEXTURE = 32, SHADOWTYPE_STENCIL_MODULATIVE = 18, SHADOWTYPE_STENCIL_ADDITIVE = 17, SHADOWTYPE_TEXTURE_MODULATIVE = 34, SHADOWTYPE_TEXTURE_ADDITIVE = 33, SHADOWTYPE_TEXTURE_ADDITIVE_INTEGRATED = 37, SHADOWTYPE_TEXTURE_MODULATIVE_INTEGRATED = 38 }
    public partial class SceneManager : IDisposable
    {
        public enum PrefabType { PT_PLANE, PT_CUBE, PT_SPHERE }
        public const uint WORLD_GEOMETRY_TYPE_MASK = 0x80000000, ENTITY_TYPE_MASK = 0x40000000, FX_TYPE_MASK = 0x20000000, STATICGEOMETRY_TYPE_MASK = 0x10000000, LIGHT_TYPE_MASK = 0x08000000, FRUSTUM_TYPE_MASK = 0x04000000, USER_TYPE_MASK_LIMIT = FRUSTUM_TYPE_MASK;
        readonly Dictionary<string, SceneNode> nodes = new Dictionary<string, SceneNode>();
        readonly Dictionary<string, Dictionary<string, MovableObject>> objects = new Dictionary<string, Dictionary<string, MovableObject>>();
        static int entityCounter;
        public SceneManager(string name, string typeName = "DefaultSceneManager")
        {
            Name = name; TypeName = typeName;
            RootSceneNode = new SceneNode(this, "Ogre/SceneRoot");
            AmbientLight = ColourValue.Black;
        }
        public string Name { get; private set; }
        public string TypeName { get; private set; }
        public SceneNode RootSceneNode { get; private set; }
        public ColourValue AmbientLight { get; set; }
        public ShadowTechnique ShadowTechnique { get; set; }
        /// <summary>
        /// The mask starts at 0 here, while Ogre starts it with every bit set, so nothing is
        /// filtered by default.
        /// </summary>
        public uint VisibilityMask { get; set; }
        Dictionary<string, MovableObject> Of(string type)
        {
            Dictionary<string, MovableObject> d;
            if (!objects.TryGetValue(type, out d)) objects[type] = d = new Dictionary<string, MovableObject>();
            return d;
        }
        internal T Add<T>(string type, T o) where T : MovableObject
        {
            var d = Of(type);
            if (d.ContainsKey(o.Name)) throw new OgreException("An object of type '" + type + "' with name '" + o.Name + "' already exists.");
            o.Creator = this; d[o.Name] = o;
            return o;
        }
        internal T Get<T>(string type, string name) where T : MovableObject
        {
            MovableObject o;
            if (name == null || !Of(type).TryGetValue(name, out o)) throw new OgreException("Object named '" + name + "' does not exist.");
            return (T)o;
        }
        internal bool Has(string type, string name) { return name != null && Of(type).ContainsKey(name); }
        internal void Remove(string type, MovableObject o) { if (o == null) return; Of(type).Remove(o.Name); o.DetachFromParent(); o.Dispose(); }
        // scene nodes
        public SceneNode CreateSceneNode() { return CreateSceneNode(null); }
        public SceneNode CreateSceneNode(string name)
        {
            if (name != null && nodes.ContainsKey(name)) throw new OgreException("A SceneNode with the name " + name + " already exists");
            var n = new SceneNode(this, name);
            nodes[n.Name] = n;
            return n;
        }
        public SceneNode GetSceneNode(string name) { SceneNode n; if (name == null || !nodes.TryGetValue(name, out n)) throw new OgreException("SceneNode '" + name + "' not found."); return n; }
        public bool HasSceneNode(string name) { return name != null && nodes.ContainsKey(name); }
        public void DestroySceneNode(string name) { DestroySceneNode(GetSceneNode(name)); }
        public void DestroySceneNode(SceneNode node)
        {
            if (node == null) return;
            nodes.Remove(node.Name);
            if (node.Parent != null) node.Parent.RemoveChild(node);
            node.DetachAllObjects();
            foreach (var c in node.children.ToArray()) node.RemoveChild(c);
        }
        // entities
        public Entity CreateEntity(string meshName) { return CreateEntity("Unnamed_" + (++entityCounter), meshName); }
        public Entity CreateEntity(string entityName, string meshName, string groupName = ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME)
        {
            var mesh = MeshManager.Singleton.Load(meshName, groupName);
            return Add("Entity", new Entity(entityName, mesh));
        }
        public Entity CreateEntity(string entityName, MeshPtr mesh) { return Add("Entity", new Entity(entityName, mesh)); }
        public Entity CreateEntity(string entityName, PrefabType ptype)
        {
            string mesh = ptype == PrefabType.PT_PLANE ? "Prefab_Plane" : ptype == PrefabType.PT_CUBE ? "Prefab_Cube" : "Prefab_Sphere";
            return CreateEntity(entityName, mesh);
        }
        public Entity CreateEntity(PrefabType ptype) { return CreateEntity("Unnamed_" + (++entityCounter), ptype); }
        public Entity GetEntity(string name) { return Get<Entity>("Entity", name); }
        public bool HasEntity(string name) { return Has("Entity", name); }
        public void DestroyEntity(Entity e) { Remove("Entity", e); }
        public void DestroyEntity(string name) { if (Has("Entity", name)) DestroyEntity(GetEntity(name)); }
        public void DestroyAllEntities() { foreach (var e in new List<MovableObject>(Of("Entity").Values)) Remove("Entity", e); }
        // cameras
        public Camera CreateCamera(string name) { return Add("Camera", new Camera(name, this)); }
        public Camera GetCamera(string name) { return Get<Camera>("Camera", name); }
        public bool HasCamera(string name) { return Has("Camera", name); }
        public void DestroyCamera(Camera c) { Remove("Camera", c); }
        public void DestroyCamera(string name) { if (HasCamera(name)) DestroyCamera(GetCamera(name)); }
        // lights
        public Light CreateLight() { return CreateLight(null); }
        public Light CreateLight(string name) { return Add("Light", new Light(name)); }
        public Light GetLight(string name) { return Get<Light>("Light", name); }
        public bool HasLight(string name) { return Has("Light", name); }
        public void DestroyLight(Light l) { Remove("Light", l); }
        public void DestroyLight(string name) { if (HasLight(name)) DestroyLight(GetLight(name)); }
        // particle systems
        public ParticleSystem CreateParticleSystem(string name, string templateName) { return Add("ParticleSystem", ParticleSystemManager.Singleton.CreateSystem(name, templateName)); }
        public ParticleSystem CreateParticleSystem(string name, uint quota = 500, string resourceGroup = ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME)
        { var ps = new ParticleSystem(name, resourceGroup); ps.ParticleQuota = quota; return Add("ParticleSystem", ps); }
        public ParticleSystem GetParticleSystem(string name) { return Get<ParticleSystem>("ParticleSystem", name); }
        public bool HasParticleSystem(string name) { return Has("ParticleSystem", name); }
        public void DestroyParticleSystem(ParticleSystem ps) { Remove("ParticleSystem", ps); }
        public void DestroyParticleSystem(string name) { if (HasParticleSystem(name)) DestroyParticleSystem(GetParticleSystem(name)); }
        public void DestroyAllParticleSystems() { foreach (var o in new List<MovableObject>(Of("ParticleSystem").Values)) Remove("ParticleSystem", o); }
        internal void UpdateParticles(float dt) { foreach (var o in new List<MovableObject>(Of("ParticleSystem").Values)) if (o.IsAttached) ((ParticleSystem)o)._update(dt); }
        // generic
        public void DestroyMovableObject(MovableObject o) { if (o != null) Remove(o.MovableType, o); }
        public void DestroyMovableObject(string name, string typeName) { if (Has(typeName, name)) Remove(typeName, Of(typeName)[name]); }
        public void DestroyAllMovableObjects() { foreach (var d in objects.Values) foreach (var o in new List<MovableObject>(d.Values)) Remove(o.MovableType, o); }
        public MovableObjectIterator GetMovableObjectIterator(string typeName) { return new MovableObjectIterator(Of(typeName).Values); }
        public partial class MovableObjectIterator : MapIterator<MovableObject> { internal MovableObjectIterator(IEnumerable<MovableObject> s) : base(s) { } }
        public void ClearScene()
        {
            DestroyAllMovableObjects();
            RootSceneNode.RemoveAllChildren();
            RootSceneNode.DetachAllObjects();
            nodes.Clear();
        }
        /// <summary>
        /// This does nothing here, while Ogre updates every node's derived transform from the root
        /// down.
        /// </summary>
        public void _updateSceneGraph(Camera cam) { }
        /// <summary>
        /// This gives a fixed 1 rather than a native address, and zero once disposed.
        /// </summary>
        public IntPtr NativePtr { get { return disposed ? IntPtr.Zero : new IntPtr(1); } }
        void DestroyAllOfType(string type) { foreach (var o in new List<MovableObject>(Of(type).Values)) Remove(type, o); }
        public void DestroyAllBillboardSets() { DestroyAllOfType("BillboardSet"); }
        public void DestroyAllBillboardChains() { DestroyAllOfType("BillboardChain"); }
        public void DestroyAllRibbonTrails() { DestroyAllOfType("RibbonTrail"); }
        public void DestroyAllManualObjects() { DestroyAllOfType("ManualObject"); }
        public void DestroyAllStaticGeometry() { DestroyAllOfType("StaticGeometry"); }
        public void DestroyAllInstancedGeometry() { DestroyAllOfType("InstancedGeometry"); }
        /// <summary>
        /// Empty in this stub, while Ogre destroys all animations of the scene.
        /// </summary>
        public void DestroyAllAnimations() { }
        /// <summary>
        /// Empty in this stub, while Ogre destroys all animation states of the scene.
        /// </summary>
        public void DestroyAllAnimationStates() { }
        public RaySceneQuery CreateRayQuery(Ray ray, uint mask = 0xFFFFFFFF) { return new RaySceneQuery(this, ray, mask); }
        internal IEnumerable<MovableObject> AllObjects() { foreach (var d in objects.Values) foreach (var o in d.Values) yield return o; }
        bool disposed;
        /// <summary>
        /// Disposing here only sets the flag that NativePtr checks; no objects or nodes are
        /// released.
        /// </summary>
        public void Dispose() { disposed = true; }
    }
}
