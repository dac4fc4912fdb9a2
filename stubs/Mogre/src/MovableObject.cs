// Stand-in for the Mogre renderer (not the real library): base of objects that attach to scene nodes.
using System;
namespace Mogre
{
    public partial class MovableObject : IDisposable
    {
        static int unnamed;
        Node parentNode;
        public MovableObject(string name) { Name = name ?? ("Unnamed_" + (++unnamed)); Visible = true; CastShadows = true; QueryFlags = DefaultQueryFlags; VisibilityFlags = DefaultVisibilityFlags; RenderQueueGroup = 50; }
        public string Name { get; private set; }
        public virtual string MovableType { get { return "MovableObject"; } }
        public virtual uint TypeFlags
        {
            get
            {
                switch (MovableType)
                {
                    case "Entity": return SceneManager.ENTITY_TYPE_MASK;
                    case "ParticleSystem": case "BillboardSet": case "BillboardChain": case "RibbonTrail": return SceneManager.FX_TYPE_MASK;
                    case "Light": return SceneManager.LIGHT_TYPE_MASK;
                    case "Camera": case "Frustum": return SceneManager.FRUSTUM_TYPE_MASK;
                    case "StaticGeometry": return SceneManager.STATICGEOMETRY_TYPE_MASK;
                    default: return 0xFFFFFFFF;
                }
            }
        }
        public SceneManager Creator { get; internal set; }
        public Node ParentNode { get { return parentNode; } internal set { parentNode = value; } }
        public SceneNode ParentSceneNode { get { var tp = parentNode as TagPoint; return tp != null ? tp.ParentEntity?.ParentSceneNode : parentNode as SceneNode; } }
        public bool IsAttached { get { return parentNode != null; } }
        public void DetachFromParent()
        {
            var sn = parentNode as SceneNode;
            if (sn != null) sn.DetachObject(this);
            else if (parentNode is TagPoint) ((TagPoint)parentNode).ParentEntity.DetachObjectFromBone(this);
        }
        public bool Visible { get; set; }
        public void SetVisible(bool v) { Visible = v; }
        public virtual bool IsVisible() { return Visible && parentNode != null; }
        public bool CastShadows { get; set; }
        public uint QueryFlags { get; set; }
        public uint VisibilityFlags { get; set; }
        public static uint DefaultVisibilityFlags { get; set; } = 0xFFFFFFFF;
        public static uint DefaultQueryFlags { get; set; } = 0xFFFFFFFF;
        public byte RenderQueueGroup { get; set; }
        public object UserObject { get; set; }
        protected AxisAlignedBox localBox = new AxisAlignedBox();
        public virtual AxisAlignedBox BoundingBox { get { return localBox; } }
        /// <summary>
        /// The derive argument is ignored, and the box is rebuilt from the parent's full transform
        /// on every call. In Ogre, passing false returns the last cached world box, which may be
        /// stale.
        /// </summary>
        public AxisAlignedBox GetWorldBoundingBox(bool derive = false)
        {
            var b = new AxisAlignedBox(BoundingBox);
            if (parentNode != null) b.Transform(parentNode._getFullTransform());
            return b;
        }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }
}
