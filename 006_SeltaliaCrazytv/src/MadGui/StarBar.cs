/*
 * Shows a progress bar with a star icon and a time readout beside it, for a value between 0 and
 * Max. Each change of Max or Value ends in AdjustMaterials, which picks the materials. At 0 the
 * bar is empty, the star is blank and the time is hidden. When Value equals Max the star uses the
 * full colour, otherwise the half colour, and the star gets the shared tooltip overlay for that
 * colour. Dispose removes those overlays from the star. The constructor ends with SetMax(0), so
 * the materials are set before first use.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class StarBar : Panel
    {
        private const int WIDTH = 196;
        private const int HEIGHT = 24;

        private const int PROGRESSBAR_YOFFSET = 6;

        public const int STAR_XOFFSET = 4;

        private const int TIME_WIDTH = 36;
        public const int TIME_XOFFSET = 4;
        private const int TIME_YOFFSET = 6;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);
        
        private static readonly Position PROGRESSBAR_POSITION = new Position(0, PROGRESSBAR_YOFFSET);
        private static readonly Position STAR_POSITION = new Position(132, 0);
        /// <summary>
        /// Gives x = 4 + 132 + 24 = 160 and the same y offset of 6 as the bar.
        /// </summary>
        private static readonly Position TIME_POSITION = new Position(STAR_XOFFSET + STAR_POSITION.X + 24, PROGRESSBAR_YOFFSET);
        
        private ProgressBar bar;
        private BaseTexturedControl star;
        private TimePanel time;

        private string barMaterial;
        private StarColor halfStar;
        private StarColor fullStar;

        public StarBar(string name, string barMaterial, StarColor halfColor, StarColor fullColor) : base(name, String.Empty, SIZE)
        {
            SuspendLayout();

            bar = new ProgressBar(name + "_ProgressBar", "StarBar_Empty", Constants.PROGRESSBAR_SIZE, PROGRESSBAR_POSITION);
            bar.Bar.Orientation = Miyagi.Core.Orientation.Horizontal;
            bar.Bar.Offset = Constants.PROGRESSBAR_FILLOFFSET;
            bar.Border.Size = Constants.PROGRESSBAR_BORDERSIZE;
            star = new BaseTexturedControl(name + "_Star", String.Empty, Constants.STAR_SIZE, STAR_POSITION);
            time = new TimePanel(name + "_TimePanel", String.Empty, new Size(TIME_WIDTH, Constants.SMALLFONT_HEIGHT), TIME_POSITION)
            {
                TextSchemeName = "smallWhiteFont"
            };

            Controls.Add(bar);
            Controls.Add(star);
            Controls.Add(time);

            ResumeLayout();

            this.barMaterial = barMaterial;
            this.halfStar = halfColor;
            this.fullStar = fullColor;

            SetMax(0);
        }

        public int Max
        {
            get { return bar.Max; }
            set
            {
                // A negative Max throws; setting the current value again is skipped, so materials
                // are not recomputed needlessly.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Max", "The max value can't be less than 0");

                if (bar.Max != value)
                    SetMax(value);
            }
        }

        public TimeData Time
        {
            get { return time.Time; }
            set { time.Time = value; }
        }

        public int Value
        {
            get { return bar.Value; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Value", "The value can't be less than 0");

                // Values above Max are clamped, not rejected: with Max 3, setting 5 stores 3 and
                // shows the full star.
                if (value > Max)
                    value = Max;

                if (bar.Value != value)
                    SetValue(value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                OverlayToolTip.RemoveOverlays(star);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lowering Max below Value goes through the Value setter, whose SetValue calls
        /// AdjustMaterials. Otherwise AdjustMaterials is called directly, so each path updates the
        /// materials exactly once. Example: Value 5 and Max set to 3 gives Value 3 and the full
        /// star.
        /// </summary>
        private void SetMax(int max)
        {
            bar.Max = max;

            if (max < Value)
                Value = max;
            else
                AdjustMaterials();
        }

        private void SetValue(int value)
        {
            bar.Value = value;

            AdjustMaterials();
        }

        private void AdjustMaterials()
        {
            StarColor nowColor = StarColor.Blank;

            if (Value == 0)
            {
                bar.MaterialSchemeName = "StarBar_Empty";
                
                // SINGLESTAR_MATERIALS is indexed by the int value of StarColor, so the array
                // order must match the enum.
                star.MaterialSchemeName = Constants.SINGLESTAR_MATERIALS[0];
                time.Visible = false;

                nowColor = StarColor.Blank;
            }
            else
            {
                time.Visible = true;

                if (Value == Max)
                {
                    star.MaterialSchemeName = Constants.SINGLESTAR_MATERIALS[(int)fullStar];

                    nowColor = fullStar;
                }
                else
                {
                    star.MaterialSchemeName = Constants.SINGLESTAR_MATERIALS[(int)halfStar];

                    nowColor = halfStar;
                }

                bar.MaterialSchemeName = barMaterial;
            }

            // At Value 0 no tooltip call is made, so the star keeps whatever tooltip it last had.
            if (nowColor != StarColor.Blank)
            {
                // Needs the default GUI's tooltip to be an OverlayToolTip; otherwise oTT is null.
                OverlayToolTip oTT = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;

                oTT.SetSharedToolTip(star, StarsPanel.Overlays[nowColor]);
            }
        }
    }
}
