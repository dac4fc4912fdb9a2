/*
 * Fills the buy/sell confirmation layout with a caller-supplied question, an employee panel for
 * the worker and the worker's modified price. Show builds such a dialog from a confirmation mode
 * and a localization key and runs it as a confirmation.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Confirmation dialog showing a worker, e.g. before hiring, firing or training.
    /// </summary>
    public class WorkerDialog : BuySellDialog
    {
        [Network(isNetworked = false)]
        protected Worker Worker;
        private string msg;

        public WorkerDialog(string name, Worker worker, bool isBuyVersion, string msg)
            : base(name, Constants.CONFIRM_DIALOG_BIG_SIZE, isBuyVersion)
        {
            // Set before InitializePanels, which reads them.
            this.msg = msg;
            Worker = worker;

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

            EmployeePanel employeePanel = new EmployeePanel(CenterPanel.Name + "_EmployeePanel", string.Empty, true)
                                              {
                                                  Worker = Worker,
                                                  Border = { Size = BorderSize.Zero }
                                              };
            CenterPanel.Controls.Add(employeePanel);

            MoneyLabel.Text = NumberUtils.FormatMoney(Worker.ModifiedPrice);

            ResizeCenterPanels(employeePanel);
        }

        public static void Show(Form owner, string name, Worker worker, ConfirmationMode mode, string key, Action<Worker> confirmYes)
        {
            // Only Buy builds the buy version; every other mode builds the sell version, and Other
            // also hides the money column. The name is prefixed with the owner's name, and the
            // question is the localized text for key.
            WorkerDialog workerDialog = new WorkerDialog(owner.Name + "_" + name, worker, mode == ConfirmationMode.Buy,
                                                         GuiManager.Singleton.Loc[key])
                                            {
                                                Owner = owner,
                                                ShowMoney = mode != ConfirmationMode.Other
                                            };

            // The closure captures the worker, so confirmYes receives the same worker the dialog
            // showed; null is passed as the third argument.
            ConfirmationDialog.ShowDialog(workerDialog, () => confirmYes(worker), null);
        }
    }
}
