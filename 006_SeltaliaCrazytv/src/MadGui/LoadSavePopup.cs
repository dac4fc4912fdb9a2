/*
 * Shows one popup for both saving and loading games; a flag given at creation chooses which. The
 * left side lists saves from the save game manager as "N. name" lines, where N is one more than
 * the save's index in saveGameNames, and in save mode it adds a name box. The right side previews
 * the selected save's screenshot, title, money, game time and real save time, and holds a save or
 * load button. Selecting a line parses N back into an index, and saving, overwriting, loading and
 * previewing all go through that index. The save folder is registered as a resource group when the
 * popup is built and cleared on dispose.
 */
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameSystem.SaveLoad;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Mogre;
using Seltalia.MogreUtil;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace Seltalia.Crazytv.MadGui
{
    public class LoadSavePopup : Popup
    {
        /// <summary>
        /// Resource group through which screenshot files in the save folder are loaded. It is
        /// created in InitializePopup and cleared in Dispose.
        /// </summary>
        const string SAVEGAME_RESOURCE_GROUP = "ScreenShotGroup";

        const int MIN_HEIGHT = 465;
        static readonly int MIN_WIDTH = 520;
        const int LEFTPANEL_WIDTH = 190;
        static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

        Panel left_panel;
        Panel right_panel;
        /// <summary>
        /// True for a save popup, false for a load popup. It is set in the constructor, before
        /// InitializePopup reads it.
        /// </summary>
        bool IsSavePopup;

        TextListPanel loadSavePanel;
        TextBox saveGameNameInput;

        /// <summary>
        /// Save names as returned by the save game manager, split on '.'. The first part is read as
        /// a UTC file time and the second part is the name shown. List line N maps to entry N - 1.
        /// </summary>
        string[] saveGameNames;
        BaseTexturedControl screenshot;
        Label titleLabel;
        Label timeLabel;
        Label moneyLabel;
        Label realTimeLabel;

        public static LoadSavePopup CreatePopup(string name, bool IsSavePopup)
        {            
            LoadSavePopup popup = new LoadSavePopup(name, "Popup_Menu", MIN_SIZE, IsSavePopup);
            popup.InitializePopup();

            return popup;
        }

        private LoadSavePopup(string name, string material, Size size,bool IsSavePopup)
            : base(name, material, size)
        {
            // Min and max size both equal the fixed 520 by 465 size, so with resizing off,
            // positions computed from Width stay valid.
            MinSize = MaxSize = size;
            this.IsSavePopup = IsSavePopup;
            ResizeMode = ResizeModes.None;
        }

        protected override void InitializePopup()
        {
            // The save folder is registered and the group initialised before any save is shown, so
            // ShowSavedGame can load screenshots from it.
            ResourceGroupManager.Singleton.AddResourceLocation(ClientMain.App.SaveGameManager.SaveGamePath, "FileSystem", SAVEGAME_RESOURCE_GROUP, false);
            ResourceGroupManager.Singleton.InitialiseResourceGroup(SAVEGAME_RESOURCE_GROUP);

            SuspendLayout();

            // The left panel is built first because it fills saveGameNames, which the check below
            // reads.
            left_panel = InitializeLeftPanel();
            right_panel = InitializeRightPanel();

            Controls.Add(right_panel);
            Controls.Add(left_panel);

            // Only a load popup preselects a save, and only when one exists, since
            // SelectFirstSaveGame reads entry 0.
            if (saveGameNames.Length != 0 && !IsSavePopup)
            {
                SelectFirstSaveGame();
            }

            ResumeLayout();
        }

        private Panel InitializeLeftPanel()
        {
            var leftPanel = new Panel(Name + "_leftPanel")
            {
                Width = LEFTPANEL_WIDTH,
                Dock = DockStyle.Left
            };
            var leftTopPanel = LayoutUtils.CreateMenubar(leftPanel.Name, DockStyle.Top, false);
            var leftBottomPanel = LayoutUtils.CreateMenubar(leftPanel.Name, DockStyle.Bottom, false);
            Panel leftMainPanel = InitializeSavegamesPanel();
            leftPanel.Controls.Add(leftMainPanel);
            leftPanel.Controls.Add(leftTopPanel);
            leftPanel.Controls.Add(leftBottomPanel);
            return leftPanel;
        }

        private Panel InitializeSavegamesPanel()
        {
            var contentPanel = LayoutUtils.CreateStandardContainer(Name + "_leftMainPanel", false);
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Padding += new Padding(contentPanel.Padding.Right, 0, 0, 0);

            saveGameNameInput = new TextBox(Name + "_input_text_box")
            {
                Height = Constants.BIGFONT_HEIGHT + 5,
                Dock = DockStyle.Top,
                TextSchemeName = "bigWhiteFont"
            };

            // Focusing the name box clears the placeholder text, highlights the box and drops the
            // list selection and preview, so typing starts a new name.
            saveGameNameInput.GotFocus += (object sender, EventArgs e) =>
                {
                    if (SavenameIsDefault())
                    {
                        saveGameNameInput.ClearText();
                    }
                    saveGameNameInput.MaterialSchemeName = "ItemPanel_Highlighted";
                    DeselectSavedGame();
                };

            // An empty box gets the placeholder back when it loses focus. Save then treats the
            // placeholder as no name given.
            saveGameNameInput.LostFocus += (object sender, EventArgs e) =>
                {
                    if (saveGameNameInput.Text == String.Empty)
                    {
                        saveGameNameInput.Input(GuiMgr.Loc["new_save_slot"]);
                    }
                    saveGameNameInput.MaterialSchemeName = String.Empty;
                };

            loadSavePanel = new TextListPanel(contentPanel.Name + "_load_save_list", "bigWhiteFont")
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 5, 0, 0)
            };

            // List lines are made from saveGameNames in order, so a line reading "3. …" refers to
            // saveGameNames[2].
            saveGameNames = ClientMain.App.SaveGameManager.GetSaveGames();
            string[] displaynames = GetDisplayNamesFromSavedgames(saveGameNames);
            loadSavePanel.AddLine(displaynames);
            loadSavePanel.SelectedItemChanged += loadSavePanel_SelectedItemIndexChanged;

            contentPanel.Controls.Add(loadSavePanel);
            contentPanel.Controls.Add(saveGameNameInput);

            // The name box exists in both modes but is shown only when saving, and then it starts
            // with the placeholder.
            saveGameNameInput.Visible = IsSavePopup;
            if (saveGameNameInput.Visible)
            {
                saveGameNameInput.Input(GuiMgr.Loc["new_save_slot"]);
            }
            return contentPanel;
        }

        private Panel InitializeRightPanel()
        {
            var rightPanel = new Panel(Name + "_rightPanel", string.Empty)
            {
                Dock = DockStyle.Fill
            };

            var titlePanel = LayoutUtils.CreateMenubar(rightPanel.Name, DockStyle.Top, false);
            // This local label is the right panel's heading. It is separate from the titleLabel
            // field used by the preview.
            var titleLabel = new Label(titlePanel.Name + "_Label")
            {
                Dock = DockStyle.Fill,
                TextSchemeName = "bigBlueFont",
                TextElement =
                    {
                        Alignment = TextAlignment.Center
                    }
            };

            Button closeButton = LayoutUtils.CreateCloseButton(this);
            titlePanel.Controls.Add(titleLabel);
            titlePanel.Controls.Add(closeButton);

            var buttonPanel = LayoutUtils.CreateMenubar(rightPanel.Name, DockStyle.Bottom, false);

            // With the popup's fixed width of 520, the button is placed at x = 235 inside the
            // bottom bar.
            var button = new Button(buttonPanel.Name + "_saveButton", string.Empty,
                                    Constants.MENUBUTTON_SMALL_SIZE)
            {
                Position = new Position(Width - 285, 0)
            };
            if (IsSavePopup)
            {
                titleLabel.Text = GuiMgr.Loc["menu_main_save"];
                button.MaterialSchemeName = "SaveButton";
                button.MouseClick += (object sender, MouseEventArgs e) =>
                    {
                        // Saving reacts only to the input manager's grabbing mouse button.
                        if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                            DoSave();
                    };

            }
            else
            {
                titleLabel.Text = GuiMgr.Loc["menu_main_load"];
                button.MaterialSchemeName = "LoadButton";

                // In the menu mode a click loads at once with any mouse button. In any other mode
                // it needs the grabbing button and then a confirmation.
                if (ClientMain.ModeProxy.CurrentMode is ModeMenu)
                {
                    button.MouseClick += (object sender, MouseEventArgs e) =>
                        {
                            Load();
                        };
                }
                else
                {
                    button.MouseClick += (object sender, MouseEventArgs e) =>
                        {
                            if (e.MouseButton ==
                                GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                ConfirmedConditionalLoad();
                        };
                }
            }
            buttonPanel.Controls.Add(button);

            var previewPanel = InitializePreviewPanel();

            rightPanel.Controls.Add(previewPanel);
            rightPanel.Controls.Add(titlePanel);
            rightPanel.Controls.Add(buttonPanel);
            return rightPanel;
        }

        private Panel InitializePreviewPanel()
        {
            var sidePanel = LayoutUtils.CreateStandardContainer(Name + "_previewPanel", true);
            sidePanel.Dock = DockStyle.Fill;
            sidePanel.Padding += new Padding(sidePanel.Padding.Right, 0, 0, 0);

            Panel screenshotContainer = new Panel(Name + "_screenshotContainer", "CharacterPreview")
            {
                Height = 164,
                Padding = CharacterEditorPopup.PADDING,
                Border = { Size = CharacterEditorPopup.BORDERSIZE },
                Dock = DockStyle.Top
            };

            screenshot = new BaseTexturedControl(Name + "_screenshot")
            {
                Dock = DockStyle.Fill,
            };

            screenshotContainer.Controls.Add(screenshot);


            titleLabel = new Label(Name + "_title")
            {
                TextSchemeName = "bigWhiteFont",
                Height = Constants.BIGFONT_HEIGHT,
                Dock = DockStyle.Top
            };

            BaseTexturedControl moneyIconControl = new BaseTexturedControl(Name + "_money_icon", "Employee_Money", Constants.MONEY_SIZE);

            // Each info row places its label 5 pixels right of its icon, and the row takes the
            // taller of the two as its height.
            moneyLabel = new Label(Name + "_money")
            {
                TextSchemeName = "mediumWhiteFont",
                Left = moneyIconControl.Right + 5,
                AutoSize = true
            };

            Panel moneyInfo = new Panel(Name + "_moneyPanel")
            {
                Height = System.Math.Max(moneyLabel.Height, moneyIconControl.Height),
                Dock = DockStyle.Top
            };

            moneyInfo.Controls.Add(moneyIconControl);
            moneyInfo.Controls.Add(moneyLabel);

            BaseTexturedControl timeIconControl = new BaseTexturedControl(Name + "_time_icon", "ProgramPanel_Duration", Constants.VERYSMALLICON_SIZE);
            
            timeLabel = new Label(Name + "_time")
            {
                TextSchemeName = "mediumWhiteFont",
                Left = timeIconControl.Right + 5,
                AutoSize = true                
            };

            Panel timeInfo = new Panel(Name + "_timePanel")
            {
                Height = System.Math.Max(timeLabel.Height, timeIconControl.Height),
                Dock = DockStyle.Top
            };

            timeInfo.Controls.Add(timeIconControl);
            timeInfo.Controls.Add(timeLabel);

            realTimeLabel = new Label(Name + "_realSaveTime")
            {
                TextSchemeName = "mediumWhiteFont",
                Left = timeLabel.Right + 5,
                Size = new Size(300,40)                
            };

            Panel realTimeInfo = new Panel(Name + "_realSaveTimePanel")
            {
                Height = realTimeLabel.Height,
                Dock = DockStyle.Bottom
            };

            realTimeInfo.Controls.Add(realTimeLabel);

            // Rows are added bottom to top: the real save time docked at the bottom, then game
            // time, money, title and screenshot docked at the top.
            sidePanel.Controls.Add(realTimeInfo);
            sidePanel.Controls.Add(timeInfo);
            sidePanel.Controls.Add(moneyInfo);
            sidePanel.Controls.Add(titleLabel);
            sidePanel.Controls.Add(screenshotContainer);
            return sidePanel;
        }

        private void ConfirmedConditionalLoad()
        {
            // With nothing selected, the load button only closes the popup. Otherwise Load runs
            // only after the user confirms.
            if (String.IsNullOrEmpty(loadSavePanel.Selected))
            {
                ModeGui.DeletePopupEx(this);
                return;
            }
            ConfirmationDialog.Show(this, Name + "_Confirmation", "confirmation_load", Load);
        }

        protected override void Dispose(bool disposing)
        {
            ResourceGroupManager.Singleton.ClearResourceGroup(SAVEGAME_RESOURCE_GROUP);
            base.Dispose(disposing);
        }

        private void DoSave()
        {
            string selected = loadSavePanel.Selected;
            // A selected line has the form "N. name", and its second part, trimmed, is compared
            // with the cleaned input name. Example: line "2. Foo" and input "Foo" match, so the
            // user is asked before overwriting.
            if (selected.Contains('.'))
            {
                selected = selected.Split('.')[1].Trim();
            }
            if (selected == MakeValidFileName(saveGameNameInput.Text))
            {
                // OverrideSave runs only after confirmation. A name that matches no selected line
                // saves as a new game with nothing to overwrite.
                ConfirmationDialog.Show(this, Name + "_confirmation", "confirmation_save", OverrideSave);
            }
            else
            {
                Save(null);
            }
        }

        private void OverrideSave()
        {
            // The save to replace comes from the list selection. The selection handler also copied
            // that name into the name box.
            string savegameToOverwrite = saveGameNames[GetSaveGameIndex()];
            Save(savegameToOverwrite);
        }

        private void Save(string toOverwrite)
        {
            // An empty name or the untouched placeholder saves under the fixed name "Save_Game".
            // Any other name is cleaned by MakeValidFileName first.
            if (String.IsNullOrEmpty(saveGameNameInput.Text) || SavenameIsDefault())
            {
                ClientMain.ModeGame.Save("Save_Game", toOverwrite);
            }
            else
            {
                string filename = MakeValidFileName(saveGameNameInput.Text);
                ClientMain.ModeGame.Save(filename, toOverwrite);
            }           

            // After saving, the game mode is set again and activated.
            ClientMain.ModeProxy.SetMode(typeof(ModeGame), false, true);
            ClientMain.ModeProxy.GetMode<ModeGame>().Activate(true);
        }

        private void Load()
        {
            if (String.IsNullOrEmpty(loadSavePanel.Selected))
            {
                return;
            }
            // The TV sequence mode is added on first use. It is then initialised with the selected
            // save before the switch to it.
            if (!ClientMain.ModeProxy.Exists<ModeTvSequence>())
            {
                ClientMain.ModeProxy.AddMode(new ModeTvSequence(ClientMain.ModeProxy));
            }
            ClientMain.ModeProxy.GetMode<ModeTvSequence>().Initialize(saveGameNames[GetSaveGameIndex()]);
            ClientMain.ModeProxy.SetMode<ModeTvSequence>();
        }

        private bool SavenameIsDefault()
        {
            return saveGameNameInput.Text == GuiMgr.Loc["new_save_slot"];
        }

        private int GetSaveGameIndex()
        {
            // Reads N from a line "N. name" and returns N - 1, so "3. Foo" gives index 2.
            string prefix = loadSavePanel.Selected.Split('.')[0];
            int index = int.Parse(prefix) - 1;

            return index;
        }

        private string savegameToDisplayname(int index)
        {
            // Index 0, with a save whose parts are a stamp and "Foo", gives "1. Foo".
            return String.Format("{0}. {1}",
                index + 1, saveGameNames[index].Split('.')[1]);
        }

        private string displaynameToTitle(string displayName)
        {
            // Returns the second '.'-separated part. For the display line "1. Foo" that is " Foo"
            // with its leading space; for a save name it is the name part.
            return displayName.Split('.')[1];
        }

        private void ShowSavedGame(string baseName)
        {
            // The screenshot is a png file whose path the save game manager builds from the save
            // name.
            string imagePath = ClientMain.App.SaveGameManager.GetPath(baseName, "png");
            if (File.Exists(imagePath))
            {
                // The cloned material is used only through its name. The using block releases the
                // handle at once.
                // A save shown before (selected again, or in a popup opened again) has its material already.
                if (!MaterialManager.Singleton.ResourceExists(imagePath + "_material"))
                using (MogreHelper.CloneMaterialPtrByName("Dummy", imagePath + "_material"))
                {
                }
                // The control takes the per-save material by name and the screenshot path as its
                // texture file.
                screenshot.MaterialScheme = new MaterialScheme(imagePath + "_material");
                screenshot.Texture.FileName = imagePath;
            }
            else
            {
                // Without a screenshot the preview material is cleared, so the last save's image
                // does not remain.
                screenshot.MaterialScheme = null;

            }
            titleLabel.Text = displaynameToTitle(baseName);

            // Any exception while reading the info or parsing the stamp is swallowed. Labels
            // assigned before the failure keep their new text, and the rest keep their previous
            // text.
            try
            {

                SaveGameManager.GameStateSet.GameStateInfo info = ClientMain.App.SaveGameManager.GetInfo(baseName);
                moneyLabel.Text = info.Money.ToString();
                timeLabel.Text = ClientMain.AppData.Loc.Format(
                    "savegame_time_day",
                    info.Time.Time.GetFormattedTimeString(),
                    info.Time.Day);

                // The first part of the save name is parsed as a UTC Windows file time and shown
                // in the current culture's format.
                DateTime savetime = DateTime.FromFileTimeUtc(Int64.Parse(saveGameNames[GetSaveGameIndex()].Split('.')[0]));
                realTimeLabel.Text = savetime.ToString(DateTimeFormatInfo.CurrentInfo);
                
            }
            catch (Exception) { }
        }

        void loadSavePanel_SelectedItemIndexChanged(object sender, SubmitEventArgs e)
        {
            // The selected line's number picks the save to preview. In save mode the save's name
            // is also copied into the name box, so saving again targets that save and DoSave asks
            // for overwrite confirmation.
            this.ShowSavedGame(saveGameNames[GetSaveGameIndex()]);
            if (saveGameNameInput.Visible)
            {
                saveGameNameInput.ClearText();
                saveGameNameInput.Input(displaynameToTitle(loadSavePanel.Selected));
            }
        }

        private void SelectFirstSaveGame()
        {
            // Assigns the first display line as the selection, built by savegameToDisplayname so
            // the text matches the list.
            this.loadSavePanel.Selected = this.savegameToDisplayname(0);
        }

        private void DeselectSavedGame()
        {
            // Clears the list selection, the screenshot material and the title, money and game
            // time labels.
            this.loadSavePanel.DeselectAll();
            this.screenshot.MaterialSchemeName = String.Empty;
            this.titleLabel.Text = String.Empty;
            this.moneyLabel.Text = String.Empty;
            this.timeLabel.Text = String.Empty;
        }

        private string[] GetDisplayNamesFromSavedgames(string[] saveGameNames)
        {
            string[] displaynames = new string[saveGameNames.Length];
            for (int i = 0; i < displaynames.Length; i++)
            {
                displaynames[i] = savegameToDisplayname(i);
            }
            return displaynames;
        }

        bool IsValidPrefix(string prefix)
        {
            long result;
            // Returns whether the text parses as a 64-bit integer.
            return Int64.TryParse(prefix, out result);
        }

        static string MakeValidFileName(string name)
        {
            // Builds one character class from invalid file name characters, invalid path
            // characters and '.', each escaped for the regex, and replaces every match in the
            // trimmed name with '_'. Example: "  my.save " becomes "my_save". Replacing '.' keeps
            // the name a single part when names are later split on '.'.
            string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            string invalidWhitespace = Regex.Escape(new string(Path.GetInvalidPathChars()));
            string period = ".";
            string invalidRegStr = String.Format(@"[{0}]",
                invalidChars + invalidWhitespace + period);

            return Regex.Replace(name.Trim(), invalidRegStr, "_");
        }
    }
}
