using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.Crazytv.Rendering
{
    /// <summary>
    /// Efficiently merges (or chunks together) geometrys for faster rendering (eg. uses less draw calls).
    /// The grouping is done on a regular grid pattern using SPACEPARTITION_SIZE
    ///
    /// Optionally allows for material / mesh nonpartitioned grouping.
    /// </summary>
    public abstract class GeometryBatcher<T> : IDisposable
    {
        /// <summary>
        /// The constructor always overwrites this value, so the 1500 here never takes effect.
        /// </summary>
        private readonly float SPACEPARTITION_SIZE = 1500;
        private readonly float ONE_OVER_SPACEPARTITION_SIZE;

        protected class PartitionCell
        {
            private GeometryBatcher<T> batcher;
            public Vector2 Cell;
            public String Mesh;
            public String Material;
            public List<Geometry> Entities = new List<Geometry>();
            public T ogreBatch;
            public string Key;

            //Indicates whether this batch cell must be regenerated. This may happen for one of two reasons:
            //1. Its contents changed
            //2. The transformations of one of its geometries changed since the last batch cell generation
            private bool dirty = true;
            public PartitionCell(GeometryBatcher<T> batcher)
            {
                this.batcher = batcher;
                // A new cell adds itself to the dirty list. The Dirty setter in AddGeometryToCell
                // then sees no change, so the cell is not added twice.
                batcher.NotifyDirty(this);
            }

            public bool Dirty
            {
                get
                {
                    return dirty;
                }
                set
                {
                    // Only a change from clean to dirty queues the cell, so repeated marking
                    // within one frame does not add duplicates.
                    if (dirty == value)
                    {
                        return;
                    }
                    dirty = value;

                    //Notify the batcher that we got dirty
                    //He will update as necessary on Update(), and resets the dirty flag here
                    if (dirty)
                    {
                        batcher.NotifyDirty(this);
                    }
                }
            }
        }

        //cells that must be regenerated on the next Update()
        protected List<PartitionCell> dirtyPartitionCells = new List<PartitionCell>();

        // partition cells contain the grouped meshes/materials in a spacial partition
        protected Dictionary<string, PartitionCell> partitionCells = new Dictionary<string, PartitionCell>();

        private Func<Vector2, string, string, string> keyGenFunction;

        protected GeometryManager manager;

        public GeometryBatcher(GeometryManager manager, float partitionSize, bool groupMesh, bool groupMaterial)
        {
            this.manager = manager;
            this.SPACEPARTITION_SIZE = partitionSize;
            this.ONE_OVER_SPACEPARTITION_SIZE = 1f / SPACEPARTITION_SIZE;

            CreateKeyGenFunc(groupMesh, groupMaterial);
        }


        #region Base

        public virtual void Dispose()
        {
            //Clear everything
            dirtyPartitionCells.Clear();
            partitionCells.Clear();
        }

        private void NotifyDirty(PartitionCell cell)
        {
            dirtyPartitionCells.Add(cell);
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles when a Geometry transformation data has changed. It will
        /// trigger the destruction of the Geometry's batches in order to rebuild them on next Render/Update.        
        /// </summary>
        /// <param name="entity">Transformed Geometry</param>
        public void OnGeometryTransformChanged(Geometry entity)
        {
            if (entity.CurrentKey == null)
            {
                // Ignore!
                return;
            }

            //The new and the previous cell's partition
            PartitionCell prevCell = null;
            PartitionCell newCell = null;

            var movedPosition = GetStaticPartitionCell(entity.WorldPosition);

            // This throws KeyNotFoundException if the key was set but the cell has since been
            // removed from partitionCells.
            prevCell = partitionCells[entity.CurrentKey];

            // Moves inside the same cell keep the cell, and newCell stays null. The subclass gets
            // both cells only when the object crosses a cell boundary.
            if (movedPosition != prevCell.Cell)
            {
                //Destroy the object from the cell
                RemoveGeometryFromCell(entity);

                //Adds the new geometry from the cell
                newCell = AddGeometryToCell(entity, movedPosition);
            }

            OnGeometryTransformChanged(entity, prevCell, newCell);
        }

        #endregion

        /// <summary>
        /// Adds Geometry to a spatial partition, and creates it if it doesn't already exists.
        /// </summary>
        private PartitionCell AddGeometryToCell(Geometry entity, Vector2 cell)
        {
            PartitionCell partitionCell;
            // The key is built from material 0 at the time of adding. If the material changes
            // later, the stored CurrentKey no longer matches.
            if (partitionCells.TryGetValue(GetPartitionCellKey(cell, entity.Mesh, entity.GetMaterial(0)), out partitionCell))
            {
                //Add it to the existing entities
                partitionCell.Entities.Add(entity);
                partitionCell.Dirty = true;
            }
            else
            {
                partitionCell = new PartitionCell(this);
                partitionCell.Cell = cell;
                partitionCell.Mesh = entity.Mesh;
                partitionCell.Material = entity.GetMaterial(0);
                partitionCell.Entities.Add(entity);
                partitionCell.Dirty = true;
                partitionCell.Key = GetPartitionCellKey(partitionCell);

                partitionCells.Add(partitionCell.Key, partitionCell);
            }
            // CurrentKey stores where the entity lives, so removal and transform changes can find
            // its cell without computing the position again.
            entity.CurrentKey = partitionCell.Key;
            return partitionCell;
        }

        /// <summary>
        /// Adds Geometry to its spatial partition.
        /// </summary>
        public void AddGeometry(Geometry entity)
        {
            var partitionCell = GetStaticPartitionCell(entity.WorldPosition);
            AddGeometryToCell(entity, partitionCell);
        }

        /// <summary>
        /// Removes Geometry from its spatial partition.
        /// </summary>
        public void RemoveGeometry(Geometry entity)
        {
            RemoveGeometryFromCell(entity);
            OnGeometryCleanup(entity);
            entity.CurrentKey = null;
        }

        private void RemoveGeometryFromCell(Geometry entity)
        {
            PartitionCell partitionCell;
            
            if (!String.IsNullOrEmpty(entity.CurrentKey) && partitionCells.TryGetValue(entity.CurrentKey, out partitionCell))
            {
                // An emptied cell is kept and only marked dirty. UpdatePartitionCell reports
                // wasDeleted so that Update drops it from the map.
                partitionCell.Dirty = true;
                partitionCell.Entities.Remove(entity);
            }
        }


        #region Updating

        /// <summary>
        /// Updates all dirty batch cells.
        /// </summary>
        public void Update()
        {
            if (dirtyPartitionCells.Count == 0)
            {
                return;
            }

            bool wasDeleted;
            foreach (var partitionCell in dirtyPartitionCells)
            {
                UpdatePartitionCell(partitionCell, out wasDeleted);
                // Dirty is set back to false while the loop is running, which is allowed because
                // false never calls NotifyDirty. Setting it true here would change the list during
                // the loop and throw.
                partitionCell.Dirty = false;

                if (wasDeleted)
                {
                    partitionCells.Remove(partitionCell.Key);
                }
            }

            dirtyPartitionCells.Clear();
        }

        protected abstract void OnGeometryTransformChanged(Geometry entity, PartitionCell oldCell, PartitionCell newCell);
        protected abstract void OnGeometryCleanup(Geometry entity);
        protected abstract void UpdatePartitionCell(PartitionCell partitionCell, out bool wasDeleted);

        #endregion

        #region Utilities

        /// <summary>
        /// Returns the cell position based on the given position vector
        /// </summary>
        protected Vector2 GetStaticPartitionCell(Vector3 position)
        {
            // The result is the center of the cell. With size 1500, x = 2000 gives floor(1.333) +
            // 0.5 = 1.5, so the cell x is 2250. A negative x = -10 gives -0.5, so the cell x is
            // -750.
            float p1 = (float)System.Math.Floor(position.x * ONE_OVER_SPACEPARTITION_SIZE) + 0.5f;
            float p2 = (float)System.Math.Floor(position.z * ONE_OVER_SPACEPARTITION_SIZE) + 0.5f;
            return new Vector2(p1 * SPACEPARTITION_SIZE, p2 * SPACEPARTITION_SIZE);
        }

        protected String GetPartitionCellKey(PartitionCell partitionCell)
        {
            return keyGenFunction(partitionCell.Cell, partitionCell.Mesh, partitionCell.Material);
        }

        protected String GetPartitionCellKey(Vector2 cell, String mesh, String material)
        {
            return keyGenFunction(cell, mesh, material);
        }

        private void CreateKeyGenFunc(bool groupMesh, bool groupMaterial)
        {
            // Both flags put mesh and material in the key. The separate groupMesh check below
            // covers only the case where mesh grouping is on and material grouping is off.
            if (groupMesh)
            {
                if (groupMaterial)
                {
                    keyGenFunction = (cell, mesh, material) => String.Format("{0}-{1}-{2}-{3}", cell.x, cell.y, mesh, material);
                    return;
                }
            }
            
            if (groupMesh)
            {
                keyGenFunction = (cell, mesh, material) => String.Format("{0}-{1}-{2}", cell.x, cell.y, mesh);
                return;
            }
            
            if (groupMaterial)
            {
                keyGenFunction = (cell, mesh, material) => String.Format("{0}-{1}-{2}", cell.x, cell.y, material);
                return;
            }

            // With no grouping, the key holds only the cell coordinates, so all meshes and
            // materials in one grid square share a single batch.
            keyGenFunction = (cell, mesh, material) => String.Format("{0}-{1}", cell.x, cell.y);

        }

        #endregion


    }
}
