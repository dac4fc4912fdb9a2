/*
 * Owns a separate scene manager and orthographic camera used only to render charts into textures.
 * AddChart registers a chart and gives it its own scene node at a chosen depth. The chart's
 * entities are built later, when a snapshot commits every visible chart. A snapshot frames a
 * rectangle in chart coordinates, refreshes dirty visible charts, updates the scene graph and
 * renders into a named texture, replacing any texture that already uses that name. The single
 * instance is created lazily on first access.
 */
using System;
using System.Collections.Generic;
using Mogre;
using System.Drawing;

namespace Seltalia.MogreUtil.Visual.Chart
{
    public class ChartManager
    {
        #region Statics

        /// <summary>
        /// The camera sits this far in front of z = 0; with the far plane at twice this distance,
        /// chart depths from about -100 up to 99 stay inside the clip range.
        /// </summary>
        private const float CAMERA_DISTANCE = 100;
        private const float NEAR_PLANE = 1;
        private const float DEPTH_STEP = 0.001f;
        
        private static ChartManager instance = null;

        #endregion

        #region Accessors
        
        /// <summary>
        /// Created on first access, which needs the engine Root to exist already, since the
        /// constructor uses Root.Singleton.
        /// </summary>
        public static ChartManager Instance
        {
            get
            {
                if(ChartManager.instance == null)
                    ChartManager.instance = new ChartManager();
                return ChartManager.instance;
            }
        }

        internal SceneManager SceneManager
        {
            get { return sceneManager; }
        }

        #endregion

        #region VARIABLE MEMBERS
        
        private SceneManager sceneManager;
        private List<ChartMesh> charts = new List<ChartMesh>();
        private Camera camera;

        #endregion

        #region CONSTRUCTION / DESTRUCTION
        
        private ChartManager()
        {
            sceneManager = Root.Singleton.CreateSceneManager(SceneType.ST_GENERIC, "Chart_SceneManager");
            sceneManager.ShadowTechnique = ShadowTechnique.SHADOWTYPE_NONE;
            camera = sceneManager.CreateCamera("Chart_Cam");
            camera.ProjectionType = ProjectionType.PT_ORTHOGRAPHIC;
            camera.NearClipDistance = NEAR_PLANE;
            camera.FarClipDistance = CAMERA_DISTANCE * 2;
        }

        #endregion

        #region PUBLIC METHODS
        
        public void AddChart(ChartMesh chart)
        {
            AddChart(chart, 0);
        }

        public void AddChart(ChartMesh chart, float depth)
        {
            // Registering the same chart twice is ignored, so it keeps its first node and depth.
            if(charts.Contains(chart))
                return;
            charts.Add(chart);
            // GetName(0) embeds the chart's unique id, which keeps node names distinct in the
            // shared scene manager.
            chart.node = sceneManager.CreateSceneNode("Node_"+chart.GetName(0));
            sceneManager.RootSceneNode.AddChild(chart.node);
            // Only z changes; x and y keep the new node's values, so depth orders charts front to
            // back for the camera looking down -z.
            chart.node.Position = new Vector3(chart.node.Position.x, chart.node.Position.y, depth);
        }

        public void RemoveChart(ChartMesh chart)
        {
            if(!charts.Contains(chart))
                return;
            charts.Remove(chart);
            sceneManager.RootSceneNode.RemoveChild(chart.node);
            // Detaches the entities without destroying them; ChartMesh.ClearNode destroys them,
            // and ChartMesh.Dispose calls this method first.
            chart.node.DetachAllObjects();
            sceneManager.DestroySceneNode(chart.node);
            chart.node = null;
        }

        public void HideAllCharts()
        {
            foreach (ChartMesh chart in charts)
                chart.Visible = false;
        }

        public void ShowAllCharts()
        {
            foreach (ChartMesh chart in charts)
                chart.Visible = true;
        }

        private void CommitAllVisibleCharts()
        {
            foreach (ChartMesh chart in charts)
                if (chart.Visible)
                    chart.Commit();
        }

        private void SetVisible(params ChartMesh[] visibleCharts)
        {
            // Leaves all other charts hidden after the call; the snapshot overloads below do not
            // restore the previous visibility.
            HideAllCharts();
            foreach (ChartMesh c in visibleCharts)
                c.Visible = true;
        }
        
        #region CAPTURING / SCREENSHOTS
        
        public void TakeSnapshot(string snapshotName, System.Drawing.Size textureSize, ChartBoard board, bool backTextureInRam)
        {
            // The board's border widths enlarge the captured area on each side: west and north
            // lower the minimum, east and south raise the maximum.
            TakeSnapshot(snapshotName, textureSize, new Vector2(board.Min.x - board.Border[Util.Data.FourWayDirection.West],
                                                                        board.Min.y - board.Border[Util.Data.FourWayDirection.North]),
                                                             new Vector2(board.Max.x + board.Border[Util.Data.FourWayDirection.East],
                                                                        board.Max.y + board.Border[Util.Data.FourWayDirection.South]),
                         backTextureInRam);
        }

        public void TakeSnapshot(string snapshotName, System.Drawing.Size textureSize, ChartBoard board, ChartBoardVisual boardVisual, bool backTextureInRam, params ChartMesh[] visibleCharts)
        {
            SetVisible(visibleCharts);
            boardVisual.Visible = true;
            TakeSnapshot(snapshotName, textureSize, board, backTextureInRam);
        }

        public void TakeSnapshot(string snapshotName, ChartBoard board, ChartBoardVisual boardVisual, bool backTextureInRam, params ChartMesh[] visibleCharts)
        {
            SetVisible(visibleCharts);
            boardVisual.Visible = true;
            // Uses the board's own size as the texture size.
            TakeSnapshot(snapshotName, board.GetSize(), board, backTextureInRam);
        }

        public void TakeSnapshot(string snapshotName, System.Drawing.Size textureSize, Vector2 min, Vector2 max, bool backTextureInRam)
        {
            // Example: min (0, 0) and max (200, 100) give a 200 by 100 ortho window, aspect 2, and
            // a camera at (100, 50, 100) looking at (100, 50, 0).
            float diffX = max.x - min.x;
            float diffY = max.y - min.y;
            this.camera.AspectRatio = diffX / diffY;
            this.camera.OrthoWindowWidth = diffX;
            this.camera.OrthoWindowHeight = diffY;
            
            float cx = min.x + diffX / 2;
            float cy = min.y + diffY / 2;

            this.camera.Position = new Vector3(cx, cy, CAMERA_DISTANCE);
            this.camera.LookAt(new Vector3(cx, cy, 0));
            
            // Meshes are built only at this point, so chart changes since the last snapshot appear
            // here, while hidden charts keep their old or missing geometry.
            this.CommitAllVisibleCharts();

            // Brings node transforms up to date for this camera before rendering.
            sceneManager._updateSceneGraph(camera);
            TexturePtr ptr = MogreHelper.GetTexturePtrByName(snapshotName);
            if (ptr != null)
            {
                // Any texture with the same name is removed first so the snapshot can be created
                // under that name again.
                TextureManager.Singleton.Remove(snapshotName);
                ptr.Dispose();
            }
            MogreHelper.TakeSnapshot(snapshotName, camera, textureSize);
        }
        
        #endregion
        
        #endregion
        
    }
}
