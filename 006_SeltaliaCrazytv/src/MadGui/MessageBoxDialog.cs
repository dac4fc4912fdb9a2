/*
 * Builds a modal, centred message box 256 pixels wide with localized text and optional OK and
 * Cancel buttons that set DialogResult. The dialog starts at zero size. The InfoText setter wraps
 * the text to the label width, sets the label height from the measured text, moves the button
 * panel below it and resizes the window around both. Because of this, the setter must run after
 * all child controls exist.
 */
namespace Seltalia.Crazytv.MadGui
{
    using Miyagi.Controls;
    using Miyagi.Core;
    using Miyagi.Events;

    public class MessageBoxDialog : OldDialog
    {
        private const int WIDTH = 256;

        private Panel bottomPanel;

        private Button okButton;
        private Button cancelButton;

        private Label infoText;

        public MessageBoxDialog(string name, string key, bool showOkButton, bool showCancelButton)
            : base(name, "Help", Size.Zero)
        {
            this.MinSize = this.MaxSize = Size.Zero;
            this.Padding = HelpWindow.PADDING;
            this.Border.Size = HelpWindow.BORDERSIZE;
            this.InnerBorder.Size = HelpWindow.INNER_BORDERSIZE;
            this.Width = WIDTH;
            this.Modal = true;

            this.StartPosition = StartPosition.CenterScreen;

            // The label starts with zero height; its real height comes from the InfoText setter.
            this.infoText = new Label(this.Name + "_infoText", new Size(this.ClientSize.Width, 0))
                                {
                                    TextSchemeName = "mediumWhiteFont",
                                    TextElement = { Alignment = TextAlignment.MiddleCenter }
                                };

            this.bottomPanel = new Panel(this.Name + "_bottomPanel", string.Empty, new Size(this.ClientSize.Width, 64))
                                   {
                                       Top = this.infoText.Bottom
                                   };

            // Cancel sits 64 pixels in from the right edge of the bottom panel; the OK button is
            // given no position in this constructor.
            this.cancelButton = new Button(name + "_CancelButton", "Confirm_Cancel", Constants.ICON_SIZE)
                                    {
                                        Left = this.bottomPanel.Width - 64
                                    };

            // Only a click with the input manager's grabbing mouse button cancels the dialog;
            // other buttons are ignored.
            this.cancelButton.MouseClick += 
                new System.EventHandler<MouseEventArgs>(
                (sender, e) => 
                    { 
                        if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) 
                            this.DialogResult = DialogResult.Cancel; 
                    });

            // Hidden buttons are still created and added, so okButton and cancelButton are never
            // null after construction.
            this.cancelButton.Visible = showCancelButton;

            this.bottomPanel.Controls.Add(this.cancelButton);

            this.okButton = new Button(name + "_OkButton", "Confirm_Ok", Constants.ICON_SIZE);

            this.okButton.MouseClick += 
                new System.EventHandler<MouseEventArgs>(
                (sender, e) => 
                    { 
                        // Only the grabbing mouse button closes the dialog with OK.
                        if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) 
                            this.DialogResult = DialogResult.OK; 
                    });

            this.okButton.Visible = showOkButton;

            this.bottomPanel.Controls.Add(this.okButton);

            this.Controls.Add(this.infoText);
            this.Controls.Add(this.bottomPanel);

            // Set last because the setter reads and moves both infoText and bottomPanel; the key
            // is looked up through GuiMgr.Loc.
            this.InfoText = GuiMgr.Loc[key];
        }

        public string InfoText
        {
            get
            {
                return this.infoText.Text;
            }

            private set
            {
                // Example: text that measures 48 pixels high makes the label 48 high, puts the
                // 64-pixel panel at y = 48 and the client area 112 high, and SizeFromClientSize
                // then converts that client size into the window size.
                int y2;
                this.infoText.Text =
                    MeasuringUtils.ParseDescriptionString(
                    this.infoText.TextSchemeName, value, this.infoText.Width, out y2);
                this.infoText.Height = y2;
                this.bottomPanel.Top = this.infoText.Bottom;
                this.Size = this.SizeFromClientSize(new Size(this.ClientSize.Width, this.bottomPanel.Bottom));
            }
        }
        private void CancelButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                DialogResult = DialogResult.Cancel;
        }
    }
}
