/*
 * Binds one news item to the shared content-panel layout, fills the panel from the item's fields,
 * and attaches a tooltip overlay to its icon.
 */
#region

using System;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class NewsPanel : ViewableContentPanel
    {
        private News news;

        /// <summary>
        /// Passes true for the flag that ProgramPanel takes as IsSchedulerVersion.
        /// </summary>
        public NewsPanel(string name) : base(name, true)
        {
        }

        public News News
        {
            get { return news; }
            set
            {
                news = value;
                OverlayToolTip ott = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                if (news == null)
                {
                    // Clearing the item also removes drag and drop registration and the tooltip
                    // from the icon, so an empty panel offers nothing to drag or hover.
                    DragDropData.ClearDrag(icon);
                    DragDropData.ClearDrop(icon);
                    ott.RemoveToolTip(icon);
                }
                else
                {
                    Func<Overlay> func = () => ViewableContentOverlay.CreateOverlay(icon.Name + "_Overlay", news);
                    ott.SetLazyToolTip(icon, func);
                }
                // Runs after the tooltip change so the visible fields follow the new item, or are
                // cleared when it is null.
                Refresh();
            }
        }


        public void Refresh()
        {
            if (news == null)
            {
                Clear();
            }
            else
            {
                // false fills the slot where ProgramPanel passes its program's IsPostProduced
                // flag.
                Refresh(news.ToString(), news.LogoMaterial, news.TargetAudiences, news.Rating, false, news.Duration, news.Price);
            }
        }

        protected override StarsPanel CreateStarsPanel(string baseName)
        {
            return RegularStarsPanel.CreateYellowStarsPanel(baseName);
        }
    }
}
