using System;
using System.Collections.Generic;

using Mogre;

namespace Seltalia.Pathfinding
{
	/// <summary>
	/// La enum que especifica de que tipo es un nodo.
	/// </summary>
	public enum NodeType : byte { STANDARD=0, WAITING, OUT_OF_GRID }

	/// <summary>
	/// Clase que representa el nodo logico que se utilizara en la busqueda del camino.
	/// </summary>
	[Serializable]
	public class LogicNode : IDisposable
	{
		#region Member variables.

		public NodeType m_nt;

		// Lista con los nodos vecinos.
		public LogicNode[] Neighbours;

		public MeshTriangle[] meshTriList;

		// Referencia al puntero Pathfinder.
		private Pathfinder pathfinder = null;

		// Posicion del nodo en cordenadas de mundo.
		public Vector3 Position;

		// Los valores f, g y h de cada nodo.
		public float f, g, h;

		// La variable donde se guarda el tiempo en el que se va a pasar por el nodo.
		public long TimeAtNode;

		public bool Penalty;

		public bool IsOccupied;

		// La referencia al nodo parent. (el nodo anterior al que se llego)
		public LogicNode Parent;

		// Referencia al punto a esperar.
		public LogicNode NodeToWaitFor;

		// Lista con los tiempos en los que este nodo esta en uso.
		private List<AstarWeight> weightedTimes;

		// La lista con los nodos de waiting que se generan cuando hay un weight en el nodo.
		private List<LogicNode> waitingNodes;

		/// <summary>
		/// Lista con los objImporter que comparten este nodo.
		/// </summary>
		private SceneMesh[] owners;

		/// <summary>
		/// Accessor a la lista de nodos de waiting.
		/// </summary>
		public List<LogicNode> WaitingNodes
		{
			get { return this.waitingNodes; }
		}

		/// <summary>
		/// Especifica si el nodo tiene nodos de waiting activos.
		/// </summary>
		public bool HasWaitingNodes
		{
			// Both a null list and an empty list report false.
			get { return (this.waitingNodes != null && this.waitingNodes.Count > 0); }
		}

		/// <summary>
		/// Devuelve el numero de owners que tiene este nodo.
		/// </summary>
		public int OwnerCount
		{
			get
			{
				if (this.owners == null)
					return 0;

				return this.owners.Length;
			}
		}

		#endregion

		#region Constructors/deconstructor.

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="pos">La posicion del nodo.</param>
		/// <param name="arrival_time">El tiempo al que el personaje cre que va a llegar a este nodo.</param>
		public LogicNode(Vector3 pos, long arrival_time)
		{
			// This constructor sets no pathfinder, owners or triangles.
			this.Position = pos;
			this.IsOccupied = false;
			this.m_nt = NodeType.OUT_OF_GRID;
			this.TimeAtNode = arrival_time;
		}

		public LogicNode(Pathfinder pathfinder, SceneMesh creator, MeshTriangle[] mTri)
			: this(pathfinder, NodeType.STANDARD, creator, mTri)
		{
		}

		public LogicNode(Pathfinder pathfinder, NodeType nt, SceneMesh creator, MeshTriangle[] mTri)
			: this(pathfinder, nt, creator, Vector3.ZERO, mTri)
		{
		}

		public LogicNode(Pathfinder pathfinder, SceneMesh creator, float _x, float _y, float _z, MeshTriangle[] mTri)
			: this(pathfinder, NodeType.STANDARD, creator, new Vector3(_x, _y, _z), mTri)
		{
		}

		public LogicNode(Pathfinder pathfinder, NodeType nt, SceneMesh creator, float _x, float _y, float _z, MeshTriangle[] mTri)
			: this(pathfinder, nt, creator, new Vector3(_x, _y, _z), mTri)
		{
		}
		
		public LogicNode(Pathfinder pathfinder, SceneMesh creator, Vector3 pos, MeshTriangle[] mTri)
			: this(pathfinder, NodeType.STANDARD, creator, pos, mTri)
		{
		}

