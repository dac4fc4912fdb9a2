/*
 * Loads every scene data XML file once, on first use, into static lookup tables: scene points per
 * room, fixed persons per room, scene animations by name and animation groups by name. Each public
 * getter calls Init first. A file's RoomId is held in currentRoomId while that file is read, and
 * the per-room readers use it. Within each file, the scene points are read last, because
 * ScenePointData.Load expands animation groups through GetAnimationGroup while it loads.
 */
using System.Collections.Generic;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameState.JobFramework.SceneData
{
    public static class SceneDataLoader
    {
        private static readonly string PATH_SCENEDATA = Path.Combine("metavisuals", "scenedata");

        private static bool initialized = false;

        /// <summary>
        /// This table is keyed by room id and then by point name. It is filled only by
        /// ReadScenePoints.
        /// </summary>
        private static Dictionary<string, Dictionary<string, ScenePointData>> scenePointsData = new Dictionary<string, Dictionary<string, ScenePointData>>();
        private static Dictionary<string, List<string>> animationGroups = new Dictionary<string, List<string>>();
        private static Dictionary<string, SceneAnimation> sceneAnimations = new Dictionary<string, SceneAnimation>();
        private static Dictionary<string, List<ScenePerson>> scenePersons = new Dictionary<string, List<ScenePerson>>();

        /// <summary>
        /// This holds the RoomId of the file being read. ReadPersons and ReadScenePoints file their
        /// entries under it, and files without the attribute use the default given in
        /// ReadSceneDataFile.
        /// </summary>
        private static string currentRoomId;

        private static void Init()
        {
            if (initialized)
                return;
            // The flag is set before any file is read, so getters called during loading, such as
            // GetAnimationGroup from ScenePointData.Load, do not start a second load.
            initialized = true;

            // common.xml is read first, so its groups and animations already exist when the other
            // files' scene points are loaded.
            string commonFile = Path.Combine(PATH_SCENEDATA, "common.xml");
            ReadSceneDataFile(commonFile);

            foreach (string scenedataFile in Directory.GetFiles(PATH_SCENEDATA, "*.xml"))
            {
                // The common file is skipped by exact string equality with the combined path, so
                // it is not read twice.
                if (scenedataFile == commonFile)
                {
                    continue;
                }
                ReadSceneDataFile(scenedataFile);
            } 
        }

        /// <summary>
        /// A hit returns the stored list itself, not a copy. An unknown name returns a new empty
        /// list.
        /// </summary>
        public static List<string> GetAnimationGroup(string name)
        {
            Init();
            List<string> result;
            if (!animationGroups.TryGetValue(name, out result))
            {
                return new List<string>();
            }

            return result;
        }

        /// <summary>
        /// An unknown name never fails: a default animation is created whose Name and GuyAnimation
        /// are both the requested name, and it is cached. A later file defining that same name
        /// would then throw on Add.
        /// </summary>
        public static SceneAnimation GetAnimation(string name)
        {
            Init();
            SceneAnimation result;
            if (!sceneAnimations.TryGetValue(name, out result))
            {
                result = new SceneAnimation();
                result.Name = name;
                result.GuyAnimation = name;
                sceneAnimations.Add(result.Name, result);
            }

            return result;
        }

        /// <summary>
        /// New ScenePoint objects bound to the given room are built on every call, keyed by point
        /// name. A room type with no data gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, ScenePoint> GetRoomScenePoints(Room room)
        {
            Init();
            Dictionary<string, ScenePointData> scenePointsDataForRoom;
            Dictionary<string, ScenePoint> scenePoints = new Dictionary<string, ScenePoint>();
            if (!scenePointsData.TryGetValue(room.RoomTypeId, out scenePointsDataForRoom))
            {
                return scenePoints;
            }

            foreach (ScenePointData spData in scenePointsDataForRoom.Values)
            {
                scenePoints.Add(spData.Name, new ScenePoint(spData, room));
            }

            return scenePoints;
        }

        /// <summary>
        /// A hit returns the shared stored list, so changes made by callers change the cache.
        /// </summary>
        public static List<ScenePerson> GetRoomPersons(Room room)
        {
            Init();
            List<ScenePerson> persons;
            if (scenePersons.TryGetValue(room.RoomTypeId, out persons))
            {
                return persons;
            }
            return new List<ScenePerson>();
        }

        /// <summary>
        /// Returns null when either the room id or the point name is unknown.
        /// </summary>
        public static ScenePointData GetScenePointData(string roomId, string name)
        {
            Init();
            Dictionary<string, ScenePointData> scenePointsForRoom;
            if (!scenePointsData.TryGetValue(roomId, out scenePointsForRoom))
                return null;
            ScenePointData scenePoint;
            if (!scenePointsForRoom.TryGetValue(name, out scenePoint))
                return null;
            return scenePoint;
        }

        /// <summary>
        /// The RoomId read here changes the shared currentRoomId for everything read after it.
        /// Child nodes with other names are ignored.
        /// </summary>
        public static void ReadSceneDataFile(string file)
        {
            XmlEditor sceneDocument = new XmlEditor();
            sceneDocument.LoadFromFile(file);
            currentRoomId = sceneDocument.RootNode.GetAttributeValue("RoomId", "");
            foreach (XmlEditorNode sceneDocNode in sceneDocument.RootNode.Children)
            {
                switch (sceneDocNode.NodeName)
                {
                    case ("FixedPersons"):
                        {
                            ReadPersons(sceneDocNode);
                            break;
                        }
                    case ("SceneAnimations"):
                        {
                            ReadSceneAnimations(sceneDocNode);
                            break;
                        }
                    case ("AnimationGroups"):
                        {
                            ReadAnimationGroups(sceneDocNode);
                            break;
                        }
                }
            }
            XmlEditorNode scenePoints;
            // The ScenePoints node is handled after all other children, so the groups defined in
            // this same file already exist.
            if ((scenePoints = sceneDocument.RootNode.GetFirstChildNamed("ScenePoints")) != null)
            {
                ReadScenePoints(scenePoints);
            }
        }

        private static void ReadScenePoints(XmlEditorNode scenePointsNode)
        {
            Dictionary<string, ScenePointData> scenePointsForRoom;
            if (!scenePointsData.TryGetValue(currentRoomId, out scenePointsForRoom))
            {
                scenePointsForRoom = new Dictionary<string, ScenePointData>();
                scenePointsData.Add(currentRoomId, scenePointsForRoom);
            }

            foreach (XmlEditorNode scenePointNode in scenePointsNode.Children)
            {
                ScenePointData data = ScenePointData.Load(scenePointNode);
                // Dictionary.Add throws on a duplicate point name within the same room, including
                // one coming from a different file.
                scenePointsForRoom.Add(data.Name, data);
            }
        }

        private static void ReadPersons(XmlEditorNode personsNode)
        {
            foreach (XmlEditorNode personXml in personsNode.Children)
            {
                ScenePerson sPrs = new ScenePerson();
                sPrs.Load(personXml);
                List<ScenePerson> persons;
                if (!scenePersons.TryGetValue(currentRoomId, out persons))
                {
                    persons = new List<ScenePerson>();
                    scenePersons.Add(currentRoomId, persons);
                }
                persons.Add(sPrs);
            }
        }

        private static void ReadSceneAnimations(XmlEditorNode sceneAnimationsNode)
        {
            foreach (XmlEditorNode sceneAnimationXml in sceneAnimationsNode.Children)
            {
                SceneAnimation sa = new SceneAnimation();
                sa.Load(sceneAnimationXml);
                // Animation names are global across all files, and a duplicate name makes Add
                // throw.
                sceneAnimations.Add(sa.Name, sa);
            }
        }

        private static void ReadAnimationGroups(XmlEditorNode animationGroupsNode)
        {
            foreach (XmlEditorNode animationGroupXml in animationGroupsNode.Children)
            {
                ReadAnimationGroup(animationGroupXml);
            }
        }

        private static void ReadAnimationGroup(XmlEditorNode animationGroupNode)
        {
            // Groups without a Name attribute are registered as "None". A second group with the
            // same name makes Add throw.
            string name = animationGroupNode.GetAttributeValue("Name", "None");
            List<string> animations = new List<string>();
            animationGroups.Add(name, animations);
            foreach (XmlEditorNode child in animationGroupNode.Children)
            {
                animations.Add(child.InnerText);
            }
        }
    }
}
