/*
 * Serves room type definitions from room_data.csv, keyed by room type id: build cost,
 * buildability, mesh, icon material, name id, footprint size and door cells. Size and door cells
 * are stored as two-number strings and parsed on each call. It also loads triggered effects per
 * room type from triggered_effect_room.csv into a dictionary. Those effects can be reloaded on
 * request, which raises RoomParticleSystemsReloaded, and an edited effect position and orientation
 * can be written back to that file. A static helper initializes every walkable mesh by a fixed
 * file name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mogre;
using Seltalia.Crazytv.Client.Visualization.Animation;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Pathfinding;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState
{
    [Network(isNetworked = false)]
    public class RoomData
    {
        /// <summary>
        /// Rows are looked up by room type id, with column names taken from the header constants
        /// below.
        /// </summary>
        private Table roomData;
        /// <summary>
        /// Both id lists are built on first request and then cached; the sorted one is a separate
        /// list, so roomIDList keeps the table order.
        /// </summary>
        private List<string> roomIDList;
        private List<string> sortedRoomIDList;
        private const string FILENAME_OF_ROOM_DATA = "room_data.csv";
        /// <summary>
        /// Room type id values; for example, RECEPTION_ID and LOBBY_ELEVATOR_ID are passed to
        /// Floor.GetRoomsOfType.
        /// </summary>
        public const string CORRIDOR_ID = "corridor";
        public const string ADAGENCY_ID = "adagency";
        public const string RECEPTION_ID = "reception";
        public const string NEWSROOM_ID = "newsroom";
        public const string ARCHIVE_ID = "archive";
        public const string BANK_ID = "bank";
        public const string BROKER_ID = "broker";
        public const string CUBE_FARM_ID = "cubefarm";
        public const string EXECUTIVE_OFFICE_ID = "executive";
        public const string KITCHEN_ID = "kitchen";
        public const string POST_PRODUCTION_ID = "postproduction";
        public const string RESEARCH_ID = "research";
        public const string STUDIO_ID = "studio";
        public const string SUPERVISION_ID = "supervision";
        public const string WELLNESS_ID = "wellness";
        public const string WRITERS_ROOM_ID = "writersroom";
        public const string LOBBY_ELEVATOR_ID = "elevator";
        public const string SABOTAGE_ID = "sabotage";


        // Column-Header in Room_Data.csv
        private const string ROOM_TYPE_ID = "room_id";
        private const string BUILDABLE = "buildable";
        private const string COST = "cost";
        private const string ICON_MATERIAL = "icon_material";
        private const string MESH = "mesh";
        private const string NAME_ID = "name_id";
        private const string SIZE = "size";
        private const string DOOR1 = "door1";
        private const string DOOR2 = "door2";
        private const string DOOR3 = "door3";
        private const string DOOR4 = "door4";
        /// <summary>
        /// The PART_ constants belong to triggered_effect_room.csv: its file name and its column
        /// headers.
        /// </summary>
        private const string PART_FILENAME = "triggered_effect_room.csv";
        private const string PART_UNIQUE_ID = "unique_id";
        private const string PART_ROOM_TYPE_ID = "room_type_id";
        private const string PART_TRIGGER = "trigger";
        private const string PART_MESH_FILE = "mesh_file";
        private const string PART_PARTICLE_SYSTEM_NAME = "particle_system";
        private const string PART_POS_X = "x";
        private const string PART_POS_Y = "y";
        private const string PART_POS_Z = "z";
        private const string PART_ROLL = "roll";
        private const string PART_PITCH = "pitch";
        private const string PART_ORIENTATION = "orientation";
        private const string PART_YAW = "yaw";

        public RoomData()
        {
            // The room table is loaded before the effects; reloadRoomParticleSystems is called
            // directly with a null sender and null arguments, since it reads neither.
            roomData = GameSettings.Instance.LoadDataTable(FILENAME_OF_ROOM_DATA);

            reloadRoomParticleSystems(null, null);
        }

        public List<string> GetRoomTypeIdsSorted()
        {
            if (sortedRoomIDList == null)
            {
                // GetColumnStringsEx supplies the room_id values, and Sort orders them with the
                // default string comparer.
                sortedRoomIDList = new List<string>(roomData.GetColumnStringsEx(ROOM_TYPE_ID));
                sortedRoomIDList.Sort();
            }

            // The cached list itself is returned, here and in GetRoomTypeIds, so a caller that
            // changes it changes what later callers see.
            return sortedRoomIDList;
        }

        public List<string> GetRoomTypeIds()
        {
            if (roomIDList == null)
            {
                roomIDList = new List<string>(roomData.GetColumnStringsEx(ROOM_TYPE_ID));
            }

            return roomIDList;
        }

        public int GetBuildCost(string roomTypeId)
        {
            // Each getter reads the column named by its constant in the row keyed by roomTypeId.
            return roomData.GetInt(COST, roomTypeId);
        }

        public bool IsBuildable(string roomTypeId)
        {
            return roomData.GetBool(BUILDABLE, roomTypeId);
        }

        public string GetMeshFilename(string roomTypeId)
        {
            return roomData.GetString(MESH, roomTypeId);
        }

        public string GetIconMaterial(string roomTypeId)
        {
            return roomData.GetString(ICON_MATERIAL, roomTypeId);
        }

        public string GetNameId(string roomTypeId)
        {
            return roomData.GetString(NAME_ID, roomTypeId);
        }

        public Size GetRoomSize(string roomTypeId)
        {
            // Size is stored as two integers separated by spaces and/or commas, with empty parts
            // dropped, so "3, 2" splits into "3" and "2" and gives Size(3, 2). Any other token
            // count throws a plain Exception, and a non-numeric token makes int.Parse throw.
            string sizeStr = roomData.GetString(SIZE, roomTypeId);
            string[] sizeStringsSplit = sizeStr.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (sizeStringsSplit.Length != 2)
            {
                throw new Exception();
            }
            return new Size(int.Parse(sizeStringsSplit[0]), int.Parse(sizeStringsSplit[1]));
        }

        public int GetVersionCount(string roomTypeId)
        {
            return 1;
        }

        /// <summary>
        /// Initializes each walkable mesh through MeshCreator by a fixed file name, independent of
        /// the room table; being static, it needs no RoomData instance.
        /// </summary>
        public static void InitAllWalkableMeshes()
        {
            MeshCreator.InitializeMesh("walkablemesh_writersroomA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_studioA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_sabotageA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_researchA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_receptionA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_postproductionA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_newsroomA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_lobbyA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_lobby_elevatorA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_kitchenA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_executiveA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_elevatorA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_cubefarmA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_brokerA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_bankA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_archiveA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_adagencyA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_I00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_I01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_I02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_I03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_L00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_L01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_L02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_L03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_Q00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_Q01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_Q02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_Q03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_T00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_T01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U04.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U05.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U06.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_U07.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorA_X00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_I00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_I01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_I02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_I03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_L00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_L01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_L02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_L03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_Q00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_Q01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_Q02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_Q03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_T00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_T01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U00.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U01.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U02.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U03.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U04.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U05.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U06.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_U07.mesh");
            MeshCreator.InitializeMesh("walkablemesh_corridorB_X00.mesh");
        }


        /// <summary>
        /// Collects up to four door cells from the door1 to door4 columns. i counts the non-empty
        /// values, and each read is written into strings[i], so an empty or null value is
        /// overwritten by the next column and the filled entries end up packed at the front.
        /// Example: door1 "0,1", door2 empty and door3 "2 1" give strings[0]="0,1", strings[1]="2
        /// 1" and i=2. Each entry is then parsed like the size, as two integers, into a Point, and
        /// a malformed entry throws.
        /// </summary>
        public Point[] GetDoors(string roomTypeId)
        {
            string[] strings = new string[4];
            int i = 0;
            strings[i] = roomData.GetString(DOOR1, roomTypeId);
            if ((strings[i] != null &&
                strings[i] != string.Empty))
            {
                i++;
            }
            strings[i] = roomData.GetString(DOOR2, roomTypeId);
            if ((strings[i] != null &&
                strings[i] != string.Empty))
            {
                i++;
            }
            strings[i] = roomData.GetString(DOOR3, roomTypeId);
            if ((strings[i] != null &&
                strings[i] != string.Empty))
            {
                i++;
            }
            strings[i] = roomData.GetString(DOOR4, roomTypeId);
            if ((strings[i] != null &&
                strings[i] != string.Empty))
            {
                i++;
            }

            Point[] points = new Point[i];
            for (int j = 0; j < i; j++)
            {
                string[] pointStrings = strings[j].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (pointStrings.Length != 2)
                {
                    throw new Exception();
                }
                points[j] = new Point(int.Parse(pointStrings[0]), int.Parse(pointStrings[1]));
            }

            return points;
        }

        /// <summary>
        /// Effects per room type id, rebuilt from scratch on each reload; getRoomParticleSystems
        /// hands out clones of these entries.
        /// </summary>
        private Dictionary<string, List<RoomTriggeredEffect>> roomParticleSystemLists = new Dictionary<string, List<RoomTriggeredEffect>>();
        /// <summary>
        /// Raised at the end of every reload, after the dictionary has been rebuilt.
        /// </summary>
        public event EventHandler RoomParticleSystemsReloaded;
        /// <summary>
        /// Its parameters match FileSystemEventHandler, so it can serve as a file-change handler;
        /// neither argument is read.
        /// </summary>
        public void reloadRoomParticleSystems(object sender, FileSystemEventArgs e)
        {
            // Clearing first means that effects removed from the file disappear after a reload
            // instead of lingering.
            roomParticleSystemLists.Clear();

            Table tab = GameSettings.Instance.LoadDataTable(PART_FILENAME);

            //parsing:
            int pos = -1;
            // Row 0 is the header row; the column whose header is room_type_id is found by
            // scanning it.
            for (int i = 0; i < tab.Columns; i++)
            {
                if (tab.GetString(i, 0) == PART_ROOM_TYPE_ID)
                {
                    pos = i;
                    break;
                }
            }

            // Data rows start at 1 and are grouped by room type id, with a new list created the
            // first time an id appears.
            for (int x = 1; x < tab.Rows; x++)
            {
                string roomTypeId = tab.GetString(pos, x);

                //create particle system container
                List<RoomTriggeredEffect> rtes;
                if (!roomParticleSystemLists.TryGetValue(roomTypeId, out rtes))
                {
                    roomParticleSystemLists.Add(roomTypeId, rtes = new List<RoomTriggeredEffect>());
                }

                // Column 0 holds the row key that the named-column lookups below use. It is also
                // passed to the effect as its last argument, matching the identifier that
                // _SetParticleSystemLocation expects. Pitch, roll, yaw and orientation are passed
                // on as unparsed strings, with pitch before roll.
                string uniqueTableID = tab.GetString(0, x);

                //add new particle system
                rtes.Add(new RoomTriggeredEffect(
                    tab.GetString(PART_TRIGGER, uniqueTableID),
                    tab.GetString(PART_MESH_FILE, uniqueTableID),
                    tab.GetString(PART_PARTICLE_SYSTEM_NAME, uniqueTableID),
                    new Vector3(
                        tab.GetFloat(PART_POS_X, uniqueTableID),
                        tab.GetFloat(PART_POS_Y, uniqueTableID),
                        tab.GetFloat(PART_POS_Z, uniqueTableID)
                    ),
                    tab.GetString(PART_PITCH, uniqueTableID),
                    tab.GetString(PART_ROLL, uniqueTableID),
                    tab.GetString(PART_YAW, uniqueTableID),
                    tab.GetString(PART_ORIENTATION, uniqueTableID),
                    uniqueTableID)
                );
            }

            if (RoomParticleSystemsReloaded != null)
            {
                RoomParticleSystemsReloaded(this, EventArgs.Empty);
            }
        }

        public List<RoomTriggeredEffect> getRoomParticleSystems(string roomTypeId)
        {
            // An unknown room type id gives an empty list rather than null or an exception. A new
            // list is built on every call from clone() of each cached entry, so the cached list
            // itself is never handed out.
            List<RoomTriggeredEffect> ret = new List<RoomTriggeredEffect>();
            if (!roomParticleSystemLists.ContainsKey(roomTypeId))
            {
                return ret;
            }

            foreach (RoomTriggeredEffect rtepsl in roomParticleSystemLists[roomTypeId])
            {
                ret.Add(rtepsl.clone());
            }

            return ret;
        }

        /// <summary>
        /// Identifier here is the unique ID of the effect row in the triggered effect table
        /// </summary>
        internal void _SetParticleSystemLocation(object identifier, Vector3 position, Quaternion orientation)
        {
            string filepath;
            // The identifier must be a string row key; any other type makes the cast throw
            // InvalidCastException.
            string uniqueId = (string)identifier;
            // Loads the table again together with its file path; the in-memory effect lists are
            // not touched here and change only on the next reload.
            Table tab = GameSettings.Instance.LoadDataTable(PART_FILENAME, out filepath);

            tab.Set(position.x, PART_POS_X, uniqueId);
            tab.Set(position.y, PART_POS_Y, uniqueId);
            tab.Set(position.z, PART_POS_Z, uniqueId);
            // Roll, yaw and pitch are blanked, so the orientation column, written as "w, x, y, z"
            // of the quaternion, is the only rotation left in the row.
            tab.Set("", PART_ROLL, uniqueId);
            tab.Set("", PART_YAW, uniqueId);
            tab.Set("", PART_PITCH, uniqueId);
            tab.Set(orientation.w + ", " + orientation.x + ", " + orientation.y + ", " + orientation.z, PART_ORIENTATION, uniqueId);

            tab.Save(filepath);
        }
    }
}
