using System;
using System.Linq;
using Miyagi.Core;
using Miyagi.Controls;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    public static class ScrollUtils
    {
        /// <summary>
        /// The top and bottom margin of 4 match ARROW_VERTICALMARGIN, leaving a gap between the bar
        /// and the arrows.
        /// </summary>
        public static readonly Padding SCROLLBAR_MARGIN = new Padding(0, 4, 0, 4);
        public static readonly Padding SCROLLBAR_PADDING = new Padding(0, 2, 0, 2);

        public static readonly BorderSize SCROLLBAR_BORDERSIZE = new BorderSize(2, 2, 8, 8);
        public static readonly BorderSize THUMB_BORDERSIZE = new BorderSize(0, 0, 4, 4);


        public const int SCROLLBAR_WIDTH = 16;

        /// <summary>
        /// These private values repeat the numbers in the BorderSize fields above, and the two must
        /// stay in step.
        /// </summary>
        private const int SCROLLBAR_BORDER = 2;
        private const int SCROLLBAR_VERTICAL_BORDER = 8;
        private const int THUMB_VERTICAL_BORDER = 4;

        public const int ARROW_VERTICALMARGIN = 4;
        public static readonly Size ARROW_SIZE = new Size(SCROLLBAR_WIDTH, SCROLLBAR_WIDTH);


        /// <summary>
        /// Prepares needed gui elements for scrolable GUI (objectlist and ...)
        /// </summary>
        /// <param name="baseName">prefix name for gui element</param>
        /// <param name="slider"></param>
        /// <param name="upArrow"></param>
        /// <param name="bottomArrow"></param>
        /// <returns></returns>
        public static Panel InitializeSliderPanel(string baseName, out Slider slider, out Button upArrow, out Button bottomArrow)
        {
            //Scrollbar with arrows
            Panel sliderPanel = new Panel(baseName + "_SliderPanel", string.Empty, new Size(SCROLLBAR_WIDTH, 0));

            // "Scrollbar", "TArrow" and "BArrow" name skins that must exist in the loaded skin
            // set.
            slider = new Slider(baseName + "_Slider", "Scrollbar");
            slider.Dock = DockStyle.Fill;
            slider.Margin = SCROLLBAR_MARGIN;
            slider.Padding = SCROLLBAR_PADDING;
            slider.Border.Size = SCROLLBAR_BORDERSIZE;
            slider.Orientation = Orientation.Vertical;
            slider.Thumb.AutoSize = true;
            slider.Thumb.Border.Size = THUMB_BORDERSIZE;
            slider.EnableDefaultKeys = true;

            //Arrows
            upArrow = new Button(baseName + "_UpArrow", "TArrow", ARROW_SIZE) { Dock = DockStyle.Top };
            // The arrows dock top and bottom, and the slider fills the space left between them.
            bottomArrow = new Button(baseName + "_bottomArrow", "BArrow", ARROW_SIZE) { Dock = DockStyle.Bottom };

            sliderPanel.Controls.Add(slider);
            sliderPanel.Controls.Add(upArrow);
            sliderPanel.Controls.Add(bottomArrow);

            return sliderPanel;
        }

        /// <summary>
        /// Prepares events, sliderranges and panelcontrols to make elements scrollable 
        /// </summary>
        /// <param name="slider"></param>
        /// <param name="upArrow"></param>
        /// <param name="bottomArrow"></param>
        /// <param name="scrolledPanel"></param>
        public static void EnableScrolling(Slider slider, Button upArrow, Button bottomArrow, Panel scrolledPanel)
        {
            // Each arrow press moves by one small step, using the slider's own bounds.
            upArrow.MousePressed += (sender, e) => slider.SmallDecrement();
            bottomArrow.MousePressed += (sender, e) => slider.SmallIncrement();

            // A zero range means nothing scrolls until the resize action from
            // GetCheckScrollbarFunc sets Max.
            slider.Max = slider.Min = 0;
            // The panel moves up by the slider value, so value 0 shows the top of the content.
            slider.ValueChanged += (sender, e) => scrolledPanel.Top = -slider.Value;
        }

        /// <summary>
        /// Returns the computed anonymous function to resize the slider based on supplied delegates.
        /// The height of the slider is determined by getAvailableHeight. The scroll area is determined by getTotalHeight.
        /// The scrolledControl can be scrolled if visible according to the scrollbarArangement.
        /// </summary>
        /// <param name="sliderPanel">the panel containing the slider</param>
        /// <param name="slider">the slider area</param>
        /// <param name="scrolledControl">the element to be scrolled</param>
        /// <param name="getTotalHeight">delegate to query the injectSelection total height</param>
        /// <param name="getAvailableHeight">delegate to query the avaibale height</param>
        /// <returns>the invokeable anonymous method</returns>
        public static Action GetCheckScrollbarFunc(
            Panel sliderPanel,
            Slider slider,
            Panel scrolledControl,
            Func<int> getTotalHeight,
            Func<int> getAvailableHeight)
        {
            Action checkScrollbar = () =>
            {
                // The content height is both the scroll range and the scrolled panel height, so
                // these two always match.
                slider.Max = scrolledControl.Height = getTotalHeight();
                // The visible height is the page size, so the thumb covers the visible share of
                // the content.
                slider.LargeChange = sliderPanel.Height = getAvailableHeight();
                // The bar is shown only when content is taller than the view, e.g. 300 vs 200
                // shows it, 200 vs 200 hides it.
                sliderPanel.Visible = (slider.Max > slider.LargeChange);

                if (!sliderPanel.Visible)
                {   // scroll to top, if content fits into the available screen-space
                    scrolledControl.Top = 0;
                }
                else if (slider.Value + slider.LargeChange > slider.Max)
                {   // if slider exceed bottom border of control then scroll it back into place
                    // Clamps to the last full page, e.g. Max 300, LargeChange 200, Value 150
                    // becomes 100.
                    slider.Value = slider.Max - slider.LargeChange;
                }
            };

            return checkScrollbar;
        }

        /// <summary>
        /// Set focus for able to receive wheel-events
        /// </summary>
        /// <param name="view"></param>
        public static void SetWheelFocus(BaseControl view)
        {
            // Only the view itself and its direct children are searched, not deeper levels.
            if (SetListPanelFocus(view))
                return;

            foreach (BaseControl c in view.Controls)
            {
                if (SetListPanelFocus(c))
                    return;
            }

            // Throws when neither the view nor any direct child is a ListPanel.
            throw new ArgumentException("No suitable control found to set focus on", "view");
        }

        private static bool SetListPanelFocus(BaseControl control)
        {
            if (control is ListPanel)
            {
                GuiManager.Singleton.InputManager.FocusedControl = control;
                return true;
            }
            return false;
        }
    }
}
