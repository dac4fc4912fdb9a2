/*
 * Builds a pop-up for one schedule slot of one of the player's channels. It lists the eight
 * audience categories, each with its share of time consumption for the slot and an absolute viewer
 * count taken from a watcher pool that is reset once in the constructor. If a telecast is
 * scheduled, it also adds a prediction panel with viewer counts per target audience and, for
 * shows, an expected profit. Both predictions run the same calculator into the shared
 * channelWatchers map, and each clears that map first, so the viewer labels must be filled before
 * the profit calculation overwrites it.
 */
namespace Seltalia.Crazytv.MadGui
{
    using System.Collections.Generic;
    using Miyagi;
    using Miyagi.Controls;
    using Miyagi.Collections;
    using Miyagi.Core;
    using Seltalia.Crazytv.GameState;
    using Seltalia.Crazytv.GameSystem;
    using Seltalia.Crazytv.GameSystem.Network;

    public class ScheduleSlotOverlay : Overlay
    {
        private const int MIN_WIDTH = 240;
        private const int SHARE_LABEL_WIDTH = 50;
        private const int ABSOLUTE_LABEL_WIDTH = 65;
        /// <summary>
        /// 50 + 65 = 115, so the share and absolute labels together fill the value panel exactly.
        /// </summary>
        private const int VALUEPANEL_WIDTH = SHARE_LABEL_WIDTH + ABSOLUTE_LABEL_WIDTH;
        private const int ICON_MARGIN = 16;
        private const int PANEL_MARGIN = 10;
        private const int SINGLE_LINE_TEXT_HEIGHT = 20;
        private TimeData slot;
        private IDictionary<AudienceCategory, Label> shares;
        [Network(isNetworked = false)]
        private ScheduledTelecast program;
        [Network(isNetworked = false)]
        private Schedule schedule;
        private int channelIdx;
        /// <summary>
        /// Filled once by ResetWatcherPool in the constructor; GetAbsoluteViewers sums its counts
        /// per tech level.
        /// </summary>
        private WatchData audiencePool;
        private AudienceCountCalculator audienceCalculator;
        /// <summary>
        /// Holds a single entry, keyed by the player's channel at channelIdx; the calculator writes
        /// into it and the prediction code reads that entry back.
        /// </summary>
        private Dictionary<Channel, WatchData> channelWatchers;

        /// <summary>
        /// Every field must be set before InitializeOverlay runs, because the panel builders read
        /// shares, slot, program, audiencePool and the calculator. The height of 0 passed to the
        /// base is replaced once the panels are measured.
        /// </summary>
        public ScheduleSlotOverlay(string name, TimeData slot, Schedule schedule, int channelIdx) : base(name, string.Empty, new Size(MIN_WIDTH, 0))
        {
            this.schedule = schedule;
            // Null when nothing is scheduled in this slot; InitializeOverlay checks for this
            // before building predictions.
            this.program = this.schedule.GetTelecast(slot);
            this.channelIdx = channelIdx;
                        this.shares = new Dictionary<AudienceCategory, Label>();
            this.slot = slot;
            headline = GuiMgr.Loc.Format("overlay_scheduleslot_name", slot);

            audiencePool = new WatchData();
            Game.Instance.DailyEvents.ResetWatcherPool(audiencePool, true);

            audienceCalculator = new AudienceCountCalculator();
            audienceCalculator.Initialize(false);
            // Only the channel at channelIdx is registered with this calculator, the same channel
            // that keys channelWatchers.
            audienceCalculator.RegisterChannel(ClientMain.App.Player.Station.Channels[channelIdx]);

            channelWatchers = new Dictionary<Channel, WatchData>();
            channelWatchers.Add(ClientMain.App.Player.Station.Channels[channelIdx], new WatchData());

            // Runs last, once all state it reads has been set.
            InitializeOverlay();
        }

