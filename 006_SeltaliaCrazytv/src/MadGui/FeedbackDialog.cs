/*
 * Shows a modal message with an exclamation icon, word-wrapped text beside it and a single OK
 * button, and sizes the dialog to fit the text. Show creates the dialog 452 wide with a localized
 * message and builds its controls. Once a result is set, it runs the optional callback and
 * disposes the dialog. Show plays the error sound effect after calling ShowDialog.
 * InitializePanels must run after the width is set, because the text width is derived from
 * ClientSize.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.Client;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Dialog page for the confirmation dialog or more precisely, giving feedback about a users action.
    /// </summary>
    public class FeedbackDialog : Miyagi.Controls.OldDialog
    {
        private const int MIN_HEIGHT = 115;

        private const string DESCRIPTION_FONT = "mediumWhiteFont";

        private const int TEXT_HORIZONTALOFFSET = 6;
        private const int TEXT_VERTICALOFFSET = 10;
        private const int BUTTON_VERTICALOFFSET = 6;

        private string msg;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackDialog"/> class.
        /// </summary>
        public FeedbackDialog(string name, int width, string msg)
            : base(name, "Help")
        {
            Padding = HelpWindow.PADDING;
            Border.Size = HelpWindow.BORDERSIZE;
            InnerBorder.Size = HelpWindow.INNER_BORDERSIZE;

            Width = width;

            Modal = true;
            StartPosition = StartPosition.CenterParent;

            this.msg = msg;
        }

        protected void InitializePanels()
        {
            SuspendLayout();

            Position position = Position.Zero;

            BaseTexturedControl icon = new BaseTexturedControl(
                Name + "_Icon", "Balance_Exclamation_mark", Constants.ICON_SIZE);

            // Reserves 12 pixels beyond the icon; the text starts 6 past the icon, so 6 pixels
            // remain free on the right.
            int descriptionWidth = ClientSize.Width - (icon.Right + 12);

            // Get the height needed to fit all of the description text
            int descriptionHeight;
            // Wraps msg to that width and returns the height the wrapped text needs, and that
            // height sizes the label.
            string parsedDescription = MeasuringUtils.ParseDescriptionString(
                DESCRIPTION_FONT, msg, descriptionWidth, out descriptionHeight);

            position = new Position(icon.Right + TEXT_HORIZONTALOFFSET, TEXT_VERTICALOFFSET);
            Label description = Overlay.CreateDescriptionLabel(Name,
                                                               new Size(descriptionWidth, descriptionHeight),
                                                               DESCRIPTION_FONT, parsedDescription);
            description.Position = position;

            // The button goes below whichever is lower, the icon or the text plus 6, e.g. icon
            // bottom 40 and text bottom 90 put it at y 96.
            position = new Position(0, Math.Max(icon.Bottom, description.Bottom + BUTTON_VERTICALOFFSET));
            Button okButton = new Button(
                Name + "_OkButton", "Confirm_Ok", Constants.SMALLICON_SIZE, position)
                                  {Anchor = AnchorStyles.Bottom};
            okButton.MouseClick += (sender, e) =>
                                       {
                                           if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                           {
                                               DialogResult = DialogResult.Ok;
                                           }
                                       };

            Controls.Add(icon);
            Controls.Add(description);
            Controls.Add(okButton);
            
            // The height is at least 115. SizeFromClientSize adds the frame, so the client area
            // has that height rather than the whole dialog.
            int height = Math.Max(MIN_HEIGHT, okButton.Bottom);
            Size = SizeFromClientSize(new Size(Width, height));
            
            ResumeLayout();
        }

        public static void Show(Form owner, string name, string key, Action confirm = null)
        {
            FeedbackDialog dialog = new FeedbackDialog(name, 452, GuiManager.Singleton.Loc[key]);
            dialog.Owner = owner;
            dialog.InitializePanels();

            // Runs confirm on any result change, not only OK, and then disposes the dialog.
            dialog.DialogResultChanged +=
                (sender, e) =>
                    {
                        dialog = sender as FeedbackDialog;
                        if (confirm != null)
                        {
                            confirm();
                        }
                        dialog.Dispose();
                    };

            dialog.ShowDialog();
            AudioManager.PlayEffect("error");
        }
    }
}