		/// <summary>
		/// Constructor del nodo.
		/// </summary>
		/// <param name="pos">La posicion del nodo.</param>
		public LogicNode(Pathfinder pathfinder, NodeType nt, SceneMesh creator, Vector3 pos, MeshTriangle[] mtl)
		{
			// OUT_OF_GRID nodes return early. They keep no pathfinder, no owners and no triangles,
			// and f, g and h stay at their defaults.
			if (nt == NodeType.OUT_OF_GRID)
			{
				this.Position = new Vector3(pos.x, pos.y, pos.z);
				this.meshTriList = null;
				this.m_nt = NodeType.OUT_OF_GRID;
				
				return;
			}

			this.pathfinder = pathfinder;
			
			if (creator != null)
			{
				if (this.owners == null)
					this.owners = new SceneMesh[1];
				else
					Array.Resize(ref this.owners, this.owners.Length + 1);

				this.owners[owners.Length - 1] = creator;
			}

			this.m_nt = nt;
			this.Position = new Vector3(pos.x, pos.y, pos.z);
			this.f = this.g = this.h = 0.0f;
			this.meshTriList = mtl;
		}

		/// <summary>
		/// Destructor del nodo.
		/// </summary>
		public virtual void Dispose()
		{
			// Destruccion de los miembros no manejados por el garbage collector.
			this.pathfinder = null;
		}

		#endregion

		#region Public methods.

		/// <summary>
		/// Agrega una referencia a un objeto dueño de este nodo.
		/// </summary>
		/// <param name="mesh">La mesh creadora del nodo.</param>
		public void AddOwnerReference(SceneMesh mesh)
		{
			// Null meshes and duplicate owners are ignored, so every owner appears at most once.
			if (mesh == null || (this.owners != null && Array.IndexOf(this.owners, mesh) >= 0))
				return;

			// Redimensiono el array de owners.
			if (this.owners == null)
				this.owners = new SceneMesh[1];
			else
				Array.Resize(ref this.owners, this.owners.Length + 1);

			this.owners[owners.Length -1] = mesh;
		}

		/// <summary>
		/// Remueve la referencia de un objeto.
		/// </summary>
		/// <param name="mesh">La mesh destructora de este nodo.</param>
		/// <returns>True si se encontro el elemento y fue removido.</returns>
		public bool RemoveOwnerReference(SceneMesh mesh)
		{
			// Only the first match is removed. The array becomes null when it empties, which
			// OwnerCount reports as 0.
			if (owners == null)
				return false;

			int index = Array.IndexOf(owners, mesh);

			// Verifico si el elem esta en la lista.
			if (index < 0)
				return false;

			// Remuevo
			for (int i = index; i < owners.Length - 1; i++)
				owners[i] = owners[i + 1];

			// Redimensiono el array.
			if (owners.Length == 1)
				owners = null;
			else
				Array.Resize(ref owners, owners.Length - 1);

			return true;
		}

		/// <summary>
		/// Remueve todas las referencias a una mesh en base a su nombre.
		/// </summary>
		/// <param name="meshIndex">El indice de nombre a eliminar.</param>
		/// <returns>True si se elimino algun elemento, false si el nombre no se encontro en la lista.</returns>
		public bool RemoveAllOwnerReferenceByName(uint meshIndex)
		{
			// This is a one-pass compaction. Each kept owner shifts left by the number of matches
			// seen so far. For example, [a, b(match), c] becomes [a, c].
			if (owners == null)
				return false;

			int removed = 0;

			// Remuevo todos los elementos con ese nombre.
			for (int i = 0; i < owners.Length; i++)
			{
				if (owners[i].MeshIndex == meshIndex)
				{
					removed++;
				}
				else if (removed > 0)
				{
					owners[i - removed] = owners[i];
				}
			}

			// Estoy borrando todo el array.
			if (owners.Length == removed)
				owners = null;
			else
				Array.Resize(ref owners, owners.Length - removed);

			return removed > 0;
		}

		/// <summary>
		/// Funcion AddNeighbour
		/// Agrega un nodo vecino.
		/// </summary>
		/// <param name="an">El nodo vecino a agregar.</param>
		/// <returns>True si el nodo fue agregado, false si ya existe en la lista de vecinos.</returns>
		public bool AddNeighbour(LogicNode an)
		{
			// The duplicate check uses Equals on the neighbour nodes.
			if (Neighbours != null && Array.IndexOf(Neighbours, an) >= 0)
				return false;

			if (this.Neighbours == null)
				this.Neighbours = new LogicNode[1];
			else
				Array.Resize(ref this.Neighbours, this.Neighbours.Length + 1);

			this.Neighbours[Neighbours.Length - 1] = an;

			return true;
		}

