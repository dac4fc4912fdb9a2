/*
 * Keeps one station floor's grid of cells: which room covers each cell, which free cells show
 * placeholder tiles on the client, and the pathfinder meshes that rooms add. Adding or removing a
 * room first updates the cell map, then reshapes the corridor meshes next to it, then (unless the
 * room is temporary) handles its walkable mesh and game logic. Corridor shapes come from a static
 * table, filled once. The table is indexed by a base-3 code of what lies left of, above, right of
 * and below a corridor cell, and each code is tried in four rotations. The station area rectangle
 * bounds GetRoomAtCell and is set apart from the side length, so it has to be set before room
 * lookups mean anything.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Mogre;

using Seltalia.Util.Threading;
using Seltalia.Util.LogSystem;

using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState.Pathfinding;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class Floor : GameObject
	{
		#region corridor type stuff

		private const byte WALL = 0;
		private const byte DOOR = 1;
		private const byte CORR = 2;

		/// <summary>
		/// Indexed by the base-3 neighbor code: the 81 slots cover every code from 0 (all walls) to
		/// 80 (all corridors), and slots without a registered shape stay null.
		/// </summary>
		private static string[] corridorMeshes = new string[81];
		private static byte[] randomNumbers = new byte[1000];

		/// <summary>
		/// Place values of each side's digit in the neighbor code, with left as the most
		/// significant and bottom as the least, so WALL/DOOR/CORR times these values sums to a
		/// unique code.
		/// </summary>
		private const byte FACTOR_LEFT = 27;
		private const byte FACTOR_TOP = 9;
		private const byte FACTOR_RIGHT = 3;
		private const byte FACTOR_BOTTOM = 1;

		#endregion

		/// <summary>
		/// Goes from the local player's floor level to that station's floor, so a local player and
		/// a matching station must exist.
		/// </summary>
		public static int GetCurrentFloorSideLength()
		{
                return Game.Instance.Elevator.GetStation(Game.Instance.GetLocalPlayer().FloorLevel).Floor.FloorSideLength;
		}

		/// <summary>
		/// Runs once before Floor is first used. The fixed seed 42 makes randomNumbers identical on
		/// each run of the same runtime, and then the corridor mesh table is filled.
		/// </summary>
		static Floor()
		{
			new Random(42).NextBytes(randomNumbers);
			InitializeAllCorridors();
		}

		#region fields

		/// <summary>
		/// Level 0 is the lobby, which IsLobby reports and UpdateNonCorridors skips.
		/// </summary>
		protected readonly NetworkVar<byte> floorLevel;		//a floor can be lobby or normal
		public byte FloorLevel	{ get { return floorLevel; } }
		public bool IsLobby	{ get { return floorLevel == 0; } }

		bool cubefarmWasBuilt;

		/// <summary>
		/// The setter raises OnCubefarmWasBuilt on every set, even when the value does not change;
		/// AddRoom sets it to true for each cubefarm added.
		/// </summary>
		public bool CubefarmWasBuilt
		{
			get { return cubefarmWasBuilt; }
			set
			{
				cubefarmWasBuilt = value;
				if (OnCubefarmWasBuilt != null)
				{
					OnCubefarmWasBuilt();
				}
			}
		}

		public event Action OnCubefarmWasBuilt;

		protected readonly NetworkVar<DefaultRoomInfo> defaultRooms;
		public DefaultRoomInfo DefaultRooms { get { return defaultRooms; } }

		protected readonly GameObjectList<Room> rooms;
		public GameObjectList<Room> Rooms { get { return rooms; } }

		/// <summary>
		/// Cell lookups and IsOccupied check against this rectangle. It is set only by
		/// CreateStationDefaultFloor or SetFloorArea; the constructors leave it untouched.
		/// </summary>
		protected readonly NetworkVar<Rectangle> area;
		public Rectangle StationArea { get { return area; } }

		protected readonly NetworkVar<int> floorSideLength;	
		public int FloorSideLength
		{
			get { return floorSideLength; }
			set { floorSideLength.Set(value); }
		}	

		/// <summary>
		/// Holds one entry per cell from (0,0) to (side-1, side-1), mapping to the room covering
		/// that cell or to null. Every cell of a multi-cell room maps to the same room.
		/// </summary>
		protected readonly NetworkDictionary<Pair<int, int>, Room> cellToRoom;

		/// <summary>
		/// Client-side placeholder tiles for free cells, keyed like cellToRoom; an entry is
		/// disposed when it is removed.
		/// </summary>
		public Dictionary<Pair<int, int>, Room> nonCorridors = new Dictionary<Pair<int, int>, Room>();

		private bool clientVisible;
		/// <summary>
		/// An unchanged value returns early. Otherwise all rooms and placeholder tiles follow the
		/// new value, and turning visible also rebuilds the tiles.
		/// </summary>
		public bool ClientVisible {
			get { return clientVisible; }
			set {
				if (clientVisible == value) {
					return;
				}
				clientVisible = value;

				foreach (Room room in Rooms) {
					room.Visible = value;
				}
				SetVisibleAllNonCorridors(value, true);
			}
		}

        protected readonly NetworkVar<NetworkedPathFinder> pathfinder;
        public NetworkedPathFinder Pathfinder { get { return pathfinder; } }
        
        #endregion
        
		/// <summary>
		/// Sets up only the rooms list; the level, side length and cell map are not set here.
		/// </summary>
		public Floor(int objectId) : base(objectId)
		{
			CommonInit();
		}

		public Floor(byte floorLevel) : this(floorLevel, Game.CurrentFloorSideLength)
		{
		}

		/// <summary>
		/// The side length is stored before ResetCellToRoom because that loop reads it to size the
		/// cell map. OnInitObject runs last, after every field is set.
		/// </summary>
		public Floor(byte floorLevel, int floorSideLength)
		{
			this.floorSideLength.Set(floorSideLength);
			CommonInit();
			this.floorLevel.Set(floorLevel);
			ResetCellToRoom();
			OnInitObject(false);
		}


		#region Floor call on client

		/// <summary>
		/// Placeholder tiles under the new room are disposed first, then the room takes the floor's
		/// current visibility.
		/// </summary>
		public void ClientNewRoom(Room room)
		{
			RemoveNonCorridors(room);
			room.Visible = clientVisible;
			room.ShowBuildParticles = true;
		}

		/// <summary>
		/// Placeholder tiles cause no refresh. For other rooms, freed cells get tiles back only
		/// while the floor is visible, because update follows the visibility flag.
		/// </summary>
		public void ClientRemoveRoom(Room room)
		{
			if (room is EmptyTile) {
				return;
			}
			SetVisibleAllNonCorridors(ClientVisible, ClientVisible);
		}

		#endregion

		/// <summary>
		/// ClientVisible is cleared first to hide everything. The keys are copied out because
		/// RemoveNonCorridor removes entries from nonCorridors, which would break an enumeration
		/// over its keys.
		/// </summary>
		public override void On_ClientDispose()
		{
			ClientVisible = false;
			var tmp = new List<Pair<int, int>>();
			foreach (Pair<int, int> pair in nonCorridors.Keys) {
				tmp.Add(pair);
			}
			foreach (var pair in tmp) {
				RemoveNonCorridor(pair.first, pair.second);
			}
			base.On_ClientDispose();
		}

		#region init methods

		private void CommonInit()
		{
			rooms.Initialize("Rooms", ObjectId);
		}

		private void ResetCellToRoom()
		{
			cellToRoom.Clear();
			for (int x = 0; x < FloorSideLength; x++)
			{
				for (int y = 0; y < FloorSideLength; y++)
				{
					cellToRoom.Add(new Pair<int, int>(x, y), null);
				}
			}
		}

		#endregion

		#region helpers: cell stuff

		private Pair<int, int> GetCellAddress(int x, int y)
		{
            return new Pair<int, int>(x, y);
		}
	    
        #endregion


        #region navigation

        /// <summary>
        /// New games get a pathfinder whose bounds reach 10 cells past each edge, from (-10,-10) to
        /// (side+10, side+10); this step is skipped when loading a save game.
        /// </summary>
        protected override void OnInitObjectServer(bool isSaveGame) {
            base.OnInitObjectServer(isSaveGame);

            if(!isSaveGame) {
                pathfinder.Set(new NetworkedPathFinder(Scene.CalculateWorldPosition(-10, -10, this),
                                                    Scene.CalculateWorldPosition(FloorSideLength + 10, FloorSideLength + 10, this)));
            }

        }

		public Room GetRoomAtCell(Point pos)
		{
			return GetRoomAtCell(pos.X, pos.Y);
		}

		public Room GetRoomAtCell(int x, int y)
		{
			return GetRoomAtCell(x, y, null);
		}

		/// <summary>
		/// Cells outside StationArea give null. A free cell is then matched against tempRooms by
		/// CellPosition only, so a temporary room is found at its anchor cell and not at its other
		/// cells.
		/// </summary>
		public Room GetRoomAtCell(int x, int y, List<Room> tempRooms)
		{
			if (!StationArea.Contains(x, y))
			{
				return null;
			}

			Room room = this.cellToRoom[GetCellAddress(x, y)];

			if (room == null && tempRooms != null)
			{
				//if there is a temporary double room we have to search for it, because it hasn't been added yet
				foreach (Room tempRoom in tempRooms)
				{
					Point postion = tempRoom.CellPosition;
					if (postion.X == x)
					{
						if (tempRoom.CellPosition.Y == y)
						{
							room = tempRoom;
							break;
						}
					}
				}
			}

			return room;
		}

		#endregion

		public int FloorWidth { get { return FloorSideLength; } }
		public int FloorHeight { get { return FloorSideLength; } }

		#region add / remove

		/// <summary>
		/// Walks every cell. A free cell without a tile gets a new EmptyTile, and an occupied cell
		/// that has a tile loses it, which disposes the tile; the lobby never gets tiles.
		/// </summary>
		public void UpdateNonCorridors()
		{
			if (IsLobby) {
				return;
			}
			ElevatorStation station = Game.Instance.Elevator.GetStation(FloorLevel);
			for (int x = 0; x < FloorWidth; x++)
			{
				for (int y = 0; y < FloorHeight; y++)
				{
					bool hasNoRoom = cellToRoom[GetCellAddress(x, y)] == null;
					bool hasNonCorridor = nonCorridors.ContainsKey(GetCellAddress(x, y));
					if (hasNoRoom && !hasNonCorridor)
					{
						nonCorridors.Add(GetCellAddress(x, y), new EmptyTile(x, y, station));
					}
					else if (!hasNoRoom)
					{
						if (hasNonCorridor)
						{
							RemoveNonCorridor(x, y);
						}
					}
				}
			}
		}

		private void RemoveNonCorridor(int x, int y)
		{
			Room ec;
			if (nonCorridors.TryGetValue(GetCellAddress(x, y), out ec))
			{
				ec.Dispose();
				nonCorridors.Remove(GetCellAddress(x, y));
			}
		}

	    internal void SetFloorLevel(byte floor) {
	        floorLevel.Set(floor);
	    }

		/// <summary>
		/// Does not update the adjacent minimaps!
		/// </summary>
		public void AddRoom(Room room)
		{
			this.AddRoom(room, null, false);
		}

		/// <summary>
		/// Order matters here. Tiles under the room are removed first, then every covered cell
		/// points to the room, so the corridor fix below sees it as a neighbor. Temporary rooms
		/// skip the pathfinder mesh and game logic.
		/// </summary>
		public void AddRoom(Room room, List<Room> tempRooms, bool temporary)
		{
			RemoveNonCorridors(room);

			room.ForEachCell(delegate(int x, int y)
			{
				Pair<int, int> cell = GetCellAddress(x, y);
				cellToRoom[cell] = room;
			});

			rooms.Add(room);
			FixAdjacentCorridors(room, temporary, tempRooms);

			if (!temporary)
			{
				AddWalkableMesh(room);
			    room.AddGameLogic();
			}

			room.Visible = true;
			// An executive room sends a message to all players of the room's station, with
			// ElevatorStation cast to Station.
			if (room.RoomTypeId == "executive") {
				Seltalia.Crazytv.GameActions.ServerToClient.RedistributeSammiesToExecutiveMessage message =
					new Seltalia.Crazytv.GameActions.ServerToClient.RedistributeSammiesToExecutiveMessage(room.ElevatorStation as Station);
				Game.Instance.SendMultipleAddressMessage((room.ElevatorStation as Station).Players, message);
			}

			if (room.RoomTypeId == "cubefarm")
			{
				CubefarmWasBuilt = true;
			}
			
			//enable cubefarm researches that are enabled, if worker was already build
			if (room.RoomTypeId == "cubefarm" && room.ElevatorStation != null)
			{
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_effective_training_enabled, 1);
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_max_employees_skill_level_enabled, 1);
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_more_workers_enabled, 1);
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_motivate_lazy_workers_enabled, 1);
			}
		}

		/// <summary>
		/// Maps the enum to degrees; any other value throws.
		/// </summary>
		private static int GetOrientation(Orientation o)
		{
			switch (o)
			{
				case Orientation.Zero:
					return 0;
				case Orientation.Ninety:
					return 90;
				case Orientation.Oneeighty:
					return 180;
				case Orientation.Twoseventy:
					return 270;
			}
			throw new Exception();
		}

		private void RemoveWalkableMesh(Room room)
		{
			if (room.WalkableMesh == null)
			{
				return;
			}

			Pathfinder.RemoveMesh(room.WalkableMesh);
			room.WalkableMesh = null;
		}

		/// <summary>
		/// An existing mesh is dropped first. If loading fails, a warning is logged, using Ogre's
		/// own description when Ogre reports one, and WalkableMesh stays null.
		/// </summary>
		private void AddWalkableMesh(Room room)
		{
			if (room.WalkableMesh != null)
			{
				RemoveWalkableMesh(room);
			}

			string meshName;
			Vector3 pos;
			Quaternion orient;
			room.GetWalkableMeshInfo(out meshName, out pos, out orient);

			try
			{
				room.WalkableMesh = Pathfinder.AddMesh(meshName, pos, orient);
			}
			catch (Exception e) {
				string errorDescription;
				if (OgreException.IsThrown) {
					errorDescription = OgreException.LastException.FullDescription;
				}
				else {
					errorDescription = e.ToString();
				}
				Seltalia.Util.LogSystem.Logging.Warn("Exception when loading walkable mesh {0}: {1}", meshName, errorDescription);
			}
		}

		#region Removing a room

		public Room RemoveRoom(Point cellPosition)
		{
			return RemoveRoom(cellPosition.X, cellPosition.Y);
		}

		/// <summary>
		/// Any cell of a room finds it, since every covered cell maps to that room. Returns the
		/// removed room, or null when the cell is free or outside the area.
		/// </summary>
		public Room RemoveRoom(int x1, int y1)
		{
			Room room = GetRoomAtCell(x1, y1);
			if (room != null)
			{
				RemoveRoom(room);
			}
			return room;
		}

		/// <summary>
		/// Game logic is removed only on the server. The room leaves the list before the cubefarm
		/// check, so GetRoomsOfType counts only the remaining ones. Cells are cleared before
		/// FixAdjacentCorridors so neighbors see them as empty, and no placeholder tiles are added
		/// here. Dispose comes last because the earlier steps still read the room.
		/// </summary>
		public void RemoveRoom(Room room)
		{
		    if(ThreadManager.IsServer) {
		        room.RemoveGameLogic();
		    }
 
			rooms.Remove(room);
			room.ForEachCell(delegate(int x2, int y2)
			{
				Pair<int, int> cell = GetCellAddress(x2, y2);
				cellToRoom[cell] = null;
				
			});

			FixAdjacentCorridors(room, false);
			RemoveWalkableMesh(room);

			//disable cubefarm researches that are enabled, if cubefarm is removed
			if (room.RoomTypeId == "cubefarm" && room.ElevatorStation != null && GetRoomsOfType("cubefarm").Count == 0)
			{
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_effective_training_enabled, 0);
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_max_employees_skill_level_enabled, 0);
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_more_workers_enabled, 0);
				room.ElevatorStation.TechTree.setTechLevel(TechData.TechType.research_motivate_lazy_workers_enabled, 0);
			}

			room.Dispose();
		}

		#endregion

		private void RemoveNonCorridors(Room room)
		{
			room.ForEachCell(delegate(int x, int y)
			{
				RemoveNonCorridor(x, y);
			});
		}

		/// <summary>
		/// Hides the tiles under the room's cells without removing them.
		/// </summary>
		public void HideNonCorridors(Room room)
		{
			room.ForEachCell(delegate(int x, int y)
			{
				SetVisibleNonCorridor(x, y, false);
			});
		}

		/// <summary>
		/// Tiles are rebuilt only when both visible and update are true; hiding never rebuilds
		/// them.
		/// </summary>
		public void SetVisibleAllNonCorridors(bool visible, bool update)
		{
			if (visible)
			{
				if (update)
				{
					UpdateNonCorridors();
				}
			}

			foreach (Room room in nonCorridors.Values)
			{
				room.Visible = visible;
			}
		}

		private void SetVisibleNonCorridor(int x, int y, bool visible)
		{
			Room room;
			if (nonCorridors.TryGetValue(GetCellAddress(x, y), out room))
			{
				room.Visible = visible;
			}
		}

		/// <summary>
		/// Returns a new list, which is empty when nothing matches; changing it does not affect the
		/// floor.
		/// </summary>
		public List<Room> GetRoomsOfType(string roomTypeId)
		{
			List<Room> roomsOfType = new List<Room>();
			rooms.ForEach(delegate(Room room)
			{
				if (room.RoomTypeId == roomTypeId)
				{
					roomsOfType.Add(room);
				}
			});
			return roomsOfType;
		}

		public Room GetRandomRoom(string roomTypeId)
		{
            List<Room> rooms = GetRoomsOfType(roomTypeId);
			if (rooms.Count == 0)
			{
				return null;
			}

			return rooms[Seltalia.Util.Random.Next(0, rooms.Count)];
		}

        /// <returns>A random production room or null if no production room exists</returns>
        public Room GetRandomProductionRoom()
        {
            List<Room> productionRooms = new List<Room>();

            foreach (Room currentRoom in rooms) {
                if (currentRoom is ProductionRoom) {
                    productionRooms.Add(currentRoom);
                }
            }

            if(productionRooms.Count == 0) {
                return null;
            }

            return productionRooms[Seltalia.Util.Random.Next(0, productionRooms.Count)];
        }
	    #endregion

        #region corridor stuff

		private static void InitCorridorMeshes(byte type, string mesh)
		{
			corridorMeshes[type] = mesh;
		}

	    internal void FixAdjacentCorridors(Room room, bool temporary)
		{
			FixAdjacentCorridors(room, temporary, null);
		}

		/// <summary>
		/// A corridor refreshes its four neighbors, passing itself as the fallback when a
		/// neighbor's lookup returns null, and then refreshes its own cell. Any other room
		/// refreshes the cells at its world doors, so a corridor there can switch to a shape with
		/// an opening.
		/// </summary>
		internal void FixAdjacentCorridors(Room room, bool temporary, List<Room> tempRooms)
		{
			if (room.RoomTypeId == "corridor")
			{
				Point p = room.CellPosition;
				UpdateCorridorMesh(p.X - 1, p.Y, temporary, tempRooms, room);
				UpdateCorridorMesh(p.X + 1, p.Y, temporary, tempRooms, room);
				UpdateCorridorMesh(p.X, p.Y + 1, temporary, tempRooms, room);
				UpdateCorridorMesh(p.X, p.Y - 1, temporary, tempRooms, room);
				UpdateCorridorMesh(p.X, p.Y, temporary, tempRooms, null);
			}
			else
			{
				foreach (Point p in room.WorldDoors)
				{
					UpdateCorridorMesh(p.X, p.Y, temporary, null, null);
				}
			}
		}

		/// <summary>
		/// Updates only the room's own cell, as a temporary change, so the pathfinder is not
		/// touched.
		/// </summary>
		internal void FixCorridor(Room room, List<Room> tempRooms) {
			UpdateCorridorMesh(room.CellPosition.X, room.CellPosition.Y, true, tempRooms, room);
		}
        
		/// <summary>
		/// Does nothing outside the floor, on free cells or non-rooms, or on anything that is not a
		/// corridor. When SetMesh returns true for a permanent change, a corridor that already has
		/// a walkable mesh gets it rebuilt so the pathfinder matches the new shape.
		/// </summary>
		private void UpdateCorridorMesh(int x, int y, bool temporary, List<Room> tempRooms, Room tempRoom)
		{
			//is it a cell in our area?
			if (x < 0 || y < 0 || y >= FloorSideLength || x >= FloorSideLength)
			{
				return;
			}

			Room adjacentRoom = GetRoomAtCell(x, y) ?? tempRoom;

			//if is not a room we can abort: free node needs no mesh!
			if (adjacentRoom == null || !adjacentRoom.IsRoom)
			{

				return;
			}

			//if it is not a corridor, abort
			if (adjacentRoom.RoomTypeId != "corridor")
			{
				return;
			}

			//which corridor mesh does this cell need?
			Orientation o;
			string mesh = GetProperCorridorMesh(new Point(x, y), out o, tempRooms);

			//set it - if temporary, no pathfinder update yet
			if (adjacentRoom.SetMesh(mesh, o, temporary))
			{
				if (!temporary)
				{
					if (adjacentRoom.WalkableMesh != null)
					{
						RemoveWalkableMesh(adjacentRoom);
						AddWalkableMesh(adjacentRoom);
					}
				}
			}
		}

		/// <summary>
		/// Each neighbor adds its digit times its place value: 2 for a corridor, 1 for a door
		/// facing this cell, 0 otherwise. Example: corridors only left and right give 2*27 + 2*3 =
		/// 60, which has no mesh; one ShiftType gives 20, the I00 entry, so the result is I00 at
		/// Twoseventy. If none of the four rotations has a mesh, the method throws.
		/// </summary>
		internal string GetProperCorridorMesh(Point point, out Orientation orientation, List<Room> tempRooms)
		{
			byte rotationType = WALL;

			Room left = GetRoomAtCell(point.X - 1, point.Y, tempRooms);
			Room top = GetRoomAtCell(point.X, point.Y - 1, tempRooms);
			Room right = GetRoomAtCell(point.X + 1, point.Y, tempRooms);
			Room bottom = GetRoomAtCell(point.X, point.Y + 1, tempRooms);

			rotationType += CalculateCorridorMeshTypeFactor(point, left, FACTOR_LEFT);
			rotationType += CalculateCorridorMeshTypeFactor(point, top, FACTOR_TOP);
			rotationType += CalculateCorridorMeshTypeFactor(point, right, FACTOR_RIGHT);
			rotationType += CalculateCorridorMeshTypeFactor(point, bottom, FACTOR_BOTTOM);

			string mesh = corridorMeshes[rotationType];

			if (mesh != null)
			{
				orientation = Orientation.Zero;
				return RandomMesh(point, mesh);
			}

			rotationType = ShiftType(rotationType);
			mesh = corridorMeshes[rotationType];

			if (mesh != null)
			{
				orientation = Orientation.Twoseventy;
				return RandomMesh(point, mesh);
			}

			rotationType = ShiftType(rotationType);
			mesh = corridorMeshes[rotationType];

			if (mesh != null)
			{
				orientation = Orientation.Oneeighty;
				return RandomMesh(point, mesh);
			}

			rotationType = ShiftType(rotationType);
			mesh = corridorMeshes[rotationType];

			if (mesh != null)
			{
				orientation = Orientation.Ninety;
				return RandomMesh(point, mesh);
			}

			throw new Exception("Invalid corridor type " + rotationType);
		}

		/// <summary>
		/// Picks variant B when the byte that Project returns for the cell's coordinates is a
		/// multiple of 4, otherwise A, giving for example room_corridorA_I00.mesh.
		/// </summary>
		private string RandomMesh(Point point, string mesh)
		{
			byte rnd = Seltalia.Util.Random.Project((ushort)point.X, (ushort)point.Y);
			char ab = rnd % 4 == 0 ? 'B' : 'A';
			return "room_corridor" + ab + '_' + mesh;
		}

		/// <summary>
		/// A door counts only when the neighbor has a door at this cell; an empty neighbor or a
		/// blank wall gives 0.
		/// </summary>
		private byte CalculateCorridorMeshTypeFactor(Point point, Room adjacentRoom, byte factor)
		{
			if (adjacentRoom == null)
			{
				return 0;
			}

			//if it is a corridor return the corridor factor
			if (adjacentRoom.RoomTypeId == "corridor")
			{
				return (byte)(factor * 2);
			}

			//If the adjacent room has a door on that side, return door factor
			if (adjacentRoom.HasDoorAt(point))
			{
				return factor;
			}

			//otherwise we return 0
			return 0;
		}

		/// <summary>
		/// Packs four side values, each from 0 to 2, into one base-3 number from 0 to 80 with left
		/// as the highest digit; for example Type(WALL, CORR, WALL, CORR) = 2*9 + 2 = 20.
		/// </summary>
		private static byte Type(byte left, byte top, byte right, byte bottom)
		{
			return (byte)((((left * 3 + top) * 3 + right) * 3 + bottom));
		}

		/// <summary>
		/// Rotates the digits one place: bottom becomes left, left becomes top, top becomes right
		/// and right becomes bottom. For example, 60 (corridors left and right) becomes 20
		/// (corridors top and bottom).
		/// </summary>
		private static byte ShiftType(byte type)
		{
			return (byte)(type / 3 + 27 * (type % 3));
		}

		#endregion

		#region validation

		/// <summary>
		/// True if any cell lies outside StationArea or holds something whose IsRoom is true; cells
		/// that hold non-rooms do not block. The return inside the delegate only ends the check for
		/// that cell.
		/// </summary>
		public bool IsOccupied(Room room)
		{
			bool blocked = false;
			room.ForEachCell(delegate(int x, int y)
			{
				if (!StationArea.Contains(x, y))
				{
					blocked = true;
					return;
				}

				Room existing = GetRoomAtCell(x, y);
				if (existing != null && existing.IsRoom)
				{
					blocked = true;
				}
			});
			return blocked;
		}

		/// <summary>
		/// Occupied placements fail first. A corridor then needs at least one corridor among its
		/// four neighbors, while any other room needs a corridor at every world door, so a room
		/// without doors passes.
		/// </summary>
		public bool HasValidLocation(Room room)
		{
			bool occupied = IsOccupied(room);
			if (occupied)
			{
				return false;
			}
			bool valid;
			if (room.RoomTypeId == "corridor")
			{
				//check adjacent for corridor
				valid = false;
				valid |= IsCorridor(room.CellPosition.X - 1, room.CellPosition.Y);
				valid |= IsCorridor(room.CellPosition.X + 1, room.CellPosition.Y);
				valid |= IsCorridor(room.CellPosition.X, room.CellPosition.Y - 1);
				valid |= IsCorridor(room.CellPosition.X, room.CellPosition.Y + 1);
			}
			else
			{
				//check all doors need corridor
				valid = true;
				foreach (Point door in room.WorldDoors)
				{
					valid &= IsCorridor(door.X, door.Y);
				}
			}
		    return valid;
		}

		/// <summary>
		/// Cells outside the area, free cells and non-rooms all count as not a corridor.
		/// </summary>
		private bool IsCorridor(int x, int y)
		{
			Room room = GetRoomAtCell(x, y);
			if (room == null || !room.IsRoom)
			{
				return false;
			}

			return room.RoomTypeId == "corridor";
		}

		#endregion

		#region static stuff

		/// <summary>
		/// Only these shapes are stored; GetProperCorridorMesh finds every other code by rotating
		/// it into one of them, and throws for a code that matches none in any rotation.
		/// </summary>
		private static void InitializeAllCorridors()
		{
			InitCorridorMeshes(Type(WALL, CORR, WALL, CORR), "I00.mesh");
			InitCorridorMeshes(Type(DOOR, CORR, WALL, CORR), "I02.mesh");	//eingang
			InitCorridorMeshes(Type(DOOR, CORR, DOOR, CORR), "I03.mesh");	//gang

			InitCorridorMeshes(Type(WALL, WALL, CORR, CORR), "L00.mesh");
			InitCorridorMeshes(Type(DOOR, WALL, CORR, CORR), "L01.mesh");
			InitCorridorMeshes(Type(WALL, DOOR, CORR, CORR), "L02.mesh");
			InitCorridorMeshes(Type(DOOR, DOOR, CORR, CORR), "L03.mesh");
			
			InitCorridorMeshes(Type(CORR, WALL, CORR, CORR), "T00.mesh");
			InitCorridorMeshes(Type(CORR, DOOR, CORR, CORR), "T01.mesh");

			InitCorridorMeshes(Type(CORR, CORR, CORR, CORR), "X00.mesh");

			InitCorridorMeshes(Type(WALL, WALL, WALL, CORR), "U00.mesh");
			InitCorridorMeshes(Type(DOOR, WALL, WALL, CORR), "U01.mesh");
			InitCorridorMeshes(Type(WALL, DOOR, WALL, CORR), "U02.mesh");
			InitCorridorMeshes(Type(WALL, WALL, DOOR, CORR), "U03.mesh");
			InitCorridorMeshes(Type(DOOR, DOOR, WALL, CORR), "U04.mesh");
			InitCorridorMeshes(Type(WALL, DOOR, DOOR, CORR), "U05.mesh");
			InitCorridorMeshes(Type(DOOR, WALL, DOOR, CORR), "U06.mesh");
			InitCorridorMeshes(Type(DOOR, DOOR, DOOR, CORR), "U07.mesh");

			InitCorridorMeshes(Type(WALL, WALL, WALL, WALL), "Q00.mesh");

			InitCorridorMeshes(Type(DOOR, WALL, WALL, WALL), "Q01.mesh");
			InitCorridorMeshes(Type(DOOR, WALL, DOOR, WALL), "Q02.mesh");
			InitCorridorMeshes(Type(DOOR, DOOR, WALL, WALL), "Q03.mesh");
			InitCorridorMeshes(Type(DOOR, DOOR, DOOR, WALL), "Q04.mesh");
			InitCorridorMeshes(Type(DOOR, DOOR, DOOR, DOOR), "Q05.mesh");
		}

		#endregion

		#region floor initialization

		/// <summary>
		/// The area is set before UpdateAllCorridorMeshes because the mesh lookups go through
		/// GetRoomAtCell, which returns null outside the area.
		/// </summary>
		internal static void CreateStationDefaultFloor(int floorSideLength, Station station)
		{
            Floor floor = station.Floor;
            floor.area.Set(new Rectangle(0, 0, floorSideLength, floorSideLength));
			floor.defaultRooms.Set(new DefaultRoomInfo(station));
			floor.UpdateAllCorridorMeshes();
		}

		/// <summary>
		/// Sets the area to a square starting at (0,0); the cell map and side length are not
		/// resized.
		/// </summary>
		public void SetFloorArea(int length)
		{
			area.Set(new Rectangle(0, 0, length, length));
		}
		#endregion

		/// <summary>
		/// Refreshes each corridor's own cell as a permanent change, so walkable meshes are rebuilt
		/// where they exist.
		/// </summary>
		public void UpdateAllCorridorMeshes()
		{
		    foreach (Room room in Rooms)
		    {
		        if(room.RoomTypeId == "corridor")
		        {
		            UpdateCorridorMesh(room.CellPosition.X, room.CellPosition.Y, false, null, room);
		        }
		    }
		}
	}
}
