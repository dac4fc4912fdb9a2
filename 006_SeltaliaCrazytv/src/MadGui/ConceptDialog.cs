using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Confirmation dialog showing a concept that is bought or sold at the auction, with its price.
    /// </summary>
    public class ConceptDialog : BuySellDialog
    {
        [Network(isNetworked = false)]
        protected Concept Concept;

        public ConceptDialog(string name, Concept concept, bool isBuyVersion)
            : base(name, Constants.CONFIRM_DIALOG_SMALL_SIZE, isBuyVersion)
        {
            Concept = concept;
            InitializePanels();
        }

        protected override void InitializeTopPanel()
        {
            base.InitializeTopPanel();
            ConfirmQuestion.Text = GuiMgr.Loc[IsBuyVersion ? "confirmation_concept_buy" : "confirmation_concept_sell"];
        }

        protected override void InitializeCenterPanel()
        {
            base.InitializeCenterPanel();

            // The scheduler version hides the panel's own price, which the money column shows.
            ConceptPanel conceptPanel = new ConceptPanel(CenterPanel.Name + "_ConceptPanel", true)
                                            {
                                                Concept = Concept,
                                                Border = { Size = BorderSize.Zero }
                                            };
            CenterPanel.Controls.Add(conceptPanel);

            MoneyLabel.Text = NumberUtils.FormatMoney(Concept.Price);

            ResizeCenterPanels(conceptPanel);
        }
    }
}
