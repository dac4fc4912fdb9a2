using System;
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui.Controls
{
    /// <summary>
    /// A menu label that wobbles its text while the mouse is over it. UpdateFun is called once a frame.
    /// </summary>
    public class FunLabel : Label
    {
        private const double WOBBLE_SPEED = 0.012; // radians per millisecond
        private const int WOBBLE_AMPLITUDE = 4; // pixels

        private bool hovered;
        private int hoverStart;

        public FunLabel(string name) : base(name)
        {
            MouseEnter += (s, e) => { hovered = true; hoverStart = Environment.TickCount; };
            MouseLeave += (s, e) => { hovered = false; };
        }

        public void UpdateFun()
        {
            if (!hovered || !Visible)
            {
                TextElement.Offset = Position.Zero;
                return;
            }
            double phase = (Environment.TickCount - hoverStart) * WOBBLE_SPEED;
            TextElement.Offset = new Position((int)Math.Round(Math.Sin(phase) * WOBBLE_AMPLITUDE),
                                              (int)Math.Round(Math.Sin(phase * 2) * WOBBLE_AMPLITUDE / 2));
        }
    }
}
