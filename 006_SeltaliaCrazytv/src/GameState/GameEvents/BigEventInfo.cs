using System;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    /// <summary>
    /// Client-side record of one mission message, kept in the big message history that the mission
    /// window pages through and that save games keep.
    /// </summary>
    [Serializable()]
    public class BigEventInfo
    {
        public BigEventInfo(String name, String header, String text, String summary1, String summary2, String summary3,
            String symbolMaterial1, String symbolMaterial2, String symbolMaterial3, bool hasExitGameButton, bool showNextButton)
        {
            Name = name;
            Header = header;
            Text = text;
            Summary1 = summary1;
            Summary2 = summary2;
            Summary3 = summary3;
            SymbolMaterial1 = symbolMaterial1;
            SymbolMaterial2 = symbolMaterial2;
            SymbolMaterial3 = symbolMaterial3;
            HasExitGameButton = hasExitGameButton;
            ShowNextButton = showNextButton;
        }

        /// <summary>
        /// The row id of the mission table, e.g. "win".
        /// </summary>
        public String Name { get; private set; }
        public String Header { get; private set; }
        public String Text { get; private set; }
        public String Summary1 { get; private set; }
        public String Summary2 { get; private set; }
        public String Summary3 { get; private set; }
        public String SymbolMaterial1 { get; private set; }
        public String SymbolMaterial2 { get; private set; }
        public String SymbolMaterial3 { get; private set; }

        /// <summary>
        /// The game ends with this message (won or lost).
        /// </summary>
        public bool HasExitGameButton { get; private set; }
        public bool ShowNextButton { get; private set; }
    }
}
