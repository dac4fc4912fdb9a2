/*
 * Shows one planned event as a small row: the inherited icon on the left and two text lines beside
 * it. The top line holds a title and a time, and the bottom line holds secondary info and a day
 * number. The row is fixed at 292 by 35, and the text area is sized from the icon, so the icon is
 * set to the small icon size before any child panel is built. Public properties forward to the
 * child controls; Title and Info are cut to fit one line of their label. DayPanel is a label that
 * turns a day number into formatted text.
 */
#region

using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Miyagi.Core;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Small panel that displays planned event in the headquarters
    /// </summary>
    public class EventPanel : ItemPanel
    {
        public static readonly Size SIZE = new Size(292, 35);
        public const int HEIGHT = 35;
        /// <summary>
        /// Width shared by the time cell on the top line and the day cell on the bottom line, so
        /// both right-hand values sit in the same 45-pixel column.
        /// </summary>
        private const int RIGHTTEXT_WIDTH = 45;

        Label mainText;
        TimePanel timePanel;
        Label secondaryText;
        DayPanel dayPanel;

        public EventPanel(string name) : base(name)
        {
            // Size, MinSize and MaxSize all get the same value, so layout cannot resize the row.
            Size = MaxSize = MinSize = SIZE;
            Icon.Size = Icon.MaxSize = Icon.MinSize = Constants.SMALLICON_SIZE;
            SuspendLayout();

            // Fills the space right of the icon: with a 292-wide row, the text area is 292 minus
            // the icon width wide, starts at x equal to the icon width, and is as tall as the
            // icon.
            Panel textPanel = new Panel(name + "_TextPanel", string.Empty,
                                        new Size(Width - Icon.Width, Icon.Height),
                                        new Position(Icon.Width, 0));
            // Created one small-font line high, then docked Fill inside the text area.
            Panel topTextPanel = new Panel(name + "_TopTextPanel", string.Empty,
                                           new Size(textPanel.Width, Constants.SMALLFONT_HEIGHT))
                                 {
                                     Dock = DockStyle.Fill
                                 };
            mainText = new Label(name + "_TopMainText")
                             {
                                 Dock = DockStyle.Left,
                                 TextSchemeName = "smallWhiteFont",
                                 TextElement = {Alignment = TextAlignment.Left}
                             };
            // Docked right at 45 pixels, so the left-docked title label gets the remaining width,
            // which Title uses as its truncation limit.
            timePanel = new TimePanel(name + "_TimePanel", string.Empty, new Size(RIGHTTEXT_WIDTH, 0))
                             {
                                 Dock = DockStyle.Right,
                                 TextSchemeName = "smallWhiteFont",
                                 TextElement = {Alignment = TextAlignment.Center}
                             };

            topTextPanel.Controls.Add(mainText);
            topTextPanel.Controls.Add(timePanel);

            // Takes the top panel's initial size, one small-font line high, and docks to the
            // bottom of the text area.
            Panel bottomTextPanel = new Panel(name + "_BottomTextPanel", string.Empty,
                                              topTextPanel.Size)
                                    {
                                        Dock = DockStyle.Bottom
                                    };

            secondaryText = new Label(name + "_SecondaryText")
            {
                Dock = DockStyle.Left,
                TextSchemeName = "smallBlueFont",
                TextElement = { Alignment = TextAlignment.Left }
            };
            dayPanel = new DayPanel(name + "_BottomSecondaryText")
            {
                Size = new Size(RIGHTTEXT_WIDTH, 0),
                Dock = DockStyle.Right,
                TextSchemeName = "smallBlueFont",
                TextElement = { Alignment = TextAlignment.Center }
            };

            bottomTextPanel.Controls.Add(secondaryText);
            bottomTextPanel.Controls.Add(dayPanel);


            textPanel.Controls.Add(topTextPanel);
            textPanel.Controls.Add(bottomTextPanel);

            Controls.Add(textPanel);

            ResumeLayout();
        }

        public int Day
        {
            get { return dayPanel.Day; }
            set { dayPanel.Day = value; }
        }

        public TimeData Time
        {
            get { return timePanel.Time; }
            set { timePanel.Time = value; }
        }

        public string Title
        {
            get { return mainText.Text; }
            // The value is measured in the label's own text scheme against the label's width and
            // cut to one line, so the getter can return a shortened string instead of the value
            // that was set.
            set { mainText.Text = MeasuringUtils.ParseOneLineString(mainText.TextSchemeName, value, mainText.Width); }
        }

        public string Info
        {
            get { return secondaryText.Text; }
            set {
                // Same one-line fitting as Title, measured with the secondary label's blue font
                // scheme and that label's width.
                secondaryText.Text = MeasuringUtils.ParseOneLineString(secondaryText.TextSchemeName, value, secondaryText.Width); }
        }
    }

    public class DayPanel : Label
    {
        private int day;

        public DayPanel(string name) : base(name)
        {
        }

        public int Day
        {
            get { return day; }
            set
            {
                // The visible text is rebuilt from the "events_day" format entry with the new
                // number; the raw number is also kept, so the getter returns it without parsing
                // the text.
                Text = GuiMgr.Loc.Format("events_day", value);
                day = value;
            }
        }
    }
}
