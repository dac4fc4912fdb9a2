/*
 * Extends the confirmation dialog with a center panel below the top panel that holds a
 * right-docked money column: a coin symbol above a centered price label, with the symbol red in
 * the buy version. InitializeCenterPanel only creates this frame at zero size. A subclass adds its
 * own content panel and then calls ResizeCenterPanels to fit the frame around it. The panels must
 * be built before ShowMoney is set, because the setter touches MoneyPanel and MoneyLabel.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Dialog page for the confirmation dialog.
    /// </summary>
    public class BuySellDialog : ConfirmationDialog
    {
        /// <summary>
        /// InitializeCenterPanel reads this, so it must be set before the panels are built; the
        /// constructor sets it and does not build them.
        /// </summary>
        protected bool IsBuyVersion;

        protected Panel CenterPanel;
        protected Panel BorderPanel;
        protected Panel MoneyPanel;
        protected Label MoneyLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuySellDialog"/> class.
        /// </summary>
        public BuySellDialog(string name, Size size, bool isBuyVersion)
            : base(name, size)
        {
            IsBuyVersion = isBuyVersion;
        }

        public bool ShowMoney
        {
            set { MoneyPanel.Visible = MoneyLabel.Visible = value; }
        }

        protected override void InitializePanels()
        {
            base.InitializePanels();
            // Runs after the base has built TopPanel, because the center panel is placed at y =
            // TopPanel.Height.
            InitializeCenterPanel();
            Controls.Add(CenterPanel);
        }

        protected virtual void InitializeCenterPanel()
        {
            CenterPanel = new Panel(Name + "_CenterPanel", "ItemPanel_Highlighted",
                                    new Size(0, 0), new Position(0, TopPanel.Height));
            CenterPanel.Padding = new Padding(CENTER_PANEL_PADDING);

            BorderPanel = new Panel(CenterPanel.Name + "_BorderPanel", "ItemPanel", new Size(96, 0));
            BorderPanel.Dock = DockStyle.Right;
            BorderPanel.Border.Size = new BorderSize(2, 0, 0, 0);

            MoneyPanel = new Panel(BorderPanel.Name + "_MoneyPanel", string.Empty, new Size(BorderPanel.Width, 52));

            BaseTexturedControl moneySymbol = new BaseTexturedControl(BorderPanel.Name + "_moneySymbol",
                                                                      IsBuyVersion ? "Employee_Money_Red" : "Employee_Money",
                                                                      Constants.MONEY_SIZE);
            // Centers the symbol in the 96-wide column, e.g. a 32-wide symbol lands at x = 48 - 16
            // = 32.
            moneySymbol.Position = new Position(MoneyPanel.Width/2 - moneySymbol.Width/2, 0);

            MoneyPanel.Controls.Add(moneySymbol);

            MoneyLabel = new Label(
                BorderPanel.Name + "_MoneyLabel", new Size(BorderPanel.Width, 32), new Position(0, moneySymbol.Height));
            MoneyLabel.TextSchemeName = "smallWhiteFont";
            MoneyLabel.TextElement.Alignment = TextAlignment.Centre;

            MoneyPanel.Controls.Add(MoneyLabel);

            BorderPanel.Controls.Add(MoneyPanel);

            CenterPanel.Controls.Add(BorderPanel);
        }

        protected void ResizeCenterPanels(Panel contentPanel)
        {
            BorderPanel.Height = contentPanel.Height;
            // Places the money block a little above the vertical middle of the content, e.g.
            // content 100 high gives y = 50 - 8 = 42.
            MoneyPanel.Position = new Position(MoneyPanel.Position.X, contentPanel.Height / 2 - 8);
            
            // Adds the money column and both paddings to the content, e.g. a 200 by 100 content
            // panel with padding 6 gives 200 + 96 + 12 = 308 by 100 + 12 = 112.
            CenterPanel.Size = new Size(contentPanel.Width + BorderPanel.Width + CenterPanel.Padding.Left + CenterPanel.Padding.Right,
                                        contentPanel.Height + CenterPanel.Padding.Top + CenterPanel.Padding.Bottom);
        }
    }
}
