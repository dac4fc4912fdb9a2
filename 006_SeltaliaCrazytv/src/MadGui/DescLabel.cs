/*
 * Builds a fixed-size row panel that docks a caller-supplied value control on the right and fills
 * the rest with a description label; subclasses create the value control and expose its value.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// One line of a text panel: a description filling the left and a value control docked right.
    /// </summary>
    public abstract class DescLabel : Panel
    {
        private readonly Label descriptionLabel;

        protected DescLabel(string name, int width, int height, BaseControl valueControl) : base(name, string.Empty, new Size(width, height))
        {
            SuspendLayout();
            // The label starts at the row width minus the value control's width (300 and 80 give
            // 220); Fill docking then sizes it to the space left.
            descriptionLabel = new Label(name + "_DescriptionLabel", new Size(width - valueControl.Width, height))
                                   {Dock = DockStyle.Fill, TextSchemeName = "mediumWhiteFont", TextElement = {Alignment = TextAlignment.MiddleLeft}};
            valueControl.Dock = DockStyle.Right;
            Controls.Add(valueControl);
            Controls.Add(descriptionLabel);
            ResumeLayout();
        }

        public string Description
        {
            get { return descriptionLabel.Text; }
            set { descriptionLabel.Text = value; }
        }
    }
}
