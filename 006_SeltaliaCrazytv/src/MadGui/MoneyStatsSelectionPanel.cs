/*
 * Builds a tall selection column for the money statistics chart. It has an income group with an
 * All box and four reason rows, an expense group with an All box and eight reason rows, and a
 * single money-balance toggle between them. Each row pairs a checkbox at x 0 with a tooltip icon
 * at x 34, and rows sit 35 units apart. IncreaseChanged and DecreaseChanged keep SelectedIncrease
 * and SelectedDecrease in step with the boxes, cascade between each group's All box and its rows,
 * and raise IncomeDisplayChanged or OutgoDisplayChanged. MoneyChanged sets ShowMoneyChange and
 * raises MoneyDisplayChanged, and Dispose strips the tooltips attached to the icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class MoneyStatsSelectionPanel : Panel
    {
        /// <summary>
        /// Horizontal offset of every icon button from its checkbox, which sits at x 0 in the same
        /// row.
        /// </summary>
        private const int HORIZONTAL_DISTANCE = 34;

        /// <summary>
        /// Number of expense reasons shown. The loop casts 0 to DECREASE_COUNT - 1 to
        /// MoneyDecreaseReason, and DecreaseChanged compares the selection count against it to
        /// decide when the All box turns on.
        /// </summary>
        private const int DECREASE_COUNT = 8;
        /// <summary>
        /// Number of income reasons. It is used in the same way for MoneyIncreaseReason values 0 to
        /// 3 and in IncreaseChanged.
        /// </summary>
        private const int INCREASE_COUNT = 4;

        private const int INNER_OFFSET = 3;
        /// <summary>
        /// Vertical gap between the bottom of the income panel and the money toggle row.
        /// </summary>
        private const int OUTER_OFFSET = 15;

        private const string MONEY_ICON_MATERIAL = "Stats_Icon_Money";

        private Panel decreasePanel;
        /// <summary>
        /// Index 0 holds the All box and index k holds the box for MoneyDecreaseReason k - 1.
        /// DecreaseChanged relies on this order to map a sender back to its reason.
        /// </summary>
        private List<CheckBox> decreaseCheckBoxes = new List<CheckBox>();
        /// <summary>
        /// Icons are kept here only so that Dispose can remove their tooltip overlays.
        /// </summary>
        private List<Button> decreaseIcons = new List<Button>();

        /// <summary>
        /// Expense reasons whose boxes are checked, in the order they were checked. The list starts
        /// empty and is toggled by DecreaseChanged rather than rebuilt from the boxes.
        /// </summary>
        public List<MoneyDecreaseReason> SelectedDecrease { get; private set; }

        /// <summary>
        /// Raised at the end of every DecreaseChanged call, including each nested call caused by
        /// the All cascade, so one click can raise it several times.
        /// </summary>
        public event Action OutgoDisplayChanged;

        private Panel increasePanel;
        /// <summary>
        /// Uses the same layout as decreaseCheckBoxes: All at index 0, and MoneyIncreaseReason k at
        /// index k + 1.
        /// </summary>
        private List<CheckBox> increaseCheckBoxes = new List<CheckBox>();
        private List<Button> increaseIcons = new List<Button>();

        public List<MoneyIncreaseReason> SelectedIncrease { get; private set; }

        public event Action IncomeDisplayChanged;

        /// <summary>
        /// Builds each group inside its own suspended layout, then adds both groups and the money
        /// toggle to this panel. The income panel is 175 high with five rows (y 0 to 140). The
        /// expense panel starts at y 237 and has nine rows (y 0 to 280) inside its 315 height.
        /// </summary>
        public MoneyStatsSelectionPanel(string name) : base(name)
        {
            Size = new Size(68, 552);

            SelectedDecrease = new List<MoneyDecreaseReason>();
            SelectedIncrease = new List<MoneyIncreaseReason>();

            #region IncomePanel

            increasePanel = new Panel(name + "_IncreasePanel")
            {
                Size = new Size(68, 175)
            };
            increasePanel.SuspendLayout();
            CheckBox iCheckAll = new CheckBox(increasePanel.Name + "_CheckBox_All", "Confirm_Checkbox")
            {
                Size = Constants.SMALLICON_SIZE
            };
            iCheckAll.CheckedChanged += IncreaseChanged;
            increaseCheckBoxes.Add(iCheckAll);
            increasePanel.Controls.Add(iCheckAll);

            Button iIconAll =
                new Button(increasePanel.Name + "_Icon_All", "IconAll")
                {
                    Size = Constants.SMALLICON_SIZE,
                    Position = new Position(HORIZONTAL_DISTANCE, 0)
                };
            OverlayUtils.SetSingleLineOverlay(iIconAll, "overlay_statistics_all_income");
            increaseIcons.Add(iIconAll);
            increasePanel.Controls.Add(iIconAll);

            #region Generate Income Controls

            // Row i + 1 holds reason i, so the four income rows sit at y 35, 70, 105 and 140 below
            // the All row at 0.
            for (int i = 0; i < INCREASE_COUNT; ++i)
            {
                CheckBox increaseCB = new CheckBox(increasePanel.Name + "_CheckBox_" + ((MoneyIncreaseReason) i),
                    "Confirm_Checkbox")
                {
                    Size = Constants.SMALLICON_SIZE,
                    Position = new Position(0, (i + 1)*35)
                };
                increaseCB.CheckedChanged += IncreaseChanged;
                increaseCheckBoxes.Add(increaseCB);
                increasePanel.Controls.Add(increaseCB);

                // The icon material comes from the stats data for this reason, and its tooltip key
                // comes from GetIncreaseOverlayKey.
                Button iIcon = new Button(increasePanel.Name + "_Icon_" + ((MoneyIncreaseReason) i),
                    GameData.Instance.StatsData.GetIconFile((MoneyIncreaseReason) i))
                {
                    Size = Constants.SMALLICON_SIZE,
                    Position =
                        new Position(HORIZONTAL_DISTANCE, (i + 1)*35)
                };
                OverlayUtils.SetSingleLineOverlay(iIcon, GetIncreaseOverlayKey((MoneyIncreaseReason) i));
                increaseIcons.Add(iIcon);
                increasePanel.Controls.Add(iIcon);
            }
            #endregion
            increasePanel.ResumeLayout();

            #endregion

            #region Decrease Panel

            decreasePanel = new Panel(name + "_DecreasePanel")
            {
                Size = new Size(68, 315),
                Position = new Position(0, 237)
            };
            decreasePanel.SuspendLayout();

            CheckBox dCheckAll = new CheckBox(decreasePanel.Name + "_CheckBox_All", "Confirm_Checkbox")
            {
                Size = Constants.SMALLICON_SIZE
            };
            dCheckAll.CheckedChanged += DecreaseChanged;
            decreaseCheckBoxes.Add(dCheckAll);
            decreasePanel.Controls.Add(dCheckAll);
            Button dIconAll = new Button(decreasePanel.Name + "_Icon_All", "IconAll")
            {
                Size = Constants.SMALLICON_SIZE,
                Position = new Position(HORIZONTAL_DISTANCE, 0)
            };
            OverlayUtils.SetSingleLineOverlay(dIconAll, "overlay_statistics_all_costs");
            decreaseIcons.Add(dIconAll);
            decreasePanel.Controls.Add(dIconAll);

            #region Generate Outcome Controls

            // Follows the same pattern as the income loop for the eight expense reasons, giving
            // rows at y 35 to 280 below the All row.
            for (int i = 0; i < DECREASE_COUNT; ++i)
            {
                CheckBox outgoCB = new CheckBox(decreasePanel.Name + "_CheckBox_" + ((MoneyDecreaseReason) i),
                    "Confirm_Checkbox")
                {
                    Size = Constants.SMALLICON_SIZE,
                    Position = new Position(0, (i + 1)*35)
                };
                outgoCB.CheckedChanged += DecreaseChanged;
                decreaseCheckBoxes.Add(outgoCB);
                decreasePanel.Controls.Add(outgoCB);

                Button dIcon = new Button(decreasePanel.Name + "_Icon_" + ((MoneyDecreaseReason) i),
                    GameData.Instance.StatsData.GetIconFile((MoneyDecreaseReason) i))
                {
                    Size = Constants.SMALLICON_SIZE,
                    Position =
                        new Position(HORIZONTAL_DISTANCE, (i + 1)*35)
                };
                OverlayUtils.SetSingleLineOverlay(dIcon, GetDecreaseOverlayKey((MoneyDecreaseReason) i));
                decreaseIcons.Add(dIcon);
                decreasePanel.Controls.Add(dIcon);
            }

            #endregion
            decreasePanel.ResumeLayout();

            #endregion

            SuspendLayout();
            Controls.Add(increasePanel);
            Controls.Add(decreasePanel);

            // Placed at y 190 (income panel height 175 plus OUTER_OFFSET 15), between the income
            // panel and the expense panel at 237.
            CheckBox moneyCB = new CheckBox(Name + "_Checkbox_Money", "Confirm_Checkbox")
            {
                Size = Constants.SMALLICON_SIZE,
                Position = new Position(0, increasePanel.Height + OUTER_OFFSET)
            };

            moneyCB.CheckedChanged += MoneyChanged;
            Controls.Add(moneyCB);
            // Checked is set after MoneyChanged is attached so that ShowMoneyChange starts true,
            // provided the change raises CheckedChanged as the cascades below assume.
            // MoneyDisplayChanged cannot have subscribers yet while the constructor runs.
            moneyCB.Checked = true;
            moneyIcon = new Button(Name + "_Icon_Money", MONEY_ICON_MATERIAL)
            {
                Size = Constants.SMALLICON_SIZE,
                Position = new Position(HORIZONTAL_DISTANCE, moneyCB.Position.Y)
            };
            OverlayUtils.SetSingleLineOverlay(moneyIcon, "overlay_statistics_money");
            Controls.Add(moneyIcon);

            ResumeLayout();
        }

        /// <summary>
        /// Handles every income checkbox. For the All box at index 0, it copies All's state onto
        /// each reason box that differs. Each such change re-enters this method for that box, and
        /// that nested call is what updates SelectedIncrease.
        /// </summary>
        private void IncreaseChanged(object sender, EventArgs e)
        {
            int index = increaseCheckBoxes.IndexOf(sender as CheckBox);
            if (index == 0) //All
            {
                bool state = increaseCheckBoxes[0].Checked;
                // Only differing boxes are set, so each nested call matches one real flip. For
                // example, checking All with nothing selected runs four nested calls that add
                // reasons 0 to 3. The fourth call sees count 4 with All already checked, so no
                // flip happens, and IncomeDisplayChanged is raised five times in all.
                for (int i = 1; i < increaseCheckBoxes.Count; ++i)
                {
                    if (increaseCheckBoxes[i].Checked != state) increaseCheckBoxes[i].Checked = state;
                }
            }
            else
            {
                // For a reason box, list index k maps to reason k - 1 and its membership is
                // toggled. The list therefore stays in step with the box only while each call
                // matches one real flip.
                MoneyIncreaseReason current = (MoneyIncreaseReason) (index - 1);
                if (SelectedIncrease.Contains(current)) SelectedIncrease.Remove(current);
                else SelectedIncrease.Add(current);

                // Unchecks All when the last reason is cleared and checks it when all four are
                // selected. That change re-enters with index 0, whose cascade finds every reason
                // box already matching and changes nothing.
                if ((SelectedIncrease.Count == 0 && increaseCheckBoxes[0].Checked) 
                    || (SelectedIncrease.Count == INCREASE_COUNT
                    && !increaseCheckBoxes[0].Checked))
                {
                    increaseCheckBoxes[0].Checked = !increaseCheckBoxes[0].Checked;
                }
            }

            if (IncomeDisplayChanged != null) IncomeDisplayChanged();
        }

        /// <summary>
        /// Mirrors IncreaseChanged for the expense group, with DECREASE_COUNT (8) as the
        /// full-selection count.
        /// </summary>
        private void DecreaseChanged(object sender, EventArgs e)
        {
            int index = decreaseCheckBoxes.IndexOf(sender as CheckBox);
            if (index == 0) //All
            {
                bool state = decreaseCheckBoxes[0].Checked;
                for (int i = 1; i < decreaseCheckBoxes.Count; ++i)
                {
                    if (decreaseCheckBoxes[i].Checked != state) decreaseCheckBoxes[i].Checked = state;
                }
            }
            else
            {
                MoneyDecreaseReason current = (MoneyDecreaseReason) (index - 1);
                if (SelectedDecrease.Contains(current)) SelectedDecrease.Remove(current);
                else SelectedDecrease.Add(current);

                // Applies the same All synchronisation as the income group: All turns off at zero
                // selected and on only when all eight reasons are selected.
                if ((SelectedDecrease.Count == 0 && decreaseCheckBoxes[0].Checked) 
                    || (SelectedDecrease.Count == DECREASE_COUNT
                    && !decreaseCheckBoxes[0].Checked))
                {
                    decreaseCheckBoxes[0].Checked = !decreaseCheckBoxes[0].Checked;
                }
            }

            if (OutgoDisplayChanged != null) OutgoDisplayChanged();
        }
        
        #region Show money check

        /// <summary>
        /// Whether the money balance line should be shown; it follows the money checkbox.
        /// </summary>
        public bool ShowMoneyChange { get; private set; }

        public event Action MoneyDisplayChanged;

        private void MoneyChanged(object sender, EventArgs e)
        {
            // The sender is the money checkbox, the only control wired to this handler.
            ShowMoneyChange = (sender as CheckBox).Checked;
            if (MoneyDisplayChanged != null) MoneyDisplayChanged();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Kept as a field so Dispose can remove its tooltip, since it is in neither icon list.
        /// </summary>
        private Button moneyIcon;

        /// <summary>
        /// Removes the single-line overlays attached to the icons in the constructor before base
        /// disposal. The checkboxes were given none, so they are not passed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OverlayToolTip.RemoveOverlays(moneyIcon);
                OverlayToolTip.RemoveOverlays(increaseIcons.ToArray());
                OverlayToolTip.RemoveOverlays(decreaseIcons.ToArray());
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Auxcode

        /// <summary>
        /// Maps an income reason to the tooltip key for its icon. Any reason without a case gets an
        /// empty key.
        /// </summary>
        private string GetIncreaseOverlayKey(MoneyIncreaseReason reason)
        {
            string returnValue = string.Empty;

            switch (reason)
            {
                case MoneyIncreaseReason.AdvertisementSigned:
                    returnValue = "overlay_statistics_contracts";
                    break;
                case MoneyIncreaseReason.Gameshow:
                    returnValue = "overlay_statistics_gameshows";
                    break;
                case MoneyIncreaseReason.InterestYield:
                    returnValue = "overlay_statistics_realestate";
                    break;
                case MoneyIncreaseReason.Undefined:
                    returnValue = "overlay_statistics_misc_credit";
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Maps an expense reason to its icon's tooltip key. Keys do not follow the enum names
        /// (PersonellCosts uses the loan key), so each pairing has to be kept here by hand.
        /// </summary>
        private string GetDecreaseOverlayKey(MoneyDecreaseReason reason)
        {
            string returnValue = string.Empty;

            switch (reason)
            {
                case MoneyDecreaseReason.BuyMedia:
                    returnValue = "overlay_statistics_auctions";
                    break;
                case MoneyDecreaseReason.BuildingCosts:
                    returnValue = "overlay_statistics_construction";
                    break;
                case MoneyDecreaseReason.PersonellCosts:
                    returnValue = "overlay_statistics_loan";
                    break;
                case MoneyDecreaseReason.AdvertisementFailed:
                    returnValue = "overlay_statistics_penalty";
                    break;
                case MoneyDecreaseReason.BankCosts:
                    returnValue = "overlay_statistics_credit_interests";
                    break;
                case MoneyDecreaseReason.Research:
                    returnValue = "overlay_statistics_research";
                    break;
                case MoneyDecreaseReason.Sabotage:
                    returnValue = "overlay_statistics_sabotage";
                    break;
                case MoneyDecreaseReason.ForbiddenFormat:
                    returnValue = "overlay_statistics_misc_debit";
                    break;
            }
            return returnValue;
        }

        #endregion
    }
}
