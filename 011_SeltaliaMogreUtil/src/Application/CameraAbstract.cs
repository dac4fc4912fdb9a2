/*
 * Wraps a Mogre camera created with fixed defaults and the Ogre object's framebuffer aspect ratio,
 * lets that object activate it, and destroys it in the scene manager on Dispose or finalization.
 */
using System;
using Mogre;
using Seltalia.Util.LogSystem;

namespace Seltalia.MogreUtil.Application
{
    public abstract class CameraAbstract : IDisposable
    {
        private static int cameraCount;
        public const float DEFAULT_FAR_CLIPPING_DISTANCE = 7000;
        private SceneManager sceneManager;
        private Ogre ogre;
        protected internal Camera Camera { get; private set; }

        public CameraAbstract(Ogre ogre, SceneManager sceneManager)
        {
            this.sceneManager = sceneManager;
            this.ogre = ogre;
            // The static counter goes up once per construction, so each camera gets a distinct
            // name, such as "<type> 0" and then "<type> 1".
            Camera = sceneManager.CreateCamera(GetType() + " " + cameraCount++);
            Camera.NearClipDistance = 5;
            Camera.FarClipDistance = DEFAULT_FAR_CLIPPING_DISTANCE;
            Camera.Position = new Vector3(-10, 10, -10);
            Camera.LookAt(Vector3.ZERO);
            Camera.FOVy = new Radian(0.78539816339f); //45 degree
            Camera.AspectRatio = ogre.FramebufferAspectRatio;
        }

        ~CameraAbstract()
        {
            Dispose(false);
        }

        public void Activate()
        {
            ogre.ActivateCamera(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Destruction is skipped if the scene manager's native pointer is zero, and failures
            // are logged instead of thrown.
            if (Camera != null && sceneManager != null && sceneManager.NativePtr != IntPtr.Zero)
            {
                try
                {
                    sceneManager.DestroyCamera(Camera);
                }
                catch (Exception exc)
                {
                    Logging.Error(exc);
                }
            }
            // References are cleared only on explicit Dispose, so a second Dispose sees a null
            // Camera and does nothing.
            if (disposing)
            {
                Camera = null;
                sceneManager = null;
                ogre = null;
            }
        }
    }
}
