/*
 * Builds a fixed-size card for one worker, with a photo button on the left, a name row, a money
 * icon with a price label, and a grid of attribute panels, one per EmployeeAttribute value.
 * Setting Worker fills or clears all of these and subscribes to the worker's logo changes, which
 * LogoChanged applies to the photo. The money tooltip overlay is static and shared by all cards:
 * Init must run before any card is built, and Cleanup disposes it. Dispose unhooks the logo
 * handler and the drag and tooltip registrations that the card created.
 */
using System;
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui {
    [GameSystem.Network.Network(isNetworked=false)]
    public class EmployeePanel : Panel {
        public static readonly int HEIGHT = (72 + TEXTPANEL_HEIGHT + BOTTOMBORDER + 24);
        private static readonly Padding MARGIN = new Padding(0, 0, 0, 0);
        private static readonly BorderSize BORDERSIZE =
            new BorderSize(0, 0, 0, BOTTOMBORDER);
        private static readonly Padding PADDING = new Padding(0, 0, 0, BOTTOMPADDING);
        public const int WIDTH = 300;
        public const int TOPMARGIN = 0;
        private const int BOTTOMBORDER = 2;
        private const int BOTTOMPADDING = 2;
        private static readonly Position ICON_POSITION = new Position(6, 0);
        private static readonly Position STRESSINDICATOR_POSITION = new Position(0, 64);

        public static readonly int TEXTPANEL_HEIGHT = Constants.SMALLFONT_HEIGHT;
        private static readonly Size TEXTPANEL_SIZE = new Size(0, TEXTPANEL_HEIGHT);
        private const int MONEY_WIDTH = 28;
        private const int MONEY_HEIGHT = 20;
        private static readonly Size MONEY_SIZE = new Size(MONEY_WIDTH, MONEY_HEIGHT);
        /// <summary>
        /// Shared by every card's money icon and price label, so it is created once in Init rather
        /// than per instance.
        /// </summary>
        internal static Overlay MoneyOverlay;
        private static readonly Position ATTRIBUTEPANEL_POSITION = new Position(32, 25);

        public static void Init() {
            MoneyOverlay = OverlayUtils.InitializeDescriptionOverlay("MoneyOverlay", "Employee_Money", MONEY_SIZE, "overlay_emp_money");
        }

        private Button photo;
        private BaseTexturedControl bills;
        private Label nameLabel;
        private Label priceLabel;
        private AttributePanel[] attributes;
        private Worker worker;

        public EmployeePanel(string name, string material, bool isConfirmVersion) : base(name, material, new Size(WIDTH, HEIGHT)) {
            var toolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            SuspendLayout();
            Border.Size = BORDERSIZE;
            Padding = PADDING;
            Margin = MARGIN;

            // The left column is sized by StressIndicator.SIZE and holds only the photo, placed at
            // ICON_POSITION.
            var left = new Panel(Name + "_LeftPanel", string.Empty, StressIndicator.SIZE) { Dock = DockStyle.Left };
            photo = new Button(Name + "_Photo", string.Empty, Constants.ICON_SIZE) { Position = ICON_POSITION };
            left.Controls.Add(photo);

            //Text-Panel
            var main = new Panel(Name + "_MainPanel") { Dock = DockStyle.Fill };
            var topPanel = new Panel(Name + "_TopPanel", string.Empty, TEXTPANEL_SIZE) { Dock = DockStyle.Top, Size = new Size(Size.Width, MONEY_HEIGHT) };
            nameLabel = new Label(name + "_Name", TEXTPANEL_SIZE) {
                                                                      Dock = DockStyle.Left,
                                                                      TextSchemeName = "mediumWhiteFont",
                                                                      TextElement = {Alignment = TextAlignment.Left},
                                                                      AutoSize = true
                                                                  };
            bills = new BaseTexturedControl(name + "_Money", "Employee_Money", MONEY_SIZE) { Position = new Position(5, 69) };
            priceLabel = new Label(name + "_Price", TEXTPANEL_SIZE) {
                                                                        Position = new Position(bills.Right + 5, bills.Top + 4),
                                                                        TextSchemeName = "mediumWhiteFont",
                                                                        TextElement = {Alignment = TextAlignment.Right},
                                                                        AutoSize = true
                                                                    };
            // The confirm version never parents the money icon or price, so they are taken off
            // GuiMgr.OrphanControls by hand; the shared tooltip is still attached to both.
            if (!isConfirmVersion) {
                Controls.Add(bills);
                Controls.Add(priceLabel);
            }
            else {
                GuiMgr.OrphanControls.Remove(bills);
                GuiMgr.OrphanControls.Remove(priceLabel);
            }
            toolTip.SetSharedToolTip(bills, MoneyOverlay);
            toolTip.SetSharedToolTip(priceLabel, MoneyOverlay);
            topPanel.Controls.Add(nameLabel);

            // AttributePanels
            var attributePanel = new Panel(Name + "_Attributes") { Position = ATTRIBUTEPANEL_POSITION, Dock = DockStyle.Fill};
            var values = Util.Enum<EmployeeAttribute>.GetValues();
            attributes = new AttributePanel[values.Count];
            for (int i = 0; i < values.Count; i++) {
                // Attributes fill two columns left to right, then down: index 3 gives column 106
                // and row 24 * (3 / 2) = 24.
                int columnOffset = i % 2 == 0 ? 10 : 106;
                int rowOffset = 24 * (i / 2);
                attributes[i] = new AttributePanel(Name + "_Attribute" + i, values[i]) { Position = new Position(columnOffset, rowOffset) };
                attributePanel.Controls.Add(attributes[i]);
            }

            main.Controls.Add(attributePanel);
            main.Controls.Add(topPanel);
            Controls.Add(main);
            Controls.Add(left);
            ResumeLayout();
        }

        /// <summary>
        /// Removing the LogoChanged handler stops the worker's event from keeping a reference to
        /// this card after it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (worker != null) {
                    worker.OnLogoChanged -= LogoChanged;
                }
                DragDropData.ClearDrag(photo);
                OverlayToolTip.RemoveOverlays(photo, bills, priceLabel);
            }
            base.Dispose(disposing);
        }

        public Button Icon {
            get { return photo; }
            set { photo = value; }
        }

        public string InactiveReasonKey { get; set; }

        /// <summary>
        /// The previous worker is unsubscribed before the field changes, so only the current
        /// worker's logo updates reach the photo.
        /// </summary>
        public Worker Worker {
            get { return worker; }
            set {
                if (worker != null) {
                    worker.OnLogoChanged -= LogoChanged;
                }
                worker = value;

                var guiManager = GuiManager.Singleton;
                var toolTip = guiManager.DefaultGui.ToolTip as OverlayToolTip;

                // A null worker resets the card to a blank icon, empty texts and zero slots for
                // every attribute, and drops the photo tooltip.
                if (worker == null) {
                    photo.MaterialSchemeName = "Blank_Icon";
                    nameLabel.Text = String.Empty;
                    priceLabel.Text = String.Empty;
                    foreach (EmployeeAttribute attr in Util.Enum<EmployeeAttribute>.GetValues()) {
                        // Indexing by (int)attr requires each attribute's integer value to equal
                        // its position in GetValues order, the order in which the constructor
                        // built the array.
                        attributes[(int) attr].SetSlots(0);
                    }
                    toolTip.RemoveToolTip(photo);
                    return;
                }

                // With no logo material the photo keeps whatever scheme it already had.
                if (worker.LogoMaterial != null) {
                    photo.MaterialScheme = CreatePhotoMaterial(worker.LogoMaterial);
                }

                nameLabel.Text = worker.FirstName + " " + worker.LastName;
                foreach (EmployeeAttribute attr in Util.Enum<EmployeeAttribute>.GetValues()) {
                    attributes[(int) attr].SetSlots(worker[attr]);
                }
                priceLabel.Text = NumberUtils.FormatMoney(worker.ModifiedPrice);

                worker.OnLogoChanged += LogoChanged;
                // The lambda reads the worker field when it runs, so the overlay describes
                // whichever worker is assigned at that moment.
                toolTip.SetLazyToolTip(photo, this, () => WorkerOverlay.CreateOverlay(photo.Name + "_Overlay", worker, String.Empty));
            }
        }

        private void StressLevelChanged() {
        }

        private void LogoChanged(string material) {
            photo.MaterialScheme = CreatePhotoMaterial(material);
        }

        /// <summary>
        /// Requires a non-null worker; refreshes the price and the slots from the worker's current
        /// values.
        /// </summary>
        public void AttributeRaised() {
            priceLabel.Text = NumberUtils.FormatMoney(worker.ModifiedPrice);
            foreach (EmployeeAttribute attr in Util.Enum<EmployeeAttribute>.GetValues()) {
                attributes[(int) attr].SetSlots(worker[attr]);
            }
        }

        public void RebuildPhoto() {
            // Nothing happens while the photo is blank or no worker is set.
            if (photo.MaterialSchemeName == "Blank_Icon" || worker == null) return;
            // Setting the blank scheme first means the next assignment always replaces a different
            // scheme with the worker's logo.
            photo.MaterialSchemeName = "Blank_Icon";
            photo.MaterialScheme = CreatePhotoMaterial(worker.LogoMaterial);
        }

        /// <summary>
        /// Disposes the shared money overlay; cards built after this and before another Init get a
        /// null overlay.
        /// </summary>
        public static void Cleanup() {
            if (MoneyOverlay != null) {
                MoneyOverlay.Dispose();
            }
            MoneyOverlay = null;
        }

        /// <summary>
        /// Reuses a scheme already registered under baseMaterial, or registers a new one, then maps
        /// four texture keys to themselves; for "face" that is "face", "face.MouseEnter",
        /// "face.MousePressed" and "face.Inactive".
        /// </summary>
        public static MaterialScheme CreatePhotoMaterial(string baseMaterial) {
            MaterialScheme scheme = new MaterialScheme(baseMaterial);
            if (GuiManager.Singleton.MaterialSchemes[baseMaterial] != null) {
                scheme = GuiManager.Singleton.MaterialSchemes[baseMaterial];
            } else {
                GuiManager.Singleton.MaterialSchemes.Add(scheme);
            }
            scheme.Textures[baseMaterial]               = baseMaterial;
            scheme.Textures[baseMaterial + ".MouseEnter"]  = baseMaterial + ".MouseEnter";
            scheme.Textures[baseMaterial + ".MousePressed"] = baseMaterial + ".MousePressed";
            scheme.Textures[baseMaterial + ".Inactive"]   = baseMaterial + ".Inactive";
            return scheme;
        }
    }
}
