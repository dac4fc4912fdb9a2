/*
 * Builds a general-purpose overlay with a headline, an optional icon and a description text.
 * CreateOverlay passes Size.Zero, and InitializeOverlay then sets the size from the top panel
 * height plus the measured description height. The top panel is laid out right to left: the close
 * button first, then the icon when a material is given, and the headline gets whatever width is
 * left.
 */
using Miyagi.Collections;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    public class SimpleOverlay : Overlay
    {
        private const int MIN_WIDTH = 240;

        // Member Variables
        private string iconMaterial;
        /// <summary>
        /// Used only when iconMaterial is non-null.
        /// </summary>
        private Size iconSize;

        public static SimpleOverlay CreateOverlay(string name, string iconMaterial, Size iconSize, string headline, string description)
        {
            SimpleOverlay overlay = new SimpleOverlay(name, iconMaterial, iconSize, Size.Zero, headline, description);

            overlay.InitializeOverlay();

            return overlay;
        }

        /// <summary>
        /// Stores headline and description straight into the base fields; nothing is laid out until
        /// InitializeOverlay runs, which CreateOverlay does right away.
        /// </summary>
        protected SimpleOverlay(string name, string iconMaterial, Size iconSize, Size size, string headline, string description)
            : base(name, string.Empty, size)
        {
            this.iconMaterial = iconMaterial;
            this.iconSize = iconSize;
            this.formattedDescription = description;
            this.headline = headline;
        }

        protected override void InitializeOverlay()
        {
            SuspendLayout();
            // Must come before MinSize is computed, since descriptionSize is filled here.
            SetDescription(formattedDescription, MIN_WIDTH);

            Panel centerPanel = CreateCenterPanel();
            Panel topPanel = CreateTopPanel(MIN_WIDTH);

            // Width is fixed at 240, and height is the top panel plus the description. A 30 px top
            // panel and a 90 px description give 120.
            MinSize = new Size(MIN_WIDTH, topPanel.Height + descriptionSize.Height);
            Size = MinSize;

            Controls.Add(centerPanel);
            Controls.Add(topPanel);
            ResumeLayout();
        }

        protected override Panel CreateCenterPanel()
        {
            Panel centerPanel = new Panel(Name + "_mainPanel", string.Empty)
            {
                Dock = DockStyle.Fill
            };

            Label descriptionLabel = CreateDescriptionLabel();
            centerPanel.Controls.Add(descriptionLabel);

            return centerPanel;
        }

        /// <summary>
        /// The width parameter is reused as the remaining space for the headline. With width 240
        /// the close button goes at 205 and leaves 200. A 32 px icon then sits at 168 and leaves
        /// 163 for the headline.
        /// </summary>
        protected override Panel CreateTopPanel(int width)
        {
            Panel topPanel = new Panel(Name + "_topPanel")
            {
                Dock = DockStyle.Top
            };

            Button closeButton = HelpWindow.CreateCloseButton(this);
            closeButton.Left = width - 35;
            width = closeButton.Left - 5;

            int topPanelHeight = closeButton.Height;

            // A null material means no icon, and the headline keeps the full space left of the
            // close button.
            if (iconMaterial != null)
            {
                BaseTexturedControl iconControl = new BaseTexturedControl(Name + "_imageIcon", iconMaterial, iconSize)
                {
                    Left = width - iconSize.Width
                };

                topPanel.Controls.Add(iconControl);
                width = iconControl.Left - 5;
                topPanelHeight = System.Math.Max(topPanelHeight, iconControl.Height);
            }

            Label topLabel = new Label(Name + "_topLabel")
            {
                Width = width,
                TextSchemeName = "bigWhiteFont",
                TextElement = 
                { 
                    Alignment = TextAlignment.TopCenter
                },
                Text = headline
            };

            //Auto Formatting of the headline string
            int topLabelHeight;
            // Gets back the text to show at the label's width along with its height, which then
            // becomes the label height.
            topLabel.Text = MeasuringUtils.ParseDescriptionString(topLabel.TextSchemeName, headline, topLabel.Width, out topLabelHeight);
            topLabel.Height = topLabelHeight;

            if (topPanelHeight > topLabelHeight)
            {
                // Aligns a short headline to the bottom of a taller button or icon. For example, a
                // 30 px button with a 20 px label gives Top 10.
                topLabel.Top = topPanelHeight - topLabelHeight;
            }

            topPanel.Controls.Add(topLabel);
            topPanel.Controls.Add(closeButton);

            // Whichever is taller, the controls or the wrapped headline, sets the panel height.
            topPanel.Height = System.Math.Max(topPanelHeight, topLabel.Height);

            return topPanel;
        }
    }
}
