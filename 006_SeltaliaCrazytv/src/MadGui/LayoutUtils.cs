using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Layout;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Provides several methods to unify the wall element layouts. This class mainly applies styles and sizes to the wall elements and provides methods to arrange controls within these wall elements.
    /// </summary>
    public static class LayoutUtils
    {
        /// <summary>
        /// Creates a menu wall element with the specified name and docking style. An additional docking specification like <code>DockStyle.Top</code> will extend the control name with a "Menubar" suffix for the respective border.
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the controlname.</param>
        /// <param name="docking">The docking style this wall element will apply to.</param>
        /// <param name="rightMost">Specifies whether the wall element shall have the right (margin offside) border rendered.</param>
        /// <returns>A panel with the specified style and name and the docking style set accordingly.</returns>
        public static Panel CreateMenubar(string baseName, DockStyle docking, bool rightMost)
        {
            // The name gets a suffix only for Top or Bottom docking; other styles keep baseName as
            // given.
            baseName = GetMenubarName(baseName, docking);

            Panel menubar = new Panel(baseName, "Menubar", Constants.MENUBAR_SIZE)
            {
                Dock = docking
            };

            SetMenubarBorder(menubar, rightMost);

            return menubar;
        }

        /// <summary>
        /// Creates a menu wall element with the specified name, docking style and a number of columns - the created TableLayoutPanel will have a Menubar styled wall element set into each table cell side-by-side with another.
        /// The columns will automatically receive a width of 100% divided by the column count (e.g. 2 columns with 50% each).
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the control name.</param>
        /// <param name="docking">The docking style this wall element will apply to.</param>
        /// <param name="rightMost">Specifies whether the wall element shall have the right (margin offside) border rendered.</param>
        /// <param name="columns">Specifies how many equal-sized columns the menubar shall be divided into.</param>
        /// <param name="containers">The wall elements (named: "<paramref name="baseName"/>_container0".."<paramref name="baseName"/>_container[<paramref name="columns"/> - 1]") the cells of the TableLayoutPanel menubar will contain which can be used to serve as parent for more complex controls.</param>
        /// <returns>A TableLayouPanel with the specified wall element style and name and the docking style set accordingly.</returns>
        public static TableLayoutPanel CreateTableMenubar(string baseName, DockStyle docking, bool rightMost, int columns, out Panel[] containers)
        {
            // E.g. 3 columns give 33.333% each. Zero columns divides by zero and later fails on
            // the empty container array.
            float percentualWidth = 100f/columns;
            List<float> columnPercentages = new List<float>(columns);
            for (int col = 0;col < columns;col++)
            {
                columnPercentages.Add(percentualWidth);
            }

            return CreateTableMenubar(baseName, docking, rightMost, columnPercentages, out containers);
        }

        /// <summary>
        /// Creates a menu wall element with the specified name, docking style and a list of percentual widths - the created TableLayoutPanel will have a Menubar styled wall element set into each table cell side-by-side with another.
        /// The columns will receive the given widths.
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the control name.</param>
        /// <param name="docking">The docking style this wall element will apply to.</param>
        /// <param name="rightMost">Specifies whether the wall element shall have the right (margin offside) border rendered.</param>
        /// <param name="percents">Specifies the width in percent each table column shall fill.</param>
        /// <param name="containers">The wall elements (named: "<paramref name="baseName"/>_container0".."<paramref name="baseName"/>_container[<paramref name="percents"/>.Count - 1]") the cells of the TableLayoutPanel menubar will contain which can be used to serve as parent for more complex controls.</param>
        /// <returns>A TableLayouPanel with the specified wall element style and name and the docking style set accordingly</returns>
        public static TableLayoutPanel CreateTableMenubar(string baseName, DockStyle docking, bool rightMost, List<float> percents, out Panel[] containers)
        {
            baseName = GetMenubarName(baseName, docking);

            TableLayoutPanel menubar = new TableLayoutPanel(baseName, "Menubar", Constants.MENUBAR_SIZE) {Dock = docking};
            SetMenubarBorder(menubar, rightMost);


            DivideInColumns(menubar, percents);


            // One container per column, each placed in row 0 at column i.
            containers = new Panel[percents.Count];
            for (int i = 0; i < containers.Length; i++)
            {
                containers[i] = new Panel(menubar.Name + "_container" + i, "Menubar", Constants.MENUBAR_SIZE)
                {
                    Dock = DockStyle.Fill
                };
                SetMenubarBorder(containers[i], false);

                menubar.AddControl(containers[i], 0, i);
            }

            // rightMost = true
            containers[containers.Length - 1].Border.Size = BorderSize.Zero;
            containers[containers.Length - 1].Padding = Constants.MENUBAR_PADDING;

            return menubar;
        }
        

        /// <summary>
        /// Creates a list wall element with the specified name and a single table column. This wall element is designed to hold long lists.
        /// <seealso cref="CreateListContainer(string, int, bool, int)"/>
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the controlname.</param>
        /// <param name="elementHeight">The height the elements within the list shall be rendered as, also used as the row distance within the list.</param>
        /// <param name="rightMost">Specifies whether the wall element shall have the right (margin offside) border rendered.</param>
        /// <returns>A ListPanel with the specified wall element style and name.</returns>
        public static ListPanel CreateListContainer(string baseName, int elementHeight, bool rightMost)
        {
            return CreateListContainer(baseName, elementHeight, rightMost, 1);
        }

        /// <summary>
        /// Creates a list wall element with the specified name and columns. This wall element is designed to hold long lists with a specified number of columns.
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the controlname.</param>
        /// <param name="elementHeight">The height the elements within the list shall be rendered as, also used as the row distance within the list.</param>
        /// <param name="rightMost">Specifies whether the wall element shall have the right (margin offside) border rendered.</param>
        /// <param name="columnCount">Specifies the number of columns within the table layout</param>
        /// <returns>A ListPanel with the specified wall element style and name.</returns>
        public static ListPanel CreateListContainer(string baseName, int elementHeight, bool rightMost, int columnCount)
        {
            ListPanel scroller = new ListPanel(baseName + "_ListPanel", columnCount)
                {
                    ElementHeight = elementHeight
                };
            SetPanelBorder(scroller, rightMost);

            return scroller;
        }

        /// <summary>
        /// Creates a standard wall element (like Menubar but without additional Menubar label / container) with the specified name and style.
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the controlname.</param>
        /// <param name="rightMost">Specifies whether the wall element shall have the right (margin offside) border rendered.</param>
        /// <returns>A Panel with the specified wall element style and name with docking preset to fill the rest of the parent control.</returns>
        public static Panel CreateStandardContainer(string baseName, bool rightMost)
        {
            Panel container = new Panel(baseName + "_CenterPanel", "MiddlePanel");
            SetPanelBorder(container, rightMost);

            return container;
        }

        /// <summary>
        /// Creates a wall element with a predefined Capacity Display.
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the controlname.</param>
        /// <param name="capacityDisplay">The <code>CapacityDisplay</code> that was created and added to the resulting panel.</param>
        /// <returns>A Panel with fixed size containing the CapacityDisplay.</returns>
        public static Panel CreateCapacityDisplayPanel(string baseName, out CapacityDisplay capacityDisplay)
        {
            Panel capacityContainer = new Panel(baseName + "_CapacityPanel", "ItemPanel_Highlighted", Constants.CAPACITYDISPLAYPANEL_SIZE)
            {
                Dock = DockStyle.Bottom,
                Margin = Constants.CAPACITYDISPLAYPANEL_MARGIN
            };

            capacityDisplay = new CapacityDisplay(baseName + "_CapacityDisplay")
            {
                Anchor = (Miyagi.Core.AnchorStyles.Left | Miyagi.Core.AnchorStyles.Top)
            };

            capacityContainer.Controls.Add(capacityDisplay);

            return capacityContainer;
        }

        /// <summary>
        /// Creates two small arrow buttons (left and right) and sets a click action with the given delegates. You'll have to add the buttons yourself to a container.
        /// </summary>
        /// <param name="baseName">The name of the actual panel (without docking style), used to generate the controlname.</param>
        /// <param name="leftClick">The action to process when the left button is clicked.</param>
        /// <param name="rightClick">The action to process when the right button is clicked.</param>
        /// <param name="leftArrow">The left arrow button, docked left.</param>
        /// <param name="rightArrow">The right arrow button, docked right.</param>
        public static void CreateArrows(string baseName, Action leftClick, Action rightClick, out Button leftArrow, out Button rightArrow)
        {
            leftArrow = new Button(GetArrowName(baseName, DockStyle.Left), "Menubar_LeftArrow",
                            Constants.MENUBAR_SMALLBUTTON_SIZE)
            {
                Dock = DockStyle.Left
            };

            if (leftClick != null)
            {
                leftArrow.MouseClick += (sender, e) =>
                                            {
                                                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                                {
                                                    leftClick();
                                                }
                                            };
            }

            rightArrow = new Button(GetArrowName(baseName, DockStyle.Right), "Menubar_RightArrow",
                             Constants.MENUBAR_SMALLBUTTON_SIZE)
            {
                Dock = DockStyle.Right
            };

            if (rightClick != null)
            {
                rightArrow.MouseClick += (sender, e) =>
                                             {
                                                 if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                                 {
                                                     rightClick();
                                                 }
                                             };
            }
        }

        public static Button CreateCloseButton(Popup popup)
        {
            return CreateCloseButton(popup, () => ModeGui.DeletePopupEx(popup));
        }

        public static Button CreateCloseButton(BaseControl control, Action closeAction)
        {
            Button closeButton = new Button(control.Name + "_CloseButton", "Menubar_Close", Constants.MENUBAR_SMALLBUTTON_SIZE)
            {
                Dock = DockStyle.Right,
                Margin = new Padding(0, 0, 8, 0)
            };

            closeButton.MouseClick += (sender, e) =>
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    closeAction();
                }
            };

            return closeButton;
        }
        /// <summary>
        /// Sets the audience. Clears the panel and fills it with the given target audiences; more than three audiences leave it empty.
        /// </summary>
        /// <param name="targetAudiences">
        /// The target audiences to display.
        /// </param>
        /// <param name="audiencePanel">
        /// A <see cref="AudiencePanel"/>
        /// </param>
        public static void SetAudiencePanel(NetworkList<AudienceCategory> targetAudiences, AudiencePanel audiencePanel)
        {
            audiencePanel.Clear();
            if (targetAudiences != null)
            {
                // More than three audiences leave the panel empty rather than showing a partial
                // list, matching the summary.
                if (targetAudiences.Count > 3)
                {
                    return;
                }

                for (int i = 0; i < targetAudiences.Count; i++)
                {
                    audiencePanel[i] = targetAudiences[i];
                }
            }
        }

        /// <summary>
        /// Divides the table layout into one row and a column for each given percentage.
        /// </summary>
        /// <param name="control">
        /// the table layout panel to divide.
        /// </param>
        /// <param name="percents">
        /// the percentual width of each column.
        /// </param>
        public static void DivideInColumns(TableLayoutPanel control, List<float> percents)
        {
            control.RowCount = 1;
            // A single row fills the full height, so the column percentages alone shape the cells.
            control.RowStyles.Add(new TableLayoutStyle(SizeType.Percent, 100));

            control.ColumnCount = percents.Count;
            foreach (float percent in percents)
            {
                var colpercent = (float) percent;

                control.ColumnStyles.Add(new TableLayoutStyle(SizeType.Percent, colpercent));
            }
        }

        public static void DivideInRows(TableLayoutPanel control, List<float> percents)
        {
            control.ColumnCount = 1;
            control.ColumnStyles.Add(new TableLayoutStyle(SizeType.Percent, 100));

            control.RowCount = percents.Count;
            foreach (float percent in percents)
            {
                var rowpercent = (float) percent;

                control.RowStyles.Add(new TableLayoutStyle(SizeType.Percent, rowpercent));
            }
        }

        public static Panel CreateIncreaseSliderBar(string baseName, out SliderBar slider){
            return CreateIncreaseSliderBar(baseName, 200, out slider);
        }

        public static Panel CreateIncreaseSliderBar(string baseName, int sliderWidth, out SliderBar slider)
        {
            return CreateSliderBar(baseName, sliderWidth, 1, "Options_Minus", "Options_Plus", out slider);
        }

        public static Panel CreateSliderBar(string baseName, int sliderWidth, int margin, string leftIconMaterial, string rightIconMaterial, out SliderBar slider)
        {
            // Width covers both icons (24 each, 48) plus the slider and a margin on each side;
            // e.g. slider 200, margin 1 gives 250 by 28.
            Panel container = new Panel(baseName + "_container", string.Empty, new Size(sliderWidth + 2 * margin + 48, 28));


            int x = 0;
            // Centers a 24-high icon vertically: (28 - 24) / 2 = 2.
            int iconY = (container.Height - 24) / 2;

            BaseTexturedControl minusLabel;
            BaseTexturedControl plusLabel;

            minusLabel = new BaseTexturedControl(baseName + "_leftIcon", leftIconMaterial, Constants.STAR_SIZE)
            {
                Position = new Position(x, iconY)
            };
            x += minusLabel.Width + margin;


            slider = new SliderBar(baseName + "_Slider", "Options_Slider", sliderWidth){
                Left = x
            };
            x += sliderWidth + margin;

            plusLabel = new BaseTexturedControl(baseName + "_rightIcon", rightIconMaterial, Constants.STAR_SIZE)
            {
                Position = new Position(x, iconY)
            };

            container.Controls.Add(minusLabel);
            container.Controls.Add(slider);
            container.Controls.Add(plusLabel);

            return container;
        }


        /// <summary>
        /// Separates controls by placing a margin between them. The controls must be part of the same docked parent, e.g. two controls with DockStyle Top.
        /// </summary>
        /// <param name="containerHeight">The height of the container</param>
        /// <param name="controls">The controls</param>
        /// <param name="ratios">The number of part to be taken up by each control.</param>
        public static void SeparateDockedControlsVertically(int containerHeight, List<BaseControl> controls, List<int> ratios)
        {
            // The space left below the last control is what gets spread out as margins between
            // controls.
            int lastControlsBottom = containerHeight - (controls[controls.Count - 1].Bottom);
            Action<BaseControl, BaseControl, int> set = (BaseControl first, BaseControl second, int distance) =>
            {
                first.Margin = new Padding(0, 0, 0, distance);
            };

            SeparateControls(lastControlsBottom, controls, ratios, set);
        }
        
        private static string GetMenubarName(string baseName, DockStyle docking)
        {
            if (docking == DockStyle.Top)
                return String.Format("{0}_MenubarUp", baseName);
            else if (docking == DockStyle.Bottom)
                return String.Format("{0}_MenubarDown", baseName);
            
            return baseName;
        }

        /// <summary>
        /// A rightmost menubar gets neither border nor padding, so it keeps the defaults from its
        /// style.
        /// </summary>
        private static void SetMenubarBorder(Panel menubar, bool rightMost)
        {
            if (rightMost)
                return;

            menubar.Border.Size = Constants.MENUBAR_BORDERSIZE;
            menubar.Padding = Constants.MENUBAR_PADDING;
        }
        
        private static void SetPanelBorder(Panel panel, bool rightMost)
        {
            if (rightMost)
            {
                panel.Padding = Constants.MIDDLEPANEL_PADDING;
            }
            else
            {
                panel.Border.Size = Constants.MIDDLEPANEL_BORDERSIZE;
                panel.Padding = Constants.MIDDLEPANEL_BORDERPADDING;
            }
            
            // Both variants fill their parent and share the same outer margin.
            panel.Dock = DockStyle.Fill;
            panel.Margin = Constants.MIDDLEPANEL_MARGIN;
        }

        private static string GetArrowName(string baseName, DockStyle docking)
        {
            if (docking == DockStyle.Left)
                return String.Format("{0}_ArrowLeft", baseName);
            else if (docking == DockStyle.Right)
                return String.Format("{0}_ArrowRight", baseName);
            
            return baseName;
        }
        
        private static void SeparateControls(int space, List<BaseControl> controls, List<int> ratios, Action<BaseControl, BaseControl, int> separate)
        {
            // Compute distribution of space according to ratios. Distribution might not be EXACTLY accurate due to rounding errors.
            int ratioSum = ratios.Sum();
            int distributable = space;
            int[] distribution = new int[ratios.Count];
            for (int i = 0; i < ratios.Count; i++)
            {
                // Integer division rounds down, e.g. space 10 with ratios 1,1,1 gives 3,3,3 and 1
                // left over.
                distribution[i] = (space * ratios[i]) / ratioSum;
                distributable -= distribution[i];
            }
            // The leftover pixels, at most one per entry, go one each to the first entries: 10
            // becomes 4,3,3.
            for (int i = 0; i < distributable; i++)
            {
                ++distribution[i];
            }

            // Apply distribution by setting the margin of the controls.
            for (int i = 0; i < controls.Count - 1; i++)
            {
                BaseControl control = controls[i];
                BaseControl nextControl = controls[i + 1];
                separate(control, nextControl, distribution[i]);
            }
        }
        public static void ModifyActive(bool newActive, ItemPanel panel, string reasonKey)
        {
            ModifyActive(newActive, panel.Icon);
            panel.InactiveReasonKey = (!newActive) ? reasonKey : string.Empty;
        }
        
		public static void ModifyActive(bool newActive, EmployeePanel panel, string reasonKey)
        {
			ModifyActive(newActive, panel.Icon);
			panel.InactiveReasonKey = (!newActive) ? reasonKey : string.Empty;
        }

		public static void ModifyActive(bool newActive, BaseTexturedControl icon)
		{
			if (icon == null) {
				return;
			}

			if (!newActive) {
				// The inactive look is the texture keyed by the material name plus ".Inactive",
				// which the scheme must define.
				icon.Texture.FileName = icon.MaterialScheme.Textures[icon.CombinedMaterialName + ".Inactive"];
				icon.Active = false;
			} else {
				icon.Texture.FileName = icon.MaterialScheme.Textures[icon.CombinedMaterialName];
				icon.Active = true;
			}
		}
        
		public static void ModifyLocked(bool newLocked, BaseTexturedControl control)
        {
			if (control == null) {
				return;
			}
			
			if (newLocked) {
				control.Texture.FileName = control.MaterialScheme.Textures[control.CombinedMaterialName + ".Locked"];
			} else {
				control.Texture.FileName = control.MaterialScheme.Textures[control.CombinedMaterialName];
			}
        }

        public static bool CheckLocked(BaseTexturedControl control)
        {
            // Locked state is read back from the current texture, so it is only true after
            // ModifyLocked(true) set that texture.
            return control.Texture.FileName == control.MaterialScheme.Textures[control.CombinedMaterialName + ".Locked"];
        }
    }
}
