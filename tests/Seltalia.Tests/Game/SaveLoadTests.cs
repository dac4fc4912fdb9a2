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
    /// Saving, listing and loading games through the in-game menu's LoadSavePopup, F4 quick saves
    /// and autosaves, all going through the App's SaveGameManager and LocalServer.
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

        // Today's first slot gets a movie, the avatar carries an ad offer (the archive starts empty: the movie is a concept template's, one with a film to show).
        private static void ScheduleAndCarry()
        {
            GameDriver.OnGameThread(() =>
            {
                var objects = new System.Collections.Generic.List<GameObject>();
                typeof(Seltalia.Crazytv.GameState.Game).GetMethod("EachGameObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ClientMain.App.gameState, new object[] { (Action<GameObject>)objects.Add });
                Schedule today = ClientMain.App.Player.Station.Channels[0].ScheduleOfToday;
                Send(new SchedulerAddTelecast(today, today.Slots[0].Time, objects.OfType<Movie>().First(m => m.FilmInfo.FilenameMeta != null)));
                Send(new AddToInventoryMessage(objects.OfType<AdvertisingOffer>().First()));
            });
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.Count == 1), "the avatar's offer");
        }

        private static void WaitForSave(string name)
        {
            GameDriver.WaitFor(() => Saves().Any(s => s.EndsWith("." + name)), name);
            GameDriver.WaitFor(() => !GameDriver.OnGameThread(() => ClientMain.ModeGame.IsFreezed), "the save's end");
        }

        [Fact]
        public void AGameSavedInTheInGameMenuLoadsWithTheSameState()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("SAVELOAD_HOME")))
            {
                host.Run(() =>
                {
                    try
                    {
                        StartTutorial();
                        ScheduleAndCarry();
                        GameDriver.OnGameThread(() => Send(new ChangeSpeedMessage(40)));
                        GameDriver.WaitFor(() => WorkDay() >= 2, "day 2", 120000);

                        OpenInGameMenu();
                        string saved = Snapshot();
                        ClickMenuItem("menu_main_save");
                        Click(c => c is Miyagi.Controls.TextBox && c.Name.EndsWith("_input_text_box"));
                        GameDriver.OnGameThread(() => GuiManager.Singleton.InputManager.TypeText("My Station"));
                        Click(c => c.Name != null && c.Name.EndsWith("_saveButton"));
                        WaitForSave("My Station");
                        GameDriver.OnGameThread(() => Send(new IncreaseMoneyMessage(12345)));
                        GameDriver.WaitFor(() => WorkDay() >= 3, "day 3", 120000);
                        if (saved == Snapshot())
                            throw new Exception("The game did not go on after the save");

                        OpenInGameMenu();
                        ClickMenuItem("menu_main_load");
                        Click(c => c is Miyagi.Controls.Label && c.Text != null && c.Text.EndsWith(". My Station"));
                        // The list shows the save's info.
                        Same("My Station|" + saved.Split('\n')[0].Substring(6), GameDriver.OnGameThread(() => string.Join("|", new[] { "_title", "_money" }.Select(n => Find(c => c.Name == "menu main popup" + n).Text))));
                        Click(c => c.Name != null && c.Name.EndsWith("_saveButton"));
                        Click(c => c.Name != null && c.Name.EndsWith("_OkButton"));
                        GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "the loaded game", 120000);
                        Same(saved, Snapshot());
                    }
                    catch (Exception e)
                    {
                        // Only a plain one-line exception gets back out of the game's domain under Mono.
                        Console.WriteLine(e);
                        throw new Exception(e.Message.Split('\n')[0]);
                    }
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}
