/*
 * Base panel for advertisement entries. To the right of the icon it lays out a row of icon and
 * label pairs for duration, broadcasts, tech level and viewers, with a money pair below the
 * viewers. Setting Advertisement fills these labels, the company logo and the audience icons, or
 * clears most of them on null. Static description overlays are shared by every instance as
 * tooltips, so Init must run before any panel is constructed, and Cleanup disposes them.
 * Subclasses supply the advertisement through their own offer or contract properties.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
  [Network(isNetworked = false)]
  public abstract class AdPanel : AudienceItemPanel
  {
    #region data

    /// <summary>
    /// Horizontal step reserved for each small icon and the height of the labels; SMALLTEXT_WIDTH
    /// is the step taken after a short label.
    /// </summary>
    private const int TEXT_HEIGHT = 32;
    private const int SMALLTEXT_WIDTH = 16;
    private const int LONGTEXT_WIDTH = 52;

    private static readonly Size SMALLTEXT_SIZE = new Size(SMALLTEXT_WIDTH, TEXT_HEIGHT);
    private static readonly Size LONGTEXT_SIZE = new Size(LONGTEXT_WIDTH, TEXT_HEIGHT);

    /// <summary>
    /// Largest number of target audiences the audience panel is filled with; an ad with more
    /// audiences leaves that panel unchanged.
    /// </summary>
    private const int ADPANEL_AUDIENCEICON_COUNT = 3;

    private BaseTexturedControl hourglass;
    protected Label duration;
    private BaseTexturedControl tower;
    private Label broadcasts;
    private BaseTexturedControl levelIcon;
    private Label techLevel;
    private BaseTexturedControl spectatorsPer;
    private Label spectators;
    private BaseTexturedControl bills;
    private Label money;

    /// <summary>
    /// Tooltip overlays created once in Init and shared by all panels; each icon and its label
    /// point to the same overlay.
    /// </summary>
    private static Overlay durationOverlay;
    private static Overlay broadcastsOverlay;
    private static Overlay techlevelOverlay;
    private static Overlay spectatorsOverlay;
    private static Overlay moneyOverlay;

    private Advertisement advertisement;

    #endregion

    /// <summary>
    /// Must be called before the first panel is built, since the constructor registers these
    /// overlays as tooltips.
    /// </summary>
    public static void Init()
    {
      broadcastsOverlay = OverlayUtils.InitializeDescriptionOverlay("AdPanel_Broadcasts", "AdPanel_Broadcast", Constants.SMALLICON_SIZE, "overlay_ad_broadcasts");
      techlevelOverlay = OverlayUtils.InitializeDescriptionOverlay("AdPanel_Techlevel", "AdPanel_TechLevel", Constants.SMALLICON_SIZE, "overlay_ad_techlevel");
      spectatorsOverlay = OverlayUtils.InitializeDescriptionOverlay("AdPanel_Spectators", "AdPanel_AudiencePer", Constants.SMALLICON_SIZE, "overlay_ad_spectators");
      durationOverlay = OverlayUtils.InitializeDescriptionOverlay("AdPanel_duration", "AdPanel_Hourglass", Constants.SMALLICON_SIZE, "overlay_ad_duration");
      moneyOverlay = OverlayUtils.InitializeDescriptionOverlay("AdPanel_money", "AdPanel_Money", Constants.SMALLICON_SIZE, "overlay_ad_money");
    }

    public AdPanel(string name)
      : base(name)
    {
      SuspendLayout();

      // Controls are placed left to right from the icon's right edge x: the hourglass at x, its
      // label at x+32, the tower at x+48, and so on in steps of 32 then 16, ending with the
      // viewers label at x+176.
      Position pos = new Position(Constants.ICON_SIZE.Width, 0);
      hourglass = new BaseTexturedControl(name + "_Hourglass", "AdPanel_Hourglass", Constants.SMALLICON_SIZE, pos);
      pos.Offset(TEXT_HEIGHT, 0);
      duration = new Label(name + "_DurationLabel", SMALLTEXT_SIZE, pos) { TextSchemeName = "smallWhiteFont", TextElement = { Alignment = TextAlignment.Right } };
      pos.Offset(SMALLTEXT_WIDTH, 0);
      tower = new BaseTexturedControl(name + "_Tower", "AdPanel_Broadcast", Constants.SMALLICON_SIZE, pos);
      pos.Offset(TEXT_HEIGHT, 0);
      broadcasts = new Label(name + "_BroadcastsLabel", SMALLTEXT_SIZE, pos) { TextSchemeName = duration.TextSchemeName, TextElement = { Alignment = TextAlignment.Right } };
      pos.Offset(SMALLTEXT_WIDTH, 0);
      levelIcon = new BaseTexturedControl(name + "_LevelIcon", "AdPanel_TechLevel", Constants.SMALLICON_SIZE, pos);
      pos.Offset(TEXT_HEIGHT, 0);
      techLevel = new Label(name + "_techLevelLabel", SMALLTEXT_SIZE, pos) { TextSchemeName = duration.TextSchemeName, TextElement = { Alignment = TextAlignment.Right } };
      pos.Offset(SMALLTEXT_WIDTH, 0);
      spectatorsPer = new BaseTexturedControl(name + "_Type", string.Empty, Constants.SMALLICON_SIZE, pos);
      pos.Offset(TEXT_HEIGHT, 0);
      spectators = new Label(name + "_SpectatorsLabel", LONGTEXT_SIZE, pos) { TextSchemeName = duration.TextSchemeName, TextElement = { Alignment = TextAlignment.TopRight } };
      // The money pair starts a second row 32 below the viewers icon, so the bills icon sits at
      // x+144 and its label at x+176.
      pos = spectatorsPer.Position;
      pos.Offset(0, TEXT_HEIGHT);
      bills = new BaseTexturedControl(name + "_Money", "AdPanel_Money", Constants.SMALLICON_SIZE, pos);
      pos.Offset(TEXT_HEIGHT, 0);
      money = new Label(name + "_MoneyLabel", LONGTEXT_SIZE, pos) { TextSchemeName = duration.TextSchemeName, TextElement = { Alignment = TextAlignment.TopRight } };


      this.Controls.Add(hourglass);
      this.Controls.Add(duration);
      this.Controls.Add(tower);
      this.Controls.Add(broadcasts);
      this.Controls.Add(levelIcon);
      this.Controls.Add(techLevel);
      this.Controls.Add(spectatorsPer);
      this.Controls.Add(spectators);
      this.Controls.Add(bills);
      this.Controls.Add(money);

      ResumeLayout();

      // Each icon and its label get the same shared overlay, so hovering either shows one
      // description.
      OverlayToolTip tt = Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
      tt.SetSharedToolTip(hourglass, durationOverlay);
      tt.SetSharedToolTip(duration, durationOverlay);
      tt.SetSharedToolTip(tower, broadcastsOverlay);
      tt.SetSharedToolTip(broadcasts, broadcastsOverlay);
      tt.SetSharedToolTip(levelIcon, techlevelOverlay);
      tt.SetSharedToolTip(techLevel, techlevelOverlay);
      tt.SetSharedToolTip(spectatorsPer, spectatorsOverlay);
      tt.SetSharedToolTip(spectators, spectatorsOverlay);
      tt.SetSharedToolTip(bills, moneyOverlay);
      tt.SetSharedToolTip(money, moneyOverlay);
    }

    public virtual Advertisement Advertisement
    {
      get
      {
        return advertisement;
      }
      protected set
      {
        advertisement = value;
        OverlayToolTip tt = Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
        // A null advertisement clears the logo, the audience icons and the broadcasts, money and
        // viewers text, and drops the icon tooltip.
        if (advertisement == null)
        {
          this.Icon.MaterialScheme.Name = string.Empty;
          LayoutUtils.SetAudiencePanel(null, audiencePanel);
          broadcasts.Text = string.Empty;
          money.Text = string.Empty;
          spectators.Text = string.Empty;

          tt.RemoveToolTip(this.Icon);
        }
        else
        {
          AdvertisingCompany company = advertisement.AdvertisingCompany;
          this.Icon.MaterialSchemeName = company.ButtonLogoMaterial;

          if (advertisement.TargetAudiences.Count <= ADPANEL_AUDIENCEICON_COUNT)
          {
            LayoutUtils.SetAudiencePanel(advertisement.TargetAudiences, audiencePanel);
          }
          duration.Text = string.Format("{0}", advertisement.TimeLimit);
          broadcasts.Text = string.Format("{0}", advertisement.Broadcasts);
          techLevel.Text = string.Format("{0}", advertisement.TechLevel);
          money.Text = NumberUtils.FormatMoney(advertisement.Value);

          // An ad with a total viewer goal shows that total with the Audience icon; otherwise the
          // per-break viewer count is shown with the AudiencePerBroadcast icon. num.Value needs
          // the chosen source to be set.
          AdType at = AdType.AudiencePerBroadcast;
          int? num = 0;
          if (advertisement.TotalViewers.HasValue)
          {
            at = AdType.Audience;
            num = advertisement.TotalViewers;
          }
          else
          {
            num = advertisement.ViewersPerBreak;
          }
          // The enum's integer value indexes the material table, so the table's order must match
          // AdType's.
          spectatorsPer.MaterialSchemeName = Constants.ADPANEL_TYPE_MATERIALS[(int)at];
          spectators.Text = NumberUtils.FormatNumber(num.Value);

          // The overlay is built on demand, not here. The lambda reads the advertisement field
          // when it runs, so it reflects the panel's current ad.
          tt.SetLazyToolTip(Icon, this, () => AdContractOverlay.CreateOverlay(Icon.Name + "_Overlay", advertisement, string.Empty));
        }
        
      }
    }

    /// <summary>
    /// Removes the drag data and the tooltips of the icon and every child control before the base
    /// panel is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        DragDropData.ClearDrag(Icon);
        OverlayToolTip.RemoveOverlays(Icon, hourglass, duration, tower, broadcasts, levelIcon, techLevel, spectatorsPer, spectators, bills, money);
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Disposes each shared overlay and nulls it so Init can rebuild them; an overlay that is
    /// already null is skipped.
    /// </summary>
    public static void Cleanup()
    {
      if (broadcastsOverlay != null)
      {
        broadcastsOverlay.Dispose();
      }
      broadcastsOverlay = null;
      if (techlevelOverlay != null)
      {
        techlevelOverlay.Dispose();
      }
      techlevelOverlay = null;
      if (spectatorsOverlay != null)
      {
        spectatorsOverlay.Dispose();
      }
      spectatorsOverlay = null;
      if (durationOverlay != null)
      {
        durationOverlay.Dispose();
      }
      durationOverlay = null;
      if (moneyOverlay != null)
      {
        moneyOverlay.Dispose();
      }
      moneyOverlay = null;
    }
  }
}
