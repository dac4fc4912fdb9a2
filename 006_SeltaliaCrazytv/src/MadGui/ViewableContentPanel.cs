/*
 * Base panel for viewable content entries. Beside the icon it shows a title split over two lines,
 * audience icons, a stars panel and a padlock, plus either a duration box or a price box depending
 * on whether it is built for the scheduler. Subclasses call Refresh with their item's values, or
 * Clear when there is none, and supply the stars panel through CreateStarsPanel. Tooltip overlays
 * are static and shared, so Init must run before construction, and Cleanup disposes them. SetTitle
 * does the two-line wrapping and can also be called on its own.
 */
using System;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
  public abstract class ViewableContentPanel : AudienceItemPanel
  {
    #region data

    /// <summary>
    /// Small offsets and the 16-pixel line height used to place the labels below; the duration box
    /// sits at y = 4 * 5 = 20.
    /// </summary>
    private const int TEXT_OFFSET = 4;
    private const int TEXT_HEIGHT = 16;

    private const int TITLE_WIDTH = 204;
    private const int SUBTITLE_WIDTH = 172;

    private const int STARS_XOFFSET = 1;
    private const int STARS_YOFFSET = 4;

    private const int PADLOCK_XOFFSET = 4;

    private const int DURATION_WIDTH = 42;
    private const int DURATION_XOFFSET = 10;
    private const int DURATION_YOFFSET = 4;

    private const int MONEY_WIDTH = 90;

    private static readonly Size TITLE_SIZE = new Size(TITLE_WIDTH, TEXT_HEIGHT);
    private static readonly Size SUBTITLE_SIZE = new Size(SUBTITLE_WIDTH, TEXT_HEIGHT);

    /// <summary>
    /// The title starts at x 68, right of the icon; the subtitle is the next 16-pixel line, at (68,
    /// 16).
    /// </summary>
    private static readonly Position TITLE_POSITION = new Position(68, 0);
    private static readonly Position SUBTITLE_POSITION = new Position(TITLE_POSITION.X, TITLE_POSITION.Y + TEXT_HEIGHT);

    /// <summary>
    /// Stars sit right of the audience panel, at (64 + 96 + 1, 32 + 4) = (161, 36).
    /// </summary>
    private static readonly Position STARS_POSITION = new Position(ItemPanel.AUDIENCEPANEL_POSITION.X + 96 + STARS_XOFFSET, ItemPanel.AUDIENCEPANEL_POSITION.Y + STARS_YOFFSET);
    private static readonly Position PADLOCK_POSITION = new Position(276, 0);

    /// <summary>
    /// The duration box is flush with the right edge at x = 292 - 42 = 250; inside it the label
    /// starts at x 16 and is 26 wide, filling the box to 42.
    /// </summary>
    private static readonly Position DURATION_POSITION = new Position(ItemPanel.WIDTH - DURATION_WIDTH, TEXT_OFFSET * 5);
    private static readonly Position DURATIONLABEL_POSITION = new Position(TEXT_HEIGHT, 0);
    private static readonly Size DURATION_SIZE = new Size(DURATION_WIDTH, TEXT_HEIGHT);
    private static readonly Size DURATIONLABEL_SIZE = new Size(26, DURATION_SIZE.Height);

    /// <summary>
    /// The money box spans the last 90 pixels, x 202 to 292, with a 62-wide label after the money
    /// icon.
    /// </summary>
    private static readonly Position MONEY_POSITION = new Position(ItemPanel.WIDTH - MONEY_WIDTH, 20);
    private static readonly Size MONEY_SIZE = new Size(MONEY_WIDTH, 20);
    private static readonly Size MONEYLABEL_SIZE = new Size(62, MONEY_SIZE.Height);

    /// <summary>
    /// Created in Init, shared by all instances and disposed in Cleanup.
    /// </summary>
    private static Overlay padlockOverlay;
    private static Overlay durationOverlay;
    private static Overlay moneyOverlay;

    protected Label title;
    protected Label secondTitle;

    protected StarsPanel starsPanel;
    protected BaseTexturedControl padlock;
    private Panel durationPanel;
    protected Label duration;
    protected BaseTexturedControl durationIcon;

    protected Label money;
    protected BaseTexturedControl moneyIcon;

    #endregion

    public static void Init()
    {
      padlockOverlay = OverlayUtils.InitializeDescriptionOverlay("ViewableContentPanel_Padlock_Overlay", "ProgramPanel_Padlock", Constants.VERYSMALLICON_SIZE, "overlay_lock");
      durationOverlay = OverlayUtils.InitializeDescriptionOverlay("ViewableContentPanel_duration_Overlay", "ProgramPanel_Duration", Constants.VERYSMALLICON_SIZE, "overlay_telecast_duration");
      moneyOverlay = OverlayUtils.InitializeDescriptionOverlay("ViewableContentPanel_Money_Overlay", "Employee_Money", Constants.MONEY_SIZE, "overlay_telecast_money");
    }

    /// <summary>
    /// isSchedulerVersion chooses which box is visible: the duration box for the scheduler, the
    /// money box otherwise.
    /// </summary>
    public ViewableContentPanel(string name, bool isSchedulerVersion)
      : base(name)
    {
      SuspendLayout();
      title = new Label(name + "_Title", TITLE_SIZE, TITLE_POSITION) { TextSchemeName = "smallWhiteFont", TextElement = { Alignment = TextAlignment.Left } };
      secondTitle = new Label(name + "_SecondTitle", SUBTITLE_SIZE, SUBTITLE_POSITION) { TextSchemeName = "smallWhiteFont", TextElement = { Alignment = TextAlignment.Center } };
      padlock = new BaseTexturedControl(name + "_Padlock", "ProgramPanel_Padlock", Constants.VERYSMALLICON_SIZE, PADLOCK_POSITION) { Visible = false };
      // This virtual call from the constructor runs the override before the subclass constructor
      // body, so the override should rely only on its argument.
      starsPanel = CreateStarsPanel(name);
      starsPanel.Position = STARS_POSITION;
      durationPanel = new Panel(name + "_DurationPanel", string.Empty, DURATION_SIZE, DURATION_POSITION);
      // The duration icon starts hidden; Refresh shows it and Clear hides it again.
      durationIcon = new BaseTexturedControl(name + "_DurationIcon", "ProgramPanel_Duration", Constants.VERYSMALLICON_SIZE) { Visible = false };
      duration = new Label(name + "_DurationLabel", DURATIONLABEL_SIZE, DURATIONLABEL_POSITION) { TextSchemeName = "smallWhiteFont", TextElement = { Alignment = TextAlignment.TopRight } };
      this.durationPanel.Controls.Add(durationIcon);
      this.durationPanel.Controls.Add(duration);

      moneyIcon = new BaseTexturedControl(name + "_MoneyIcon", "Employee_Money", Constants.MONEY_SIZE);
      Panel moneyPanel = new Panel(name + "_MoneyPanel", string.Empty, MONEY_SIZE, MONEY_POSITION);
      // The label begins at the money icon's right edge, so the two sit side by side inside the
      // 90-wide box.
      money = new Label(name + "_MoneyLabel", MONEYLABEL_SIZE) { Left = moneyIcon.Right, TextSchemeName = "smallWhiteFont", TextElement = { Alignment = TextAlignment.TopRight } };
      moneyPanel.Controls.Add(moneyIcon);
      moneyPanel.Controls.Add(money);

      this.Controls.Add(title);
      this.Controls.Add(secondTitle);
      this.Controls.Add(padlock);
      this.Controls.Add(starsPanel);
      this.Controls.Add(durationPanel);
      this.Controls.Add(moneyPanel);

      durationPanel.Visible = isSchedulerVersion;
      moneyPanel.Visible = !isSchedulerVersion;

      ResumeLayout();

      // The icon and label of each pair share one overlay, and the shared overlays must already
      // exist from Init.
      OverlayToolTip tt = Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
      tt.SetSharedToolTip(padlock, padlockOverlay);
      tt.SetSharedToolTip(durationIcon, durationOverlay);
      tt.SetSharedToolTip(duration, durationOverlay);
      tt.SetSharedToolTip(moneyIcon, moneyOverlay);
      tt.SetSharedToolTip(money, moneyOverlay);
    }

    public BaseTexturedControl DurationIcon
    {
      get
      {
        return durationIcon;
      }
      // Replaces only the reference used by Clear and Refresh; the new control is not added to the
      // duration box.
      set
      {
        durationIcon = value;
      }
    }

    public void RefreshTitle(string title)
    {
      // An exact empty string clears both lines; null falls through to SetTitle, which also yields
      // two empty lines.
      if (title == string.Empty)
      {
        this.title.Text = string.Empty;
        this.secondTitle.Text = string.Empty;
      }
      else
      {
        string firstLine, secondLine;
        // Wraps the title with this panel's text scheme into the 204-wide title label and the
        // 172-wide subtitle label.
        SetTitle(TextSchemeName, title, this.title.Width, secondTitle.Width, out firstLine, out secondLine);
        this.title.Text = firstLine;
        this.secondTitle.Text = secondLine;
      }
    }

    protected void Clear()
    {
      // Resets the panel to a blank entry: blank icon, no audiences, zero stars, hidden padlock
      // and duration icon, and empty texts.
      this.icon.MaterialSchemeName = "Blank_Icon";
      LayoutUtils.SetAudiencePanel(null, this.audiencePanel);
      this.duration.Text = string.Empty;
      this.durationIcon.Visible = false;
      this.money.Text = string.Empty;
      this.padlock.Visible = false;
      this.starsPanel.SetStars(0, 0);
      RefreshTitle(string.Empty);
    }

    protected void Refresh(string title, string logoMaterial, NetworkList<AudienceCategory> audiences, Rating rating, bool padlockVisible, int duration, int price)
    {
      this.icon.MaterialSchemeName = logoMaterial;
      RefreshTitle(title);
      LayoutUtils.SetAudiencePanel(audiences, audiencePanel);
      int left, right;
      // The rating is turned into two star counts for the stars panel.
      Rating.StarsFromRating(rating, out left, out right);
      this.starsPanel.SetStars(left, right);
      this.padlock.Visible = padlockVisible;
      this.duration.Text = duration.ToString();
      this.durationIcon.Visible = true;
      // The price is formatted as money; the duration is plain integer text.
      this.money.Text = NumberUtils.FormatMoney(price);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Removes tooltips from the child controls that got shared overlays; the base panels then
        // handle the icon.
        OverlayToolTip.RemoveOverlays(padlock, duration, durationIcon, money, moneyIcon);
      }
      base.Dispose(disposing);
    }

    public static void Cleanup()
    {
      // Disposes each shared overlay and nulls it so Init can rebuild them; an overlay that is
      // already null is skipped.
      if(padlockOverlay != null)
      {
        padlockOverlay.Dispose();
      }
      padlockOverlay = null;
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

    protected abstract StarsPanel CreateStarsPanel(string baseName);

    /// <summary>
    /// Wraps text to fit two labels. The text is first broken at firstLineWidth. The first piece
    /// becomes the first line; the second and third pieces are joined with a space and cut down to
    /// one line of secondLineWidth, and any further pieces are dropped. For example, pieces "A",
    /// "B", "C", "D" give "A" and the fitted "B C".
    /// </summary>
    public static void SetTitle(string fontname, string text, int firstLineWidth, int secondLineWidth, out string firstLine, out string secondLine)
    {
      // Null or empty text gives two empty lines without measuring.
      if(string.IsNullOrEmpty(text))
      {
        firstLine = secondLine = string.Empty;
        return;
      }
      int maxStringWidth;
      string cutText = MeasuringUtils.ParseDescriptionString(fontname, text, firstLineWidth, out maxStringWidth);
      // The wrapped text marks each line break with a newline character.
      string[] lines = cutText.Split('\n');
      firstLine = lines.Length >= 1 ? lines[0] : string.Empty;
      secondLine = lines.Length >= 2 ? lines[1] : string.Empty;
      if(secondLine != string.Empty)
      {
        // A third piece is appended to the second line before that line is refitted to the
        // narrower width.
        if(lines.Length > 2)
        {
          secondLine = secondLine + " " + lines[2];
        }
        secondLine = MeasuringUtils.ParseOneLineString(fontname, secondLine, secondLineWidth);
      }
    }
  }
}
