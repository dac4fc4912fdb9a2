/*
 * An xunit test that plays one single-player game inside a GameHost, with the test body running in
 * the host's domain. Every read of game objects and every action goes through
 * GameDriver.OnGameThread, and GameDriver.WaitFor polls such reads until the client or the server
 * reaches the expected state. The helpers cover three jobs: setting up the game and building its
 * rooms, feeding input to the Miyagi GUI by finding controls and clicking or dragging at their
 * middles, and mapping client objects to the server's objects by ObjectId for the assertions. The
 * phases depend on each other, since the worker hired first is the one trained and then put on a
 * job. Speed messages set 0 between phases and a higher value only while a wait needs game time to
 * pass.
 */
using System;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.Threading;
using Xunit;
using G = Seltalia.Crazytv.GameState.Game;
using Orientation = Seltalia.Crazytv.GameState.Orientation;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Staff (job 9) in a custom single-player game: a worker is hired at the auction, trained in
    /// the cubefarm, put on a production job, hidden and shown, and fired, each from its room's
    /// popup with the drags and clicks a user makes (the job and visibility messages, which no
    /// popup sends, through the client dispatcher); the server's state is checked.
    /// </summary>
    public class HiringTests
    {
        /// <summary>
        /// The client's view of the player's station; the cast throws if the player's station is of
        /// another type.
        /// </summary>
        private static Station MyStation { get { return (Station)ClientMain.App.Player.Station; } }

        /// <summary>
        /// The server's game state, kept in the same process by the single-player app and read from
        /// the game thread by the checks below.
        /// </summary>
        private static G Server { get { return ClientMain.App.Server.gameState; } }

        private static T OnServer<T>(GameObject clientObject) where T : GameObject
        {
            // Maps a client object to the server's object with the same ObjectId and casts it to
            // T, so every server-side assertion reads the server's copy.
            return (T)Server.GetObject(clientObject.ObjectId);
        }

        private static void StartCustomGame()
        {
            GameDriver.OnGameThread(() =>
            {
                var settings = new GameSettings("default", GameSettings.DifficultyEnum.Easy);
                settings.PlayerSlots[0].PlayerSlotType = GameSettings.PlayerSlotType.human;
                settings.PlayerSlots[0].PlayerName = "Player name";
                settings.PlayerSlots[0].StationLogo = "matt_tv";
                settings.PlayerSlots[0].StationNameId = "station_name_matt_tv";
                // Runs after the slot is filled in, because it builds the stations and players
                // from the slots.
                settings.PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal();
                RoomData.InitAllWalkableMeshes();
                ClientMain.App.CreateSinglePlayerGame(settings);
                ClientMain.ModeProxy.SetMode<ModeGame>();
            });
            // Each poll is a separate game-thread call, so the switch to ModeGame becomes visible
            // once a later frame has run it.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
            // From here on each phase starts at speed 0.
            Dispatch(new ChangeSpeedMessage(0));
        }

        // As StaffTests builds them: a corridor by two clicks, a room at the first free place.
        private static void BuildCorridor(int x1, int y1, int x2, int y2)
        {
            // Two clicks: the first TryBuildRoom fixes the start cell with orientation Ninety,
            // CalculateCorridorBuild stretches the corridor to the end cell, and the second
            // TryBuildRoom builds it. AbortBuilding leaves build mode whatever the result, and
            // only the second result is asserted.
            Assert.True(GameDriver.OnGameThread(() =>
            {
                var builder = MyStation.RoomBuilder;
                builder.VisualizeBuildRoom("corridor", new System.Drawing.Point(x1, y1), Orientation.Ninety);
                builder.TryBuildRoom();
                builder.CalculateCorridorBuild(new System.Drawing.Point(x2, y2));
                bool built = builder.TryBuildRoom();
                builder.AbortBuilding();
                return built;
            }));
            // The client floor can lag behind the build, so this waits for a room on the end cell;
            // BuildCorridor(9, 6, 9, 1), for example, waits for (9, 1).
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Floor.GetRoomAtCell(x2, y2) != null), "corridor to " + x2 + "," + y2);
        }

        private static void BuildRoom(string type)
        {
            Assert.True(GameDriver.OnGameThread(() =>
            {
                var st = MyStation;
                // Scans rows, then columns, then every orientation at each cell, so the first
                // valid place in that order is used. A probe Room is created only to test
                // HasValidLocation and is disposed before anything is built; with no valid place
                // the result is false and the assertion fails.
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
            }));
            // Waits until the client floor holds a room of the type.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Floor.GetRandomRoom(type) != null), type + " built");
        }

        // Sends a message as the game's client dispatcher does.
        private static void Dispatch(Message message)
        {
            // The dispatcher is found by its full type name and its static Dispatch is invoked on
            // the game thread. If the type is missing, GetType returns null, and the resulting
            // exception comes back through OnGameThread.
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message }));
        }

        private static T Popup<T>() where T : class
        {
            // Null when no popup is open or the current popup is not a T.
            return ClientMain.ModeGame.CurrentPopup as T;
        }

        private static void OpenRoom(string type)
        {
            GameDriver.OnGameThread(() =>
            {
                // Removes any open popup first, so the shown room's popup becomes CurrentPopup.
                ClientMain.ModeGame.DeletePopup();
                // The broker room belongs to the elevator's neutral station, while every other
                // type is looked up on the player's station; the first room of the type is used.
                ElevatorStation owner = type == "broker" ? G.Instance.Elevator.NeutralStation : (ElevatorStation)MyStation;
                ClientMain.ModeGame.ShowRoomPopup(owner.Floor.GetRoomsOfType(type)[0], false);
            });
            // Lets two frames run before the caller searches the popup's controls.
            GameDriver.Frames(2);
        }

        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            // Depth-first search in which a hidden control cuts off its whole subtree. Children
            // are tried from last to first, so when two siblings match, the later one is returned.
            deep = c => !c.Visible ? null : match(c) ? c : c.Controls.Reverse().Select(deep).FirstOrDefault(r => r != null);
            // Visible GUIs are searched in list order, with each GUI's top-level controls also
            // tried from last to first.
            BaseControl found = GuiManager.Singleton.Guis.Where(g => g.Visible).SelectMany(g => g.Controls.Reverse()).Select(deep).FirstOrDefault(r => r != null);
            // A missing control fails the test at once instead of returning null.
            Assert.True(found != null, "no such control");
            return found;
        }

        private static BaseControl Named(string suffix)
        {
            // Matches on the name's ending only, so when several controls share it, the first one
            // in Find's order wins.
            return Find(c => c.Name.EndsWith(suffix));
        }

        private static bool Under<T>(BaseControl c)
        {
            // Walks up the parent chain starting with c itself, so a control that is itself a T
            // counts.
            for (; c != null; c = c.Parent) if (c is T) return true;
            return false;
        }

        private static Position Middle(BaseControl c)
        {
            // Uses integer halves; a rectangle at X 100 with Width 41 gives X 120.
            return new Position(c.Rectangle.X + c.Rectangle.Width / 2, c.Rectangle.Y + c.Rectangle.Height / 2);
        }

        private static void ClickUnder<T>(string suffix)
        {
            // Requiring both the name ending and a T ancestor tells apart controls with the same
            // name in different popups; the click goes through Miyagi's input manager.
            GameDriver.OnGameThread(() => { Position p = Middle(Find(c => c.Name.EndsWith(suffix) && Under<T>(c))); GuiManager.Singleton.InputManager.Click(p.X, p.Y); });
            GameDriver.Frames(2);
        }

        private static void Click(string suffix)
        {
            GameDriver.OnGameThread(() => { Position p = Middle(Named(suffix)); GuiManager.Singleton.InputManager.Click(p.X, p.Y); });
            GameDriver.Frames(2);
        }

        // A drag with the left mouse button from one control onto another.
        private static void Drag(Func<BaseControl> from, Func<BaseControl> to)
        {
            GameDriver.OnGameThread(() =>
            {
                // The press is followed by a 4-pixel move with the button held, and the target is
                // looked up only after that move, right before the pointer moves onto it and
                // releases.
                var input = GuiManager.Singleton.InputManager;
                Position p = Middle(from());
                input.InjectMouseMoved(p.X, p.Y, false);
                input.InjectMousePressed(MouseButton.Left);
                input.InjectMouseMoved(p.X + 4, p.Y + 4, true);
                p = Middle(to());
                input.InjectMouseMoved(p.X, p.Y, true);
                input.InjectMouseReleased(MouseButton.Left);
            });
            // Three frames let the drop take effect before the caller checks the result.
            GameDriver.Frames(3);
        }

        // The worker's photo in the PDA's staff list.
        private static BaseControl StaffPhoto(string workerId)
        {
            // Exact name match, the PDA's name followed by the worker id and "_Photo", unlike the
            // suffix matches elsewhere.
            return Find(c => c.Name == ClientMain.ModeGame.Pda.Name + workerId + "_Photo");
        }

        // Visible as the server reads it (on the server's side the flag is its own).
        private static bool ShownByServer(Worker worker)
        {
            Worker onServer = OnServer<Worker>(worker);
            bool shown = false;
            // The read runs through the calling thread's CallSimulatedServerMethod and stores the
            // value into a local that is read after the call. If the lambda does not run, the
            // result stays false.
            ThreadManager.GetThreadParam(System.Threading.Thread.CurrentThread).CallSimulatedServerMethod(() => shown = onServer.Visible);
            return shown;
        }

        private static Worker Staff(string id)
        {
            // First throws when no employee of the client station has the id.
            return MyStation.Employees.First(w => w.Id == id);
        }

        [Fact]
        public void WorkerIsHiredTrainedPutOnAJobHiddenShownAndFired()
        {
            // With STAFF_HOME unset, GameHost gets null and makes a fresh temporary config folder.
            using (var host = new GameHost(Environment.GetEnvironmentVariable("STAFF_HOME")))
            {
                // The body runs in the game's domain; a failure inside it comes back as an
                // InvalidOperationException with the type name and message on one line.
                host.Run(() =>
                {
                    StartCustomGame();
                    BuildCorridor(9, 6, 9, 1);
                    // The second corridor starts at (8, 1), the cell next to the first corridor's
                    // end at (9, 1).
                    BuildCorridor(8, 1, 1, 1);
                    BuildRoom("cubefarm");
                    BuildRoom("writersroom");

                    // Hire: the auction's first worker dragged onto the PDA's staff list, and the price confirmed.
                    OpenRoom("broker");
                    // The auction opens on its telecasts; its left arrow shows the workers.
                    ClickUnder<AuctionPopup>("_ArrowLeft");
                    // The id, money and price are read before the drag so the server's balance can
                    // be checked afterwards; money 100000 and price 20000 must leave 80000.
                    string hired = GameDriver.OnGameThread(() => Popup<AuctionPopup>().Employees[0].Id);
                    int money = GameDriver.OnGameThread(() => MyStation.Money);
                    int price = GameDriver.OnGameThread(() => Popup<AuctionPopup>().Employees[0].ModifiedPrice);
                    Drag(() => Find(c => c.Name.EndsWith(hired + "_Photo") && Under<AuctionPopup>(c)), () => Find(c => c.AllowDrop && Under<PDA>(c)));
                    Click("_OkButton");
                    // The client may see the worker on the staff while the server's move is still running.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Employees.Any(w => w.Id == hired) && !OnServer<Worker>(Staff(hired)).IsAtAuction), "the worker on the staff, no longer at the auction");
                    // The expected balance is checked on the server's station, not the client's.
                    Assert.Equal(money - price, GameDriver.OnGameThread(() => OnServer<Station>(MyStation).Money));
                    // The hired worker must no longer be among the server's offered workers.
                    Assert.DoesNotContain(hired, GameDriver.OnGameThread(() => Server.AuctionManager.OfferedEmployees.Select(w => w.Id).ToArray()));

                    // Training: the worker dragged from the PDA onto the cubefarm's photo, an attribute picked, started and confirmed.
                    OpenRoom("cubefarm");
                    Drag(() => StaffPhoto(hired), () => Find(c => c.Name.EndsWith("_ecPanel_Photo") && Under<CubefarmPopup>(c)));
                    // The client popup's room must show the hired worker before the server's staff
                    // list is checked.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Popup<CubefarmPopup>().Room.Worker.Object == Staff(hired)), "the worker in the cubefarm");
                    Assert.Contains(hired, GameDriver.OnGameThread(() => OnServer<Station>(MyStation).Employees.Select(w => w.Id).ToArray()));
                    // Takes the first of the six attributes whose level is below 5; levels 5, 3,
                    // and so on pick attribute 1. First throws if all six are at 5 or more.
                    int attribute = GameDriver.OnGameThread(() => Enumerable.Range(0, 6).First(i => Staff(hired)[(EmployeeAttribute)i] < 5));
                    int level = GameDriver.OnGameThread(() => Staff(hired)[(EmployeeAttribute)attribute]);
                    money = GameDriver.OnGameThread(() => MyStation.Money);
                    // The training price is read from the client room's process before the button
                    // is clicked.
                    price = GameDriver.OnGameThread(() => Popup<CubefarmPopup>().Room.Process.GetPrice((EmployeeAttribute)attribute));
                    // The education button's index is the attribute's number.
                    ClickUnder<CubefarmPopup>("_eduButton" + attribute);
                    ClickUnder<CubefarmPopup>("_PlaySwitch");
                    Click("_OkButton");
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<CubefarmRoom>(Popup<CubefarmPopup>().Room).AttributeRiseInProgress), "training started");
                    Dispatch(new ChangeSpeedMessage(40));
                    // Speed 40 lets the training finish; success is a rise of exactly one level on
                    // the server.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<Worker>(Staff(hired))[(EmployeeAttribute)attribute]) == level + 1, "the attribute raised", 60000);
                    Dispatch(new ChangeSpeedMessage(0));
                    // Checked after speed returns to 0: the server's money fell by exactly the
                    // training price.
                    Assert.Equal(money - price, GameDriver.OnGameThread(() => OnServer<Station>(MyStation).Money));
                    // The trained worker leaves the cubefarm.
                    Dispatch(new ChangeSpeedMessage(10));
                    // Speed 10 runs until the server's worker has no work room.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<Worker>(Staff(hired)).WorkRoom == null), "the worker out of the cubefarm", 60000);
                    Dispatch(new ChangeSpeedMessage(0));

                    // Job: a writers' production started, the worker dropped onto its first job's photo.
                    OpenRoom("writersroom");
                    GameDriver.OnGameThread(() => { ((WritersRoom)Popup<WritersPopup>().Room).StartNewProduction(GenreMovie.Comedy); return 0; });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Popup<WritersPopup>().Room.Production != null), "the production");
                    // Lets frames run after the production appears, before the drag looks up the
                    // first job's panel.
                    GameDriver.Frames(3);
                    Drag(() => StaffPhoto(hired), () => Named("_EmployeePanel0_Photo"));
                    // Job 0 on the server's production step must hold a worker before the
                    // free-worker check.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<ProductionStep>(Popup<WritersPopup>().Room.Production).Workers[0].Object != null), "the worker on the job");
                    // A worker on a job is no longer free on the server.
                    Assert.False(GameDriver.OnGameThread(() => OnServer<Station>(MyStation).FreeEmployees.Any(w => w.Id == hired)));
                    Dispatch(new ChangeSpeedMessage(10));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<Worker>(Staff(hired)).IsWorking), "the worker at work", 60000);
                    // The role's job is read on the server once the worker is at work.
                    Assert.Equal(JobType.Writer, GameDriver.OnGameThread(() => OnServer<Worker>(Staff(hired)).GenderRole.Job));
                    Dispatch(new ChangeSpeedMessage(0));

                    // The job message puts a worker of the staff (from the start table) on the second job.
                    Dispatch(GameDriver.OnGameThread(() => new ProductionJobAssignmentMessage(Staff("guy1"), (ProductionRoom)Popup<WritersPopup>().Room, 1)));
                    // Job index 1 on the server must hold the server's copy of guy1.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<ProductionStep>(Popup<WritersPopup>().Room.Production).Workers[1].Object == OnServer<Worker>(Staff("guy1"))), "the second worker on the job");
                    Dispatch(new ChangeSpeedMessage(10));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => OnServer<Worker>(Staff("guy1")).IsWorking), "the second worker at work", 60000);
                    Dispatch(new ChangeSpeedMessage(0));
                    // Both jobs are filled, so the server counts exactly two workers.
                    Assert.Equal(2, GameDriver.OnGameThread(() => OnServer<ProductionStep>(Popup<WritersPopup>().Room.Production).WorkerCount));

                    // Hide and show a worker: the server's flag, which the client follows on the worker's floor.
                    Dispatch(GameDriver.OnGameThread(() => new ChangeWorkerVisibilityMessage(Staff("guy2"), false)));
                    // Each poll reads the server's own visibility flag through ShownByServer.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => !ShownByServer(Staff("guy2"))), "the worker hidden");
                    Dispatch(GameDriver.OnGameThread(() => new ChangeWorkerVisibilityMessage(Staff("guy2"), true)));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ShownByServer(Staff("guy2"))), "the worker shown");

                    // Fire: a free worker dragged from the PDA onto the cubefarm's trashcan, and confirmed.
                    OpenRoom("cubefarm");
                    // guy2 is free, never having been put on a job, so it can be dragged to the
                    // trashcan.
                    Drag(() => StaffPhoto("guy2"), () => Find(c => c.Name.EndsWith("_ecPanel_Trashcan") && Under<CubefarmPopup>(c)));
                    Click("_OkButton");
                    // The client staff must drop guy2 before the server is checked.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => !MyStation.Employees.Any(w => w.Id == "guy2")), "the worker fired");
                    // No station on the server keeps guy2, and the server's worker pool holds it
                    // again.
                    Assert.False(GameDriver.OnGameThread(() => Server.Stations.Any(st => st.Employees.Any(w => w.Id == "guy2"))));
                    Assert.Contains("guy2", GameDriver.OnGameThread(() => Server.WorkerPool.Workers.Select(w => w.Id).ToArray()));
                });
                // Close is true only if the game thread ended within its 30-second join.
                Assert.True(host.Close());
                // The game's log for this host must contain no line marked "*ERROR*".
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}