        protected override void InitializeOverlay()
        {
            // Layout is suspended while the panels are added and the height is summed, then
            // resumed once at the end.
            this.SuspendLayout();
            Panel mainPanel = this.CreateCenterPanel();
            Panel topPanel = this.CreateTopPanel(MIN_WIDTH);
            // The overlay height is the sum of its panels; the prediction panel height is added
            // below when that panel exists.
            this.Height = topPanel.Height + mainPanel.Height;
            this.Controls.Add(mainPanel);
            // Docking starts from the last control added, so the top panel takes its place first
            // and the Fill panel gets the rest.
            this.Controls.Add(topPanel);

            // The prediction panel dereferences program.Telecast throughout, so it is built only
            // when both are present.
            if (this.program != null && this.program.Telecast != null)
            {
                Panel predictionPanel = this.CreatePredictionPanel();
                this.Height += predictionPanel.Height;
                this.Controls.Add(predictionPanel);
            }

            this.ResumeLayout();
        }

        

        protected override Panel CreateCenterPanel()
        {
            // The fixed 266 leaves room for eight 32-pixel rows (256) plus 10.
            Panel centerPanel = new Panel(this.Name + "_mainPanel") {Dock = DockStyle.Fill, Height = 266};
            int width = ClientSize.Width;

            // Builds one row for each category value from 0 to 7, cast straight from the loop
            // index.
            for (int i = 0; i < 8; i++)
            {
                AudienceCategory ac = (AudienceCategory) i;

                Label label;
                Label absoluteLabel;
                Panel audiencePanel = CreateAudiencePanel(centerPanel.Name, ac, width, out label, out absoluteLabel);
                audiencePanel.Dock = DockStyle.Top;
                shares[ac] = label;
                // The share column leaves out today's event, while the absolute column, through
                // GetAbsoluteViewers, may include it.
                float percentage = GameData.Instance.TimeConsumeData.GetConsumationPercentage(ac, ref slot);
                label.Text = NumberUtils.FormatPercentage(percentage);
                absoluteLabel.Text = NumberUtils.FormatSpectators(GetAbsoluteViewers(ac));
                centerPanel.Controls.Add(audiencePanel);
            }

            return centerPanel;
        }

        protected Panel CreatePredictionPanel()
        {
            int width = ClientSize.Width;
            Panel predictionPanel = new Panel(this.Name + "_predictionPanel") {Dock = DockStyle.Bottom};
            Panel viewerPanel = new Panel(predictionPanel.Name + "_viewersPredictionPanel", "ItemPanel") {Dock = DockStyle.Top, Padding = new Padding(0, PANEL_MARGIN, 0, PANEL_MARGIN)};
            viewerPanel.Border.Size = new BorderSize(0, 0, 2, 0);
            Label viewerTitle = new Label(viewerPanel.Name + "_viewersTitle") {Dock = DockStyle.Top, TextSchemeName = "mediumWhiteFont", TextElement = {Alignment = TextAlignment.Center}};
            int titleHeight;
            string titleText = GuiMgr.Loc.Format("overlay_scheduleslot_prediction", program.Telecast);
            // The title wraps to the panel width, and the measured height becomes the label
            // height.
            string parsedText = MeasuringUtils.ParseDescriptionString("mediumWhiteFont", titleText, width, out titleHeight);
            viewerTitle.Text = parsedText;
            viewerTitle.Height = titleHeight;

            Panel viewersPanel = new Panel(viewerPanel.Name + "_viewersPanel")
            {
                Dock = DockStyle.Bottom,
                Height = program.Telecast.TargetAudiences.Count*32
            };

            // Must run before the loop below, which reads the counts this leaves in
            // channelWatchers.
            CalculateViewers();

            for (int i = 0; i < program.Telecast.TargetAudiences.Count; i++)
            {
                AudienceCategory ac = program.Telecast.TargetAudiences[i];
                Label label;
                Label absoluteLabel;
                Panel audiencePanel = CreateAudiencePanel(viewersPanel.Name, ac, width, out label, out absoluteLabel);
                audiencePanel.Dock = DockStyle.Top;
                // Prediction rows fill only the absolute column; their share label stays empty.
                absoluteLabel.Text =
                    NumberUtils.FormatSpectators(
                        channelWatchers[ClientMain.App.Player.Station.Channels[channelIdx]].GetCountOf(ac));
                viewersPanel.Controls.Add(audiencePanel);
            }

            // Padding of 10 at top and bottom, plus the title, plus all rows; for example, a title
            // of 20 and two audiences give 20 + 20 + 64 = 104.
            viewerPanel.Height = viewerPanel.Padding.Top + viewerPanel.Padding.Bottom + viewerTitle.Height +
                                 viewersPanel.Height;
            viewerPanel.Controls.Add(viewersPanel);
            viewerPanel.Controls.Add(viewerTitle);
            
            predictionPanel.Height = viewerPanel.Height;
            
            // The profit estimate appears only when the telecast is a Show.
            if (this.program.Telecast is Show)
            {
                Panel profitPanel = new Panel(predictionPanel.Name + "_profitPredictionPanel", "ItemPanel")
                {
                    Dock = DockStyle.Bottom,
                    Padding = new Padding(0, PANEL_MARGIN, 0, 0)
                };
                profitPanel.Border.Size = new BorderSize(0, 0, 2, 0);
                Label profitTitle = new Label(profitPanel.Name + "_profitTitle")
                {
                    Dock = DockStyle.Top,
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = {Alignment = TextAlignment.Right}
                };
                string profitText = GuiMgr.Loc["overlay_scheduleslot_prediction_profit"];
                string profitParsedText = MeasuringUtils.ParseDescriptionString("mediumWhiteFont", profitText,
                                                                                width, out titleHeight);
                profitTitle.Text = profitParsedText;
                profitTitle.Height = titleHeight;

                Label profitLabel = new Label(profitPanel.Name + "_profitLabel")
                {
                    Dock = DockStyle.Bottom,
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = {Alignment = TextAlignment.BottomRight}
                };
                // GetExpectedShowProfit clears and refills channelWatchers, which is harmless here
                // because the viewer labels were already set above.
                profitLabel.Text = NumberUtils.FormatMoney(GetExpectedShowProfit());
                profitLabel.Height = SINGLE_LINE_TEXT_HEIGHT;

                // Only top padding applies here: 10 + title height + 20 for the single-line value.
                profitPanel.Height = profitPanel.Padding.Top + profitTitle.Height + profitLabel.Height;
                profitPanel.Controls.Add(profitTitle);
                profitPanel.Controls.Add(profitLabel);
                
                predictionPanel.Height += profitPanel.Height;
                predictionPanel.Controls.Add(profitPanel);
            }

            // Added last so it docks at the top first, with the profit panel docked below it.
            predictionPanel.Controls.Add(viewerPanel);
            return predictionPanel;
        }

