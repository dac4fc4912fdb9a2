/*
 * Shows one auto-sized line of text. The constructor builds the label, InitializeOverlay does
 * nothing, and the overlay serves as its own center panel.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class SingleLineOverlay : Overlay
    {
        public static SingleLineOverlay CreateOverlay(string name, string description)
        {
            // InitializeOverlay is not called because it is empty.
            SingleLineOverlay singleLineOverlay = new SingleLineOverlay (name, description);
   
            return singleLineOverlay;
        }

        protected SingleLineOverlay (string name, string description) : base (name, string.Empty, Size.Zero)
        {
            // Lets the overlay, created at Size.Zero, take its size from the label.
            AutoSize = true;
            
            Label descriptionLabel = new Label (name + "_DescLabel")
            {
                AutoSize = true,
                TextSchemeName = "mediumWhiteFont",
                Text = description

            };

            Controls.Add(descriptionLabel);
        }

        // The constructor builds the single label, so there is nothing more to lay out.
        protected override void InitializeOverlay()
        {
        }

        /// <summary>
        /// Returns the overlay itself, because the label is added straight to it and there is no
        /// separate center panel.
        /// </summary>
        protected override Panel CreateCenterPanel()
        {
            return this;
        }
    }
}
