using System.IO;
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// The stations a player can choose: logo materials, the station colour (avatar marker,
    /// charts) and the chat colour, one row per station index (row 0 is the header).
    /// </summary>
    [Network(isNetworked = false)]
    public class StationsData
    {
        const string FILE_NAME = "stations.csv";
        const string LOGO_PRIVATE = "logo_private";
        const string LOGO_PUBLIC = "logo_public";
        const string COLOUR = "colour";
        const string CHAT_COLOUR = "chat_colour";

        private Table table;

        /// <summary>
        /// The menu reads the default table, as no game settings exist before a game is set up;
        /// a game reads its mission's table.
        /// </summary>
        public StationsData(bool useDefaultTable)
        {
            table = useDefaultTable
                ? Table.LoadTable(Path.Combine(Path.Combine(GameSettings.TABLE_PATH, GameSettings.DEFAULT_MISSION), FILE_NAME))
                : GameSettings.Instance.LoadDataTable(FILE_NAME);
        }

        public int GetStationCount()
        {
            return table.Rows - 1;
        }

        public string GetStationLogoMaterial(int stationIndex, bool isPublicStation)
        {
            return table.GetString(isPublicStation ? LOGO_PUBLIC : LOGO_PRIVATE, stationIndex + 1);
        }

        public ColourValue GetColor(int stationIndex)
        {
            return StringConverter.ParseColourValue(table.GetString(COLOUR, stationIndex + 1));
        }

        public ColourValue GetChatColor(int stationIndex)
        {
            return StringConverter.ParseColourValue(table.GetString(CHAT_COLOUR, stationIndex + 1));
        }
    }
}
