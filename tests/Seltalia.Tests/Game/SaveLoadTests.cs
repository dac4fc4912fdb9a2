using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Xunit;
using Message = Seltalia.Crazytv.GameActions.ClientToServer.Message;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Saving, listing, loading and overwriting games through the LoadSavePopup of the in-game menu and
    /// of the main menu, F4 quick saves, autosaves, damaged and missing save files, all going through
    /// the App's SaveGameManager and LocalServer, each from the game's start.
    /// </summary>
    public class SaveLoadTests
    {
        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        private static void Click(Func<BaseControl, bool> match)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                if (control == null)
                    throw new Exception("Nothing to click");
                var r = control.Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        private static void ClickMenuItem(string captionId)
        {
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc[captionId]);
            Click(c => c is Seltalia.Crazytv.MadGui.Controls.FunLabel && c.Text == text);
        }

        private static void Key(Keys key)
        {
            GameDriver.OnGameThread(() =>
            {
                foreach (string method in new[] { "OnKeyDown", "OnKeyUp" })
                    typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ClientMain.MainForm, new object[] { new KeyEventArgs(key) });
            });
            GameDriver.Frames(2);
        }

        // Escape closes what the day's end opened (the balance sheet), then opens the in-game menu.
        private static void OpenInGameMenu()
        {
            // The day's end shows the balance sheet over the game; the menu opens after it.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.BalanceSheet != null && ClientMain.ModeGame.BalanceSheet.Visible && !ClientMain.ModeGame.IsFreezed), "the balance sheet");
            for (int i = 0; i < 3 && !GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeMenuInGame); i++)
                Key(Keys.Escape);
            Same("ModeMenuInGame", GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode.GetType().Name));
        }

        // xunit's exceptions do not cross the game's application domain (see the catch below).
        private static void Same(string expected, string actual)
        {
            if (expected != actual)
                throw new Exception("Expected:\n" + expected + "\nActual:\n" + actual);
        }

        private static void Send(Message message)
        {
            typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message });
        }

        private static int WorkDay()
        {
            return GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.WorkDay);
        }

        private static string[] Saves()
        {
            return GameDriver.OnGameThread(() => ClientMain.App.SaveGameManager.GetSaveGames());
        }

        // What a loaded game must give back: money, day, rooms, staff, inventory and schedule of the player's station.
        private static string Snapshot()
        {
            return GameDriver.OnGameThread(() =>
            {
                var game = ClientMain.App.gameState;
                Station station = ClientMain.App.Player.Station;
                var schedules = station.Channels.SelectMany(ch => ch.ChannelSchedules).SelectMany(s => s.Slots)
                    .Select(sl => sl.Time + ":" + (sl.ScheduledTelecast == null || sl.ScheduledTelecast.Telecast == null ? "-" : sl.ScheduledTelecast.Telecast.ObjectId.ToString()));
                return string.Join("\n", new[]
                {
                    "money " + station.Money,
                    "day " + game.Time.WorkDay,
                    "rooms " + string.Join(",", station.Floor.Rooms.Select(r => r.Id + "@" + r.ObjectId)),
                    "staff " + string.Join(",", station.Employees.Select(w => w.FirstName + "@" + w.ObjectId)),
                    "inventory " + string.Join(",", ClientMain.App.Player.Avatar.Inventory.Select(o => o.GetType().Name + "@" + o.ObjectId)),
                    "schedule " + string.Join(",", schedules),
                });
            });
        }

        // The first tutorial, started from the main menu as a user does.
        private static void StartTutorial()
        {
            ClickMenuItem("menu_main_tutorial");
            Click(c => c.Name != null && c.Name.Contains("_Tutorial1") && c.Name.EndsWith("_PlaySwitch"));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
        }

        // Today's first slot gets a telecast, the avatar carries an ad offer (the archive starts empty: a movie or show of the game's, with a film to show).
        private static void ScheduleAndCarry()
        {
            GameDriver.OnGameThread(() =>
            {
                var objects = new System.Collections.Generic.List<GameObject>();
                typeof(Seltalia.Crazytv.GameState.Game).GetMethod("EachGameObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ClientMain.App.gameState, new object[] { (Action<GameObject>)objects.Add });
                Schedule today = ClientMain.App.Player.Station.Channels[0].ScheduleOfToday;
                var telecasts = objects.OfType<Telecast>().Where(t => t is Movie || t is Show).OrderBy(t => t.FilmInfo.FilenameMeta == null).ToList();
                if (telecasts.Count == 0)
                    throw new Exception("No movie or show in the game");
                // One without a film gets its genre's, as the auction gives it.
                if (telecasts[0].FilmInfo.FilenameMeta == null)
                    Send(new SetTelecastFilmletMessage(telecasts[0], new Seltalia.MudTV.AseParser.Film(GameData.Instance.GenreData.GetFilmletMeta(telecasts[0]), true, false).getFilmInfo()));
                Send(new SchedulerAddTelecast(today, today.Slots[0].Time, telecasts[0]));
                Send(new AddToInventoryMessage(objects.OfType<AdvertisingOffer>().First()));
            });
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.Count == 1), "the avatar's offer");
        }

        private static void WaitForSave(string name)
        {
            GameDriver.WaitFor(() => Saves().Any(s => s.EndsWith("." + name)), name);
            GameDriver.WaitFor(() => !GameDriver.OnGameThread(() => ClientMain.ModeGame.IsFreezed), "the save's end");
        }

        // Runs the game to the next day. The day's last hour runs at the PDA's fastest speed: faster, the server
        // ends the day and begins the next in one frame, and the client never sees the day end (no autosave).
        private static void ToNextDay()
        {
            int day = WorkDay();
            GameDriver.OnGameThread(() => Send(new ChangeSpeedMessage(40)));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.Hour >= 21), "the day's last hour", 120000);
            GameDriver.OnGameThread(() => Send(new ChangeSpeedMessage(4)));
            GameDriver.WaitFor(() => WorkDay() > day, "day " + (day + 1), 120000);
        }

        private static int Count(string name)
        {
            return Saves().Count(s => s.EndsWith("." + name));
        }

        // Selects the save listed under the name in the popup that is open.
        private static void Select(string name)
        {
            Click(c => c is Miyagi.Controls.Label && c.Text != null && c.Text.EndsWith(". " + name));
        }

        // The popup's info of the selected save.
        private static string Info()
        {
            return GameDriver.OnGameThread(() => string.Join("|", new[] { "_title", "_money", "_time" }.Select(n => Find(c => c.Name == "menu main popup" + n).Text)));
        }

        // The crash report the game shows when its loop fails.
        private static System.Windows.Forms.Form CrashReport()
        {
            return Application.OpenForms.OfType<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType().Name == "BugReport");
        }

        // Points the mouse where the game's camera shows the floor cell, lets the game pick it, and clicks there.
        private static void ClickCell(System.Drawing.Point cell)
        {
            System.Drawing.Point p = GameDriver.OnGameThread(() =>
            {
                var at = GameDriver.CellOnScreen(cell);
                Cursor.Position = ClientMain.MainForm.PointToScreen(at);
                GameDriver.MouseMove(ClientMain.ModeProxy, at.X, at.Y);
                return at;
            });
            GameDriver.Frames(2);
            GameDriver.OnGameThread(() => GameDriver.Click(ClientMain.ModeProxy, p.X, p.Y));
        }

        [Fact]
        public void F4QuickSavesAutosaveKeepsItsDayIntervalAndTheMainMenuLoadsTheQuickSave()
        {
            using (var host = new GameHost(null, "Misc.Autosave.dayInterval = 2"))
            {
                host.Run(() =>
                {
                    StartTutorial();
                    ScheduleAndCarry();
                    ToNextDay();
                    ToNextDay();
                    // Two days ended, one autosave: every second day.
                    GameDriver.OnGameThread(() => Send(new ChangeSpeedMessage(0)));
                    GameDriver.WaitFor(() => !GameDriver.OnGameThread(() => ClientMain.ModeGame.IsFreezed), "the autosave's end");
                    Same("1 0", Count("auto_save") + " " + Count("quick_save"));

                    string saved = Snapshot();
                    Key(Keys.F4);
                    WaitForSave("quick_save");

                    OpenInGameMenu();
                    ClickMenuItem("menu_main_back_to_menu");
                    Click(c => c.Name != null && c.Name.EndsWith("_Confirmation_BottomPanel_Buttons_OkButton"));
                    Same("ModeMenu", GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode.GetType().Name));
                    ClickMenuItem("menu_main_load");
                    Select("quick_save");
                    Click(c => c.Name != null && c.Name.EndsWith("_saveButton"));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "the loaded game", 120000);
                    Same(saved, Snapshot());
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        [Fact]
        public void ASecondGameInOneRunPassesItsFirstDayEndWithOneAutosave()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    // Each game's first day end makes its balance sheet; the second game's needs the
                    // first one's chart gone with it, and its autosave the first one's day-end call.
                    for (int game = 0; game < 2; game++)
                    {
                        StartTutorial();
                        ToNextDay();
                        OpenInGameMenu();
                        Same((game + 1).ToString(), Count("auto_save").ToString());
                        ClickMenuItem("menu_main_back_to_menu");
                        Click(c => c.Name != null && c.Name.EndsWith("_Confirmation_BottomPanel_Buttons_OkButton"));
                    }
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        [Fact]
        public void ADamagedOrMissingSaveShowsNoInfoAndLoadingItEndsTheGameWithTheCrashReport()
        {
            string home = Path.Combine(Path.GetTempPath(), "seltalia-game-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(home, "SeltaliaCrazytv", "savegames");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "134416451030206400.broken.xml.107.gzip"), "not a save");
            File.WriteAllText(Path.Combine(folder, "134416451030206401.gone.xml.107.gzip"), "");
            using (var host = new GameHost(home))
            {
                host.Run(() =>
                {
                    ClickMenuItem("menu_main_load");
                    File.Delete(Path.Combine(ClientMain.App.SaveGameManager.SaveGamePath, "134416451030206401.gone.xml.107.gzip"));
                    // A missing file gives a zero info; a damaged one leaves the info labels as they were.
                    Select("gone");
                    Same("gone|0|0:00, day 0", Info());
                    Select("broken");
                    Same("broken|0|0:00, day 0", Info());
                    // Loading logs the save's fault; the empty game state then ends the game's loop with the crash report.
                    GameDriver.OnGameThread(() =>
                    {
                        var r = Find(c => c.Name != null && c.Name.EndsWith("_saveButton")).Rectangle;
                        GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
                    });
                    GameDriver.WaitFor(() => CrashReport() != null && CrashReport().IsHandleCreated && CrashReport().Visible, "the crash report");
                    var report = CrashReport();
                    report.BeginInvoke((Action)report.Close);
                    GameDriver.WaitFor(() => ClientMain.MainForm == null || ClientMain.MainForm.IsDisposed, "the game's end");
                });
                Assert.True(host.Close());
                // The save manager logs the file's fault; the server that never started logs its exit.
                string log = File.ReadAllText(host.LogFile);
                Assert.Contains("at Seltalia.Crazytv.GameSystem.SaveLoad.SaveGameManager.Load ", log.Substring(log.IndexOf("*ERROR*")));
                Assert.Contains("Exception during game loop: System.NullReferenceException: Object reference not set to an instance of an object\n                          at Seltalia.Crazytv.Server.Server.SetCurrentGameStateSet", log.Replace("\r", ""));
            }
        }

        [Fact]
        public void AGameSavedInTheInGameMenuLoadsWithTheSameStateAndSavingOverItDeletesTheOldFile()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("SAVELOAD_HOME")))
            {
                host.Run(() =>
                {
                    StartTutorial();
                    ScheduleAndCarry();
                    // A day-1 save, loaded after a day end.
                    Key(Keys.Escape);
                    string saved = Snapshot();
                    ClickMenuItem("menu_main_save");
                    Click(c => c is Miyagi.Controls.TextBox && c.Name.EndsWith("_input_text_box"));
                    GameDriver.OnGameThread(() => GuiManager.Singleton.InputManager.TypeText("My Station"));
                    Click(c => c.Name != null && c.Name.EndsWith("_saveButton"));
                    WaitForSave("My Station");
                    GameDriver.OnGameThread(() => Send(new IncreaseMoneyMessage(12345)));
                    GameDriver.OnGameThread(() => Send(new ChangeSpeedMessage(40)));
                    GameDriver.WaitFor(() => WorkDay() >= 2, "day 2", 120000);
                    if (saved == Snapshot())
                        throw new Exception("The game did not go on after the save");

                    OpenInGameMenu();
                    ClickMenuItem("menu_main_load");
                    Select("My Station");
                    // The list shows the save's info.
                    Same("My Station|" + saved.Split('\n')[0].Substring(6), string.Join("|", Info().Split('|').Take(2)));
                    Click(c => c.Name != null && c.Name.EndsWith("_saveButton"));
                    Click(c => c.Name != null && c.Name.EndsWith("_OkButton"));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "the loaded game", 120000);
                    Same(saved, Snapshot());

                    // Saving over the listed save deletes the old file (and its picture) once the new one is written.
                    string old = Saves().Single(s => s.EndsWith(".My Station"));
                    GameDriver.WaitFor(() => !GameDriver.OnGameThread(() => ClientMain.ModeGame.IsFreezed), "the loaded game's start");
                    // The loaded game's avatar walks to the corridor cell clicked on the floor.
                    ClickCell(new System.Drawing.Point(9, 11));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.CellPosition == new System.Drawing.Point(9, 11)), "the avatar at the click", 20000);
                    Key(Keys.Escape);
                    ClickMenuItem("menu_main_save");
                    Select("My Station");
                    Click(c => c.Name != null && c.Name.EndsWith("_saveButton"));
                    Click(c => c.Name != null && c.Name.EndsWith("_confirmation_BottomPanel_Buttons_OkButton"));
                    GameDriver.WaitFor(() => !Saves().Contains(old), "the old save's deletion");
                    WaitForSave("My Station");
                    Same("1 False", Count("My Station") + " " + File.Exists(GameDriver.OnGameThread(() => ClientMain.App.SaveGameManager.GetPath(old, "png"))));
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}
