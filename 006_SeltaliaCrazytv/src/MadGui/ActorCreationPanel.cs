/*
 * Builds one fixed 340 by 48 row for an actor in the editor: a photo, a name label, and edit and
 * random buttons. Owners set FullName and Photo and hook the exposed Pen and Random buttons. Reset
 * blanks the photo and name, and Dispose removes the tooltip overlays added in the constructor.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    [GameSystem.Network.Network(isNetworked = false)]
    public class ActorCreationPanel : Panel
    {
        private const int TOTAL_VERTICAL_PADDING = 16;
        public const int TOP_PADDING = 7;
        public const int LEFT_PADDING = 7;
        public const int BOTTOM_PADDING = 9;
        public const int RIGHT_PADDING = 16;
        public const int HEIGHT = 48;
        public const int WIDTH = 340;
        private const int TEXTAREA_WIDTH = 172;
        private const int TEXTAREA_XOFFSET = 2;
        private const int TEXTAREA_YOFFSET = 10;
        private const int RANDOMICON_WIDTH = 52;
        private const int ELEMENT_XOFFSET = 8;

        public static readonly Padding PADDING = new Padding(LEFT_PADDING, TOP_PADDING, RIGHT_PADDING, BOTTOM_PADDING);
        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);
        private static readonly Size RANDOMICON_SIZE = new Size(RANDOMICON_WIDTH, 32);

        private BaseTexturedControl photo;
        private Label name;
        private Button pen;
        private Button random;

        public ActorCreationPanel(string name) : base(name, "MovieEditor_Actor_bg", SIZE)
        {
            Padding = PADDING;

            SuspendLayout();

            Position pos = Position.Zero;
            // The photo sits at the panel's padded origin with the small blank icon.
            photo = new BaseTexturedControl(Name + "_photo", Constants.GetSmallVersion("Blank_Icon"), Constants.SMALLICON_SIZE, pos);

            // The name label starts 8 + photo width + 2 pixels right of the photo's origin and 10
            // pixels down.
            pos.Offset(ELEMENT_XOFFSET + photo.Width + TEXTAREA_XOFFSET, TEXTAREA_YOFFSET);
            this.name = new Label(Name + "_name", new Size(TEXTAREA_WIDTH, Constants.MEDIUMFONT_HEIGHT), pos)
                {
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.TopLeft }
                };

            // The random button is fixed at x 272; the pen button then goes 40 pixels to its left,
            // at x 232.
            pos = new Position(272, 1);
            random = new Button(Name + "_random", "MovieEditor_Random_button", RANDOMICON_SIZE, pos);
            pos.Offset(-40, 0);
            pen = new Button(Name + "_pen", "MovieEditor_Button_edit", Constants.SMALLICON_SIZE, pos);

            Controls.Add(photo);
            Controls.Add(this.name);
            Controls.Add(pen);
            Controls.Add(random);

            // Layout resumes only after all four controls are added; the tooltip overlays are
            // attached after that.
            ResumeLayout();

            OverlayUtils.SetSingleLineOverlay(random, "overlay_main_random");
            OverlayUtils.SetSingleLineOverlay(pen, "overlay_edit");
        }

        public string FullName
        {
            set { name.Text = value; }
        }

        public Button Pen
        {
            get { return pen; }
        }

        public string Photo
        {
            set { photo.MaterialSchemeName = value; }
        }

        public Button Random
        {
            get { return random; }
        }

        public void Reset()
        {
            // Only the photo and name are cleared; the buttons and their handlers are left as they
            // are.
            photo.MaterialSchemeName = "Blank_Icon";
            name.Text = string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // The overlays are removed only on explicit disposal, before the base class
                // disposes the buttons.
                OverlayToolTip.RemoveOverlays(random, pen);
            }
            base.Dispose(disposing);
        }
    }
}
