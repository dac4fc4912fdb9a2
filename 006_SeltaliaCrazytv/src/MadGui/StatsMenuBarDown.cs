/*
 * Builds a bottom-docked, one-row menu bar of time-span filters for statistics charts. It shows
 * three filters (3 days, 7 days, all) or, when oneDayEnabled, four with a 1-day filter first. Each
 * filter is a checkbox stored in filters under its ChartTimeSpan and grouped by a
 * RadioButtonHelper, which receives RadioButtonSelection as its callback. That method maps the
 * chosen box back to its span and raises TimeSpanChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Layout;
using Seltalia.Crazytv.MadGui.Chart;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class StatsMenuBarDown : TableLayoutPanel
    {
        /// <summary>
        /// Holds one box per shown span; OneDay is absent when the one-day filter is disabled.
        /// </summary>
        private Dictionary<ChartTimeSpan, CheckBox> filters = new Dictionary<ChartTimeSpan, CheckBox>();
        private RadioButtonHelper radioButtonHelper;

        public event Action<ChartTimeSpan> TimeSpanChanged;

        public StatsMenuBarDown(string name, bool oneDayEnabled)
            : base(name, "Menubar", Constants.MENUBAR_SIZE)
        {
            Dock = DockStyle.Bottom;
            RowCount = 1;
            RowStyles.Add(new TableLayoutStyle(SizeType.Relative, 100f));
            // One equal relative column per filter: 100 / 4 = 25 each with the one-day filter, or
            // 100 / 3 ≈ 33.3 without it.
            ColumnCount = oneDayEnabled ? 4 : 3;
            Padding = Constants.MENUBAR_PADDING;

            float size = 100f / ColumnCount;
            for (int i = 0; i < ColumnCount; ++i)
            {
                ColumnStyles.Add(new TableLayoutStyle(SizeType.Relative, size));
            }

            Init(oneDayEnabled);                       
        }

        private void Init(bool oneDayEnabled)
        {
            SuspendLayout();
            // count advances once per added box, so the first filter shown takes index 0 whether
            // or not the one-day box exists.
            int count = 0;
            if (oneDayEnabled)
            {
                filters.Add(ChartTimeSpan.OneDay, new CheckBox(Name + "_1_Day", "Balance_DaysOne", Constants.SMALLICON_SIZE) { Anchor = AnchorStyles.Top });
                AddControl(filters[ChartTimeSpan.OneDay], 0, count++);
            }
            filters.Add(ChartTimeSpan.ThreeDays, new CheckBox(Name + "_3_Days", "Balance_DaysThree", Constants.SMALLICON_SIZE) { Anchor = AnchorStyles.Top });
            AddControl(filters[ChartTimeSpan.ThreeDays], 0, count++);
            filters.Add(ChartTimeSpan.SevenDays, new CheckBox(Name + "_7_Days", "Balance_DaysSeven", Constants.SMALLICON_SIZE) { Anchor = AnchorStyles.Top });
            AddControl(filters[ChartTimeSpan.SevenDays], 0, count++);
            filters.Add(ChartTimeSpan.AllDays, new CheckBox(Name + "_All_Days", "Balance_DaysAll", Constants.SMALLICON_SIZE) { Anchor = AnchorStyles.Top });
            AddControl(filters[ChartTimeSpan.AllDays], 0, count++);

            ResumeLayout();

            if (oneDayEnabled)
            {
                // The helper gets the boxes in the same left-to-right order in which they were
                // added to the table.
                radioButtonHelper = new RadioButtonHelper(new Action<CheckBox>(RadioButtonSelection), 
                    filters[ChartTimeSpan.OneDay], filters[ChartTimeSpan.ThreeDays],
                    filters[ChartTimeSpan.SevenDays], filters[ChartTimeSpan.AllDays]);
            }
            else
            {
                radioButtonHelper = new RadioButtonHelper(new Action<CheckBox>(RadioButtonSelection),
                   filters[ChartTimeSpan.ThreeDays], filters[ChartTimeSpan.SevenDays], 
                   filters[ChartTimeSpan.AllDays]);
            }

            if (oneDayEnabled) OverlayUtils.SetSingleLineOverlay(filters[ChartTimeSpan.OneDay], "overlay_statistics_1day");
            OverlayUtils.SetSingleLineOverlay(filters[ChartTimeSpan.ThreeDays], "overlay_statistics_3days");
            OverlayUtils.SetSingleLineOverlay(filters[ChartTimeSpan.SevenDays], "overlay_statistics_week");
            OverlayUtils.SetSingleLineOverlay(filters[ChartTimeSpan.AllDays], "overlay_statistics_all");
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the tooltips from every filter box before base disposal.
            if(disposing)OverlayToolTip.RemoveOverlays(filters.Values.ToArray());
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing without subscribers. The ContainsKey test comes first because indexing
        /// filters with OneDay when it was never added would throw KeyNotFoundException. A box
        /// matching none of the spans raises nothing.
        /// </summary>
        private void RadioButtonSelection(CheckBox selection)
        {
            if (TimeSpanChanged == null) return;

            if (filters.ContainsKey(ChartTimeSpan.OneDay) && selection == filters[ChartTimeSpan.OneDay]) TimeSpanChanged(ChartTimeSpan.OneDay);
            else if (selection == filters[ChartTimeSpan.ThreeDays]) TimeSpanChanged(ChartTimeSpan.ThreeDays);
            else if (selection == filters[ChartTimeSpan.SevenDays]) TimeSpanChanged(ChartTimeSpan.SevenDays);
            else if (selection == filters[ChartTimeSpan.AllDays]) TimeSpanChanged(ChartTimeSpan.AllDays);
        }
    }
}
