using System;
using System.IO;
using System.Linq;
using System.Drawing;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.MadGui;
using Xunit;
using Orientation = Seltalia.Crazytv.GameState.Orientation;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Events and missions in campaign mission 1 on a LocalServer: game events and daily events
    /// fire from their tables, the mission's win rule (parsed by ConditionParser from
    /// init_level_conditions) ends the game with the game-over popup and unlocks mission 2. In a
    /// custom game a computer rival wins, and his saboteur sets off sabotage at the player's.
    /// </summary>
    public class EventTests
    {
        private static Station Mine { get { return ClientMain.App.gameState.GetLocalPlayer().Station; } }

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

        private static void Click(Func<BaseControl, bool> match)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                True(control != null, "a visible control to click");
                var r = control.Rectangle;
                // through the window's mouse handlers, as the form hands them on
                GameDriver.Click(ClientMain.ModeProxy, r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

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

        // A custom game (sabotage allowed, as the creation popup has it) with one computer rival
        // and the goal of the given number (0: first to earn 2,000,000; 3: endless).
        private static void StartCustomGame(GameSettings.PlayerSlotType rival, byte goal)
        {
            GameDriver.OnGameThread(() =>
            {
                var settings = new GameSettings("default", GameSettings.DifficultyEnum.Medium);
                settings.PlayerSlots[0].PlayerSlotType = GameSettings.PlayerSlotType.human;
                settings.PlayerSlots[0].StationLogo = "matt_tv";
                settings.PlayerSlots[0].StationNameId = "station_name_matt_tv";
                settings.PlayerSlots[1].PlayerSlotType = rival;
                settings.PlayerSlots[1].StationLogo = "station_logo_1";
                settings.PlayerSlots[1].StationNameId = "station_name_station_logo_1";
                settings.PlayerSlots[1].StationIndex = 1;
                settings.WinConditionNr = goal;
                settings.PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal();
                RoomData.InitAllWalkableMeshes();
                ClientMain.App.CreateSinglePlayerGame(settings);
                ClientMain.ModeProxy.SetMode<ModeGame>();
            });
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
        }

        // The mission window's docked close panel lies over the lower part of its arrow (and
        // the game-over popup over the window): the window is clicked on its uncovered left
        // edge, which brings it to the front, then the arrow on its uncovered top edge.
        private static void ClickMissionWindowNext()
        {
            GameDriver.OnGameThread(() => { var r = ClientMain.ModeGame.MissionWindow.Rectangle; GuiManager.Singleton.InputManager.Click(r.X + 10, r.Y + r.Height / 2); });
            GameDriver.OnGameThread(() => { var r = Find(c => c.Name == "MissionWindow_next").Rectangle; GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + 3); });
            GameDriver.Frames(2);
        }

        [Fact]
        public void EventsFireFromTheirTablesAndWinningTheMissionEndsItAndUnlocksTheNext()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartMission();
                    // The mission's start row states its goal in the mission window.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.MissionWindow.Visible), "the mission's goal");
                    Is(ClientMain.AppData.Loc["custom_wincondition_header"] + ": " + ClientMain.AppData.Loc["mission_1_goal_text"], GameDriver.OnGameThread(() => Find(c => c.Name == "MissionWindow_header").Text + ": " + GameEventManager.ClientInstance.LastBigMessage.Text), "the mission window's goal");

                    // Game event "build(room.any)": a room built as the build menu does it shows
                    // the table's small message.
                    GameDriver.OnGameThread(() =>
                    {
                        var builder = ClientMain.App.Player.Station.RoomBuilder;
                        int side = builder.Floor.FloorSideLength;
                        for (int i = 0; i < side * side * 4; i++)
                        {
                            builder.VisualizeBuildRoom("kitchen", new Point(i / 4 % side, i / 4 / side), (Orientation)(i % 4));
                            if (builder.TryBuildRoom())
                                return;
                        }
                        throw new Exception("no place for a kitchen");
                    });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => GameEventManager.ClientInstance.SmallMessageHistory.Any(m => m.Title == ClientMain.AppData.Loc["event_room_built_header"])), "the room-built event");
                    // The PDA's mail marks it unread; a click on the mail shows it in the events view.
                    True(GameDriver.OnGameThread(() => ((CheckBox)Find(c => c.Name == "PDA_FrameMenubar_Mail")).Checked), "mail unread");
                    Click(c => c.Name == "PDA_FrameMenubar_Mail");
                    True(GameDriver.OnGameThread(() => Find(c => c is EventPanel && c.IsVisibleDeep && c.Name == "PDA" + GameEventManager.ClientInstance.SmallMessageHistory.Last(m => m.Title == ClientMain.AppData.Loc["event_room_built_header"]).ObjectId) != null), "the event in the PDA's events view");
                    Is(ClientMain.AppData.Loc["event_room_built_header"], GameDriver.OnGameThread(() => Find(c => c.Name == "PDA" + GameEventManager.ClientInstance.SmallMessageHistory.Last().ObjectId + "_TopMainText").Text), "the event's title in the PDA");

                    // A refusal from a room popup goes with the popup when the day ends, and the balance sheet takes clicks.
                    GameDriver.OnGameThread(() => { ClientMain.ModeGame.ShowRoomPopup(Mine.Floor.GetRandomRoom("reception"), false); FeedbackDialog.Show(ClientMain.ModeGame.CurrentPopup, "refusal", "feedback_text_44"); });

                    // Daily event: the next day's event is drawn from daily_events.
                    Send(() => new ChangeSpeedMessage(40));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.BalanceSheet != null && ClientMain.ModeGame.BalanceSheet.Visible), "the day's end", 120000);
                    Click(c => c.Name != null && c.Name.EndsWith("_CloseButton") && c.TopLevelControl == ClientMain.ModeGame.BalanceSheet);
                    True(GameDriver.OnGameThread(() => !ClientMain.ModeGame.BalanceSheet.Visible), "the balance sheet closed by its button");
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Seltalia.Crazytv.GameState.Game.Instance.DailyEvents.TodaysEvent.StringID.StartsWith("daily_event_")), "a daily event of the table");
                    // The schedule slot overlay's pool at the largest daily-event boost is no smaller than today's.
                    GameDriver.OnGameThread(() =>
                    {
                        WatchData max = new WatchData(), today = new WatchData();
                        Seltalia.Crazytv.GameState.Game.Instance.DailyEvents.ResetWatcherPool(max, true);
                        Seltalia.Crazytv.GameState.Game.Instance.DailyEvents.ResetWatcherPool(today);
                        foreach (AudienceCategory ac in Seltalia.Crazytv.GameState.Game.Instance.DailyEvents.TodaysEvent.Audiences)
                            True(max.GetCountOf(0, ac) >= today.GetCountOf(0, ac), ac + " at the largest boost");
                    });

                    // Mission win "rise(money 1500000)", parsed by ConditionParser from
                    // init_level_conditions: money given as the game's debug cheat sends it, at
                    // the PDA's normal speed. Just under the mark nothing happens; reaching it wins.
                    Is(1, GameDriver.OnGameThread(() => ClientMain.AppData.AvailableMissions), "missions open before");
                    Send(() => new ChangeSpeedMessage(Seltalia.Crazytv.GameState.Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.default_speed_scale)));
                    Send(() => new IncreaseMoneyMessage(1500000 - 50000 - Mine.Money));
                    GameDriver.Frames(10);
                    True(GameDriver.OnGameThread(() => Mine.Money < 1500000 && !Mine.IsGameOver && !(ClientMain.ModeGame.CurrentPopup is GameOverPopup)), "no win under the mark");
                    Send(() => new IncreaseMoneyMessage(100000));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup is GameOverPopup), "the game-over popup");
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.MissionWindow.Visible), "the mission window");
                    GameDriver.OnGameThread(() =>
                    {
                        True(Mine.IsGameOver, "station game over");
                        Is("win", GameEventManager.ClientInstance.LastBigMessage.Name, "last big message");
                        Is(ClientMain.AppData.Loc["mission_1_win_header"], GameEventManager.ClientInstance.LastBigMessage.Header, "mission window header");
                        Is(2, ClientMain.AppData.AvailableMissions, "missions open after the win");
                    });
                    // The mission window's arrow leaves the game into the next mission's sequence.
                    ClickMissionWindowNext();
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeTvSequence), "the TV sequence");
                    // The end of each picture's speech moves the comic on, so it plays into the mission without a click.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame", 120000);
                    Is("mission_2", GameDriver.OnGameThread(() => GameSettings.Instance.Mission), "the next mission");
                    True(GameDriver.OnGameThread(() => !Mine.IsGameOver && GameEventManager.ServerInstance != null), "mission 2 running");
                    // The new mission's window shows its own goal, not the last mission's win with its exit arrow.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.MissionWindow.Visible), "mission 2's goal");
                    True(GameDriver.OnGameThread(() => !GameEventManager.BigMessageHistory.Any(m => m.Name == "win") && GameEventManager.ClientInstance.LastBigMessage.Text == ClientMain.AppData.Loc["mission_2_goal_text"]), "mission 1's win left behind");
                });
                Assert.Contains("Mission.password", File.ReadAllText(host.UserConfigFile));
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        [Fact]
        public void MissionIsLostWithNoMoneyAtTheDayEndAndTheWindowLeadsBackToTheMenu()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartMission();
                    // "nomoney()", the lose rule every mission gets: the day ends in debt.
                    Send(() => new IncreaseMoneyMessage(-Mine.Money - 100000));
                    Send(() => new ChangeSpeedMessage(40));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup is GameOverPopup), "the game-over popup", 120000);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.MissionWindow.Visible), "the mission window");
                    GameDriver.OnGameThread(() =>
                    {
                        True(Mine.IsGameOver, "station game over");
                        True(Seltalia.Crazytv.GameState.Game.Instance.Time.IsPaused, "time stopped");
                        Is(0, Mine.Employees.Count, "employees left");
                        Is("lose", GameEventManager.ClientInstance.LastBigMessage.Name, "last big message");
                        Is(ClientMain.AppData.Loc["lose_header"], GameEventManager.ClientInstance.LastBigMessage.Header, "mission window header");
                        Is(1, ClientMain.AppData.AvailableMissions, "missions open");
                    });
                    ClickMissionWindowNext();
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeMenu), "the main menu");
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        [Fact]
        public void ARivalReachingTheGoalFirstEndsTheCustomGameForThePlayerWithTheGameOverPopup()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartCustomGame(GameSettings.PlayerSlotType.ki_normal, 0);
                    // The goal "first to earn 2,000,000": the rival's money reaches it as the day
                    // ends, before the player's day end.
                    GameDriver.OnGameThread(() =>
                    {
                        lock (ClientMain.App.Server.gameState)
                            Seltalia.Util.Threading.ThreadManager.ThreadParam.CallSimulatedServerMethod(() =>
                            {
                                Station rival = Seltalia.Crazytv.GameState.Game.Instance.Stations[1];
                                Seltalia.Crazytv.GameState.LocalUpdater.Updater.AddCurrentDayEnding(null, () => rival.IncreaseMoney(2000000 - rival.Money, MoneyIncreaseReason.Undefined));
                            });
                    });
                    Send(() => new ChangeSpeedMessage(40));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => GameEventManager.BigMessageHistory.Any(m => m.Name == "lose")), "the lose message", 300000);
                    GameDriver.Frames(20);
                    // The day's end that followed leaves the game-over popup in front.
                    True(GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup is GameOverPopup && (ClientMain.ModeGame.BalanceSheet == null || !ClientMain.ModeGame.BalanceSheet.Visible) && !Mine.IsGameOver), "the game-over popup after the rival's win");
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        [Fact]
        public void ARivalPlaysAPublicStationForAViewersGoalAndAPrivateOneWithAdsForAMoneyGoal()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    // 1: first to reach a number of viewers a day; 0: first to earn 2,000,000.
                    foreach (byte goal in new byte[] { 1, 0 })
                    {
                        StartCustomGame(GameSettings.PlayerSlotType.ki_easy, goal);
                        GameDriver.OnGameThread(() =>
                        {
                            Is(goal == 1, Seltalia.Crazytv.GameState.Game.Instance.Stations[1].IsPublic, "goal " + goal + ": the rival plays public");
                            Is(goal == 1, GameData.Instance.AIData.AdSigningsPerDay == 0, "goal " + goal + ": the rival signs no ads");
                            ClientMain.App.BackToMainMenu();
                        });
                        GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeMenu), "the main menu");
                    }
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        private static bool sabotaged;

        [Fact]
        public void ARivalsSaboteurSetsOffHisSabotageInAPlayersRoomAndTheDaysGoOn()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartCustomGame(GameSettings.PlayerSlotType.ki_hard, 3);
                    // TriggerSabotage reads the fields of the order that sent the saboteur: at every
                    // difficulty the next order comes later than his wait in the room.
                    GameDriver.OnGameThread(() =>
                    {
                        int wait = GameData.Instance.AIData.GetSaboteurWaitingTime() / Seltalia.Crazytv.GameState.Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.milliseconds_per_ingame_minute);
                        foreach (GameSettings.DifficultyEnum difficulty in Enum.GetValues(typeof(GameSettings.DifficultyEnum)))
                            for (int i = 0; i < 100; i++)
                                Assert.True(GameData.Instance.AIData.GetRandomSabotageInterval(difficulty) > wait, difficulty + ": a sabotage order within a saboteur's wait");
                    });
                    Send(() => new ChangeSpeedMessage(40));
                    // The player builds nothing: a radio or a fire alarm finds no room of his, and
                    // only a jamming transmitter sends the saboteur, to the executive's office. Day 6
                    // comes only while the server's loop runs (else the clock stands still).
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() =>
                    {
                        sabotaged |= Mine.Floor.Rooms.Any(r => r.ActiveSabotage != null && r.ActiveSabotage.TriggeredPlayer.Station != Mine);
                        return sabotaged && ClientMain.App.gameState.Time.GetCurrentDayTimeData().Day >= 6;
                    }), "a rival's sabotage in a room of the player's and day 6", 150000);
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}
