/*
 * Lays out one row of an overlay: a name caption, an icon in its own padded container, and a value
 * text that takes the remaining width and can be changed after construction. The row is 20 pixels
 * high, or as high as the icon when that is taller.
 */
namespace Seltalia.Crazytv.MadGui
{
    using Miyagi.Controls;
    using Miyagi.Core;

    using System;

    public class OverlayLabel : Panel
    {
        private const int MIN_HEIGHT = 20; //Label Height works with 16, but margin is bad

        private Label nameLabel;
        private BaseTexturedControl icon;

        private Label value;

        public OverlayLabel(string name, int width, Size iconSize, string nameText, string iconMaterial)
            : base(name)
        {
            this.SuspendLayout();
            this.Size = new Size(width, Math.Max(MIN_HEIGHT, iconSize.Height));

            nameLabel = new Label(name + "_nameLabel")
            {
                Dock = DockStyle.Left,
                AutoSize = true,
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.MiddleLeft },
                Text = nameText
            };

            // The container gives the icon 10 pixels of margin on each side and docks to the left
            // like the name label.
            Panel container = new Panel(name + "_container")
            {
                Dock = DockStyle.Left,
                Width = iconSize.Width,
                Margin = new Padding(10, 0, 10, 0)
            };

            icon = new BaseTexturedControl(name + "_Icon", iconMaterial, iconSize);
            container.Controls.Add(icon);

            // Fill docking lets the value label take whatever width the name label and icon
            // container leave.
            value = new Label(name + "_Value")
            {
                Dock = DockStyle.Fill,
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.MiddleLeft }
            };

            this.Controls.Add(value);
            this.Controls.Add(container);
            this.Controls.Add(nameLabel);
            this.ResumeLayout();


            nameLabel.Enabled = container.Enabled = value.Enabled = false; // handle all mouse events with the overlay
        }

        public string Value
        {
            get
            {
                // In the getter, value is the field; in the setter, this.value is the field and
                // bare value is the assigned text.
                return value.Text;
            }

            set
            {
                this.value.Text = value;
            }
        }
    }
}
