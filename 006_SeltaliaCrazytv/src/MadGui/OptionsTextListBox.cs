/*
 * OptionsBox of the standard width whose center panel holds a TextListPanel drawn in
 * smallWhiteFont. The three factories differ only in the total height they ask for.
 */
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class OptionsTextListBox : OptionsBox
    {
        public const int HEIGHT = 307;
        public const int SMALLHEIGHT = 151;

        /// <summary>
        /// 307 - 4 - 20 - 4 - 31 gives a content height of 248, and 151 gives 92.
        /// </summary>
        private const int AREA_MEDIUM_HEIGHT = HEIGHT - OptionsBox.TOP_BORDER - OptionsBox.TOPPANEL_HEIGHT - OptionsBox.BOTTOM_BORDER - OptionsBox.BOTTOMPANEL_HEIGHT;
        private const int AREA_SMALL_HEIGHT = SMALLHEIGHT - OptionsBox.TOP_BORDER - OptionsBox.TOPPANEL_HEIGHT - OptionsBox.BOTTOM_BORDER - OptionsBox.BOTTOMPANEL_HEIGHT;

        private TextListPanel listPanel;

        public static OptionsTextListBox Get(string name)
        {
            return new OptionsTextListBox(name, HEIGHT, "smallWhiteFont");
        }

        public static OptionsTextListBox GetSmall(string name)
        {
            return new OptionsTextListBox(name, SMALLHEIGHT, "smallWhiteFont");
        }

        public static OptionsTextListBox GetCustom(string name, int areaHeight)
        {
            // The literals equal the border and bar heights of the base box (59 in all), so
            // areaHeight 100 gives a box 159 high.
            return new OptionsTextListBox(name, areaHeight + 4 + 20 + 4 + 31, "smallWhiteFont");
        }

        protected OptionsTextListBox(string name, int height, string elementFont) : base(name, OptionsTextListBox.WIDTH, height)
		{
            // An empty material keeps the list from painting its own background over the box.
            listPanel = new TextListPanel(name + "_TextListPanel", elementFont) { Dock = DockStyle.Fill, MaterialSchemeName = string.Empty };
			CenterPanel.Controls.Add(listPanel);
        }

        public TextListPanel TextPanel
        {
            get
            {
                return listPanel;
            }
        }
    }
}
