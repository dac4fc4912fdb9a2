/*
 * Tests of the main menu, the options popup and the credits, driven through the mode proxy's mouse
 * and key handlers the way a player would drive them. Entries reads the labels of the main menu
 * panel, and Entry clicks one of them by its text. Click moves, presses and releases the mouse at
 * a point, then lets frames pass; Key sends a key down, then lets frames pass. Every test body
 * runs inside Guard, so failures arrive with their full text. The options test starts two hosts on
 * the same config home to check that saved settings are read at the next start.
 */
using System;
using System.IO;
using System.Linq;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.MadGui.Controls;
using Xunit;

namespace Seltalia.Tests.Game
{
    public class MenuTests
    {
        /// <summary>
        /// AssertMainMenu compares against this array element by element, so both the order and the
        /// texts must match the menu exactly.
        /// </summary>
        private static readonly string[] MainEntries = { "Tutorial", "Campaign", "Custom game", "Multiplayer", "Load game", "Options", "Credits", "Quit" };
        /// <summary>
        /// Name prefix of the quit confirmation dialog; its child controls append "_"-separated
        /// parts to it.
        /// </summary>
        private const string QuitDialog = "menu main backdrop_menu main backdrop_Confirmation";

        private static ModeMenu Menu
        {
            // The cast throws InvalidCastException when the current mode is not ModeMenu.
            get { return (ModeMenu)ClientMain.ModeProxy.CurrentMode; }
        }

        private static T Control<T>(string name) where T : BaseControl
        {
            // Returns null both when no control has the name and when the control is of another
            // type.
            return GuiManager.Singleton.GetControl(name) as T;
        }

