using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Confirmation dialog showing a telecast that is bought or sold at the auction, with its price.
    /// </summary>
    public class ProgramDialog : BuySellDialog
    {
        [Network(isNetworked = false)]
        protected Telecast Program;

        public ProgramDialog(string name, Telecast program, bool isBuyVersion)
            : base(name, Constants.CONFIRM_DIALOG_SMALL_SIZE, isBuyVersion)
        {
            Program = program;
            InitializePanels();
        }

        protected override void InitializeTopPanel()
        {
            base.InitializeTopPanel();
            ConfirmQuestion.Text = GuiMgr.Loc[IsBuyVersion ? "confirmation_telecast_buy" : "confirmation_telecast_sell"];
        }

        protected override void InitializeCenterPanel()
        {
            base.InitializeCenterPanel();

            // The scheduler version hides the panel's own price, which the money column shows.
            ProgramPanel programPanel = new ProgramPanel(CenterPanel.Name + "_ProgramPanel", true)
                                            {
                                                Program = Program,
                                                Border = { Size = BorderSize.Zero }
                                            };
            CenterPanel.Controls.Add(programPanel);

            MoneyLabel.Text = NumberUtils.FormatMoney(Program.Price);

            ResizeCenterPanels(programPanel);
        }
    }
}
