/*
 * Adds an audience icon panel at (64, 32) to the basic item panel, where subclasses fill it
 * through LayoutUtils.SetAudiencePanel.
 */
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
  [Network(isNetworked = false)]
  public class AudienceItemPanel : ItemPanel
  {
    protected RegularAudiencePanel audiencePanel;

    public AudienceItemPanel(string name)
      : base(name)
    {
      SuspendLayout();
      audiencePanel = new RegularAudiencePanel(name + "_AudiencePanel") { Position = AUDIENCEPANEL_POSITION };
      Controls.Add(audiencePanel);
      ResumeLayout();
    }
  }
}
