/*
 * Shows a row of audience category tiles, one per slot, for concrete panels that supply the panel
 * size, tile size and blank material. The static Init builds one shared tooltip overlay per
 * AudienceCategory, which the indexer attaches to a tile when a category is first assigned to it.
 * Clear puts every tile back to blank and detaches the tooltips so the slots can be assigned
 * again. Init must run before tooltips can be attached, and Cleanup releases the overlays.
 */
namespace Seltalia.Crazytv.MadGui
{
    #region Namespace
    using System;
    using System.Collections.Generic;
    using GameState;
    using Miyagi.Core;
    using Seltalia.Crazytv;
    using Miyagi.Controls;
    #endregion

    /// <summary>
    /// This panel contain the audiences
    /// </summary>
    public abstract class AudiencePanel : Panel
    {
        #region Constants
        /// <summary>
        /// The amount of audiences supported
        /// </summary>
        public const int AUDIENCE_NUMBER = 3;
        #endregion

        #region Fields
        /// <summary>
        /// One tile per slot, added in slot order, so list index equals slot index.
        /// </summary>
        private List<BaseTexturedControl> audiences;
        private AudienceCategory[] categories;
        /// <summary>
        /// Marks which slots already hold a category; the indexer's setter ignores writes to a slot
        /// while its flag is true.
        /// </summary>
        private bool[] category_set;
        #endregion

        #region Class members
        /// <summary>
        /// Shared by every panel instance and null until Init runs, which the indexer checks before
        /// attaching tooltips.
        /// </summary>
        internal static Dictionary<AudienceCategory, AudienceOverlay> overlays;
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Init()
        {
            Func<string, AudienceCategory, AudienceOverlay> iq = (name, category) => AudienceOverlay.CreateOverlay(name, category, string.Empty);
            overlays = OverlayUtils.OverlaysFromEnum<AudienceCategory, AudienceOverlay>("AudiencePanel", 8, iq);
        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiencePanel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="audience_number">The audience_number.</param>
        protected AudiencePanel(string name, int audience_number)  : base(name)
        {
            SuspendLayout();
            // GetSize and the other abstract helpers run here, before a derived constructor body,
            // so overrides must not depend on fields that constructor sets. Setting Size, MinSize
            // and MaxSize to one value fixes the panel's size.
            Size = MinSize = MaxSize = GetSize();

            audiences = new List<BaseTexturedControl>();
            categories = new AudienceCategory[audience_number];
            category_set = new bool[audience_number];

            for(int i = 0; i < audience_number; i++)
            {
                category_set[i] = false;
                // Tiles are laid side by side from x = 0. With a tile width of 32, slots 0, 1 and
                // 2 sit at x = 0, 32 and 64.
                var audience = new BaseTexturedControl(name + "_Audience" + i, GetBlankMaterial(), GetSingleAudienceSize(), new Miyagi.Core.Position(i*GetSingleAudienceSize().Width, 0));
                audiences.Add(audience);
                Controls.Add(audience);
            }

            ResumeLayout();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the <see cref="Seltalia.Crazytv.GameState.AudienceCategory"/> at the specified index.
        /// </summary>
        public AudienceCategory this[int index]
        {
            get
            {
                // Bounds are checked against the tile count, which equals the length of both
                // arrays.
                if(index < 0 || index >= audiences.Count)
                    throw new ArgumentOutOfRangeException("index", "The index for the audience panel is out of range");
                return categories[index];
            }
            set
            {
                if (index < 0 || index >= audiences.Count)
                    throw new ArgumentOutOfRangeException("index", "The index for the audience panel is out of range");
                // Only the first assignment to a slot changes it; later writes do nothing until
                // Clear resets the flag.
                if (!category_set[index])
                {
                    category_set[index] = true;
                    categories[index] = value;
                    audiences[index].MaterialSchemeName = GetMaterial(value);

                    var tt = Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                    // MassMarket tiles show the blank material and get no tooltip.
                    if (value != AudienceCategory.MassMarket && overlays != null)
                        tt.SetSharedToolTip(audiences[index], overlays[value]);
                }
            }
        }
        #endregion

        #region Helperfunctions
        /// <summary>
        /// Gets the size of the panel.
        /// </summary>
        protected abstract Size GetSize();

        /// <summary>
        /// Gets the size of one audience.
        /// </summary>
        protected abstract Size GetSingleAudienceSize();

        /// <summary>
        /// Gets the name of the blank (default) material.
        /// </summary>
        protected abstract string GetBlankMaterial();

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Clearing the flags lets the indexer assign new categories to every slot.
            for(int i  = 0; i < audiences.Count; ++i)
            {
                category_set[i] = false;
                audiences[i].MaterialSchemeName = GetBlankMaterial();
            }

            OverlayToolTip.RemoveOverlays(audiences.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Clear();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the corresponding material.
        /// </summary>
        /// <param name="audienceType">Type of the audience.</param>
        protected virtual string GetMaterial(AudienceCategory audienceType)
        {
            // Non-MassMarket categories index the material table by their enum integer value, so
            // the table order must follow the enum.
            return audienceType == AudienceCategory.MassMarket
                ? GetBlankMaterial()
                : Constants.AUDIENCE_MATERIALS[ (int ) audienceType ];
        }

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public static void Cleanup()
        {
            OverlayUtils.CleanupOverlayDict(overlays);
        }
        #endregion
    }
}
