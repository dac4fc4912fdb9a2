using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Xunit;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Schedule, broadcasting, statistics, events and missions, sabotage: each in a campaign
    /// mission (mission_1, whose tables give the station a movie, a series, a show and an ad
    /// contract) started on a LocalServer as the TV sequence starts it.
    /// </summary>
    public class ScheduleTests
    {
        private static Station Mine { get { return ClientMain.App.gameState.GetLocalPlayer().Station; } }
        private static Schedule Today { get { return Mine.Channels[0].ScheduleOfToday; } }

        private static void StartMission()
        {
            GameDriver.OnGameThread(() =>
            {
                RoomData.InitAllWalkableMeshes();
                ClientMain.App.CreateSinglePlayerGame(new GameSettings("mission_1", GameSettings.DifficultyEnum.Medium));
                ClientMain.ModeProxy.SetMode<ModeGame>();
            });
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
            GameDriver.Frames(3);
        }

        // Sends a message to the server as the game's panels do (their dispatcher is internal).
        private static void Send(Func<Message> message)
        {
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message() }));
            GameDriver.Frames(3);
        }

        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        private static int Count(BaseControl root, Func<BaseControl, bool> match)
        {
            return (root.IsVisibleDeep && match(root) ? 1 : 0) + root.Controls.Sum(c => Count(c, match));
        }

        private static void Click(Func<BaseControl, bool> match)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                True(control != null, "a visible control to click");
                var r = control.Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        // Checks inside the game's domain throw a plain exception, which crosses the domain boundary.
        private static void Is<T>(T expected, T actual, string what)
        {
            if (!Equals(expected, actual))
                throw new Exception(what + ": expected " + expected + ", got " + actual);
        }

        private static void True(bool condition, string what)
        {
            if (!condition)
                throw new Exception("Not so: " + what);
        }

        private static double Number(object o, string field)
        {
            object label = Field(o, field);
            return (double)label.GetType().GetProperty("Number").GetValue(label);
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // The station's money in the frame where the balance sheet showed; the game runs on, and the
        // next day's award prize may come in before a later check.
        private static double moneyAtDayEnd;

        // Lets the game run at ten times the PDA's fastest speed until the day's balance sheet shows.
        private static void RunToDayEnd()
        {
            Send(() => new ChangeSpeedMessage(40));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() =>
            {
                moneyAtDayEnd = Mine.Money;
                return ClientMain.ModeGame.BalanceSheet != null && ClientMain.ModeGame.BalanceSheet.Visible;
            }), "the day's end", 90000);
        }

        private static void AssertLogClean(GameHost host)
        {
            Assert.True(host.Close());
            Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
        }

        [Fact]
        public void ScheduledTelecastsAndAdsGoOnAirAndTheDayEndsWithTheMoneyBooked()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartMission();
                    // Movie (4 slots) with the ad at 14:00; the series at 16:00 is taken out again
                    // and the show (3 slots) goes there.
                    Send(() => new SchedulerAddTelecast(Today, Today.Slots[0].Time, Mine.ArchiveTelecasts.First(t => t is Movie)));
                    Send(() => new SchedulerAddAdvertising(Today, Today.Slots[0].Time, Mine.ArchiveAdvertisingContracts[0].Advertisement));
                    Send(() => new SchedulerAddTelecast(Today, Today.Slots[4].Time, Mine.ArchiveTelecasts.First(t => t is Series)));
                    Send(() => new SchedulerRemoveTelecast(Today, Today.Slots[4].Time));
                    Send(() => new SchedulerAddTelecast(Today, Today.Slots[4].Time, Mine.ArchiveTelecasts.First(t => t is Show)));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Today.GetTelecastsIterator().Any(s => s.Telecast is Show)), "the show in the schedule");
                    Is("0 4 Movie ad_category_1;4 3 Show ", GameDriver.OnGameThread(() => string.Join(";", Today.GetTelecastsIterator().Select(s => s.StartSlot + " " + s.Slots + " " + s.Telecast.TopLevelCategory + " " + (s.Advertisement == null ? "" : s.Advertisement.NameId)))), "today's schedule");

                    // The PDA's schedule button opens the schedule window with both telecasts.
                    Click(c => c.Name != null && c.Name.StartsWith("PDA") && c.Name.EndsWith("_Executive"));
                    True(GameDriver.OnGameThread(() => ClientMain.ModeGame.ScheduleWindow.Visible), "schedule window open");
                    Is(2, GameDriver.OnGameThread(() => Count(ClientMain.ModeGame.ScheduleWindow, c => c is ScheduledTelecastPanel)), "telecasts in the schedule window");

                    // On air at 14:00: the TV shows the movie with its audience.
                    Send(() => new ChangeSpeedMessage(40));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Mine.Channels[0].CurrentProgram != null && ClientMain.ModeGame.Tv.Spectators > 0), "the movie on air");
                    GameDriver.Frames(2);
                    Is(GameDriver.OnGameThread(() => Mine.Channels[0].CurrentProgram.Telecast.ToString()), GameDriver.OnGameThread(() => ClientMain.ModeGame.Tv.ShowTitle), "the TV's title");
                    // The TV plays the movie's film in step with its TV sound.
                    GameDriver.OnGameThread(() =>
                    {
                        var sound = ((System.Collections.Generic.List<Seltalia.Audio.ISound>)Field(ClientMain.ModeGame.Tv, "sounds")).FirstOrDefault();
                        True(sound != null && sound.Playing && sound.Category == "tv", "the film's TV sound plays");
                        True(((Mogre.Camera)Field(Field(ClientMain.ModeGame.Tv, "sceneDisplay"), "camera")).Position != Mogre.Vector3.ZERO, "the film's camera on its track");
                    });

                    RunToDayEnd();
                    // The ad is paid for its one break in the movie and the show earns by its
                    // audience; the balance sheet shows the money and viewers of the day.
                    GameDriver.OnGameThread(() =>
                    {
                        var sheet = ClientMain.ModeGame.BalanceSheet;
                        True(moneyAtDayEnd > 500000 + 3000, "ad and show income booked");
                        Is(moneyAtDayEnd, Number(sheet, "endMoneyLabel"), "the station's money");
                        Is((double)Mine.Stats.DayWatchAmount[1], Number(sheet, "viewersLabel"), "viewers");
                        True(Mine.Stats.DayWatchAmount[1] > 0, "viewers of the day");
                        Is(0, Mine.ArchiveAdvertisingContracts.Count, "contracts left in the archive");
                        True(Mine.AdvertisingContracts.All(c => c.ReasonOfFailure == AdvertisingContract.EvalStatus.Success), "contract fulfilled");
                    });
                });
                AssertLogClean(host);
            }
        }
    }
}