        // Moves the mouse onto the named control (at the given fraction of its width) and clicks, through the window's mouse handlers.
        private static void Click(string name, float across = 0.5f, int frames = 2)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = GuiManager.Singleton.GetControl(name);
                Assert.True(control != null && control.IsVisibleDeep, "no visible control " + name);
                Miyagi.Core.Rectangle r = control.Rectangle;
                // The x position is a fraction across the control: X 100, Width 200 and across 0.8
                // give x 260. The y position is always the vertical middle.
                int x = r.X + (int)(r.Width * across), y = r.Y + r.Height / 2;
                // The move comes before the press, so the press happens with the mouse already
                // over the control.
                ClientMain.ModeProxy.MouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0), 0, 0);
                ClientMain.ModeProxy.MouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                ClientMain.ModeProxy.MouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            });
            // Two frames by default let the GUI react; the quit click passes 0 because the window
            // closes.
            GameDriver.Frames(frames);
        }

        // Exceptions of the test framework don't cross application domains: this passes their text on.
        private static void Guard(Action test)
        {
            // The new Exception keeps the original type, message and stack trace as its message
            // text.
            try { test(); }
            catch (Exception e) { throw new Exception(e.ToString()); }
        }

        private static string[] Entries()
        {
            // Texts of the FunLabels directly inside the main menu panel, in child order.
            return GameDriver.OnGameThread(() => Control<Panel>("menu main panel").Controls.OfType<FunLabel>().Select(l => l.Text).ToArray());
        }

        // Clicks the main menu entry that shows the given text.
        private static void Entry(string text)
        {
            // Single throws when no label, or more than one label, shows the text.
            Click(GameDriver.OnGameThread(() => Control<Panel>("menu main panel").Controls.OfType<FunLabel>().Single(l => l.Text == text).Name));
        }

        private static void Key(Keys key)
        {
            // Only key down is sent; there is no key up.
            GameDriver.OnGameThread(() => ClientMain.ModeProxy.KeyDown(new KeyEventArgs(key)));
            GameDriver.Frames(2);
        }

        private static Type PopupType()
        {
            return GameDriver.OnGameThread(() => Menu.CurrentPopup == null ? null : Menu.CurrentPopup.GetType());
        }

        private static void AssertMainMenu()
        {
            // The main menu counts as restored when three things hold: it shows exactly the
            // top-level entries, no popup is open, and the panel takes input again.
            Assert.Equal(MainEntries, Entries());
            Assert.Null(PopupType());
            Assert.True(GameDriver.OnGameThread(() => Control<Panel>("menu main panel").Enabled));
        }

        [Fact]
        public void MainMenuEntriesOpenWhatTheyNameAndQuitAsksFirst()
        {
            using (var host = new GameHost())
            {
                host.Run(() => Guard(() =>
                {
                    AssertMainMenu();
                    Entry("Tutorial");
                    Assert.Equal(typeof(TutorialPopup), PopupType());
                    // The menu panel is disabled while a popup is open.
                    Assert.False(GameDriver.OnGameThread(() => Control<Panel>("menu main panel").Enabled));
                    Key(Keys.Escape);
                    AssertMainMenu();

                    Entry("Campaign");
                    // Campaign and its difficulty level open nested entry lists in the same panel;
                    // each Back goes up one level, so two are needed to return.
                    Assert.Equal(new[] { "Easy", "Medium", "Hard", "Back" }, Entries());
                    Entry("Hard");
                    Assert.Equal(new[] { "Mission 1", "Back" }, Entries());
                    Entry("Back");
                    Entry("Back");
                    AssertMainMenu();

                    Entry("Custom game");
                    Assert.Equal(typeof(GameCreationPopup), PopupType());
                    Key(Keys.Escape);
                    AssertMainMenu();

                    Entry("Multiplayer");
                    Assert.Equal(typeof(ServerPopup), PopupType());
                    Key(Keys.Escape);
                    AssertMainMenu();
                    // Closing the server popup leaves no multiplayer session behind.
                    Assert.Null(GameDriver.OnGameThread(() => ClientMain.App.Multiplayer));

                    Entry("Load game");
                    Assert.Equal(typeof(LoadSavePopup), PopupType());
                    Key(Keys.Escape);
                    AssertMainMenu();

                    Entry("Options");
                    Assert.Equal(typeof(OptionPopup), PopupType());
                    Click("menu main popup_CloseButton");
                    AssertMainMenu();

                    Entry("Credits");
                    Assert.True(GameDriver.OnGameThread(() => Control<Panel>("credits_panel").Visible));
                    // Space ends the credits early.
                    Key(Keys.Space);
                    AssertMainMenu();

                    // Quit asks first; No keeps the game running.
                    Entry("Quit");
                    Assert.Equal("Do you really want to quit the game?", GameDriver.OnGameThread(() => Control<Label>(QuitDialog + "_TopPanel_ConfirmQuestion").Text));
                    // While the quit dialog is open, clicking Options opens no popup.
                    Entry("Options");
                    Assert.Null(PopupType());
                    Click(QuitDialog + "_BottomPanel_Buttons_CancelButton");
                    // Cancel removes the dialog from the GUI, not just hides it.
                    Assert.Null(GameDriver.OnGameThread(() => Control<ConfirmationDialog>(QuitDialog)));
                    AssertMainMenu();

                    Entry("Quit");
                    // The config file is deleted first, so the file found after closing must have
                    // been written when quitting.
                    GameDriver.OnGameThread(() => File.Delete(Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "SeltaliaCrazytv", "config.cfg")));
                    // No frames are run after OK, because the window closes and the test waits for
                    // that instead.
                    Click(QuitDialog + "_BottomPanel_Buttons_OkButton", 0.5f, 0);
                    GameDriver.WaitFor(() => ClientMain.MainForm.IsDisposed, "the window to close");
                }));
                Assert.True(host.Close());
                Assert.True(File.Exists(host.UserConfigFile));
                // Only logged errors from System exceptions fail the test.
                Assert.DoesNotContain("*ERROR* > System.", File.ReadAllText(host.LogFile));
            }
        }

        [Fact]
        public void OptionsAreSavedAndReadAtTheNextStart()
        {
            string home;
            using (var host = new GameHost())
            {
                // The config home is kept so that the second host starts from the settings the
                // first one saved.
                home = host.ConfigHome;
                host.Run(() => Guard(() =>
                {
                    Entry("Options");
                    Click("Sound");
                    // A click at 80% across the slider's progress bar sets the music volume to
                    // 0.8, compared to three decimals.
                    Click("menu main popup_Sound_SoundOption1_Slider_ProgressBar", 0.8f);
                    Assert.Equal(0.8f, GameDriver.OnGameThread(() => ClientMain.AppData.Audio_Volume_music), 3);
                    Click("Graphics");
                    // One click leaves shadows off, as the saved False shows.
                    Click("menu main popup_Graphics_chkShadow");
                    Click("1280 x 800");
                    Assert.Equal("1280 x 800", GameDriver.OnGameThread(() => Control<Label>("menu main popup_GraphicsresolutionPanelcurResolution").Text));
                    Click("menu main popup_MenubarDownSave");
                    // A new resolution takes effect after a restart: the popup says so and closes on OK.
                    Assert.Equal(typeof(OptionPopup), PopupType());
                    Click("menu main popup_ChangesConfirmation_OkButton");
                    AssertMainMenu();
                }));
                // The options are checked in the user config file the host wrote.
                string config = File.ReadAllText(host.UserConfigFile);
                Assert.Contains("Audio.Volume.music = 0.8", config);
                Assert.Contains("Graphic.shadow = False", config);
                Assert.Contains("Graphic.Framebuffer.resolution = 1280 x 800", config);
            }
            // The same config home makes the second start read the file saved above.
            using (var host = new GameHost(home))
            {
                host.Run(() => Guard(() =>
                {
                    Assert.Equal(0.8f, GameDriver.OnGameThread(() => ClientMain.AppData.Audio_Volume_music), 3);
                    Entry("Options");
                    Assert.False(GameDriver.OnGameThread(() => Control<CheckBox>("menu main popup_Graphics_chkShadow").Checked));
                    Assert.Equal("1280 x 800", GameDriver.OnGameThread(() => Control<Label>("menu main popup_GraphicsresolutionPanelcurResolution").Text));
                    // The close button drops the changes made since the popup opened.
                    Click("menu main popup_Graphics_chkHighTexture");
                    Click("Sound");
                    // The slider shows the saved 0.8 as 80.
                    Assert.Equal(80, GameDriver.OnGameThread(() => Control<SliderBar>("menu main popup_Sound_SoundOption1_Slider").Value));
                    Click("menu main popup_Sound_SoundOption1_Slider_ProgressBar", 0.15f);
                    Assert.Equal(0.15f, GameDriver.OnGameThread(() => ClientMain.AppData.Audio_Volume_music), 2);
                    Click("menu main popup_CloseButton");
                    AssertMainMenu();
                    // After the close button, the music volume is back at its saved 0.8 and the
                    // texture resolution setting still reads "hi", so the texture click was
                    // dropped as well.
                    Assert.Equal(0.8f, GameDriver.OnGameThread(() => ClientMain.AppData.Audio_Volume_music), 3);
                    Assert.Equal("hi", GameDriver.OnGameThread(() => ClientMain.AppData.Graphic_Texture_resolution));
                }));
            }
        }

        [Fact]
        public void CreditsShowTheLinesOfCreditsCsv()
        {
            using (var host = new GameHost())
            {
                host.Run(() => Guard(() =>
                {
                    Entry("Credits");
                    // While the credits run, the main menu panel shows no entries.
                    Assert.Empty(Entries());
                    // The first line of credits.csv is a header and is skipped; every other row
                    // must have a label.
                    string[] rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "localization", "en", "credits.csv")).Skip(1).ToArray();
                    Assert.NotEmpty(rows);
                    GameDriver.OnGameThread(() =>
                    {
                        foreach (string row in rows)
                        {
                            // A plain comma split: the first cell names the line, and the part of
                            // it before the first dot names its section. For example "a.b" gives
                            // the labels "a.b_employee" and "a_header". The second cell is the
                            // shown text.
                            string[] cells = row.Split(',');
                            Label line = Control<Label>(cells[0] + "_employee"), header = Control<Label>(cells[0].Split('.')[0] + "_header");
                            Assert.Equal(cells[1], line.Text);
                            Assert.True(header.Top < line.Top, "the line stands below its header " + header.Text);
                        }
                    });
                    // Ten frames must move the credits frame up.
                    int top = GameDriver.OnGameThread(() => Control<Panel>("credits_frame").Top);
                    GameDriver.Frames(10);
                    Assert.True(GameDriver.OnGameThread(() => Control<Panel>("credits_frame").Top) < top, "the credits scroll up");
                    // Once the last line has scrolled past, the main menu comes back.
                    Assert.True(GameDriver.OnGameThread(() =>
                    {
                        // Each update is given 5000 in Update's own unit. The loop stops after 100
                        // updates, so credits that never end fail the assertion instead of hanging
                        // the test.
                        for (int i = 0; i < 100 && Control<Panel>("credits_panel").Visible; i++)
                            Menu.Update(5000);
                        return !Control<Panel>("credits_panel").Visible;
                    }));
                    AssertMainMenu();
                }));
            }
        }
    }
}
