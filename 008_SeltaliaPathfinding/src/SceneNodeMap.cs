using System;
using System.Drawing;
using Mogre;
using Math = System.Math;

namespace Seltalia.Pathfinding
{
	/// <summary>
	/// Delegate usado cuando se corre cuando se quiere inicializar un mesh.
	/// Devuleve un bool y recibe un Point por referencia donde se guarda el resultado del parse.
	/// </summary>
	/// <param name="point">Punto de la grilla de los quiero saber si es una posicion valida en el mesh.</param>
	/// <returns>True si el punto es valido.</returns>
	public delegate bool AllowedPoint(ref Point point);

	/// <summary>
	/// This simple class contains the grid for the scene.
	/// </summary>
	[Serializable]
	public class SceneNodeMap : IDisposable
	{
		#region Private variables.

		private LogicNode[,] nodeMap;

		/// <summary>
		/// La resolucion del grid.
		/// </summary>
		public static uint GridResolution = 10;

		public Mogre.Vector3[,] Cells;
		public const uint cellDim = 50;

		#endregion

		#region Public properties.

		/// <summary>
		/// Accessor al node map.
		/// </summary>
		public LogicNode[,] NodeMap
		{
			get { return this.nodeMap; }
		}

		/// <summary>
		/// Accessor al bounds del grid.
		/// </summary>
		public AxisAlignedBox Bounds { get; private set; }

		#endregion

		#region Constructor.

		public SceneNodeMap(Mogre.Vector3 minimum, Mogre.Vector3 maximum)
		{
			// Atencion a esta linea, el maximo lo estoy desplazando una posicion por el tema
			// de que no haya rounding errors en el for de abajo.
			maximum.x += SceneNodeMap.GridResolution;
			// The maximum is padded by one cell so the last partial cell still gets a column. For
			// example, with min 0, max 95 and resolution 10, the maximum becomes 105, giving width
			// 105 and h = 10, so indices 0..9 cover positions 0..99.
			maximum.z += SceneNodeMap.GridResolution;

			int width = (int)(maximum.x - minimum.x);
			int height = (int)(maximum.z - minimum.z);
			// Integer division truncates, so any leftover less than one cell gets no node column
			// or row.
			int h = (int)(width / SceneNodeMap.GridResolution);
			int v = (int)(height / SceneNodeMap.GridResolution);

			this.nodeMap = new LogicNode[h, v];
			this.Bounds = new AxisAlignedBox(minimum, maximum);


			// Creo la reticula para el minimap.
			this.Cells = new Vector3[cellDim, cellDim];

			// width / cellDim is integer division done before the float conversion. For example,
			// width 105 gives a delta of 2, not 2.1, so the minimap grid can cover slightly less
			// than the node grid.
			float miniMapDelta = width / cellDim;

			for (int j = 0; j < this.Cells.GetLength(1); j++)
			{
				for (int i = 0; i < this.Cells.GetLength(0); i++)
				{
					ref Vector3 v3 = ref this.Cells[i, j];
					// This stores the centre of each minimap cell on the XZ plane, with y fixed at
					// 0.
					v3 = new Vector3((minimum.x + miniMapDelta / 2) + i * miniMapDelta, 0.0f, ((minimum.z + miniMapDelta / 2) + j * miniMapDelta));
				}
			}
		}

		#endregion

		#region Public methods.

