using System;
using System.Collections.Generic;
using System.Drawing;
using Mogre;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.Rendering;
using Seltalia.MogreUtil;
using Math = System.Math;

namespace Seltalia.Crazytv.Client
{
    /// <summary>
    /// The 3D scene of the game: scene manager, lights, the station shown and the animated objects.
    /// Also converts between floor cells (60 units each, the floor centred on the origin) and world
    /// positions.
    /// </summary>
    public class Scene : IDisposable
    {
        public const float CELL_SIZE = 60f;
        private const int ENTITY_COLOR_PARAMETER = 0;

        private readonly List<IAnimatable> animatables = new List<IAnimatable>();
        private ElevatorStation currentStation;

        public event Action DeviceRestored;

        public Scene()
        {
            SceneManager = MogreHelper.CreateGenericSceneManager("game scene manager");
            SceneManager.AmbientLight = new ColourValue(0.5f, 0.5f, 0.5f);

            LightLight = SceneManager.CreateLight("lighting_light");
            LightLight.Type = Light.LightTypes.LT_DIRECTIONAL;
            LightLight.Direction = new Vector3(-1, -2, -1).NormalisedCopy;

            ShadowLight = SceneManager.CreateLight("shadow_light");
            ShadowLight.Type = Light.LightTypes.LT_DIRECTIONAL;
            ShadowLight.Direction = new Vector3(-1, -3, -1).NormalisedCopy;
            ShadowLight.Position = new Vector3(0, 1000, 0);
            ShadowLight.DiffuseColour = ColourValue.Black;

            SceneManager.ShadowTechnique = ClientMain.AppData.Graphic_shadow ? ShadowTechnique.SHADOWTYPE_TEXTURE_MODULATIVE : ShadowTechnique.SHADOWTYPE_NONE;
            GeometryManager = new GeometryManager(SceneManager);
            PortraitPhotoStudio = new PortraitPhotoStudio();
        }

        public SceneManager SceneManager { get; private set; }
        public Light LightLight { get; private set; }
        public Light ShadowLight { get; private set; }
        public GeometryManager GeometryManager { get; private set; }
        public PortraitPhotoStudio PortraitPhotoStudio { get; private set; }

        public Game GameState
        {
            get { return ClientMain.App.gameState; }
        }

        /// <summary>
        /// The station (floor) shown; only it is visible on this client.
        /// </summary>
        public ElevatorStation CurrentStation
        {
            get { return currentStation; }
            set
            {
                if (currentStation == value)
                {
                    return;
                }
                if (currentStation != null)
                {
                    currentStation.ClientVisible = false;
                }
                currentStation = value;
                if (currentStation != null)
                {
                    currentStation.ClientVisible = true;
                }
            }
        }

        public void AddAnimatable(IAnimatable animatable)
        {
            if (!animatables.Contains(animatable))
            {
                animatables.Add(animatable);
            }
        }

        public void RemoveAnimatable(IAnimatable animatable)
        {
            animatables.Remove(animatable);
        }

        public void Update(long timems)
        {
            foreach (IAnimatable animatable in animatables.ToArray())
            {
                var skeletal = animatable.GetSkeletalController();
                if (skeletal != null)
                {
                    skeletal.Update();
                }
                var texture = animatable.GetTextureController();
                if (texture != null)
                {
                    texture.Advance(timems);
                }
            }
            GeometryManager.Update();
        }

        /// <summary>
        /// Forgets the station and the animated objects of the game that ended.
        /// </summary>
        public void Clear()
        {
            currentStation = null;
            animatables.Clear();
        }

        public void Dispose()
        {
            Clear();
            GeometryManager.Dispose();
            Root.Singleton.DestroySceneManager(SceneManager);
            SceneManager = null;
        }

        #region Graphic options

        /// <summary>
        /// The options popup previews its choices here; it stores them itself on save, and the
        /// resolution takes effect on the next start. The GUI listeners are told to rebuild their
        /// render targets.
        /// </summary>
        public void SetResolution(uint width, uint height)
        {
            OnDeviceRestored();
        }

        public void SetAntiAliasing(int fsaa)
        {
            OnDeviceRestored();
        }

