/*
 * Implements an editor mode that flies a free camera and lets the user pick particle systems with
 * the mouse and drag or rotate them, with undo and redo. Key handlers set a per-axis camera
 * movement vector that Update applies each frame, and they toggle wireframe, the particle pause
 * and the texture filtering. MouseDown casts a ray to select the nearest particle system and
 * records its pose for undo, MouseMove moves or rotates it through PositionParticleSystem, and
 * MouseUp writes the final pose to the room data. The undo lists, undoPointer and
 * activeParticleSystem are shared across these handlers, so selection must happen before a drag
 * and a save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mogre;
using Seltalia.MogreUtil.Application;
using Seltalia.Util.LogSystem;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.Client
{
    public class ModeEdit : Mode
    {
        internal const float SLOWDOWN_FACTOR = 0.05f;
        internal const float MOVE_SPEED = 1000f;
        internal const float ROTATE_SPEED = 0.01f;
        internal const float SCALE_FACTOR = 0.02f;
        internal const float DRAG_SPEED = 0.06f;
        /// <summary>
        /// Last modifier keys reported by a key event; MouseMove reads it to choose between slowed,
        /// rotating and vertical dragging.
        /// </summary>
        private Keys modifier = 0;
        /// <summary>
        /// Camera move direction with each component -1, 0 or 1, set by KeyDown, cleared per axis
        /// by KeyUp and applied by Update.
        /// </summary>
        private Vector3 translate = Vector3.ZERO;

        /// <summary>
        /// Keys currently held; MouseMove checks D1 and D2 here to pick the rotation axis.
        /// </summary>
        private HashSet<Keys> downedKeys = new HashSet<Keys>();
        /// <summary>
        /// Parallel undo lists: entry i pairs an object with a stored position and orientation.
        /// undoPointer indexes the newest entry that can be undone, and -1 means nothing can be
        /// undone.
        /// </summary>
        private List<MovableObject> undoMob = new List<MovableObject>();
        private List<Vector3> undoPos = new List<Vector3>();
        private List<Quaternion> undoRot = new List<Quaternion>();
        private int undoPointer = -1;
        
        private ParticleSystem activeParticleSystem;
        private CameraManual cameraManual;
        private bool pauseParticles = false;

        private class DragFactory
        {
        }

        private TextureFilterOptions currentTextureFilter = TextureFilterOptions.TFO_ANISOTROPIC;
        private Vector3 destination = Vector3.ZERO;

        /// <param name="modeProxy">used to call other modes</param>
        internal ModeEdit(ModeProxy modeProxy)
            : base(modeProxy)
        {
        }

        internal Scene Scene { get; private set; }

        public void InitScene(Scene scene)
        {
            Scene = scene;
        }

        protected override void Enter()
        {
            // Held keys and modifiers are reset on entry, because key releases that happened while
            // another mode was active never reached this mode.
            downedKeys.Clear();
            modifier = 0;
            // The manual camera is created on the first entry and reused on later entries.
            if (cameraManual == null)
            {
                cameraManual = new CameraManual(ClientMain.Ogre, Scene.SceneManager);
            }
            ClientMain.Ogre.SetToCurrentCameraSettings(cameraManual);
            cameraManual.Activate();
            ClientMain.App.EnsureDefaultCompositor();
            base.Enter();
        }

        protected override void Leave()
        {

            // Hides the bounding boxes of every particle system's node when leaving, so no
            // selection boxes remain visible in other modes.
            if (Scene != null && Scene.SceneManager != null)
            {
                SceneManager.MovableObjectIterator it = Scene.SceneManager.GetMovableObjectIterator("ParticleSystem");

                while (it.MoveNext())
                {
                    ParticleSystem ps = (ParticleSystem)it.Current;
                    if (ps.ParentSceneNode != null)
                        ps.ParentSceneNode.ShowBoundingBox = false;
                }
            }
            base.Leave();
        }

        public override void KeyDown(KeyEventArgs e)
        {
            modifier = e.Modifiers;
            downedKeys.Add(e.KeyCode);
            switch (e.KeyCode)
            {
                // Opposite keys on one axis overwrite each other, so the key pressed last wins,
                // e.g. W then S gives z = 1.
                case Keys.W:
                    translate.z = -1;
                    break;

                case Keys.S:
                    translate.z = 1;
                    break;

                case Keys.A:
                    translate.x = -1;
                    break;

                case Keys.D:
                    translate.x = 1;
                    break;

                case Keys.Q:
                    translate.y = 1;
                    break;

                case Keys.Y:
                    translate.y = -1;
                    break;

                case Keys.R:
                    cameraManual.ToggleWireframe();
                    break;

                case Keys.Back:
                    pauseParticles = !pauseParticles;
                    break;

                // Each press of T cycles the filtering NONE -> BILINEAR -> TRILINEAR ->
                // ANISOTROPIC -> NONE; only the anisotropic step sets the anisotropy to 8, and
                // every other step sets it to 1.
                case Keys.T:
                    uint anisotropyLevel;
                    switch (currentTextureFilter)
                    {
                        case TextureFilterOptions.TFO_NONE:
                            currentTextureFilter = TextureFilterOptions.TFO_BILINEAR;
                            Logging.Info("Set to bilinear filtering");
                            anisotropyLevel = 1;
                            break;

                        case TextureFilterOptions.TFO_BILINEAR:
                            currentTextureFilter = TextureFilterOptions.TFO_TRILINEAR;
                            Logging.Info("Set to trilinear filtering");
                            anisotropyLevel = 1;
                            break;

                        case TextureFilterOptions.TFO_TRILINEAR:
                            currentTextureFilter = TextureFilterOptions.TFO_ANISOTROPIC;
                            anisotropyLevel = 8;
                            Logging.Info("Set to anisotropic (8) filtering");
                            break;

                        case TextureFilterOptions.TFO_ANISOTROPIC:
                            currentTextureFilter = TextureFilterOptions.TFO_NONE;
                            Logging.Info("Set to no mip mapping filtering");
                            anisotropyLevel = 1;
                            break;

                        default:
                            throw new ApplicationException("invalid texture filtering option set!");
                    }
                    // Applies the chosen filter and anisotropy as the material manager's defaults.
                    MaterialManager.Singleton.SetDefaultTextureFiltering(currentTextureFilter);
                    MaterialManager.Singleton.DefaultAnisotropy = anisotropyLevel;
                    break;
                case Keys.Z:
                    // Masking with Control|Shift separates the two shortcuts: Ctrl+Z alone undoes
                    // and Ctrl+Shift+Z redoes; other modifiers such as Alt are ignored.
                    if (((modifier & (Keys.Control | Keys.Shift)) == Keys.Control))
                        Undo();
                    if (((modifier & (Keys.Control | Keys.Shift)) == (Keys.Control | Keys.Shift)))
                        Redo();
                    break;
                case Keys.U:
                case Keys.V:
                case Keys.X:

                    break;
            }
        }

        /// <summary>
        /// Swaps the current entry's stored pose with the object's live pose, then steps back, so
        /// the same entry now holds the pose that Redo will restore.
        /// </summary>
        private void Undo()
        {
            if (undoPointer < 0) return;

            SwapUndoData();
            undoPointer--;
        }

        private void Redo()
        {
            // Redo is possible only while entries exist above the pointer, e.g. with 3 entries and
            // undoPointer 1 it moves to 2 and swaps that entry.
            if (undoPointer >= undoMob.Count - 1) return;
            undoPointer++;
            SwapUndoData();
        }

        /// <summary>
        /// Exchanges the recorded pose at undoPointer with the object's current node pose, which
        /// lets one list serve both undo and redo. Objects whose node is gone are skipped and their
        /// entry is left unchanged.
        /// </summary>
        private void SwapUndoData()
        {
            if (undoMob[undoPointer].ParentSceneNode != null)
            {
                Vector3 nextPosition = undoMob[undoPointer].ParentSceneNode.Position;
                Quaternion nextRotation = undoMob[undoPointer].ParentSceneNode.Orientation;
                // Particle systems go through PositionParticleSystem so that world-space particles
                // move along with the node, and the restored pose is saved to the room data.
                if (undoMob[undoPointer] is ParticleSystem)
                {
                    PositionParticleSystem((undoMob[undoPointer] as ParticleSystem).UserObject, undoPos[undoPointer], undoRot[undoPointer]);
                    SaveParticleSystem(undoMob[undoPointer] as ParticleSystem);
                }
                else
                {
                    undoMob[undoPointer].ParentSceneNode.Position = undoPos[undoPointer];
                    undoMob[undoPointer].ParentSceneNode.Orientation = undoRot[undoPointer];
                }
                undoPos[undoPointer] = nextPosition;
                undoRot[undoPointer] = nextRotation;
            }
        }

        public override void KeyUp(KeyEventArgs e)
        {
            modifier = e.Modifiers;
            // Releasing either key of an axis stops movement on that axis, even when the opposite
            // key is still held.
            downedKeys.Remove(e.KeyCode);
            switch (e.KeyCode)
            {
                case Keys.A:
                case Keys.D:
                    translate.x = 0;
                    break;

                case Keys.S:
                case Keys.W:
                    translate.z = 0;
                    break;

                case Keys.Q:
                case Keys.Y:
                    translate.y = 0;
                    break;

                case Keys.R:
                case Keys.X:
                    break;
            }
        }

        public override void MouseMove(MouseEventArgs e, int dX, int dY)
        {
            // The right button turns the camera; 0.01 rad per pixel, so dX = 50 yaws by -0.5 rad.
            if ((e.Button & MouseButtons.Right) != 0)
            {
                try
                {
                    cameraManual.Yaw(-dX * ROTATE_SPEED);
                    cameraManual.Pitch(-dY * ROTATE_SPEED);
                }
                catch (Exception ex)
                {
                    Logging.Error(ex);
                }
            }
            // activeParticleSystem is set only between a left-button press that hit a particle
            // system and its release, so only then does the mouse drag an object.
            if (activeParticleSystem != null)
            {
                bool slowdown = (modifier & Keys.Shift) != 0;
                bool rotate = (modifier & Keys.Alt) != 0;
                bool yAxis = (modifier & Keys.Control) != 0;
                // Shift scales both dragging and rotating to 5%.
                float speed = slowdown ? SLOWDOWN_FACTOR : 1f;
                if (rotate)
                {
                    // With Alt, holding 1 rotates around X, holding 2 around Z, and otherwise
                    // around Y; e.g. dX = 10 without Shift rotates by 10 * 0.01 = 0.1 rad.
                    Vector3 axis = (downedKeys.Contains(Keys.D1) ? Vector3.UNIT_X : (downedKeys.Contains(Keys.D2) ? Vector3.UNIT_Z : Vector3.UNIT_Y));
                    RotateParticleSystem(activeParticleSystem, axis, speed * ROTATE_SPEED * dX);
                }
                else
                {
                    Vector3 direction = cameraManual.Direction;
                    // Sign of the world up axis matching the camera's up vector, so drag
                    // directions stay consistent when the camera is upside down.
                    Vector3 up = Vector3.UNIT_Y * (cameraManual.Up.y >= 0 ? 1 : -1);
                    Vector3 t;
                    // With Ctrl the drag is vertical only and is driven by dY.
                    if (yAxis)
                    {
                        t = new Vector3(0, dY, 0) * (up.y >= 0 ? -1 : 1);
                    }
                    else
                    {
                        // The camera's view direction flattened onto the horizontal plane; moving
                        // the mouse up pushes the object away from the camera.
                        Vector3 zAxis = direction;
                        zAxis.y = 0;
                        // A camera looking straight up or down gives a zero flattened vector,
                        // which cannot be normalised, so X is used instead.
                        if (zAxis == Vector3.ZERO)
                        {
                            zAxis = Vector3.UNIT_X;
                        }
                        else
                        {
                            zAxis.Normalise();
                        }
                        Vector3 xAxis = up.CrossProduct(zAxis);
                        t = dY * zAxis * (cameraManual.Up.y >= 0 ? -1 : 1);
                        t += dX * xAxis * -1;
                    }
                    // Each pixel moves 10 * 0.06 = 0.6 world units, or 0.03 with Shift; e.g. dY =
                    // 5 moves 3 units.
                    Vector3 translation = (speed * 10) * DRAG_SPEED * t;
                    TranslateParticleSystem(activeParticleSystem, translation);
                }
            }
        }

        /// <summary>
        /// Rotates a particle system about an axis by a given angle in radians. The rotation is
        /// pre-multiplied onto the node's orientation, and the result is normalised so repeated
        /// small rotations do not let the quaternion drift from unit length.
        /// </summary>
        private void RotateParticleSystem(ParticleSystem particleSystem, Vector3 axis, float radian)
        {
            if (particleSystem == null || particleSystem.ParentSceneNode == null || particleSystem.ParentSceneNode.ParentSceneNode == null)
                return;
            Quaternion q = new Quaternion(new Radian(radian), axis);
            // When particles live in world space, the emitter directions and the billboard common
            // vectors are rotated too, by the same quaternion.
            if (!particleSystem.KeepParticlesInLocalSpace)
            {
                for (ushort i = 0; i < particleSystem.NumEmitters; i++)
                {
                    particleSystem.GetEmitter(i).Direction = q * particleSystem.GetEmitter(i).Direction;
                }
                if (particleSystem.Renderer is BillboardParticleRenderer)
                {
                    BillboardParticleRenderer bpr = particleSystem.Renderer as BillboardParticleRenderer;
                    bpr.CommonDirection = q * bpr.CommonDirection;
                    bpr.CommonUpVector = q * bpr.CommonUpVector;
                }
            }
            Quaternion temp = q * particleSystem.ParentSceneNode.Orientation;
            temp.Normalise();
            PositionParticleSystem(particleSystem.UserObject, null, temp);
        }

        /// <summary>
        /// Moves a particle system by a world-space offset: the node position is taken into world
        /// space through the parent's full transform, the offset is added, and the inverse
        /// transform brings it back to parent-local coordinates.
        /// </summary>
        private void TranslateParticleSystem(ParticleSystem particleSystem, Vector3 translation)
        {
            if (particleSystem == null || particleSystem.ParentSceneNode == null || particleSystem.ParentSceneNode.ParentSceneNode == null)
                return;
            Vector3 temp = particleSystem.ParentSceneNode.ParentSceneNode._getFullTransform().Inverse() * (particleSystem.ParentSceneNode.ParentSceneNode._getFullTransform() * particleSystem.ParentSceneNode.Position + translation);
            PositionParticleSystem(particleSystem.UserObject, temp, null);
        }

        /// <summary>
        /// Applies a pose to every particle system whose UserObject equals the identifier, so all
        /// systems sharing one identifier move together; a null position or orientation leaves that
        /// part unchanged.
        /// </summary>
        private void PositionParticleSystem(object identifier, Vector3? position, Quaternion? orientation)
        {
            SceneManager.MovableObjectIterator it = Scene.SceneManager.GetMovableObjectIterator("ParticleSystem");

            while (it.MoveNext())
            {
                ParticleSystem ps = (ParticleSystem)it.Current;
                if (Equals(ps.UserObject, identifier) && ps.ParentSceneNode != null)
                {
                    if (position != null && position.Value != ps.ParentSceneNode.Position)
                    {
                        Matrix4 parentTransform = ps.ParentSceneNode.ParentSceneNode._getFullTransform();
                        // World-space displacement of the node. Particles not kept in local space
                        // are shifted by this amount, so existing particles follow the emitter
                        // instead of staying behind.
                        Vector3 vNew = parentTransform * position.Value - parentTransform * ps.ParentSceneNode.Position;
                        if (!ps.KeepParticlesInLocalSpace)
                        {
                            for (uint p = 0; p < ps.NumParticles; p++)
                            {
                                Particle particle = ps.GetParticle(p);
                                particle.position += vNew;
                            }
                        }
                        ps.ParentSceneNode.Position = position.Value;
                    }
                    if (orientation != null && ps.ParentSceneNode.Orientation != orientation.Value)
                    {
                        ps.ParentSceneNode.Orientation = orientation.Value;
                    }
                }
            }


        }

        public override void MouseWheel(MouseEventArgs e)
        {
            // Each wheel event scales the vertical field of view by 1.05 in the direction of the
            // wheel, e.g. a positive delta multiplies it by 1.05 and a negative one by 1/1.05; the
            // size of the delta is ignored.
            cameraManual.FOVy = (float)(cameraManual.FOVy * (System.Math.Pow(1.05, System.Math.Sign(e.Delta))));
        }

        public override void Dispose()
        {
            Scene = null;
            if (cameraManual != null)
                cameraManual.Dispose();
        }

        public override void MouseDown(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                // Cursor position divided by the window size gives coordinates from 0 to 1, the
                // form MouseRay takes.
                Point pos = ClientMain.App.CursorPosition;
                float dX = (float)pos.X / ClientMain.App.Width;
                float dY = (float)ClientMain.App.CursorPosition.Y / ClientMain.App.Height;
                Ray? ray = ClientMain.Ogre.MouseRay(dX, dY);
                // Clicking empty space clears any previous selection.
                activeParticleSystem = null;
                if (ray != null)
                {
                    
                    SceneManager.MovableObjectIterator it = Scene.SceneManager.GetMovableObjectIterator("ParticleSystem");
                    float dist = float.PositiveInfinity;
                    while (it.MoveNext())
                    {
                        ParticleSystem ps = (ParticleSystem)it.Current;
                        if (ps.ParentSceneNode == null)
                            continue;
                        // Hit testing uses each node's world bounding box rather than the
                        // particles themselves.
                        var res = ray.Value.Intersects(ps.ParentSceneNode._getWorldAABB());
                        if (res.first)
                        {
                            // The first hit is taken whatever its distance; later hits replace it
                            // only when they are non-negative and closer, so the nearest box in
                            // front wins.
                            if (float.IsPositiveInfinity(dist) || (res.second >= 0 && res.second < dist))
                            {
                                activeParticleSystem = ps;
                                dist = res.second;
                            }
                        }
                    }
                    if(activeParticleSystem != null)
                    {
                        // Resets the selected system's bounds to a default AxisAlignedBox.
                        activeParticleSystem.SetBounds(new AxisAlignedBox());
                        // Starting a new action discards the redo entries above the pointer, then
                        // records the pre-drag pose as the newest undo entry.
                        undoMob.RemoveRange(undoPointer + 1, undoMob.Count - (undoPointer + 1));
                        undoPos.RemoveRange(undoPointer + 1, undoPos.Count - (undoPointer + 1));
                        undoRot.RemoveRange(undoPointer + 1, undoRot.Count - (undoPointer + 1));
                        undoMob.Add(activeParticleSystem);
                        undoPos.Add(activeParticleSystem.ParentSceneNode.Position);
                        undoRot.Add(activeParticleSystem.ParentSceneNode.Orientation);
                        undoPointer = undoMob.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Transforms the object's local box corners by the node's full transform. Per-axis min and
        /// max reorder them, so the box stays valid when the transform flips an axis.
        /// </summary>
        private static AxisAlignedBox GetWorldBoundingBox(MovableObject mob)
        {
            SceneNode node = mob.ParentSceneNode;
            Matrix4 full = node._getFullTransform();
            Vector3 min = full * mob.BoundingBox.Minimum;
            Vector3 max = full * mob.BoundingBox.Maximum;
            var box = new AxisAlignedBox(System.Math.Min(min.x, max.x), System.Math.Min(min.y, max.y), System.Math.Min(min.z, max.z), System.Math.Max(min.x, max.x), System.Math.Max(min.y, max.y), System.Math.Max(min.z, max.z));
            return box;
        }

        /// <summary>
        /// Same corner reordering as GetWorldBoundingBox, but using the inverse of the node
        /// transform.
        /// </summary>
        private static AxisAlignedBox GetLocalBoundingBox(MovableObject mob, AxisAlignedBox worldBB)
        {
            SceneNode node = mob.ParentSceneNode;
            Matrix4 full = node._getFullTransform().Inverse();
            Vector3 min = full * mob.BoundingBox.Minimum;
            Vector3 max = full * mob.BoundingBox.Maximum;
            var box = new AxisAlignedBox(System.Math.Min(min.x, max.x), System.Math.Min(min.y, max.y), System.Math.Min(min.z, max.z), System.Math.Max(min.x, max.x), System.Math.Max(min.y, max.y), System.Math.Max(min.z, max.z));
            return box;
        }

        public override void MouseUp(MouseEventArgs e)
        {
            // Releasing the left button ends the drag and stores the final pose.
            if ((e.Button & MouseButtons.Left) != 0 && activeParticleSystem != null)
            {
                SaveParticleSystem(activeParticleSystem);
                activeParticleSystem = null;
            }
        }

        /// <summary>
        /// Stores the node's current position and orientation in the room data, keyed by the
        /// particle system's UserObject.
        /// </summary>
        private void SaveParticleSystem(ParticleSystem particleSystem)
        {
            GameData.Instance.RoomData._SetParticleSystemLocation(particleSystem.UserObject, particleSystem.ParentSceneNode.Position, particleSystem.ParentSceneNode.Orientation);
        }

        public override void Update(long timems)
        {
            // While paused, the Root's event times are cleared on every frame.
            if (pauseParticles)
                Root.Singleton.ClearEventTimes();
            if (translate != Vector3.ZERO)
            {
                 // MOVE_SPEED cancels out, so the camera moves timems units per axis with Shift,
                 // or 0.05 * timems without it; e.g. 20 ms moves 20 or 1 unit.
                 cameraManual.MoveRelative((((modifier & Keys.Shift) != 0) ? 1.0f : SLOWDOWN_FACTOR) * MOVE_SPEED * timems / (float)MOVE_SPEED * translate);
            }
            // The multiplayer connection is pumped here only on a pure client, when no local
            // server exists.
            if (ClientMain.App.Multiplayer != null && ClientMain.App.Server == null)
                ClientMain.App.Multiplayer.Update();
            // Network updates are applied before game state and scene updates so that this frame
            // simulates and renders the received data.
            ClientMain.App.ApplyPendingNetworkUpdates();
            ClientMain.App.gameState.Update(timems);
            Scene.Update(timems);
            // Scene notifications queued for the game mode are processed even while editing, and
            // then network update invalidation is signalled.
            ModeProxy.GetMode<ModeGame>().PendingSceneNotifications();
            GameState.Time.NotifyInvalidateNetworkUpdate();
        }
    }
}
