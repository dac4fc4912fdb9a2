/*
 * Confirmation dialog for buying or selling a Sabotage. The question text comes from the given
 * message, and the center shows the sabotage's panel beside its price. Get builds the dialog under
 * the owner and uses the red money symbol in buy mode. It hides the price for
 * ConfirmationMode.Other and runs the dialog through ConfirmationDialog.ShowDialog, which passes
 * the sabotage to the yes callback.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Dialog page for the confirmation dialog.
    /// </summary>
    public class SabotageDialog : BuySellDialog
    {
        [Network(isNetworked = false)]
        protected Sabotage Sabotage;
        private string msg;

        /// <summary>
        /// Initializes a new instance of the <see cref="SabotageDialog"/> class.
        /// </summary>
        public SabotageDialog(string name, Sabotage sabotage, bool isBuyVersion, string msg)
            : base(name, Constants.CONFIRM_DIALOG_SMALL_SIZE, isBuyVersion)
        {
            this.msg = msg;
            Sabotage = sabotage;

            // Called only after msg and Sabotage are set, because the overridden panel builders
            // read both.
            InitializePanels();
        }

        protected override void InitializeTopPanel()
        {
            base.InitializeTopPanel();
            ConfirmQuestion.Text = msg;
        }

        protected override void InitializeCenterPanel()
        {
            base.InitializeCenterPanel();

            // The panel's own money display is hidden, and the price appears in the inherited
            // money column instead.
            SabotagePanel sabotagePanel = new SabotagePanel(CenterPanel.Name + "_SabotagePanel")
                                             {
                                                 Sabotage = Sabotage,
                                                 Border = { Size = Miyagi.Core.BorderSize.Zero},
                                                 ShowMoney = false
                                             };

            CenterPanel.Controls.Add(sabotagePanel);

            MoneyLabel.Text = NumberUtils.FormatMoney(Sabotage.Price);
            
            // Sizes the frame and money column to the sabotage panel, so this must run after that
            // panel is created.
            ResizeCenterPanels(sabotagePanel);
        }

        protected override void InitializeBottomPanel()
        {
            base.InitializeBottomPanel();
        }

        public static void Get(Form owner, string name, Sabotage sabotage, ConfirmationMode mode, string key, Action<Sabotage> confirmYes)
        {

            // Needs a non-null owner, whose name prefixes the dialog name; only buy mode selects
            // the red money symbol.
            SabotageDialog sabotageDialog = new SabotageDialog(owner.Name + "_" + name, sabotage, mode == ConfirmationMode.Buy,
                                              GuiManager.Singleton.Loc[key])
                                                {
                                                    Owner = owner,
                                                    ShowMoney = mode != ConfirmationMode.Other
                                                };

            ConfirmationDialog.ShowDialog(sabotageDialog, () => confirmYes(sabotage), null);
        }
    }
}
