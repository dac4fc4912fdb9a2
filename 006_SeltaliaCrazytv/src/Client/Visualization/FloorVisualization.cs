/*
 * Builds the static scenery for one floor view: either the lobby rooms or the outside of a tower
 * laid out around a square floor of floorSideLength cells. The constructor creates one temporary
 * entity per mesh placement and queues each in a single StaticGeometry batch. An optional callback
 * can then add more meshes through AddMesh, after which the batch is built and the temporary
 * entities are destroyed. Cell coordinates become positions through Scene.CalculateWorldPosition,
 * and quarter-turn facings become quaternions through Scene.CalculateWorldOrientation. The
 * high-rise mesh is scaled by floorSideLength / 8 on X and Z and by 2.5 on Y, so a side of 16
 * gives a scale of (2, 2.5, 2). After construction only the built batch remains, and Dispose tears
 * it down.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.MadGui;
using Mogre;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;

namespace Seltalia.Crazytv.Client.Visualization
{
    public class FloorVisualization : IDisposable, IUpdating
    {
        /// <summary>
        /// Number of stories in the tower; the lower facade loop runs from story 3 up to STORIES -
        /// 1.
        /// </summary>
        public static int STORIES = 13;
        public static float STORY_HEIGHT = 110f;
        public static float GROUND_FLOOR_HEIGHT = -70f;
        /// <summary>
        /// Computed once when the type is initialized, so later changes to the mutable fields above
        /// do not move it. With the defaults, Y is -13 * 110 - (-70) = -1360, which places the
        /// high-rise mesh 1360 units below the floor origin.
        /// </summary>
        public static readonly Vector3 EXTERIOR_OFFSET = new Vector3(0, -STORIES * STORY_HEIGHT-GROUND_FLOOR_HEIGHT, 0);

        private SceneManager sceneManager;
        private StaticGeometry geometry;
        /// <summary>
        /// Temporary entities that feed the batch. The list is filled during construction and
        /// emptied once the batch is built, and its count also numbers each new entity name.
        /// </summary>
        private List<Entity> entities;

        public FloorVisualization(SceneManager sceneManager, bool isLobby, int floorSideLength) : this(sceneManager, isLobby, floorSideLength, null)
        {
        }

        public FloorVisualization(SceneManager sceneManager, bool isLobby, int floorSideLength, Action<FloorVisualization> addAdditionalEntities)
        {
            this.sceneManager = sceneManager;

            // One batch holds every mesh of this view, with shadows off. The region dimensions set
            // how the batch is split into regions.
            geometry = new StaticGeometry(sceneManager, isLobby ? "lobby" : "floor exterior");
            geometry.CastShadows = false;
            geometry.RegionDimensions = new Vector3(600, 4000, 600);

            entities = new List<Entity>();

            if (isLobby)
            {
                AddStaticGeometry(entities, "room_lobbyA.mesh", Vector3.ZERO, Vector3.UNIT_SCALE, Orientation.Zero);
                // The sabotage room is placed in multiplayer games, or in single-player games
                // where sabotage is switched off. It is left out only for a single-player game
                // with sabotage allowed.
                if (!ClientMain.App.Scene.GameState.IsSinglePlayerGame || !GameSettings.Instance.IsSabotageAllowed)
                {
                    AddStaticGeometry(entities, "room_sabotageA.mesh", new Vector3(-60f, 0, -450f), Vector3.UNIT_SCALE, Orientation.Zero);
                }
            }
            else
            {
                // outer corners with windows
                AddStaticGeometry(entities, "facade_upper_right_x5A.mesh", Scene.CalculateWorldPosition(4, -1, floorSideLength), Vector3.UNIT_SCALE, Orientation.Oneeighty);
                // Each corner piece sits one cell outside the grid, at index -1 or
                // floorSideLength, and faces outward with its side's quarter turn. Right-hand
                // pieces are anchored at 4 or floorSideLength - 5, and left-hand pieces at 0 or
                // floorSideLength - 1.
                AddStaticGeometry(entities, "facade_upper_left_x5A.mesh", Scene.CalculateWorldPosition(floorSideLength - 1, -1, floorSideLength), Vector3.UNIT_SCALE, Orientation.Oneeighty);
                AddStaticGeometry(entities, "facade_upper_right_x5A.mesh", Scene.CalculateWorldPosition(floorSideLength - 5, floorSideLength, floorSideLength), Vector3.UNIT_SCALE, Orientation.Zero);
                AddStaticGeometry(entities, "facade_upper_left_x5A.mesh", Scene.CalculateWorldPosition(0, floorSideLength, floorSideLength), Vector3.UNIT_SCALE, Orientation.Zero);
                AddStaticGeometry(entities, "facade_upper_right_x5B.mesh", Scene.CalculateWorldPosition(-1, floorSideLength - 5, floorSideLength), Vector3.UNIT_SCALE, Orientation.Ninety);
                AddStaticGeometry(entities, "facade_upper_left_x5B.mesh", Scene.CalculateWorldPosition(-1, 0, floorSideLength), Vector3.UNIT_SCALE, Orientation.Ninety);
                AddStaticGeometry(entities, "facade_upper_right_x5B.mesh", Scene.CalculateWorldPosition(floorSideLength, 4, floorSideLength), Vector3.UNIT_SCALE, Orientation.Twoseventy);
                AddStaticGeometry(entities, "facade_upper_left_x5B.mesh", Scene.CalculateWorldPosition(floorSideLength, floorSideLength - 1, floorSideLength), Vector3.UNIT_SCALE, Orientation.Twoseventy);

                // internals with windows
                string[] meshes = new string[] { "facade_upper_center_x1A.mesh", "facade_upper_center_x1B.mesh" };
                // Fills the cells between the corner pieces on all four sides. For floorSideLength
                // 16, i runs from 5 to 10, giving six pieces per side that alternate by parity: i
                // = 5 takes x1B and i = 6 takes x1A. For a side of 10 or less the loop does not
                // run.
                for (int i = 5; i < floorSideLength - 5; i++)
                {
                    string meshName = meshes[i % meshes.Length];
                    AddStaticGeometry(entities, meshName, Scene.CalculateWorldPosition(i, floorSideLength, floorSideLength), Vector3.UNIT_SCALE, Orientation.Zero);
                    AddStaticGeometry(entities, meshName, Scene.CalculateWorldPosition(-1, i, floorSideLength), Vector3.UNIT_SCALE, Orientation.Ninety);
                    AddStaticGeometry(entities, meshName, Scene.CalculateWorldPosition(i, -1, floorSideLength), Vector3.UNIT_SCALE, Orientation.Oneeighty);
                    AddStaticGeometry(entities, meshName, Scene.CalculateWorldPosition(floorSideLength, i, floorSideLength), Vector3.UNIT_SCALE, Orientation.Twoseventy);
                }

                // facade for rest of floors
                for (int u = 3; u < STORIES; u++)
                {
                    // Each lower story is shifted down by u * STORY_HEIGHT, so u = 3 to 12 places
                    // ten stories at Y offsets -330 through -1320.
                    Vector3 faceOffset = new Vector3(0f, -u * STORY_HEIGHT, 0f);
                    // Left-hand lower corner pieces are raised a further 10 units; the right-hand
                    // ones are not.
                    Vector3 offsetGround = new Vector3(0, 10, 0);
                    // outer corners with windows
                    AddStaticGeometry(entities, "facade_lower_right_x5A.mesh", Scene.CalculateWorldPosition(4, -1, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Oneeighty);
                    AddStaticGeometry(entities, "facade_lower_left_x5A.mesh", Scene.CalculateWorldPosition(floorSideLength - 1, -1, floorSideLength) + faceOffset + offsetGround, Vector3.UNIT_SCALE, Orientation.Oneeighty);
                    AddStaticGeometry(entities, "facade_lower_right_x5A.mesh", Scene.CalculateWorldPosition(floorSideLength - 5, floorSideLength, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Zero);
                    AddStaticGeometry(entities, "facade_lower_left_x5A.mesh", Scene.CalculateWorldPosition(0, floorSideLength, floorSideLength) + faceOffset + offsetGround, Vector3.UNIT_SCALE, Orientation.Zero);
                    AddStaticGeometry(entities, "facade_lower_right_x5A.mesh", Scene.CalculateWorldPosition(-1, floorSideLength - 5, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Ninety);
                    AddStaticGeometry(entities, "facade_lower_left_x5A.mesh", Scene.CalculateWorldPosition(-1, 0, floorSideLength) + faceOffset + offsetGround, Vector3.UNIT_SCALE, Orientation.Ninety);
                    AddStaticGeometry(entities, "facade_lower_right_x5A.mesh", Scene.CalculateWorldPosition(floorSideLength, 4, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Twoseventy);
                    AddStaticGeometry(entities, "facade_lower_left_x5A.mesh", Scene.CalculateWorldPosition(floorSideLength, floorSideLength - 1, floorSideLength) + faceOffset + offsetGround, Vector3.UNIT_SCALE, Orientation.Twoseventy);

                    // internals with windows
                    string[] meshesFaces = new string[] { "facade_lower_center_x1A.mesh" };
                    // Same fill as the upper story but with a single mesh, so the modulo always
                    // picks index 0.
                    for (int i = 5; i < floorSideLength - 5; i++)
                    {
                        string meshNameFace = meshesFaces[i % meshesFaces.Length];
                        AddStaticGeometry(entities, meshNameFace, Scene.CalculateWorldPosition(i, floorSideLength, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Zero);
                        AddStaticGeometry(entities, meshNameFace, Scene.CalculateWorldPosition(-1, i, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Ninety);
                        AddStaticGeometry(entities, meshNameFace, Scene.CalculateWorldPosition(i, -1, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Oneeighty);
                        AddStaticGeometry(entities, meshNameFace, Scene.CalculateWorldPosition(floorSideLength, i, floorSideLength) + faceOffset, Vector3.UNIT_SCALE, Orientation.Twoseventy);
                    }
                }

                // roof
                Vector3 scaleRoof = (Vector3.UNIT_X + Vector3.UNIT_Z) * (float)floorSideLength / 8.0f + Vector3.UNIT_Y * 2.5f;

                // high-rise exclamation mark
                AddStaticGeometry(entities, "env_highrise.mesh", EXTERIOR_OFFSET, scaleRoof, Orientation.Zero);
            }

            // The callback may be null. When given, it runs after the built-in meshes are queued
            // and before Build, so anything it adds through AddMesh is part of the built batch.
            if (addAdditionalEntities != null)
            {
                addAdditionalEntities(this);
            }

            //Start rebuilding the floor
            geometry.Build();

            // Once built, the batch no longer needs its source entities, so each one is destroyed
            // in the scene manager and then disposed. Clearing the list afterwards resets the
            // count used for naming.
            foreach (Entity entityToDelete in entities)
            {
                sceneManager.DestroyEntity(entityToDelete);
                entityToDelete.Dispose();
            }

            entities.Clear();
        }

        /// <summary>
        /// Lets the construction callback place a mesh with an explicit quaternion orientation.
        /// AddStaticGeometry instead takes a quarter-turn Orientation value.
        /// </summary>
        internal void AddMesh(string meshFileName, Vector3 position, Quaternion orientation, Vector3 scale)
        {
            // The name includes the current list size, so each temporary entity in one build gets
            // a distinct name; the fifth one, for example, is "temp floor vis mesh 4".
            Entity curEntity = sceneManager.CreateEntity("temp floor vis mesh " + entities.Count, meshFileName);
            geometry.AddEntity(curEntity, position, orientation, scale);
            entities.Add(curEntity);
        }

        /// <summary>
        /// Every call here passes the field list as this parameter. The Orientation value is
        /// converted to a world quaternion before the entity is queued.
        /// </summary>
        private void AddStaticGeometry(List<Entity> entities, string meshFileName, Vector3 position, Vector3 scale, Orientation orientation)
        {
            Entity curEntity = sceneManager.CreateEntity("temp floor vis mesh " + entities.Count, meshFileName);
            geometry.AddEntity(curEntity, position, Scene.CalculateWorldOrientation(orientation), scale);
            entities.Add(curEntity);
        }

        /// <summary>
        /// No per-frame work is done, because the geometry does not change after construction.
        /// </summary>
        public void Update(long time)
        {
        }

        public void Dispose()
        {
            // The null check makes a second Dispose call do nothing. Destroy is called on the
            // batch before the batch itself is disposed.
            if (geometry != null)
            {
                geometry.Destroy();
                geometry.Dispose();
                geometry = null;
            }
            // Only the reference to the scene manager is dropped; the scene manager itself is not
            // destroyed here.
            sceneManager = null;
        }
    }
}
