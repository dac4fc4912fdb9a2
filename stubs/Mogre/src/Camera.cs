// Stand-in for the Mogre renderer (not the real library): frustum and camera with real view/projection math and viewport rays for picking.
using System;
namespace Mogre
{
    public enum ProjectionType { PT_ORTHOGRAPHIC, PT_PERSPECTIVE }
    public enum PolygonMode { PM_POINTS = 1, PM_WIREFRAME = 2, PM_SOLID = 3 }
    public partial class Frustum : MovableObject
    {
        public Frustum(string name) : base(name) { FOVy = new Radian(Math.PI / 4); NearClipDistance = 100; FarClipDistance = 100000; AspectRatio = 4f / 3f; ProjectionType = ProjectionType.PT_PERSPECTIVE; OrthoWindowWidth = 1; OrthoWindowHeight = 1; }
        public override string MovableType { get { return "Frustum"; } }
        public Radian FOVy { get; set; }
        public float NearClipDistance { get; set; }
        public float FarClipDistance { get; set; }
        public float AspectRatio { get; set; }
        public ProjectionType ProjectionType { get; set; }
        public float OrthoWindowWidth { get; set; }
        public float OrthoWindowHeight { get; set; }
        public Matrix4 ProjectionMatrix
        {
            get
            {
                // A far distance of zero is replaced by 1e7 here, while in Ogre zero means an
                // infinite far plane.
                float n = NearClipDistance, f = FarClipDistance == 0 ? 1e7f : FarClipDistance;
                if (ProjectionType == ProjectionType.PT_ORTHOGRAPHIC)
                    return new Matrix4(2 / OrthoWindowWidth, 0, 0, 0, 0, 2 / OrthoWindowHeight, 0, 0, 0, 0, -2 / (f - n), -(f + n) / (f - n), 0, 0, 0, 1);
                float t = 1f / (float)System.Math.Tan(FOVy.ValueRadians * 0.5f);
                return new Matrix4(t / AspectRatio, 0, 0, 0, 0, t, 0, 0, 0, 0, (f + n) / (n - f), 2 * f * n / (n - f), 0, 0, -1, 0);
            }
        }
        /// <summary>
        /// The base frustum's view matrix is always identity here; Ogre builds it from the
        /// frustum's derived position and orientation.
        /// </summary>
        public virtual Matrix4 GetViewMatrix() { return Matrix4.IDENTITY; }
        /// <summary>
        /// All three visibility tests always return true here, whereas Ogre checks the bound or
        /// point against the frustum planes.
        /// </summary>
        public bool IsVisible(AxisAlignedBox bound) { return true; }
        public bool IsVisible(Vector3 vert) { return true; }
        public bool IsVisible(Sphere bound) { return true; }
    }
    public partial class Camera : Frustum
    {
        Vector3 position = Vector3.ZERO;
        Quaternion orientation = Quaternion.IDENTITY;
        bool yawFixed = true;
        Vector3 yawFixedAxis = Vector3.UNIT_Y;
        public Camera(string name, SceneManager sm) : base(name) { SceneManager = sm; PolygonMode = PolygonMode.PM_SOLID; AutoAspectRatio = false; }
        public override string MovableType { get { return "Camera"; } }
        public SceneManager SceneManager { get; private set; }
        public Viewport Viewport { get; internal set; }
        public PolygonMode PolygonMode { get; set; }
        public bool AutoAspectRatio { get; set; }
        public Vector3 Position { get { return position; } set { position = value; } }
        public Quaternion Orientation { get { return orientation; } set { orientation = value; orientation.Normalise(); } }
        public void SetPosition(float x, float y, float z) { position = new Vector3(x, y, z); }
        public Vector3 Direction { get { return orientation * Vector3.NEGATIVE_UNIT_Z; } set { SetDirection(value); } }
        public Vector3 Up { get { return orientation * Vector3.UNIT_Y; } }
        public Vector3 Right { get { return orientation * Vector3.UNIT_X; } }
        public Quaternion DerivedOrientation { get { return ParentNode != null ? ParentNode._getDerivedOrientation() * orientation : orientation; } }
        public Vector3 DerivedPosition { get { return ParentNode != null ? ParentNode._getDerivedOrientation() * (ParentNode._getDerivedScale() * position) + ParentNode._getDerivedPosition() : position; } }
        public Vector3 DerivedDirection { get { return DerivedOrientation * Vector3.NEGATIVE_UNIT_Z; } }
        public Vector3 DerivedUp { get { return DerivedOrientation * Vector3.UNIT_Y; } }
        public Vector3 DerivedRight { get { return DerivedOrientation * Vector3.UNIT_X; } }
        public void SetFixedYawAxis(bool useFixed, Vector3? axis = null) { yawFixed = useFixed; yawFixedAxis = axis ?? Vector3.UNIT_Y; }
        public void Move(Vector3 v) { position += v; }
        public void MoveRelative(Vector3 v) { position += orientation * v; }
        public void Rotate(Quaternion q) { q.Normalise(); Orientation = q * orientation; }
        public void Rotate(Vector3 axis, Radian angle) { Rotate(new Quaternion(angle, axis)); }
        public void Yaw(Radian angle) { Rotate(yawFixed ? yawFixedAxis : orientation * Vector3.UNIT_Y, angle); }
        public void Pitch(Radian angle) { Rotate(orientation * Vector3.UNIT_X, angle); }
        public void Roll(Radian angle) { Rotate(orientation * Vector3.UNIT_Z, angle); }
        public void SetDirection(float x, float y, float z) { SetDirection(new Vector3(x, y, z)); }
        public void SetDirection(Vector3 vec)
        {
            if (vec == Vector3.ZERO) return;
            Vector3 zAdj = -vec; zAdj.Normalise();
            Quaternion target;
            if (yawFixed)
            {
                Vector3 xv = yawFixedAxis.CrossProduct(zAdj); xv.Normalise();
                Vector3 yv = zAdj.CrossProduct(xv); yv.Normalise();
                target = new Quaternion(xv, yv, zAdj);
            }
            else
            {
                Quaternion d = DerivedOrientation;
                Vector3 cz = d.ZAxis;
                target = ((cz + zAdj).SquaredLength < 0.00005f) ? new Quaternion(-d.y, -d.z, d.w, d.x) : cz.GetRotationTo(zAdj) * d;
            }
            Orientation = ParentNode != null ? ParentNode._getDerivedOrientation().UnitInverse() * target : target;
        }
        public void LookAt(Vector3 target) { SetDirection(target - DerivedPosition); }
        public void LookAt(float x, float y, float z) { LookAt(new Vector3(x, y, z)); }
        public override Matrix4 GetViewMatrix()
        {
            Matrix3 rotT = DerivedOrientation.ToRotationMatrix().Transpose();
            Vector3 t = -(rotT * DerivedPosition);
            return new Matrix4(rotT.m00, rotT.m01, rotT.m02, t.x, rotT.m10, rotT.m11, rotT.m12, t.y, rotT.m20, rotT.m21, rotT.m22, t.z, 0, 0, 0, 1);
        }
        public Ray GetCameraToViewportRay(float screenX, float screenY)
        {
            Matrix4 inv = (ProjectionMatrix * GetViewMatrix()).Inverse();
            float nx = 2f * screenX - 1f, ny = 1f - 2f * screenY;
            Vector3 near = inv * new Vector3(nx, ny, -1f), mid = inv * new Vector3(nx, ny, 0f);
            Vector3 dir = mid - near; dir.Normalise();
            return new Ray(near, dir);
        }
    }
}
