/*
 * Wraps the camera held by CameraAbstract and passes reads and writes of position, orientation,
 * direction, vertical field of view and aspect ratio straight through to it. The field of view and
 * aspect ratio are reached by casting the camera to Frustum. This class keeps no state of its own
 * beyond the base camera.
 */
using System;
using System.Windows.Forms;
using Mogre;
using Seltalia.Util.LogSystem;

namespace Seltalia.MogreUtil.Application
{
  /// <summary>
  /// Gives direct access to the position, orientation and projection
  /// of a scene camera.
  /// </summary>
  public class CameraManual : CameraAbstract
  {
    /// <summary>
    /// Creates the camera object
    /// </summary>
    /// <param name="ogre">The Ogre object</param>
    /// <param name="sceneManager">The scenemanager that renders the scene</param>
    public CameraManual(Ogre ogre, SceneManager sceneManager)
      : base(ogre, sceneManager)
    {
    }

    public float FOVy
    {
      get { return ((Frustum)base.Camera).FOVy.ValueRadians; }
      // Clamps the angle to the range 0 to 2.7 radians, so 3.0 becomes 2.7 and -0.5 becomes 0.
      set { ((Frustum)base.Camera).FOVy = new Radian(System.Math.Max(0f, System.Math.Min(value, 2.7f))); }
    }

    /// <summary>
    /// Unlike the FOVy setter, this passes fovY through without clamping; position is applied
    /// before orientation.
    /// </summary>
    public void Set(Vector3 position, Quaternion orientation, float fovY, float aspectRatio)
    {
      Camera.Position = position;
      Camera.Orientation = orientation;
      ((Frustum)Camera).FOVy = new Radian(fovY);
      ((Frustum)Camera).AspectRatio = aspectRatio;
    }

    public Vector3 Direction
    {
      get { return Camera.Direction; }
      set { Camera.Direction = value; }
    }

    public Vector3 Position
    {
      get { return Camera.Position; }
      set { Camera.Position = value; }
    }

    public Quaternion Orientation
    {
      get { return Camera.Orientation; }
      set { Camera.Orientation = value; }
    }

    public float AspectRatio
    {
      get { return ((Frustum)Camera).AspectRatio; }
      set { ((Frustum)Camera).AspectRatio = value; }
    }

    public Vector3 Up
    {
      get { return Camera.Up; }
    }

    /// <summary>
    /// Returns the base camera, which every other member here works through.
    /// </summary>
    public Camera Camera
    {
      get { return base.Camera; }
    }

    public void MoveRelative(Vector3 v)
    {
      Camera.MoveRelative(v);
    }

    /// <summary>
    /// The angle is in radians and is wrapped in a Radian before it is passed on; Yaw does the
    /// same.
    /// </summary>
    public void Pitch(float radian)
    {
      Camera.Pitch(new Radian(radian));
    }

    public void Yaw(float radian)
    {
      Camera.Yaw(new Radian(radian));
    }

    public void LookAt(Vector3 lookat)
    {
      Camera.LookAt(lookat);
    }

    public void ToggleWireframe()
    {
      // Switches between wireframe and solid; any other polygon mode, such as points, becomes
      // wireframe.
      Camera.PolygonMode = (Camera.PolygonMode == PolygonMode.PM_WIREFRAME) ? PolygonMode.PM_SOLID : PolygonMode.PM_WIREFRAME;
    }
  }
}
