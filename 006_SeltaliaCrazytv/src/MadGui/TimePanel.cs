/*
 * Shows a time of day as three labels (hour, colon and minute) in either 24-hour or am/pm form.
 * Setting Time stores the value and rewrites the labels through FormatTime; changing TimeFormat on
 * its own rewrites nothing until Time is assigned again. On every text scheme change,
 * Text_SchemeChanged passes the scheme to all three labels and measures two digits and the colon
 * in it. AdjustDimensions then places the labels side by side and sets the panel's minimum size.
 */
using System;

using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class TimePanel : Panel
    {
        private Label hourLabel;
        private Label separator;
        private Label minuteLabel;
        private TimeData time;

        /// <summary>
        /// The shorter constructors chain to the four-argument one, filling in an empty material,
        /// Size.Zero and Position.Zero.
        /// </summary>
        public TimePanel(string name) : this(name, string.Empty)
        {
        }

        public TimePanel(string name, string material) : this(name, material, Size.Zero)
        {
        }

        public TimePanel(string name, string material, Size size) : this(name, material, size, Position.Zero)
        {
        }

        public TimePanel(string name, string material, Size size, Position position) : base(name, string.Empty, size, position)
        {
            SuspendLayout();
            hourLabel = new Label(name + "_Hour") { TextElement = { Alignment = TextAlignment.RIGHT } };
            separator = new Label(name + "_Separator") { TextElement = { Alignment = TextAlignment.MIDDLE } };
            separator.Text = ":";
            minuteLabel = new Label(name + "_Minute") { TextElement = { Alignment = TextAlignment.MIDDLE } };
            Controls.Add(hourLabel);
            Controls.Add(separator);
            Controls.Add(minuteLabel);
            ResumeLayout();

            TimeFormat = TimeFormat.European;
            // Midnight is written to the field directly, bypassing FormatTime, so the hour and
            // minute labels get no text here; they are first written when Time is assigned.
            time = TimeData.Midnight;
            TextSchemeChanged += new EventHandler(Text_SchemeChanged);
            // Called once by hand so the labels get the current scheme and sizes right away, not
            // only on a later scheme change.
            Text_SchemeChanged(null, EventArgs.Empty);
        }

        public Size FieldSize { get; private set; }

        public Size SeparatorSize { get; private set; }

        public TimeData Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
                FormatTime();
            }
        }

        public TimeFormat TimeFormat { get; set; }


        private void AdjustDimensions()
        {
            // For example, a widest digit 10 pixels wide and a colon 6 pixels wide give fields of
            // 20, a minimum width of 46, and labels at x = 0, 20 and 26.
            MinSize = new Size(SeparatorSize.Width + 2 * FieldSize.Width, SeparatorSize.Height);

            Position position = Position.Zero;
            AdjustElementDimensions(hourLabel, position, FieldSize);

            position.Offset(FieldSize.Width, 0);
            AdjustElementDimensions(separator, position, SeparatorSize);

            position.Offset(SeparatorSize.Width, 0);
            AdjustElementDimensions(minuteLabel, position, FieldSize);
        }

        private void AdjustElementDimensions(BaseControl element, Position position, Size size)
        {
            element.SuspendLayout();
            // To make sure the element size gets also changed if the min-max stuff gets changed:
            // Note: if one assigns a min bigger than the max the min will allways be used! 
            element.MinSize = element.MaxSize = Size.Zero;
            element.MinSize = element.MaxSize = size;
            // Once both limits equal size, SetBounds places the element at the given position with
            // that size.
            element.SetBounds(position.X, position.Y, size.Width, size.Height);
            element.ResumeLayout();
        }

        private void FormatTime()
        {
            int hour = Time.Hour;
            // Only one 24 is added, so this covers hours down to -24; the modulo below folds
            // values of 24 and above.
            if (hour < 0)
            {
                // This is for negative integer modulos. I.e. -1 % 24 = -1 but it should be 23
                hour += 24;
            }

            if (TimeFormat == TimeFormat.European)
            {
                hour %= 24;
                // Both fields are padded to two digits, so hour 7 and minute 5 show as "07" and
                // "05"; minutes are never wrapped.
                hourLabel.Text = (hour < 10 ? "0" : string.Empty) + hour;
                minuteLabel.Text = (Time.Minute < 10 ? "0" : string.Empty) + Time.Minute;
            }
            else
            {
                // Hours 12 to 23 are pm, so 12 shows as "12 pm" and 0 as "12 am". The hour is
                // taken mod 12, e.g. 15 becomes "03 pm".
                hour %= 24;
                // For example, hour -1 becomes 23 above, so this branch shows "11" and appends "
                // pm" to the minute text.
                string period = hour >= 12 ? "pm" : "am";
                hour %= 12;
                if (hour == 0)
                {
                    hour = 12;
                }
                hourLabel.Text = (hour < 10 ? "0" : string.Empty) + hour;
                minuteLabel.Text = (Time.Minute < 10 ? "0" : string.Empty) + Time.Minute;
                minuteLabel.Text += " " + period;
            }
        }

        private void Text_SchemeChanged(object sender, EventArgs e)
        {
            // Returns early when the event arrives before the labels exist.
            if (hourLabel == null)
            {
                return;
            }

            hourLabel.TextSchemeName = TextSchemeName;
            separator.TextSchemeName = TextSchemeName;
            minuteLabel.TextSchemeName = TextSchemeName;

            TextScheme scheme = TextElement.TextScheme;
            int widestNumber, maxWidth;
            scheme.GetWidestNumber(out widestNumber, out maxWidth);
            // Each field is twice the width of the widest digit, so any two-digit number fits
            // whatever the font.
            FieldSize = new Size(maxWidth * 2, scheme.CharHeight);
            SeparatorSize = scheme.MeasureString(":");
            AdjustDimensions();
        }
    }
}
