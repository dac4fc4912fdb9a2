/*
 * Starts campaign mission_1 on the game thread and sends scheduler messages that put the movie
 * with its ad in the first slot and the show in the fifth. It then runs the clock until the
 * balance sheet appears. Game state is read inside GameDriver.OnGameThread lambdas, and failed
 * checks there throw plain exceptions. The sheet's labels are read by reflection and compared with
 * the station's statistics for day 1. Once work day 2 begins, the PDA's statistics buttons are
 * clicked, the popup each one opens is checked, and the host's log must hold no error line.
 */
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
    /// Statistics (job 13) in campaign mission_1: a day with a movie, its ad and a show runs to
    /// its end; the balance sheet and the PDA's statistics popups show what the game computed.
    /// </summary>
    public class StatsTests
    {
        private static Station Mine { get { return ClientMain.App.gameState.GetLocalPlayer().Station; } }
        private static Schedule Today { get { return Mine.Channels[0].ScheduleOfToday; } }

        /// <summary>
        /// The message is built by the delegate on the game thread, so it can read game state
        /// there. Dispatch is invoked with a null target, so it is a static method found by name in
        /// Message's assembly. The three frames give the server time to handle the message.
        /// </summary>
        private static void Send(Func<Message> message)
        {
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message() }));
            GameDriver.Frames(3);
        }

        /// <summary>
        /// Searches depth first across every GUI's top controls and returns the first control the
        /// predicate accepts, a parent before its children, or null. Hidden controls are tested too
        /// unless the predicate excludes them.
        /// </summary>
        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        /// <summary>
        /// Clicks the centre of the control's rectangle through the GUI input manager. For example,
        /// X 100 and Width 50 give x 125.
        /// </summary>
        private static void Click(Func<BaseControl, bool> match, string what)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                True(control != null, "a visible " + what);
                var r = control.Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        /// <summary>
        /// The values are compared with object.Equals, so boxed doubles compare by value, and a
        /// mismatch message carries both values.
        /// </summary>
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

        /// <summary>
        /// Walks up the base types because GetField with NonPublic and Instance does not return
        /// private fields declared on a base class. It throws, naming the field, when no type in
        /// the chain has it.
        /// </summary>
        private static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new Exception("no field " + name);
        }

        /// <summary>
        /// The label held in the field must expose a Number property holding a double, or the
        /// unboxing cast throws.
        /// </summary>
        private static double Number(object o, string field)
        {
            object label = Field(o, field);
            return (double)label.GetType().GetProperty("Number").GetValue(label);
        }

        // The day's income of one kind as the money statistics booked it, minute by minute.
        private static int Booked(MoneyIncreaseReason reason, int day)
        {
            // Only entries whose key falls on the given day are summed, so the result is 0 when
            // nothing was booked that day.
            return Mine.Stats.MoneyStats.Income[reason].Where(e => e.Key.Day == day).Sum(e => e.Value);
        }

        [Fact]
        public void TheDaysFiguresShowInTheBalanceSheetAndTheStatisticsPopups()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    GameDriver.OnGameThread(() =>
                    {
                        RoomData.InitAllWalkableMeshes();
                        ClientMain.App.CreateSinglePlayerGame(new GameSettings("mission_1", GameSettings.DifficultyEnum.Medium));
                        ClientMain.ModeProxy.SetMode<ModeGame>();
                    });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
                    GameDriver.Frames(3);
                    // The ad is sent after the movie and at the same slot time, and the show is
                    // sent at the fifth slot's time.
                    Send(() => new SchedulerAddTelecast(Today, Today.Slots[0].Time, Mine.ArchiveTelecasts.First(t => t is Movie)));
                    Send(() => new SchedulerAddAdvertising(Today, Today.Slots[0].Time, Mine.ArchiveAdvertisingContracts[0].Advertisement));
                    Send(() => new SchedulerAddTelecast(Today, Today.Slots[4].Time, Mine.ArchiveTelecasts.First(t => t is Show)));
                    // Only telecasts are counted here, so the ad on the movie does not raise the
                    // count of two.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Today.GetTelecastsIterator().Count() == 2), "two telecasts in the schedule");

                    // Fast through the day, the last hour at the PDA's fastest speed.
                    Send(() => new ChangeSpeedMessage(40));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.Hour >= 21), "the day's last hour", 90000);
                    // For the last hour the speed drops from 40 to the default value of the
                    // pda_speed_scale_2 modifier.
                    Send(() => new ChangeSpeedMessage(ClientMain.App.gameState.TechData.getModifierDefaultValue(TechData.Modifier.pda_speed_scale_2)));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.BalanceSheet != null && ClientMain.ModeGame.BalanceSheet.Visible), "the day's end", 60000);

                    GameDriver.OnGameThread(() =>
                    {
                        var sheet = ClientMain.ModeGame.BalanceSheet;
                        // Day 1 is the first work day, the one that ends when the sheet appears.
                        const int day = 1;
                        True(Booked(MoneyIncreaseReason.AdvertisementSigned, day) > 0, "ad income booked");
                        True(Booked(MoneyIncreaseReason.Gameshow, day) > 0, "show income booked");
                        Is((double)Booked(MoneyIncreaseReason.AdvertisementSigned, day), Number(sheet, "adIncomeLabel"), "ad income");
                        Is((double)Booked(MoneyIncreaseReason.Gameshow, day), Number(sheet, "showsIncomeLabel"), "show income");
                        Is((double)Mine.Stats.DayWatchAmount[day], Number(sheet, "viewersLabel"), "viewers");
                        Is((double)Mine.Stats.MarketShare[day], Number(sheet, "totalShareLabel"), "market share");
                        // The bank statement is keyed by the next day's start, so day 1 looks up
                        // DayTimeData(2) as the money at the day's end.
                        Is((double)Mine.Stats.MoneyStats.BankStatement[new DayTimeData(day + 1)], Number(sheet, "endMoneyLabel"), "money at the day's end");
                    });
                    // Once work day 2 begins, day 1 is yesterday for the share popup's
                    // yesterdayShare labels.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.WorkDay == 2), "the next day");

                    // The PDA's statistics view: each button opens its popup.
                    Click(c => c.Name == "Statistics", "PDA statistics button");
                    Click(c => c.Name != null && c.Name.EndsWith("_Button_" + (int)StatsPopupEnum.ShareOverview), "share button");
                    GameDriver.OnGameThread(() =>
                    {
                        var popup = ClientMain.ModeGame.CurrentPopup;
                        True(popup is SharePopup, "share popup open");
                        // Label suffixes count the stations from 1. The i++ inside the message
                        // string runs on every pass because the argument is evaluated before True
                        // is called.
                        int i = 1;
                        foreach (Station s in ClientMain.App.gameState.Stations)
                        {
                            var label = (Label)Find(c => c.Name == popup.Name + "_yesterdayShare" + i);
                            True(label != null, "share label " + i++ + " of " + popup.Name + " " + string.Join(",", popup.Controls.Select(c => c.Name)));
                            Is(NumberUtils.FormatPercentage(s.Stats.MarketShare[1]), label.Text, "share of " + s.NameId);
                        }
                        // The table's two columns share the 215 pixels of content that the popup is sized for.
                        Is(215, Find(c => c.Name == popup.Name + "_player1").Width + Find(c => c.Name == popup.Name + "_yesterdayShare1").Width, "width of the share table's columns");
                    });
                    // Each pair links a statistics button to the popup type it must open. A
                    // missing popup yields null, which fails the Equals check.
                    foreach (var shown in new[] { Tuple.Create(StatsPopupEnum.WatcherStats, typeof(WatchStatPopup)), Tuple.Create(StatsPopupEnum.MoneyStats, typeof(MoneyStatsPopup)), Tuple.Create(StatsPopupEnum.ImageStats, typeof(ImageStatsPopup)) })
                    {
                        Click(c => c.Name != null && c.Name.EndsWith("_Button_" + (int)shown.Item1), shown.Item1 + " button");
                        Is(shown.Item2, GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup == null ? null : ClientMain.ModeGame.CurrentPopup.GetType()), shown.Item1 + " popup");
                    }
                    Click(c => c.Name != null && c.Name.EndsWith("_Button_" + (int)StatsPopupEnum.BalanceSheet), "balance sheet button");
                    True(GameDriver.OnGameThread(() => ClientMain.ModeGame.BalanceSheet.Visible), "balance sheet shown again");
                });
                Assert.True(host.Close());
                // Joining the error lines gives an empty string when there are none, and a failure
                // message that lists the offending lines.
                Assert.Equal("", string.Join("\n", File.ReadAllLines(host.LogFile).Where(l => l.Contains("*ERROR*"))));
            }
        }
    }
}
