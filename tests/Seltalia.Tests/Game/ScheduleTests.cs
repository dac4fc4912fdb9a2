using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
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

        internal static void StartMission()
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
                GameDriver.Click(ClientMain.ModeProxy, r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        // Drags from one control onto another (at a fraction of its height) through the window's mouse
        // handlers, as the form hands them on; a given cursor is checked over the target before the release.
        private static void Drag(Func<BaseControl> from, Func<BaseControl> to, float down = 0.5f, CursorType? cursor = null)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl a = from(), b = to();
                True(a != null && a.IsVisibleDeep && b != null && b.IsVisibleDeep, "visible controls to drag between");
                Func<BaseControl, MouseButtons, float, MouseEventArgs> at = (c, button, y) => new MouseEventArgs(button, 1, c.Rectangle.X + c.Rectangle.Width / 2, c.Rectangle.Y + (int)(c.Rectangle.Height * y), 0);
                ClientMain.ModeProxy.MouseMove(at(a, MouseButtons.None, 0.5f), 0, 0);
                ClientMain.ModeProxy.MouseDown(at(a, MouseButtons.Left, 0.5f));
                ClientMain.ModeProxy.MouseMove(at(b, MouseButtons.Left, down), 0, 0);
                if (cursor != null)
                    Is(cursor, GuiManager.Singleton.Cursor.ActiveCursor, "the cursor over the target");
                ClientMain.ModeProxy.MouseUp(at(b, MouseButtons.Left, down));
            });
            GameDriver.Frames(3);
        }

        private static BaseControl InPopup(Func<BaseControl, bool> match)
        {
            return Find(c => c.Name != null && c.Name.StartsWith(ClientMain.ModeGame.CurrentPopup.Name) && match(c));
        }

        private static BaseControl Named(string end)
        {
            return InPopup(c => c.Name.EndsWith(end));
        }

        // The archive's icon of the first telecast of that kind.
        private static BaseControl Archived<T>()
        {
            return Named("ArchivePanel" + Mine.ArchiveTelecasts.First(t => t is T).ObjectId + "_Icon");
        }

        private static string Scheduled()
        {
            return GameDriver.OnGameThread(() => string.Join(";", Today.GetTelecastsIterator().Select(s => s.StartSlot + " " + s.Slots + " " + s.Telecast.TopLevelCategory + " " + (s.Advertisement == null ? "" : s.Advertisement.NameId))));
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
                    // In the executive office the movie (4 slots) and the show (3 slots) are dragged from
                    // the archive onto free slots at 14:00 and 16:00, the ad onto the movie.
                    GameDriver.OnGameThread(() => ClientMain.ModeGame.ShowRoomPopup(Mine.Floor.GetRandomRoom("executive"), false));
                    GameDriver.Frames(2);
                    Drag(Archived<Movie>, () => Named("_EmptySlot0"), cursor: CursorType.Move);
                    Drag(Archived<Show>, () => Named("_EmptySlot4"));
                    GameDriver.WaitFor(() => Scheduled() == "0 4 Movie ;4 3 Show ", "the movie and the show in the schedule");
                    // The archive refuses a scheduled telecast dragged back onto it.
                    Drag(() => Named("_Scheduled_Icon"), Archived<Series>, cursor: CursorType.ForbiddenMove);
                    Click(c => c.Name != null && c.Name.EndsWith("_ArchivePanel_MenubarUp_ArrowRight"));
                    Drag(() => Named("ArchivePanel" + Mine.ArchiveAdvertisingContracts[0].ObjectId + "_Icon"), () => Named("_" + Mine.ArchiveTelecasts.First(t => t is Movie).ObjectId + "_Scheduled_PublicityIcon"));
                    GameDriver.WaitFor(() => Scheduled() == "0 4 Movie ad_category_1;4 3 Show ", "the movie with the ad and the show in the schedule");
                    // The mouse on the show's time bulb shows the slot's overlay, where each audience row's
                    // name lies between its icon and its values.
                    GameDriver.OnGameThread(() =>
                    {
                        var r = Named("_TimeBulb4").Rectangle;
                        GameDriver.MouseMove(ClientMain.ModeProxy, r.X + r.Width / 2, r.Y + r.Height / 2);
                        var overlay = GuiManager.Singleton.Guis.Where(g => g.ToolTip != null && g.ToolTip.Window.Visible).SelectMany(g => g.ToolTip.Window.Controls).OfType<ScheduleSlotOverlay>().Single();
                        Func<BaseControl, string, BaseControl> part = (row, end) => row.Controls.First(c => c.Name.EndsWith(end));
                        Func<BaseControl, bool> isRow = c => c.Controls.Any(p => p.Name.EndsWith("_values"));
                        True(Count(overlay, isRow) > 8, "audience rows in the overlay");
                        Is(0, Count(overlay, row => isRow(row) && !(part(row, "_Icon").Rectangle.Right <= part(row, "_Title").Rectangle.X && part(row, "_Title").Rectangle.Right <= part(row, "_values").Rectangle.X)), "audience rows whose name overlaps its icon or values");
                    });
                    Click(c => c.Name != null && c.Name.EndsWith("_ArchivePanel_MenubarUp_ArrowLeft"));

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
                    // A programme with four target audiences: the TV's minute update fills its three labels.
                    GameDriver.OnGameThread(() =>
                    {
                        var audiences = Mine.Channels[0].CurrentProgram.Telecast.TargetAudiences;
                        var added = Enum.GetValues(typeof(AudienceCategory)).Cast<AudienceCategory>().Where(c => !audiences.Contains(c)).Take(4 - audiences.Count).ToList();
                        added.ForEach(audiences.Add);
                        ClientMain.ModeGame.Tv.Update();
                        added.ForEach(c => audiences.Remove(c));
                    });
                    // The awards show starts while the movie runs (yesterday's movie award won by this station):
                    // the movie's film is disposed and its sounds are stopped.
                    GameDriver.OnGameThread(() =>
                    {
                        var media = ClientMain.App.gameState.MediaManager;
                        object movieFilm = Field(ClientMain.ModeGame.Tv, "film");
                        ((Seltalia.Crazytv.GameSystem.Network.NetworkVar<MediaCategory>)Field(media, "yesterdaysAwardCategory")).Set(new MediaCategory { topLevelCategory = TelecastType.Movie });
                        media.AwardRanking.Add(Mine);
                        typeof(TV).GetMethod("startAwardsShow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ClientMain.ModeGame.Tv, null);
                        media.AwardRanking.Clear();
                        Is(0, ((System.Collections.ICollection)Field(movieFilm, "filmsceneList")).Count, "scenes of the movie's film after the awards show starts");
                        Is(0, ((System.Collections.ICollection)Field(ClientMain.ModeGame.Tv, "sounds")).Count, "sounds after the awards show starts");
                    });
                    // The awards show ends while the movie runs on: the TV plays the movie's film again.
                    GameDriver.OnGameThread(() =>
                    {
                        typeof(TV).GetMethod("endAwardsShow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ClientMain.ModeGame.Tv, null);
                        True(Field(ClientMain.ModeGame.Tv, "film") != null, "the movie's film after the awards show");
                    });
                    // A drop onto the running slot (the movie's first) is refused.
                    Drag(Archived<Series>, () => InPopup(c => c is ScheduledMovie), 0.1f);
                    GameDriver.Frames(5);
                    Is("0 4 Movie ad_category_1;4 3 Show ", Scheduled(), "today's schedule after a drop on the running slot");
                    Click(c => c.Name != null && c.Name.EndsWith("_CloseButton") && c.Name.StartsWith(ClientMain.ModeGame.CurrentPopup.Name));

                    // The PDA's schedule button opens the schedule window with both telecasts.
                    Click(c => c.Name != null && c.Name.StartsWith("PDA") && c.Name.EndsWith("_Executive"));
                    True(GameDriver.OnGameThread(() => ClientMain.ModeGame.ScheduleWindow.Visible), "schedule window open");
                    Is(2, GameDriver.OnGameThread(() => Count(ClientMain.ModeGame.ScheduleWindow, c => c is ScheduledTelecastPanel)), "telecasts in the schedule window");
                    // Its archive button opens the archive window (a locked archive, no drag source) with the programmes
                    // inside it; the window's movie filter leaves the movie.
                    Click(c => c.Name != null && c.Name.StartsWith("PDA") && c.Name.EndsWith("_Archive"));
                    Click(c => c.Name != null && c.Name.EndsWith("_TelecastFilter_MovieContainer_MovieFilter") && c.Name.StartsWith("ArchiveWindow"));
                    GameDriver.OnGameThread(() => { var w = ClientMain.ModeGame.ArchiveWindow; Is(1, Count(w, c => c is ProgramPanel && w.Rectangle.Contains(c.Rectangle.Right - 1, c.Rectangle.Bottom - 1)), "programmes inside the archive window"); });

                    // The TV, made larger by the user, comes back at that size and place when its minimize
                    // button is clicked twice.
                    Func<string> tvBounds = () => GameDriver.OnGameThread(() => ClientMain.ModeGame.Tv.Size + " " + ClientMain.ModeGame.Tv.Position);
                    GameDriver.OnGameThread(() => { var tv = ClientMain.ModeGame.Tv; tv.Size = new Size(tv.Width + 200, tv.Height + 100); tv.Top = GuiManager.Singleton.ScreenResolutionY - tv.Height; });
                    string resized = tvBounds();
                    Click(c => c.Name == "TV_Minimize");
                    Click(c => c.Name == "TV_Minimize");
                    Is(resized, tvBounds(), "the TV's size and place after minimize and maximize");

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
