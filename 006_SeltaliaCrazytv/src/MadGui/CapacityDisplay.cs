/*
 * Draws a clock icon, a current-value label, a progress bar and a maximum label in one 259 by 16
 * row. Values show as plain numbers or, when ShowsTime is set, as hours:minutes, and every setter
 * reformats the matching label.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class CapacityDisplay : Panel
    {
        private const int WIDTH = 259;
        private const int HEIGHT = 16;
        private const int TEXT_HEIGHT = 16;
        private const int TEXT_WIDTH = 50;
        private const int BAR_XOFFSET = 5;
        private const int BAR_YOFFSET = 2;
        private const int RIGHTTEXT_XOFFSET = 10;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);
        private static readonly Size TEXT_SIZE = new Size(TEXT_WIDTH, TEXT_HEIGHT);

        private BaseTexturedControl clock;
        protected Label currentLabel;
        protected ProgressBar bar;
        private Label maxLabel;
        private bool showsTime;

        public CapacityDisplay(string name) : base(name, string.Empty, SIZE)
        {
            SuspendLayout();

            Position pos = Position.Zero;
            clock = new BaseTexturedControl(name + "_Clock", "ProgramPanel_Duration", Constants.VERYSMALLICON_SIZE, pos);
            pos.Offset(16, 0);
            currentLabel = new Label(name + "_Current", TEXT_SIZE, pos)
                {
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.Left }
                };
            // Running positions: the current label is at x 16, the bar at x 71 and y 2, and the
            // max label at x 209 and y 0.
            pos.Offset(55, 2);
            bar = new ProgressBar(name + "_ProgressBar", "YellowBar", Constants.PROGRESSBAR_SIZE, pos)
                {
                    Bar = { Orientation = Orientation.Horizontal, Offset = Constants.PROGRESSBAR_FILLOFFSET },
                    Border = { Size = Constants.PROGRESSBAR_BORDERSIZE }
                };
            pos.Offset(138, -2);
            maxLabel = new Label(name + "_Max", TEXT_SIZE, pos)
                {
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.TopLeft }
                };

            Controls.Add(clock);
            Controls.Add(currentLabel);
            Controls.Add(bar);
            Controls.Add(maxLabel);

            ResumeLayout();
            bar.Min = 0;
            // The bar counts from zero, and all four child controls are disabled.
            clock.Enabled = currentLabel.Enabled = bar.Enabled = maxLabel.Enabled = false;
        }

        public int Max
        {
            get { return bar.Max; }
            set
            {
                bar.Max = value;
                maxLabel.Text = ShowsTime ? FormatTime(value) : value.ToString();
            }
        }

        public int Value
        {
            get { return bar.Value; }
            set
            {
                bar.Value = value;
                currentLabel.Text = ShowsTime ? FormatTime(value) : value.ToString();
            }
        }

        public bool ShowsTime
        {
            get { return showsTime; }
            // Toggling reformats both labels from the bar's current values and shows the clock
            // only in time mode.
            set
            {
                showsTime = value;
                clock.Visible = showsTime;
                if (showsTime)
                {
                    currentLabel.Text = FormatTime(Value);
                    maxLabel.Text = FormatTime(Max);
                }
                else
                {
                    currentLabel.Text = Value.ToString();
                    maxLabel.Text = Max.ToString();
                }
            }
        }

        /// <summary>
        /// Converts minutes to hours:minutes: 125 gives "02:05". Hours do not wrap, so 1500 gives
        /// "25:00".
        /// </summary>
        protected string FormatTime(int minutes)
        {
            int x = minutes % 60;
            int y = minutes / 60;

            // RIGHTTEXT_XOFFSET is 10 and serves as the padding threshold here, so parts from 0 to
            // 9 get a leading zero.
            string firstZero = x < RIGHTTEXT_XOFFSET ? "0" + x : x.ToString();
            string secondZero = y < RIGHTTEXT_XOFFSET ? "0" + y : y.ToString();

            return string.Format("{0}{1}{2}", secondZero, ":", firstZero);
        }
    }
}
