/*
 * Remembers, for each added geometry, the batch type it was placed under, so removal and
 * batch-type changes undo the placement that was actually made. AddGeometry sets ChangeCallback
 * and RemoveGeometry clears it. Dispose unplaces every geometry, runs one last batcher update so
 * emptied cells drop their batches, and then disposes the batcher.
 */
using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.Crazytv.Rendering
{
    /// <summary>
    /// Owns the render objects of the scene's geometries. A visible geometry is created by its
    /// batch type: NON_BATCHED gets its own entity, STATIC goes into a spatial batch cell built as
    /// static geometry, INSTANCED and NOT_RENDERED get nothing here. Batch type and transform
    /// changes move the geometry; Update evaluates dirty transforms and rebuilds dirty cells and
    /// must run once per frame on the thread that created the manager.
    /// </summary>
    public class GeometryManager : IDisposable
    {
        private const float STATIC_PARTITION_SIZE = 1500;

        private SceneManager sceneManager;
        private StaticBatcher staticBatcher;
        private Dictionary<Geometry, Geometry.GeometryBatchType> placed = new Dictionary<Geometry, Geometry.GeometryBatchType>();

        public GeometryManager(SceneManager sceneManager)
        {
            this.sceneManager = sceneManager;
            // Turns on dirty tracking for transformations on the current thread, which lets Update
            // evaluate only the transforms that changed.
            ParentChildSpaceTransformProxy.ThreadTrackDirty(true);
            staticBatcher = new StaticBatcher(this);
        }

        public SceneManager SceneManager
        {
            get { return sceneManager; }
        }

        public void AddGeometry(Geometry geometry)
        {
            // Adding the same geometry twice is ignored, so it is never placed or batched twice.
            if (placed.ContainsKey(geometry))
                return;
            geometry.ChangeCallback = OnGeometryChanged;
            Place(geometry);
        }

        public void RemoveGeometry(Geometry geometry)
        {
            Geometry.GeometryBatchType type;
            // Unknown geometries are ignored; the stored type, not the current BatchType, decides
            // how the geometry is unplaced.
            if (!placed.TryGetValue(geometry, out type))
                return;
            Unplace(geometry, type);
            geometry.ChangeCallback = null;
        }

        public void Update()
        {
            // Transforms are evaluated first, so cell rebuilds in the batcher read current world
            // transforms.
            ParentChildSpaceTransformProxy.UpdateDirtyTransformations();
            staticBatcher.Update();
        }

        public void Dispose()
        {
            // Iterates over a copy, because Unplace removes entries from placed.
            foreach (var entry in new List<KeyValuePair<Geometry, Geometry.GeometryBatchType>>(placed))
                Unplace(entry.Key, entry.Value);
            // This update lets the cells just emptied destroy their batches before the batcher is
            // disposed.
            staticBatcher.Update();
            staticBatcher.Dispose();
        }

        private void Place(Geometry geometry)
        {
            Geometry.GeometryBatchType type = geometry.BatchType;
            // Every type is entered in placed, including INSTANCED and NOT_RENDERED, so those are
            // tracked and receive callbacks even though nothing is created for them.
            placed[geometry] = type;
            if (type == Geometry.GeometryBatchType.NON_BATCHED)
                geometry._CreateNonBatched();
            else if (type == Geometry.GeometryBatchType.STATIC)
                staticBatcher.AddGeometry(geometry);
        }

        private void Unplace(Geometry geometry, Geometry.GeometryBatchType type)
        {
            placed.Remove(geometry);
            if (type == Geometry.GeometryBatchType.NON_BATCHED)
            {
                geometry._DestroyNonBatched();
            }
            else if (type == Geometry.GeometryBatchType.STATIC)
            {
                staticBatcher.RemoveGeometry(geometry);
                geometry.CurrentKey = null;
            }
        }

        private void OnGeometryChanged(Geometry geometry, string key, Geometry.GeometryChange change)
        {
            Geometry.GeometryBatchType type;
            if (!placed.TryGetValue(geometry, out type))
                return;
            // A BatchTypeChanged whose new type equals the placed type does nothing; otherwise the
            // geometry is moved, e.g. NON_BATCHED to STATIC destroys its entity and hands it to
            // the batcher.
            if (change == Geometry.GeometryChange.BatchTypeChanged && type != geometry.BatchType)
            {
                Unplace(geometry, type);
                Place(geometry);
            }
            else if (change == Geometry.GeometryChange.TransformationChange && type == Geometry.GeometryBatchType.STATIC)
            {
                staticBatcher.OnGeometryTransformChanged(geometry);
            }
        }

        /// <summary>
        /// Groups static geometries by cell, mesh and material; each dirty cell is rebuilt as one
        /// StaticGeometry from entity copies at the geometries' world transforms.
        /// </summary>
        private class StaticBatcher : GeometryBatcher<StaticGeometry>
        {
            private static int batchCounter;

            public StaticBatcher(GeometryManager manager) : base(manager, STATIC_PARTITION_SIZE, true, true) { }

            protected override void OnGeometryTransformChanged(Geometry entity, PartitionCell oldCell, PartitionCell newCell)
            {
                // Marks the cell the geometry left, so that cell is rebuilt on the next Update.
                oldCell.Dirty = true;
            }

            protected override void OnGeometryCleanup(Geometry entity)
            {
            }

            protected override void UpdatePartitionCell(PartitionCell partitionCell, out bool wasDeleted)
            {
                // The cell's previous batch is destroyed first, so every rebuild starts from
                // nothing.
                if (partitionCell.ogreBatch != null)
                {
                    partitionCell.ogreBatch.Destroy();
                    partitionCell.ogreBatch.Dispose();
                    partitionCell.ogreBatch = null;
                }
                // An emptied cell reports itself deleted and gets no new batch.
                wasDeleted = partitionCell.Entities.Count == 0;
                if (wasDeleted)
                    return;

                // The static counter keeps batch names unique, even when the same cell key is
                // rebuilt.
                StaticGeometry batch = new StaticGeometry(manager.SceneManager, "StaticBatch " + partitionCell.Key + " " + batchCounter++);
                batch.CastShadows = false;
                foreach (Geometry geometry in partitionCell.Entities)
                {
                    Entity entity = geometry.CreateEntityCopy();
                    batch.CastShadows |= geometry.CastShadows;
                    batch.AddEntity(entity, geometry.WorldPosition, geometry.WorldOrientation, geometry.WorldScale);
                    geometry._RegisterStaticEntity(entity.BoundingBox);
                    // The entity copy only feeds the batch and is destroyed right away; the
                    // geometry keeps the copy's bounding box.
                    geometry.DestroyEntityCopy(ref entity);
                }
                batch.Build();
                partitionCell.ogreBatch = batch;
            }

            public override void Dispose()
            {
                foreach (PartitionCell cell in partitionCells.Values)
                {
                    if (cell.ogreBatch != null)
                    {
                        cell.ogreBatch.Destroy();
                        cell.ogreBatch.Dispose();
                    }
                }
                base.Dispose();
            }
        }
    }
}
