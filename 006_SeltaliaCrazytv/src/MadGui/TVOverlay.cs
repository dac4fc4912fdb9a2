/*
 * Shows the channel's name as a headline and the title of the programme it is currently airing.
 * The overlay has a fixed minimum size of 370 x 235. InitializeOverlay reads the channel once when
 * the overlay is built, so the text does not follow later programme changes.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class TVOverlay : Overlay
    {
        private Channel channel;

        private const int MIN_WIDTH = 370;
        private const int MIN_HEIGHT = 235;

        private static readonly Size MIN_SIZE = new Size (MIN_WIDTH, MIN_HEIGHT);

        private static TVOverlay CreateOverlay (string name, Channel channel)
        {
            // MIN_SIZE is both the starting size and, through the constructor, the minimum size.
            TVOverlay retVal = new TVOverlay (name, channel, MIN_SIZE);
            retVal.InitializeOverlay();

            return retVal;
        }

        private TVOverlay (string name, Channel channel, Size size)
            : base (name, string.Empty, size)
        {
            MinSize = size;
            this.channel = channel;
        }

        /// <summary>
        /// Headline is the channel's name; the center shows the programme on air.
        /// </summary>
        protected override void InitializeOverlay()
        {
            SuspendLayout();
            headline = channel.DerivedLocName;
            ScheduledTelecast program = channel.CurrentProgram;
            // When nothing is airing, CurrentProgram is null and the description is empty. The
            // text is wrapped to the full 370 px width.
            SetDescription(program != null ? program.Telecast.ToString() : string.Empty, MIN_WIDTH);
            // The fill-docked center panel is added before the top panel.
            Controls.Add(CreateCenterPanel());
            Controls.Add(CreateTopPanel(MIN_WIDTH));
            ResumeLayout();
        }

        protected override Panel CreateCenterPanel()
        {
            Panel centerPanel = new Panel(Name + "_mainPanel", string.Empty) { Dock = DockStyle.Fill };
            centerPanel.Controls.Add(CreateDescriptionLabel());
            return centerPanel;
        }
    }
}
