/*
 * Runs the main menu: it builds a 3D office scene behind the menu, sets up the menu GUI, and
 * handles menu navigation, campaign and custom-game starts, and the multiplayer lobby. The
 * constructor creates a scene manager, a pathfinder and a floor visualization, and hands
 * AddRoomEntities to the floor visualization as a callback. Meshes marked walkable are registered
 * with the pathfinder, so the camera can be moved along paths returned by PointSupplier. Enter
 * must run before ShowMainMenu, because it creates the GUI, panel and credits that the menu
 * methods use. In the lobby, Update polls the network each frame. Every message is a MessageType
 * byte followed by a payload. The host merges client changes into hostGameSettings and broadcasts
 * them, while clients replace the shared GameSettings.Instance with what the host sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mogre;
using Seltalia.Audio;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.MadGui.Controls;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Seltalia.Network;
using Seltalia.Pathfinding;
using Seltalia.Util;
using Seltalia.Util.Configuration;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Keys = System.Windows.Forms.Keys;
using Player = Seltalia.Network.Player;
using LogSystem = Seltalia.Util.LogSystem;


namespace Seltalia.Crazytv.Client
{
    public class ModeMenu : ModeGui
    {
        /// <summary>
        /// DIST starts at 50 and Enter changes it to 200. PARAMETER_SPEED is computed once, when
        /// the type is initialised, as 50 / 50 = 1, and it is not recomputed when Enter changes
        /// DIST.
        /// </summary>
        static float DIST = 50;
        static float DIST_SQUARE = DIST * DIST;

        private const int FLOORSIDELENGTH = 20;
        public static float MIN_HEIGHT = 100;
        static float PARAMETER_SPEED = 50 / DIST;

        /// <summary>
        /// Supplies the station logos, station count and chat colours used by the lobby and slot
        /// logic below.
        /// </summary>
        public StationsData StationsData = new StationsData(true);
        private Panel panel;
        private CreditsPanel credits;
        private Label appVersion;
        /// <summary>
        /// Kept as well as base.ModeProxy so StartMultiplayerGame can pass it to a newly created
        /// ModeTvSequence.
        /// </summary>
        private readonly ModeProxy modeProxy;
        private CameraInterpolated cameraSpline;
        private Pathfinder pathfinder;
        private SceneManager sceneManager;
        private Form menuBackdrop;

        /// <summary>
        /// Menu labels whose UpdateFun animation is driven from Update each frame. AddMenuItem adds
        /// to it, and only Leave clears it.
        /// </summary>
        private readonly List<FunLabel> updatingControl = new List<FunLabel>();
        private FloorVisualization floorVis;
        private bool gameStarted;
        /// <summary>
        /// Elapsed time summed by Update and reset to 0 after each stepped camera jump, when a
        /// switch interval is configured.
        /// </summary>
        private long totalTime;
        /// <summary>
        /// Authoritative lobby settings. On the host, client changes are merged into it and it is
        /// what gets broadcast. It is a separate object from the gameSettings property unless code
        /// assigns one to the other, as several methods below do.
        /// </summary>
        public GameSettings hostGameSettings;

        /// <summary>
        /// Builds the persistent background scene. The GUI itself is created later, in Enter. The
        /// pathfinder bounds run from -1700 to 1740 on X and Z. Room placement is passed to the
        /// floor visualization as the AddRoomEntities callback. The interpolated camera gets its
        /// next waypoints from PointSupplier.
        /// </summary>
        public ModeMenu(ModeProxy modeProxy)
            : base(modeProxy)
        {
            this.modeProxy = modeProxy;
            sceneManager = MogreHelper.CreateGenericSceneManager("mode menu scene Manager");
            pathfinder = new Pathfinder(new Vector3(-1700, 0, -1700), new Vector3(1740, 0, 1740));
            floorVis = new FloorVisualization(sceneManager, false, FLOORSIDELENGTH, AddRoomEntities);
            cameraSpline = new CameraInterpolated(ClientMain.Ogre, sceneManager, PointSupplier);
        }

        /// <summary>
        /// Picks a random target with X and Z in the range -700 to 700, and asks the pathfinder for
        /// a route from the camera's start position flattened onto the floor (y = 0). The waypoint
        /// positions are copied into a list before the using block disposes the path object. If
        /// there is no path, or it has no waypoints, the camera simply gets the bare target as its
        /// one point.
        /// </summary>
        private IEnumerable<Vector3> PointSupplier(Vector3 startPosition)
        {
            Vector3 target = new Vector3(Seltalia.Util.Random.NextFloat(-700, 700), 0, Seltalia.Util.Random.NextFloat(-700, 700));
            using (PathObject pathObject = pathfinder.GetPath(0, new Vector3(startPosition.x, 0, startPosition.z), target, 50, true))
            {
                if (pathObject != null && pathObject.Waypoints.Count > 0)
                {
                    return pathObject.Waypoints.Select(w => w.Position).ToList();
                }
                return new[] { target };
            }
        }

        /// <summary>
        /// Places the background rooms and corridors. Positions lie on a grid of multiples of 30.
        /// The quaternions are in (w, x, y, z) order: (1,0,0,0) is no rotation,
        /// (0.7071068,0,0.7071068,0) is 90 degrees about Y, the negative-w form is the opposite
        /// quarter turn, and (-4.37e-08,0,1,0) is about 180 degrees. Every piece in this first
        /// group passes true, so its walkable mesh also goes into the pathfinder.
        /// </summary>
        private void AddRoomEntities(FloorVisualization vis)
        {
            AddBackgroundGeometry(vis, "room_receptionA.mesh", new Vector3(-90, 0, -30), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I03.mesh", new Vector3(-90, 0, -150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I03.mesh", new Vector3(-90, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);

            AddBackgroundGeometry(vis, "room_archiveA.mesh", new Vector3(-150, 0, -240), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_executiveA.mesh", new Vector3(-90, 0, 210), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-150, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-210, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I03.mesh", new Vector3(-270, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-30, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T00.mesh", new Vector3(30, 0, 90), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(30, 0, -30), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(30, 0, -90), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_L01.mesh", new Vector3(30, 0, -150), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-30, 0, -150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I02.mesh", new Vector3(30, 0, 150), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_L01.mesh", new Vector3(30, 0, 210), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(90, 0, 210), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_L02.mesh", new Vector3(150, 0, 210), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_researchA.mesh", new Vector3(60, 0, 300), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_cubefarmA.mesh", new Vector3(270, 0, 180), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_kitchenA.mesh", new Vector3(-270, 0, 210), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_newsroomA.mesh", new Vector3(-270, 0, -30), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_postproductionA.mesh", new Vector3(0, 0, -240), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_studioA.mesh", new Vector3(210, 0, -180), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-150, 0, -150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-210, 0, -150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T00.mesh", new Vector3(-270, 0, -150), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-330, 0, -150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_L00.mesh", new Vector3(-390, 0, -150), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-390, 0, 30), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T01.mesh", new Vector3(-390, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(-330, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(-270, 0, -210), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-270, 0, -270), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_T00.mesh", new Vector3(-270, 0, -330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I02.mesh", new Vector3(-270, 0, -390), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(-270, 0, -450), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_U00.mesh", new Vector3(-270, 0, -510), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_studioA.mesh", new Vector3(-450, 0, -360), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-390, 0, -30), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(-390, 0, -90), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_cubefarmA.mesh", new Vector3(-510, 0, -60), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_writersroomA.mesh", new Vector3(-180, 0, -450), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-210, 0, -330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(-150, 0, -330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-90, 0, -330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_L00.mesh", new Vector3(-30, 0, -330), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_L02.mesh", new Vector3(-30, 0, -390), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(30, 0, -390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(90, 0, -390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_executiveA.mesh", new Vector3(-30, 0, -510), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(150, 0, -390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(210, 0, -390), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(270, 0, -390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(330, 0, -390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_L01.mesh", new Vector3(390, 0, -390), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I02.mesh", new Vector3(390, 0, -330), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_cubefarmA.mesh", new Vector3(180, 0, -510), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_kitchenA.mesh", new Vector3(390, 0, -510), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, -270), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, -210), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(390, 0, -150), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, -90), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, -30), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T01.mesh", new Vector3(390, 0, 30), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(330, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(270, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(210, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(150, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(90, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T00.mesh", new Vector3(30, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-390, 0, 150), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(-390, 0, 210), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_L02.mesh", new Vector3(-390, 0, 270), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_studioA.mesh", new Vector3(-300, 0, 450), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_researchA.mesh", new Vector3(-480, 0, 120), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_U02.mesh", new Vector3(-450, 0, 270), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_writersroomA.mesh", new Vector3(-540, 0, 330), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_postproductionA.mesh", new Vector3(120, 0, 120), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_newsroomA.mesh", new Vector3(510, 0, -330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_researchA.mesh", new Vector3(480, 0, -180), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_writersroomA.mesh", new Vector3(480, 0, -30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);

            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, 90), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, 150), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(390, 0, 210), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, 270), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_archiveA.mesh", new Vector3(480, 0, 150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(150, 0, 270), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T00.mesh", new Vector3(150, 0, 330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I02.mesh", new Vector3(210, 0, 330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(270, 0, 330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(330, 0, 330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_T01.mesh", new Vector3(390, 0, 330), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I00.mesh", new Vector3(390, 0, 390), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_writersroomA.mesh", new Vector3(270, 0, 420), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_L00.mesh", new Vector3(150, 0, 390), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(90, 0, 390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_I02.mesh", new Vector3(30, 0, 390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorB_U00.mesh", new Vector3(-30, 0, 390), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_cubefarmA.mesh", new Vector3(60, 0, 510), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_executiveA.mesh", new Vector3(510, 0, 330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_I00.mesh", new Vector3(390, 0, 450), new Quaternion(1, 0, 0, 0), true);
            AddBackgroundGeometry(vis, "room_corridorA_U06.mesh", new Vector3(390, 0, 510), new Quaternion(-4.371139E-08f, 0, 1, 0), true);
            AddBackgroundGeometry(vis, "room_kitchenA.mesh", new Vector3(510, 0, 510), new Quaternion(0.7071068f, 0, 0.7071068f, 0), true);
            AddBackgroundGeometry(vis, "room_researchA.mesh", new Vector3(300, 0, 540), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), true);


            // Outer-ring corridor pieces pass false: they are drawn, but no walkable mesh is
            // added, so the pathfinder does not route the camera through them.
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-570, 0, -570), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A02.mesh", new Vector3(-570, 0, 90), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(-570, 0, 150), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-570, 0, 210), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O01.mesh", new Vector3(-570, 0, 450), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-570, 0, 510), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A05.mesh", new Vector3(-570, 0, 570), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(-510, 0, -570), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-510, 0, 210), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A03.mesh", new Vector3(-510, 0, 450), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A04.mesh", new Vector3(-510, 0, 510), new Quaternion(1, 0, 0, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(-510, 0, 570), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A05.mesh", new Vector3(-450, 0, -570), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-450, 0, 210), new Quaternion(1, 0, 0, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-390, 0, -570), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(-330, 0, -570), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A01.mesh", new Vector3(-270, 0, -570), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A05.mesh", new Vector3(-210, 0, -570), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(-150, 0, -570), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A05.mesh", new Vector3(-90, 0, -390), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(-90, 0, 330), new Quaternion(1, 0, 0, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A05.mesh", new Vector3(-90, 0, 390), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A03.mesh", new Vector3(-90, 0, 450), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A04.mesh", new Vector3(-90, 0, 510), new Quaternion(1, 0, 0, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A02.mesh", new Vector3(-90, 0, 570), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A01.mesh", new Vector3(-30, 0, 330), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A05.mesh", new Vector3(30, 0, -330), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A02.mesh", new Vector3(210, 0, 510), new Quaternion(1, 0, 0, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(210, 0, 570), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A03.mesh", new Vector3(390, 0, 570), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(510, 0, -570), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(510, 0, -510), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(510, 0, -450), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, -570), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, -510), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, -450), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, -210), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, -150), new Quaternion(-4.371139E-08f, 0, 1, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A02.mesh", new Vector3(570, 0, -90), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, -30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O00.mesh", new Vector3(570, 0, 30), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_O02.mesh", new Vector3(570, 0, 90), new Quaternion(0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A06.mesh", new Vector3(570, 0, 150), new Quaternion(-0.7071068f, 0, 0.7071068f, 0), false);
            AddBackgroundGeometry(vis, "room_corridorA_A03.mesh", new Vector3(570, 0, 210), new Quaternion(1, 0, 0, 0), false);
        }

        /// <summary>
        /// Adds the visible mesh at unit scale. For walkable pieces, it also registers a matching
        /// walkable mesh at the same position and orientation.
        /// </summary>
        private void AddBackgroundGeometry(FloorVisualization vis, string meshfileName, Vector3 position, Quaternion orientation, bool hasWalkableMesh)
        {
            vis.AddMesh(meshfileName, position, orientation, Vector3.UNIT_SCALE);
            if (hasWalkableMesh)
            {
                // The first four characters of the mesh name are dropped. For example,
                // "room_kitchenA.mesh" becomes "walkablemesh_kitchenA.mesh". This relies on every
                // walkable mesh name starting with a four-character prefix.
                pathfinder.AddMesh("walkablemesh" + meshfileName.Substring(4), position, orientation);
            }
        }

        /// <summary>
        /// Builds the menu GUI each time the mode becomes active. The camera is activated and the
        /// GUI is switched to this scene's camera before the GUI is created. Controls are built
        /// before base.Enter() runs, and the popup helpers are initialised after it. gameStarted is
        /// reset here, so a new lobby accepts settings changes again after a previous game.
        /// </summary>
        protected override void Enter()
        {
            DIST = 200;
            DIST_SQUARE = DIST * DIST;

            cameraSpline.Activate();
            ClientMain.App.EnsureDefaultCompositor();

            GuiHelper.Instance.SwitchGui(sceneManager, cameraSpline.Camera);
            MyGui = GuiManager.Singleton.CreateGui("Menu GUI Main");
            MyGui.ZOrderTree = true;
            MyGui.ZOrder = 17;
            MyGui.ToolTip = new OverlayToolTip("OverlayToolTip Main Menu");
            // A disabled, full-screen backdrop textured with the menu background. It is added to
            // the GUI before the panel, so it sits behind the panel.
            menuBackdrop = new Form("menu main backdrop")
            {
                Size = new Size(GuiManager.Singleton.ScreenResolutionX, GuiManager.Singleton.ScreenResolutionY),
                Enabled = false, Texture = { FileName = "gui_backdrop.dds" }
            };
            MyGui.Controls.Add(menuBackdrop);

            //Panel that contains the Controls
            panel = new Panel("menu main panel");
            panel.Size = new Size(1024, 768);
            // Centres the fixed 1024x768 panel. For example, on a 1920x1080 screen it sits at
            // (448, 156).
            panel.Position = new Position((GuiManager.Singleton.ScreenResolutionX - 1024) / 2, (GuiManager.Singleton.ScreenResolutionY - 768) / 2);
            MyGui.Controls.Add(panel);

            var logo = new BaseTexturedControl("menu main logo");
            logo.Size = new Size(512, 256);
            // Centres the 512-wide logo in the 1024-wide panel at x = 256, 7 pixels from the top.
            logo.Position = new Position((panel.Width - logo.Width) / 2, 7);
            logo.Texture.FileName = "gui_mainmenu_logo.dds";
            panel.Controls.Add(logo);

            ShowMainMenu();
            // The version text combines the informational version, the build configuration and the
            // language. It is measured with the mediumWhiteFont scheme so the label can be pinned
            // to the bottom-right screen corner.
            string version = ClientMain.AppData.ApplicationInformationalVersion + ClientMain.AppData.ApplicationConfiguration + " " + ClientMain.AppData.Misc_language;
            TextScheme scheme = GuiManager.Singleton.TextSchemes["mediumWhiteFont"];
            Size appSize = Label.GetTextRect(scheme, version);
            appVersion = new Label("menu appversion", appSize, new Position(GuiManager.Singleton.ScreenResolutionX - appSize.Width, GuiManager.Singleton.ScreenResolutionY - appSize.Height)) { Text = version };
            //Control beneath panel!
            menuBackdrop.Controls.Add(appVersion);

            // The credits area fills the panel below the logo: 768 - 256 = 512 pixels high, placed
            // at the logo's height. It stays hidden until ShowCredits is chosen.
            credits = new CreditsPanel(panel.Height - logo.Height);
            credits.Position = new Position((panel.Width - credits.Width) / 2, logo.Height);
            credits.Visible = false;
            panel.Controls.Add(credits);
            base.Enter();

            StartStopButton.Init();
            GameCreationPopup.Init();
            AttributePanel.Init();

            MyGui.ToolTip.Window.Visible = false;
            gameStarted = false;

            AudioManager.MusicCanStart = true;
        }

        /// <summary>
        /// Rebuilds the top-level menu as eight labels stacked by index 0 to 7. It throws if this
        /// mode is not the current one, because it relies on the panel and GUI created in Enter.
        /// Returning here also hides the credits.
        /// </summary>
        internal void ShowMainMenu()
        {
            if (base.ModeProxy.CurrentMode != this)
            {
                throw new InvalidOperationException();
            }
            ClearMenu();
            int i = 0;
            AddMenuItem("menu_main_tutorial", ShowTutorialPopup, i++);
            AddMenuItem("menu_main_campaign", ShowCampaignMenu, i++);
            AddMenuItem("menu_main_custom", ShowSingleplayerCreateGamePopup, i++);
            AddMenuItem("menu_main_multiplayer", ShowMultiplayerCreateInternetGamePopup, i++);
            AddMenuItem("menu_main_load", ShowLoadPopup, i++);
            AddMenuItem("menu_main_options", ShowOptionsPopup, i++);
            AddMenuItem("menu_main_credits", ShowCredits, i++);
            // Exit asks for confirmation first. CloseGame runs only when the dialog confirms.
            AddMenuItem("menu_main_exit", () => ShowCloseDialog(menuBackdrop, panel, CloseGame, "confirmation_exit"), i++);
            if (credits != null) credits.Visible = false;
        }

        private void ShowDemoEnd()
        {
            ClearMenu();
        }

        private static void CloseGame()
        {
            LogSystem.Logging.Info("ModeMenu.CloseGame called");
            ClientMain.App.Close();
        }

        /// <summary>
        /// The campaign items start at index 2, so the difficulty choices appear two rows lower
        /// than the first main-menu item. Back takes index 5 without incrementing.
        /// </summary>
        private void ShowCampaignMenu()
        {
            ClearMenu();
            int i = 2;
            AddMenuItem("menu_main_campaign_easy", () => ShowCampainSubMenu(GameSettings.DifficultyEnum.Easy), i++);
            AddMenuItem("menu_main_campaign_medium", () => ShowCampainSubMenu(GameSettings.DifficultyEnum.Medium), i++);
            AddMenuItem("menu_main_campaign_hard", () => ShowCampainSubMenu(GameSettings.DifficultyEnum.Hard), i++);
            AddMenuItem("menu_main_back", ShowMainMenu, i);
        }

        /// <summary>
        /// Lists one item per available mission, numbered from 1. The loop variable is copied into
        /// mission so each lambda captures its own number rather than the final value of m. Back
        /// returns to the difficulty list.
        /// </summary>
        private void ShowCampainSubMenu(GameSettings.DifficultyEnum difficulty)
        {
            ClearMenu();
            int i = 0;
            for (int m = 1; m <= ClientMain.AppData.AvailableMissions; m++)
            {
                int mission = m;
                AddMenuItem("menu_main_campaign_mission_" + mission, () => StartCampaign(difficulty, mission), i++);
            }
            AddMenuItem("menu_main_back", ShowCampaignMenu, i);
        }

        /// <summary>
        /// Tears down the GUI built in Enter and drops the references to it. The scene, pathfinder
        /// and camera are kept until Dispose, so they survive switching to another mode and back.
        /// </summary>
        protected override void Leave()
        {
            base.Leave();
            DeletePopup();
            GuiManager.Singleton.DisposeGui(MyGui.Name);
            MyGui = null;
            panel = null;
            appVersion = null;
            updatingControl.Clear();

        }

        /// <summary>
        /// Removes the current menu labels and any popups on the GUI. Both queries are copied with
        /// ToArray first, because disposing a control while enumerating the live Controls
        /// collection would change that collection.
        /// </summary>
        private void ClearMenu()
        {
            foreach (FunLabel label in panel.Controls.Where(c => c is FunLabel).ToArray())
            {
                label.Dispose();
            }
            foreach (Popup popup in MyGui.Controls.Where(c => c is Popup).ToArray())
            {
                popup.Dispose();
            }
        }

        /// <summary>
        /// Creates one clickable, localized menu label. Its width is the measured text width, and
        /// its height is the character height plus FLOORSIDELENGTH (20). Its vertical position is
        /// 240 + CharHeight * 1.4 * index. For example, with a 30-pixel font, index 2 lands at 240
        /// + 84 = 324. The index also makes the control name unique.
        /// </summary>
        private void AddMenuItem(string captionId, Action action, int index)
        {
            var menuItem = new FunLabel("menu main item " + index)
            {
                TextSchemeName = "MadLogo",
                Text = ClientMain.AppData.Loc[captionId],
                TextElement = { Alignment = TextAlignment.MiddleCenter },
                Anchor = AnchorStyles.Bottom

            };
            menuItem.TextElement.TextScheme = GuiManager.Singleton.TextSchemes["MadLogo"];
            menuItem.Size = new Size(menuItem.TextElement.TextScheme.MeasureString(menuItem.Text).Width, (int)((menuItem.TextElement.TextScheme.CharHeight) + FLOORSIDELENGTH));
            menuItem.Top = (int)(240 + menuItem.TextElement.TextScheme.CharHeight * 1.4f * index);
            RegisterLabelEvents(menuItem, action);
            panel.Controls.Add(menuItem);
            this.updatingControl.Add(menuItem);
        }

        /// <summary>
        /// Restarts the credits and then clears the menu labels and popups. Update returns to the
        /// main menu when credits.Update reports that the roll has finished.
        /// </summary>
        private void ShowCredits()
        {
            credits.Reset();
            credits.Visible = true;
            ClearMenu();
        }

        /// <summary>
        /// Adds mouse handler that invokes the specified action if the label has been clicked.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="action">The action to invoke.</param>
        private void RegisterLabelEvents(FunLabel label, Action action)
        {
            // Only the button that the GUI input manager treats as the grabbing button triggers
            // the action. A click sound plays before the action runs.
            label.MouseClick += (s, e) =>
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    AudioManager.PlayEffect("click_1");
                    action();
                }
            };
        }

        private void StartCampaign(GameSettings.DifficultyEnum difficulty)
        {
            MogreHelper.TakeSnapshot("sequence_texture", ClientMain.Ogre.Camera, new System.Drawing.Size((int)ClientMain.Ogre.FramebufferWidth, (int)ClientMain.Ogre.FramebufferHeight));
            GameSettings gameSettings = new GameSettings("mission_1", difficulty);
            gameSettings.Mission = "mission_0";
            ClientMain.App.StartSingleplayerGame(gameSettings);
        }

        /// <summary>
        /// Captures the current camera view into the "sequence_texture" texture at framebuffer
        /// size, then starts the chosen mission. The settings name is "mission_N" and Mission is
        /// set to the previous number. For example, mission 3 gives "mission_3" with Mission
        /// "mission_2".
        /// </summary>
        private void StartCampaign(GameSettings.DifficultyEnum difficulty, int mission)
        {
            MogreHelper.TakeSnapshot("sequence_texture", ClientMain.Ogre.Camera, new System.Drawing.Size((int)ClientMain.Ogre.FramebufferWidth, (int)ClientMain.Ogre.FramebufferHeight));
            GameSettings gameSettings = new GameSettings("mission_" + mission, difficulty);
            gameSettings.Mission = "mission_" + (mission - 1);
            ClientMain.App.StartSingleplayerGame(gameSettings);
        }

        /// <summary>
        /// Replaces both settings objects with fresh defaults marked as multiplayer. It then
        /// creates a new Multiplayer with this mode and the panel, and stores it where Update and
        /// the lobby code look for it. A non-null ClientMain.App.Multiplayer is what switches the
        /// rest of this class into network behaviour.
        /// </summary>
        private void ShowMultiplayerCreateInternetGamePopup()
        {
            CreateCustomGameSettings();
            gameSettings.IsMultiplayer = true;
            hostGameSettings.IsMultiplayer = true;
            ClientMain.App.Multiplayer = new Multiplayer(this, panel);
        }

        /// <summary>
        /// Sets up a local custom game. Slot 0 becomes a human with a placeholder name and a random
        /// ID from 0 to int.MaxValue - 1. SetLogoAndName runs while gameSettings is still the
        /// separate default object, so its Players are copied into hostGameSettings. After that,
        /// the shared instance is made the same object as hostGameSettings and handed to the popup.
        /// </summary>
        private void ShowSingleplayerCreateGamePopup()
        {
            CreateCustomGameSettings();
            gameSettings.IsMultiplayer = false;
            hostGameSettings.IsMultiplayer = false;

            ShowPopupInMenu(GameCreationPopup.CreatePopup("menu main popup", false), panel);

            //creating a gamesettings instance for local play

            hostGameSettings.PlayerSlots[0].PlayerSlotType = GameSettings.PlayerSlotType.human;
            hostGameSettings.PlayerSlots[0].PlayerName = "Player name";
            hostGameSettings.PlayerSlots[0].UniquePlayerID = (ulong)new System.Random().Next(int.MaxValue);
            SetLogoAndName();
            gameSettings = hostGameSettings;
            (CurrentPopup as GameCreationPopup).SetGameSettings(hostGameSettings);
        }

        private void CreateCustomGameSettings()
        {
            gameSettings = new GameSettings("default", GameSettings.DifficultyEnum.Medium);
            hostGameSettings = new GameSettings("default", GameSettings.DifficultyEnum.Medium);
        }

        private void ShowTutorialPopup()
        {
            ShowPopupInMenu(TutorialPopup.CreatePopup("menu main popup"), panel);
        }

        private void ShowLoadPopup()
        {
            ShowPopupInMenu(LoadSavePopup.CreatePopup("menu main popup", false), panel);
        }

        private void ShowSavePopup()
        {
            ShowPopupInMenu(LoadSavePopup.CreatePopup("menu main popup", true), panel);
        }

        private void ShowOptionsPopup()
        {
            ShowPopupInMenu(OptionPopup.CreatePopup("menu main popup"), panel);
        }

        /// <summary>
        /// Runs once per frame. It advances the credits if they are shown, moves the background
        /// camera, animates the menu labels and updates the GUI. When a Multiplayer session exists,
        /// it also refreshes the server list and processes lobby messages. Time values are treated
        /// as milliseconds by the divisions by 1000 and by the 3000 refresh period.
        /// </summary>
        public override void Update(long time)
        {
            if (credits.Visible)
            {
                if (!credits.Update(time))
                {
                    ShowMainMenu();
                }
            }
            totalTime += time;
            // With a positive switch interval, the camera advances in whole-interval jumps once
            // the ratio of elapsed time to the interval in milliseconds exceeds 1, and the elapsed
            // time then resets. Otherwise, the camera moves smoothly by the frame time converted
            // to seconds.
            if (ClientMain.AppData.Misc_Menu_Background_cameraSwitchInterval > 0)
            {
                if ((totalTime / (ClientMain.AppData.Misc_Menu_Background_cameraSwitchInterval * 1000)) > 1)
                {
                    totalTime = 0;
                    cameraSpline.Advance(ClientMain.AppData.Misc_Menu_Background_cameraSwitchInterval);
                }
            }
            else
            {
                cameraSpline.Advance(time / 1000.0f);
            }
            foreach (FunLabel control in updatingControl)
            {
                control.UpdateFun();
            }
            GuiManager.Singleton.Update(false);
            if (ClientMain.App.Multiplayer != null)
            {
                updateServerList(time);
                updateGameCreation();
                ClientMain.App.Multiplayer.Update();
            }
        }

        /// <summary>
        /// Releases the scene in dependency order. The floor visualization is disposed only while
        /// its scene manager still exists, and the scene manager is destroyed last. Each field is
        /// nulled after disposal, so a second call does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (pathfinder != null)
            {
                pathfinder.Dispose();
                pathfinder = null;
            }
            if (cameraSpline != null)
            {
                cameraSpline.Dispose();
                cameraSpline = null;
            }
            if (floorVis != null && sceneManager != null)
            {
                floorVis.Dispose();
                floorVis = null;
            }
            if (sceneManager != null)
            {
                Root.Singleton.DestroySceneManager(sceneManager);
                sceneManager = null;
            }
        }

        public override void MouseDown(MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMousePressed(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseUp(MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseReleased(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseMove(MouseEventArgs ev, int dX, int dY)
        {
            // Forwards the cursor position, and flags the move as a drag when the left or right
            // button is held.
            GuiManager.Singleton.InputManager.InjectMouseMoved(ev.X, ev.Y, ev.Button == System.Windows.Forms.MouseButtons.Left || ev.Button == System.Windows.Forms.MouseButtons.Right);
        }

        public override void MouseWheel(MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseWheelMoved(ev.Delta);
        }

        /// <summary>
        /// While the credits are showing, any key returns to the main menu and the key is not
        /// passed to the GUI. Otherwise the key goes to the GUI first. Escape is handled here only
        /// if the GUI left the event unhandled.
        /// </summary>
        public override void KeyDown(KeyEventArgs ev)
        {
            if (credits.Visible){
                ShowMainMenu();
                return;
            }
            GuiManager.Singleton.InputManager.InjectKeyPressed(InputSystem.ToKeyEvent(ev));

            if (ev.Handled == true)
            {
                return;
            }
            switch (ev.KeyCode)
            {
                case Keys.Escape:
                    // Escape closes an open popup. For a server-list or lobby popup, the
                    // multiplayer session is cancelled first, which also returns to the main menu,
                    // and then the popup is deleted.
                    if (CurrentPopup != null)
                    {
                        //abort steam connection
                        if (CurrentPopup is ServerPopup || CurrentPopup is GameCreationPopup)
                        {
                            LogSystem.Logging.Info("Aborting steam connection");
                            (ClientMain.ModeProxy.CurrentMode as ModeMenu).CancelGameCreation();
                        }
                        DeletePopup();
                        ev.Handled = true;
                    }
                    break;
            }


        }

        public override void KeyUp(KeyEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectKeyReleased(InputSystem.ToKeyEvent(ev));
        }

        /// <summary>
        /// Wraps the shared static GameSettings.Instance. Reading it and assigning to it both go
        /// through that single global, not through a field of this mode.
        /// </summary>
        public GameSettings gameSettings
        {
            get
            {
                return GameSettings.Instance;
            }
            set
            {
                GameSettings.SetInstance(value);
            }
        }

        /// <summary>
        /// The byte at the start of every lobby message: newChatLine = 0 through wrongPassword = 5.
        /// The host accepts only 0, 1 and 4 from clients, and clients accept 0, 1, 2, 3 and 5.
        /// </summary>
        public enum MessageType : byte
        {
            newChatLine,
            gameSettingsChange,
            startGame,
            kickPlayer,
            password,
            wrongPassword
        };

        /// <summary>
        /// Host side of the lobby protocol. Empty messages are ignored, and any type other than
        /// chat, settings or password throws NotSupportedException. Senders that have no assigned
        /// slot in hostGameSettings are ignored for chat and password messages.
        /// </summary>
        private void handleClientToServerMsg(byte[] msg, Player player)
        {
            if (msg.Length == 0)
            {
                return;
            }
            MessageType type;
            byte[] actualMessage = GetRealMsg(msg, out type);
            switch (type)
            {
                case MessageType.newChatLine:
                    // Chat is relayed with the sender's slot index appended to the original bytes,
                    // type byte included. For example, "hi" from slot 2 arrives as [0,'h','i'] and
                    // goes out as [0,'h','i',2].
                    byte[] msgWithPlayerId = new byte[msg.Length + 1];
                    Array.Copy(msg, 0, msgWithPlayerId, 0, msg.Length);
                    var playerIndex = hostGameSettings.GetAssignedSlot(player.UniqueId);
                    if (playerIndex != -1)
                    {
                        msgWithPlayerId[msg.Length] = (byte)playerIndex;
                        broadcastMessage(msgWithPlayerId);
                    }
                    break;
                case MessageType.gameSettingsChange:
                    OnClientChangedSettings(GameSettings.fromByteArray(actualMessage), player.UniqueId);
                    break;
                case MessageType.password:
                    playerIndex = hostGameSettings.GetAssignedSlot(player.UniqueId);
                    if (playerIndex != -1)
                    {
                        string password = System.Text.Encoding.UTF8.GetString(actualMessage);
                        // Without password protection, any password, including an empty one, is
                        // accepted. Marking the slot passwordCorrect is what lets broadcastMessage
                        // start sending to that player.
                        if (hostGameSettings.PasswordProtected && password != hostGameSettings.Password)
                        {
                            KickPlayer(playerIndex, MessageType.wrongPassword);
                        }
                        else
                        {
                            hostGameSettings.PlayerSlots[playerIndex].passwordCorrect = true;
                            broadcastSettings(hostGameSettings);
                        }
                    }
                    break;
                default:
                    throw new NotSupportedException("Unexpected message type " + type);
            }
        }

        /// <summary>
        /// Client side of the lobby protocol. Every call, even with an empty message, first tells
        /// Multiplayer that game creation is initialized. Unknown types throw
        /// NotSupportedException.
        /// </summary>
        private void handleServerToClientMsg(byte[] msg)
        {
            if (ClientMain.App.Multiplayer != null)
                ClientMain.App.Multiplayer.GameCreationIsInitialized();
            if (msg.Length == 0)
            {
                return;
            }
            MessageType type;
            byte[] actualMessage = GetRealMsg(msg, out type);
            switch (type)
            {
                case MessageType.newChatLine:
                    if (actualMessage.Length == 0)
                    {
                        break;
                    }
                    // Reverses the host's relay format. The last byte is the slot index and the
                    // rest is UTF-8 text. For example, ['h','i',2] gives "hi" from slot 2. Indexes
                    // outside the current slot array are dropped, and the line is shown only while
                    // the lobby popup is open.
                    byte[] msgWithoutPlayerId = new byte[actualMessage.Length - 1];
                    Array.Copy(actualMessage, msgWithoutPlayerId, msgWithoutPlayerId.Length);
                    int playerIndex = (int)actualMessage[msgWithoutPlayerId.Length];
                    if (gameSettings.PlayerSlots == null || playerIndex >= gameSettings.PlayerSlots.Length)
                    {
                        break;
                    }
                    if (CurrentPopup is GameCreationPopup)
                    {
                        (CurrentPopup as GameCreationPopup).SetChatText(gameSettings.PlayerSlots[playerIndex].PlayerName + ": " + System.Text.Encoding.UTF8.GetString(msgWithoutPlayerId), StationsData.GetChatColor(gameSettings.PlayerSlots[playerIndex].StationIndex));
                    }
                    break;
                case MessageType.gameSettingsChange:
                    OnServerChangedSettings(GameSettings.fromByteArray(actualMessage));
                    break;
                case MessageType.startGame:
                    // The lobby popup is disabled and the final settings are applied before the
                    // game starts, so StartMultiplayerGame initializes the sequence with the
                    // host's settings.
                    CurrentPopup.Enabled = false;
                    OnServerChangedSettings(GameSettings.fromByteArray(actualMessage));
                    StartMultiplayerGame();
                    break;
                case MessageType.kickPlayer:
                    OnGotKicked();
                    break;
                case MessageType.wrongPassword:
                    OnWrongPassword();
                    break;
                default:
                    throw new NotSupportedException("Unexpected message type " + type);
            }
        }

        /// <summary>
        /// Splits a message into its first byte, cast to MessageType, and a copy of the remaining
        /// bytes. The caller must ensure the message is not empty. A one-byte message gives an
        /// empty payload.
        /// </summary>
        private byte[] GetRealMsg(byte[] msg, out MessageType type)
        {
            type = (MessageType)msg[0];
            byte[] ret = new byte[msg.Length - 1];
            Array.Copy(msg, 1, ret, 0, ret.Length);
            return ret;
        }


        /// <summary>
        /// Running clock and next deadline for refreshing the selected server. Both start at 0, so
        /// the first update with positive time refreshes immediately.
        /// </summary>
        long timeAbs = 0;
        long nextAutoUpdate;

        /// <summary>
        /// While a server-list popup is open, it refreshes the selected server at most once every
        /// 3000 time units. The deadline still advances when no server list is shown.
        /// </summary>
        private void updateServerList(long time)
        {
            timeAbs += time;
            if (timeAbs > nextAutoUpdate)
            {
                if (CurrentPopup is ServerPopup)
                {
                    (CurrentPopup as ServerPopup).RefreshSelectedServer();
                }
                nextAutoUpdate = timeAbs + 3000;
            }
        }

        /// <summary>
        /// Stops processing lobby traffic once a game has started. The host reads incoming data
        /// from each connected player, and any peer, the host included, also reads what arrived on
        /// its own client connection. At most one message per connection is handled per call.
        /// </summary>
        private void updateGameCreation()
        {
            if (gameStarted)
            {
                return;
            }
            if (ClientMain.App.Multiplayer.IsServer)
            {
                ClientMain.App.Multiplayer.ForEachPlayer((Player player) =>
                {
                    byte[] msg;
                    msg = player.serverRecv();
                    if (msg != null)
                    {
                        handleClientToServerMsg(msg, player);
                    }
                });
            }
            if (ClientMain.App.Multiplayer.LocalPlayer != null)
            {
                byte[] msg = ClientMain.App.Multiplayer.LocalPlayer.clientRecv();
                if (msg != null)
                {
                    handleServerToClientMsg(msg);
                }
            }
        }

        /// <summary>
        /// Builds a message with the type byte first and the payload after it. A null payload gives
        /// a one-byte message, which KickPlayer uses to send bare notifications.
        /// </summary>
        private byte[] createMessage(MessageType mt, byte[] msgReal)
        {
            byte[] msg;
            if (msgReal == null)
            {
                msg = new byte[1];
                msg[0] = (byte)mt;
            }
            else
            {
                msg = new byte[msgReal.Length + 1];
                msg[0] = (byte)mt;
                Array.Copy(msgReal, 0, msg, 1, msgReal.Length);
            }
            return msg;
        }

        /// <summary>
        /// Sends to every human slot that has passed the password check. Slots whose password is
        /// still unconfirmed receive neither chat nor settings.
        /// </summary>
        private void broadcastMessage(byte[] msg)
        {
            for (int i = 0; i < hostGameSettings.PlayerSlots.Length; i++)
            {
                if (hostGameSettings.PlayerSlots[i].PlayerSlotType == GameSettings.PlayerSlotType.human && hostGameSettings.PlayerSlots[i].passwordCorrect)
                {
                    Player player = ClientMain.App.Multiplayer.GetPlayerByUniqueID(hostGameSettings.PlayerSlots[i].UniquePlayerID);
                    player.serverSend(msg);
                }
            }
        }

        public void broadcastSettings(GameSettings gameSettings)
        {
            broadcastMessage(createMessage(MessageType.gameSettingsChange, gameSettings.toByteArray()));
        }

        public void broadcastChatMessage(string chatMessage)
        {
            broadcastMessage(createMessage(MessageType.newChatLine, System.Text.Encoding.UTF8.GetBytes(chatMessage)));
        }

        public void broadcastStartGame(GameSettings gameSettings)
        {
            broadcastMessage(createMessage(MessageType.startGame, gameSettings.toByteArray()));
        }

        /// <summary>
        /// Stamps the local avatar file onto this player's entries before serializing. The same
        /// index i is used for the Players list and for the PlayerSlots lookup inside
        /// SlotIndexIsMe.
        /// </summary>
        public void sendGameSettingsToServer(GameSettings gameSettings)
        {
            for (int i = 0; i < gameSettings.Players.Count; i++)
            {
                if (SlotIndexIsMe(i))
                {
                    gameSettings.Players[i].SetAvatar(ClientMain.AppData.Avatar_File_Name);
                }
            }
            ClientMain.App.Multiplayer.LocalPlayer.clientSend(createMessage(MessageType.gameSettingsChange, gameSettings.toByteArray()));
        }

        public void sendChatMessageToServer(string chatMessage)
        {
            ClientMain.App.Multiplayer.LocalPlayer.clientSend(createMessage(MessageType.newChatLine, System.Text.Encoding.UTF8.GetBytes(chatMessage)));
        }

        /// <summary>
        /// A null password is sent as an empty string, so the host always gets a password message
        /// to answer.
        /// </summary>
        public void sendPasswordToServer(string password)
        {
            if (password == null)
            {
                password = "";
            }
            ClientMain.App.Multiplayer.LocalPlayer.clientSend(createMessage(MessageType.password, System.Text.Encoding.UTF8.GetBytes(password)));
        }

        /// <summary>
        /// Publishes the host's lobby state to the session listing. playerMax counts human and none
        /// slots, leaving out computer and closed ones. For example, slots {human, ki_easy, none,
        /// closed} give 2. The map field reports "running" once gameStarted is set, and "open"
        /// before that. Per-slot keys are suffixed with the slot index.
        /// </summary>
        public void setServerInfo()
        {
            GameMode gameMode = ClientMain.App.Multiplayer.HostGamemode;
            gameMode.name = hostGameSettings.ServerName;
            gameMode.passwordProtected = hostGameSettings.PasswordProtected;
            gameMode.playerMax = 0;
            for (int i = 0; i < hostGameSettings.PlayerSlots.Length; i++)
            {
                if (hostGameSettings.PlayerSlots[i].PlayerSlotType == GameSettings.PlayerSlotType.human || hostGameSettings.PlayerSlots[i].PlayerSlotType == GameSettings.PlayerSlotType.none)
                {
                    gameMode.playerMax += 1;
                }
            }
            gameMode.setKeyValue("winconditionkey", hostGameSettings.WinConditionNr.ToString());
            gameMode.setKeyValue("winconditionvalue", hostGameSettings.WinConditionSliderValue.ToString());
            gameMode.map = (gameStarted ? "running" : "open");
            gameMode.setKeyValue("StartMoneyAmount", hostGameSettings.StartMoneyAmount.ToString());
            gameMode.setKeyValue("StartArchiveFilled", hostGameSettings.StartArchiveFilled.ToString());
            gameMode.setKeyValue("GameFieldSize", 0.ToString());
            gameMode.setKeyValue("OnAirHour", hostGameSettings.OnAirHour.ToString());
            gameMode.setKeyValue("OnAirDuration", hostGameSettings.OnAirDuration.ToString());
            gameMode.setKeyValue("IsSabotageAllowed", hostGameSettings.IsSabotageAllowed.ToString());
            gameMode.setKeyValue("DailyEventsEnabled", hostGameSettings.DailyEventsEnabled.ToString());


            for (int i = 0; i < hostGameSettings.PlayerSlots.Length; i++)
            {
                gameMode.setKeyValue("IsPublic_" + i, hostGameSettings.PlayerSlots[i].PublicStation.ToString());
                gameMode.setKeyValue("PlayerNames_" + i, hostGameSettings.PlayerSlots[i].PlayerName);
                gameMode.setKeyValue("StationLogos_" + i, hostGameSettings.PlayerSlots[i].StationLogo);
            }
            ClientMain.App.Multiplayer.SessionUpdate(gameMode);
        }


        /// <summary>
        /// only server can do this
        /// </summary>
        /// <param name="gameSettings"></param>
        public void OnClientChangedSettings(GameSettings gameSettings, ulong uniqueId)
        {
            if (gameStarted)
            {
                return;
            }
            // Merges a client's own slot only when the slot counts match, the sender holds a slot,
            // and the incoming slot at that index carries the same unique ID. Only the ready flag,
            // name and station fields are copied, so a client cannot change the slot type or
            // anyone else's slot.
            if (this.gameSettings.PlayerSlots.Length == gameSettings.PlayerSlots.Length)
            {
                // overwrite ready flag and corresponding changes in station info
                int playerIdx = hostGameSettings.GetAssignedSlot(uniqueId);
                if (playerIdx != -1)
                {
                    if (hostGameSettings.PlayerSlots[playerIdx].UniquePlayerID == gameSettings.PlayerSlots[playerIdx].UniquePlayerID)
                    {
                        hostGameSettings.PlayerSlots[playerIdx].Ready = gameSettings.PlayerSlots[playerIdx].Ready;
                        hostGameSettings.PlayerSlots[playerIdx].PlayerName = gameSettings.PlayerSlots[playerIdx].PlayerName;
                        hostGameSettings.PlayerSlots[playerIdx].PublicStation = gameSettings.PlayerSlots[playerIdx].PublicStation;
                        hostGameSettings.PlayerSlots[playerIdx].StationIndex = gameSettings.PlayerSlots[playerIdx].StationIndex;
                        hostGameSettings.PlayerSlots[playerIdx].StationLogo = gameSettings.PlayerSlots[playerIdx].StationLogo;
                        hostGameSettings.PlayerSlots[playerIdx].StationNameId = gameSettings.PlayerSlots[playerIdx].StationNameId;
                    }
                }
            }

            // only the host is allowed to change some parameters
            if (uniqueId == ClientMain.App.Multiplayer.LocalPlayer.UniqueId)
            {
                hostGameSettings.ServerName = gameSettings.ServerName;
                hostGameSettings.PasswordProtected = gameSettings.PasswordProtected;
                hostGameSettings.Password = gameSettings.Password;
                hostGameSettings.ViewerCount = gameSettings.ViewerCount;
                hostGameSettings.StartMoneyAmount = gameSettings.StartMoneyAmount;
                hostGameSettings.StartArchiveFilled = gameSettings.StartArchiveFilled;
                hostGameSettings.FloorSize = gameSettings.FloorSize;

                for (int i = 0; i < this.gameSettings.PlayerSlots.Length; i++)
                {
                    if (hostGameSettings.PlayerSlots[i].PlayerSlotType != GameSettings.PlayerSlotType.human)
                    {
                        //take over potential KI changes
                        hostGameSettings.PlayerSlots[i] = gameSettings.PlayerSlots[i];
                    }
                }

                hostGameSettings.IsSabotageAllowed = gameSettings.IsSabotageAllowed;
                hostGameSettings.DailyEventsEnabled = gameSettings.DailyEventsEnabled;
                hostGameSettings.UseCustomContent = gameSettings.UseCustomContent;
                hostGameSettings.OnAirHour = gameSettings.OnAirHour;
                hostGameSettings.OnAirDuration = gameSettings.OnAirDuration;
                hostGameSettings.WinConditionNr = gameSettings.WinConditionNr;
                hostGameSettings.WinConditionSliderValue = gameSettings.WinConditionSliderValue;
            }
            else
            {
                // For changes from other players, this makes sure hostGameSettings.Players has an
                // entry carrying the local player's unique ID, adding one if none matches.
                bool gotIt = false;
                foreach (GameSettings.PlayerSetting p in hostGameSettings.Players)
                {
                    if (p.uniquePlayerID == ClientMain.App.Multiplayer.LocalPlayer.UniqueId)
                    {
                        gotIt = true;
                        break;
                    }
                }

                if (!gotIt)
                {
                    hostGameSettings.Players.Add(new GameSettings.PlayerSetting() { uniquePlayerID = ClientMain.App.Multiplayer.LocalPlayer.UniqueId });
                }
            }
            // Station conflicts are resolved before anything goes out. The session listing is
            // updated only for changes from the host itself, and the merged settings are always
            // broadcast to every confirmed player.
            SetLogoAndName();
            if(uniqueId == ClientMain.App.Multiplayer.LocalPlayer.UniqueId){
                setServerInfo();
            }
            broadcastSettings(hostGameSettings);
        }

        /// <summary>
        /// On clients, the host's settings replace the shared instance wholesale, and the lobby
        /// popup, if open, is refreshed from them.
        /// </summary>
        public void OnServerChangedSettings(GameSettings gameSettings)
        {
            this.gameSettings = gameSettings;
            if (CurrentPopup is GameCreationPopup)
            {
                (CurrentPopup as GameCreationPopup).SetGameSettings(this.gameSettings);
            }
        }

        /// <summary>
        /// Called after the GUI edits the shared settings. Offline, the shared instance becomes the
        /// host copy directly and the logo and station checks run locally. In a lobby, the edit is
        /// sent to the host, and its merged broadcast comes back through OnServerChangedSettings.
        /// </summary>
        public void OnGuiChangedGameSettings()
        {
            //single player
            if (ClientMain.App.Multiplayer == null)
            {
                hostGameSettings = gameSettings;
                SetLogoAndName();
                if (CurrentPopup is GameCreationPopup)
                {
                    (CurrentPopup as GameCreationPopup).SetGameSettings(hostGameSettings);
                }
            }
            else if (CurrentPopup is GameCreationPopup)
            {
                sendGameSettingsToServer(gameSettings);
            }
        }

        /// <summary>
        /// True only for the three computer difficulty types, not for human, none or closed.
        /// </summary>
        public bool SlotIndexIsComputer(int index)
        {
            return gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_easy
                || gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_normal
                || gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_hard;
        }

        /// <summary>
        /// Offline, slot 0 is always the local player. Online, a slot is the local player's when
        /// its unique ID matches the local connection's.
        /// </summary>
        public bool SlotIndexIsMe(int index)
        {
            return (ClientMain.App.Multiplayer == null && index == 0) ||
                (ClientMain.App.Multiplayer != null) && gameSettings.PlayerSlots[index].UniquePlayerID == ClientMain.App.Multiplayer.LocalPlayer.UniqueId;
        }

        /// <summary>
        /// A player may edit their own slot, and may edit computer slots only when offline or
        /// hosting.
        /// </summary>
        public bool IMayChangeThisSlot(int index)
        {
            return SlotIndexIsMe(index) || ((ClientMain.App.Multiplayer == null || ClientMain.App.Multiplayer.IsServer) && SlotIndexIsComputer(index));
        }

        /// <summary>
        /// Slot 0 is never kicked. For any other slot, the player is looked up by the slot's unique
        /// ID and sent a one-byte message of the given reason, for example wrongPassword.
        /// </summary>
        public void KickPlayer(int playerIndex, MessageType reason)
        {
            if (playerIndex == 0)
            {
                //thats ourself, skip this
                return;
            }
            Player player = ClientMain.App.Multiplayer.GetPlayerByUniqueID(hostGameSettings.PlayerSlots[playerIndex].UniquePlayerID);
            player.serverSend(createMessage(reason, null));
        }

        /// <summary>
        /// Leaves the lobby by returning to the server list, then shows the kicked notice on the
        /// Multiplayer instance that this return creates.
        /// </summary>
        public void OnGotKicked()
        {
            CancelGameCreation(true);
            ClientMain.App.Multiplayer.ShowWaitDialog("multiplayer_kicked_server", null);
        }

        private void OnWrongPassword()
        {
            CancelGameCreation(true);
            ClientMain.App.Multiplayer.ShowWaitDialog("feedback_text_44", null);
        }

        public void CancelGameCreation()
        {
            CancelGameCreation(false);
        }

        /// <summary>
        /// When not returning to the server list, the current popup is deleted unless it is the
        /// server list itself. The session is disposed, every host slot is emptied, and the shared
        /// instance is pointed at the emptied host copy. Returning to the server list builds a
        /// fresh session and fresh settings.
        /// </summary>
        public void CancelGameCreation(bool returnToServerList)
        {
            if (CurrentPopup != null)
            {
                if (!returnToServerList && !(CurrentPopup is ServerPopup))
                {
                    DeletePopup();
                }
            }
            if (ClientMain.App.Multiplayer != null)
            {
                ClientMain.App.Multiplayer.Dispose();
                ClientMain.App.Multiplayer = null;
            }
            for (int i = 0; i < hostGameSettings.PlayerSlots.Length; i++)
            {
                hostGameSettings.PlayerSlots[i].Empty();
            }
            gameSettings = hostGameSettings;
            if (returnToServerList)
            {
                ShowMultiplayerCreateInternetGamePopup();
            }
            else
            {
                ShowMainMenu();
            }

        }

        /// <summary>
        /// Offline games start at once. Online, only the host may start, and only when every human
        /// slot, the host's included, is ready. Otherwise a localized notice is posted to the lobby
        /// chat. A successful start here only fills in stations and goal, updates the listing and
        /// broadcasts startGame. Each peer enters the game when its client connection handles that
        /// message.
        /// </summary>
        public void OnGuiStartGame()
        {
            if (ClientMain.App.Multiplayer == null)
            {
                //single players start directly
                StartSingleplayerGame();
            }
            else
            {
                if (!ClientMain.App.Multiplayer.IsServer)
                {
                    (CurrentPopup as GameCreationPopup).SetChatText(ClientMain.App.Loc["only_server_start"], StationsData.GetChatColor(hostGameSettings.PlayerSlots[0].StationIndex));
                    return;
                }
                foreach (GameSettings.PlayerSlot playerSlot in hostGameSettings.PlayerSlots)
                {
                    if (playerSlot.PlayerSlotType == GameSettings.PlayerSlotType.human && !playerSlot.Ready)
                    {
                        (CurrentPopup as GameCreationPopup).SetChatText(ClientMain.App.Loc["players_ready"], StationsData.GetChatColor(hostGameSettings.PlayerSlots[0].StationIndex));
                        return;
                    }
                }
                hostGameSettings.PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal();
                setServerInfo();
                broadcastStartGame(hostGameSettings);
            }
        }

        public void OnRejoinAllowed()
        {
            //rejoin an already started game        
            StartMultiplayerGame();
        }

        /// <summary>
        /// Setting gameStarted first stops the lobby from accepting further setting changes.
        /// Stations, players and goal are derived from the slots before the game starts.
        /// </summary>
        public void StartSingleplayerGame()
        {
            gameStarted = true;
            hostGameSettings.PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal();
            ClientMain.App.StartSingleplayerGame(hostGameSettings);
        }

        /// <summary>
        /// Marking the game started makes updateGameCreation stop polling, and makes a host's
        /// listing report "running". The TV sequence mode is created only the first time, then
        /// initialized with the shared settings and made current.
        /// </summary>
        public void StartMultiplayerGame()
        {
            gameStarted = true;
            if (ClientMain.App.Multiplayer.IsServer)
                setServerInfo();
            ClientMain.App.Multiplayer.Starting();
            if (!base.ModeProxy.Exists<ModeTvSequence>())
            {
                base.ModeProxy.AddMode(new ModeTvSequence(modeProxy));
            }
            base.ModeProxy.GetMode<ModeTvSequence>().Initialize(gameSettings);
            base.ModeProxy.SetMode<ModeTvSequence>();
        }

        private bool StationIndexIsUsedByPlayer(int stationIndex)
        {
            foreach (GameSettings.PlayerSlot playerSlot in hostGameSettings.PlayerSlots)
            {
                if (playerSlot.PlayerSlotType == GameSettings.PlayerSlotType.human && playerSlot.StationIndex == stationIndex)
                {
                    return true;
                }
            }
            return false;
        }

        private bool StationIndexIsUsedByComputer(int stationIndex)
        {
            foreach (GameSettings.PlayerSlot playerSlot in hostGameSettings.PlayerSlots)
            {
                if (playerSlot.PlayerSlotType == GameSettings.PlayerSlotType.ki_easy || playerSlot.PlayerSlotType == GameSettings.PlayerSlotType.ki_normal || playerSlot.PlayerSlotType == GameSettings.PlayerSlotType.ki_hard)
                {
                    if (playerSlot.StationIndex == stationIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the lowest station index that no human or computer slot uses. If all are taken,
        /// it logs an error and returns 0, so two slots can end up sharing station 0.
        /// </summary>
        public int GetUnusedStationIndex()
        {
            for (int i = 0; i < StationsData.GetStationCount(); i++)
            {
                if (!StationIndexIsUsedByPlayer(i) && !StationIndexIsUsedByComputer(i))
                {
                    return i;
                }
            }
            LogSystem.Logging.Error("There is no unused StationIndex, returning 0 :-(");
            return 0;
        }

        /// <summary>
        /// Gives each open slot (not closed or none) a usable station. A slot is reassigned when it
        /// has no logo, or when it is a non-human slot using a human's station. The logo comes from
        /// the new index and public flag, and the name ID is "station_name_" plus that logo.
        /// </summary>
        public void SetLogoAndName()
        {
            for (int i = 0; i < hostGameSettings.PlayerSlots.Length; i++)
            {
                if (hostGameSettings.PlayerSlots[i].PlayerSlotType != GameSettings.PlayerSlotType.closed && hostGameSettings.PlayerSlots[i].PlayerSlotType != GameSettings.PlayerSlotType.none)
                {
                    if ((hostGameSettings.PlayerSlots[i].PlayerSlotType != GameSettings.PlayerSlotType.human && StationIndexIsUsedByPlayer(hostGameSettings.PlayerSlots[i].StationIndex))
                        || hostGameSettings.PlayerSlots[i].LogoIsEmpty())
                    {
                        int stationIndex = GetUnusedStationIndex();

                        hostGameSettings.PlayerSlots[i].StationIndex = stationIndex;
                        hostGameSettings.PlayerSlots[i].StationLogo = StationsData.GetStationLogoMaterial(stationIndex, hostGameSettings.PlayerSlots[i].PublicStation);
                        hostGameSettings.PlayerSlots[i].StationNameId = "station_name_" + hostGameSettings.PlayerSlots[i].StationLogo;
                    }
                }
            }
            //sync GameSettings.Players
            for (int i = 0; i < gameSettings.Players.Count; i++)
            {
                if (hostGameSettings.Players.Count <= i)
                {
                    hostGameSettings.Players.Add(gameSettings.Players[i]);
                }
                else
                {
                    hostGameSettings.Players[i] = gameSettings.Players[i];
                }
            }
        }
    }
}
