/*
 * Looks up the icon file and chart colour of each money increase or decrease reason in the
 * mission's money_stats table, reading both columns from the row that RowOf names.
 */
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Icon and chart colour of each money statistics reason; the rows are named after the reasons,
    /// e.g. "MoneyIncreaseReason.Gameshow".
    /// </summary>
    [Network(isNetworked = false)]
    public class StatsData
    {
        const string FILE_NAME = "money_stats.csv";
        const string ICON = "icon";
        const string COLOUR = "colour";

        private Table table;

        public StatsData()
        {
            // Needs GameSettings.Instance to be set before construction, as the table comes from
            // the current game's settings.
            table = GameSettings.Instance.LoadDataTable(FILE_NAME);
        }

        public string GetIconFile(MoneyIncreaseReason reason)
        {
            return table.GetString(ICON, RowOf(reason));
        }

        public string GetIconFile(MoneyDecreaseReason reason)
        {
            return table.GetString(ICON, RowOf(reason));
        }

        public ColourValue GetColor(MoneyIncreaseReason reason)
        {
            return StringConverter.ParseColourValue(table.GetString(COLOUR, RowOf(reason)));
        }

        public ColourValue GetColor(MoneyDecreaseReason reason)
        {
            return StringConverter.ParseColourValue(table.GetString(COLOUR, RowOf(reason)));
        }

        private static string RowOf(object reason)
        {
            // Joins the enum type name and the value name, e.g. MoneyIncreaseReason.Gameshow, so
            // increase and decrease reasons with the same value name read different rows.
            return reason.GetType().Name + "." + reason;
        }
    }
}
