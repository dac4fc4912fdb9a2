/*
 * Shows chat text as a one-column scrolling list. Each message is wrapped to the list's width with
 * the given text scheme and split at line breaks, and each wrapped line becomes its own Label row
 * appended at the bottom. The shorter overloads fill in the font and colour given at construction,
 * which default to white.
 */
using System.Collections.Generic;
using Mogre;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    public class ChatHistoryPanel : ListPanel
    {
        readonly List<string> messages = new List<string>();
        private string defaultFontName;
        private ColourValue defaultColor;
        /// <summary>
        /// Goes up once per created label and is never reset, so every label name built from it is
        /// distinct within this panel.
        /// </summary>
        private int counter;

        public ChatHistoryPanel(string name, string defaultFontName, ColourValue defaultColor) : base(name, 1)
        {
            this.defaultFontName = defaultFontName;
            // The row height is the text scheme's character height, so each wrapped line fills
            // exactly one row. It must be set here, while the list is still empty, because
            // ListPanel refuses to change ElementHeight once it holds items.
            ElementHeight = GuiMgr.TextSchemes[defaultFontName].CharHeight;
            this.defaultColor = defaultColor;
        }

        public ChatHistoryPanel(string name, string defaultFontName) : this(name, defaultFontName, new ColourValue(1.0f, 1.0f, 1.0f))
        {
        }

        public void AddLine(string text, string fontName, ColourValue color)
        {
            int lineCount;
            string parsedText = MeasuringUtils.ParseDescriptionString(fontName, text, ElementWidth, out lineCount);
            // Empty entries are dropped, so an empty message or consecutive line breaks add no
            // rows and leave the counter unchanged.
            string[] splittedText = parsedText.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string span in splittedText)
            {
                counter++;
                Label label = new Label(Name + "_Label_" + counter)
                {
                    Dock = DockStyle.Fill,
                    TextSchemeName = fontName,
                    Text = span
                };
                label.TextElement.Colour = color;
                AddControl(label);
            }

            // Scrolls to the last full page (as GetCheckScrollbarFunc clamps it), so the newest line is visible.
            Slider.Value = Slider.Max - Slider.LargeChange;
        }

        public void AddLine(string text, ColourValue color)
        {
            AddLine(text, defaultFontName, color);
        }

        public void AddLine(string text)
        {
            AddLine(text, defaultFontName, defaultColor);
        }
    }
}
