/*
 * Writes and reads complete game states as XML save files in a savegames folder under the user's
 * application data path. A GameStateSet bundles the parts of one save. SaveXml writes them as five
 * child nodes of one root, and LoadXml reads them back in the same order through a shared
 * reference-aware serialization context. Save and Load wrap these calls and turn any exception
 * into a log entry and a failure value. GetSaveGames and GetInfo list saves and read only their
 * small Info section, and GetPath builds every file path from a base name and the versioned
 * extension.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Seltalia.Crazytv.GameState;
using Seltalia.Serialization;
using Seltalia.Util.Configuration;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Xml;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    [Network(isNetworked = false)]
    public class SaveGameManager
    {
		/// <summary>
		/// Everything one save holds: the small Info part used for listings, static id counters and
		/// mission info, the Game itself, the settings and the server event manager.
		/// </summary>
		public struct GameStateSet
		{
			public struct GameStateInfo
			{
				public int Money;
				public DayTimeData Time;
       }
			public struct GameStateStatic
			{
				public Int32 ObjectIdCounter;
				public Int32 RoomIdCounter;
				public List<BigEventInfo> MissionInfo;
			}

			public GameStateInfo Info;
			public GameStateStatic StaticData;
			public Seltalia.Crazytv.GameState.Game GameState;
			public GameSettings Settings;
			public GameEventManager.ServerEventManager EventManager;
      }

        private const string SAVE_GAME_FOLDER_NAME  = "savegames";
        /// <summary>
        /// The version is part of the file extension, so changing it makes GetSaveGames skip files
        /// written under the old value and makes GetInfo report them as missing.
        /// </summary>
        private const string SAVEGAME_VERSION     = "107";
        /// <summary>
        /// Resolves to "xml.107.gzip"; GetPath adds the dot between the base name and this
        /// extension.
        /// </summary>
        private const string SAVE_EXTENSION       = "xml." + SAVEGAME_VERSION + ".gzip";

		private const string XML_NODE_ROOT = "SaveData";
		private const string XML_NODE_INFO = "Info";
		private const string XML_NODE_STATIC = "Static";
		private const string XML_NODE_GAMESTATE = "GameState";
		private const string XML_NODE_GAMESETTINGS = "GameSettings";
		private const string XML_NODE_GAMEEVENTMANAGER = "GameEventManager";

        private string saveGamePath;

        public string SaveGamePath
        {
            get { return saveGamePath; }
            set { saveGamePath = value; }
        }

        /// <summary>
        /// Creates the default folder if needed and registers the custom serializers before any
        /// save or load runs through this instance.
        /// </summary>
        public SaveGameManager()
        {
            saveGamePath = System.IO.Path.Combine(((ApplicationData)ClientMain.AppData).FullUserApplicationDataPath, SAVE_GAME_FOLDER_NAME);
            Directory.CreateDirectory(SaveGamePath);
			CustomSerializers.RegisterCustomSerializers();			
        }

        /// <summary>
        /// Runs the default constructor first, so the default folder is still created and the
        /// serializers registered; the given folder itself is not created.
        /// </summary>
        public SaveGameManager(string saveGamePath) : this()
        {
            this.saveGamePath = saveGamePath;
        }

        /// <summary>
        /// Gets the base names of all available save games. Only XML save games are supported currently.
        /// The returned string list is in reverse order of the directory listing.
        /// </summary>
        /// <returns>an array of all base  names of available saving games</returns>
        public string[] GetSaveGames()
        {
            // Only top-level files ending in the current extension are found.
            String[] files      = Directory.GetFiles(SaveGamePath, "*." + SAVE_EXTENSION, System.IO.SearchOption.TopDirectoryOnly);
            String[] baseNames  = new String[files.Length];
            
            for (int i = 0; i < files.Length; i++)
            {
                String filePath     = files[i];
                String baseName     = new FileInfo(filePath).Name;

                // Strips the extension plus its dot: "slot1.xml.107.gzip" has length 18, and
                // removing 12 + 1 leaves "slot1".
                baseName    = baseName.Substring(0, baseName.Length - (SAVE_EXTENSION.Length + 1));
                // Fills the result from the end, so the first listed file ends up last.
                baseNames[files.Length - 1 - i] = baseName;
            }

            return baseNames;
        }

        /// <summary>
        /// Gets the lightweight info payload of the specified game state.
        /// </summary>
        /// <param name="baseName">Name of the save file's base.</param>
        /// <returns>the save game's info</returns>
		public GameStateSet.GameStateInfo GetInfo(string baseName)
        {
			GameStateSet.GameStateInfo ret;

            string path = GetPath(baseName, SAVE_EXTENSION);

            // A missing file yields an info with zero money and time (0,0,0) instead of an
            // exception.
            if (!File.Exists(path))
            {
				return new GameStateSet.GameStateInfo{ 
                    Money   = 0,
                    Time    = new DayTimeData(0,0,0)
                };
            }
            
			XmlEditor xmlEditor = new XmlEditor();
            xmlEditor.LoadFromFile(path);

			// Only the Info node is deserialized; the rest of the loaded document is not read.
			XmlEditorNode infoNode = xmlEditor.RootNode.GetFirstChildNamed(XML_NODE_INFO);
			SerializationContext context = new SerializationContext(XML_NODE_INFO);

			ret = Factory<GameStateSet.GameStateInfo>.Get().DeserializeXml(infoNode, context);
			// Drops the parsed document and forces a collection before returning.
			xmlEditor = null;
			GC.Collect();
            return ret;
        }

        /// <summary>
        /// Deletes the specified save game.
        /// </summary>
        /// <param name="baseName">Name of the save file's base.</param>
        public void Delete(string baseName)
        {
            // File.Delete does nothing when the file does not exist.
            File.Delete(GetPath(baseName, SAVE_EXTENSION));
        }

        /// <summary>
        /// Saves the given game state.
        /// </summary>
        /// <param name="set">the game state set to be saved</param>
        /// <param name="baseName">Name of the save file's base.</param>
        /// <returns><code>true</code> on success, <code>false</code> otherwise</returns>
        public bool Save(GameStateSet set, string baseName)
        {
            bool retVal = false;
            
			// Any exception from SaveXml is logged and reported as false; nothing is rethrown.
			try
            {
				Logging.Info("Saving {0}", baseName);
				SaveXml(set, baseName, SAVE_EXTENSION);
				Logging.Info("Done saving {0}", baseName);
				retVal = true;
            }			
			catch(Exception ex)
            {
				Logging.Error( ex);
            }

            return retVal;
        }
      
      
        /// Loads the specified game state.
		public GameStateSet Load(string fileName)
        {
			// If LoadXml throws, this empty set is returned: Info is zeroed and GameState,
			// Settings and EventManager are null, so callers must check those to detect failure.
			GameStateSet set = new GameStateSet();

			try
            {				
				Logging.Info("Loading {0}", fileName);
				set = LoadXml(fileName, SAVE_EXTENSION);
				Logging.Info("Done loading {0}", fileName);
            }			
			catch(Exception ex)
            {
				Logging.Error( ex);
            }

			return set;
        }
		
		private void SaveXml(GameStateSet set, string fileName, string extension)
		{
			XmlEditor xmlEditor = new XmlEditor();
			
			// Nodes are appended as Info, Static, GameSettings, GameEventManager, GameState;
			// LoadXml finds them by name, so this order only shapes the file layout.
			XmlEditorNode rootNode				= xmlEditor.AppendChildNode(new XmlEditorNode(XML_NODE_ROOT, null));
			XmlEditorNode infoNode				   = rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_INFO, null));
			XmlEditorNode staticNode			   = rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_STATIC, null));
			XmlEditorNode gameSettingsNode    = rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_GAMESETTINGS, null));
			XmlEditorNode gameEventManagerNode = rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_GAMEEVENTMANAGER, null));
			XmlEditorNode gameStateNode        = rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_GAMESTATE, null));
		
			SerializationContext context = new SerializationContext("Save");
			// One reference-aware context spans all five sections, written as Info, Static,
			// Settings, EventManager, Game; LoadXml reads them in this same order, so keep both
			// sequences matched when adding a section.
			context.ReferenceAwareness.Activate();

			Factory<GameStateSet.GameStateInfo>.Get().SerializeCompleteXml(set.Info, infoNode, context);
			Factory<GameStateSet.GameStateStatic>.Get().SerializeCompleteXml(set.StaticData, staticNode, context);
			Factory<GameSettings>.Get().SerializeCompleteXml(set.Settings, gameSettingsNode, context);
			Factory<GameEventManager.ServerEventManager>.Get().SerializeCompleteXml(set.EventManager, gameEventManagerNode, context);
			Factory<Game>.Get().SerializeCompleteXml(set.GameState, gameStateNode, context);
			context.ReferenceAwareness.Deactivate();

			xmlEditor.SaveToFile(GetPath(fileName, extension), true);
			xmlEditor = null;
			GC.Collect();
		}
      
		/// <summary>
		/// Unlike Load, this throws on any read or deserialization error; it opens
		/// GetPath(fileName, extension) and expects each section node under the root.
		/// </summary>
		public GameStateSet LoadXml(string fileName, string extension)
        {
			GameStateSet ret = new GameStateSet();

           Logging.Info("Loading {0}", fileName);
			XmlEditor xmlEditor = new XmlEditor();
            xmlEditor.LoadFromFile(GetPath(fileName, extension));
			XmlEditorNode rootNode				= xmlEditor.RootNode;
			XmlEditorNode infoNode				   = rootNode.GetFirstChildNamed(XML_NODE_INFO);
			XmlEditorNode staticNode			   = rootNode.GetFirstChildNamed(XML_NODE_STATIC);
			XmlEditorNode gameSettingsNode    = rootNode.GetFirstChildNamed(XML_NODE_GAMESETTINGS);
			XmlEditorNode gameEventManagerNode = rootNode.GetFirstChildNamed(XML_NODE_GAMEEVENTMANAGER);
			XmlEditorNode gameStateNode        = rootNode.GetFirstChildNamed(XML_NODE_GAMESTATE);

			SerializationContext context = new SerializationContext("Load");
			context.ReferenceAwareness.Activate();

			ret.Info       = Factory<GameStateSet.GameStateInfo>.Get().DeserializeXml(infoNode, context);
			ret.StaticData = Factory<GameStateSet.GameStateStatic>.Get().DeserializeXml(staticNode, context);
			ret.Settings   = Factory<GameSettings>.Get().DeserializeXml(gameSettingsNode, context);
			ret.EventManager = Factory<GameEventManager.ServerEventManager>.Get().DeserializeXml(gameEventManagerNode,context);
			ret.GameState  = Factory<Game>.Get().DeserializeXml(gameStateNode, context);
			context.ReferenceAwareness.Deactivate();
            Logging.Info("Done loading {0}", fileName);
			return ret;
     }

		/// <summary>
		/// Joins the save folder with baseName + "." + extension, so "slot1" becomes
		/// "slot1.xml.107.gzip" in SaveGamePath.
		/// </summary>
		public string GetPath(string baseName, string extension)
		{
			return(System.IO.Path.Combine(SaveGamePath, string.Format("{0}.{1}", baseName, extension)));
		}
       
    }
}