		/// <summary>
		/// Libera todos los nodos de la grilla y la reticula del minimap.
		/// </summary>
		public virtual void Dispose()
		{
			if (this.nodeMap != null)
			{
				LogicNode node;

				// y walks dimension 0, which is the x index used by GetByWPos.
				for (int y = this.nodeMap.GetLowerBound(0), maxBoundY = this.nodeMap.GetUpperBound(0); y <= maxBoundY; ++y)
				{
					for (int x = this.nodeMap.GetLowerBound(1), maxBoundX = this.nodeMap.GetUpperBound(1); x <= maxBoundX; ++x)
					{
						node = this.nodeMap[y, x];
						if (node != null)
							node.Dispose();
					}
				}

				this.nodeMap = null;
			}

			this.Cells = null;
		}

		
		/// <summary>
		/// Retorna la posicion mas cercana en la grilla por redondeo.
		/// </summary>
		/// <param name="pos">La posicion a redondear.</param>
		/// <returns>La posicion de la grilla mas cercana.</returns>
		public Vector3 GetNearestGridPos(Vector3 pos)
		{
			float x = pos.x;
			float z = pos.z;

			// This rounds to a multiple of GridResolution. Positive halves round up, but negative
			// halves round toward zero. For example, 15 becomes 20, -15 becomes -10, and -16
			// becomes -20.
			float nRes = x / (float)GridResolution;
			float __n = (float)Math.Truncate(nRes);

			float diff = nRes - __n;

			if (x > 0.0f)
			{
				if (diff >= 0.50f)
					x = (__n + 1) * (long)GridResolution;
				else
					x = __n * (long)GridResolution;
			}
			else
			{
				if (diff >= -0.50f)
					x = __n * (long)GridResolution;
				else
					x = (__n - 1) * (long)GridResolution;
			}

            nRes = z / (float)GridResolution;
            __n = (float)Math.Truncate(nRes);

            diff = nRes - __n;

            if (z > 0.0f)
            {
                if (diff >= 0.50f)
                    z = (__n + 1) * (long)GridResolution;
                else
                    z = __n * (long)GridResolution;
            }
            else
            {
                if (diff >= -0.50f)
                    z = __n * (long)GridResolution;
                else
                    z = (__n - 1) * (long)GridResolution;
            }

            Vector3 ret = new Vector3((float)Math.Round(x), 0.0f, (float)Math.Round(z));

            return ret;
		}

		/// <summary>
		/// Retorna un nodo por su posicion.
		/// </summary>
		/// <param name="xpos">Posicion en x.</param>
		/// <param name="zpos">posicion en z.</param>
		/// <returns>El logic node.</returns>
		public LogicNode GetByWPos(int xpos, int zpos)
		{
			// The bounds are inclusive and include the padding. The returned entry may be null
			// where no node was created.
			if (xpos >= this.Bounds.Minimum.x	&& xpos <= this.Bounds.Maximum.x 
				&& zpos >= this.Bounds.Minimum.z && zpos <= this.Bounds.Maximum.z)
			{
				float x = xpos - this.Bounds.Minimum.x;
				float z = zpos - this.Bounds.Minimum.z;

				// The index is the offset from the minimum divided by the resolution, truncated.
				// For example, with min x -50, position 27 gives 77 / 10, which is column 7.
				return this.nodeMap[(int)(x / (float)SceneNodeMap.GridResolution), 
					(int)(z / (float)SceneNodeMap.GridResolution)];
			}
			else
				throw new Exception("Position is out of bounds.");
		}

		/// <summary>
		/// Funcion RemoveNode
		/// Remueve un nodo de la grilla.
		/// </summary>
		/// <param name="node">El nodo logico a remover.</param>
		public void RemoveNode(LogicNode node)
		{
			float x = node.Position.x - this.Bounds.Minimum.x;
			float y = node.Position.z - this.Bounds.Minimum.z;
			// There is no bounds check here. A position outside the grid throws
			// IndexOutOfRangeException.
			this.nodeMap[(int)(x / (float)SceneNodeMap.GridResolution), 
				(int)(y / (float)SceneNodeMap.GridResolution)] = null;
		}

		/// <summary>
		/// Agrega un nodo a la grilla.
		/// </summary>
		/// <param name="node">El nodo logico a agregar.</param>
		internal void AddNode(LogicNode node)
		{
			float x = node.Position.x - this.Bounds.Minimum.x;
			float y = node.Position.z - this.Bounds.Minimum.z;
			// Each cell holds at most one node. A second node at the same cell throws instead of
			// replacing the first.
			if (this.nodeMap[(int)(x / (float)SceneNodeMap.GridResolution), 
				(int)(y / (float)SceneNodeMap.GridResolution)] == null)
			{
				this.nodeMap[(int)(x / (float)SceneNodeMap.GridResolution), 
					(int)(y / (float)SceneNodeMap.GridResolution)] = node;
			}
			else
				throw new Exception("Tried to create node in nodeMap that already was created!");
		}

		#endregion
	}
}
