/*
 * Runs an in-game television as a GUI form. The picture is a rendered scene of the current
 * programme's film. Side frames hold the channel and volume buttons, a top bar shows the channel
 * and the title, and icon panels show the genre, rating stars and station logo. Two bottom bars
 * take turns in one place: one shows spectators, share and advertisement reach, the other shows
 * counts per target audience. CreateTV builds the form and registers RenderUpdate per frame,
 * Update per minute and RefreshBottomBar per slot with the local updater. Update compares the
 * selected station and channel with the last shown channel, programme and advertisement, and calls
 * the matching change handler on any difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Audio;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.MudTV.AseParser;
using Seltalia.Util.Calculation;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// The TV keeps two notions of "current". The indices currentStation and currentChannel change
    /// on arrow clicks. The references lastChannel, lastProgram and lastAdvertisement hold what is
    /// actually displayed. Update and the click handlers bring the second set in line with the
    /// first.
    /// </summary>
    [Network(isNetworked = false)]
    public class TV : Form, IMinimizable, IUpdatable
    {
        #region Constants

        // compositors
        private const string DEFAULT_COMPOSITOR = "TV/Compositor/TVShape01";
        /// <summary>
        /// The channel switch and jamming compositors name the same path. They differ only in when
        /// GetCompositorToUse returns them.
        /// </summary>
        private const string CHANNEL_SWITCH_COMPOSITOR = "TV/Compositor/TVShape02";
        private const string JAMMING_COMPOSITOR = "TV/Compositor/TVShape02";

        /// <summary>
        /// This is added to Game.Instance.Time.GameTime by SetTemporaryCompositor. A switch at game
        /// time 10000 keeps the switch compositor until 10400.
        /// </summary>
        private const long CHANNEL_SWITCH_LENGTH = 400;

        // render constants
        private const ScreenMode.Types ratio = ScreenMode.Types.SixteenNine;
        /// <summary>
        /// This minimum is also the exact size Minimize shrinks the form to.
        /// </summary>
        private const int MIN_WIDTH = 462;
        private const int MIN_HEIGHT = 256;

        // materials
        private const string MAIN_MATERIAL = "TV";

        // small materials
        private const string STATIC_MATERIAL = "TV_static";

        // components materials
        private const string MENUBAR_SHARE_MATERIAL = "Menubar_Share";
        private const string MENUBAR_PIECHART_MATERIAL = "PieChart";

        private const string FRAMEMENUBAR_CH_INCREASE_MATERIAL = "FrameMenubar_Channel_Increase";
        private const string FRAMEMENUBAR_CH_DECREASE_MATERIAL = "FrameMenubar_Channel_Decrease";
        private const string FRAMEMENUBAR_VOL_INCREASE_MATERIAL = "FrameMenubar_Volume_Increase";
        private const string FRAMEMENUBAR_VOL_DECREASE_MATERIAL = "FrameMenubar_Volume_Decrease";
        private const string FRAMEMENUBAR_MUTE_MATERIAL = "FrameMenubar_Mute";

        private const string MUTE_OVERLAY_MATERIAL = "Mute_Overlay";

        // components constants
        private static readonly BorderSize BORDERSIZE = new BorderSize(127, 127, 255, 0);
        /// <summary>
        /// A top padding of 37 reserves room above the client area. The frame margin below is
        /// measured against it.
        /// </summary>
        private static readonly Padding PADDING = new Padding(0, 37, 0, 0);

        private const int MENUBAR_HORIZONTALPADDING = 8;

        private const int FRAMEMENUBAR_CHANNELS_WIDTH = 46;
        /// <summary>
        /// This equals 64 - 37 = 27, so the side-frame buttons begin 64 below the top of the form
        /// rather than below the padding.
        /// </summary>
        private static readonly int FRAMEMENUBAR_CHANNELS_TOPMARGIN = 64 - PADDING.Top;
        private const int FRAMEMENUBAR_CHANNEL_LEFTMARGIN = 8;
        private const int FRAMEMENUBAR_CHANNEL_TOPMARGIN = 27;

        private static readonly Position MENUBAR_SHARE_OFFSET = new Position(MENUBAR_SHARE_BORDERSIZE.Left, 0);
        private static readonly Padding MENUBAR_SHARE_BORDERSIZE = new Padding(2, 15, 2, 11);

        private const int LOGOPANEL_MARGIN = 8;
        private static readonly Padding LEFTLOGOPANEL_MARGIN = new Padding(LOGOPANEL_MARGIN, LOGOPANEL_MARGIN, 0, 0);
        private static readonly Padding RIGHTLOGOPANEL_MARGIN = new Padding(0, LOGOPANEL_MARGIN, LOGOPANEL_MARGIN, 0);

        private const int CHANNEL_TEXT_WIDTH = 60;

        public static ushort VIEWPORT_ZORDER = 10;
        
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

        #endregion

        #region Fields

        /// <summary>
        /// This is a compositor shown until game time passes tempCompositorEnd. GetCompositorToUse
        /// reads both fields on every frame; jamming takes priority over them.
        /// </summary>
        private string tempCompositor;
        private long tempCompositorEnd;

        /// <summary>
        /// These hold the size from the last completed resize. ApplySizeConstraints compares a
        /// proposed width with old_width to decide which side drives the aspect ratio.
        /// </summary>
        private int old_height;
        private int old_width;
        /// <summary>
        /// The SizeChanged handler sets this flag and RenderUpdate clears it through DoSizeUpdate,
        /// so layout work runs once per frame at most.
        /// </summary>
        private bool sizeDirty;
        /// <summary>
        /// When false, ApplySizeConstraints passes sizes through unchanged. Minimize clears it so
        /// the form can shrink to MIN_SIZE without the ratio being forced.
        /// </summary>
        private bool keepRatio;
        private bool minimized;
        /// <summary>
        /// This is the size saved by Minimize and restored by Maximize.
        /// </summary>
        private Size maximizedSize;

        // components
        /// <summary>
        /// static panel in the middle of the tv where information about the current
        /// programme and the current channel is presented.
        /// </summary>
        private Panel static_panel;

        // menubar frame

        private FlowLayoutPanel menubar_leftframe;
        private Button channel_up;
        private Button channel_down;
        private FlowLayoutPanel menubar_rightframe;
        private Button volume_up;
        private Button volume_down;
        private CheckBox volume_mute;

        // menubar up
        private Panel menubar_up;

        private Button left_arrow;
        private Label channel;
        private Label show_title;
        private Button right_arrow;
        private MinimizeButton minimize;

        // menubar overall

        private Panel left_panel;
        private Panel middle_panel;
        private StarsPanel stars_panel;
        private Panel right_panel;
        private BaseTexturedControl genre;
        private BaseTexturedControl logo;
        private BaseTexturedControl muteOverlay;

        private BaseTexturedControl advertisement;
        private BaseTexturedControl mark;

        // menubar down
        private TableLayoutPanel menubar_down_overall;

        private BaseTexturedControl spectatorIcon;
        private Label spectators_repr;
        private BaseTexturedControl shareIcon;
        private Label share_repr;
        private Label ad_repr;
        private SmallLogo ad_icon;
        private BaseTexturedControl ad_icon_mark;
        /// <summary>
        /// This is set once the local player's advertising contract has a result. It stops Update
        /// from overwriting AdSpectators, so the count at evaluation time stays shown.
        /// programChanged clears it.
        /// </summary>
        private bool freezeAdSpectators;

        /// <summary>
        /// There are three slots for target audiences. A telecast with more audiences shows only
        /// its first three, and missing slots are left blank.
        /// </summary>
        private readonly Label[] audience_labels = new Label[3];
        private readonly BaseTexturedControl[] audience_icons = new BaseTexturedControl[3];
        private readonly BaseTexturedControl[] audience_relevance = new BaseTexturedControl[3];

        private TableLayoutPanel menubar_down_spectators;

        // newsticker
        private ScrollingLabel newsticker;
        private Panel newstickerPanel;

        // a scenedisplay
        private SceneDisplay sceneDisplay;

        // film object
        private Film film;
        /// <summary>
        /// This holds the sounds started by DeltaUpdate for the current film. The first entry is
        /// the background track when one could be played, otherwise the first voice. Film sync
        /// reads sounds[0]. An empty list makes DeltaUpdate start the sounds again.
        /// </summary>
        private readonly List<ISound> sounds = new List<ISound>();
        /// <summary>
        /// This gates the step in DeltaUpdate that moves the film to the position of the first
        /// sound.
        /// </summary>
        private bool syncToBackgroundAudio = true;

        private string showTitle;
        /// <summary>
        /// advertisementChanged saves the programme title here and builds publicityTitle.
        /// ShowPublicity and EndPublicity swap the two into ShowTitle.
        /// </summary>
        private string backupShowTitle;
        private string publicityTitle;
        private int share;
        private long spectators;
        private long adSpectators;

        /// <summary>
        /// This holds the state behind ShowMenubarOverall. True shows the totals bar, false shows
        /// the per-audience bar.
        /// </summary>
        private bool showMenubarOverall;
        /// <summary>
        /// These index into Game.Instance.Stations and that station's Channels. Every user of them
        /// first clamps them to the current counts, since stations and channels can shrink.
        /// </summary>
        private int currentStation;
        private int currentChannel;
        private bool awardsShowStarted;
        private bool newstickerStarted;

        /// <summary>
        /// This is the game time of the previous newsticker scroll. updateNewsticker scrolls by the
        /// difference from it.
        /// </summary>
        private long lastTimeGame;

        /// <summary>
        /// These are what is actually on screen. Update compares them by reference with the
        /// channel's live values and calls the matching *Changed method when they differ.
        /// </summary>
        private Channel lastChannel;
        private ScheduledTelecast lastProgram;
        private Advertisement lastAdvertisement;
        private int lastFrame;

        #endregion

        /// <summary>
        /// This is the evaluation state of the shown advertisement. The Status setter maps it onto
        /// the large and small check marks.
        /// </summary>
        public enum PublicityStatus
        {
            Unknown = 0,
            Fulfilled = 1,
            Failed = 2
        }

        #region Factory Method

        /// <summary>
        /// The order here is fixed: the constructor prepares the scene display, registerEvents
        /// hooks SizeChanged, and InitializeTV builds the controls and registers the update
        /// callbacks.
        /// </summary>
        public static TV CreateTV(String name)
        {
            TV retVal = new TV(name, MAIN_MATERIAL, MIN_SIZE);
            retVal.registerEvents();
            retVal.InitializeTV();
            return retVal;
        }

        #endregion

        #region Initialising

        /// <summary>
        /// The form is fixed in place but resizable in both directions. Its maximum is the full
        /// screen width and three quarters of the screen height. The scene display renders into a
        /// texture the size of the client area.
        /// </summary>
        private TV(String name, string material, Size size) :
            base(name, material, size)
        {
            Movable = false;
            ResizeMode = ResizeModes.HorizontalAndVertical;
            Padding = PADDING;
            Border.Size = BORDERSIZE;
            MinSize = MIN_SIZE;
            // Integer division runs first: a 1080 pixel high screen gives 1080 / 4 * 3 = 810.
            MaxSize = new Size(GuiMgr.ScreenResolutionX, GuiMgr.ScreenResolutionY / 4 * 3);
            keepRatio = true;
            old_height = Height;
            old_width = Width;
            //prepare scenedisplay
            sceneDisplay = new SceneDisplay("SceneManager_TV", this, ClientSize.Width, ClientSize.Height, "tv rendering texture");
            // The default compositor is set before Init, so the first rendered frame already uses
            // it.
            sceneDisplay.SetCompositor(DEFAULT_COMPOSITOR);
            sceneDisplay.Init();
        }

        #region Properties

        public string ChannelLocName
        {
            get { return channel.Text; }
            set { channel.Text = value; }
        }

        public string Genre
        {
            get { return genre.MaterialSchemeName; }
            set { genre.MaterialSchemeName = value; }
        }

        public string Logo
        {
            get { return logo.MaterialSchemeName; }
            set { logo.MaterialSchemeName = value; }
        }

        /// <summary>
        /// The full title is kept in showTitle while the label gets a copy cut to one line of its
        /// current width. The SizeChanged handler re-cuts from the full title, so widening the TV
        /// brings back text that was hidden.
        /// </summary>
        public string ShowTitle
        {
            get { return showTitle; }
            set
            {
                showTitle = value;
                show_title.Text = MeasuringUtils.ParseOneLineString(show_title.TextSchemeName, value, show_title.Width);
            }
        }

        /// <summary>
        /// Share is a whole percentage, and values outside 0 to 100 throw. Update computes it from
        /// a total that includes the shown channel's own count, so it stays within range while
        /// counts are not negative.
        /// </summary>
        public int Share
        {
            get { return share; }
            set
            {
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException("share", "share must be a percentage");
                share = value;
                share_repr.Text = NumberUtils.FormatPercentage(share);
            }
        }

        /// <summary>
        /// Negative counts throw. The label shows the value rounded and formatted by NumberUtils.
        /// </summary>
        public long Spectators
        {
            get { return spectators; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Spectators", "Spectators can't be negative");
                spectators = value;
                spectators_repr.Text = NumberUtils.RoundAndFormatSpectators(spectators);
            }
        }

        public long AdSpectators
        {
            get { return adSpectators; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("AdSpectators", "AdSpectators can't be negative");
                adSpectators = value;
                ad_repr.Text = NumberUtils.RoundAndFormatSpectators(adSpectators);
            }
        }

        public int YellowStars
        {
            get { return stars_panel.FullStars; }
            set { stars_panel.FullStars = value; }
        }

        public int WhiteStars
        {
            get { return stars_panel.HalfStars; }
            set { stars_panel.HalfStars = value; }
        }

        /// <summary>
        /// An empty value shows "Blank_Icon" on the large centre control, while the small
        /// bottom-bar icon gets the empty name as is.
        /// </summary>
        private string Advertisement
        {
            get { return advertisement.MaterialSchemeName; }
            set
            {
                // This is the only substitution for an empty name; any other value is used
                // unchanged on both controls.
                advertisement.MaterialSchemeName = value == string.Empty ? "Blank_Icon" : value;
                ad_icon.Icon.MaterialSchemeName = value;
            }
        }

        /// <summary>
        /// Setting this also switches which bottom bar is visible, so the field and the bars never
        /// disagree.
        /// </summary>
        private bool ShowMenubarOverall
        {
            get { return showMenubarOverall; }
            set
            {
                showMenubarOverall = value;
                SetBottomBarVisibility(value);
            }
        }

        /// <summary>
        /// This is write-only. Unknown hides the large mark and clears the small one. Fulfilled and
        /// Failed show the OK or cancel material in both sizes.
        /// </summary>
        private PublicityStatus Status
        {
            set
            {
                switch (value)
                {
                    case PublicityStatus.Unknown:
                        mark.Visible = false;
                        ad_icon_mark.MaterialSchemeName = string.Empty;
                        break;
                    case PublicityStatus.Fulfilled:
                        mark.Visible = true;
                        mark.MaterialSchemeName = "Confirm_Ok";
                        ad_icon_mark.MaterialSchemeName = Constants.GetSmallVersion("Confirm_Ok");
                        break;
                    case PublicityStatus.Failed:
                        mark.Visible = true;
                        mark.MaterialSchemeName = "Confirm_Cancel";
                        ad_icon_mark.MaterialSchemeName = Constants.GetSmallVersion("Confirm_Cancel");
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs once from CreateTV. static_panel must exist before InitializeIcons, which sets its
        /// material, reads its size and adds the advertisement control to it. Afterwards the TV
        /// starts on the local player's station with channel index 0. Because lastChannel is still
        /// null, the first Update call performs a full channelChanged.
        /// </summary>
        private void InitializeTV()
        {
            SuspendLayout();

            // This panel fills the client area and becomes the parent of the icon panels, the top
            // bar and both bottom bars.
            static_panel = new Panel(Name + "_staticPanel", MAIN_MATERIAL) {Dock = DockStyle.Fill};

            // menubar frame
            InitializeFrameMenubar();

            // menubar up
            InitializeMenubarUp();

            // initialize control panels displaying icons
            InitializeIcons();

            // menubar down
            InitializeMenubarDownAudience();
            InitializeMenubarDownOverall();

            // add components to static_panel
            static_panel.Controls.Add(middle_panel);
            static_panel.Controls.Add(left_panel);
            static_panel.Controls.Add(right_panel);
            static_panel.Controls.Add(menubar_up);
            static_panel.Controls.Add(menubar_down_spectators);
            static_panel.Controls.Add(menubar_down_overall);

            // The side frames are added to the form itself, beside static_panel, so they dock
            // outside the picture area.
            Controls.Add(static_panel);
            Controls.Add(menubar_leftframe);
            Controls.Add(menubar_rightframe);

            // initialize newsticker
            newstickerPanel = new Panel(Name + "_NewstickerPanel", "Menubar",
                                        new Size(ClientRectangle.Width, 20))
            {
                Size = new Size(ClientRectangle.Width - (left_panel.Width + right_panel.Width),
                                Constants.SMALLFONT_HEIGHT),
                // one control per menubar height, one for the newsticker, the last for the gap between them
                Position = new Position(left_panel.Width, ClientRectangle.Height - 30 - Constants.SMALLFONT_HEIGHT),
                Visible = false,
                Anchor = AnchorStyles.Bottom
            };

            newsticker = new ScrollingLabel("newsticker_label")
            {
                TextElement = { Alignment = TextAlignment.Left },
                TextSchemeName = "smallWhiteFont",
                Margin = Constants.MENUBAR_TEXT_MARGIN,
                Text = "   *** Pro Stufe schaltet der Spieler eine neue Sendereichweite frei. Pro Sendereichweite werden in jeder Zielgruppe 5% neue Zuschauer angesprochen. ***   ",
                Visible = false,
                Size = newstickerPanel.Size,
                Position = newstickerPanel.Position,
                Anchor = AnchorStyles.Bottom
            };


            // The newsticker and its background panel stay hidden until startNewsticker runs for a
            // News telecast. DoSizeUpdate later resizes them to the font chosen for the TV height.
            Controls.Add(newstickerPanel);
            Controls.Add(newsticker);

            ResumeLayout();

            // This is set after ResumeLayout, so the totals bar starts visible and the
            // per-audience bar starts hidden.
            ShowMenubarOverall = true;
            // install some callbacks
            GameState.LocalUpdater.Updater.AddNextSlot(this, RefreshBottomBar);
            // RefreshBottomBar runs each slot, Update each minute and RenderUpdate each frame.
            // Dispose removes the first two.
            GameState.LocalUpdater.Updater.AddNextMinute(this, Update);
            GameState.LocalUpdater.Updater.AddNextFrame(this, RenderUpdate);

            // This picks the local player's station. Together with currentChannel at 0, it makes
            // that station's first channel the initial one.
            currentStation = Game.Instance.Stations.IndexOf(Game.Instance.GetLocalPlayer().Station);
        }

        /// <summary>
        /// Builds the two side strips. The left strip has channel up and down; the right strip has
        /// volume up, volume down and mute. Each strip is FRAMEMENUBAR_CHANNELS_WIDTH wide, and
        /// ApplySizeConstraints leaves that width out of the picture ratio.
        /// </summary>
        private void InitializeFrameMenubar()
        {
            menubar_leftframe = new FlowLayoutPanel(Name + "_LeftFrame")
                                {
                                    Dock = DockStyle.Left,
                                    Width = FRAMEMENUBAR_CHANNELS_WIDTH,
                                    FlowDirection = FlowDirection.TopDown,
                                    Padding =
                                        new Padding(0, FRAMEMENUBAR_CHANNELS_TOPMARGIN, 0, 0)
                                };
            channel_up = new Button(menubar_leftframe + "_Channelup",
                                    FRAMEMENUBAR_CH_INCREASE_MATERIAL, Constants.SMALLICON_SIZE)
            {
                Margin = new Padding(FRAMEMENUBAR_CHANNEL_LEFTMARGIN, 0, 0, 0)
            };
            // The upper button steps forward like the right arrow, and the lower one steps back
            // like the left arrow.
            channel_up.MouseClick += rightArrowClick;
            channel_down = new Button(menubar_leftframe + "_Channeldown",
                                      FRAMEMENUBAR_CH_DECREASE_MATERIAL, Constants.SMALLICON_SIZE)
            {
                Margin =
                    new Padding(FRAMEMENUBAR_CHANNEL_LEFTMARGIN, 8, 0,
                                0)
            };
            channel_down.MouseClick += leftArrowClick;
            menubar_leftframe.Controls.Add(channel_up);
            menubar_leftframe.Controls.Add(channel_down);

            menubar_rightframe = new FlowLayoutPanel(Name + "_RightFrame")
                                    {
                                        Dock = DockStyle.Right,
                                        Width = FRAMEMENUBAR_CHANNELS_WIDTH,
                                        FlowDirection = FlowDirection.TopDown,
                                        Padding =
                                            new Padding(0,
                                                        FRAMEMENUBAR_CHANNELS_TOPMARGIN, 0,
                                                        0)
                                    };
            volume_up = new Button(menubar_leftframe + "_volumeup",
                                   FRAMEMENUBAR_VOL_INCREASE_MATERIAL, Constants.SMALLICON_SIZE)
                        {
                            Margin = new Padding(FRAMEMENUBAR_CHANNEL_LEFTMARGIN, 0, 0, 0)
                        };
            // Each press moves the stored TV volume by 0.1. ChangeSoundVolume then applies it to
            // the playing sounds at once rather than waiting for the next frame.
            volume_up.MousePressed += delegate
                                        {
                                            ClientMain.AppData.Audio_Volume_tv += 0.1f;
                                            ChangeSoundVolume();
                                        };
            volume_down = new Button(menubar_leftframe + "_volumedown", FRAMEMENUBAR_VOL_DECREASE_MATERIAL,
                                     Constants.SMALLICON_SIZE)
                          {
                              Margin =
                                  new Padding(FRAMEMENUBAR_CHANNEL_LEFTMARGIN, 8, 0, 0)
                          };
            volume_down.MousePressed += delegate
                                        {
                                            ClientMain.AppData.Audio_Volume_tv -= 0.1f;
                                            ChangeSoundVolume();
                                        };
            volume_mute = new CheckBox(menubar_leftframe + "_volumemute",
                                       FRAMEMENUBAR_MUTE_MATERIAL, Constants.SMALLICON_SIZE)
                          {
                              Margin =
                                  new Padding(FRAMEMENUBAR_CHANNEL_LEFTMARGIN,
                                              FRAMEMENUBAR_CHANNEL_TOPMARGIN, 0, 0)
                          };
            // The mute state is stored in the app data, applied to the sounds, and shown as an
            // overlay on the picture. Minimize and Maximize drive the same check box.
            volume_mute.CheckedChanged += delegate
                                          {
                                              ClientMain.AppData.Audio_Volume_tvmuted = volume_mute.Checked;
                                              ChangeSoundVolume();
                                              muteOverlay.Visible = volume_mute.Checked;
                                          };

            menubar_rightframe.Controls.Add(volume_up);
            menubar_rightframe.Controls.Add(volume_down);
            menubar_rightframe.Controls.Add(volume_mute);
        }
        /// <summary>
        /// When muted, every sound is set to 0; otherwise every sound gets the stored TV volume.
        /// DeltaUpdate calls this every frame, so newly started sounds pick up the setting too.
        /// </summary>
        private void ChangeSoundVolume()
        {
            float newVolume = ClientMain.AppData.Audio_Volume_tvmuted ? 0f : ClientMain.AppData.Audio_Volume_tv;
            foreach (var sound in sounds)
            {
                sound.Volume = newVolume;
            }
        }

        /// <summary>
        /// Builds the top bar with the channel name, the title, the arrows for channel stepping and
        /// the minimize button. The title label fills the space the other docked controls leave.
        /// </summary>
        private void InitializeMenubarUp()
        {
            menubar_up = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
            menubar_up.SuspendLayout();

            // initialize components

            channel = new Label(Name + "_ChannelLabel", new Size(CHANNEL_TEXT_WIDTH, 32))
            {
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Margin = Constants.MENUBAR_TEXT_MARGIN,
                Dock = DockStyle.Left
            };
            show_title = new Label(Name + "_ProgramTitleLabel", Constants.MENUBAR_SIZE)
            {
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Margin = Constants.MENUBAR_TEXT_MARGIN,
                Dock = DockStyle.Fill
            };

            // The title is re-cut from the full ShowTitle whenever the label's width changes. An
            // empty label is skipped, so no title is conjured up before a programme is set.
            show_title.SizeChanged += delegate
                                        {
                                            if(show_title.Text != String.Empty)
                                                show_title.Text = MeasuringUtils.ParseOneLineString(show_title.TextSchemeName, ShowTitle, show_title.Width);
                                        };
            // The arrows share their click handlers with the side-frame channel buttons.
            LayoutUtils.CreateArrows(Name, null, null, out left_arrow, out right_arrow);
            left_arrow.MouseClick += leftArrowClick;
            right_arrow.MouseClick += rightArrowClick;
            minimize = new MinimizeButton(Name + "_Minimize", "Menubar_Minimize",
                                          Constants.MENUBAR_SMALLBUTTON_SIZE, this) {Dock = DockStyle.Right};

            menubar_up.Controls.Add(show_title);
            menubar_up.Controls.Add(channel);
            menubar_up.Controls.Add(left_arrow);
            menubar_up.Controls.Add(right_arrow);
            menubar_up.Controls.Add(minimize);

            menubar_up.ResumeLayout();

            // initialize overlays
            OverlayUtils.SetSingleLineOverlay(minimize, "minimize_pda");
        }

        /// <summary>
        /// Builds the left panel (genre icon over a mute overlay), the middle panel (rating stars)
        /// and the right panel (station logo). It also builds the hidden advertisement picture
        /// centred on static_panel. A check mark anchored to its lower right corner shows the
        /// contract result.
        /// </summary>
        private void InitializeIcons()
        {
            left_panel = new Panel(Name + "_LeftPanel", string.Empty, Constants.ICON_SIZE) {
                Dock = DockStyle.Left,
                Margin = LEFTLOGOPANEL_MARGIN
            };
            genre = new BaseTexturedControl(Name + "_GenreLabel", "Blank_Icon",
                                            Constants.ICON_SIZE) { MinSize = Constants.ICON_SIZE, MaxSize = Constants.ICON_SIZE };
            // This 48-high strip docks the mute overlay at the bottom of the left panel, under the
            // genre icon.
            var mutePanel = new Panel(Name + "_MutePanel"){Dock = DockStyle.Bottom, Height = 48};
            muteOverlay = new BaseTexturedControl(Name + "_MuteOverlay", MUTE_OVERLAY_MATERIAL, Constants.MUTE_SIZE) { Visible = false };
            mutePanel.Controls.Add(muteOverlay);
            left_panel.Controls.Add(genre);
            left_panel.Controls.Add(mutePanel);

            middle_panel = new Panel(Name + "_MiddlePanel", string.Empty, RegularStarsPanel.SIZE)
                           {
                               Dock = DockStyle.Left,
                               Margin = LEFTLOGOPANEL_MARGIN,
                           };
            stars_panel = RegularStarsPanel.CreateYellowStarsPanel(Name);
            middle_panel.Controls.Add(stars_panel);
            
            right_panel = new Panel(Name + "_LogoPanel", string.Empty, Constants.ICON_SIZE) {
                Dock = DockStyle.Right,
                Margin = RIGHTLOGOPANEL_MARGIN
            };
            logo = new BaseTexturedControl(Name + "_Logo", "Blank_Icon", Constants.ICON_SIZE)
            {MinSize = Constants.ICON_SIZE, MaxSize = Constants.ICON_SIZE};
            right_panel.Controls.Add(logo);

            static_panel.MaterialSchemeName = STATIC_MATERIAL;
            // The advertisement is a square half as high as static_panel. DoSizeUpdate repeats
            // this sizing after every resize.
            advertisement = new BaseTexturedControl(Name + "_Advertisement", "Blank_Icon", new Size(static_panel.Height / 2, static_panel.Height / 2));
            mark = new BaseTexturedControl(advertisement.Name + "_Mark", string.Empty,
                                           new Size(advertisement.Width / 2, advertisement.Height/2))
                    {
                        Anchor = AnchorStyles.Right | AnchorStyles.Bottom
                    };
            advertisement.Controls.Add(mark);
            advertisement.Visible = false;
            // This centres the square. With a 400 by 220 panel, the square is 110 by 110 at (145,
            // 55).
            advertisement.Position = new Position((static_panel.Width - advertisement.Size.Width) / 2, (static_panel.Height - advertisement.Size.Height) / 2);
            static_panel.Controls.Add(advertisement);
        }

        /// <summary>
        /// Builds the per-audience bottom bar with one table cell per audience slot. Every cell
        /// part forwards its clicks to ChangeBottomBarVisibility, so a click anywhere on the bar
        /// swaps it with the totals bar.
        /// </summary>
        private void InitializeMenubarDownAudience()
        {
            Panel[] panels;
            menubar_down_spectators = LayoutUtils.CreateTableMenubar(Name + "_Audience", DockStyle.Bottom, true,
                                                                     audience_labels.Length, out panels);
            menubar_down_spectators.SuspendLayout();
            // Each cell holds an audience icon on the left, a centred count label and a relevance
            // mark. The mark starts hidden and disabled; RefreshBottomBar shows it when the
            // running advertisement targets the same audience.
            for (int i = 0; i < audience_labels.Length; i++)
            {
                panels[i].Padding = new Padding(MENUBAR_HORIZONTALPADDING, 0, 12, 0);
                panels[i].MouseClick += ChangeBottomBarVisibility;
                audience_icons[i] = new BaseTexturedControl(Name + "_AudienceIcon_" + i, string.Empty,
                                                            Constants.SMALLICON_SIZE) {Dock = DockStyle.Left};
                audience_icons[i].MouseClick += ChangeBottomBarVisibility;
                audience_relevance[i] = new BaseTexturedControl(Name + "_AudienceRelevance_" + i,
                                                                Constants.GetSmallVersion(
                                                                    "Confirm_Ok"),
                                                                Constants.SMALLICON_SIZE) {Visible = false, Enabled = false};
                audience_relevance[i].MouseClick += ChangeBottomBarVisibility;
                audience_labels[i] = new Label(Name + "_AudienceLabel_" + i)
                                     {
                                         Dock = DockStyle.Fill,
                                         TextSchemeName = "smallWhiteFont",
                                         TextElement = {Alignment = TextAlignment.Center},
                                         Margin =
                                             Constants.MENUBAR_TEXT_MARGIN
                                     };
                audience_labels[i].MouseClick += ChangeBottomBarVisibility;
                panels[i].Controls.Add(audience_labels[i]);
                panels[i].Controls.Add(audience_icons[i]);
                panels[i].Controls.Add(audience_relevance[i]);
            }

            // Only the last cell loses its border, so the separators appear between cells and not
            // after the final one.
            panels[panels.Length - 1].Border.Size = BorderSize.Zero;

            menubar_down_spectators.ResumeLayout();
            menubar_down_spectators.MouseClick += ChangeBottomBarVisibility;
            GuiMgr.OrphanControls.Remove(menubar_down_spectators);
        }

        /// <summary>
        /// Builds the totals bottom bar with three cells: spectators, market share, and
        /// advertisement reach with the advertiser icon. As on the audience bar, every part toggles
        /// the bars when clicked.
        /// </summary>
        private void InitializeMenubarDownOverall()
        {
            Panel[] panels;
            menubar_down_overall = LayoutUtils.CreateTableMenubar(Name + "_Overall", DockStyle.Bottom, true,
                                                                  3,
                                                                  out panels);
            menubar_down_overall.SuspendLayout();

            // initalize spectators panel
            panels[0].Padding = new Padding(MENUBAR_HORIZONTALPADDING, 0, 12, 0);
            panels[0].MouseClick += ChangeBottomBarVisibility;
            spectatorIcon = new BaseTexturedControl(Name + "_SpectatorsIcon", "AdPanel_Audience", Constants.SMALLICON_SIZE)
                            {Dock = DockStyle.Left};
            spectatorIcon.MouseClick += ChangeBottomBarVisibility;

            spectators_repr = new Label(Name + "_SpectatorsNumber")
                              {
                                  Dock = DockStyle.Fill,
                                  TextSchemeName = "smallWhiteFont",
                                  TextElement = {Alignment = TextAlignment.Center},
                                  Margin = Constants.MENUBAR_TEXT_MARGIN
                              };
            spectators_repr.MouseClick += ChangeBottomBarVisibility;

            // initialize share panel
            panels[0].Controls.Add(spectators_repr);
            panels[0].Controls.Add(spectatorIcon);


            panels[1].Padding = new Padding(MENUBAR_HORIZONTALPADDING, 0, 12, 0);
            panels[1].MouseClick += ChangeBottomBarVisibility;
            shareIcon = new BaseTexturedControl(Name + "_ShareIcon", MENUBAR_PIECHART_MATERIAL,
                                    Constants.SMALLICON_SIZE) { Dock = DockStyle.Left };
            shareIcon.MouseClick += ChangeBottomBarVisibility;

            share_repr = new Label(Name + "_ShareNumber", Constants.MENUBAR_SIZE)
                         {
                             Dock = DockStyle.Fill,
                             TextSchemeName = "smallWhiteFont",
                             TextElement = {Alignment = TextAlignment.Center},
                             Margin = Constants.MENUBAR_TEXT_MARGIN
                         };
            share_repr.MouseClick += ChangeBottomBarVisibility;

            panels[1].Controls.Add(share_repr);
            panels[1].Controls.Add(shareIcon);

            panels[2].MouseClick += ChangeBottomBarVisibility;
            ad_icon = new SmallLogo(Name + "_AdIcon")
                      {Icon = {MaterialSchemeName = String.Empty}, Dock = DockStyle.Left};
            ad_icon.MouseClick += ChangeBottomBarVisibility;
            ad_icon.Icon.MouseClick += ChangeBottomBarVisibility;
            // This mark covers the small advertiser icon at the same size and is disabled. The
            // Status setter fills it with the small OK or cancel material.
            ad_icon_mark = new BaseTexturedControl(Name + "_AdIconMark", string.Empty, ad_icon.Size) {Anchor = AnchorStyles.Right | AnchorStyles.Bottom, Enabled = false};
            ad_icon.Controls.Add(ad_icon_mark);

            ad_repr = new Label(Name + "_AdNumber", Constants.MENUBAR_SIZE)
                      {
                          Dock = DockStyle.Fill,
                          TextSchemeName = "smallWhiteFont",
                          TextElement = {Alignment = TextAlignment.Center},
                          Margin = Constants.MENUBAR_TEXT_MARGIN
                      };
            ad_repr.MouseClick += ChangeBottomBarVisibility;

            panels[2].Controls.Add(ad_repr);
            panels[2].Controls.Add(ad_icon);

            menubar_down_overall.ResumeLayout();
            menubar_down_overall.MouseClick += ChangeBottomBarVisibility;

            // initialize overlays
            OverlayUtils.SetSingleLineOverlay(spectatorIcon, "overlay_tv_spectators");
            OverlayUtils.SetSingleLineOverlay(spectators_repr, "overlay_tv_spectators");
            OverlayUtils.SetSingleLineOverlay(shareIcon, "overlay_tv_share");
            OverlayUtils.SetSingleLineOverlay(share_repr, "overlay_tv_share");
        }

        /// <summary>
        /// Exactly one of the two bottom bars is visible at a time.
        /// </summary>
        private void SetBottomBarVisibility(bool showMenubarOverall)
        {
            menubar_down_overall.Visible = showMenubarOverall;
            menubar_down_spectators.Visible = !showMenubarOverall;
        }
        
        /// <summary>
        /// Only the grabbing mouse button swaps the bars; other buttons are ignored.
        /// </summary>
        private void ChangeBottomBarVisibility(object sender, MouseEventArgs args)
        {
            if(args.MouseButton != GuiManager.Singleton.InputManager.GrabbingMouseButton)
                return;
            ShowMenubarOverall = !ShowMenubarOverall;
        }

        #endregion

        /// <summary>
        /// This releases the film, the scene display, the updater registrations and the tooltip
        /// overlays. The two bottom bars are disposed explicitly. The work happens only on the
        /// disposing path, before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (film != null)
                    film.Dispose();
                sceneDisplay.Dispose();
                GameState.LocalUpdater.Updater.RemoveCall(this, RefreshBottomBar);
                GameState.LocalUpdater.Updater.RemoveCall(this, Update);

                OverlayToolTip.RemoveOverlays(minimize, genre, spectatorIcon, spectators_repr, shareIcon, share_repr, ad_icon.Icon);
                OverlayToolTip.RemoveOverlays(audience_icons);

                menubar_down_overall.Dispose();
                menubar_down_spectators.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Sizing

        /// <summary>
        /// This keeps the picture at the ScreenMode ratio while resizing. When the width changed,
        /// the height follows from the width; otherwise the width follows from the height. The 2 *
        /// 46 = 92 pixels of side frames are taken out before the ratio is applied and added back
        /// after.
        /// </summary>
        protected override Size ApplySizeConstraints(Size proposedSize)
        {
            proposedSize = base.ApplySizeConstraints(proposedSize);
            if (!keepRatio)
                return proposedSize;

            // This is compared with the width of the last finished resize, not the current
            // proposal. A purely vertical drag therefore makes the height lead.
            bool widthChanged = proposedSize.Width != old_width;
            // the side frames are not part of the picture
            Size pictureSize = ClientSizeFromSize(proposedSize);
            pictureSize = new Size(pictureSize.Width - 2 * FRAMEMENUBAR_CHANNELS_WIDTH, pictureSize.Height);
            // The ratio is applied to the picture width without the frames, then converted back to
            // a full form size through SizeFromClientSize.
            if (widthChanged)
            {
                int height = (int) (ScreenMode.ConvertFromX(ratio) * pictureSize.Width);
                proposedSize = SizeFromClientSize(new Size(pictureSize.Width, height));
            }
            else
            {
                int width = (int) (ScreenMode.ConvertFromY(ratio) * pictureSize.Height);
                proposedSize = SizeFromClientSize(new Size(width, pictureSize.Height));
            }
            // The side frames are re-added to the width only, since they take no height.
            proposedSize = new Size(proposedSize.Width + 2 * FRAMEMENUBAR_CHANNELS_WIDTH, proposedSize.Height);
            return proposedSize;
        }

        /// <summary>
        /// The last applied size is remembered so the next ApplySizeConstraints can tell which
        /// dimension the user is changing.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            old_height = Height;
            old_width = Width;
        }

        /// <summary>
        /// This collapses the TV to MIN_SIZE and mutes it. It does nothing if the form is hidden or
        /// already minimized.
        /// </summary>
        public void Minimize()
        {
            if (!Visible || minimized)
                return;
            SuspendLayout();
            // Top moves down by the client height minus the top bar. This is computed before the
            // size shrinks, using the large client height that Maximize later subtracts again.
            Top = Top + (ClientSize.Height - menubar_up.Height);
            ResizeMode = ResizeModes.None;
            keepRatio = false;
            minimized = true;
            maximizedSize = Size;
            Size = MIN_SIZE;
            ResumeLayout();
            Client.AudioManager.PlayEffect("minimize");
            // Muting goes through the mute check box, so the stored mute flag and the overlay
            // follow the box.
            volume_mute.Checked = true;
        }

        /// <summary>
        /// Reverses Minimize: the saved size comes back, the form moves up, the ratio lock returns
        /// and sound is unmuted. It does nothing if the form is hidden or not minimized.
        /// </summary>
        public void Maximize()
        {
            if (!Visible || !minimized)
                return;
            SuspendLayout();
            // The size is restored while the ratio lock is still off, so it is not changed again.
            Size = maximizedSize;
            // This runs after the size is restored, so ClientSize has the same height Minimize
            // used and Top returns to where it was.
            Top = Top - (ClientSize.Height - menubar_up.Height);
            ResizeMode = ResizeModes.HorizontalAndVertical;
            keepRatio = true;
            minimized = false;
            ResumeLayout();
            Client.AudioManager.PlayEffect("maximize");
            volume_mute.Checked = false;
        }

        /// <summary>
        /// Only resizing is hooked here; the updater callbacks are registered in InitializeTV.
        /// </summary>
        private void registerEvents()
        {
            SizeChanged += sizeChanged;
        }

        /// <summary>
        /// This only marks the size as dirty. The actual relayout waits for the next RenderUpdate.
        /// </summary>
        private void sizeChanged(object src, EventArgs mea)
        {
            sizeDirty = true;
        }

        /// <summary>
        /// Relays out what depends on the client size. It picks the newsticker font from the share
        /// of screen height the TV uses, sizes and places the newsticker above the bottom edge,
        /// resizes the render target, and re-centres the advertisement square.
        /// </summary>
        private void DoSizeUpdate()
        {
            sizeDirty = false;
            // Example: a 300 pixel high client area on a 1080 pixel screen gives about 0.28, which
            // selects the medium font.
            float heightRatio = (float) ClientRectangle.Height / (float) GuiManager.Singleton.ScreenResolutionY;

            // choose the newsticker font by the height of the tv
            if (0f < heightRatio && heightRatio <= 0.15f)
                newsticker.TextSchemeName = "smallWhiteFont";
            if (0.15f < heightRatio && heightRatio <= 0.3f)
                newsticker.TextSchemeName = "mediumWhiteFont";
            if (0.3f < heightRatio && heightRatio <= 0.5f)
                newsticker.TextSchemeName = "bigWhiteFont";
            if (0.5f < heightRatio)
                newsticker.TextSchemeName = "hugeWhiteFont";
            // The text is assigned again after the font scheme changes, so the label lays it out
            // with the new font before TextSize is read below.
            newsticker.Text = newsticker.Text;

            // The newsticker spans between the left and right icon panels. It sits 30 pixels plus
            // one text line above the bottom of the client area.
            newsticker.Size = new Size(ClientRectangle.Width - (left_panel.Width + right_panel.Width),
                                       newsticker.TextSize.Height);
            newsticker.Position = new Position(left_panel.Width,
                                               ClientRectangle.Height - 30 - newsticker.TextSize.Height);
            newstickerPanel.Size = newsticker.Size;
            newstickerPanel.Position = newsticker.Position;

            // The render texture follows the client size. The current film is passed along, and it
            // may be null.
            sceneDisplay.SetSize(ClientSize.Width, ClientSize.Height, film);

            advertisement.Size = new Size(static_panel.Height / 2, static_panel.Height / 2);
            advertisement.Position = new Position((static_panel.Width - advertisement.Size.Width) / 2, (static_panel.Height - advertisement.Size.Height) / 2);
        }

        #endregion

        #region Channel switching

        /// <summary>
        /// Steps one channel back, wrapping to the last channel of the previous station and from
        /// the first station to the last. Example: with stations of 2 and 3 channels, station 1
        /// channel 0 goes to station 0 channel 1.
        /// </summary>
        private void leftArrowClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;

            var stations = Game.Instance.Stations;
            // This clamps in case stations were removed since the last step.
            if (currentStation >= stations.Count)
                currentStation = stations.Count - 1;

            currentChannel--;
            // After the decrement, an index that is still past the station's channel count is
            // clamped to the last channel.
            if (currentChannel >= stations[currentStation].Channels.Count)
                currentChannel = stations[currentStation].Channels.Count - 1;

            if (currentChannel < 0)
            {
                // go to the last channel of the previous station
                currentStation--;
                if (currentStation < 0)
                    currentStation = stations.Count - 1;
                currentChannel = stations[currentStation].Channels.Count - 1;
            }

            channelChanged(stations[currentStation].Channels[currentChannel]);
            Client.AudioManager.PlayEffect("tv_switch");
        }

        /// <summary>
        /// Steps one channel forward, wrapping to channel 0 of the next station and from the last
        /// station to the first. Example: with stations of 2 and 3 channels, station 1 channel 2
        /// goes to station 0 channel 0.
        /// </summary>
        private void rightArrowClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;

            var stations = Game.Instance.Stations;
            if (currentStation >= stations.Count)
                currentStation = stations.Count - 1;

            currentChannel++;
            // Stepping past the last channel moves to the next station, and past the last station
            // wraps to index 0.
            if (currentChannel >= stations[currentStation].Channels.Count)
            {
                // go to the first channel of the next station
                currentStation++;
                if (currentStation >= stations.Count)
                    currentStation = 0;
                currentChannel = 0;
            }

            channelChanged(stations[currentStation].Channels[currentChannel]);
            Client.AudioManager.PlayEffect("tv_switch");
        }

        /// <summary>
        /// The end time is absolute game time. GetCompositorToUse drops back to the default once
        /// GameTime reaches it, unless the station is jammed.
        /// </summary>
        private void SetTemporaryCompositor(string compositor, long length)
        {
            tempCompositor = compositor;
            tempCompositorEnd = Game.Instance.Time.GameTime + length;
        }

        /// <summary>
        /// Shows a newly selected channel: name, logo, programme and advertisement, followed by a
        /// bottom bar refresh. The sounds are cleared, so DeltaUpdate restarts them for the new
        /// film, and the switch compositor plays for CHANNEL_SWITCH_LENGTH.
        /// </summary>
        private void channelChanged(Channel changedChannel)
        {
            // lastChannel must be set first, because programChanged reads the programme from
            // lastChannel.
            lastChannel = changedChannel;
            ChannelLocName = lastChannel.DerivedLocName;
            Logo = lastChannel.Station.TV_logo;
            programChanged(lastChannel.CurrentProgramDisregardingJammer);
            advertisementChanged(lastChannel.CurrentAdvertisementDisregardingJammer);
            RefreshBottomBar();
            // programChanged has cleared the sounds already. This second clear also covers the
            // case where it returned early during the awards show.
            ClearSounds();
            SetTemporaryCompositor(CHANNEL_SWITCH_COMPOSITOR, CHANNEL_SWITCH_LENGTH);
        }

        /// <summary>
        /// Loads the film, stars, title and genre of the programme now on lastChannel and resets
        /// the advertisement mark and freeze. While the awards show runs, it only clears sounds and
        /// the mark and returns. lastProgram then stays unchanged, and endAwardsShow calls this
        /// again.
        /// </summary>
        private void programChanged(ScheduledTelecast changedProgramm)
        {
            ClearSounds();
            ad_icon_mark.MaterialSchemeName = string.Empty;
            freezeAdSpectators = false;

            // The awards film stays on screen; no programme film is loaded over it.
            if (awardsShowStarted)
                return;

            // The previous film is disposed and the render texture cleared before the new one
            // loads. The newsticker ends with the old programme.
            if (film != null)
            {
                film.Dispose();
                film = null;
                sceneDisplay.ClearTexture();
                endNewsticker();
            }

            lastProgram = changedProgramm;
            // The film is loaded from the channel's current programme, while the parameter is only
            // recorded as lastProgram.
            ScheduledTelecast currentProgram = lastChannel.CurrentProgramDisregardingJammer;
            if (currentProgram != null)
            {
                Telecast telecast = currentProgram.Telecast;
                YellowStars = 0;
                WhiteStars = 0;
                // Novelty is shown as yellow stars and the rest of the rating as white stars. A
                // rating of 4 with novelty 1 gives 1 yellow and 3 white.
                YellowStars = telecast.Rating.Novelty;
                WhiteStars = telecast.Rating.Value - YellowStars;
                ShowTitle = telecast.ToString();

                if (telecast.LogoMaterial == null)
                {
                    Genre = "Blank_Icon";
                    OverlayToolTip.RemoveOverlays(genre);
                }
                else
                {
                    Genre = telecast.LogoMaterial;
                    var toolTip = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
                    // This copy is captured by the lazy tooltip, so the overlay is built from this
                    // telecast when the tooltip is first needed.
                    Telecast toolTipTelecast = telecast;
                    toolTip.SetLazyToolTip(genre,
                                           () => ViewableContentOverlay.CreateOverlay(genre.Name + "_Overlay", toolTipTelecast));
                }

                // This loads the programme's produced film and starts it in the scene display.
                // With a film running, the picture uses the main material instead of the static
                // one.
                film = Film.loadProducedFilm(telecast.FilmInfo, true, false);
                sceneDisplay.Run(film);
                static_panel.MaterialSchemeName = MAIN_MATERIAL;

                if (telecast is News)
                    startNewsticker();
            }
            else
            {
                YellowStars = 0;
                WhiteStars = 0;
                ShowTitle = string.Empty;
                Genre = "Blank_Icon";
                static_panel.MaterialSchemeName = STATIC_MATERIAL;
            }

            RefreshBottomBar();
            Update();
        }

        /// <summary>
        /// Records the shown advertisement. With one, it sets the advertiser logo, saves the
        /// current title for EndPublicity, builds the publicity title and a lazy contract tooltip.
        /// Without one, it clears the logo, hides the centre picture and removes the tooltip.
        /// </summary>
        private void advertisementChanged(Advertisement changedAdvertisement)
        {
            lastAdvertisement = changedAdvertisement;
            if (lastAdvertisement != null)
            {
                Advertisement = lastAdvertisement.AdvertisingCompany.PlainLogoMaterial;
                // channelChanged calls this after programChanged, so the saved title is already
                // the new programme's title.
                backupShowTitle = ShowTitle;
                publicityTitle = string.Format(GuiMgr.Loc["tv_advertising_title"],
                                               GuiMgr.Loc[lastAdvertisement.AdvertisingCompany.Id]);
                var toolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                toolTip.SetLazyToolTip(ad_icon.Icon,
                                       () => AdContractOverlay.CreateOverlay(ad_icon.Icon.Name + "_Overlay", lastAdvertisement, string.Empty));
                return;
            }

            // An empty name puts the blank icon on the centre control and clears the small icon,
            // via the Advertisement property.
            Advertisement = string.Empty;
            advertisement.Visible = false;
            publicityTitle = string.Empty;
            OverlayToolTip.RemoveOverlays(ad_icon.Icon);
        }

        #endregion

        #region Awards show and newsticker

        /// <summary>
        /// Replaces the picture with an awards filmlet chosen by yesterday's award category. The
        /// top-ranked stations' avatars are cast into it. Stars, title and genre are hidden until
        /// endAwardsShow.
        /// </summary>
        private void startAwardsShow()
        {
            var mediaManager = Game.Instance.MediaManager;
            // Without a ranking or a category there is nothing to show, and the TV keeps its
            // normal programme.
            if (mediaManager.AwardRanking.Count == 0 || mediaManager.YesterdaysAwardCategory == null)
                return;

            string filmlet = "";
            switch (mediaManager.YesterdaysAwardCategory.topLevelCategory)
            {
                case TelecastType.Series:
                    filmlet = GameData.Instance.AwardsShowFilmletSeries;
                    break;
                case TelecastType.Show:
                    filmlet = GameData.Instance.AwardsShowFilmletShow;
                    break;
                case TelecastType.Movie:
                    filmlet = GameData.Instance.AwardsShowFilmletMovie;
                    break;
            }

            // A category other than series, show or movie, or an unset constant, leaves the
            // filmlet empty. In that case only a warning is logged.
            if (filmlet == "")
            {
                Logging.Warn("Awards show filmlet isn't set. Take a look at game_constants.csv");
                return;
            }

            ClearSounds();
            if (film != null)
                film.Dispose();
            film = new Film(filmlet, true, false);
            sceneDisplay.Run(film);

            // Character slot i takes the station ranked i. Slots beyond the bound
            // MathHelper.MinMax gives from the ranking count and 3 are hidden.
            var ranking = new List<Station>(mediaManager.AwardRanking);
            for (int i = 0; i < film.getCharacterCount(); i++)
            {
                if (i < MathHelper.MinMax(0, ranking.Count, 3))
                {
                    Avatar avatar;
                    // The local station uses the local player's avatar; other stations use their
                    // first player's avatar.
                    if (ranking[i] == Game.Instance.GetLocalPlayer().Station)
                        avatar = Game.Instance.GetLocalPlayer().Avatar;
                    else
                        avatar = ranking[i].Players[0].Avatar;

                    if (avatar != null)
                        film.setCharacter(i, avatar.PersonInfo, true);
                    else
                        Logging.Error("Player of Station {0} doesn't have an avatar", i);
                }
                else
                {
                    film.setCharacterVisibility(i, false);
                }
            }

            // awardsShowStarted makes Update return early and makes programChanged skip film
            // loading until the show ends.
            stars_panel.Visible = false;
            show_title.Visible = false;
            genre.Visible = false;
            static_panel.MaterialSchemeName = MAIN_MATERIAL;
            awardsShowStarted = true;
        }

        /// <summary>
        /// Restores the hidden controls, disposes the awards film and, if a channel was shown
        /// before, reloads that channel's current programme through programChanged.
        /// </summary>
        private void endAwardsShow()
        {
            stars_panel.Visible = true;
            show_title.Visible = true;
            genre.Visible = true;
            static_panel.MaterialSchemeName = STATIC_MATERIAL;
            awardsShowStarted = false;
            // Disposes the awards film; programChanged then loads the film of the programme on
            // air, which may be the same one as before the show.
            if (film != null)
                film.Dispose();
            film = null;
            if (lastChannel != null)
                programChanged(lastChannel.CurrentProgramDisregardingJammer);
        }

        /// <summary>
        /// Builds one scrolling text from every non-null snippet of the News telecast, each wrapped
        /// in asterisks, and shows the newsticker. It reads lastProgram, so it must run after
        /// programChanged has recorded it.
        /// </summary>
        private void startNewsticker()
        {
            newsticker.Text = string.Empty;
            foreach (NewsSnippet snippet in (lastProgram.Telecast as News).Snippets)
            {
                if (snippet != null)
                    newsticker.Text = newsticker.Text + "   *** " + snippet.Newsticker + " ***   ";
            }
            newsticker.Visible = true;
            newstickerPanel.Visible = true;
            newstickerStarted = true;
        }

        /// <summary>
        /// Only hides the newsticker and stops its scrolling; the text stays until the next start.
        /// </summary>
        private void endNewsticker()
        {
            newsticker.Visible = false;
            newstickerPanel.Visible = false;
            newstickerStarted = false;
        }

        /// <summary>
        /// The scroll distance is proportional to elapsed game time: 2000 elapsed gives 2000 / 1000
        /// * 0.005 = 0.01.
        /// </summary>
        private void updateNewsticker(long timeGame)
        {
            long elapsed = timeGame - lastTimeGame;
            newsticker.scroll(elapsed / 1000f * 0.005f);
            lastTimeGame = timeGame;
        }

        #endregion

        #region Bottom bar

        /// <summary>
        /// Disposes and forgets every playing sound. With the list empty, the next DeltaUpdate
        /// starts fresh sounds for the current film.
        /// </summary>
        private void ClearSounds()
        {
            foreach (ISound sound in sounds)
            {
                ((IDisposable) sound).Dispose();
            }
            sounds.Clear();
        }

        /// <summary>
        /// Fills the per-audience bar for the channel on screen. Icons come from SetAudiences.
        /// Labels show watch counts for the current day time per target audience, and relevance
        /// marks show where the running advertisement targets that audience. Without a channel or
        /// programme, every slot is cleared.
        /// </summary>
        private void RefreshBottomBar()
        {
            Channel shownChannel = lastChannel;
            // A missing channel or programme yields a null telecast, which SetAudiences treats as
            // zero audiences.
            Telecast telecast = shownChannel == null || shownChannel.CurrentProgramDisregardingJammer == null
                                    ? null
                                    : shownChannel.CurrentProgramDisregardingJammer.Telecast;
            SetAudiences(telecast);

            if (shownChannel == null || shownChannel.CurrentProgramDisregardingJammer == null)
            {
                for (int i = 0; i < audience_labels.Length; i++)
                {
                    audience_relevance[i].Visible = false;
                    audience_labels[i].Text = string.Empty;
                }
                return;
            }

            ScheduledTelecast program = shownChannel.CurrentProgramDisregardingJammer;
            // Slots past the telecast's audience count get an empty label; their icons were
            // already reset by SetAudiences.
            for (int i = 0; i < audience_icons.Length; i++)
            {
                audience_relevance[i].Visible = false;
                if (program.Telecast.TargetAudiences.Count > i)
                {
                    var audience = program.Telecast.TargetAudiences[i];
                    audience_labels[i].Text = NumberUtils.FormatSpectators(
                        shownChannel.Station.Stats.WatchStats[shownChannel].GetCount(
                            Game.Instance.Time.GetCurrentDayTimeData(), audience));

                    var currentAdvertisement = shownChannel.CurrentAdvertisementDisregardingJammer;
                    // The mark appears only when the advertisement's audiences contain this slot's
                    // audience.
                    if (currentAdvertisement != null && currentAdvertisement.TargetAudiences.Contains(audience))
                        audience_relevance[i].Visible = true;
                }
                else
                {
                    audience_labels[i].Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// The first count slots get the telecast's audiences and the rest are reset. A telecast
        /// with 5 audiences fills all 3 slots; one with 1 fills slot 0 and resets slots 1 and 2.
        /// </summary>
        private void SetAudiences(Telecast telecast)
        {
            int count = telecast == null ? 0 : Math.Min(audience_icons.Length, telecast.TargetAudiences.Count);
            for (int i = 0; i < count; i++)
                SetAudience(audience_icons[i], telecast.TargetAudiences[i]);
            for (int i = count; i < audience_icons.Length; i++)
                ResetAudience(audience_icons[i]);
        }

        /// <summary>
        /// The icon and its shared tooltip are replaced only when the material differs. Repeated
        /// refreshes with the same audience leave them as they are.
        /// </summary>
        private void SetAudience(BaseTexturedControl audienceIcon, AudienceCategory category)
        {
            string material = Constants.AUDIENCE_MATERIALS[(int) category];
            if (material != audienceIcon.MaterialSchemeName)
            {
                audienceIcon.MaterialSchemeName = material;
                var toolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                toolTip.RemoveToolTip(audienceIcon);
                toolTip.SetSharedToolTip(audienceIcon, AudiencePanel.overlays[category]);
            }
        }

        /// <summary>
        /// Icons that are already blank are left alone; others lose their material and overlays.
        /// </summary>
        private void ResetAudience(BaseTexturedControl audienceIcon)
        {
            if (audienceIcon.MaterialSchemeName != string.Empty)
            {
                audienceIcon.MaterialSchemeName = string.Empty;
                OverlayToolTip.RemoveOverlays(audienceIcon);
            }
        }

        #endregion

        #region Updating

        /// <summary>
        /// Runs each frame: pending resizes first, then the compositor switch, then film, sound and
        /// newsticker timing.
        /// </summary>
        public void RenderUpdate()
        {
            if (sizeDirty)
                DoSizeUpdate();

            // The compositor is set only on a change, so an unchanged choice is not reapplied
            // every frame.
            string compositor = GetCompositorToUse();
            if (compositor != sceneDisplay.CurrentCompositor)
                sceneDisplay.SetCompositor(compositor);

            DeltaUpdate(Game.Instance.Time.GameTime);
        }

        /// <summary>
        /// Jamming of the selected station takes priority, then an unexpired temporary compositor,
        /// then the default. The station comes from currentStation, not lastChannel.
        /// </summary>
        private string GetCompositorToUse()
        {
            Station station = Game.Instance.Stations[currentStation];
            if (station.IsJammed)
                return JAMMING_COMPOSITOR;
            if (tempCompositorEnd > Game.Instance.Time.GameTime)
                return tempCompositor;
            return DEFAULT_COMPOSITOR;
        }

        /// <summary>
        /// Runs each minute and after every programme change. It moves the awards show in or out by
        /// time, clamps the channel indices, and updates spectators, advertisement reach, audience
        /// counts and share. It then detects channel, programme and advertisement changes and
        /// decides whether the publicity overlay is shown.
        /// </summary>
        public void Update()
        {
            try
            {
                TimeData now = Game.Instance.Time.GetCurrentTimeData();

                // The show ends once the current time leaves the configured window and starts once
                // it enters it. At most one of these applies per call.
                if (awardsShowStarted &&
                    (now < GameData.Instance.AwardsShowStart || now >= GameData.Instance.AwardsShowEnd))
                    endAwardsShow();

                if (!awardsShowStarted && now >= GameData.Instance.AwardsShowStart &&
                    now < GameData.Instance.AwardsShowEnd)
                    startAwardsShow();

                if (awardsShowStarted)
                    return;

                // Stations or channels may have been removed since the last step; the indices are
                // clamped to the last valid entries.
                if (currentStation >= Game.Instance.Stations.Count)
                    currentStation = Game.Instance.Stations.Count - 1;
                if (currentChannel >= Game.Instance.Stations[currentStation].Channels.Count)
                    currentChannel = Game.Instance.Stations[currentStation].Channels.Count - 1;

                Station station = Game.Instance.Stations[currentStation];
                Channel shownChannel = station.Channels[currentChannel];
                var watchStats = shownChannel.Station.Stats.WatchStats[shownChannel];

                // The count is for the current day time on the selected channel. The channel's own
                // station stats hold it.
                Spectators = watchStats.GetCount(Game.Instance.Time.GetCurrentDayTimeData());
                // Once a contract result is known, the reach shown at that moment is kept until
                // the next programme change.
                if (!freezeAdSpectators)
                    AdSpectators = watchStats.GetCount(Game.Instance.Time.GetCurrentDayTimeData(),
                                                       shownChannel.CurrentAdvertisementDisregardingJammer);

                if (shownChannel.CurrentProgramDisregardingJammer != null)
                {
                    var audiences = shownChannel.CurrentProgramDisregardingJammer.Telecast.TargetAudiences;
                    // Only the first audiences that have a label are shown, as in RefreshBottomBar.
                    for (int i = 0; i < Math.Min(audience_labels.Length, audiences.Count); i++)
                        audience_labels[i].Text = NumberUtils.FormatSpectators(
                            watchStats.GetCount(Game.Instance.Time.GetCurrentDayTimeData(), audiences[i]));
                }

                // the share is measured against the spectators of all channels
                long totalSpectators = 0;
                foreach (Station otherStation in Game.Instance.Stations)
                {
                    foreach (Channel otherChannel in otherStation.Channels)
                        totalSpectators += otherChannel.Station.Stats.WatchStats[otherChannel].GetCount(
                            Game.Instance.Time.GetCurrentDayTimeData());
                }
                // Example: 250 spectators here out of 1000 on all channels gives 25. With nobody
                // watching anywhere, the share is 0 instead of a division by zero.
                Share = totalSpectators > 0 ? (int) Math.Round(100f * Spectators / totalSpectators) : 0;

                // These run in channel, programme, advertisement order, matching channelChanged,
                // so the title backup taken for the advertisement belongs to the current
                // programme.
                if (lastChannel != shownChannel)
                    channelChanged(shownChannel);
                if (lastProgram != shownChannel.CurrentProgramDisregardingJammer)
                    programChanged(shownChannel.CurrentProgramDisregardingJammer);
                if (lastAdvertisement != shownChannel.CurrentAdvertisementDisregardingJammer)
                    advertisementChanged(shownChannel.CurrentAdvertisementDisregardingJammer);

                // lastChannel equals shownChannel by now, because of the check above.
                var currentAdvertisement = lastChannel.CurrentAdvertisementDisregardingJammer;
                if (currentAdvertisement == null)
                {
                    advertisement.Visible = false;
                    return;
                }

                TimeData centerTime;
                // Without a centre time for now in today's schedule, the advertisement picture
                // stays hidden.
                if (!lastChannel.ScheduleOfToday.TryGetCenterTimeData(Game.Instance.Time.GetCurrentTimeData(), out centerTime))
                {
                    advertisement.Visible = false;
                    return;
                }

                // The publicity overlay is shown while the difference DifferenceInMinutes reports
                // is at most 5, and ended otherwise.
                int minutes = now.DifferenceInMinutes(centerTime);
                if (minutes <= 5)
                {
                    ShowPublicity();
                    if (station == Game.Instance.GetLocalPlayer().Station)
                    {
                        foreach (AdvertisingContract contract in station.AdvertisingContracts)
                        {
                            if (contract.Advertisement != lastChannel.CurrentAdvertisementDisregardingJammer)
                                continue;

                            // Only the local player's contracts for the running advertisement set
                            // the mark. The zero status means not yet evaluated; success and any
                            // other value both freeze the reach.
                            if (contract.LastShowStatus == 0)
                            {
                                Status = PublicityStatus.Unknown;
                            }
                            else if (contract.LastShowStatus == AdvertisingContract.EvalStatus.Success)
                            {
                                Status = PublicityStatus.Fulfilled;
                                freezeAdSpectators = true;
                            }
                            else
                            {
                                Status = PublicityStatus.Failed;
                                freezeAdSpectators = true;
                            }
                        }
                    }
                }
                else
                {
                    EndPublicity();
                }
            }
            catch (NullReferenceException ex)
            {
                // A null reference during the update is logged with its details and not rethrown.
                Logging.Error(string.Format("ERROR: NRE at TV.Update(), {0}", ex));
            }
        }

        /// <summary>
        /// Hides the genre panel and stars, shows the centred advertisement and puts the publicity
        /// title in the top bar.
        /// </summary>
        private void ShowPublicity()
        {
            left_panel.Visible = false;
            stars_panel.Visible = false;
            advertisement.Visible = true;
            ShowTitle = publicityTitle;
        }

        /// <summary>
        /// Undoes ShowPublicity, bringing back the title saved when the advertisement changed.
        /// </summary>
        private void EndPublicity()
        {
            left_panel.Visible = true;
            stars_panel.Visible = true;
            advertisement.Visible = false;
            ShowTitle = backupShowTitle;
        }

        /// <summary>
        /// Starts the film's sounds when none are playing, moves the film to the first sound's
        /// position, and applies the volume. Unless the game is paused, it then advances the film
        /// and the newsticker.
        /// </summary>
        public void DeltaUpdate(long timeGame)
        {
            // start the sounds of the running film
            if (sounds.Count == 0 && film != null && Client.AudioManager.Initialized)
            {
                // Sound ids are derived from the film's file name without its extension.
                string filmlet = System.IO.Path.GetFileNameWithoutExtension(film.FilenameFilmEx);
                var usedVariants = new HashSet<string>();

                ISound background = Client.AudioManager.PlayTvEx(filmlet);
                if (background != null)
                {
                    // Sound positions are in seconds, taken from game time divided by 1000. Game
                    // time 65000 starts the track at 65.
                    background.Position = (uint) timeGame / 1000f;
                    background.Play();
                    sounds.Add(background);
                }

                // Each character gets one voice variant drawn at random, preferring one not yet
                // used by another character. If every remaining variant is taken, the last one
                // drawn is still used. Characters without variants stay silent.
                for (byte character = 0; character < film.getCharacterCount(); character++)
                {
                    IList<string> variants = Client.AudioManager.GetVariantIds(filmlet, character);
                    string variant = null;
                    // Each drawn variant is removed from the list, so the loop ends once it finds
                    // an unused variant or runs out.
                    while (variants != null && variants.Count > 0)
                    {
                        variant = Seltalia.Util.Random.NextItem(variants);
                        variants.Remove(variant);
                        if (!usedVariants.Contains(variant))
                            break;
                    }

                    if (variant == null)
                        continue;

                    usedVariants.Add(variant);
                    ISound voice = Client.AudioManager.PlayVoice(filmlet, character, variant);
                    if (voice == null)
                    {
                        Logging.Warn("No voice for Filmlet {0}, Character {1}", filmlet, character);
                    }
                    else
                    {
                        voice.Position = (uint) timeGame / 1000f;
                        sounds.Add(voice);
                        voice.Play();
                    }
                }
            }

            // keep the film in sync with the background sound
            if (sounds.Count > 0 && syncToBackgroundAudio && film != null)
            {
                int timeFirst = film.getTimeFirst();
                int timeLast = film.getTimeLast();
                float soundPosition = sounds[0].Position;
                // The sound position in milliseconds wraps into the film's time range. With times
                // 1000 to 11000 and the sound at 12.5 seconds, this gives 12500 % 10000 + 1000 =
                // 3500.
                int filmTime = (int) (soundPosition * 1000f % (timeLast - timeFirst) + timeFirst);
                film.jumpToTimeInLoop(filmTime, timeGame);
                lastFrame = filmTime;
            }

            // The volume is applied every frame, so sounds started above get the stored volume or
            // mute.
            ChangeSoundVolume();

            // Pausing stops film and newsticker time, but sound start and sync above still run.
            if (Game.Instance.Time.IsPaused)
                return;

            if (film != null)
                film.update(timeGame);

            if (newstickerStarted)
                updateNewsticker(timeGame);
        }

        #endregion
    }
}
