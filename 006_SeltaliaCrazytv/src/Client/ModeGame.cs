/*
 * Runs the client's in-game mode. Each frame, Update pumps networking and game state and projects
 * the mouse onto the y = 0 ground plane to find the hovered cell. It then applies held keys to an
 * orbit camera, described by a ground focus point, a yaw and a distance; from these UpdateCamera
 * derives pitch, camera position, light placement and room ambient sounds. Keyboard and mouse
 * events go to the Miyagi GUI first and reach game handling only when the GUI leaves them
 * unhandled. A sub-mode (Default, Build, TearDown) sends scene clicks to avatar movement or to the
 * station's room builder. Overlays bound to game objects are queued and applied once per frame,
 * while popups, PDA, TV and windows are built on the first Enter and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mogre;
using Seltalia.Audio;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.MadGui.InGame;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Seltalia.Util.LogSystem;
using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Controls;
using Miyagi.Collections;
using DragEventArgs = Miyagi.Events.DragEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Math = System.Math;
using Orientation = Seltalia.Crazytv.GameState.Orientation;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Seltalia.Crazytv.Client
{
    public class ModeGame : ModeGui
    {
        /// <summary>
        /// The ground plane y = 0 with an upward normal; Update intersects the mouse ray with it to
        /// get hitPoint and the hovered cell.
        /// </summary>
        private static Plane Y_PLANE = new Plane(Vector3.UNIT_Y, 0);
        /// <summary>
        /// AutoSave and QuickSave delete one save of the same name once five already exist, then
        /// write the new one, so each kind stays at five.
        /// </summary>
        private const int MAX_AUTOSAVES = 5;
        private const string AUTOSAVE_NAME = "auto_save";
        private const int MAX_QUICKSAVES = 5;
        private const string QUICKSAVE_NAME = "quick_save";
        internal const float SLOWDOWN_FACTOR = 0.05f;
        internal const float MOVE_SPEED = 1000;
        internal const float ROTATE_SPEED = 0.01f;
        internal const float SCALE_FACTOR = 0.02f;
        internal const float DRAG_SPEED = 0.06f;
        /// <summary>
        /// Largest horizontal angle, π/4 radians, by which UpdateSceneLights lets the key light's
        /// direction differ from the camera's view direction before turning the light.
        /// </summary>
        public const float LIGHT_DRAG_MAX_ANGLE = (float) Math.PI/4;

        /// <summary>
        /// Range in world units that Zoom clamps distanceEx into; UpdateCamera maps this range
        /// linearly onto PITCH_MIN..PITCH_MAX.
        /// </summary>
        private const float DISTANCE_MAX = 500;
        /// <summary>
        /// Multiplier on the camera distance in UpdateCamera, UpdateAmbients and Zoom;
        /// RestrictPosition sets it to this value on every floor.
        /// </summary>
        private const float DISTANCE_MAX_FACTOR_LOBBY = 1.0f;
        private const float DISTANCE_MIN = 200;
        /// <summary>
        /// Pitch bounds in radians: 0.71 at DISTANCE_MIN and 0.95 at DISTANCE_MAX, so the view
        /// steepens as the camera pulls back.
        /// </summary>
        private const float PITCH_MIN = 0.71f;
        private const float PITCH_MAX = 0.95f;

        /// <summary>
        /// Decides what a scene click does: Default moves the avatar, Build places the room type in
        /// buildRoomId, TearDown removes rooms. SetSubMode also cleans up the builder preview of
        /// the mode being left.
        /// </summary>
        private enum SubMode
        {
            Default,
            Build,
            TearDown
        }

        private Keys modifier;
        /// <summary>
        /// Camera focus on the ground: x holds world x and y holds world z. Scrolling, edge
        /// scrolling and zoom move it, and RestrictPosition clamps it.
        /// </summary>
        private Vector2 position = Vector2.ZERO;
        /// <summary>
        /// Held-key states, each -1, 0 or +1. KeyDown sets them, KeyUp resets them to 0, and Update
        /// turns nonzero values into zoom, rotation and scrolling every frame, scaled by elapsed
        /// milliseconds.
        /// </summary>
        private int zoom;
        private int turn;
        private int scrollX, scrollY;
        /// <summary>
        /// Current camera distance from the focus. Zoom keeps it in DISTANCE_MIN..DISTANCE_MAX, and
        /// it starts fully zoomed out.
        /// </summary>
        private float distanceEx = DISTANCE_MAX;
        private float distanceFactor = DISTANCE_MAX_FACTOR_LOBBY;
        /// <summary>
        /// Camera heading in radians around the vertical axis. At 0 the camera sits on the +z side
        /// of the focus; it starts at π/8.
        /// </summary>
        private float yaw = (float) Math.PI/8;
        private SubMode subMode;
        internal Scene Scene { get; private set; }
        private string buildRoomId;
        private Orientation buildOrientation;
        /// <summary>
        /// Focus at the last ambient rebuild. It starts far from any reachable focus, so the first
        /// UpdateAmbients call always passes its 20-unit movement check.
        /// </summary>
        private Vector2 ambientFocus = new Vector2(-1000000, -1000000);
        /// <summary>
        /// Ambient sounds now playing, one per nearby room. UpdateAmbients rebuilds this map and
        /// disposes the sounds of rooms that dropped out of range.
        /// </summary>
        private Dictionary<Room, ISound> ambientSounds = new Dictionary<Room, ISound>();
        private CameraManual cameraManual;
        private bool isDoubleClick;

        /// <summary>
        /// Overlay GUI holding the controls bound to game objects, drawn at z-order 0 beneath
        /// MyGui's 17.
        /// </summary>
        private Miyagi.Core.Gui statusGui;
        /// <summary>
        /// Appended to every popup name so that each created popup gets a distinct name.
        /// </summary>
        private int popupCounter;
        /// <summary>
        /// Buttons from the last MouseDown that reached the game; edge scrolling pauses while this
        /// is not None.
        /// </summary>
        private MouseButtons mouseButtonsDown;
        /// <summary>
        /// Cell under the cursor this frame and last frame; UpdateSubMode redraws build or
        /// tear-down previews only when they differ.
        /// </summary>
        private Point mouseCell, lastMouseCell;
        /// <summary>
        /// World point on the y = 0 plane under the cursor, sent along with avatar move orders.
        /// </summary>
        private Vector3 hitPoint;

        /// <summary>
        /// Overlay controls per bound object; one object can own two, such as a progress bar plus a
        /// defuse bar. Changes go through the two queues below and are applied together by
        /// DoPendingCreatesAndRemoves.
        /// </summary>
        private Dictionary<ILocatable, List<InGameControl>>  inGameControls = new Dictionary<ILocatable, List<InGameControl>>();
        private Queue<ILocatable> pendingInGameCreates = new Queue<ILocatable>();
        private Queue<ILocatable> pendingInGameDeletes = new Queue<ILocatable>();

        public Vector2 FocusPosition
        {
            get { return position; }
        }

        public float PITCH { get; private set; }

        /// <summary>
        /// Reports the internal heading shifted back by π/2, so an internal yaw of π/2 reads as 0.
        /// </summary>
        public float Yaw
        {
            get { return yaw - (float) Math.PI/2; }
        }

        /// <summary>
        /// When set, Escape skips its close-one-thing steps and goes straight to the menu, scene
        /// clicks are dropped, and developer keys are off; camera keys still work.
        /// </summary>
        public bool IgnoreInput { get; set; }
        /// <summary>
        /// When set, KeyDown and KeyUp drop every key and Update stops advancing the game state,
        /// while scene, GUI and camera keep updating. Save sets it.
        /// </summary>
        public bool IsFreezed { get; set; }

        public CameraManual CameraManual
        {
            get { return cameraManual; }
        }

        public Camera Camera
        {
            get { return cameraManual.Camera; }
        }

        /// <summary>
        /// Base name of the save last written or loaded; QuitGame clears it.
        /// </summary>
        public string LoadFileName { get; set; }

        internal ModeGame(ModeProxy modeProxy) : base(modeProxy)
        {
            // Matches what UpdateCamera derives for the starting distance DISTANCE_MAX:
            // 0.24*300/300 + 0.71 = 0.95.
            PITCH = PITCH_MAX;
        }

        /// <summary>
        /// Must run before Enter or Activate, since both use Scene and cameraManual.
        /// </summary>
        public void InitScene(Scene scene)
        {
            Scene = scene;
            cameraManual = new CameraManual(ClientMain.Ogre, Scene.SceneManager);
        }

        /// <summary>
        /// Switches rendering, GUI and lights to this mode's scene and camera. It runs from every
        /// Enter and can also be called from outside.
        /// </summary>
        public void Activate(bool showGuis)
        {
            // While ModeTvSequence is the current mode, the scene camera is not activated,
            // although the GUI and lights are still switched to this scene.
            if (!(ModeProxy.CurrentMode is ModeTvSequence))
                cameraManual.Activate();
            ClientMain.App.EnsureDefaultCompositor();
            GuiHelper.Instance.SwitchGui(Scene.SceneManager, cameraManual.Camera);
            UpdateSceneLights();
            // On the first Enter, MyGui is still null here, so renderers are enabled only on later
            // activations; Enter creates the GUIs afterwards.
            if (MyGui != null)
            {
                EnableGuiRenderer();
                GuiManager.Singleton.DefaultGui = MyGui;
            }
        }

        internal void EnableGuiRenderer()
        {
            // Needs both MyGui and statusGui to exist; Activate calls it only once MyGui is set.
            GuiManager.Singleton.RenderManager.EnableRenderer(MyGui.SpriteRenderer);
            GuiManager.Singleton.RenderManager.EnableRenderer(statusGui.SpriteRenderer);
        }

        /// <summary>
        /// Runs on every switch into this mode, but the GUI setup after the early return happens
        /// only once per ModeGame.
        /// </summary>
        protected override void Enter()
        {
                // Clears the held-key states so that a key still down when the mode was left does
                // not keep the camera moving.
                scrollY = 0;
                scrollX = 0;
                turn = 0;
                zoom = 0;

            Activate(false);
            // Later entries, e.g. back from the in-game menu, reuse the GUIs built on the first
            // entry and return here.
            if (MyGui != null)
            {
                GuiManager.Singleton.DefaultGui = MyGui;
                return;
            }

            // With the overlay GUI at z-order 0 and the main GUI at 17, windows and popups draw
            // over the object overlays.
            statusGui = GuiManager.Singleton.CreateGui("statusoverlays");
            statusGui.ZOrderTree = true;
            statusGui.ZOrder = 0;
            MyGui = GuiManager.Singleton.CreateGui("MainGui");
            MyGui.ZOrderTree = true;
            MyGui.ZOrder = 17;
            MyGui.ToolTip = new OverlayToolTip("OverlayToolTip");
            // Lets the PDA and open popups switch to a matching tab while an item is dragged over
            // them.
            MyGui.DragDropInProgress += MainGuiDragged;
            // base.Enter runs only after MyGui exists.
            base.Enter();

            statusGui.Show(true);
            TimeConsumationWatchChart.CreateNewInstance();

            ClientMain.App.Scene.PortraitPhotoStudio.ShootAllPhotos();
            InitStandardPopups();
            // Builds overlays that ShowInGameFor queued before statusGui existed.
            CreateInGames();
            MyGui.ToolTip.Window.Visible = false;
            // Places the camera from the default distance and yaw.
            UpdateCamera();
        }

        /// <summary>
        /// Recomputes pitch from distance, places the camera on an orbit around the focus, then
        /// refreshes lights and ambient sounds. Every change to position, yaw or distanceEx ends
        /// with this call.
        /// </summary>
        internal void UpdateCamera()
        {
            // Linear map from distance to pitch: 200 gives 0.71 and 500 gives 0.95; 350 gives
            // 0.24*150/300 + 0.71 = 0.83.
            PITCH = 0.24f*(distanceEx - DISTANCE_MIN)/300 + PITCH_MIN;

            // l is the camera's horizontal offset and y its height above the focus, both along the
            // pitch angle and scaled by distanceFactor.
            float l = (float) Math.Cos(PITCH)*(distanceEx*distanceFactor);
            float y = (float) Math.Sin(PITCH)*(distanceEx*distanceFactor);

            // Offsets the camera from the focus by l in the direction set by -yaw. At yaw 0 it
            // sits at (x, y, z + l); a positive yaw swings it toward -x.
            Vector3 cameraPosition = new Vector3(position.x + (float) Math.Sin(-yaw)*l, y,
                                                 position.y + (float) Math.Cos(-yaw)*l);
            Vector3 focusPosition = new Vector3(position.x, 0, position.y);

            // PITCH is still updated when no camera exists yet.
            if (cameraManual == null)
                return;

            cameraManual.Position = cameraPosition;
            cameraManual.LookAt(focusPosition);

            UpdateSceneLights();
            UpdateAmbients();
        }

        /// <summary>
        /// Chooses which nearby rooms play their ambient sound and how loud, based on distance from
        /// the camera focus. It reuses sounds already playing and stops the rest.
        /// </summary>
        internal void UpdateAmbients()
        {
            // Does nothing while audio is off or master times ambient volume is below 0.01; for
            // example 0.5 * 0.01 = 0.005 skips.
            if (!ClientMain.AppData.Audio_enabled || ClientMain.AppData.Audio_Volume_master*ClientMain.AppData.Audio_Volume_ambient < 0.01f)
                return;

            Scene.CalculateCellPosition(position.x, position.y, Floor.GetCurrentFloorSideLength());

            if (Scene.CurrentStation == null)
                return;

            // Rebuilds only after the focus has moved more than 20 units (400 squared) since the
            // last rebuild, so small camera moves keep the current sounds untouched.
            if ((position - ambientFocus).SquaredLength <= 400)
                return;

            List<Pair<Room, float>> distances = new List<Pair<Room, float>>();
            var freshSounds = new Dictionary<Room, ISound>();

            // r is the hearing radius. ul is the camera's horizontal distance to the focus, and
            // height/tan(PITCH + FOVy/2) is where a ray dipping half the vertical field of view
            // below the view axis meets the ground. r is therefore the ground distance from that
            // point to the focus.
            float ul = (float) Math.Cos(PITCH)*(distanceEx*distanceFactor);
            float r = ul - (float) Math.Sin(PITCH)*(distanceEx*distanceFactor)/((float) Math.Tan(PITCH + CameraManual.FOVy/2));
            float r2 = r*r;

            Scene.CalculateCellPosition(position.x, position.y, Floor.GetCurrentFloorSideLength());
            float rroom = float.PositiveInfinity;

            // Per room, measures from the focus to the nearest point of the room's rectangle
            // shrunk by 30 units on every side.
            foreach (Room room in Scene.CurrentStation.Floor.Rooms)
            {
                // Corridors and rooms without a scene representation get no ambient sound.
                if (!room.HasSceneRepresentation || room.RoomTypeId == "corridor")
                    continue;

                Vector3 lm = Scene.CalculateWorldPosition(room.Left, room.Top, Floor.GetCurrentFloorSideLength());
                Vector3 rm = Scene.CalculateWorldPosition(room.Right, room.Bottom, Floor.GetCurrentFloorSideLength());
                Vector2 hitPosition;

                // Clamps the focus into the inset rectangle; a focus already inside yields itself
                // and a distance of 0.
                if (position.x < lm.x + 30)
                    hitPosition.x = lm.x + 30;
                else if (position.x > rm.x - 30)
                    hitPosition.x = rm.x - 30;
                else
                    hitPosition.x = position.x;

                if (position.y < lm.z + 30)
                    hitPosition.y = lm.z + 30;
                else if (position.y > rm.z - 30)
                    hitPosition.y = rm.z - 30;
                else
                    hitPosition.y = position.y;

                // Compares squared distance with r squared, so rooms beyond the radius are dropped
                // before any square root is taken.
                float dist = Mogre.Math.Sqr(hitPosition.x - position.x) + Mogre.Math.Sqr(hitPosition.y - position.y);
                if (dist > r2)
                    continue;

                // Distances below 30 count as 30. A room containing the focus then never divides
                // by zero in the volume formula, and rroom is at least 30.
                float dSqrt = (float) Math.Sqrt(dist);
                if (dSqrt < 30)
                    dSqrt = 30;

                if (dSqrt < rroom)
                    rroom = dSqrt;

                distances.Add(new Pair<Room, float>(room, dSqrt));
            }

            foreach (Pair<Room, float> pair in distances)
            {
                // Volume falls as a cosine from about 1 near the focus to 0 at r, scaled by
                // nearest distance over this distance. With r = 300 and rroom = 30, a room at 30
                // gets cos(π/2*0.1)*1 ≈ 0.99 and one at 150 gets cos(π/4)*0.2 ≈ 0.14.
                float volume = (float) Math.Cos((Math.PI/2)*(pair.second / r))*(rroom / pair.second);

                ISound sound;
                // A new room starts a sound. A room already playing is taken out of the old map
                // and retuned, so the old map ends up holding only rooms now out of range.
                if (!ambientSounds.TryGetValue(pair.first, out sound))
                {
                    sound = AudioManager.PlayAmbient(pair.first.GetAmbientId(), volume);
                    // When PlayAmbient returns null, the room is left out of the new map and is
                    // tried again on a later rebuild.
                    if (sound == null)
                        continue;
                }
                else
                {
                    ambientSounds.Remove(pair.first);
                    sound.Volume = volume;
                }

                freshSounds.Add(pair.first, sound);
            }

            // The sounds left here belong to rooms that are no longer within r.
            foreach (var ambientSound in ambientSounds.Values)
            {
                ambientSound.Dispose();
            }

            ambientSounds = freshSounds;
            ambientFocus = position;
        }

        /// <summary>
        /// Stops and forgets the room's current sound, so that a rebuild starts it afresh through
        /// PlayAmbient with the room's ambient id; the rebuild follows the usual audio and movement
        /// checks.
        /// </summary>
        public void ChangeRoomsAmbient(Room room)
        {
            ISound sound;
            if (ambientSounds.TryGetValue(room, out sound))
            {
                sound.Dispose();
                ambientSounds.Remove(room);
            }

            UpdateAmbients();
        }

        /// <summary>
        /// Keeps the shadow light aimed at the focus and the key light within LIGHT_DRAG_MAX_ANGLE
        /// of the camera's heading.
        /// </summary>
        public void UpdateSceneLights()
        {
            // t is the distance along the shadow light's direction from its position down to y =
            // 0. Placing the light so that this point is the focus keeps its height, since new y =
            // 0 - t*dir.y = old y.
            var t = -Scene.ShadowLight.Position.y/Scene.ShadowLight.Direction.y;
            Scene.ShadowLight.Position = new Vector3(position.x, 0, position.y) - t*Scene.ShadowLight.Direction;

            var camDir = new Vector2(cameraManual.Direction.x, cameraManual.Direction.z);
            var lightDir = new Vector2(Scene.LightLight.Direction.x, Scene.LightLight.Direction.z);

            camDir.Normalise();
            lightDir.Normalise();

            // ACos against +y (world z on the ground) gives 0..π, and mirroring when x < 0 turns
            // it into a full 0..2π heading.
            var camAngle = Mogre.Math.ACos(Vector2.UNIT_Y.DotProduct(camDir)).ValueRadians;
            if (camDir.x < 0)
                camAngle = (float) (2*Math.PI - camAngle);
            var lightAngle = Mogre.Math.ACos(Vector2.UNIT_Y.DotProduct(lightDir)).ValueRadians;
            if (lightDir.x < 0)
                lightAngle = (float) (2*Math.PI - lightAngle);

            lightAngle = lightAngle%(float) (Math.PI*2);
            camAngle = camAngle%(float) (Math.PI*2);

            // Compares the raw headings of light and camera.
            float d = Math.Abs(lightAngle - camAngle);
            if (d > LIGHT_DRAG_MAX_ANGLE)
            {
                float angle;
                // Rotating by camAngle - lightAngle alone would align light and camera; adding or
                // subtracting the max angle leaves the light at the edge of the allowed range
                // instead. With cam 0 and light 1.0, the light is greater and within π, so angle =
                // 0 - 1.0 + 0.785 = -0.215.
                if ((lightAngle > camAngle && lightAngle < camAngle + Math.PI) ||  lightAngle < camAngle - Math.PI)
                    angle = camAngle - lightAngle + LIGHT_DRAG_MAX_ANGLE;
                else
                    angle = camAngle - lightAngle - LIGHT_DRAG_MAX_ANGLE;

                // The rotation is about the vertical axis, so the light's vertical component stays
                // the same.
                var rotation = new Quaternion(new Radian((float) angle), Vector3.UNIT_Y);
                Scene.LightLight.Direction = rotation * Scene.LightLight.Direction;
            }
        }

        /// <summary>
        /// Closes any popup and stops drawing both GUIs, but keeps them so the next Enter can reuse
        /// them.
        /// </summary>
        protected override void Leave()
        {
            DeletePopup();

            DisableGuiRenderer();
        }

        internal void DisableGuiRenderer()
        {
            // The null checks allow Leave before the first Enter has built the GUIs.
            if (MyGui != null)
                GuiManager.Singleton.RenderManager.DisableRenderer(MyGui.SpriteRenderer);
            if (statusGui != null)
                GuiManager.Singleton.RenderManager.DisableRenderer(statusGui.SpriteRenderer);
        }

        public void QuitGame()
        {
            LoadFileName = null;
            Leave();
        }

        /// <summary>
        /// Clears the old sub-mode's builder preview first, then switches and updates the cursor.
        /// </summary>
        private void SetSubMode(SubMode newSubMode)
        {
            // Leaving Build cancels the unfinished placement and forgets the room type. Leaving
            // TearDown removes the highlight at the current cell.
            if (subMode == SubMode.Build)
            {
                buildRoomId = null;
                Scene.CurrentStation.RoomBuilder.AbortBuilding();
            }
            else if (subMode == SubMode.TearDown)
            {
                Scene.CurrentStation.RoomBuilder.StopVisualizeTearDown(mouseCell);
            }

            // Open popups are closed when entering Build or TearDown.
            if (newSubMode == SubMode.Build || newSubMode == SubMode.TearDown)
            {
                DeletePopup();
            }

            subMode = newSubMode;
            CheckCursor();
        }

        /// <summary>
        /// The delete cursor shows only in TearDown; every other sub-mode gets the normal cursor.
        /// </summary>
        private void CheckCursor()
        {
            if (subMode == SubMode.TearDown)
                GuiManager.Singleton.Cursor.ActiveCursor = CursorType.Delete;
            else
                GuiManager.Singleton.Cursor.ActiveCursor = CursorType.Normal;
        }

        public void Demolish()
        {
            SetSubMode(SubMode.TearDown);
        }

        public void ToNormalMode()
        {
            SetSubMode(SubMode.Default);
        }

        /// <summary>
        /// Placing rooms works only in the player's own station; elsewhere the call is ignored. The
        /// preview appears at once at the current cell, using the orientation left over from the
        /// previous build.
        /// </summary>
        public void BuildRoom(string room)
        {
            if (!IsPlayerInOwnStation())
                return;
            SetSubMode(SubMode.Build);
            buildRoomId = room;
            Scene.CurrentStation.RoomBuilder.VisualizeBuildRoom(buildRoomId, mouseCell, buildOrientation);
        }

        public void CenterCameraOnAvatar()
        {
            CenterCameraAt(ClientMain.App.Player.Avatar);
        }

        public void CenterCameraAt(RenderedObject obj)
        {
            CenterCameraAt(obj.Location.Position);
        }

        /// <summary>
        /// World z becomes the focus y and the height is ignored; the camera then moves to orbit
        /// the new focus.
        /// </summary>
        public void CenterCameraAt(Vector3 position)
        {
            this.position.x = position.x;
            this.position.y = position.z;
            UpdateCamera();
        }

        /// <summary>
        /// Gives the key to the GUI first. Unhandled keys then go to the Escape cascade, mode keys,
        /// movement flags, + and - zoom, and developer shortcuts, in that order.
        /// </summary>
        public override void KeyDown(KeyEventArgs e)
        {
            if (IsFreezed)
            {
                return;
            }

            modifier = e.Modifiers;
            // A focused control such as a chat input consumes the key here, and game handling
            // stops.
            KeyEvent keyEvent = InputSystem.ToKeyEvent(e);
            GuiManager.Singleton.InputManager.InjectKeyPressed(keyEvent);
            if (keyEvent.Handled)
                return;

            // Key text, so + and - are matched as characters whichever physical key produces them.
            var key = Miyagi.Internals.Keyboard.GetStringFromVirtualKey((int) keyEvent.Key);  

            switch (e.KeyCode)
            {
                // Nothing happens while a modal dialog is open.
                case Keys.Escape:
                    //if building or teardown ==> default mode
                    //else if popup open then close popup
                    //else return to main menu
                    if (GuiManager.Singleton.InputManager.ModalDialog != null)
                        break;
                    // With IgnoreInput set, Escape skips the cascade below and opens the in-game
                    // menu directly.
                    if (!IgnoreInput)
                    {
                        if (subMode == SubMode.Build)
                        {
                            SetSubMode(SubMode.Default);
                            Scene.CurrentStation.RoomBuilder.AbortBuilding();
                            e.Handled = true;
                            break;
                        }
                        if (subMode == SubMode.TearDown)
                        {
                            SetSubMode(SubMode.Default);
                            e.Handled = true;
                            break;
                        }
                        if (CurrentPopup != null)
                        {
                            DeletePopup();
                            e.Handled = true;
                            break;
                        }
                        if (BalanceSheet != null && BalanceSheet.Visible)
                        {
                            BalanceSheet.Visible = false;
                            e.Handled = true;
                            break;
                        }
                    }
                    // Clears GUI state before switching to the in-game menu.
                    GuiManager.Singleton.CleanupState();
                    ModeProxy.SetMode(typeof(ModeMenuInGame));
                    AudioManager.PlayEffect("open_mainmenue");
                    e.Handled = true;
                    break;
                case Keys.Pause:
                case Keys.P:
                    // Pausing works only in single player; in multiplayer the key stays unhandled.
                    if (Seltalia.Crazytv.GameState.Game.Instance.IsSinglePlayerGame)
                    {
                        ModeProxy.SetMode<ModePause>();
                        e.Handled = true;
                    }
                    break;
                case Keys.Enter:
                    // Enter opens the chat window.
                    InGameChat.ShowWindow(true, 0);
                    e.Handled = true;
                    break;
                case Keys.W:
                case Keys.Up:
                    // W/Up and A/Left set +1, the opposite keys set -1, KeyUp resets to 0, and
                    // Update scrolls while nonzero.
                    scrollY = +1;
                    break;
                case Keys.S:
                case Keys.Down:
                    scrollY = -1;
                    break;
                case Keys.A:
                case Keys.Left:
                    scrollX = +1;
                    break;
                case Keys.D:
                case Keys.Right:
                    scrollX = -1;
                    break;
                case Keys.Q:
                    turn = +1;
                    break;
                case Keys.E:
                    turn = -1;
                    break;
                // Quick save is bound to F4 in single player only.
                case Keys.F4:
                    {
                        if (Seltalia.Crazytv.GameState.Game.Instance.IsSinglePlayerGame)
                        {
                            QuickSave();
                            e.Handled = true;
                        }
                    }
                    break;
            }
                
            // Checked only if nothing above handled the key. "+" sets zoom to -1, which shrinks
            // the distance, and "-" sets it to 1.
            if (!e.Handled)
            {
                if (key == "+")
                {
                    zoom = -1;
                    e.Handled = true;
                }
                if (key == "-")
                {
                    zoom = 1;
                    e.Handled = true;
                }
            }

            // IgnoreInput blocks the developer keys below but not the camera keys above.
            if (IgnoreInput)
                return;

            // Developer shortcuts are active only when the AppData bool "Development.enabled" is
            // true; it defaults to false.
            if (ClientMain.AppData.Bool.Get("Development.enabled", false))
            {
                switch (e.KeyCode)
                {
                    case Keys.X:
                    {
                        SetSubMode(SubMode.TearDown);
                        Scene.CurrentStation.RoomBuilder.VisualizeTearDown(mouseCell);
                    }
                        break;
                    case Keys.F3:
                    {
                        CenterCameraOnAvatar();
                    }
                        break;
                    case Keys.Space:
                        {
                            if (subMode == SubMode.Build)
                            {
                                // Steps to the next orientation value, wrapping from Twoseventy to
                                // Zero, and redraws the preview with it.
                                if (buildOrientation == Orientation.Twoseventy)
                                    buildOrientation = Orientation.Zero;
                                else
                                    buildOrientation = buildOrientation + 1;
                                Scene.CurrentStation.RoomBuilder.AbortBuilding();
                                Scene.CurrentStation.RoomBuilder.VisualizeBuildRoom(buildRoomId, mouseCell,
                                                                                    buildOrientation);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Freezes the game, dispatches a SaveGameMessage, then renders a 264x164 screenshot stored
        /// beside the save. Returns the base name it used.
        /// </summary>
        public string Save(string saveGameName, string overwriteSaveGameName)
        {
            IsFreezed = true;
            // The base name is "<UTC file time>.<name>". GetSaveCount and DeleteSaveGame match
            // saves by the text between the first and second dot.
            string baseName = DateTime.Now.ToFileTimeUtc().ToString() + '.' + saveGameName;
            LoadFileName = baseName;

            Dispatcher.Dispatch(new SaveGameMessage(baseName, overwriteSaveGameName));
            
            var newSize = new Size(264, 164);
            float aspect = cameraManual.AspectRatio;
            // The aspect ratio becomes 264/164 ≈ 1.61 for the snapshot, and the old value is
            // restored right after, so the live view keeps its shape.
            cameraManual.AspectRatio = (float) newSize.Width/newSize.Height;
            string filename = ClientMain.App.SaveGameManager.GetPath(baseName, "png");
            MogreHelper.SaveSnapshot(filename, cameraManual.Camera, newSize);
            cameraManual.AspectRatio = aspect;
            return baseName;
        }

        /// <summary>
        /// With five quick saves present, one matching save is deleted first (the first in the
        /// order from Extensions.Sort), so after saving there are five again.
        /// </summary>
        public void QuickSave()
        {
            if (GetSaveCount(QUICKSAVE_NAME) >= MAX_QUICKSAVES)
                DeleteSaveGame(QUICKSAVE_NAME, false);

            Save(QUICKSAVE_NAME, null);
        }

        public void AutoSave()
        {            
            if (GetSaveCount(AUTOSAVE_NAME) >= MAX_AUTOSAVES)
                DeleteSaveGame(AUTOSAVE_NAME, false);

            Save(AUTOSAVE_NAME, null);
        }

        /// <summary>
        /// Counts saves whose second dot-separated part equals name. Every listed save name must
        /// contain a '.', otherwise name2[1] throws IndexOutOfRangeException.
        /// </summary>
        private int GetSaveCount(string name)
        {
            int count = 0;
            string[] saveGames = ClientMain.App.SaveGameManager.GetSaveGames();
            foreach (string saveGame in saveGames)
            {
                string[] name2 = saveGame.Split('.');
                if (name2[1] == name)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Walks the saves in the order given by Extensions.Sort and deletes those whose second
        /// dot-separated part matches. With allMatches false, it stops after the first match.
        /// </summary>
        public void DeleteSaveGame(string saveGameName, bool allMatches)
        {
            string[] saveGames = ClientMain.App.SaveGameManager.GetSaveGames();

            foreach (var saveGame in Seltalia.Util.Extensions.Sort(saveGames))
            {
                string[] name = saveGame.Split('.');
                if (name[1] == saveGameName){
                    DeleteSaveGame(saveGame);

                    if (!allMatches)
                        break;

                }
            }
        }

        /// <summary>
        /// Deletes the save and its png screenshot; File.Delete does nothing when the screenshot
        /// file is absent.
        /// </summary>
        public void DeleteSaveGame(string baseName)
        {
            ClientMain.App.SaveGameManager.Delete(baseName);
            var screenshot = ClientMain.App.SaveGameManager.GetPath(baseName, "png");
            System.IO.File.Delete(screenshot);
        }

 
        /// <summary>
        /// Releases held camera keys after the GUI has seen the key; frozen mode ignores releases
        /// as well.
        /// </summary>
        public override void KeyUp(KeyEventArgs e)
        {
            if (IsFreezed)
            {
                return;
            }
            KeyEvent keyEvent = InputSystem.ToKeyEvent(e);
            GuiManager.Singleton.InputManager.InjectKeyReleased(keyEvent);
            if (e.Handled)
                return;

            modifier = e.Modifiers;

            switch (e.KeyCode)
            {
                case Keys.W:
                case Keys.S:
                case Keys.Up:
                case Keys.Down:
                    scrollY = 0;
                    break;
                case Keys.A:
                case Keys.D:
                case Keys.Left:
                case Keys.Right:
                    scrollX = 0;
                    break;
                case Keys.Q:
                case Keys.E:
                    turn = 0;
                    break;
            }

            string key = Miyagi.Internals.Keyboard.GetStringFromVirtualKey((int) keyEvent.Key);
            // Releasing + or - stops the held zoom.
            if (key == "+" || key == "-")
            {
                zoom = 0;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Right drag pans and middle drag rotates and zooms; moving the cursor without a button
        /// leaves the camera alone.
        /// </summary>
        public override void MouseMove(MouseEventArgs e, int dX, int dY)
        {
            // Passes true while the left or right button is held so the GUI can treat the move as
            // a drag; if the GUI consumes it, the camera is untouched.
            if (GuiManager.Singleton.InputManager.InjectMouseMoved(e.X, e.Y, e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
                return;

            if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
                ScrollCamera(dX, dY);
            }
            if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
            {
                RotateCamera(dX, dY);
            }

            if (e.Button != MouseButtons.None)
            {
                UpdateCamera();
            }
        }

        /// <summary>
        /// 100 px of horizontal motion turns the camera 1 radian. Vertical motion goes to Zoom
        /// times 5, so dragging 24 px down gives a notch of 120 and zooms out one wheel step.
        /// </summary>
        private void RotateCamera(float dX, float dY)
        {
            yaw += dX * ROTATE_SPEED;
            Zoom(dY*5);
        }

        /// <summary>
        /// Rotates the screen delta by the yaw into world axes. At yaw 0 this is position.x -= dX
        /// and position.y -= dY, so 10 px right moves the focus 10 units toward -x.
        /// </summary>
        private void ScrollCamera(float dX, float dY)
        {
            position.y += -dY*Mogre.Math.Cos(-yaw) + dX*Mogre.Math.Sin(-yaw);
            position.x += -dY*Mogre.Math.Sin(-yaw) + -dX*Mogre.Math.Cos(-yaw);
            RestrictPosition();
        }

        /// <summary>
        /// Clamps the focus by the local player's current floor. Floor 0 uses a fixed rectangle, x
        /// -119..434 and z -400..59. Other floors use a square of ±FloorSideLength*60/2, e.g. ±300
        /// for side length 10.
        /// </summary>
        internal void RestrictPosition()
        {
            byte fl = Game.Instance.GetLocalPlayer().FloorLevel;
            if (fl == 0)
            {
                position.x = Math.Max(Math.Min(position.x, 434), -119);
                position.y = Math.Max(Math.Min(position.y, 59), -400);
                distanceFactor = DISTANCE_MAX_FACTOR_LOBBY;
            }
            else
            {
                distanceFactor = DISTANCE_MAX_FACTOR_LOBBY;

                float l = (Game.Instance.Elevator.GetStation(fl).Floor.FloorSideLength * 60f) * 0.5f;
                position.x = Math.Max(Math.Min(position.x, l), -l);
                position.y = Math.Max(Math.Min(position.y, l), -l);
            }
        }

        /// <summary>
        /// Flips the sign of the delta: a forward notch, +120 in WinForms, becomes -120 and zooms
        /// in.
        /// </summary>
        public override void MouseWheel(MouseEventArgs e)
        {
            if (GuiManager.Singleton.InputManager.InjectMouseWheelMoved(e.Delta))
                return;

            float zoomNotch = -e.Delta;
            Zoom(zoomNotch);
        }

        /// <summary>
        /// Computes the new distance, then shifts the focus so the zoom heads toward the point
        /// under the cursor rather than the screen centre.
        /// </summary>
        private void Zoom(float zoomNotch)
        {
            Camera camera = cameraManual.Camera;
            // Multiplies or divides the distance by 1 + 0.0625*|notch|/100, chosen by the sign. A
            // notch of -120 at 500 gives 500/1.075 ≈ 465.1, and +120 from there gives 500 again. A
            // notch of 0 keeps the distance.
            var dist =
                (float)
                Math.Min(DISTANCE_MAX,
                         Math.Max(DISTANCE_MIN,
                                  distanceEx*Math.Pow(1 + Math.Abs(0.075f*(zoomNotch/100)/1.2f), Math.Sign(zoomNotch))));
            // Ray from the camera through the cursor, in 0..1 viewport coordinates.
            var ray = camera.GetCameraToViewportRay(((float) ClientMain.App.CursorPosition.X)/ClientMain.App.Width,
                                                    ((float) ClientMain.App.CursorPosition.Y)/ClientMain.App.Height);
            // Steps from the camera along the cursor ray by the distance change, then projects
            // that point along the camera's view axis onto y = 0 to get the new focus. With the
            // distance unchanged, the focus is re-derived from the camera position itself.
            Vector3 hitPosition = camera.Position + ray.Direction*(distanceEx - dist)*distanceFactor;
            float t = -hitPosition.y/camera.Direction.y;
            position = new Vector2(hitPosition.x + camera.Direction.x*t, hitPosition.z + camera.Direction.z*t);

            // Stored only after the ray step, since that step needs the difference from the old
            // distance.
            distanceEx = dist;

            RestrictPosition();
            UpdateCamera();
        }

        /// <summary>
        /// Releases the camera, stops every ambient sound and disposes the GUIs.
        /// </summary>
        public override void Dispose()
        {
            Scene = null;
            if (cameraManual != null)
            {
                cameraManual.Dispose();
                cameraManual = null;
            }
            foreach (var ambientSound in ambientSounds.Values)
            {
                ambientSound.Dispose();
            }
            ambientSounds.Clear();
            DisposeGui();
        }

        /// <summary>
        /// Runs game clicks only when the GUI did not take the press and input is not ignored; the
        /// sub-mode then decides whether the click builds, tears down or moves the avatar.
        /// </summary>
        public override void MouseDown(MouseEventArgs e)
        {
            if (!GuiManager.Singleton.InputManager.InjectMousePressed(InputSystem.ToMouseButton(e.Button)))
            {
                if (IgnoreInput)
                    return;

                mouseButtonsDown = e.Button;
                isDoubleClick = false;

                // Outside the own station, a non-Default sub-mode falls back to Default and the
                // click is consumed.
                if (!IsPlayerInOwnStation() && subMode != SubMode.Default)
                {
                    subMode = SubMode.Default;
                    return;
                }

                if (subMode == SubMode.Build)
                {
                    // In Build, a right click rotates the orientation and redraws the preview at
                    // the current cell.
                    if (e.Button == MouseButtons.Right)
                    {
                        if (buildOrientation == Orientation.Twoseventy)
                            buildOrientation = Orientation.Zero;
                        else
                            buildOrientation = buildOrientation + 1;

                        Scene.CurrentStation.RoomBuilder.ClearBuildRooms();
                        Scene.CurrentStation.RoomBuilder.VisualizeBuildRoom(buildRoomId, mouseCell,
                                                                    buildOrientation);
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        Logging.Info("Building room '{0}'", buildRoomId);
                        // A successful placement returns to Default; a failed one stays in Build
                        // so another cell can be tried.
                        if (Scene.CurrentStation.RoomBuilder.TryBuildRoom())
                        {
                            subMode = SubMode.Default;
                            Scene.CurrentStation.RoomBuilder.AbortBuilding();
                        }
                    }
                }
                else if (subMode == SubMode.TearDown)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        Scene.CurrentStation.RoomBuilder.TryRemoveRoom(mouseCell);
                    }
                }
                else if (subMode == SubMode.Default)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        MouseDownLeft(e);
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        MouseDownRight(e);
                    }
                    else if (e.Button == MouseButtons.Middle)
                    {
                        MouseDownMiddle(e);
                    }
                }
            }
        }

        /// <summary>
        /// Only while the avatar is controllable: closes any popup, orders a move to the hovered
        /// cell and hit point, and plays the waypoint sound.
        /// </summary>
        private void MouseDownLeft(MouseEventArgs e)
        {
            if (ClientMain.App.Player.Avatar.Controllable)
            {
                DeletePopup();

                var msg = new AvatarMoveMessage(mouseCell, hitPoint);
                Dispatcher.Dispatch(msg);
                
                AudioManager.PlayEffect("waypoint");
            }
        }

        /// <summary>
        /// True when the floor the player is on equals the floor of the player's own station.
        /// </summary>
        private bool IsPlayerInOwnStation()
        {
            Player player = Game.Instance.GetLocalPlayer();
            return (int) player.Station.FloorLevel == player.FloorLevel;
        }

        private void MouseDownRight(MouseEventArgs e)
        {}
        private void MouseDownMiddle(MouseEventArgs e)
        {}

        public override void MouseDoubleClick(MouseEventArgs e)
        {
            isDoubleClick = true;
        }

        /// <summary>
        /// Button state is cleared only when the GUI did not take the release.
        /// </summary>
        public override void MouseUp(MouseEventArgs e)
        {
            if (!GuiManager.Singleton.InputManager.InjectMouseReleased(InputSystem.ToMouseButton(e.Button)))
            {
                mouseButtonsDown = MouseButtons.None;
            }
        }

        /// <summary>
        /// Edge scrolling at 0.35 units per ms, so 20 ms moves 7 units. Horizontal and vertical
        /// edges are checked independently, so a corner scrolls diagonally. Skipped while a button
        /// is held.
        /// </summary>
        private void scroll(long timems)
        {
            if (mouseButtonsDown != MouseButtons.None)
                return;

            int cx = ClientMain.App.CursorPosition.X;
            int cy = ClientMain.App.CursorPosition.Y;
            int screenWidth = ClientMain.App.Width;
            int screenHeight = ClientMain.App.Height;

            if (cx <= 0)
            {
                // At yaw 0 the left edge gives sin 0 = 0 and cos 0 = 1, so only x decreases.
                position.y += 0.35f*timems*Mogre.Math.Sin(-yaw);
                position.x += -0.35f*timems*Mogre.Math.Cos(-yaw);
                RestrictPosition();
                UpdateCamera();
            }
            else if (cx >= screenWidth - 1)
            {
                position.y += -0.35f*timems*Mogre.Math.Sin(-yaw);
                position.x += 0.35f*timems*Mogre.Math.Cos(-yaw);
                RestrictPosition();
                UpdateCamera();
            }
            if (cy <= 0)
            {
                position.y += -0.35f*timems*Mogre.Math.Cos(-yaw);
                position.x += -0.35f*timems*Mogre.Math.Sin(-yaw);
                RestrictPosition();
                UpdateCamera();
            }
            else if (cy >= screenHeight - 1)
            {
                position.y += 0.35f*timems*Mogre.Math.Cos(-yaw);
                position.x += 0.35f*timems*Mogre.Math.Sin(-yaw);
                RestrictPosition();
                UpdateCamera();
            }

        }

        /// <summary>
        /// Per frame: network pump, edge scroll, mouse picking, sub-mode previews, game state,
        /// scene creation notices, scene update, GUI and overlays, then held-key camera moves.
        /// </summary>
        public override void Update(long timems)
        {
            // Pumps multiplayer only on a client with no local server.
            if (ClientMain.App.Multiplayer != null && ClientMain.App.Server == null)
            {
                ClientMain.App.Multiplayer.Update();
            }

            ClientMain.App.ApplyPendingNetworkUpdates();
            
            // Cursor position normalised to 0..1 across the window.
            float cx = ((float) ClientMain.App.CursorPosition.X)/ClientMain.App.Width;
            float cy = ((float) ClientMain.App.CursorPosition.Y)/ClientMain.App.Height;

			// Edge scrolling runs only in fullscreen.
			if (ClientMain.AppData.Graphic_fullscreen) 
			    scroll(timems);

            // Kept before mouseCell is recomputed, so UpdateSubMode can see whether the cell
            // changed.
            lastMouseCell = mouseCell;

            var ray = ClientMain.Ogre.MouseRay(cx, cy);
            var p = ray.Intersects(Y_PLANE);
            // When the ray misses the plane, the cell resets to (0,0) and hitPoint keeps its last
            // value.
            if (p.first)
            {
                hitPoint = ray.GetPoint(p.second);
                mouseCell = Client.Scene.CalculateCellPosition(hitPoint.x, hitPoint.z, Floor.GetCurrentFloorSideLength());
            }        
            else
                mouseCell = new Point();

            UpdateSubMode();

            // While frozen, the game state stops but scene, GUI and camera keep running.
            if (!IsFreezed)
            {
                ClientMain.App.gameState.Update(timems);
            }
            // Runs after the game state update, so objects created this frame get their scene
            // representation before Scene.Update.
            PendingSceneNotifications();
            Scene.Update(timems);
            GameState.Time.NotifyInvalidateNetworkUpdate();
            OnFrameStarted();
            // Held zoom uses notch = zoom * timems/50 * 120; with + held for 50 ms that is -120,
            // the same as one forward wheel notch.
            if (zoom != 0)
            {
                Zoom(zoom*(timems/50f)*120);
                UpdateCamera();
            }

            if (turn != 0)
            {
                // Q held for 20 ms gives dX = 10 and yaw +0.1 rad; the dY of 0 makes Zoom keep the
                // distance.
                RotateCamera(turn*timems*0.5f, 0);
                UpdateCamera();
            }

            if (scrollX != 0 || scrollY != 0)
            {
                // Moves 1 unit per ms along each held axis before ScrollCamera rotates it by the
                // yaw.
                ScrollCamera(scrollX*timems, scrollY*timems);
                UpdateCamera();
            }
        }

        /// <summary>
        /// Drains NewGameObjects oldest first, calling NotifySceneCreate on each; while App.Scene
        /// is null they stay queued. RemovedGameObjects is emptied on every call either way.
        /// </summary>
        internal void PendingSceneNotifications()
        {
            if (ClientMain.App.Scene != null)
            {
                while(ClientMain.App.gameState.NewGameObjects.Count > 0)
                {
                    // Taking index 0 each time keeps creation order, and objects added during
                    // NotifySceneCreate are handled in the same loop.
                    var gameObject = ClientMain.App.gameState.NewGameObjects[0];
                    ClientMain.App.gameState.NewGameObjects.RemoveAt(0);
                    gameObject.NotifySceneCreate();
                }
            }
            ClientMain.App.gameState.RemovedGameObjects.Clear();
        }

        private void UpdateSubMode()
        {
            if (subMode == SubMode.Build)
            {
                if (mouseCell != lastMouseCell)
                {
                    // Works out the corridor for the new cell before redrawing the room preview
                    // there.
                    Scene.CurrentStation.RoomBuilder.CalculateCorridorBuild(mouseCell);
                    Scene.CurrentStation.RoomBuilder.VisualizeBuildRoom(buildRoomId, mouseCell,
                                                                        buildOrientation);
                }
            }
            else if (subMode == SubMode.TearDown)
            {
                if (mouseCell != lastMouseCell)
                {
                    // Moves the tear-down highlight: off the previous cell, onto the new one.
                    Scene.CurrentStation.RoomBuilder.StopVisualizeTearDown(lastMouseCell);
                    Scene.CurrentStation.RoomBuilder.VisualizeTearDown(mouseCell);
                }
            }
            
            // The cursor is reset only when neither a GUI nor a control is topmost under the
            // mouse.
            if (GuiManager.Singleton.GetTopGui() == null && GuiManager.Singleton.GetTopControl() == null)
            {
                CheckCursor();
            }
        }

        /// <summary>
        /// Records the name and disposes the running Game instance before the application loads the
        /// save.
        /// </summary>
        internal void Load(string saveGameName)
        {
            LoadFileName = saveGameName;
            Game.Instance.Dispose();
            ClientMain.App.LoadGame(saveGameName);
        }

        public TV Tv { get; set; }
        public PDA Pda { get; private set; }
        public BalanceSheet BalanceSheet { get; private set; }
        public MissionWindow MissionWindow { get; private set; }
        public InGameChat InGameChat { get; private set; }
        public ArchiveWindow ArchiveWindow { get; private set; }
        public ScheduleWindow ScheduleWindow { get; private set; }

        /// <summary>
        /// Disposes the windows, then the overlays, then both GUIs, and nulls each reference. Any
        /// exception is logged, and the steps after it are skipped.
        /// </summary>
        public void DisposeGui()
        {
            try
            {
                if (Tv != null)
                    Tv.Dispose();
                Tv = null;
                if (Pda != null)
                    Pda.Dispose();
                Pda = null;
                if (BalanceSheet != null)
                    BalanceSheet.Dispose();
                BalanceSheet = null;
                if (MissionWindow != null)
                    MissionWindow.Dispose();
                MissionWindow = null;
                if (ArchiveWindow != null)
                    ArchiveWindow.Dispose();
                ArchiveWindow = null;
                if (ScheduleWindow != null)
                    ScheduleWindow.Dispose();
                ScheduleWindow = null;

                // Pending creates are dropped so nothing is rebuilt. Hiding only enqueues, so the
                // dictionary is not changed while it is enumerated. An object with two controls is
                // queued twice, and its second dequeue finds no entry.
                pendingInGameCreates.Clear();
                pendingInGameDeletes.Clear();
                foreach (var list in inGameControls.Values)
                {
                    foreach (var inGame in list)
                    {
                        HideInGameOf(inGame.boundObject);
                    }
                }
                DeleteInGames();

                if (MyGui != null)
                {
                    MyGui.Dispose();
                    MyGui = null;
                }
                if (statusGui != null)
                {
                    statusGui.Dispose();
                    statusGui = null;
                }
            }
            catch (Exception e)
            {
                Logging.Error(e);
            }
        }

        /// <summary>
        /// Appends the control to its bound object's list, creating the list on the first control.
        /// </summary>
        private void AddInGameToList(InGameControl inGame)
        {
            List<InGameControl> list;
            if (!inGameControls.TryGetValue(inGame.boundObject, out list))
            {
                list = new List<InGameControl>();
                inGameControls[inGame.boundObject] = list;
            }
            list.Add(inGame);
        }

        public void ShowInGame(InGameControl inGame)
        {
            if (inGame != null)
            {
                AddInGameToList(inGame);
                statusGui.Controls.Add(inGame);
            }
        }

        /// <summary>
        /// Queues an overlay unless the object already has one or is already queued. If it sits in
        /// either queue, both are flushed first; a hide followed by a show in the same frame then
        /// ends with a fresh overlay.
        /// </summary>
        public void ShowInGameFor(ILocatable boundObject)
        {
            if (pendingInGameDeletes.Contains(boundObject) || pendingInGameCreates.Contains(boundObject))
            {
                DoPendingCreatesAndRemoves();
            }

            if (boundObject == null || pendingInGameCreates.Contains(boundObject) || inGameControls.ContainsKey(boundObject))
                return;

            pendingInGameCreates.Enqueue(boundObject);
        }

        /// <summary>
        /// Queued even when the object has no overlay; DeleteInGames skips unknown objects.
        /// </summary>
        public void HideInGameOf(ILocatable boundObject)
        {
            if (boundObject == null)
                return;

            pendingInGameDeletes.Enqueue(boundObject);
        }

        private void CreateInGames()
        {
            // Before the mode's first Enter (a game loaded behind the TV sequence) the overlays wait for Enter.
            while (statusGui != null && pendingInGameCreates.Count > 0)
            {
                // Branch order matters: specific room classes come before the general Room check,
                // and Avatar before Guy.
                ILocatable boundObject = pendingInGameCreates.Dequeue();

                InGameControl inGame = null;
                InGameControl inGame2 = null;

                if (boundObject is NewsRoom)
                {
                    inGame = new ProductionProgressInGame((NewsRoom) boundObject, 6);
                }
                else if (boundObject is CubefarmRoom)
                {
                    inGame = new ProgressInGame("Cubefarm_", (CubefarmRoom) boundObject, IngameProgressType.Default);
                    inGame2 = new ProgressInGame("Defuse_", (CubefarmRoom) boundObject, IngameProgressType.Defuse);
                }
                else if (GameSettings.Instance.IsMultiplayer && boundObject is KitchenRoom)
                {
                    // In single player, a KitchenRoom goes on to the checks below.
                    inGame = new KitchenInGame((KitchenRoom) boundObject);
                }
                else if (boundObject is ResearchRoom)
                {
                    inGame = new ProgressInGame("Research_", (ResearchRoom) boundObject,
                                                IngameProgressType.Research);
                }
                else if (boundObject is ProductionRoom)
                {
                    // Post-production rooms get a 6-frame production overlay, other production
                    // rooms 5, each plus a defuse bar.
                    int framecount = boundObject is PostProductionRoom ? 6 : 5;
                    inGame = new ProductionProgressInGame((ProductionRoom) boundObject, framecount);
                    inGame2 = new ProgressInGame("Defuse_", (ProductionRoom) boundObject, IngameProgressType.Defuse);
                }
                else if (boundObject is Room)
                {
                    // Only reception, elevator and executive rooms get a control; other room types
                    // leave inGame null, which ShowInGame ignores.
                    if (((Room) boundObject).RoomTypeId == "reception" || ((Room) boundObject).RoomTypeId == "elevator")
                    {
                        inGame = new ProgressInGame("Reception_", boundObject as Room, IngameProgressType.Defuse);
                    }

                    if (((Room) boundObject).RoomTypeId == "executive")
                    {
                        inGame = new ProgressInGame("_ExcecutiveOffice_", boundObject as Room, IngameProgressType.Defuse);
                    }
                }
                else if (boundObject is Guy)
                {
					if (boundObject is Avatar) {
						inGame = new AvatarNameDisplay ((Avatar)boundObject);
					} else {
						inGame = new GuyInGame ((Guy)boundObject);
					}
                }
                else
                {
                    // Any other object type throws; it has already been dequeued, and the
                    // remaining entries wait for the next flush.
                    throw new ApplicationException();
                }

                ShowInGame(inGame);
                if (inGame2 != null)
                {
                    ShowInGame(inGame2);
                }
            }
        }

        /// <summary>
        /// Removes and disposes every control of each queued object, then drops its entry;
        /// statusGui must exist whenever entries do.
        /// </summary>
        private void DeleteInGames()
        {
            while (pendingInGameDeletes.Count > 0)
            {
                ILocatable boundObject = pendingInGameDeletes.Dequeue();

                List<InGameControl> list;
                if (inGameControls.TryGetValue(boundObject, out list))
                {
                    foreach (InGameControl inGame in list)
                    {
                        statusGui.Controls.Remove(inGame);
                        inGame.Dispose();
                    }
                    inGameControls.Remove(boundObject);
                }
            }
        }

        /// <summary>
        /// Deletes run before creates, so an object hidden and shown again gets a new overlay.
        /// </summary>
        private void DoPendingCreatesAndRemoves()
        {
            DeleteInGames();
            CreateInGames();
        }

        /// <summary>
        /// Updates the GUI and every overlay, then applies queued changes; overlays created here
        /// get their first Update next frame.
        /// </summary>
        private void OnFrameStarted()
        {
            GuiManager.Singleton.Update(false);

            foreach (var list in inGameControls.Values)
            {
                list.ForEach(delegate(InGameControl inGame) { inGame.Update(); });
            }
            DoPendingCreatesAndRemoves();
        }

        /// <summary>
        /// Called from the first Enter once MyGui exists. Initialises the shared panel types,
        /// creates the PDA, TV and windows, adds them to MyGui and binds the PDA to the local
        /// player's data.
        /// </summary>
        public void InitStandardPopups()
        {
            AttributePanel.Init();
            AudiencePanel.Init();
            SabotagePanel.Init();
            ViewableContentPanel.Init();
            EmployeePanel.Init();
			EmployeeOverviewPanel.Init();
			StarsPanel.Init();
            AdPanel.Init();
            EmployeeCubePanel.Init();
            StartStopButton.Init();
            NewsfeedPanel.Init();
            ResearchPanel.Init();
            ExperienceBar.Init();

            Pda = PDA.CreatePDA("PDA");
            Tv = TV.CreateTV("TV");
            // The TV is anchored bottom-left, the chat top-right, and the PDA bottom-right through
            // UpdatePdaPosition.
            Tv.Position = new Position(0, GuiManager.Singleton.ScreenResolutionY - Tv.Height);

            MissionWindow = new MissionWindow("MissionWindow");
            MissionWindow.SetVisibility(true);

            InGameChat = new InGameChat("InGameChat")
            {
                Visible = false
            };
            InGameChat.Position = new Position(GuiManager.Singleton.ScreenResolutionX - InGameChat.Width, 0);

            ArchiveWindow = new ArchiveWindow("ArchiveWindow")
            {
                Visible = false
            };

            ScheduleWindow = new ScheduleWindow("ScheduleWindow")
            {
                Visible = false
            };

            MyGui.Controls.Add(MissionWindow);
            MyGui.Controls.Add(Pda);
            MyGui.Controls.Add(Tv);
            MyGui.Controls.Add(InGameChat);
            MyGui.Controls.Add(ArchiveWindow);
            MyGui.Controls.Add(ScheduleWindow);

            Pda.InventoryElements = ClientMain.App.Player.Avatar.Inventory;
            Pda.Money = ClientMain.App.Player.Station.Money;
            Pda.Employees = ClientMain.App.Player.Station.Employees;
            Pda.FreeEmployees = ClientMain.App.Player.Station.FreeEmployees;
            Pda.Events = GameEventManager.ClientInstance.SmallMessageHistory;

            UpdatePdaPosition();
            Pda.IsMultiplayer = !Game.Instance.IsSinglePlayerGame;
        }

        /// <summary>
        /// Re-anchors the PDA to the bottom-right corner; call it again after the PDA size or
        /// screen resolution changes.
        /// </summary>
        public void UpdatePdaPosition()
        {
            Pda.Position = new Position(GuiManager.Singleton.ScreenResolutionX - Pda.Width,
                                        GuiManager.Singleton.ScreenResolutionY - Pda.Height);
        }

        /// <summary>
        /// Most kinds toggle: asking again while the same popup is open closes it. The balance
        /// sheet is hidden first in every case.
        /// </summary>
        public void ShowStatPopup(StatsPopupEnum type)
        {
            if (BalanceSheet != null)
                BalanceSheet.Hide();

            switch (type)
            {
                case StatsPopupEnum.WatcherStats:
                    if (CurrentPopup is WatchStatPopup)
                    {
                        DeletePopup();
                        return;
                    }
                    var pop2 = WatchStatPopup.CreatePopup("WatchStatPopup" + popupCounter++);
                    pop2.Position = CalculateCenteredPopupPosition(pop2);
                    ShowPopup(pop2);
                    break;

                case StatsPopupEnum.MoneyStats:
                    if (CurrentPopup is MoneyStatsPopup)
                    {
                        DeletePopup();
                        return;
                    }
                    var pop3 = MoneyStatsPopup.CreatePopup("MoneyStatPopup" + popupCounter++);
                    pop3.Position = CalculateCenteredPopupPosition(pop3);
                    ShowPopup(pop3);
                    break;

                case StatsPopupEnum.ImageStats:
                    if (CurrentPopup is ImageStatsPopup)
                    {
                        DeletePopup();
                        return;
                    }
                    var pop4 = ImageStatsPopup.CreatePopup("ImageStatsPopup" + popupCounter++);
                    pop4.Position = CalculateCenteredPopupPosition(pop4);
                    ShowPopup(pop4);
                    break;
                case StatsPopupEnum.BalanceSheet:
                    // The balance sheet is available only from the second workday; it is built on
                    // first use, and open popups are closed. On day 1 a feedback dialog appears
                    // instead.
                    if (Game.Instance.Time.WorkDay > 1)
                    {
                        if (BalanceSheet == null)
                        {
                            InitBalanceSheet();
                        }
                        DeletePopup();
                        BalanceSheet.Position = CalculateCenteredPopupPosition(BalanceSheet);
                        BalanceSheet.Show();
                        BalanceSheet.Focused = true;
                        BalanceSheet.BringToFront();
                        AudioManager.PlayEffect("openmenu");
                    }
                    else
                        FeedbackDialog.Show(Pda, Pda.Name + "feedback_text_47", "feedback_text_47");
                    break;
                case StatsPopupEnum.MissionInfo:
                    if (MissionWindow != null)
                    {
                        // Mission info toggles the mission window's visibility.
                        MissionWindow.SetVisibility(!MissionWindow.Visible);
                    }
                    AudioManager.PlayEffect("openmenu");
                    break;
                case StatsPopupEnum.ShareOverview:
                    if (CurrentPopup is SharePopup)
                    {
                        DeletePopup();
                        return;
                    }
                    var pop = SharePopup.CreatePopup("SharePopup" + popupCounter++);
                    pop.Position = CalculateCenteredPopupPosition(pop);
                    ShowPopup(pop);
                    break;
                default:
                    // An unknown enum value throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        public void ShowGameOverPopup(bool winner)
        {
            if (CurrentPopup is GameOverPopup)
                return;

            var pop = GameOverPopup.CreatePopup("GameOver" + popupCounter++, winner);
            pop.Position = CalculateCenteredPopupPosition(pop);
            ShowPopup(pop);
        }

        /// <summary>
        /// While a game object is dragged over the PDA or certain popups, switches them to the tab
        /// for that object's kind. Drag data that is not DragDropData, or that has no item, is
        /// ignored.
        /// </summary>
        private void MainGuiDragged(object sender, DragEventArgs e)
        {
            var ddata = e.Data as DragDropData;
            if (ddata == null)
                return;
            GameObject obj = ddata.Item;
            if (obj == null)
                return;

            Position p = GuiManager.Singleton.InputManager.MousePosition;

            // Over the PDA: Worker switches to Employees, the other listed kinds to Inventory,
            // after the PDA is maximised.
            if (Pda.Rectangle.IsInside(p))
            {
                if (obj is Telecast || obj is Sabotage || obj is AdvertisingOffer || obj is AdvertisingContract
                    || obj is Concept || obj is Worker || obj is ScheduledTelecast)
                {
                    Pda.EnsureMaximizedPda();
                    if(obj is Worker)
                        Pda.View = PDAView.Employees;
                    else
                        Pda.View = PDAView.Inventory;
                }
            }

            if (CurrentPopup is ArchivePopup && CurrentPopup.Rectangle.IsInside(p))
            {
                var ap = CurrentPopup as ArchivePopup;
                if (obj is Telecast)
                {
                    ap.View = ArchiveView.Programs;
                }
                else if (obj is Concept)
                {
                    ap.View = ArchiveView.Concepts;
                }
                else if (obj is AdvertisingContract || obj is AdvertisingOffer)
                {
                    ap.View = ArchiveView.Advertisements;
                }
            }

            if (CurrentPopup is AuctionPopup && CurrentPopup.Rectangle.IsInside(p))
            {
                var ap = CurrentPopup as AuctionPopup;
                if (obj is Telecast)
                {
                    ap.View = AuctionView.Telecasts;
                }
                else if (obj is Concept)
                {
                    ap.View = AuctionView.Concepts;
                }
            }

            if (CurrentPopup is ExecutivePopup && CurrentPopup.Rectangle.IsInside(p))
            {
                var ap = CurrentPopup as ExecutivePopup;
                if (obj is Telecast)
                {
                    ap.View = ExecArchiveView.Programs;
                }
                else if (obj is AdvertisingContract || obj is AdvertisingOffer)
                {
                    ap.View = ExecArchiveView.Advertisements;
                }
            }

            // Keeps the dragged panel above any view just switched.
            GuiManager.Singleton.InputManager.BringDragPanelToFront();
        }

        /// <summary>
        /// Opens the popup for a room type, after checking access. Disabled rooms open nothing.
        /// </summary>
        public void ShowRoomPopup(Room room, bool spy)
        {
            if (room.Disabled)
                return;

            // Rooms of another station open only if they are on floor 0, are a reception, or spy
            // is set.
            if (room.ElevatorStation != Game.Instance.GetLocalPlayer().Station && room.ElevatorStation.FloorLevel != 0 && room.RoomTypeId != "reception" && !spy)
                return;

            switch (room.RoomTypeId)
            {
                case "reception":
                case "elevator":
                    // Each case returns when the same popup type is already visible; otherwise
                    // ShowPopup shows the new one.
                    if (CurrentPopup is ElevatorPopup && CurrentPopup.Visible)
                        return;
                    var pop1 = ElevatorPopup.CreatePopup("Elevator" + popupCounter++);
                    pop1.Position = CalculateCenteredPopupPosition(pop1);
                    ShowPopup(pop1);
                    break;
                case "executive":
                    if (CurrentPopup is ExecutivePopup && CurrentPopup.Visible)
                        return;
                    var pop2 = ExecutivePopup.CreatePopup("Executive" + popupCounter++, spy);
                    pop2.Position = CalculateCenteredPopupPosition(pop2);
                    pop2.Telecasts = ((Station) room.ElevatorStation).ArchiveTelecasts;
                    pop2.AdvertisingContracts = ((Station) room.ElevatorStation).ArchiveAdvertisingContracts;
                    pop2.Channels = ((Station) room.ElevatorStation).Channels;
                    pop2.Time = ClientMain.App.gameState.Time;
                    pop2.DisplayArchive();
                    ShowPopup(pop2);
                    break;
                case "adagency":
                    if (CurrentPopup is AdAgencyPopup && CurrentPopup.Visible)
                        return;
                    var pop3 = AdAgencyPopup.CreatePopup("AdAgency" + popupCounter++);
                    pop3.Position = CalculateCenteredPopupPosition(pop3);
                    pop3.AdOffers = ClientMain.App.Scene.GameState.AdvertisementManager.OfferedAdvertisements;
                    ShowPopup(pop3);
                    break;
                case "archive":
                    if (CurrentPopup is ArchivePopup && CurrentPopup.Visible)
                        return;
                    var pop4 = ArchivePopup.CreatePopup("Archive" + popupCounter++, spy);
                    pop4.Position = CalculateCenteredPopupPosition(pop4);
                    pop4.AdvertisingContracts = ((Station) room.ElevatorStation).ArchiveAdvertisingContracts;
                    pop4.Programs = ((Station) room.ElevatorStation).ArchiveTelecasts;
                    pop4.Concepts = ((Station) room.ElevatorStation).ArchiveConcepts;
                    ShowPopup(pop4);
                    break;
                case "writersroom":
                    if (CurrentPopup is WritersPopup && CurrentPopup.Visible)
                        return;
                    var pop5 = WritersPopup.CreatePopup("WritersRoom" + popupCounter++, (WritersRoom) room);
                    pop5.Position = CalculateCenteredPopupPosition(pop5);
                    pop5.Concepts = Game.Instance.ConceptTemplates;
                    ShowPopup(pop5);
                    break;
                case "studio":
                    if (CurrentPopup is StudioPopup && CurrentPopup.Visible)
                        return;
                    var pop6 = StudioPopup.CreatePopup("Studio" + popupCounter++, (StudioRoom) room);
                    pop6.Position = CalculateCenteredPopupPosition(pop6);
                    ShowPopup(pop6);
                    break;
                case "postproduction":
                    if (CurrentPopup is PostProductionPopup && CurrentPopup.Visible)
                        return;
                    var pop7 = PostProductionPopup.CreatePopup("PostProduction" + popupCounter++, (PostProductionRoom)room);
                    pop7.Position = CalculateCenteredPopupPosition(pop7);
                    ShowPopup(pop7);
                    break;
                case "newsroom":
                    if (CurrentPopup is NewsPopup && CurrentPopup.Visible)
                        return;
                    var pop8 = NewsPopup.CreatePopup("Newsroom" + popupCounter++, (NewsRoom) room);
                    pop8.Position = CalculateCenteredPopupPosition(pop8);
                    ShowPopup(pop8);
                    break;
                case "cubefarm":
                    if (CurrentPopup is CubefarmPopup && CurrentPopup.Visible)
                        return;
                    var pop9 = CubefarmPopup.CreatePopup("CubeFarm" + popupCounter++, (CubefarmRoom) room);
                    pop9.Position = CalculateCenteredPopupPosition(pop9);
                    ShowPopup(pop9);
                    break;
                case "research":
                    if(CurrentPopup is ResearchPopup && CurrentPopup.Visible)
                        return;
                    var pop10 = ResearchPopup.CreatePopup("ResearchPopup" + popupCounter++, (ResearchRoom)room);
                    pop10.Position = CalculateCenteredPopupPosition(pop10);
                    ShowPopup(pop10);
                    break;
                case "bank":
                    if(CurrentPopup is BankPopup && CurrentPopup.Visible)
                        return;
                    
                    bool hasUpgrade = false;
                    // hasUpgrade is true when any station in the game, not only the local one, has
                    // a positive credit_interest_rate modifier; the popup receives its negation.
                    foreach (Station station in Seltalia.Crazytv.GameState.Game.Instance.Stations)
                    {
                        if (station.TechTree.modifyValue(Seltalia.Crazytv.GameState.TechData.Modifier.credit_interest_rate) > 0)
                        {
                            hasUpgrade = true;
                            break;
                        }
                    }

                    var pop11 = BankPopup.CreatePopup("BankPopup" + popupCounter++, room, !hasUpgrade);
                    pop11.Position = CalculateCenteredPopupPosition(pop11);
                    ShowPopup(pop11);
                    break;
                case "broker":
                    if (CurrentPopup is AuctionPopup && CurrentPopup.Visible)
                        return;
                    var pop12 = AuctionPopup.CreatePopup("AuctionPopup" + popupCounter++);
                    pop12.Position = CalculateCenteredPopupPosition(pop12);
                    pop12.Concepts = ClientMain.App.Scene.GameState.AuctionManager.OfferedConcepts;
                    pop12.Programs = ClientMain.App.Scene.GameState.AuctionManager.OfferedTelecasts;
                    pop12.Employees = ClientMain.App.Scene.GameState.AuctionManager.OfferedEmployees;
                    pop12.View = AuctionView.Telecasts;
                    ShowPopup(pop12);
                    break;
                case "sabotage":
                    if (CurrentPopup is SabotagePopup && CurrentPopup.Visible)
                        return;
                    var pop13 = SabotagePopup.CreatePopup("SabotagePopup" + popupCounter++);
                    pop13.Position = CalculateCenteredPopupPosition(pop13);
                    ShowPopup(pop13);
                    break;
            }

            // The balance sheet is hidden after any attempt that did not return early, including
            // room types with no case here.
            if (BalanceSheet != null)
                BalanceSheet.Hide();
                
        }

        /// <summary>
        /// Builds the hidden balance sheet and adds it to MyGui. It fills workday 0 and, from the
        /// second workday on, the previous workday too; WorkDay 4 fills 0 and 3.
        /// </summary>
        internal void InitBalanceSheet()
        {
            BalanceSheet = new BalanceSheet("BalanceSheet", ClientMain.App.Player.Station.IsPublic)
                                        {
                                            Visible = false
                                        };
            BalanceSheet.FillWithData(0, true);
            if (Game.Instance != null && Game.Instance.Time != null && Game.Instance.Time.WorkDay > 1)
                BalanceSheet.FillWithData(Game.Instance.Time.WorkDay - 1, false);
            MyGui.Controls.Add(BalanceSheet);
        }
    }
}
