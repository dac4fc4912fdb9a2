/*
 * Drives campaign mission_1 in a GameHost through one xunit test that checks sabotage. It builds
 * corridors and the research, writers' and sabotage rooms, then researches and buys a heavy metal
 * radio and sets it off against the second station from the sabotage popup. It then buys a second
 * radio, sets it off in its own writers' room and defuses it there, and at the end it checks that
 * the log holds no error line. The helpers run their game access through GameDriver.OnGameThread,
 * send client messages through a Dispatcher type found by reflection, and change server state
 * under a lock on the server's game state. Order matters: the game must be in ModeGame before
 * anything is built, each room must exist before RoomOf can return it, and each wait polls the
 * effect of the step before it.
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
using Orientation = Seltalia.Crazytv.GameState.Orientation;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Sabotage (job 14) in campaign mission_1, whose rivals are campaign AIs: a heavy metal radio
    /// is researched and bought in a research room, set off against a rival from the sabotage
    /// room's popup, and a second one, set off in the writers' room by the message a multiplayer
    /// rival's inventory panel sends, is defused there with DiffuseSabotageMessage (which no
    /// panel sends yet).
    /// </summary>
    public class SabotageTests
    {
        /// <summary>
        /// Reads the client player's station, so every use here sits inside an OnGameThread
        /// callback.
        /// </summary>
        private static Station Mine { get { return (Station)ClientMain.App.Player.Station; } }
        /// <summary>
        /// GetRandomRoom of a type the test builds once returns that one room; before it is built
        /// the waits below see null.
        /// </summary>
        private static Room RoomOf(string type) { return Mine.Floor.GetRandomRoom(type); }
        /// <summary>
        /// Null means nothing is carried, which lets the same property serve both the wait for a
        /// purchase and the check that the radio was used up.
        /// </summary>
        private static Sabotage Carried { get { return ClientMain.App.Player.Avatar.Inventory.OfType<Sabotage>().FirstOrDefault(); } }

        /// <summary>
        /// Searches depth first, checking the root itself before each child subtree in order; it
        /// returns null for a null root or when nothing matches, so the chained Find calls below
        /// pass a missed panel on as null.
        /// </summary>
        private static BaseControl Find(BaseControl root, Func<BaseControl, bool> match)
        {
            if (root == null || match(root)) return root;
            return root.Controls.Select(c => Find(c, match)).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Takes a factory rather than a message so the message is built on the game thread, where
        /// its arguments read game state; the three frames give the game time to handle it before
        /// the next step looks.
        /// </summary>
        private static void Send(Func<Message> message)
        {
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message() }));
            GameDriver.Frames(3);
        }

        /// <summary>
        /// Uses object.Equals, so two nulls count as equal; a mismatch throws a plain Exception
        /// naming the check and both values.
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
        /// Presses at the centre of a, moves there with the button held, and releases at the centre
        /// of b; for example, a rectangle at X 100 with width 40 is pressed at X 120.
        /// </summary>
        private static void Drag(BaseControl a, BaseControl b)
        {
            True(a != null && a.IsVisibleDeep && b.IsVisibleDeep, "visible controls to drag between");
            var im = GuiManager.Singleton.InputManager;
            im.InjectMouseMoved(a.Rectangle.X + a.Rectangle.Width / 2, a.Rectangle.Y + a.Rectangle.Height / 2, false);
            im.InjectMousePressed(MouseButton.Left);
            im.InjectMouseMoved(b.Rectangle.X + b.Rectangle.Width / 2, b.Rectangle.Y + b.Rectangle.Height / 2, true);
            im.InjectMouseReleased(MouseButton.Left);
        }

        /// <summary>
        /// Walkable meshes are set up before the single-player game is created, and the test then
        /// polls until the mode proxy really reports ModeGame.
        /// </summary>
        private static void StartMission()
        {
            GameDriver.OnGameThread(() =>
            {
                RoomData.InitAllWalkableMeshes();
                ClientMain.App.CreateSinglePlayerGame(new GameSettings("mission_1", GameSettings.DifficultyEnum.Medium));
                ClientMain.ModeProxy.SetMode<ModeGame>();
            });
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
        }

        /// <summary>
        /// The first TryBuildRoom places the corridor's start cell; CalculateCorridorBuild then
        /// stretches it to (x2, y2), and only the second build's result counts. The wait checks
        /// that the far cell holds a room, so the calls below branch off beside cell (9, 1), the
        /// end of the first corridor.
        /// </summary>
        private static void BuildCorridor(int x1, int y1, int x2, int y2)
        {
            True(GameDriver.OnGameThread(() =>
            {
                var builder = Mine.RoomBuilder;
                builder.VisualizeBuildRoom("corridor", new System.Drawing.Point(x1, y1), Orientation.Ninety);
                builder.TryBuildRoom();
                builder.CalculateCorridorBuild(new System.Drawing.Point(x2, y2));
                bool built = builder.TryBuildRoom();
                builder.AbortBuilding();
                return built;
            }), "corridor built");
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Mine.Floor.GetRoomAtCell(x2, y2) != null), "corridor to " + x2 + "," + y2);
        }

        /// <summary>
        /// Scans cells row by row and each orientation, using a throwaway probe room that is
        /// disposed after the location check. Only the first valid spot is tried; if no spot is
        /// valid, false fails the "placed" check.
        /// </summary>
        private static void BuildRoom(string type)
        {
            True(GameDriver.OnGameThread(() =>
            {
                var st = Mine;
                for (int y = 0; y < st.Floor.FloorSideLength; y++)
                    for (int x = 0; x < st.Floor.FloorSideLength; x++)
                        foreach (Orientation o in Enum.GetValues(typeof(Orientation)))
                        {
                            var probe = new Room(st, type, new System.Drawing.Point(x, y), o, true);
                            bool ok = st.Floor.HasValidLocation(probe);
                            probe.Dispose();
                            if (!ok) continue;
                            st.RoomBuilder.VisualizeBuildRoom(type, new System.Drawing.Point(x, y), o);
                            bool built = st.RoomBuilder.TryBuildRoom();
                            st.RoomBuilder.AbortBuilding();
                            return built;
                        }
                return false;
            }), type + " placed");
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => RoomOf(type) != null), type + " built");
        }

        /// <summary>
        /// Runs the function as a simulated server call while holding the server's game state lock,
        /// and carries its result out through the closure; if the function never ran, default(T) is
        /// returned.
        /// </summary>
        private static T OnServer<T>(Func<T> function)
        {
            return GameDriver.OnGameThread(() =>
            {
                T result = default(T);
                lock (ClientMain.App.Server.gameState)
                    Seltalia.Util.Threading.ThreadManager.ThreadParam.CallSimulatedServerMethod(() => result = function());
                return result;
            });
        }

        // Short of a walk (job 5, see RoomTests), the avatar is set down in the room's middle on
        // the server, where a walk through its door would end.
        private static void PutAvatarInto(string type)
        {
            // Moves the avatar on the server; the client then waits until its own copy of the
            // avatar reports the same room.
            OnServer(() =>
            {
                var me = Seltalia.Crazytv.GameState.Game.Instance.GetLocalPlayer();
                Room room = me.Station.Floor.GetRandomRoom(type);
                // Sets the position to the room's world position from the Scene, facing angle
                // zero.
                me.Avatar.Location = new Seltalia.Crazytv.GameSystem.Types.PositionAndOrientation(Scene.CalculateWorldPosition(room), new Mogre.Radian(0));
                return me.Avatar.GetCurrentRoom() == room;
            });
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.GetCurrentRoom() == RoomOf(type)), "the avatar in the " + type);
        }

        // Bought as the research popup's sabotage list hands it to the avatar's inventory.
        private static void BuySabotage()
        {
            // The buy waits until the research room's SabotageBuyTimer is zero and records the
            // money first. After three more frames the money must have dropped by exactly the
            // carried price, for example from 50000 to 47000 for a price of 3000.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ((ResearchRoom)RoomOf("research")).SabotageBuyTimer == 0), "the research room's sabotage timer");
            int money = GameDriver.OnGameThread(() => Mine.Money);
            Send(() => new AddToInventoryMessage(Mine.SabotageList[0]));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Carried != null), "a sabotage in the inventory");
            GameDriver.Frames(3);
            GameDriver.OnGameThread(() => Is(money - Carried.Price, Mine.Money, "money after buying"));
        }

        [Fact]
        public void AHeavyMetalRadioIsBoughtSetOffAgainstARivalAndDefusedAtHome()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartMission();
                    BuildCorridor(9, 6, 9, 1);
                    BuildCorridor(8, 1, 1, 1);
                    BuildCorridor(10, 1, 18, 1);
                    BuildRoom("research");
                    BuildRoom("writersroom");
                    BuildRoom("sabotage");
                    // Runs the game at the tech data's default value for pda_speed_scale_2.
                    Send(() => new ChangeSpeedMessage(ClientMain.App.gameState.TechData.getModifierDefaultValue(TechData.Modifier.pda_speed_scale_2)));

                    // Research and buy: the research popup's sabotage list (its left arrow from the
                    // rooms) holds the radio, dropped on the research slot it is researched.
                    GameDriver.OnGameThread(() =>
                    {
                        ClientMain.ModeGame.ShowRoomPopup(RoomOf("research"), false);
                        // The popup's left arrow switches it to the sabotage list.
                        var r = Find(ClientMain.ModeGame.CurrentPopup, c => c is Button && ((Button)c).MaterialSchemeName == "Menubar_LeftArrow").Rectangle;
                        GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
                    });
                    GameDriver.Frames(2);
                    // Drags the visible panel whose tech is heavy_metal_radio onto the popup's
                    // private researchIcon field, which is read by reflection because the popup
                    // exposes no such member.
                    GameDriver.OnGameThread(() => Drag(((ResearchPanel)Find(ClientMain.ModeGame.CurrentPopup, c => c is ResearchPanel && c.IsVisibleDeep && ((ResearchPanel)c).Tech.TechType == TechData.TechType.heavy_metal_radio)).Icon,
                        (BaseControl)ClientMain.ModeGame.CurrentPopup.GetType().GetField("researchIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ClientMain.ModeGame.CurrentPopup)));
                    GameDriver.OnGameThread(() => ClientMain.ModeGame.DeletePopup());
                    // One entry in SabotageList marks the research as done; BuySabotage then buys
                    // entry 0.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Mine.SabotageList.Count == 1), "the heavy metal radio researched");
                    PutAvatarInto("research");
                    BuySabotage();
                    // After one purchase, today's outgo under MoneyDecreaseReason.Sabotage equals
                    // that one price.
                    True(GameDriver.OnGameThread(() => Mine.Stats.StatsOfToday.Outgo[MoneyDecreaseReason.Sabotage] == Carried.Price), "sabotage costs of the day");

                    // The sabotage room's popup: the radio is dragged from the PDA's inventory (its
                    // button shows that view) into its slot, the first rival is ticked, the play button sets it off.
                    GameDriver.OnGameThread(() =>
                    {
                        ClientMain.ModeGame.ShowRoomPopup(RoomOf("sabotage"), false);
                        True(ClientMain.ModeGame.CurrentPopup is SabotagePopup, "sabotage popup open");
                        // Clicks the PDA's Inventory button so the inventory panel, with its
                        // sabotage panel, is shown.
                        var r = Find(ClientMain.ModeGame.Pda, c => c.Name == "Inventory").Rectangle;
                        GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
                    });
                    GameDriver.Frames(2);
                    GameDriver.OnGameThread(() =>
                    {
                        // Looks inside the inventory's SabotagePanel for the first visible control
                        // whose name ends in _Icon; that control is the drag source.
                        BaseControl a = Find(Find(ClientMain.ModeGame.Pda, c => c is InventoryPanel), c => c is SabotagePanel);
                        a = Find(a, c => c.Name != null && c.Name.EndsWith("_Icon") && c.IsVisibleDeep);
                        // The popup's private sabotageIcon field is the slot the radio is dropped
                        // on.
                        var b = (BaseControl)typeof(SabotagePopup).GetField("sabotageIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ClientMain.ModeGame.CurrentPopup);
                        Drag(a, b);
                    });
                    GameDriver.Frames(2);
                    // The slot's price label must show the carried sabotage's price as
                    // NumberUtils.FormatMoney formats it.
                    GameDriver.OnGameThread(() => Is(NumberUtils.FormatMoney(Carried.Price), ((Label)Find(ClientMain.ModeGame.CurrentPopup, c => c.Name != null && c.Name.EndsWith("_priceLabel"))).Text, "the price in the slot"));
                    GameDriver.OnGameThread(() =>
                    {
                        Func<BaseControl, BaseControl> play = null;
                        // The lambda is declared as null first so that it can call itself; it
                        // returns the first control whose name ends in _PlaySwitch.
                        play = c => c.Name != null && c.Name.EndsWith("_PlaySwitch") ? c : c.Controls.Select(play).FirstOrDefault(r => r != null);
                        var r = play(ClientMain.ModeGame.CurrentPopup).Rectangle;
                        GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
                    });
                    // Stations[1] is the rival ticked in the popup; the radio counts as set off
                    // once that station has one active sabotage.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Stations[1].ActiveSabotages.Count == 1), "the radio playing at the rival");
                    GameDriver.OnGameThread(() =>
                    {
                        True(Carried == null, "the radio left the inventory");
                        // The active sabotage records the client player as the one who triggered
                        // it.
                        Is(ClientMain.App.Player, ClientMain.App.gameState.Stations[1].ActiveSabotages[0].TriggeredPlayer, "who set it off");
                        ClientMain.ModeGame.DeletePopup();
                    });

                    // A second radio set off in the writers' room, as a multiplayer rival standing in
                    // it would, and defused there.
                    BuySabotage();
                    PutAvatarInto("writersroom");
                    // Sends the message a rival's inventory panel would send, naming the carried
                    // radio and the writers' room by object id.
                    Send(() => new TriggerSabotageMessage(Carried.ObjectId, RoomOf("writersroom").ObjectId));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => RoomOf("writersroom").ActiveSabotage != null), "the radio in the writers' room");
                    int started = GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.GetCurrentDayTimeData().GetMinutes());
                    Send(() => new DiffuseSabotageMessage(RoomOf("writersroom").ActiveSabotage));
                    // Also accepts a sabotage that is already gone, so a defuse that finishes
                    // within a few frames does not stall the wait for a defusing player.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => RoomOf("writersroom").ActiveSabotage == null || RoomOf("writersroom").ActiveSabotage.DefusingPlayer != null), "defusing");
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => RoomOf("writersroom").ActiveSabotage == null), "the radio defused");
                    // Counts in-game minutes from the start of the defuse; for example, a start at
                    // minute 600 and an end at 640 gives 40, which stays under the 60-minute
                    // limit.
                    int took = GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.GetCurrentDayTimeData().GetMinutes()) - started;
                    True(took < 60, "defused in its defuse time, not run out (" + took + " minutes)");
                    // The radio at the rival runs out; its time-out event names the radio (no missing text in the log).
                    Send(() => new ChangeSpeedMessage(40));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Stations[1].ActiveSabotages.Count == 0), "the radio at the rival run out", 120000);
                });
                // The host must close cleanly before its log file is read.
                Assert.True(host.Close());
                // Joining the *ERROR* lines and comparing them with an empty string makes a
                // failure print those lines.
                Assert.Equal("", string.Join("\n", File.ReadAllLines(host.LogFile).Where(l => l.Contains("*ERROR*"))));
            }
        }
    }
}
