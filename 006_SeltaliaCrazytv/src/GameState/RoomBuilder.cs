using System;
using System.Collections.Generic;
using System.Drawing;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.MadGui.InGame;
using Seltalia.DevTools;
using Seltalia.Pathfinding;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Threading;
using Point = System.Drawing.Point;
using ClientScene = Seltalia.Crazytv.Client.Scene;


namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// builds rooms
    /// </summary>
    [System.Serializable]
    public class RoomBuilder : GameObject
    {
        #region attributes
        /// <summary>
        /// Also used as the marker scale and as the tear-down tint strength.
        /// </summary>
        private const float TEAR_DOWN_FACTOR = 0.5f;
        
        [NonSerialized]
        private Entity doorMarker;

        [NonSerialized]
        private SceneNode doorNode;

        ///<summary>current floorplan of the station</summary>
        protected readonly NetworkVar<Floor> floor;
        //current floor of the station

        //rooms that are currently being built
        private List<Room> buildRooms = new List<Room>();

        /// <summary>
        /// Non-null means a corridor drag is in progress. It is set in ClientBuildRoom and cleared
        /// by AbortBuilding and after a build request is sent.
        /// </summary>
        [NonSerialized]
        private SimpleRasterConnector corridorBuildConnector;


        private static readonly ColourValue COLOR_BUILD_OK = new ColourValue(0f, 1f, 0f);
        private static readonly ColourValue COLOR_BUILD_BLOCKED = new ColourValue(1f, 0f, 0f);
        private static readonly ColourValue TEAR_DOWN_COLOR = new ColourValue(1f, 0f, 0f);

        ///<summary>remember position for testing against corridor removing</summary>
        private Point cellOfRemovingRoom;

        public Floor Floor
        {
            get { return floor; }
        }
        #endregion


        public RoomBuilder(int objectId) : base(objectId)
        {
        }

        public RoomBuilder(Floor floor)
        {
            this.floor.Set(floor);
        }

        protected override void OnInitObjectClient()
        {
            base.OnInitObjectClient();
            CreateMarker();
        }

        private void CreateMarker()
        {
            //create maker to show into the direction of the door
            if (Floor != Game.Instance.GetLocalPlayer().Station.Floor)
                return;
            if (doorMarker != null)
            {
                Logging.Warn("Creating the DoorMarker although we already had one!");
                return;
            }
            // ObjectId in the names gives each builder its own entity and node in the scene
            // manager.
            doorMarker = ClientMain.App.Scene.SceneManager.CreateEntity(
                "DoorMarker" + ObjectId,
                "go_green_arrow_alpha.mesh");
            doorMarker.Visible = false;

            doorNode = (SceneNode) ClientMain.App.Scene.SceneManager.RootSceneNode.CreateChild("DoorNode" + ObjectId);
            doorNode.Scale(TEAR_DOWN_FACTOR, TEAR_DOWN_FACTOR, TEAR_DOWN_FACTOR);
            doorNode.AttachObject(doorMarker);
        }

        // The marker goes with the game, so a game loaded or started later can create its own.
        public override void On_ClientDispose()
        {
            // Detaches before destroying the node and entity. Resetting doorMarker lets
            // CreateMarker run again.
            if (doorMarker != null)
            {
                doorNode.DetachAllObjects();
                ClientMain.App.Scene.SceneManager.DestroySceneNode(doorNode);
                ClientMain.App.Scene.SceneManager.DestroyEntity(doorMarker);
                doorMarker = null;
            }
            base.On_ClientDispose();
        }

        /// <summary>
        /// calculates corridor between previously selected start cell and a given destination cell with A*
        /// </summary>
        /// <param name="cellPosition">destination cell</param>
        public void CalculateCorridorBuild(Point cellPosition)
        {
            if (corridorBuildConnector == null)
                return;

            // Previews are rebuilt on every call: the old ones are disposed, then one corridor
            // preview is added per cell of the connector's way.
            corridorBuildConnector.Endpoint = cellPosition;
            ClearBuildRooms();
            foreach (Point point in corridorBuildConnector.Way)
                buildRooms.Add(new Room((ElevatorStation) ClientMain.App.Player.Station, "corridor", point, Orientation.Ninety, true));
        }

        /// <summary>
        /// visualize the currently build items with actual position and orientation
        /// </summary>
        /// <param name="roomTypeId">type of room</param>
        /// <param name="cellPosition">start position</param>
        /// <param name="cellOrientation">current orientation (corridors excluded)</param>
        public void VisualizeBuildRoom(string roomTypeId, Point cellPosition, Orientation cellOrientation)
        {
            if (ThreadManager.IsServer)
                return;

            // During a corridor drag the path alone decides the previews, and position and
            // orientation are ignored.
            if (corridorBuildConnector != null)
            {
                VisualizeAllBuildRooms();
                return;
            }

            #region 'ReSharper correct' Orientation Visual
            // Orientation is Ninety or Twoseventy?
            Size roomSize = GameData.Instance.RoomData.GetRoomSize(roomTypeId);
            // Turning by 90 or 270 swaps the footprint: a 3x2 room then covers 2 cells in X and 3
            // in Y.
            int roomSizeY = ((cellOrientation == Orientation.Ninety) || (cellOrientation == Orientation.Twoseventy)) ? roomSize.Width : roomSize.Height;
            int roomSizeX = ((cellOrientation == Orientation.Ninety) || (cellOrientation == Orientation.Twoseventy)) ? roomSize.Height : roomSize.Width;
            
            if (cellPosition.X < 0)
                cellPosition.X = 0;
            if (cellPosition.Y < 0)
                cellPosition.Y = 0;
            // Clamps so the whole footprint stays on the floor: side length 20 and width 3 give a
            // largest X of 17.
            if (cellPosition.X >= Floor.FloorSideLength - roomSizeX)
                cellPosition.X = Floor.FloorSideLength - roomSizeX;

            if (cellPosition.Y >= Floor.FloorSideLength - roomSizeY)
                cellPosition.Y = Floor.FloorSideLength - roomSizeY;
            #endregion


            // The type is read only when the first preview is created. Later calls just move and
            // turn buildRooms[0], so changing the type needs ClearBuildRooms first.
            if (buildRooms.Count == 0)
            {
                Room buildButtonRoom = new Room((ElevatorStation) ClientMain.App.Player.Station, roomTypeId, cellPosition, cellOrientation, true);
                buildRooms.Add(buildButtonRoom);
            }
            else
            {
                Room buildButtonRoom = buildRooms[0];
                buildButtonRoom.CellPosition = cellPosition;
                buildButtonRoom.CellOrientation = cellOrientation;
            }

            VisualizeAllBuildRooms();
        }

        private void VisualizeAllBuildRooms()
        {
            if (ThreadManager.IsServer)
                return;

            // Resets all non-corridors to visible before each preview hides the ones beneath it.
            Floor.SetVisibleAllNonCorridors(true, true);
            foreach (Room room in buildRooms)
            {
                bool roomIsOccupied = Floor.IsOccupied(room);
                bool locationInvalid = !Floor.HasValidLocation(room);
                // A blocked preview is lifted when it overlaps another room. It turns red only
                // outside a corridor drag; corridor-drag previews stay green.
                if (locationInvalid)
                {
                    if (roomIsOccupied)
                        room.PlaceHigher = true;
                    else
                        room.PlaceHigher = false;

                    room.Colorize(corridorBuildConnector == null ? COLOR_BUILD_BLOCKED : COLOR_BUILD_OK, .3f);
                }
                else
                    room.Colorize(COLOR_BUILD_OK, .3f);

                if (room.RoomTypeId == "corridor")
                    Floor.FixCorridor(room, buildRooms);

                Floor.HideNonCorridors(room);
                room.Visible = true;
            }

            //can we build something, that actually shows a possible door? -- glow into the direction he will walk in

            //if only one room under construction is to show 
            if (buildRooms.Count == 1 && buildRooms[0].RoomTypeId != "corridor")
            {
                doorMarker.Visible = true;
                doorNode.Orientation = ClientScene.CalculateWorldOrientation(buildRooms[0].CellOrientation);
                doorNode.Position = ClientScene.CalculateWorldPosition(buildRooms[0].WorldDoors[0].X,
                                                                       buildRooms[0].WorldDoors[0].Y,
                                                                       Floor.FloorSideLength) +
                                    doorNode.Orientation*new Vector3(0, 0, 30);
            }
            else
            {
                doorMarker.Visible = false;
            }
        }

        /// <summary>
        /// called from rooms to clear collections of not-yet-built-rooms
        /// </summary>
        public void ClearBuildRooms()
        {
            if (ThreadManager.IsServer)
                return;

            foreach (Room room in buildRooms)
            {
                // Adjacent corridors are refitted before the preview is disposed.
                Floor.FixAdjacentCorridors(room, true);
                room.Dispose();
            }
            buildRooms.Clear();
            Floor.SetVisibleAllNonCorridors(true, true);
            doorMarker.Visible = false;
        }

        /// <summary>
        /// removed incomplete corridor
        /// </summary>
        public void AbortBuilding()
        {
            ClearBuildRooms();
            corridorBuildConnector = null;
        }

        /// <summary>
        /// show/hide visualization of tearing down a room
        /// </summary>
        /// <param name="cellPosition">position where to tear down</param>
        public void VisualizeTearDown(Point cellPosition)
        {
            if (ThreadManager.IsServer)
                return;

            if (cellPosition.X < 0 || cellPosition.Y < 0 || cellPosition.X >= Floor.FloorSideLength ||
                cellPosition.Y >= Floor.FloorSideLength)
                return;

            Room tearDownRoom = Floor.GetRoomAtCell(cellPosition.X, cellPosition.Y);
            // Only rooms of the player's own station are tinted.
            if (tearDownRoom == null || tearDownRoom.ElevatorStation != ClientMain.App.Player.Station) return;
            tearDownRoom.Colorize(TEAR_DOWN_COLOR, TEAR_DOWN_FACTOR);
        }

        public void StopVisualizeTearDown(Point cellPosition)
        {
            if (ThreadManager.IsServer)
                return;

            if (cellPosition.X < 0 || cellPosition.Y < 0 || cellPosition.X >= Floor.FloorSideLength ||
                cellPosition.Y >= Floor.FloorSideLength)
                return;

            Room tearDownRoom = Floor.GetRoomAtCell(cellPosition.X, cellPosition.Y);
            if (tearDownRoom == null)
                return;
            // A tint strength of 0 clears the tear-down tint.
            tearDownRoom.Colorize(TEAR_DOWN_COLOR, 0f);
        }

        /// <summary>
        /// tries to build a number of rooms as a group
        /// </summary>
        /// <param name="rooms">all the rooms to build</param>
        /// <returns>true, if successfully built, otherwise false</returns>
        public bool TryBuildRooms(List<Room> rooms)
        {
            // The caller's list is taken over, not copied, so a later ClearBuildRooms disposes and
            // empties that same list.
            buildRooms = rooms;
            return TryBuildRoom();
        }

        /// <summary>
        /// Client: These are the only functions that should be accessed from the outside for client
        /// Server: These are the only functions that should be accessed from the outside for server
        /// </summary>
        public bool TryBuildRoom()
        {
            if (buildRooms.Count == 0)
                return false;

            // The server thread builds for real; any other thread only sends a request.
            if (ThreadManager.IsServerThread())
                return ServerBuildRoom();
            return ClientBuildRoom();
        }

        /// <summary>
        /// logic of client
        /// </summary>
        private bool ClientBuildRoom()
        {
            //case a) we start building a corridor (not finished!)
            if (buildRooms[0].RoomTypeId == "corridor" && corridorBuildConnector == null &&
                Floor.HasValidLocation(buildRooms[0]))
            {
                // The first click on a valid corridor cell starts a drag with start and end on the
                // same cell. Nothing is sent yet, so false is returned. CellAllowed limits the
                // path to floor cells without a proper room.
                corridorBuildConnector = new SimpleRasterConnector(buildRooms[0].CellPosition, buildRooms[0].CellPosition, CellAllowed);
                return false;
            }
            
            //case b) we have two prepared structures of corridors and so we have to build the corridor (before case c))
            if (!CouldBuildRoom())
                return false;

            //send room-building request
            ClientSendBuildMessage();

            //show temporary reddish moneyloss
            foreach (Room room in buildRooms)
            {
                PositionAndOrientation calcPosition =
                    new PositionAndOrientation(room.Location);
                int price = room.Price;
                ClientMain.ModeGame.ShowInGame(new MoneyNotificationInGame(-price, calcPosition));
            }

            //case c) we build a room/corridor that's not connected with the reception => current preview rooms are already at right place
            corridorBuildConnector = null;

            AudioManager.PlayEffect("buildroom");
            return true;
        }


        private void ClientSendBuildMessage()
        {
            //send to server for test and processing
            BuildRoomMessage roomToBuild = new BuildRoomMessage();
            // These are parallel lists: index i of each describes buildRooms[i], so all three are
            // filled in the same order.
            List<string> types = new List<string>();
            List<Orientation> orientations = new List<Orientation>();
            List<Point> positions = new List<Point>();
            foreach (Room item in buildRooms)
            {
                types.Add(item.RoomTypeId);
                positions.Add(item.CellPosition);
                orientations.Add(item.CellOrientation);
            }
            roomToBuild.types = types;
            roomToBuild.positions = positions;
            roomToBuild.orientations = orientations;

            // The condition event carries only the first room of the group.
            CallConditionEventMessage buildEvent = new CallConditionEventMessage(new Condition_Build(buildRooms[0]));

            Dispatcher.Dispatch(roomToBuild);
            Dispatcher.Dispatch(buildEvent); //also call the event
        }

        private bool CouldBuildRoom()
        {
            //case a) we are currently started building a corridor, but it's not ready yet, so can't build it yet
            if (buildRooms[0].RoomTypeId == "corridor" && corridorBuildConnector == null &&
                !Floor.HasValidLocation(buildRooms[0]))
                return false;

            //for price calculation
            int price = 0;
            bool couldBuildThisRoom = false; //beware, if the corridor stub is an empty room!

            //must only be called from client
            if (!Floor.HasValidLocation(buildRooms[0]))
                return false;

            foreach (Room room in buildRooms)
            {
                Orientation orientation = room.CellOrientation;
                Point position = room.CellPosition;
                int roomPrice = room.Price;
                price += roomPrice;
                couldBuildThisRoom = true;
            }
            // True whenever the list has a room and the first room passed the checks above. The
            // locations of the other rooms are not checked here.
            return couldBuildThisRoom;
        }

        public bool ServerBuildRoom()
        {
            if (!CouldBuildRoom())
                return false;

            Station elevator = null;
            int price = 0;

            foreach (Room room in buildRooms)
            {
                //original info
                elevator = room.ElevatorStation as Station;
                Orientation orientation = room.CellOrientation;
                Point position = room.CellPosition;
                string roomType = room.RoomTypeId;

                Room roomToBuildNow;

                // Known type ids get their own room class; any other id becomes a plain Room.
                if (roomType == "studio")
                    roomToBuildNow = new StudioRoom(elevator, position, orientation);
                else if (roomType == "writersroom")
                    roomToBuildNow = new WritersRoom(elevator, position, orientation);
                else if (roomType == "newsroom")
                    roomToBuildNow = new NewsRoom(elevator, position, orientation);
                else if (roomType == "postproduction")
                    roomToBuildNow = new PostProductionRoom(elevator, position, orientation);
                else if (roomType == "cubefarm")
                    roomToBuildNow = new CubefarmRoom(elevator, position, orientation);
                else if (roomType == "research")
                    roomToBuildNow = new ResearchRoom(elevator, position, orientation);
                else if (roomType == "kitchen")
                    roomToBuildNow = new KitchenRoom(elevator, position, orientation);
                else
                    roomToBuildNow = new Room(elevator, roomType, position, orientation);

                // Each room's cost is rounded before summing. Math.Round rounds halves to even, so
                // 1000.5 becomes 1000 and 1001.5 becomes 1002.
                int price2 = (int)System.Math.Round((elevator.TechTree.modifyValue(TechData.Modifier.rooms_price, GameData.Instance.RoomData.GetBuildCost(roomType))));
                // correct rounding might get lost due to high digita delimiter
                price += price2;

                //build now
                Floor.AddRoom(roomToBuildNow, buildRooms, false);
            }
            // Money is taken once for the whole group, from the station of the last room. Elevator
            // stays null only if no room was looped over.
            if (elevator != null)
                elevator.DecreaseMoney(price, MoneyDecreaseReason.BuildingCosts);


            return true;
        }

        /// <summary>
        /// A cell is allowed when it lies on the floor and holds nothing, or holds a room whose
        /// IsRoom is false.
        /// </summary>
        private bool CellAllowed(ref Point position)
        {
            if (position.X < 0 || position.Y < 0 || position.X >= Floor.FloorSideLength || position.Y >= Floor.FloorSideLength)
                return false;
            Room room = Floor.GetRoomAtCell(position.X, position.Y);
            return room == null || !room.IsRoom;
        }

        public void ClearVisualization()
        {
            if (ThreadManager.IsServerThread())
                return;

            foreach (Room room in Floor.Rooms)
                room.NotifySceneDestroy();
        }

        /// <summary>
        /// tries to remove a room
        /// return false if not allowed to remove
        /// </summary>
        /// <returns>true if allowed to remove</returns>
        internal bool TryRemoveRoom(Point mouseCell)
        {
            Room room = Floor.GetRoomAtCell(mouseCell.X, mouseCell.Y);
            if (!AllowedToRemove(room)) return false;

            Action action =
                () =>
                    {
                        RemoveRoomMessage removeMessage = new RemoveRoomMessage(mouseCell);
                        Dispatcher.Dispatch(removeMessage);

                        AudioManager.PlayEffect("demolish");
                    };
            // AllowedToRemove returned false for null, so room is non-null here.
            if (room.RoomTypeId != "corridor")
            {
                ConfirmationDialog.Show(ClientMain.ModeGame.Pda, "Confirm_Demolish_Room", "confirmation_demolish", action);
                // Leaves build mode right away, before the dialog is answered.
                ClientMain.ModeGame.ToNormalMode();
            }
            else
            {
                action();
            }
            // True means removal is allowed, not done. For non-corridors the message is sent only
            // when the dialog is confirmed.
            return true;
        }

        /// <summary>
        /// removes room, all guys leave
        /// </summary>
        internal void RemoveRoom(Point p)
        {
            Room removedRoom = Floor.GetRoomAtCell(p);
            if (removedRoom == null)
                return;

            // Guys are moved out while the room is still on the floor, because GetClosestCell
            // looks up neighbouring cells through Floor.
            RemoveGuysFromRoom(removedRoom);
            Floor.RemoveRoom(removedRoom);
        }

        private void RemoveGuysFromRoom(Room room)
        {
            // Only the server moves guys.
            if (ThreadManager.IsClient)
                return;

            // Counting down keeps the remaining indices valid if a worker leaves Employees during
            // the loop.
            for (int i = room.ElevatorStation.Employees.Count - 1; i >= 0; i--)
            {
                Worker worker = room.ElevatorStation.Employees[i];
                if (RemoveGuyFromRoom(worker, room))
                {
                    //worker is outside his work room and rest must be done in this function

                    //make him free
                    if (!worker.Station.FreeEmployees.Contains(worker))
                        worker.Station.FreeEmployees.Add(worker);
                }
            }

            // Player avatars on every station are moved out as well, and their return value is not
            // used.
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Player player in station.Players)
                {
                    if (player.Avatar != null)
                        RemoveGuyFromRoom(player.Avatar, room);
                }
            }
        }

        /// <summary>
        /// removed given guy from given room, redirect him internal to out of it
        /// </summary>
        /// <returns>true if worker's public room or work room is destroyed</returns>
        private bool RemoveGuyFromRoom(Guy guy, Room room)
        {
            Worker worker = guy as Worker;
            bool guyInRoom = room.ContainsCell(guy.CellPosition);
            bool lostWorkRoom = guy.WorkRoom == room;

            // Paths are cancelled only for guys on this floor's level.
            if (guy.Station.FloorLevel == Floor.FloorLevel)
                guy.Agent.CancelPath();

            // Tasks are reset when the work room is lost, or when the guy stands inside a public
            // room being removed.
            if (lostWorkRoom || (room.IsPublic() && guyInRoom))
            {
                guy.ActiveJobManager.ResetCurrentTask(guy);
                guy.AttachedTo = null;
                guy.GuyStatus = GuyStatus.Standing;
                if (lostWorkRoom)
                    guy.WorkRoom = null;
            }

            if (guyInRoom)
            {
                // Guys inside are moved out and NPC workers are also resigned. Any other worker
                // inside returns true, even if this was not his work room.
                guy.CellPosition = GetClosestCell(room);
                if (worker != null)
                {
                    if (worker.GenderRole.Job == JobType.NPC)
                    {
                        room.ElevatorStation.ResignEmployee(worker);
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // Outside the room, this is true only for a non-NPC worker who lost his work room.
            return worker != null && lostWorkRoom && worker.GenderRole.Job != JobType.NPC;
        }

        /// <summary>
        /// get closest cell of doors entry in corridor magnitude 3
        /// </summary>
        private Point GetClosestCell(Room removedRoom)
        {
            //if not corridor, return door of given room
            if (removedRoom.RoomTypeId != "corridor")
                return removedRoom.WorldDoors[0];

            //if corridor, return entity of first corridor's door with a neighbour corridor
            foreach (Point p in removedRoom.Doors)
            {
                // Door entries are offsets from the corridor's own cell. The first neighbouring
                // corridor found wins; otherwise the reception's cell is used.
                Room room = Floor.GetRoomAtCell(p.Add(removedRoom.CellPosition));
                if (room != null && room.RoomTypeId == "corridor")
                    return room.CellPosition;
            }

            //if there is no corridor, return positions of reception
            return Floor.DefaultRooms.Reception.CellPosition;
        }

        private bool AllowedToRemove(Room room)
        {
            // Null and the default rooms are never removable.
            if (room == null || Floor.DefaultRooms.Contains(room))
                return false;
            cellOfRemovingRoom = room.CellPosition; // store to check against in following tests

            if (room.RoomTypeId == "corridor")
            {
                // single corridor without doors is allways allowed to remove
                foreach (Room item in Floor.Rooms)
                    if (item.RoomTypeId != "corridor" && item.HasDoorAt(room.CellPosition))
                        return false;

                // Every neighbouring non-default corridor must still reach some default corridor
                // over corridor cells without crossing the removed cell. A single cut-off
                // neighbour blocks removal.
                foreach (Point pos in room.WorldDoors)
                {
                    Room item = Floor.GetRoomAtCell(pos);
                    if (item != null && item.RoomTypeId == "corridor" && !Floor.DefaultRooms.Contains(item))
                    {
                        bool reachable = false;
                        foreach (Room defaultRoom in Floor.DefaultRooms.Corridors)
                        {
                            // simple algorithm because we don't need exact pathfinding, but if members differ, path gets shorter
                            SimpleRasterConnector connector = new SimpleRasterConnector(defaultRoom.CellPosition, pos, CorridorRemoveConnectionCheck);
                            if (connector.WayFound)
                            {
                                reachable = true;
                                break;
                            }
                        }
                        if (!reachable) return false;
                    }
                }
            }
            return true;
        }


        private bool CorridorRemoveConnectionCheck(ref Point pos)
        {
            // The removed cell counts as blocked, and only corridor cells are passable.
            if (pos == cellOfRemovingRoom)
                return false;

            Room room = Floor.GetRoomAtCell(pos);
            if (room == null || room.RoomTypeId != "corridor")
                return false;

            return true;
        }
    }
}
