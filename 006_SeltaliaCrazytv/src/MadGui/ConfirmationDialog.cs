/*
 * Builds a fixed-size modal yes/no dialog with a localized question at the top and, at the bottom,
 * a show-again checkbox plus OK and Cancel buttons. Get creates and fills a dialog. Show prefixes
 * the owner's name and hands the dialog to ShowDialog. When confirmations are switched off in the
 * app data, ShowDialog skips the dialog and runs the yes action at once; otherwise it wires the
 * result to the yes/no callbacks. Confirming with the checkbox ticked writes the setting that
 * turns later confirmations off. The constructor does not build the panels, so subclasses must
 * call InitializePanels themselves.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.Client;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Dialog page for the confirmation dialog.
    /// </summary>
    public class ConfirmationDialog : Miyagi.Controls.OldDialog
    {
        protected const int CENTER_PANEL_PADDING = 6;

        private const int HEIGHT = 128;

        protected Panel TopPanel;
        protected Label ConfirmQuestion;
        protected Panel BottomPanel;

        private CheckBox checkButton;
        /// <summary>
        /// Flips on every CheckedChanged instead of reading the box, so starting from false it
        /// follows each tick and untick.
        /// </summary>
        private bool cachedCheckResult;

        public static ConfirmationDialog Get(string name)
        {
            return ConfirmationDialog.Get(name, "confirmation_default_msg");
        }

        public static ConfirmationDialog Get(string name, string key)
        {

            // The panels are built here rather than in the constructor, and ConfirmQuestion exists
            // only after InitializePanels, so the text is set afterwards.
            ConfirmationDialog dialog = new ConfirmationDialog(name, new Size(452, HEIGHT));
            dialog.InitializePanels();
            dialog.ConfirmQuestion.Text = GuiManager.Singleton.Loc[key];
            return dialog;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmationDialog"/> class.
        /// </summary>
        public ConfirmationDialog(string name, Size size)
            : base(name, "Help_Opaque", size)
        {
            Padding = HelpWindow.PADDING;
            Border.Size = HelpWindow.BORDERSIZE;
            InnerBorder.Size = HelpWindow.INNER_BORDERSIZE;

            // Setting both limits to the initial size keeps the dialog from being resized.
            MinSize = MaxSize = Size;

            Modal = true;
            StartPosition = StartPosition.CenterParent;
        }

        /// <summary>
        /// Builds both panels before adding either; subclasses that add more panels call this first
        /// so that TopPanel is ready.
        /// </summary>
        protected virtual void InitializePanels()
        {
            InitializeTopPanel();
            InitializeBottomPanel();
            Controls.Add(TopPanel);
            Controls.Add(BottomPanel);
        }
        protected virtual void InitializeTopPanel()
        {
            TopPanel = new Panel(Name + "_TopPanel", string.Empty, new Size(Width, 32));
            TopPanel.Dock = DockStyle.Top;

            ConfirmQuestion = new Label(TopPanel.Name + "_ConfirmQuestion", TopPanel.Size);
            ConfirmQuestion.TextSchemeName = "mediumWhiteFont";
            ConfirmQuestion.TextElement.Alignment = TextAlignment.CentreLeft;

            TopPanel.Controls.Add(ConfirmQuestion);

        }
        protected virtual void InitializeBottomPanel()
        {
            BottomPanel = new Panel(Name + "_BottomPanel", string.Empty, new Size(Width, 40));
            BottomPanel.Dock = DockStyle.Bottom;

            checkButton = new CheckBox(BottomPanel.Name + "_checkButton", "Confirm_Checkbox", Constants.CHECK_SIZE)
                              {Dock = DockStyle.Left};
            checkButton.CheckedChanged +=
                (sender, e) => { cachedCheckResult = !cachedCheckResult; };

            Label checkQuestion = new Label(BottomPanel.Name + "_checkQuestion")
                                      {
                                          Dock = DockStyle.Fill,
                                          TextSchemeName = "smallWhiteFont",
                                          TextElement = { Alignment = TextAlignment.CentreLeft },
                                          Text = GuiMgr.Loc["confirmation_show_again"],
                                          Margin = new Padding(4, 0, 8, 0)
                                      };

            Panel buttons = new Panel(BottomPanel.Name + "_Buttons", string.Empty, new Size(64, 32))
            {
                Dock = DockStyle.Right
            };

            Button okButton = new Button(buttons.Name + "_OkButton",
                                         "Confirm_Ok", Constants.SMALLICON_SIZE, Miyagi.Core.Position.Zero);
            // Only the grabbing mouse button sets the result; a click on OK with any other button
            // does nothing.
            okButton.MouseClick += (sender, e) =>
                                       {
                                           if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                           {
                                               DialogResult = DialogResult.Ok;
                                           }
                                       };
            buttons.Controls.Add(okButton);


            Button cancelButton = new Button(buttons.Name + "_CancelButton",
                                             "Confirm_Cancel", Constants.SMALLICON_SIZE, new Miyagi.Core.Position(32, 0));
            cancelButton.MouseClick += (sender, e) =>
                                           {
                                               if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                               {
                                                   DialogResult = DialogResult.Cancel;
                                               }
                                           };
            buttons.Controls.Add(cancelButton);

            BottomPanel.Controls.Add(checkQuestion);
            BottomPanel.Controls.Add(checkButton);
            BottomPanel.Controls.Add(buttons);
        }

        /// <summary>
        /// True when the user ticked the box; ShowDialog reads it on OK to switch later
        /// confirmations off.
        /// </summary>
        public bool DisableConfirm
        {
            get { return cachedCheckResult; }
        }

        public static void Show(Form owner, string name, string key, Action confirmYes)
        {
            Show(owner, name, key, confirmYes, null);
        }

        public static void Show(Form owner, string name, string key, Action confirmYes, Action confirmNo)
        {
            if (owner != null)
            {
                // With an owner, the owner's name is prefixed, e.g. owner "Shop" and name "Buy"
                // give "Shop_Buy".
                name = string.Format("{0}_{1}", owner.Name, name);
            }

            ConfirmationDialog dialog = ConfirmationDialog.Get(name, key);
            dialog.Owner = owner;
            ConfirmationDialog.ShowDialog(dialog, confirmYes, confirmNo);
        }

        public static void ShowDialog(ConfirmationDialog dialog, Action confirmYes, Action confirmNo = null)
        {
            // With confirmations off the dialog is never shown: it is taken out of the manager's
            // orphan controls and the yes action runs immediately.
            if (!ClientMain.AppData.Misc_Confirm)
            {
                GuiManager.Singleton.OrphanControls.Remove(dialog);
                confirmYes();
            }
            else
            {
                dialog.DialogResultChanged +=
                    (sender, e) =>
                        {
                            dialog = sender as ConfirmationDialog;

                            if (dialog.DialogResult == DialogResult.Ok)
                            {
                                // Stores the inverse of the checkbox, so OK with the box ticked
                                // sets Misc_Confirm to false and the next ShowDialog call takes
                                // the shortcut above.
                                ClientMain.AppData.Misc_Confirm = !dialog.DisableConfirm;
                                if (confirmYes != null)
                                {
                                    confirmYes();
                                }
                            }
                            else if (dialog.DialogResult == DialogResult.Cancel)
                            {
                                if (confirmNo != null)
                                {
                                    confirmNo();
                                }
                            }
                            // Disposes the dialog on any result change, including results other
                            // than OK and Cancel, after the matching callback has run.
                            dialog.Dispose();
                        };

                dialog.ShowDialog();
            }
        }
    }
}
