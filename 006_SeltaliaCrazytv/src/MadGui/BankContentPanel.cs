/*
 * Builds one bank panel for the local player's station, in either a credit or an investment
 * variant, with a summary area above and a slider with a confirm button below. The constructor
 * lays out both halves and reads the station's next volume into currentVolume. It then fills the
 * texts, the slider range and the slider value for the chosen variant. currentVolume holds the
 * last confirmed amount. Clicking the cash register sends the signed gap between the slider and
 * that amount as a banking transaction message, then moves currentVolume to the slider value.
 * Tooltip overlays attached to the icon and the slider are removed again on disposal.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv;

namespace Seltalia.Crazytv.MadGui
{
    public class BankContentPanel : Panel
    {
        /// <summary>
        /// Fixed panel height: TOPPANEL_HEIGHT of it goes to the top area docked at the top, and
        /// the bottom area, docked to fill, takes what remains.
        /// </summary>
        public const int HEIGHT = 170;
        public const int TOPPANEL_HEIGHT = 95;

        internal static readonly Padding TOPPANEL_PADDING = new Padding(6);
        internal static readonly Padding BOTTOMPANEL_PADDING = new Padding(6);

        /// <summary>
        /// Used as the width of the interest value label and also passed to the slider bar as its
        /// last size argument.
        /// </summary>
        private const int VALUE_WIDTH = 80;
        private const int SPACING = 3;

        //Top
        private BaseTexturedControl icon;
        private Panel topPanel;
        private Label sumLabel;
        private Label interestLabel;
        private Label interestValue;
        //Bottom
        private Panel bottomPanel;
        private Label sliderLabel;
        private Label minLabel;
        private LabeledSliderBar sliderBar;
        private Button cashRegister;

        /// <summary>
        /// Chooses the variant: true gives credit texts and a red slider, false gives investment
        /// texts, a green slider and a visible icon.
        /// </summary>
        private bool IsCreditPanel;
        /// <summary>
        /// Amount last confirmed for this variant; ConfirmOperation measures the slider against it
        /// and then overwrites it with the slider value.
        /// </summary>
        private int currentVolume;
        [Network(isNetworked = false)]
        private Station station;

        public BankContentPanel(string name, int width, bool IsCreditPanel)
            : base(name, "ItemPanel")
        {
            Size = new Size(width, HEIGHT);
            Border.Size = ItemPanel.BORDERSIZE;
            Margin = Padding.Zero;
            Padding = new Padding(0, 7, 0, 0);
            this.IsCreditPanel = IsCreditPanel;
            // The station is read once here, and every later read of volumes and money goes
            // through this reference.
            this.station = Game.Instance.GetLocalPlayer().Station;

            SuspendLayout();
            Panel top = InitializeTopPanel();
            Panel bottom = InitializeBottomPanel();
            Controls.Add(bottom);
            Controls.Add(top);
            ResumeLayout();

            // currentVolume must be set before SetPanelContent, which copies it into the slider.
            if (IsCreditPanel)
            {
                currentVolume = station.NextCreditVolume;
            }
            else
            {
                currentVolume = station.NextInvestmentVolume;
            }

            SetPanelContent(IsCreditPanel);

            // Only the grabbing mouse button confirms; clicks with other buttons do nothing.
            cashRegister.MouseClick += (sender, e) =>
            {
                if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                {
                    ConfirmOperation();
                }
            };
        }

        private Panel InitializeTopPanel()
        {
            topPanel = new Panel(Name + "_topPanel", "ItemPanel_Highlighted")
            {
                Padding = TOPPANEL_PADDING,
                Size = new Size(ClientSize.Width, TOPPANEL_HEIGHT),
                Dock = DockStyle.Top
            };

            sumLabel = new Label(topPanel.Name + "topHeadLabel")
            {
                Size = new Size(topPanel.ClientRectangle.Width, Constants.MEDIUMFONT_HEIGHT),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Middle }
            };

            // Top places the icon 64 pixels above the bottom edge of the top area's client
            // rectangle.
            icon = new BaseTexturedControl(topPanel.Name + "_icon", "Blank_Icon_Lightgrey", Constants.ICON_SIZE)
            {
                Top = topPanel.ClientRectangle.Height - 64
            };
            // Hidden for credit; SetPanelContent makes it visible and enabled again for the
            // investment variant.
            icon.Visible = !IsCreditPanel;

            // Sits in the bottom-right corner of the top area, VALUE_WIDTH wide and one medium
            // line high.
            interestValue = new Label(topPanel.Name + "_credit")
            {
                Size = new Size(VALUE_WIDTH, Constants.MEDIUMFONT_HEIGHT),
                Position = new Position(topPanel.ClientRectangle.Width - VALUE_WIDTH, topPanel.ClientRectangle.Height - Constants.MEDIUMFONT_HEIGHT),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Middle }
            };

            // The title spans the width to the right of the icon, is two lines high and ends just
            // above the value label; for example, with a client width of 200 and an icon 64 wide,
            // it is 133 wide and starts at x 67.
            int width = topPanel.ClientRectangle.Width - icon.Width - SPACING;
            int height = 2 * Constants.MEDIUMFONT_HEIGHT;
            interestLabel = new Label(topPanel.Name + "_creditTitle")
            {
                Size = new Size(width,height),
                Position = new Position(topPanel.ClientRectangle.Width - width, interestValue.Top - height),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.VerticalMiddle | TextAlignment.HorizontalRight }
            };

            topPanel.Controls.Add(sumLabel);
            topPanel.Controls.Add(icon);
            topPanel.Controls.Add(interestValue);
            topPanel.Controls.Add(interestLabel);
            return topPanel;
        }

        private Panel InitializeBottomPanel()
        {
            bottomPanel = new Panel(Name + "_bottomPanel")
            {
                Padding = BOTTOMPANEL_PADDING,
                Size = new Size(ClientSize.Width, 75),
                Dock = DockStyle.Fill
            };

            // The button is placed 32 pixels left of the bottom area's right edge.
            cashRegister = new Button(bottomPanel.Name + "_cashRegister", "CashRegister", Constants.SMALLICON_SIZE)
            {
                Left = bottomPanel.ClientRectangle.Width - 32
            };

            // The heading runs from the left edge to 3 pixels short of the button.
            sliderLabel = new Label(bottomPanel.Name + "_bottomHeadLabel")
            {
                Size = new Size(cashRegister.Left - SPACING, Constants.MEDIUMFONT_HEIGHT),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.VerticalMiddle }
            };

            // A narrow label under the button shows the slider's lower end.
            minLabel = new Label(bottomPanel.Name + "_ZeroLabel")
            {
                Size = new Size(8, 28),
                Top = cashRegister.Bottom,
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Left }
            };

            // The slider starts 3 pixels right of the minimum label and takes the rest of the
            // width; if that label sits at left 0 and is 8 wide, the slider starts at 11.
            int borderWidth = minLabel.Right + SPACING;
            sliderBar = new LabeledSliderBar(bottomPanel.Name + "creditSlider", string.Empty, bottomPanel.ClientRectangle.Width - borderWidth, VALUE_WIDTH)
            {
                Position = new Position(borderWidth, minLabel.Top),
                Min = 0,
                Value = 0
            };

            bottomPanel.Controls.Add(sliderLabel);
            bottomPanel.Controls.Add(cashRegister);
            bottomPanel.Controls.Add(minLabel);
            bottomPanel.Controls.Add(sliderBar);
            return bottomPanel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the overlays attached in SetPanelContent and SetFinanceCrisisIcon, and
                // only on explicit disposal.
                OverlayToolTip.RemoveOverlays(new BaseControl[] { this.icon, this.sliderBar });
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills every text and the slider for the variant. The shown interest is the current
        /// volume times the default interest-rate modifier, truncated to int; for example, 1000 at
        /// a rate of 0.05 gives 50.
        /// </summary>
        private void SetPanelContent(bool IsCreditPanel)
        {
            // The same work day feeds both the weekday name and the formatted day in the interest
            // title.
            int day = Game.Instance.Time.WorkDay;
            if (IsCreditPanel)
            {
                sumLabel.Text = GuiMgr.Loc.Format("credit_sum", NumberUtils.FormatMoney(station.CurrentCreditVolume));
                interestLabel.Text = GuiMgr.Loc.Format("credit_interest_cost", DayUtils.GetWeekDay(day), DayUtils.FormatDay(day));
                interestValue.Text = NumberUtils.FormatMoney((int)(station.CurrentCreditVolume * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.credit_interest_rate)));
                sliderLabel.Text = GuiMgr.Loc["new_credit"];
                sliderBar.SliderMaterial = "MoneyclipSlider_Red";
                // The slider range runs from 0 up to the max_credit modifier rounded to an int;
                // the investment variant uses max_investment instead.
                sliderBar.Max = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.max_credit);
            }
            else
            {
                sumLabel.Text = GuiMgr.Loc.Format("investment_sum", NumberUtils.FormatMoney(station.CurrentInvestmentVolume));
                interestLabel.Text = GuiMgr.Loc.Format("investment_interest_yield", DayUtils.GetWeekDay(day), DayUtils.FormatDay(day));
                interestValue.Text = NumberUtils.FormatMoney((int)(station.CurrentInvestmentVolume * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.investment_interest_rate)));
                // The crisis material is picked from the game's crisis flag when the panel is
                // built; a crisis that happens later goes through SetFinanceCrisisIcon.
                icon.MaterialSchemeName = Game.Instance.FinancialCrisisTriggered ? "Research_Icon_Financial_crisis" : "Blank_Icon_Lightgrey";
                icon.Enabled = icon.Visible = true;
                sliderLabel.Text = GuiMgr.Loc["new_investment"];
                sliderBar.SliderMaterial = "MoneyclipSlider_Green";
                sliderBar.Max = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.max_investment);
            }

            minLabel.Text = "0";
            // The slider takes the confirmed volume only after Max has been set above.
            sliderBar.Value = currentVolume;

            int lines;
            // Rewraps the title text to fit the label width for its font scheme.
            interestLabel.Text = MeasuringUtils.ParseDescriptionString(interestLabel.TextSchemeName, interestLabel.Text, interestLabel.Width, out lines);
            OverlayUtils.SetDescriptionOverlay(this.sliderBar, IsCreditPanel ? "overlay_bank_credit" : "overlay_bank_invest");
        }

        private int CalculateCreditInterest()
        {
            return (int)(sliderBar.Value * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.credit_interest_rate));
        }

        /// <summary>
        /// Switches the investment icon to the crisis material and gives it a crisis tooltip;
        /// BankPopup calls this from its sabotage handler.
        /// </summary>
        public void SetFinanceCrisisIcon()
        {
            icon.MaterialSchemeName = "Research_Icon_Financial_crisis";
            OverlayUtils.SetDescriptionOverlay(this.icon, "overlay_bank_crisis");
        }

        private void ConfirmOperation()
        {
            // The signed change from the confirmed amount is what gets sent; a zero change sends
            // nothing and leaves currentVolume as it is.
            int difference = sliderBar.Value - currentVolume;
            if (difference == 0)
            {
                return;
            }

            if (IsCreditPanel)
            {
                // Lowering the credit by more than the station's money is limited to what the
                // money covers. For example, with a confirmed 1000, a slider at 200 and money of
                // 300, the difference is -800, so the slider moves to 200 + (800 - 300) = 700 and
                // the difference becomes -300.
                if (difference < 0 && Math.Abs(difference) > station.Money)
                {
                    sliderBar.Value = sliderBar.Value + (Math.Abs(difference) - Math.Max(0, station.Money));
                    difference = sliderBar.Value - currentVolume;
                }

                BankingTransactionMessage message = new BankingTransactionMessage(true, difference);
                Dispatcher.Dispatch(message);
            }
            else
            {
                BankingTransactionMessage message = new BankingTransactionMessage(false, difference);
                Dispatcher.Dispatch(message);
            }
            // The slider value becomes the new baseline, so repeated clicks without moving the
            // slider send nothing.
            this.currentVolume = sliderBar.Value;
        }
    }
}
