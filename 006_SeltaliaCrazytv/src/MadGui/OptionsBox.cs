/*
 * Panel with a 4-pixel border, a top bar holding a centered title, a bottom bar, and a center
 * panel that fills the rest for content. The factories take the height of the content area and add
 * the borders and bars. For example, GetCustom(name, 200) builds a box 278 wide and 200 + 4 + 20 +
 * 4 + 31 = 259 high.
 */
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class OptionsBox : Miyagi.Controls.Panel
    {
        public const int WIDTH = 278;

        public const int TOP_BORDER = 4;
        public const int BOTTOM_BORDER = 4;
        public const int HORIZONTAL_BORDER = 4;

        protected const int TOPPANEL_HEIGHT = 20;
        protected const int BOTTOMPANEL_HEIGHT = 31;

        public const string MENUBAR_MATERIAL = "CharEditor_Menubar";

        private Miyagi.Controls.Label title;
        private Miyagi.Controls.Panel centerPanel;
        private Miyagi.Controls.Panel bottomPanel;

        /// <summary>
        /// Areas 100 by 50 with bars of 20 and 31 give 108 by 109.
        /// </summary>
        public static OptionsBox GetCustom(string name, int areaWidth, int areaHeight,
                                           int topHeight, int bottomHeight, string fontName)
        {
            return new OptionsBox(name, areaWidth + 2 * HORIZONTAL_BORDER,
                                        areaHeight + TOP_BORDER + topHeight + BOTTOM_BORDER + bottomHeight,
                                        topHeight, bottomHeight, fontName);

        }

        public static OptionsBox GetCustom(string name, int areaHeight)
        {
            return new OptionsBox(name, WIDTH, areaHeight + TOP_BORDER + TOPPANEL_HEIGHT + BOTTOM_BORDER + BOTTOMPANEL_HEIGHT);
        }

        protected OptionsBox(string name, int width, int height) : this(name, width, height, TOPPANEL_HEIGHT, BOTTOMPANEL_HEIGHT, "mediumWhiteFont")
        {
        }

        protected OptionsBox(string name, int width, int height, int topHeight, int bottomHeight, string titleFont)
            : base(name, "OptionsListBox", new Size(width, height))
		{
            // Padding equal to the border keeps the docked panels inside the frame.
            this.Padding = new Padding(HORIZONTAL_BORDER, TOP_BORDER, HORIZONTAL_BORDER, BOTTOM_BORDER);
            this.Border.Size = new BorderSize(HORIZONTAL_BORDER, TOP_BORDER, HORIZONTAL_BORDER, BOTTOM_BORDER);

            // Both bars are created with width 0; docking to the top and bottom edges gives them
            // their width.
            Miyagi.Controls.Panel topPanel = new Miyagi.Controls.Panel(name + "_TopPanel", MENUBAR_MATERIAL,
                                                                       new Size(0, topHeight))
                                                 {Dock = DockStyle.Top};
            title = new Miyagi.Controls.Label(name + "_Title", new Size(0, topHeight)) 
            {Dock = DockStyle.Fill, TextSchemeName = titleFont, TextElement = {Alignment = TextAlignment.MiddleCenter}};
            topPanel.Controls.Add(title);

            bottomPanel = new Miyagi.Controls.Panel(name + "_BottomPanel", MENUBAR_MATERIAL, new Size(0, bottomHeight))
                              {Dock = DockStyle.Bottom};

			// Fill docking gives the center panel the space between the two bars.
			centerPanel = new Miyagi.Controls.Panel(name + "_CenterPanel") { Dock = DockStyle.Fill };
			Controls.Add(centerPanel);
			Controls.Add(topPanel);
			Controls.Add(bottomPanel);
        }

        /// <summary>
        /// The bottom bar starts empty; callers add their own controls to it.
        /// </summary>
        public Miyagi.Controls.Panel BottomPanel
        {
            get
            {
                return bottomPanel;
            }
        }

        public Miyagi.Controls.Panel CenterPanel
        {
            get
            {
                return centerPanel;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the title label in the top bar.
        /// </summary>
        public string Title
        {
            get
            {
                return title.Text;
            }
            set
            {
                title.Text = value;
            }
        }
    }
}
