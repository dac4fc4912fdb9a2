namespace Seltalia.Crazytv.MadGui
{
    #region Namespace
    using System;
    using System.Collections.Generic;
    using GameState;
    using Miyagi.Core;
    using Seltalia.Crazytv;
    using Seltalia.Crazytv.MadGui;
    using Miyagi.Controls;
    using Miyagi.Events;
    #endregion

    /// <summary>
    /// This custom control represents a panel (96x24 pixel) which
    /// shows one employee attribute and 5 slots for its value.
    /// </summary>
    public class AttributePanel : BaseTexturedControl
    {
        #region Constants
        /// <summary>
        /// The size of the panel
        /// </summary>
        public static readonly Size SIZE = new Size(96, 24);

        /// <summary>
        /// The number of slots on this panel
        /// </summary>
        public const int SLOTS = 5;

        /// <summary>
        /// The width of the panel
        /// </summary>
        public const int WIDTH = 96;

        /// <summary>
        /// The height of the panel
        /// </summary>
        public const int HEIGHT = 24;
        #endregion

        #region Class Variables
        /// <summary>
        /// Shared by every panel and filled by Init, which must run before any panel is
        /// constructed, since the constructor indexes it by attribute.
        /// </summary>
        private static Dictionary<EmployeeAttribute, AttributeOverlay> overlays;
        private int slots;
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Init()
        {
            // Adapts the overlay factory to the delegate shape the generic helper expects, one
            // overlay per enum value.
            Func<string, EmployeeAttribute, AttributeOverlay> io = (name, attr) => AttributeOverlay.CreateOverlay(name, attr);
            overlays = OverlayUtils.OverlaysFromEnum<EmployeeAttribute, AttributeOverlay>("AttributePanel", io);
        }
        #endregion

        #region Construction
        /// <summary>
        /// Creates an instance of the AttributePanel with the specified attribute.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="attribute">The attribute.</param>
        public AttributePanel(string name, EmployeeAttribute attribute) : base(name, string.Empty, SIZE)
        {
            // Set before SetSlots, because the material name is looked up from Attribute.
            Attribute = attribute;

            // Equal min and max sizes pin the panel at 96x24 so layout cannot stretch it.
            MinSize = SIZE;
            MaxSize = SIZE;

            SetSlots(0);

            // The tooltip is only attached when the default GUI uses an OverlayToolTip; otherwise
            // the panel simply has none.
            var tt = Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            if (tt != null) tt.SetSharedToolTip(this, overlays[attribute]);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the attribute that is attached to this panel.
        /// </summary>
        public EmployeeAttribute Attribute { get; private set; }

        /// <summary>
        /// Gets or sets the number of held slots.
        /// </summary>
        /// <value>The number of slots.</value>
        public int Slots
        {
            get { return slots; }
            set
            {
                // Skips the material change when the value is unchanged; a bad value still throws
                // from SetSlots.
                if (slots != value)
                    SetSlots(value);
            }
        }
        #endregion

        #region Methods
        protected override void Dispose(bool disposing)
        {
            // Detaches this panel's tooltip overlays before the base class releases the control.
            if (disposing)
                OverlayToolTip.RemoveOverlays(this);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the material.
        /// </summary>
        /// <param name="slots">The slots.</param>
        string GetMaterial(int slots)
        {
            // The material name is the attribute's base name plus the slot count, e.g. base "X"
            // with 3 slots gives "X3", so one material must exist per count from 0 to SLOTS.
            return string.Format("{0}{1}", Constants.EMPPANEL_ATTRIBUTES_MATERIALS[ (int ) Attribute], slots);
        }

        /// <summary>
        /// Sets the slots.
        /// </summary>
        /// <param name="slots">The slots.</param>
        public void SetSlots(int slots)
        {
            // Valid range is 0..SLOTS inclusive; the field is left unchanged when either check
            // throws.
            if (slots < 0)
                throw new ArgumentOutOfRangeException("No negative numbers allowed");

            if (slots > SLOTS)
                throw new ArgumentOutOfRangeException("There are not enough slots to set");

            // The material is applied before the field is stored, so a failed material change
            // leaves the old count in place.
            MaterialSchemeName = GetMaterial(slots);

            this.slots = slots;
        }

        /// <summary>
        /// Cleanup this instance.
        /// </summary>
        public static void Cleanup()
        {
            // Static, shared overlays are released once for all panels, not per instance.
            OverlayUtils.CleanupOverlayDict(overlays);
        }
        #endregion
    }
}
