/*
 * Shows one scheduled telecast as a panel whose height comes from the number of 32-pixel schedule
 * slots its type takes. The Get factory picks the subclass for the telecast's top-level category,
 * and each subclass supplies the background, the slot count and whether the reduced layout is
 * used. The base constructor lays the controls out top to bottom, then assigns Telecast, which
 * fills in logo, title, stars and audiences and sets the content tooltip. Advertisement adds or
 * clears an advertiser logo with its own tooltip, and Lock dims and disables the panel.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Abstract class representing a panel showing information about a single telecast
    /// </summary>
    [Network(isNetworked = false)]
    public abstract class ScheduledTelecastPanel : Panel
    {
        /// <summary>
        /// Lock multiplies opacities by this factor, so each call halves them again.
        /// </summary>
        private const float LOCKED_OPACITY = 0.5f;
        private const int TITLE_HORIZONTALOFFSET = 4;
        /// <summary>
        /// The title starts 13 pixels below the top of the panel.
        /// </summary>
        private const int TITLE_YOFFSET = 11 + 2;
        private const int TITLE_WIDTH = 156;
        private const int PUBLICITY_MINUSXOFFSET = 8;

        protected Label title;
        protected StarsPanel starsPanel;
        protected AudiencePanel audiencePanel;
        protected AudiencePanel publicityAudiencePanel;

        private bool isLocked;
        private Advertisement advertisement;
        /// <summary>
        /// The lambdas in the Telecast and Advertisement setters read these fields when a tooltip
        /// is built, not when it is registered, so they show whatever values the fields hold at
        /// that time.
        /// </summary>
        private Telecast telecast;

        /// <summary>
        /// Content image (inside the frame)
        /// </summary>
        public BaseTexturedControl Icon { get; private set; }

        /// <summary>
        /// Publicity logo
        /// </summary>
        public BaseTexturedControl PublicityIcon { get; private set; }

        /// <summary>
        /// Get an instance of this class depending on the type of telecast
        /// </summary>
        public static ScheduledTelecastPanel Get(string baseName, Telecast telecast)
        {
            // The control name is baseName + ObjectId + "_Scheduled", so two panels for the same
            // telecast need different base names. Any category not listed throws
            // ArgumentException.
            switch (telecast.TopLevelCategory)
            {
                case TelecastType.Movie:
                    return new ScheduledMovie(baseName + telecast.ObjectId + "_Scheduled", (Movie)telecast);
                case TelecastType.Series:
                    return new ScheduledSeries(baseName + telecast.ObjectId + "_Scheduled", (Series)telecast);
                case TelecastType.Show:
                    return new ScheduledShow(baseName + telecast.ObjectId + "_Scheduled", (Show)telecast);
                case TelecastType.News:
                    return new ScheduledNews(baseName + telecast.ObjectId + "_Scheduled", (News)telecast);
            }

            throw new ArgumentException("Argument is invalid", "telecast");
        }

        /// <summary>
        /// GetBackground, GetSlots, GetIconSize and IsReduced are called here, before the subclass
        /// constructor body runs, so overrides must return values that don't depend on subclass
        /// fields; the ones shown return constants.
        /// </summary>
        protected ScheduledTelecastPanel(string name, Telecast telecast)
            : base(name)
        {
            MaterialSchemeName = GetBackground();
            // Every panel is 300 wide; its height is 32 per slot, for example 128 for a movie.
            Size = new Size(300, GetHeight());

            // A running position walks down the left column: it starts at the origin for the icon,
            // then moves right by the icon width and down 13 for the text area.
            Position position = Position.Zero;
            Icon = new BaseTexturedControl(name + "_Icon", string.Empty, GetIconSize(), position);
            position.Offset(Icon.Width, TITLE_YOFFSET);
            if (!IsReduced())
            {
                // The title is pushed 4 extra pixels right, and that shift is undone right after
                // so the stars and audience line up with the icon edge.
                position.Offset(TITLE_HORIZONTALOFFSET, 0);
                title = new Label(name + "_Title", new Size(TITLE_WIDTH, Constants.SMALLFONT_HEIGHT), position)
                            {TextSchemeName = "smallWhiteFont", TextElement = {Alignment = TextAlignment.MiddleCenter, Offset = new Position(4, 0)}};
                position.Offset(-TITLE_HORIZONTALOFFSET, title.Height);
                Controls.Add(title);
            }

            starsPanel = SmallStarsPanel.CreateYellowStarsPanel(name);
            // Reduced panels have no title, so the stars move 5 pixels up to start at y 8 instead
            // of y 13.
            if (IsReduced())
            {
                position.Offset(0, -5);
            }
            starsPanel.Position = position;
            position.Offset(0, starsPanel.Height);

            if (!IsReduced())
            {
                audiencePanel = new SmallAudiencePanel(name + "_AudiencePanel");
                audiencePanel.Position = position;
                position.Offset(0, audiencePanel.Height);
                Controls.Add(audiencePanel);
            }

            // The publicity icon sits 4 pixels right of the title at the top edge, and its
            // audience panel starts 36 pixels left of it, level with the main audience panel; both
            // need the title and audience panel, which exist only outside the reduced layout.
            if (!IsReduced())
            {
                position = new Position(title.Right + TITLE_HORIZONTALOFFSET, 0);
                PublicityIcon = new BaseTexturedControl(name + "_PublicityIcon", string.Empty, GetIconSize(), position);
                position = new Position(PublicityIcon.Left - 36, audiencePanel.Top);
                publicityAudiencePanel = new SmallAudiencePanel(name + "_PubliAudiencePanel");
                publicityAudiencePanel.Position = position;
                Controls.Add(PublicityIcon);
                Controls.Add(publicityAudiencePanel);
            }

            Controls.Add(Icon);
            Controls.Add(starsPanel);

            // The telecast is assigned last because Populate writes into the icon, title, stars
            // and audience panels, which must already exist.
            Telecast = telecast;
        }

        /// <summary>
        /// Returns the Advertisement currently woven into the panel
        /// </summary>
        public Advertisement Advertisement
        {
            get { return advertisement; }
            // News panels ignore the value and keep their advertisement null; they use the reduced
            // layout, which never creates PublicityIcon, so this return keeps the code below from
            // touching it.
            set
            {
                if (Telecast.TopLevelCategory == TelecastType.News)
                {
                    return; // appearently, news cannot have advertisement
                }
                advertisement = value;

                OverlayToolTip overlayToolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                // Null clears the advertiser logo, empties the publicity audience panel and
                // removes its tooltip.
                if (advertisement == null)
                {
                    PublicityIcon.MaterialSchemeName = string.Empty;
                    LayoutUtils.SetAudiencePanel(null, publicityAudiencePanel);
                    overlayToolTip.RemoveToolTip(PublicityIcon);
                    return;
                }

                // The advertiser logo goes into the publicity icon and its target audiences into
                // the publicity audience panel, then a lazily built contract tooltip is attached.
                PublicityIcon.MaterialSchemeName = advertisement.AdvertisingCompany.ButtonLogoMaterial;
                LayoutUtils.SetAudiencePanel(advertisement.TargetAudiences, publicityAudiencePanel);

                Func<Overlay> func = () => AdContractOverlay.CreateOverlay(PublicityIcon.Name + "_Overlay", advertisement, string.Empty);
                overlayToolTip.SetLazyToolTip(PublicityIcon, func);
            }
        }

        /// <summary>
        /// Get the Telecast related to this instance of of ScheduledTelecastPanel
        /// </summary>
        public Telecast Telecast
        {
            get
            {
                return telecast;
            }
            // Setting the telecast fills every display control from it and replaces the icon's
            // tooltip, which is created lazily from the telecast field.
            protected set
            {
                this.telecast = value;
                this.Populate(value);
                var overlayToolTip = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
                Func<Overlay> func = () => ViewableContentOverlay.CreateOverlay(Icon.Name + "_Overlay", telecast);
                overlayToolTip.SetLazyToolTip(Icon, func);
            }
        }

        /// <summary>
        /// Locks the panel to "disable" it for use as a element in the "banished programs list", shows the advertisement the player did not select
        /// </summary>
        public void Lock()
        {
            // The panel and icon are marked locked, while title, stars and the audience panels are
            // only dimmed; panels using the reduced layout have no title or audience panels, hence
            // the null checks.
            LayoutUtils.ModifyLocked(true, this);
            LayoutUtils.ModifyLocked(true, Icon);
            if (title != null)
            {
                title.Opacity *= LOCKED_OPACITY;
            }
            starsPanel.Opacity *= LOCKED_OPACITY;
            if (audiencePanel != null)
            {
                audiencePanel.Opacity *= LOCKED_OPACITY;
            }
            // The publicity icon is deactivated only when it shows an advertiser logo, meaning its
            // material is not empty.
            if (PublicityIcon != null && PublicityIcon.MaterialSchemeName != string.Empty)
            {
                LayoutUtils.ModifyActive(false, PublicityIcon);
            }
            if (publicityAudiencePanel != null)
            {
                publicityAudiencePanel.Opacity *= LOCKED_OPACITY;
            }
		    isLocked = true;
		    // Disabling is the last step, after every child has been dimmed.
		    this.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drag and drop registrations and tooltip overlays for both icons are cleared
                // before the base class disposes the controls.
                DragDropData.ClearDrag(Icon);
                DragDropData.ClearDrop(Icon);
                DragDropData.ClearDrag(PublicityIcon);
                DragDropData.ClearDrop(PublicityIcon);
                OverlayToolTip.RemoveOverlays(Icon, PublicityIcon);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Get the height for a ScheduledTelecastPanel, we do this using the number of slots that it blocks according to its type
        /// </summary>
        protected int GetHeight()
        {
            // One slot is 32 pixels: Movie 128, Show 96, Series 64, News 32.
            return GetSlots() * 32;
        }

        /// <summary>
        /// The size of the logo image that is drawn over the broadcast content
        /// </summary>
        protected virtual Size GetIconSize()
        {
            // The default icon size; news panels override it with a size that spans their full
            // height.
            return Constants.ICON_SIZE;
        }

        /// <summary>
        /// Fills the display controls from the telecast; the title, which reduced panels don't
        /// have, is skipped when absent.
        /// </summary>
        protected void Populate(Telecast telecast)
        {
            if (telecast.TopLevelCategory == TelecastType.News)
            {
                // News always uses the shared "WideNews" image instead of a per-telecast logo.
                Icon.MaterialSchemeName = "WideNews";
            }
            else
            {
                Icon.MaterialSchemeName = telecast.LogoMaterial;
            }

            if (title != null)
            {
                // The telecast text is cut to what fits on one line at the title's width in its
                // font.
                title.Text = MeasuringUtils.ParseOneLineString(title.TextSchemeName, telecast.ToString(), title.Width);
            }

            int stars, halfStars;
            // The rating is split into whole and half stars for the stars panel.
            Rating.StarsFromRating(telecast.Rating, out stars, out halfStars);
            starsPanel.SetStars(stars, halfStars);

            if (audiencePanel != null)
            {
                LayoutUtils.SetAudiencePanel(telecast.TargetAudiences, audiencePanel);
            }
        }

        /// <summary>
        /// Number of 32-pixel schedule slots each category takes; any other value throws
        /// ArgumentException.
        /// </summary>
        public static int GetSlots(TelecastType type)
	    {
		  switch(type)
          {
              case TelecastType.Movie: return 4;
              case TelecastType.Series: return 2;
              case TelecastType.Show: return 3;
              case TelecastType.News: return 1;
          }
          throw new ArgumentException("Argument is invalid", "type");
        }

        /// <summary>
        /// Get the frame material for the panel by its type
        /// </summary>
        public static string GetBorderMaterial(TelecastType type)
        {
           switch (type)
           {
               // The border array is indexed by the same slot counts as GetSlots, so a movie uses
               // entry 4 and news entry 1.
               case TelecastType.Movie: return Constants.SCHEDULEFRAME_BORDER_MATERIALS[4];
               case TelecastType.Series: return Constants.SCHEDULEFRAME_BORDER_MATERIALS[2];
               case TelecastType.Show: return Constants.SCHEDULEFRAME_BORDER_MATERIALS[3];
               case TelecastType.News: return Constants.SCHEDULEFRAME_BORDER_MATERIALS[1];
           }
           throw new ArgumentException("Argument is invalid", "telecast");
        }

        /// <summary>
        /// Background material for the panel; the subclasses shown index SCHEDULEFRAME_MATERIALS by
        /// their slot count.
        /// </summary>
        protected abstract string GetBackground();

        public abstract int GetSlots();
        /// <summary>
        /// True selects the layout without title, audience panel and publicity controls.
        /// </summary>
        protected abstract bool IsReduced();
    }

    /// <summary>
    /// Class representing a panel showing information about a single scheduled Show
    /// </summary>
    public class ScheduledShow : ScheduledTelecastPanel
    {
        /// <summary>
        /// Show panel: three slots, full layout.
        /// </summary>
        public ScheduledShow(string name, Show show)
            : base(name, show)
        {
        }

        protected override string GetBackground()
        {
            return Constants.SCHEDULEFRAME_MATERIALS[3];
        }

        public override int GetSlots()
        {
            return GetSlots(TelecastType.Show);
        }

        protected override bool IsReduced()
        {
            return false;
        }
    }

    /// <summary>
    /// Class representing a panel showing information about a single scheduled Series
    /// </summary>
    public class ScheduledSeries : ScheduledTelecastPanel
    {
        /// <summary>
        /// Series panel: two slots, full layout.
        /// </summary>
        public ScheduledSeries(string name, Series series)
            : base(name, series)
        {
        }

        protected override string GetBackground()
        {
            return Constants.SCHEDULEFRAME_MATERIALS[2];
        }

        public override int GetSlots()
        {
            return GetSlots(TelecastType.Series);
        }

        protected override bool IsReduced()
        {
            return false;
        }
    }

    /// <summary>
    /// Class representing a panel showing information about a single scheduled Movie
    /// </summary>
    public class ScheduledMovie : ScheduledTelecastPanel
    {
        /// <summary>
        /// Movie panel: four slots, full layout.
        /// </summary>
        public ScheduledMovie(string name, Movie movie)
            : base(name, movie)
        {
        }

        protected override string GetBackground()
        {
            return Constants.SCHEDULEFRAME_MATERIALS[4];
        }

        public override int GetSlots()
        {
            return GetSlots(TelecastType.Movie);
        }

        protected override bool IsReduced()
        {
            return false;
        }
    }

    /// <summary>
    /// Class representing a panel showing information about a single scheduled News
    /// </summary>
    public class ScheduledNews : ScheduledTelecastPanel
    {
        /// <summary>
        /// News panel: one slot, reduced layout, with a wide icon.
        /// </summary>
        public ScheduledNews(string name, News news)
            : base(name, news)
        {
        }

        protected override string GetBackground()
        {
            return Constants.SCHEDULEFRAME_MATERIALS[1];
        }

        protected override Size GetIconSize()
        {
            // The icon is 64 wide and as tall as the panel, which is 32 for the single news slot.
            return new Size(64, GetHeight());
        }

        public override int GetSlots()
        {
            return GetSlots(TelecastType.News);
        }

        /// <summary>
        /// The reduced layout is what lets the Advertisement setter skip news panels without a
        /// publicity icon.
        /// </summary>
        protected override bool IsReduced()
        {
            return true;
        }
    }
}
