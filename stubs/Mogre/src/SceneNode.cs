// Stand-in for the Mogre renderer (not the real library): scene node with attached movable objects, visibility and look-at.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class SceneNode : Node
    {
        internal readonly List<MovableObject> objects = new List<MovableObject>();
        Vector3 yawFixedAxis = Vector3.UNIT_Y;
        bool yawFixed;
        public SceneNode(SceneManager creator) : this(creator, null) { }
        public SceneNode(SceneManager creator, string name) : base(name) { Creator = creator; }
        public SceneManager Creator { get; private set; }
        public SceneNode ParentSceneNode { get { return Parent as SceneNode; } }
        public bool ShowBoundingBox { get; set; }
        protected override Node CreateChildImpl(string name) { return Creator != null ? Creator.CreateSceneNode(name) : new SceneNode(null, name); }
        public SceneNode CreateChildSceneNode(Vector3? translate = null, Quaternion? rotate = null) { return (SceneNode)CreateChild(translate, rotate); }
        public SceneNode CreateChildSceneNode(string name, Vector3? translate = null, Quaternion? rotate = null) { return (SceneNode)CreateChild(name, translate, rotate); }
        public void AttachObject(MovableObject obj)
        {
            if (obj.ParentNode != null) throw new OgreException("Object already attached to a SceneNode or a Bone");
            objects.Add(obj); obj.ParentNode = this;
        }
        public ushort NumAttachedObjects() { return (ushort)objects.Count; }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, not the
        /// OgreException that Ogre's index checks give; the same holds for DetachObject by index.
        /// </summary>
        public MovableObject GetAttachedObject(ushort index) { return objects[index]; }
        public MovableObject GetAttachedObject(int index) { return objects[index]; }
        public MovableObject GetAttachedObject(string name) { var o = objects.Find(x => x.Name == name); if (o == null) throw new OgreException("Attached object " + name + " not found."); return o; }
        public MovableObject DetachObject(ushort index) { var o = objects[index]; objects.RemoveAt(index); o.ParentNode = null; return o; }
        public void DetachObject(MovableObject obj) { if (objects.Remove(obj)) obj.ParentNode = null; }
        public MovableObject DetachObject(string name) { var o = GetAttachedObject(name); DetachObject(o); return o; }
        public void DetachAllObjects() { foreach (var o in objects) o.ParentNode = null; objects.Clear(); }
        public ObjectIterator GetAttachedObjectIterator() { return new ObjectIterator(objects); }
        public partial class ObjectIterator : MapIterator<MovableObject> { internal ObjectIterator(IEnumerable<MovableObject> s) : base(s) { } }
        public void SetVisible(bool visible, bool cascade = true)
        {
            foreach (var o in objects) o.Visible = visible;
            if (cascade) foreach (var c in children) { var s = c as SceneNode; if (s != null) s.SetVisible(visible, true); }
        }
        public void FlipVisibility(bool cascade = true)
        {
            foreach (var o in objects) o.Visible = !o.Visible;
            if (cascade) foreach (var c in children) { var s = c as SceneNode; if (s != null) s.FlipVisibility(true); }
        }
        public void SetFixedYawAxis(bool useFixed, Vector3? fixedAxis = null) { yawFixed = useFixed; yawFixedAxis = fixedAxis ?? Vector3.UNIT_Y; }
        public override void Yaw(Radian angle, TransformSpace relativeTo = TransformSpace.TS_LOCAL)
        {
            if (yawFixed) Rotate(yawFixedAxis, angle, relativeTo == TransformSpace.TS_LOCAL ? TransformSpace.TS_PARENT : relativeTo);
            else base.Yaw(angle, relativeTo);
        }
        public void SetDirection(float x, float y, float z, TransformSpace relativeTo = TransformSpace.TS_LOCAL, Vector3? localDirectionVector = null) { SetDirection(new Vector3(x, y, z), relativeTo, localDirectionVector); }
        public void SetDirection(Vector3 vec, TransformSpace relativeTo = TransformSpace.TS_LOCAL, Vector3? localDirectionVector = null)
        {
            if (vec == Vector3.ZERO) return;
            Vector3 localDir = localDirectionVector ?? Vector3.NEGATIVE_UNIT_Z;
            Vector3 target = vec.NormalisedCopy;
            if (relativeTo == TransformSpace.TS_LOCAL) target = _getDerivedOrientation() * target;
            else if (relativeTo == TransformSpace.TS_PARENT && InheritOrientation && Parent != null) target = Parent._getDerivedOrientation() * target;
            Quaternion result;
            if (yawFixed)
            {
                Vector3 xv = yawFixedAxis.CrossProduct(target); xv.Normalise();
                Vector3 yv = target.CrossProduct(xv); yv.Normalise();
                Quaternion toZ = new Quaternion(xv, yv, target);
                result = toZ * Vector3.UNIT_Z.GetRotationTo(localDir);
            }
            else
            {
                Quaternion cur = _getDerivedOrientation();
                Vector3 curDir = cur * localDir;
                result = curDir.GetRotationTo(target) * cur;
            }
            Orientation = (Parent != null && InheritOrientation) ? Parent._getDerivedOrientation().UnitInverse() * result : result;
        }
        public void LookAt(Vector3 targetPoint, TransformSpace relativeTo, Vector3? localDirectionVector = null)
        {
            Vector3 origin;
            switch (relativeTo)
            {
                case TransformSpace.TS_WORLD: origin = _getDerivedPosition(); break;
                case TransformSpace.TS_PARENT: origin = Position; break;
                default: origin = Vector3.ZERO; break;
            }
            SetDirection(targetPoint - origin, relativeTo, localDirectionVector);
        }
        /// <summary>
        /// The box is built on each call by merging the attached objects' boxes and the child
        /// nodes' boxes, while Ogre returns the box it cached at the last scene graph update.
        /// </summary>
        public AxisAlignedBox _getWorldAABB()
        {
            var box = new AxisAlignedBox();
            foreach (var o in objects) box.Merge(o.GetWorldBoundingBox(true));
            foreach (var c in children) { var s = c as SceneNode; if (s != null) box.Merge(s._getWorldAABB()); }
            return box;
        }
        public void RemoveAndDestroyChild(string name) { var c = (SceneNode)GetChild(name); c.RemoveAndDestroyAllChildren(); RemoveChild(c); if (Creator != null) Creator.DestroySceneNode(c); }
        public void RemoveAndDestroyChild(ushort index) { RemoveAndDestroyChild(GetChild(index).Name); }
        public void RemoveAndDestroyAllChildren()
        {
            foreach (var c in children.ToArray())
            {
                var s = c as SceneNode;
                if (s != null) s.RemoveAndDestroyAllChildren();
                RemoveChild(c);
                if (s != null && Creator != null) Creator.DestroySceneNode(s);
            }
        }
    }
}
