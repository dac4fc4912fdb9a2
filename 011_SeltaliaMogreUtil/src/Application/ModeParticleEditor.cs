/*
 * Mode for building particle effects. Enter creates a manual camera over the current viewport's
 * scene manager, copies the active camera settings into it, and opens a particle editor window
 * that uses that camera; Leave closes and disposes both. W/S, A/D and Q/Y each set a direction on
 * one axis, R toggles wireframe, and dragging with the right button rotates the camera. All other
 * handled input is forwarded to the editor. Update moves the camera along the held direction,
 * scaled by elapsed time and by whether Shift is held.
 */
using System.Windows.Forms;
using Mogre;
using ParticleEditor;

namespace Seltalia.MogreUtil.Application
{
    public class ModeParticleEditor : Mode
    {
        /// <summary>
        /// Speed multiplier used when Shift is not held; with Shift the camera moves at the full
        /// MOVE_SPEED.
        /// </summary>
        private const float SLOWDOWN_FACTOR = 0.05f;
        private const float MOVE_SPEED = 1000;
        private const float ROTATE_SPEED = 0.01f;

        private string particleScriptSaveDirectory;

        /// <summary>
        /// Each component is -1, 0 or 1, set by KeyDown and zeroed by KeyUp; Update moves the
        /// camera only while the vector is nonzero.
        /// </summary>
        private Vector3 translate = Vector3.ZERO;

        private Ogre ogre;
        private global::ParticleEditor.ParticleEditor editor;
        private CameraManual cameraManual;

        public ModeParticleEditor(ModeProxy modeProxy, Ogre ogre, string particleScriptSaveDirectory)
            : base(modeProxy)
        {
            this.particleScriptSaveDirectory = particleScriptSaveDirectory;
            this.ogre = ogre;
        }

        protected internal override void Enter()
        {
            var sceneManager = ogre.Viewport.Camera.SceneManager;
            cameraManual = new CameraManual(ogre, sceneManager);
            ogre.SetToCurrentCameraSettings(cameraManual);

            editor = new global::ParticleEditor.ParticleEditor(sceneManager, particleScriptSaveDirectory, cameraManual.Camera);
            editor.Show();
        }

        /// <summary>
        /// Both objects are released and nulled here; the input handlers and Update use them, so
        /// they depend on Enter having run first.
        /// </summary>
        protected internal override void Leave()
        {
            editor.Close();
            editor.Dispose();
            editor = null;

            cameraManual.Dispose();
            cameraManual = null;
        }

        /// <summary>
        /// Modifier keys from the latest key event; Update reads this to check for Shift.
        /// </summary>
        private Keys modifier;

        public override void KeyDown(KeyEventArgs e)
        {
            modifier = e.Modifiers;
            // Movement keys return early, so the editor never sees them. Opposite keys share one
            // axis: pressing S while W is held switches z from -1 to 1, and releasing either key
            // sets z to 0.
            switch (e.KeyCode)
            {
                case Keys.W:
                    translate.z = -1;
                    return;
                case Keys.S:
                    translate.z = 1;
                    return;
                case Keys.A:
                    translate.x = -1;
                    return;
                case Keys.D:
                    translate.x = 1;
                    return;
                case Keys.Q:
                    translate.y = 1;
                    return;
                case Keys.Y:
                    translate.y = -1;
                    return;
                case Keys.R:
                    cameraManual.ToggleWireframe();
                    return;
            }

            editor.ExternalWindowKeyDownHandling(null, e);
        }

        public override void KeyUp(KeyEventArgs e)
        {
            modifier = e.Modifiers;
            switch (e.KeyCode)
            {
                case Keys.A:
                case Keys.D:
                    translate.x = 0;
                    return;
                case Keys.S:
                case Keys.W:
                    translate.z = 0;
                    return;
                case Keys.Q:
                case Keys.Y:
                    translate.y = 0;
                    return;
            }

            editor.ExternalWindowKeyUpHandling(null, e);
        }

        public override void MouseDown(MouseEventArgs e)
        {
            editor.ExternalWindowMouseDownHandling(null, e);
        }

        public override void MouseUp(MouseEventArgs e)
        {
            editor.ExternalWindowMouseUpHandling(null, e);
        }

        public override void MouseMove(MouseEventArgs e, int dX, int dY)
        {
            // Right-button drags rotate the camera instead of reaching the editor; a 10-pixel move
            // to the right yaws by -0.1.
            if ((e.Button & MouseButtons.Right) != MouseButtons.None)
            {
                cameraManual.Yaw(-dX * ROTATE_SPEED);
                cameraManual.Pitch(-dY * ROTATE_SPEED);
                return;
            }
            editor.ExternalWindowMouseMoveHandling(null, e);
        }

        public override void MouseDoubleClick(MouseEventArgs e)
        {
            editor.ExternalWindowMouseDoubleClickHandling(null, e);
        }

        public override void Update(long timems)
        {
            // Distance per update is speed × time ÷ 1000 along translate: with Shift held and a 16
            // ms frame the camera moves 16 units, without Shift it moves 0.8.
            if (translate != Vector3.ZERO)
            {
                cameraManual.MoveRelative((((modifier & Keys.Shift) != Keys.None) ? 1 : SLOWDOWN_FACTOR) * MOVE_SPEED * timems / 1000 * translate);
            }
        }

        /// <summary>
        /// Empty because Leave already releases the editor and the camera.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
