/*
 * Builds a fixed-size strip of six sort-filter buttons for employee attributes, each in its own
 * bordered container placed side by side. The FilterPanel base constructor runs first and creates
 * the empty filterButtons list. This constructor replaces buttonContainer with six panels, fills
 * filterButtons in the same order, then puts each button into the container at the same index.
 * Tooltips are attached once layout has resumed, and Dispose removes them again. The button fields
 * are exposed through getter-only properties.
 */
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class EmployeeFilterPanel : FilterPanel
    {
        /// <summary>
        /// 330 is six containers of CONTAINER_WIDTH 55 laid end to end; PANEL_WIDTH repeats the
        /// same width as a constant.
        /// </summary>
        public static readonly Size PANEL_SIZE = new Size(330, FilterPanel.PANEL_HEIGHT);
        public const int PANEL_WIDTH = 330;
        /// <summary>
        /// Each container starts one container width to the right of the previous one, so the six
        /// sit at x = 0, 55, 110, 165, 220 and 275 with no gap or overlap.
        /// </summary>
        private const int CONTAINER_X_OFFSET = CONTAINER_WIDTH;
        Button creativityFilter, intellectFilter, egoFilter, charismaFilter;
        Button humorFilter, respectabilityFilter;

        public Button CreativityFilter
        {
            get { return creativityFilter; }
        }

        public Button IntellectFilter
        {
            get { return intellectFilter; }
        }

        public Button EgoFilter
        {
            get { return egoFilter; }
        }

        public Button CharismaFilter
        {
            get { return charismaFilter; }
        }

        public Button HumorFilter
        {
            get { return humorFilter; }
        }

        public Button RespectabilityFilter {
            get { return respectabilityFilter; }
        }

        public EmployeeFilterPanel(string name, string material) : base(name, material, PANEL_SIZE)
        {
            // Layout is suspended while the containers and buttons are built and added, and
            // resumed once at the end rather than after each addition.
            SuspendLayout();

            MinSize = MaxSize = PANEL_SIZE;

            // Replaces the empty list made by the base constructor; the order here decides which
            // button each container receives further down.
            buttonContainer = new List<Panel>
                              {
                                  new Panel(Name + "_CreativityContainer", "Menubar",
                                            CONTAINER_SIZE, new Position(0, 0)),
                                  new Panel(Name + "_IntellectContainer", "Menubar",
                                            CONTAINER_SIZE, new Position(CONTAINER_X_OFFSET, 0)),
                                  new Panel(Name + "_EgoContainer", "Menubar",
                                            CONTAINER_SIZE, new Position(2*CONTAINER_X_OFFSET, 0)),
                                  new Panel(Name + "_CharismaContainer", "Menubar",
                                            CONTAINER_SIZE, new Position(3*CONTAINER_X_OFFSET, 0)),
                                  new Panel(Name + "_HumorContainer", "Menubar",
                                            CONTAINER_SIZE, new Position(4*CONTAINER_X_OFFSET, 0)),
                                  new Panel(Name + "_RespectabilityContainer", string.Empty,
                                            CONTAINER_SIZE, new Position(5*CONTAINER_X_OFFSET, 0))
                              };

            // Material names go through GetButtonMaterial, so "Creativity_Off" becomes
            // "Popup_Filter_Creativity_Off"; every button starts with its off material.
            creativityFilter = new Button(buttonContainer[0].Name + "_CreativityFilter", GetButtonMaterial("Creativity_Off"), Constants.MENUBAR_SMALLBUTTON_SIZE);
            intellectFilter = new Button(buttonContainer[1].Name + "_IntellectFilter", GetButtonMaterial("Intellect_Off"), Constants.MENUBAR_SMALLBUTTON_SIZE);
            egoFilter = new Button(buttonContainer[2].Name + "_EgoFilter", GetButtonMaterial("Ego_Off"), Constants.MENUBAR_SMALLBUTTON_SIZE);
            charismaFilter = new Button(buttonContainer[3].Name + "_CharismaFilter", GetButtonMaterial("Charisma_Off"), Constants.MENUBAR_SMALLBUTTON_SIZE);
            humorFilter = new Button(buttonContainer[4].Name + "_HumorFilter", GetButtonMaterial("Humor_Off"), Constants.MENUBAR_SMALLBUTTON_SIZE);
            respectabilityFilter = new Button(buttonContainer[4].Name + "_RespectabilityFilter", GetButtonMaterial("Respectability_Off"), Constants.MENUBAR_SMALLBUTTON_SIZE);

            // Added in the same order as the containers, so index i of filterButtons belongs to
            // index i of buttonContainer.
            filterButtons.Add(creativityFilter);
            filterButtons.Add(intellectFilter);
            filterButtons.Add(egoFilter);
            filterButtons.Add(charismaFilter);
            filterButtons.Add(humorFilter);
            filterButtons.Add(respectabilityFilter);

            // Anchoring to left and top keeps each button at its top-left spot inside its
            // container.
            foreach (Button button in filterButtons) {
                button.Anchor = AnchorStyles.Left|AnchorStyles.Top;
            }

            foreach (Panel container in buttonContainer)
            {
                container.Border.Size = Constants.MENUBAR_BORDERSIZE;
                // IndexOf returns the container's place in the list, so the Ego container at index
                // 2 receives filterButtons[2]; this pairing depends on both lists having the same
                // order and six entries each.
                container.Controls.Add(filterButtons[buttonContainer.IndexOf(container)]);
                Controls.Add(container);
            }

            ResumeLayout();

            // Tooltips are set only after ResumeLayout; each string is the key handed to
            // SetSingleLineOverlay for that button.
            OverlayUtils.SetSingleLineOverlay(creativityFilter, "sort_creativity");
            OverlayUtils.SetSingleLineOverlay(intellectFilter, "sort_intellect");
            OverlayUtils.SetSingleLineOverlay(egoFilter, "sort_ego");
            OverlayUtils.SetSingleLineOverlay(humorFilter, "sort_humor");
            OverlayUtils.SetSingleLineOverlay(charismaFilter, "sort_charisma");
            OverlayUtils.SetSingleLineOverlay(respectabilityFilter, "sort_respectability");
        }

        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                // Overlays for all buttons in filterButtons are removed in one call before the
                // base panel is disposed.
                OverlayToolTip.RemoveOverlays(filterButtons.ToArray());
                base.Dispose(disposing);
            }
        }
    }
}