        public void SetTextureResolution(string resolution)
        {
        }

        public void SetShadow(bool enabled)
        {
            SceneManager.ShadowTechnique = enabled ? ShadowTechnique.SHADOWTYPE_TEXTURE_MODULATIVE : ShadowTechnique.SHADOWTYPE_NONE;
        }

        private void OnDeviceRestored()
        {
            if (DeviceRestored != null)
            {
                DeviceRestored();
            }
        }

        /// <summary>
        /// Blends the entity towards the colour by the factor (0 leaves it as it is), through the
        /// shaders' custom parameter.
        /// </summary>
        public void SetEntityColorBlend(Entity entity, ColourValue color, float factor)
        {
            for (uint i = 0; i < entity.NumSubEntities; i++)
            {
                entity.GetSubEntity(i).SetCustomParameter(ENTITY_COLOR_PARAMETER, new Vector4(color.r, color.g, color.b, factor));
            }
        }

        /// <summary>
        /// Sets a four-component constant of the fragment shaders of all the entity's materials.
        /// </summary>
        public void SetEntityShaderParamFloat4(Entity entity, string name, ColourValue value)
        {
            for (uint i = 0; i < entity.NumSubEntities; i++)
            {
                MaterialPtr material = entity.GetSubEntity(i).GetMaterial();
                if (material == null)
                {
                    continue;
                }
                Technique technique = material.GetBestTechnique();
                for (ushort p = 0; technique != null && p < technique.NumPasses; p++)
                {
                    if (technique.GetPass(p).HasFragmentProgram)
                    {
                        technique.GetPass(p).GetFragmentProgramParameters().SetNamedConstant(name, value);
                    }
                }
            }
        }

        #endregion

        #region Cell and world coordinates

        /// <summary>
        /// Centre of the cell.
        /// </summary>
        public static Vector3 CalculateWorldPosition(int x, int y, int floorSideLength)
        {
            return new Vector3((x + 0.5f - floorSideLength / 2f) * CELL_SIZE, 0, (y + 0.5f - floorSideLength / 2f) * CELL_SIZE);
        }

        public static Vector3 CalculateWorldPosition(int x, int y, Floor floor)
        {
            return CalculateWorldPosition(x, y, floor.FloorSideLength);
        }

        public static Vector3 CalculateWorldPosition(Point cell, int floorSideLength)
        {
            return CalculateWorldPosition(cell.X, cell.Y, floorSideLength);
        }

        /// <summary>
        /// Centre of a room whose top left cell is given; width and height already follow the
        /// orientation.
        /// </summary>
        public static Vector3 CalculateWorldPosition(Point cell, Orientation orientation, int width, int height, int floorSideLength)
        {
            return new Vector3((cell.X + width / 2f - floorSideLength / 2f) * CELL_SIZE, 0, (cell.Y + height / 2f - floorSideLength / 2f) * CELL_SIZE);
        }

        public static Vector3 CalculateWorldPosition(Room room)
        {
            return CalculateWorldPosition(room.CellPosition, room.CellOrientation, room.Width, room.Height, room.ElevatorStation.Floor.FloorSideLength);
        }

        /// <summary>
        /// The cell that holds the world position (x, z).
        /// </summary>
        public static Point CalculateCellPosition(float x, float z, int floorSideLength)
        {
            return new Point((int)Math.Floor(x / CELL_SIZE + floorSideLength / 2f), (int)Math.Floor(z / CELL_SIZE + floorSideLength / 2f));
        }

        public static Quaternion CalculateWorldOrientation(Orientation orientation)
        {
            return new Quaternion(new Degree(90f * (int)orientation), Vector3.UNIT_Y);
        }

        /// <summary>
        /// The quarter turn nearest to the rotation about the vertical axis.
        /// </summary>
        public static Orientation CalculateCellOrientation(Quaternion orientation)
        {
            Degree angle;
            Vector3 axis;
            orientation.ToAngleAxis(out angle, out axis);
            float degrees = axis.y < 0 ? -angle.ValueDegrees : angle.ValueDegrees;
            int quarter = (int)Math.Round(degrees / 90f);
            return (Orientation)(((quarter % 4) + 4) % 4);
        }

        #endregion
    }
}
