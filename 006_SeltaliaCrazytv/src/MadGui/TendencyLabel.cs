/*
 * Lays out a fixed-height row with a tendency arrow docked on the left and a number label filling
 * the rest. Subclasses write the label's text and call SetArrow with the same value, so the arrow
 * image follows its sign.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public abstract class TendencyLabel : Panel
    {
        public const int HEIGHT = 24;
        protected const int ARROW_WIDTH = 24;
        protected const int ARROW_HEIGHT = 24;

        protected static readonly Size ARROW_SIZE = new Size(ARROW_WIDTH, ARROW_HEIGHT);

        private BaseTexturedControl arrow;
        protected Label numberLabel;

        /// <summary>
        /// The row is always 24 pixels high, and the label is created 24 pixels narrower than the
        /// row to leave room for the arrow.
        /// </summary>
        public TendencyLabel(string name, int width, TextAlignment textAlignment) : base(name, string.Empty, new Size(width, HEIGHT))
        {
            SuspendLayout();
            arrow = new BaseTexturedControl(name + "_Arrow", string.Empty, ARROW_SIZE) {Dock = DockStyle.LEFT};
            numberLabel = new Label(name + "_NumberLabel", new Size(width - ARROW_WIDTH, HEIGHT))
                              {Dock = DockStyle.FILL, TextSchemeName = "mediumWhiteFont", TextElement = {Alignment = textAlignment}};
            Controls.Add(numberLabel);
            Controls.Add(arrow);
            ResumeLayout();
        }

        protected void SetArrow(double newNumber)
        {
            // A positive value picks the up image, a negative one the down image, and zero the
            // hold image. NaN also ends up at hold, because both comparisons are false for it.
            if (newNumber > 0)
            {
                arrow.MaterialSchemeName = "Balance_Tendency_Up";
            }
            else if (newNumber < 0)
            {
                arrow.MaterialSchemeName = "Balance_Tendency_Down";
            }
            else
            {
                arrow.MaterialSchemeName = "Balance_Tendency_Hold";
            }
        }
    }
}
