using System;
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A one-line label whose text runs from right to left through the control (the TV newsticker) and starts over when it has passed.
    /// </summary>
    public class ScrollingLabel : Label
    {
        private float scrollPosition;

        public ScrollingLabel(string name) : base(name)
        {
            TextChanged += (s, e) => UpdateOffset();
            SizeChanged += (s, e) => UpdateOffset();
        }

        /// <summary>
        /// Moves the text left by the given share of the whole run (control width plus text width); 1 is a full run.
        /// </summary>
        public void scroll(float amount)
        {
            scrollPosition += amount;
            scrollPosition -= (float)Math.Floor(scrollPosition);
            UpdateOffset();
        }

        private void UpdateOffset()
        {
            int run = ClientSize.Width + TextSize.Width;
            TextElement.Offset = new Position(ClientSize.Width - (int)(scrollPosition * run), TextElement.Offset.Y);
        }
    }
}
