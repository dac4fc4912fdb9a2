// Stand-in for the Mogre renderer (not the real library): creates and loads meshes (text form, see Mesh.cs); a missing file gives an empty mesh.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class MeshManager : ResourceManager
    {
        static MeshManager instance = new MeshManager();
        public static MeshManager Singleton { get { return instance; } }
        public MeshManager() { ResourceType = "Mesh"; }
        public MeshPtr Create(string name, string group, bool isManual = false) { return Register(new MeshPtr(), name, group); }
        public MeshPtr CreateManual(string name, string group, ManualResourceLoader loader = null)
        { var m = Create(name, group, true); m.IsManuallyLoaded = true; m.IsLoaded = true; return m; }
        public MeshPtr Load(string filename, string groupName, HardwareBuffer.Usage vertexBufferUsage = HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY, HardwareBuffer.Usage indexBufferUsage = HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY, bool vertexBufferShadowed = true, bool indexBufferShadowed = true)
        {
            var m = Find(filename) as MeshPtr;
            if (m != null) { m.Load(); return m; }
            m = Create(filename, groupName ?? ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME);
            string path = ResourceGroupManager.Singleton.FindFile(filename, groupName) ?? ResourceGroupManager.Singleton.FindFile(filename, null);
            m.IsPlaceholder = true;
            if (path != null)
            {
                try { m.ReadText(path); m.IsPlaceholder = m.NumSubMeshes == 0 && m.sharedVertexData.vertexCount == 0; }
                catch (Exception) { m.sharedVertexData = Mesh.NewVertexData(0); }
            }
            m.IsLoaded = true;
            ResourceGroupManager.Singleton.RaiseLoadEnded();
            return m;
        }
        public MeshPtr Prepare(string filename, string groupName) { return Load(filename, groupName); }
        public unsafe MeshPtr CreatePlane(string name, string groupName, Plane plane, float width, float height, int xsegments = 1, int ysegments = 1, bool normals = true, ushort numTexCoordSets = 1, float uTile = 1, float vTile = 1, Vector3? upVector = null, HardwareBuffer.Usage vertexBufferUsage = HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY, HardwareBuffer.Usage indexBufferUsage = HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY, bool vertexShadowBuffer = true, bool indexShadowBuffer = true)
        {
            Vector3 up = upVector ?? Vector3.UNIT_Y;
            Vector3 n = plane.normal.NormalisedCopy, xAxis = up.CrossProduct(n), yAxis;
            if (xAxis.IsZeroLength) xAxis = n.Perpendicular;
            xAxis.Normalise(); yAxis = n.CrossProduct(xAxis);
            Vector3 origin = -n * plane.d;
            var m = CreateManual(name, groupName);
            var box = new AxisAlignedBox();
            int vx = xsegments + 1, vy = ysegments + 1;
            m.sharedVertexData = Mesh.NewVertexData(vx * vy);
            var vb = m.sharedVertexData.vertexBufferBinding.GetBuffer(0);
            float* fp = (float*)vb.Lock(HardwareBuffer.LockOptions.HBL_DISCARD);
            for (int j = 0; j < vy; j++)
                for (int i = 0; i < vx; i++)
                {
                    Vector3 p = origin + xAxis * (width * ((float)i / xsegments - 0.5f)) + yAxis * (height * ((float)j / ysegments - 0.5f));
                    *fp++ = p.x; *fp++ = p.y; *fp++ = p.z; box.Merge(p);
                }
            vb.Unlock();
            var sm = m.CreateSubMesh();
            var ib = HardwareBufferManager.Singleton.CreateIndexBuffer(HardwareIndexBuffer.IndexType.IT_16BIT, (uint)(xsegments * ysegments * 6), indexBufferUsage);
            ushort* ip = (ushort*)ib.Lock(HardwareBuffer.LockOptions.HBL_DISCARD);
            for (int j = 0; j < ysegments; j++)
                for (int i = 0; i < xsegments; i++)
                {
                    int a = j * vx + i;
                    *ip++ = (ushort)a; *ip++ = (ushort)(a + 1); *ip++ = (ushort)(a + vx);
                    *ip++ = (ushort)(a + 1); *ip++ = (ushort)(a + vx + 1); *ip++ = (ushort)(a + vx);
                }
            ib.Unlock();
            sm.indexData = new IndexData { indexBuffer = ib, indexCount = ib.NumIndexes };
            m._setBounds(box);
            return m;
        }
    }
    public partial class ManualResourceLoader { }
}