        /// <summary>
        /// Builds one 32-pixel row: icon on the left with a 16 margin, a 115-wide value panel on
        /// the right, and the name label filling the space between. The two value labels are passed
        /// out empty so the caller can fill them.
        /// </summary>
        private Panel CreateAudiencePanel(string baseName, AudienceCategory category, int width, out Label shareValue,
                                          out Label absoluteValue)
        {
            Panel audiencePanel = new Panel(string.Format("{0}_{1}", baseName, category), string.Empty,
                                            new Size(width, 32));

            RegularSingleAudiencePanel iconPanel = new RegularSingleAudiencePanel(audiencePanel.Name + "_Icon")
            {
                Dock = DockStyle.Left,
                Margin = new Padding(0, 0, ICON_MARGIN, 0)
            };
            iconPanel[0] = category;

            Panel valuePanel = new Panel(audiencePanel.Name + "_values", string.Empty,
                                         new Size(VALUEPANEL_WIDTH, 32))
            {
                Dock = DockStyle.Right,
            };

            absoluteValue = new Label(valuePanel.Name + "_absoluteValue")
            {
                Width = ABSOLUTE_LABEL_WIDTH,
                Dock = DockStyle.Right,
                TextSchemeName = "smallWhiteFont",
                TextElement = {Alignment = TextAlignment.TopCenter}
            };

            shareValue = new Label(valuePanel.Name + "_shareValue")
            {
                Width = SHARE_LABEL_WIDTH,
                Dock = DockStyle.Left,
                TextSchemeName = "smallWhiteFont",
                TextElement = {Alignment = TextAlignment.TopCenter}
            };

            valuePanel.Controls.Add(shareValue);
            valuePanel.Controls.Add(absoluteValue);

            Label audienceName = new Label(audiencePanel.Name + "_Title")
            {
                Dock = DockStyle.Fill,
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.TopLeft },
                Text = Loc.ConstructedLocaleText("overlay_audience_{0}_name", category.ToString())
            };

