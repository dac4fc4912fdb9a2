/*
 * Shows a program concept in a content panel. Assigning Concept moves the rating change
 * subscription from the old concept to the new one, sets or removes the icon tooltip, and redraws
 * every field through Refresh. Later rating changes update only the price label. Stars are drawn
 * in green.
 */
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
  [Network(isNetworked = false)]
  public class ConceptPanel : ViewableContentPanel
  {
    #region data

    Concept concept;

    #endregion

    public ConceptPanel(string name, bool IsSchedulderVersion)
      : base(name, IsSchedulderVersion) { }
    
    public Concept Concept
    {
      get
      {
        return concept;
      }
      set
      {
        // Unsubscribing first keeps the previous concept's rating changes from rewriting this
        // panel's price.
        if(concept != null)
        {
          concept.Rating.UnregisterChangeEventMethod(ReInitializeMoneyLabel);
        }
        concept = value;
        OverlayToolTip tt = Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
        if (concept == null)
        {
          // With no concept the icon loses its drag, drop and tooltip state.
          DragDropData.ClearDrag(icon);
          DragDropData.ClearDrop(icon);
          tt.RemoveToolTip(icon);
        }
        else
        {
          tt.SetLazyToolTip(icon, this, () => ViewableContentOverlay.CreateOverlay(icon.Name + "_Overlay", concept));
          concept.Rating.RegisterChangeEventMethod(ReInitializeMoneyLabel);
        }
        Refresh();
      }
    }

    public void Refresh()
    {
      if(concept == null)
      {
        Clear();
      }
      else
      {
        // Concepts never show the padlock.
        Refresh(concept.Telecast.ToString(), concept.LogoMaterial, concept.TargetAudiences, concept.Telecast.Rating, false, concept.Telecast.Duration, concept.Price);
        
      }
    }

    public void RefreshTitle()
    {
      // A null concept passes an empty title, which clears both title lines.
      RefreshTitle(concept == null ? string.Empty : concept.Telecast.ToString());
    }

    protected override StarsPanel CreateStarsPanel(string baseName)
    {
      return RegularStarsPanel.CreateGreenStarsPanel(baseName);
    }

    private void ReInitializeMoneyLabel()
    {
      money.Text = NumberUtils.FormatMoney(Concept.Price);
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if(concept != null)
        {
          // Drops the rating subscription so the concept holds no callback to the disposed panel.
          concept.Rating.UnregisterChangeEventMethod(ReInitializeMoneyLabel);
        }
        base.Dispose(disposing);
      }
    }

  }
}
