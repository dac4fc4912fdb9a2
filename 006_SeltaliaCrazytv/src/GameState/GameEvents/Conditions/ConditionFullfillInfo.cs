/*
 * Describes what a fulfilled condition involved (a value, a room, a telecast, an advertisement, a
 * worker, a text and an action) in a form that can be serialized. Objects are kept as object ids
 * in objectPointers, with Int32.MinValue marking an empty slot, and are looked up through
 * Game.Instance each time a property is read. Infos from several conditions are merged with
 * CombineWith. The merged info can then fill message parameters through GetParameterStrings and
 * run its action through DoAction.
 */
using System;
using System.IO;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable]
    public class ConditionFullfillInfo : ISelfSerializing<ConditionFullfillInfo>
    {
        /// <summary>
        /// Returns a new instance on each read, with every slot empty and the action undefined, so
        /// callers can merge into it without affecting anyone else.
        /// </summary>
        public static ConditionFullfillInfo Empty
        {
            get { return new ConditionFullfillInfo(null, null, null, null, null, GameEventActionType.undefined); }
        }

        /// <summary>
        /// Slot positions in objectPointers; COUNT fixes the array length and must grow with any
        /// new slot.
        /// </summary>
        public const int VALUE_INDEX = 0;
        public const int ROOM_INDEX = 1;
        public const int TELECAST_INDEX = 2;
        public const int ADVERTISEMENT_INDEX = 3;
        public const int WORKER_INDEX = 4;
        private const int COUNT = 5;

        private const int EMPTY = Int32.MinValue;

        public const string VALUE_NAME_ID = "value";
        public const string ROOM_NAME_ID = "room";
        public const string TELECAST_NAME_ID = "telecast";
        public const string ADVERTISEMENT_NAME_ID = "advertisement";
        public const string WORKER_NAME_ID = "worker";
        public const string PLAYER_NAME_ID = "player";
        public const string STATION_NAME_ID = "station";
        public const string FLOOR_LEVEL_NAME_ID = "floor";
        public const string TEXT_NAME_ID = "text";

        private int[] objectPointers;

        private GameEventActionType action;

        /// <summary>
        /// Returns the raw slot, so an unset value reads as Int32.MinValue rather than zero.
        /// </summary>
        public int Value
        {
            get { return objectPointers[VALUE_INDEX]; }
        }

        public Room Room
        {
            // Resolved on every read; null when the stored id does not resolve to a Room.
            get { return Game.Instance.GetObject(objectPointers[ROOM_INDEX]) as Room; }
        }

        public Telecast Telecast
        {
            get { return Game.Instance.GetObject(objectPointers[TELECAST_INDEX]) as Telecast; }
        }

        public Advertisement Advertisement
        {
            get { return Game.Instance.GetObject(objectPointers[ADVERTISEMENT_INDEX]) as Advertisement; }
        }

        public Worker Worker
        {
            get { return Game.Instance.GetObject(objectPointers[WORKER_INDEX]) as Worker; }
        }

        public ConditionFullfillInfo(int? value, Room room, Telecast telecast, Advertisement advertisement, Worker worker, GameEventActionType action)
            : this(value, room, telecast, advertisement, worker, string.Empty, action)
        {

        }

        private string textParam = string.Empty;

        /// <summary>
        /// A non-empty text is turned into display text here through the app's Loc, so textParam
        /// already holds the final string that is serialized and shown. A text that is a key of
        /// TechData.stringToTechType is not localized; a warning is logged instead.
        /// </summary>
        public ConditionFullfillInfo(int? value, Room room, Telecast telecast, Advertisement advertisement, Worker worker, string text, GameEventActionType action)
        {
            objectPointers = new int[COUNT];
            objectPointers[VALUE_INDEX] = value != null ? value.Value : EMPTY;
            objectPointers[ROOM_INDEX] = room != null ? room.ObjectId : EMPTY;
            objectPointers[TELECAST_INDEX] = telecast != null ? telecast.ObjectId : EMPTY;
            objectPointers[ADVERTISEMENT_INDEX] = advertisement != null ? advertisement.ObjectId : EMPTY;
            objectPointers[WORKER_INDEX] = worker != null ? worker.ObjectId : EMPTY;
            if (!String.IsNullOrEmpty(text))
            {
                TechData td = Game.Instance.TechData;
                if (td.stringToTechType.ContainsKey(text))
                {
                    textParam = "UNLOCALIZED Text fix this!";
                    Logging.Warn("Unlocalized text in ConditionFullfillInfo::ctor: '{0}'", text);
                }
                else
                {
                    textParam = ClientMain.AppData.Loc.Get(text);
                }
            }
            this.action = action;
        }

        /// <summary>
        /// objectPointers stays null until Deserialize fills it.
        /// </summary>
        public ConditionFullfillInfo()
        {
            // required for deserialization
        }

        /// <summary>
        /// Fills only this info's empty slots from info, and takes its action only while this
        /// action is undefined, so existing data wins. Example: this has value 5 and no room, info
        /// has value 7 and room id 12; the result keeps value 5 and gains room 12. Both arrays are
        /// expected to have the same length.
        /// </summary>
        public void CombineWith(ConditionFullfillInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (action == GameEventActionType.undefined)
            {
                action = info.action;
            }

            for (int i = 0; i < objectPointers.Length; i++)
            {
                if (objectPointers[i] == EMPTY)
                {
                    objectPointers[i] = info.objectPointers[i];
                }
            }
        }

        /// <summary>
        /// Focus actions center the camera only when the local player is on their station's floor
        /// level and the object still resolves. The stat actions open the matching popup, and any
        /// other action does nothing.
        /// </summary>
        public void DoAction()
        {
            switch (action)
            {
                case GameEventActionType.FocusWorker:
                    if (Game.Instance.GetLocalPlayer().FloorLevel == Game.Instance.GetLocalPlayer().Station.FloorLevel && Worker != null)
                    {
                        (ClientMain.ModeProxy.CurrentMode as ModeGame).CenterCameraAt(Worker);
                    }
                    break;
                case GameEventActionType.FocusRoom:
                    if (Game.Instance.GetLocalPlayer().FloorLevel == Game.Instance.GetLocalPlayer().Station.FloorLevel && Room != null)
                    {
                        (ClientMain.ModeProxy.CurrentMode as ModeGame).CenterCameraAt(Room);
                    }
                    break;
                case GameEventActionType.ShowDayStats:
                    ClientMain.ModeGame.ShowStatPopup(StatsPopupEnum.BalanceSheet);
                    break;
                case GameEventActionType.ShowMoneyStats:
                    ClientMain.ModeGame.ShowStatPopup(StatsPopupEnum.MoneyStats);
                    break;
                case GameEventActionType.ShowWatchStats:
                    ClientMain.ModeGame.ShowStatPopup(StatsPopupEnum.WatcherStats);
                    break;
            }
        }

        /// <summary>
        /// Splits the lowercased text on spaces and replaces each keyword with display text. For
        /// example, "worker room" becomes the worker's first and last name followed by the
        /// localized room name. Missing objects give "?¿?" and unknown words are wrapped as
        /// "¿¿&lt;word&gt;??". Player, station and floor are read from activator, the player from
        /// its first entry in Players.
        /// </summary>
        public string[] GetParameterStrings(string parameterInfo, Station activator)
        {
            string[] texts = parameterInfo.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < texts.Length; i++)
            {
                switch (texts[i])
                {
                    case VALUE_NAME_ID:
                        texts[i] = Value == EMPTY ? "?¿?" : Value.ToString();
                        break;
                    case ROOM_NAME_ID:
                        texts[i] = Room == null ? "?¿?" : Loc.ConstructedLocaleText("overlay_rooms_{0}_name", Room.RoomTypeId);
                        break;
                    case TELECAST_NAME_ID:
                        texts[i] = Telecast == null ? "?¿?" : Telecast.ToString();
                        break;
                    case ADVERTISEMENT_NAME_ID:
                        texts[i] = Advertisement == null ? "?¿?" : ClientMain.AppData.Loc.Get(Advertisement.AdvertisingCompany.Id);
                        break;
                    case WORKER_NAME_ID:
                        texts[i] = Worker == null ? "?¿?" : string.Format("{0} {1}", Worker.FirstName, Worker.LastName);
                        break;
                    case TEXT_NAME_ID:
                        texts[i] = textParam;
                        break;
                    case PLAYER_NAME_ID:
                        texts[i] = string.Format("{0} {1}", activator.Players[0].Avatar.FirstName, activator.Players[0].Avatar.LastName);
                        break;
                    case STATION_NAME_ID:
                        texts[i] = ClientMain.App.Loc.Get(activator.NameId);
                        break;
                    case FLOOR_LEVEL_NAME_ID:
                        texts[i] = activator.FloorLevel.ToString();
                        break;
                    default:
                        texts[i] = "¿¿<" + texts[i] + ">??";
                        break;
                }
            }

            return texts;
        }

        #region ISelfSerializing<ConditionFullfillInfo> Members

        /// <summary>
        /// Writes pointers, text and action in this order; Deserialize must read them back in the
        /// same order.
        /// </summary>
        public void Serialize(BinaryWriter outStream)
        {
            Factory<int[]>.Get().SerializeComplete(objectPointers, outStream);
            Factory<string>.Get().SerializeComplete(textParam, outStream);
            Factory<GameEventActionType>.Get().SerializeComplete(action, outStream);
        }

        public void Deserialize(BinaryReader inStream)
        {
            objectPointers = Factory<int[]>.Get().Deserialize(inStream);
            textParam = Factory<string>.Get().Deserialize(inStream);
            action = Factory<GameEventActionType>.Get().Deserialize(inStream);
        }

        #endregion
    }
}
