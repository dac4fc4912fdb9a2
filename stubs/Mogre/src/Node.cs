// Stand-in for the Mogre renderer (not the real library): scene graph node with local transform, children and derived (world) transform.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class Node : IDisposable
    {
        public enum TransformSpace { TS_LOCAL, TS_PARENT, TS_WORLD }
        static int unnamed;
        internal readonly List<Node> children = new List<Node>();
        Vector3 position = Vector3.ZERO, scale = Vector3.UNIT_SCALE;
        Quaternion orientation = Quaternion.IDENTITY;
        Vector3 initialPosition = Vector3.ZERO, initialScale = Vector3.UNIT_SCALE;
        Quaternion initialOrientation = Quaternion.IDENTITY;
        public Node() : this(null) { }
        public Node(string name) { Name = name ?? ("Unnamed_" + (++unnamed)); InheritOrientation = true; InheritScale = true; }
        public string Name { get; private set; }
        public Node Parent { get; internal set; }
        public object UserObject { get; set; }
        public bool InheritOrientation { get; set; }
        public bool InheritScale { get; set; }
        public Vector3 Position { get { return position; } set { position = value; NeedUpdate(); } }
        public Quaternion Orientation { get { return orientation; } set { orientation = value; orientation.Normalise(); NeedUpdate(); } }
        public void SetPosition(float x, float y, float z) { Position = new Vector3(x, y, z); }
        public void SetPosition(Vector3 v) { Position = v; }
        public void SetOrientation(float w, float x, float y, float z) { Orientation = new Quaternion(w, x, y, z); }
        public void SetOrientation(Quaternion q) { Orientation = q; }
        public Vector3 GetScale() { return scale; }
        public void SetScale(Vector3 s) { scale = s; NeedUpdate(); }
        public void SetScale(float x, float y, float z) { SetScale(new Vector3(x, y, z)); }
        public void Scale(Vector3 s) { SetScale(scale * s); }
        public void Scale(float x, float y, float z) { Scale(new Vector3(x, y, z)); }
        /// <summary>
        /// This is empty here because no derived transform is cached, so the _getDerived methods
        /// below walk up the parent chain and recompute on every call. In Ogre, needUpdate marks
        /// the cached derived values dirty and asks the parent for an update.
        /// </summary>
        public virtual void NeedUpdate(bool forceParentUpdate = false) { }
        public virtual Quaternion _getDerivedOrientation()
        {
            if (Parent == null || !InheritOrientation) return orientation;
            return Parent._getDerivedOrientation() * orientation;
        }
        public virtual Vector3 _getDerivedScale()
        {
            if (Parent == null || !InheritScale) return scale;
            return Parent._getDerivedScale() * scale;
        }
        public virtual Vector3 _getDerivedPosition()
        {
            if (Parent == null) return position;
            return Parent._getDerivedOrientation() * (Parent._getDerivedScale() * position) + Parent._getDerivedPosition();
        }
        public Matrix4 _getFullTransform() { var m = new Matrix4(); m.MakeTransform(_getDerivedPosition(), _getDerivedScale(), _getDerivedOrientation()); return m; }
        /// <summary>
        /// This does nothing, unlike Ogre, where _update recomputes the cached derived transform
        /// and updates the children. Here a change is seen at once through the recursive getters.
        /// </summary>
        public void _update(bool updateChildren, bool parentHasChanged) { }
        public Vector3 ConvertLocalToWorldPosition(Vector3 local) { return _getDerivedOrientation() * (local * _getDerivedScale()) + _getDerivedPosition(); }
        public void Translate(Vector3 d, TransformSpace relativeTo = TransformSpace.TS_PARENT)
        {
            switch (relativeTo)
            {
                case TransformSpace.TS_LOCAL: Position = position + orientation * d; break;
                case TransformSpace.TS_WORLD:
                    Position = Parent == null ? position + d : position + (Parent._getDerivedOrientation().Inverse() * d) / Parent._getDerivedScale(); break;
                default: Position = position + d; break;
            }
        }
        public void Translate(float x, float y, float z, TransformSpace relativeTo = TransformSpace.TS_PARENT) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Matrix3 axes, Vector3 move, TransformSpace relativeTo = TransformSpace.TS_PARENT) { Translate(axes * move, relativeTo); }
        public void Rotate(Quaternion q, TransformSpace relativeTo = TransformSpace.TS_LOCAL)
        {
            q.Normalise();
            switch (relativeTo)
            {
                case TransformSpace.TS_PARENT: Orientation = q * orientation; break;
                case TransformSpace.TS_WORLD: { var d = _getDerivedOrientation(); Orientation = orientation * d.Inverse() * q * d; break; }
                default: Orientation = orientation * q; break;
            }
        }
        public void Rotate(Vector3 axis, Radian angle, TransformSpace relativeTo = TransformSpace.TS_LOCAL) { Rotate(new Quaternion(angle, axis), relativeTo); }
        public virtual void Yaw(Radian angle, TransformSpace relativeTo = TransformSpace.TS_LOCAL) { Rotate(Vector3.UNIT_Y, angle, relativeTo); }
        public void Pitch(Radian angle, TransformSpace relativeTo = TransformSpace.TS_LOCAL) { Rotate(Vector3.UNIT_X, angle, relativeTo); }
        public void Roll(Radian angle, TransformSpace relativeTo = TransformSpace.TS_LOCAL) { Rotate(Vector3.UNIT_Z, angle, relativeTo); }
        public void SetInitialState() { initialPosition = position; initialOrientation = orientation; initialScale = scale; }
        public void ResetToInitialState() { position = initialPosition; orientation = initialOrientation; scale = initialScale; NeedUpdate(); }
        protected virtual Node CreateChildImpl(string name) { return new Node(name); }
        public Node CreateChild(Vector3? translate = null, Quaternion? rotate = null) { return CreateChild(null, translate, rotate); }
        public Node CreateChild(string name, Vector3? translate = null, Quaternion? rotate = null)
        {
            var n = CreateChildImpl(name);
            n.position = translate ?? Vector3.ZERO; n.orientation = rotate ?? Quaternion.IDENTITY;
            AddChild(n);
            return n;
        }
        public void AddChild(Node child)
        {
            if (child.Parent != null) throw new OgreException("Node '" + child.Name + "' already was a child of '" + child.Parent.Name + "'.");
            children.Add(child); child.Parent = this; child.OnParentChanged();
        }
        internal virtual void OnParentChanged() { }
        public Node GetChild(ushort index) { return children[index]; }
        public Node GetChild(int index) { return children[index]; }
        public Node GetChild(string name) { var n = children.Find(c => c.Name == name); if (n == null) throw new OgreException("Child node named " + name + " does not exist."); return n; }
        public Node RemoveChild(ushort index) { var n = children[index]; children.RemoveAt(index); n.Parent = null; n.OnParentChanged(); return n; }
        public Node RemoveChild(Node child) { if (child != null && children.Remove(child)) { child.Parent = null; child.OnParentChanged(); } return child; }
        public Node RemoveChild(string name) { return RemoveChild(GetChild(name)); }
        public void RemoveAllChildren() { foreach (var c in children.ToArray()) RemoveChild(c); }
        public ChildNodeIterator GetChildIterator() { return new ChildNodeIterator(children); }
        public partial class ChildNodeIterator : MapIterator<Node> { internal ChildNodeIterator(IEnumerable<Node> s) : base(s) { } }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
        public override string ToString() { return Name; }
    }
}
