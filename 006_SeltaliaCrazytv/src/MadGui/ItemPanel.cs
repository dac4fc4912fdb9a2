/*
 * Fixed-size base panel for list entries. It sets a bottom border, bottom padding and side
 * margins, adds an icon made by the overridable InitializeIcon, and passes the panel's active
 * state on to that icon when it changes. Disposing clears the icon's drag data and tooltip
 * overlays.
 */
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
  [Network(isNetworked = false)]
  public class ItemPanel : Panel
  {
    #region data

    /// <summary>
    /// Side margins of 8 and a 2-pixel bottom border separate stacked panels.
    /// </summary>
    public const int HORIZONTALMARGIN = 8;
    public const int BOTTOMMARGIN = 1;
    public const int BOTTOMBORDER = 2;
    protected const int BOTTOMPADDING = 3;

    public const int HEIGHT = 67;
    public const int WIDTH = 292; // height, width

    public static readonly BorderSize BORDERSIZE = new BorderSize(0, 0, 0, BOTTOMBORDER);
    public static readonly Padding PADDING = new Padding(0, 0, 0, BOTTOMPADDING);
    public static readonly Padding MARGIN = new Padding(HORIZONTALMARGIN, 0, HORIZONTALMARGIN, BOTTOMMARGIN);
    public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

    protected static readonly Position AUDIENCEPANEL_POSITION = new Position(64, 32);

    protected BaseTexturedControl icon;
    protected string baseMaterial;

    #endregion

    public ItemPanel(string name)
      : base(name, "ItemPanel", SIZE)
    {
      SuspendLayout();

      Border.Size = BORDERSIZE;
      Padding = PADDING;
      Margin = MARGIN;

      // Equal minimum and maximum sizes pin every panel at 292 by 67.
      MinSize = MaxSize = SIZE;

      // InitializeIcon is virtual and runs inside this constructor, so an override runs before the
      // subclass's own constructor body and cannot rely on fields that body sets.
      icon = InitializeIcon();
      Controls.Add(icon);

      ResumeLayout();
      // Each change of Active is passed to the icon through LayoutUtils.ModifyActive.
      ActiveChanged += delegate
                       {
                         LayoutUtils.ModifyActive(Active, Icon);
                       };
    }

    public virtual BaseTexturedControl Icon
    {
      get
      {
        return icon;
      }
    }

    public string InactiveReasonKey { get; set; }

    protected virtual BaseTexturedControl InitializeIcon()
    {
      // Default icon is a blank button held at exactly ICON_SIZE.
      var ic = new Button(Name + "_Icon", "Blank_Icon", Constants.ICON_SIZE);
      ic.MinSize = ic.MaxSize = Constants.ICON_SIZE;
      return ic;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        DragDropData.ClearDrag(icon);
        OverlayToolTip.RemoveOverlays(icon);
      }
      base.Dispose(disposing);
    }

  }
}