		/// <summary>
		/// Remueve el nodo del vecindario.
		/// </summary>
		/// <param name="an">El nodo a remover.</param>
		/// <returns>True si se removio, false si no habia sido agregado.</returns>
		public bool RemoveNeighbour(LogicNode an)
		{
			if (this.Neighbours == null)
				return false;

			// List.Remove drops only the first occurrence. The array is rebuilt even when nothing
			// was removed.
			List<LogicNode> temp = new List<LogicNode>(this.Neighbours);

			bool ret = temp.Remove(an);
			this.Neighbours = temp.ToArray();

			return ret;
		}

		/// <summary>
		/// Funcion que borra los nodos de waiting.
		/// </summary>
		public void RemoveWaitingNodes()
		{
			if (this.waitingNodes == null)
				return;

			this.waitingNodes = null;
		}

		/// <summary>
		/// Funcion IsWeightedAtTime
		/// Recibe un tiempo y se fija si en ese tiempo el nodo esta ocupado.
		/// </summary>
		/// <param name="time">El tiempo a verificar.</param>
		/// <returns>True si en el tiempo recibido el nodo esta en uso.</returns>
		internal bool IsWeightedAtTime(long time)
		{
			// The weight intervals are open. For a weight of 100..200, times 100 and 200 count as
			// free and 150 counts as busy. This overload does not drop expired weights first.
			return (weightedTimes != null ? weightedTimes.Exists(delegate(AstarWeight aw) { return time > aw.StartWeight && time < aw.EndWeight; }) : false);
		}

		/// <summary>
		/// Funcion IsWeightedAtTime.
		/// Recibe un tiempo de inicio y en base a ese tiempo chequea si en ese tiempo esta libre o no.
		/// Si encuentra que esta ocupado returna true y en el paremetro out te devuelve
		/// el proximo tiempo en el que esta libre el nodo.
		/// </summary>
		/// <param name="time">El tiempo actual de llegada.</param>
		/// <param name="nextFreeTime">Te devuelve el proximo tiempo en el cual esta libre el nodo.</param>
		/// <returns>True si en el tiempo de llegada estaba ocupado.</returns>
		public bool IsWeightedAtTime(long time, out long nextFreeTime)
		{
			// Primero me fijo si hay pesos deprecateds y los borro si hay alguno.
			CleanDeprecatedWeights();

			nextFreeTime = 0;

			// Si no tengo tiempos cargados retorno entonces false.
			if (weightedTimes == null)
				return false;

			// Veo si en el pedido time el nodo esta ocupado.
			List<AstarWeight> awl = weightedTimes.FindAll(delegate(AstarWeight aw) { return time > aw.StartWeight && time < aw.EndWeight; });

			if (awl.Count == 0)
				return false;

			// Busco cual es el maximo end de todas las listas encontradas.
			foreach (AstarWeight aw in awl)
			{
				if (aw.EndWeight > nextFreeTime)
					nextFreeTime = aw.EndWeight;
			}

			// The largest end found may itself fall inside another weight. For example, with
			// weights 100..200 and 190..300 and time 150, the first pass gives 200, which lies
			// inside 190..300, so the result becomes 300.
			this.ValidateNextFreeTime(ref nextFreeTime);

			// Devuelvo el maximo end time que encontre.
			return true;
		}