            // The Fill label is added before valuePanel and iconPanel; docking runs from the last
            // added, so the label takes only the room the two leave between them.
            audiencePanel.Controls.Add(audienceName);
            audiencePanel.Controls.Add(valuePanel);
            audiencePanel.Controls.Add(iconPanel);
            return audiencePanel;
        }

        /// <summary>
        /// Scales the slot's consumption percentage by the pool viewers reachable at tech levels 0
        /// through the player's bigger_transmitter level. For example, 0.25 with 1000 at level 0
        /// and 400 at level 1 (maxLevel 1) gives 350.
        /// </summary>
        private int GetAbsoluteViewers(AudienceCategory ac)
        {
            float percentage;

            // Today's daily event is applied only when the schedule belongs to the current work
            // day.
            if (schedule.WorkDay == Game.Instance.Time.WorkDay)
            {
                percentage = GameData.Instance.TimeConsumeData.GetConsumationPercentage(ac, ref slot, Game.Instance.DailyEvents.TodaysEvent);
            }
            else
            {
                percentage = GameData.Instance.TimeConsumeData.GetConsumationPercentage(ac, ref slot);
            }

            int maxLevel = ClientMain.App.Player.Station.TechTree.getTechLevel(TechData.TechType.bigger_transmitter);

            int value = 0;
            // The bound is inclusive, so level 0 alone counts when maxLevel is 0.
            for (int i = 0; i <= maxLevel; i++)
            {
                value += audiencePool.GetCountOf(i, ac);
            }

            // The cast truncates toward zero, so fractions of a viewer are dropped.
            return (int) (percentage*value);
        }

        /// <summary>
        /// Makes one calculation for the whole telecast, sampled at the slot start plus half of
        /// Duration (integer division, so a Duration of 45 adds 22). The result is left in
        /// channelWatchers for the caller.
        /// </summary>
        private void CalculateViewers()
        {
            // Clearing first keeps counts from an earlier calculation from adding to the new one.
            channelWatchers[ClientMain.App.Player.Station.Channels[channelIdx]].Clear();
            TimeData showStartTime = this.schedule.Slots[program.StartSlot].Time + new TimeData(0, program.Telecast.Duration / 2);
            audienceCalculator.Calculate(new DayTimeData(this.schedule.WorkDay, showStartTime), this.program.Telecast, channelWatchers, false);
        }

        /// <summary>
        /// Samples each slot the show covers at its midpoint (slot start plus MinutesPerSlot/2) and
        /// totals the target-audience viewers. It averages them per slot and scales the average by
        /// the show_money modifier. For example, two slots with 3000 and 5000 viewers and a
        /// modifier of 1.5 give 8000/2*1.5 = 6000.
        /// </summary>
        private int GetExpectedShowProfit()
        {
            int slots = this.schedule.GetSlotsRequired(program.Telecast.Duration);
            long viewers = 0;
            TimeData calcTimeData = this.schedule.Slots[program.StartSlot].Time +
                                    new TimeData(0, GameData.Instance.MinutesPerSlot/2);
            for (int i = 0; i < slots; i++)
            {
                // Cleared every iteration so each slot sample counts only its own viewers.
                this.channelWatchers[ClientMain.App.Player.Station.Channels[channelIdx]].Clear();
                this.audienceCalculator.Calculate(new DayTimeData(this.schedule.WorkDay, calcTimeData),
                                                  this.program.Telecast,
                                                  this.channelWatchers, false);

                for (int j = 0; j < program.Telecast.TargetAudiences.Count; j++)
                {
                    viewers +=
                        this.channelWatchers[ClientMain.App.Player.Station.Channels[channelIdx]].GetCountOf(
                            program.Telecast.TargetAudiences[j]);
                }

                // Moves the sample point to the middle of the next slot.
                calcTimeData +=
                    new TimeData(0, GameData.Instance.MinutesPerSlot);
            }

            // The float division keeps the per-slot average exact before the modifier is applied,
            // and the cast truncates the result.
            return (int) ((float) viewers/slots*ClientMain.App.Player.Station.TechTree.modifyValue(TechData.Modifier.show_money));
        }
    }
}
