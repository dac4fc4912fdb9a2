// Stand-in for the Mogre renderer (not the real library): a mesh with shared vertex data and submeshes holding real buffers.
//
// Mesh file form read by this stand-in (MeshManager.Load, when the file is found in a folder given to
// ResourceGroupManager.AddResourceLocation): plain text, one item per line, '#' starts a comment.
//   v x y z        a vertex position (goes into the mesh's shared vertex data, in order; the first is index 0)
//   f i j k        a triangle of the current submesh, as 0-based indices into the v list
//   s [material]   starts a new submesh (optionally naming its material); f before any s opens submesh 0
// The shared vertex buffer holds one VET_FLOAT3 VES_POSITION element per vertex (12 bytes); each submesh
// gets a 16-bit index buffer (32-bit when there are more than 65535 vertices); Bounds is the vertices' box.
// A file that is not found, or is not in this form (e.g. a binary Ogre mesh), gives an empty mesh.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
namespace Mogre
{
    public partial class Mesh : Resource
    {
        public VertexData sharedVertexData;
        readonly List<SubMesh> subMeshes = new List<SubMesh>();
        AxisAlignedBox bounds = new AxisAlignedBox();
        public Mesh() { sharedVertexData = NewVertexData(0); }
        internal bool IsPlaceholder;
        public ushort NumSubMeshes { get { return (ushort)subMeshes.Count; } }
        public SubMesh GetSubMesh(ushort i) { return subMeshes[i]; }
        public SubMesh GetSubMesh(int i) { return subMeshes[i]; }
        public SubMesh GetSubMesh(string name) { return subMeshes.Find(s => s.Name == name); }
        public SubMesh CreateSubMesh() { var s = new SubMesh { Parent = this }; subMeshes.Add(s); return s; }
        public SubMesh CreateSubMesh(string name) { var s = CreateSubMesh(); s.Name = name; return s; }
        public AxisAlignedBox Bounds { get { return bounds; } }
        public float BoundingSphereRadius { get; set; }
        public void _setBounds(AxisAlignedBox b, bool pad = true) { bounds = new AxisAlignedBox(b); if (b.IsFinite) BoundingSphereRadius = System.Math.Max(b.Minimum.Length, b.Maximum.Length); }
        public string SkeletonName { get; set; }
        public bool HasSkeleton { get { return !string.IsNullOrEmpty(SkeletonName); } }
        public SkeletonPtr GetSkeleton() { return SkeletonManager.Singleton.Load(HasSkeleton ? SkeletonName : Name + ".skeleton", Group); }
        internal static VertexData NewVertexData(int count)
        {
            var vd = new VertexData { vertexCount = (uint)count };
            vd.vertexDeclaration.AddElement(0, 0, VertexElementType.VET_FLOAT3, VertexElementSemantic.VES_POSITION);
            vd.vertexBufferBinding.SetBinding(0, HardwareBufferManager.Singleton.CreateVertexBuffer(12, (uint)count, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY));
            return vd;
        }
        public MeshPtr Clone(string newName, string newGroup = null)
        {
            var m = MeshManager.Singleton.CreateManual(newName, newGroup ?? Group);
            m.sharedVertexData = sharedVertexData == null ? null : sharedVertexData.Clone();
            foreach (var s in subMeshes)
            {
                var c = m.CreateSubMesh(s.Name);
                c.MaterialName = s.MaterialName; c.useSharedVertices = s.useSharedVertices; c.operationType = s.operationType;
                c.vertexData = s.vertexData == null ? null : s.vertexData.Clone();
                c.indexData = s.indexData;
            }
            m._setBounds(bounds); m.SkeletonName = SkeletonName; m.IsLoaded = true; m.IsPlaceholder = IsPlaceholder;
            return m;
        }
        internal unsafe void ReadText(string path)
        {
            var verts = new List<Vector3>();
            var subs = new List<KeyValuePair<string, List<uint>>>();
            List<uint> cur = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                if (raw.IndexOf('\0') >= 0) return;
                string line = raw.Trim();
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash).Trim();
                if (line.Length == 0) continue;
                string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (p[0] == "v" && p.Length >= 4) verts.Add(new Vector3(F(p[1]), F(p[2]), F(p[3])));
                else if (p[0] == "s") { cur = new List<uint>(); subs.Add(new KeyValuePair<string, List<uint>>(p.Length > 1 ? p[1] : null, cur)); }
                else if (p[0] == "f" && p.Length >= 4)
                {
                    if (cur == null) { cur = new List<uint>(); subs.Add(new KeyValuePair<string, List<uint>>(null, cur)); }
                    for (int i = 1; i <= 3; i++) cur.Add(uint.Parse(p[i], CultureInfo.InvariantCulture));
                }
            }
            sharedVertexData = NewVertexData(verts.Count);
            var vb = sharedVertexData.vertexBufferBinding.GetBuffer(0);
            float* fp = (float*)vb.Lock(HardwareBuffer.LockOptions.HBL_DISCARD);
            var box = new AxisAlignedBox();
            foreach (var v in verts) { *fp++ = v.x; *fp++ = v.y; *fp++ = v.z; box.Merge(v); }
            vb.Unlock();
            bool wide = verts.Count > 65535;
            foreach (var kv in subs)
            {
                var sm = CreateSubMesh();
                sm.useSharedVertices = true;
                if (kv.Key != null) sm.MaterialName = kv.Key;
                var ib = HardwareBufferManager.Singleton.CreateIndexBuffer(wide ? HardwareIndexBuffer.IndexType.IT_32BIT : HardwareIndexBuffer.IndexType.IT_16BIT, (uint)kv.Value.Count, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);
                void* ip = ib.Lock(HardwareBuffer.LockOptions.HBL_DISCARD);
                for (int i = 0; i < kv.Value.Count; i++) { if (wide) ((uint*)ip)[i] = kv.Value[i]; else ((ushort*)ip)[i] = (ushort)kv.Value[i]; }
                ib.Unlock();
                sm.indexData = new IndexData { indexBuffer = ib, indexCount = (uint)kv.Value.Count };
            }
            _setBounds(box);
        }
        static float F(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }
    }
    public partial class MeshPtr : Mesh
    {
        public Mesh Target { get { return this; } }
        public new bool IsNull { get { return false; } }
        public static explicit operator MeshPtr(ResourcePtr r) { return r == null ? null : r.Target as MeshPtr; }
        public static implicit operator ResourcePtr(MeshPtr p) { return p == null ? null : new ResourcePtr(p); }
    }
    public partial class SubMesh
    {
        public VertexData vertexData;
        public IndexData indexData = new IndexData();
        public bool useSharedVertices = true;
        public RenderOperation.OperationTypes operationType = RenderOperation.OperationTypes.OT_TRIANGLE_LIST;
        public Mesh Parent { get; internal set; }
        public string Name { get; internal set; }
        string material = "BaseWhite";
        public string MaterialName { get { return material; } set { material = value; } }
        public void SetMaterialName(string name) { material = name; }
        public void SetMaterialName(string name, string group) { material = name; }
    }
    public partial class RenderOperation
    {
        public enum OperationTypes { OT_POINT_LIST = 1, OT_LINE_LIST = 2, OT_LINE_STRIP = 3, OT_TRIANGLE_LIST = 4, OT_TRIANGLE_STRIP = 5, OT_TRIANGLE_FAN = 6 }
    }
}