		/// <summary>
		/// Valida si el siguiente tiempo libre que me devuelve la funcion esta libre o es un falso positivo.
		/// </summary>
		/// <param name="nextFreeTime">El tiempo libre a validar; devuelve el tiempo validado.</param>
		private void ValidateNextFreeTime(ref long nextFreeTime)
		{
			bool retry = true;

			long validatedFreeTime = nextFreeTime;

			// Si por alguna razon vuelvo a computar un tiempo ya usado hay
			// que re evaluar.
			while (retry)
			{
				// Salgo si todos los weights fueron borrados.
				if (this.weightedTimes == null)
					break;

				// Busco en la lista todos los che marcados con la fecha de donde se mueve el personaje.
				List<AstarWeight> checkedWeights = this.weightedTimes.FindAll(delegate(AstarWeight aw)
				{
					return validatedFreeTime > aw.StartWeight && validatedFreeTime < aw.EndWeight;
				});

				// Si no encontre nada es porque el tiempo era valido.
				if (checkedWeights.Count == 0)
					break;

				foreach (AstarWeight aw in checkedWeights)
				{
					// Chequeo que el pedido sea mayor a el actual. Y lo remplazo.
					if (aw.EndWeight > validatedFreeTime)
					{
						validatedFreeTime = aw.EndWeight;

						retry = true;
					}
				}
			}

			// Retorno el maximo tiempo encontrado.
			nextFreeTime = validatedFreeTime;
		}

		/// <summary>
		/// Funcion SetWeight.
		/// Le agrega un tiempo de inicio y fin para usar este nodo.
		/// </summary>
		/// <param name="_weight">El tiempo de inicio/fin.</param>
		public void SetWeight(AstarWeight _weight)
		{
			if (this.weightedTimes == null)
				this.weightedTimes = new List<AstarWeight>();

			// Agrego a mi indice de tiempos.
			this.weightedTimes.Add(_weight);

			// Agrego a la lista blanca de nodos que tienen pesos.
			if (!pathfinder.WeightList.ContainsKey(this))
				pathfinder.WeightList.Add(this, new List<AstarWeight>());

			// Each weight is recorded both in this node and in pathfinder.WeightList. RemoveWeight
			// only edits this node's list.
			pathfinder.WeightList[this].Add(_weight);
		}

		/// <summary>
		/// Función AddWaitingList.
		/// Loggea en la lista de nodos en espera un nuevo nodo de ese tipo.
		/// </summary>
		public void AddWaitingNode(long timeToWaitFor, LogicNode nodeAfterWaiting)
		{
			// Creo el nodo de waiting.
			LogicNode node = new LogicNode(pathfinder, NodeType.WAITING, null, this.Position, this.meshTriList);

			// Agrego los datos importantes a este espera.
			node.TimeAtNode = timeToWaitFor;
			node.NodeToWaitFor = nodeAfterWaiting;

			// Creo la lista en caso de ser necesario.
			if (this.waitingNodes == null)
				this.waitingNodes = new List<LogicNode>();

			// Agrego a la lista.
			this.waitingNodes.Add(node);
		}

		/// <summary>
		/// Funcion RemoveWeight.
		/// Remueve los weights supplied.
		/// </summary>
		/// <param name="endTime">El tiempo de end.</param>
		public void RemoveWeight(long endTime)
		{
			if (this.weightedTimes == null)
				return;

			for (int i = this.weightedTimes.Count - 1; i >= 0; i--)
			{
				// Busco un tiempo que me de superpuesto basado 
				if (this.weightedTimes[i].EndWeight >= endTime && this.weightedTimes[i].StartWeight <= endTime)
				{
					this.weightedTimes.Remove(this.weightedTimes[i]);
				}
			}
		}

		#endregion

		#region Private methods.

		/// <summary>
		/// Método privado que limpia todos los pesos arrastrados del pasado.
		/// Es una opt para cuando corro muchos personajes la lista se prende fuego en memoria.
		/// </summary>
		private void CleanDeprecatedWeights()
		{
			if (this.weightedTimes == null)
				return;

			long current_t = this.pathfinder.CurrentTime;

			// Weights that ended before the pathfinder's current time are dropped here. This reads
			// pathfinder, so it needs a node built with one.
			this.weightedTimes.RemoveAll(delegate(AstarWeight aw) 
			{
				return aw.EndWeight < current_t;
			});
		}

		#endregion
	}

	/// <summary>
	/// Structura con la que guardo cada triangle del mesh.
	/// Esto se usa para verificar si un punto esta contenido en el.
	/// </summary>
	[Serializable]
	public struct MeshTriangle
	{
		public Vector3 vert1, vert2, vert3;

		public MeshTriangle(Vector3 v1, Vector3 v2, Vector3 v3)
		{
			this.vert1 = v1;
			this.vert2 = v2;
			this.vert3 = v3;
		}
	}
}
