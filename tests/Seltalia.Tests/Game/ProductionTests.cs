/*
 * Drives a custom single-player game through its GUI and client messages, then checks results on
 * the game thread and, for pausing, in the local server's game state. BuildRooms starts the game,
 * lays three corridors and places each requested room at the first valid spot. The production test
 * carries one item through the writers' room, studio, post-production and newsroom. For each room
 * it opens the popup, starts a step by click or drag, assigns the free staff, pauses and resumes,
 * waits for the result and drags it to the inventory. The research test starts, finishes, refuses
 * and aborts techs in the same way. Each test ends by closing the host and requiring a log without
 * "*ERROR*".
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
    /// Production and research (jobs 10, 11) in a custom single-player game with the rooms built
    /// as StaffTests builds them: each step is started, paused and resumed from its room's popup,
    /// worked by the station's two starting employees, and its result dragged to the inventory.
    /// </summary>
    public class ProductionTests
    {
        /// <summary>
        /// Cast of the local player's station, read here only from inside game-thread callbacks.
        /// </summary>
        private static Station MyStation { get { return (Station)ClientMain.App.Player.Station; } }

        /// <summary>
        /// Runs f against the local server's game state while holding that state object's lock.
        /// CallSimulatedServerMethod takes an action, so the result is captured in r and returned
        /// after the call.
        /// </summary>
        private static T OnServer<T>(Func<Seltalia.Crazytv.GameState.Game, T> f)
        {
            var server = ClientMain.App.Server;
            lock (server.gameState)
            {
                T r = default(T);
                Seltalia.Util.Threading.ThreadManager.ThreadParam.CallSimulatedServerMethod(() => r = f(server.gameState));
                return r;
            }
        }

        private static void StartCustomGame()
        {
            // One human slot gets a name, logo and station name id before stations, players and
            // the goal are filled from the slots. Walkable meshes are initialised before the game
            // is created and the mode is switched.
            GameDriver.OnGameThread(() =>
            {
                var settings = new GameSettings("default", GameSettings.DifficultyEnum.Easy);
                settings.PlayerSlots[0].PlayerSlotType = GameSettings.PlayerSlotType.human;
                settings.PlayerSlots[0].PlayerName = "Player name";
                settings.PlayerSlots[0].StationLogo = "matt_tv";
                settings.PlayerSlots[0].StationNameId = "station_name_matt_tv";
                settings.PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal();
                RoomData.InitAllWalkableMeshes();
                ClientMain.App.CreateSinglePlayerGame(settings);
                ClientMain.ModeProxy.SetMode<ModeGame>();
            });
            // The mode switch is checked on the game thread and polled until it has taken effect.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
        }

        private static void BuildCorridor(int x1, int y1, int x2, int y2)
        {
            // The first TryBuildRoom starts the corridor at (x1,y1), CalculateCorridorBuild lays
            // it out to (x2,y2), and the second TryBuildRoom commits it. Only the second result is
            // asserted, and AbortBuilding then leaves build mode.
            GameDriver.OnGameThread(() =>
            {
                var builder = MyStation.RoomBuilder;
                builder.VisualizeBuildRoom("corridor", new System.Drawing.Point(x1, y1), Orientation.Ninety);
                builder.TryBuildRoom();
                builder.CalculateCorridorBuild(new System.Drawing.Point(x2, y2));
                True(builder.TryBuildRoom(), "corridor built");
                builder.AbortBuilding();
            });
            // The corridor counts as built once the client floor has a room at its end cell.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Floor.GetRoomAtCell(x2, y2) != null), "corridor to " + x2 + "," + y2);
        }

        private static void BuildRoom(string type)
        {
            // Scans the floor row by row (y outer, x inner) and tries every orientation at each
            // cell. The first place where a probe room fits is built, and TryBuildRoom's result is
            // returned. If nothing fits, false is returned and the assertion fails.
            True(GameDriver.OnGameThread(() =>
            {
                var st = MyStation;
                for (int y = 0; y < st.Floor.FloorSideLength; y++)
                    for (int x = 0; x < st.Floor.FloorSideLength; x++)
                        foreach (Orientation o in Enum.GetValues(typeof(Orientation)))
                        {
                            // The probe exists only so HasValidLocation can test the placement; it
                            // is disposed before the loop moves on or builds.
                            var probe = new Room(st, type, new System.Drawing.Point(x, y), o, true);
                            bool ok = st.Floor.HasValidLocation(probe);
                            probe.Dispose();
                            if (!ok) continue;
                            st.RoomBuilder.VisualizeBuildRoom(type, new System.Drawing.Point(x, y), o);
                            bool built = st.RoomBuilder.TryBuildRoom();
                            // Build mode is left whether or not the room was built.
                            st.RoomBuilder.AbortBuilding();
                            return built;
                        }
                return false;
            }), type + " built");
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Floor.GetRandomRoom(type) != null), type + " built");
        }

        private static void Send(Func<Message> message)
        {
            // The Dispatcher type is looked up by name in the assembly that defines Message, and
            // its static Dispatch is invoked by reflection. The message factory is called inside
            // the game-thread callback, so the message is made from game state on that thread.
            // Three frames then let the message be handled.
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message() }));
            GameDriver.Frames(3);
        }

        private static void Click(Func<BaseControl> control)
        {
            // The control is resolved on the game thread, must be visible, and is clicked at its
            // centre. Integer division rounds down: X=100 and Width=51 click at x=125.
            GameDriver.OnGameThread(() =>
            {
                BaseControl c = control();
                True(c != null && c.IsVisibleDeep, "a visible control to click");
                var r = c.Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        private static BaseControl Find(BaseControl root, Func<BaseControl, bool> match)
        {
            // Depth-first pre-order search: the root is tested first, then each child subtree in
            // order. Select is lazy, so the search stops at the first hit, and null is returned
            // when nothing matches.
            if (match(root)) return root;
            return root.Controls.Select(c => Find(c, match)).FirstOrDefault(c => c != null);
        }

        private static T Field<T>(object o, string name)
        {
            // Walks up the type hierarchy because GetField with NonPublic and Instance does not
            // return private fields declared on base classes. Throws if no class in the chain
            // declares the field.
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new Exception("no field " + name);
        }

        private static void Is<T>(T expected, T actual, string what)
        {
            // Uses object.Equals, so two nulls are equal; the message shows both values.
            if (!Equals(expected, actual))
                throw new Exception(what + ": expected " + expected + ", got " + actual);
        }

        private static void True(bool condition, string what)
        {
            if (!condition)
                throw new Exception("Not so: " + what);
        }

        private static void OpenPopup(string type)
        {
            // With one room built per type, GetRandomRoom returns that room.
            GameDriver.OnGameThread(() => ClientMain.ModeGame.ShowRoomPopup(MyStation.Floor.GetRandomRoom(type), false));
        }

        private static ProductionStep Production(string type)
        {
            // Null while the room has no production step, which State reports as "none". The cast
            // throws if the room is not a ProductionRoom.
            return ((ProductionRoom)MyStation.Floor.GetRandomRoom(type)).Production;
        }

        // The free staff go to the production's worker slots as the job assignment message sets them.
        private static void AssignFreeWorkers(string type)
        {
            // Example: 2 free employees and 3 worker slots give 2 assignments, to slots 0 and 1.
            int count = GameDriver.OnGameThread(() => Math.Min(MyStation.FreeEmployees.Count, ((ProductionRoom)MyStation.Floor.GetRandomRoom(type)).Production.WorkerSlots));
            for (int i = 0; i < count; i++)
            {
                // Copy of i for the lambdas, which run later inside Send and WaitFor.
                int index = i;
                Send(() => new ProductionJobAssignmentMessage(MyStation.FreeEmployees.First(), (ProductionRoom)MyStation.Floor.GetRandomRoom(type), index));
                // Waiting for the count to reach index+1 ensures each assignment is applied before
                // the next one picks a free employee.
                GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ((ProductionRoom)MyStation.Floor.GetRandomRoom(type)).Production.WorkerCount == index + 1), "worker " + index + " in the " + type);
            }
        }

        private static void Drag(Func<BaseControl> from, Func<BaseControl> to)
        {
            // Moves to the source's centre, presses the left button, moves to the target's centre
            // with the button flagged held, and releases there. Both controls must be visible.
            GameDriver.OnGameThread(() =>
            {
                BaseControl a = from(), b = to();
                True(a != null && a.IsVisibleDeep && b != null && b.IsVisibleDeep, "visible controls to drag between");
                var im = GuiManager.Singleton.InputManager;
                im.InjectMouseMoved(a.Rectangle.X + a.Rectangle.Width / 2, a.Rectangle.Y + a.Rectangle.Height / 2, false);
                im.InjectMousePressed(MouseButton.Left);
                im.InjectMouseMoved(b.Rectangle.X + b.Rectangle.Width / 2, b.Rectangle.Y + b.Rectangle.Height / 2, true);
                im.InjectMouseReleased(MouseButton.Left);
            });
            GameDriver.Frames(3);
        }

        private static BaseControl Inventory
        {
            // The PDA's InventoryPanel, found by type and used as the drop target.
            get { return Find(ClientMain.ModeGame.Pda, c => c is InventoryPanel); }
        }

        private static T Area<T>() where T : ProductionArea
        {
            // Reads the current popup's private productionArea field and casts it to the requested
            // subtype; the cast throws if the popup holds another kind of area.
            return (T)Field<ProductionArea>(ClientMain.ModeGame.CurrentPopup, "productionArea");
        }

        private static string State(string type)
        {
            // Snapshot of quality, points, pause flag and worker count. The "none" result is what
            // the tests wait for once a room has been emptied.
            return GameDriver.OnGameThread(() => { var p = Production(type); return p == null ? "none" : "q=" + p.CurrentQuality + "/" + p.MaxQuality + " pts=" + p.Points + "/" + p.MaxPoints + " paused=" + p.IsPaused + " wc=" + p.WorkerCount; });
        }

        // Pauses and resumes the production with the popup's play switch.
        private static void PauseAndResume(string type)
        {
            // A new production starts paused, so the first click starts it, the second pauses it
            // and the third resumes it.
            Click(() => ((ProductionPopup)ClientMain.ModeGame.CurrentPopup).Menubar_PlaySwitch);
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => !Production(type).IsPaused), type + " running");
            Click(() => ((ProductionPopup)ClientMain.ModeGame.CurrentPopup).Menubar_PlaySwitch);
            // The pause must reach the server as well. The room's ObjectId is read on the game
            // thread, and the same object is then looked up in the server's state.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production(type).IsPaused) && OnServer(g => ((ProductionRoom)g.GetObject(GameDriver.OnGameThread(() => MyStation.Floor.GetRandomRoom(type).ObjectId))).Production.IsPaused), type + " paused");
            Click(() => ((ProductionPopup)ClientMain.ModeGame.CurrentPopup).Menubar_PlaySwitch);
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => !Production(type).IsPaused), type + " running again");
        }

        /// <summary>
        /// The corridors run from (9,6) to (9,1), then west to (1,1) and east to (18,1). The rooms
        /// are placed only after the corridors exist.
        /// </summary>
        private static void BuildRooms(params string[] types)
        {
            StartCustomGame();
            BuildCorridor(9, 6, 9, 1);
            BuildCorridor(8, 1, 1, 1);
            BuildCorridor(10, 1, 18, 1);
            foreach (string type in types)
                BuildRoom(type);
        }

        [Fact]
        public void ConceptIsWrittenProducedPostProducedAndNewsAreMade()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    BuildRooms("writersroom", "studio", "postproduction", "newsroom");
                    // Both starting employees must be free before any assignment.
                    Is(2, GameDriver.OnGameThread(() => MyStation.FreeEmployees.Count), "free staff");
                    Send(() => new ChangeSpeedMessage(10));

                    // Writers' room: the icon opens the genre panel, a show genre starts a concept.
                    OpenPopup("writersroom");
                    Click(() => Area<WriterProductionArea>().Icon);
                    // Picks the first visible GenrePanel whose concept's telecast is a Show.
                    Click(() => Find(Field<WriterGenrePanel>(ClientMain.ModeGame.CurrentPopup, "genrePanel"), c => c is GenrePanel && c.IsVisibleDeep && ((GenrePanel)c).Concept.Telecast is Show));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("writersroom") != null), "a concept production");
                    True(GameDriver.OnGameThread(() => Production("writersroom").IsPaused), "a new production waits paused");
                    AssignFreeWorkers("writersroom");
                    PauseAndResume("writersroom");
                    // Quality 3 is the result later checked as the concept's rating; this wait
                    // gets a 120000 timeout.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("writersroom").CurrentQuality == 3), "the concept's third star", 120000);
                    // The concept goes from the result slot to the inventory.
                    Click(() => Find(ClientMain.ModeGame.Pda, c => c.Name == "Inventory"));
                    OpenPopup("writersroom");
                    Drag(() => Area<WriterProductionArea>().BottomConceptPanel.Icon, () => Inventory);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.OfType<Concept>().Any()), "the concept in the inventory");
                    // The room is free once its production step is gone.
                    GameDriver.WaitFor(() => State("writersroom") == "none", "the writers' room free again");
                    Is(3, GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.OfType<Concept>().Single().Rating.Value), "the concept's rating");

                    // Studio: the concept from the inventory becomes a telecast, made by the director and the show host.
                    OpenPopup("studio");
                    // The inventory item is the first visible control whose name ends in "_Icon"
                    // and does not contain "empty". The Single calls below require exactly one
                    // item of each kind.
                    Drag(() => Find(Inventory, c => c.Name != null && c.Name.EndsWith("_Icon") && c.IsVisibleDeep && !c.Name.Contains("empty")), () => Area<StudioProductionArea>().TopConceptPanel.Icon);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("studio") != null), "a studio production");
                    AssignFreeWorkers("studio");
                    PauseAndResume("studio");
                    // The studio's end is detected by its worker count falling to zero.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("studio").WorkerCount == 0), "the telecast made", 120000);
                    OpenPopup("studio");
                    Drag(() => Area<StudioProductionArea>().BottomProgramPanel.Icon, () => Inventory);
                    GameDriver.WaitFor(() => State("studio") == "none", "the studio free again");
                    Is(3, GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.OfType<Show>().Single().Rating.Value), "the show's rating");
                    // The studio uses up the concept it was given.
                    True(GameDriver.OnGameThread(() => !ClientMain.App.Player.Avatar.Inventory.OfType<Concept>().Any()), "the concept used up");

                    // Post-production: the show gets one star more.
                    OpenPopup("postproduction");
                    Drag(() => Find(Inventory, c => c.Name != null && c.Name.EndsWith("_Icon") && c.IsVisibleDeep && !c.Name.Contains("empty")), () => Area<PostProductionArea>().TopProgramPanel.Icon);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("postproduction") != null), "a post-production");
                    AssignFreeWorkers("postproduction");
                    PauseAndResume("postproduction");
                    // Post-production ends when the telecast is flagged as post-produced and no
                    // worker remains.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ((PostProduction)Production("postproduction")).Telecast.IsPostProduced && Production("postproduction").WorkerCount == 0), "the show post-produced", 120000);
                    OpenPopup("postproduction");
                    Drag(() => Area<PostProductionArea>().BottomProgrammPanel.Icon, () => Inventory);
                    GameDriver.WaitFor(() => State("postproduction") == "none", "the post-production room free again");
                    // The rating rises from 3 to 4.
                    Is(4, GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.OfType<Show>().Single().Rating.Value), "the post-produced show's rating");

                    // Newsroom: opening it starts a news production; a snippet fills it.
                    OpenPopup("newsroom");
                    // Opening the popup alone creates the news production.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("newsroom") != null), "a news production");
                    // A snippet from the list on the left goes to the first slot (each of the three lies inside the popup).
                    Drag(() => ((NewsfeedPanel)Find(Field<ListPanel>(ClientMain.ModeGame.CurrentPopup, "archiveList"), c => c is NewsfeedPanel && c.IsVisibleDeep)).Icon, () => Area<NewsProductionArea>().FirstPanel.Icon);
                    // Only non-null snippet slots are counted, so exactly one filled slot is
                    // expected after one drag.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ((NewsProduction)Production("newsroom")).News.Snippets.Count(n => n != null) == 1), "a news snippet");
                    AssignFreeWorkers("newsroom");
                    PauseAndResume("newsroom");
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Production("newsroom").CurrentQuality > 0 && Production("newsroom").WorkerCount == 0), "the news made", 120000);
                    OpenPopup("newsroom");
                    Drag(() => Area<NewsProductionArea>().BottomNewsPanel.Icon, () => Inventory);
                    GameDriver.WaitFor(() => State("newsroom") == "none", "the newsroom free again");
                    True(GameDriver.OnGameThread(() => ClientMain.App.Player.Avatar.Inventory.OfType<News>().Single().Rating.Value > 0), "rated news in the inventory");
                });
                // Close must succeed and the log must hold no "*ERROR*".
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        private static ResearchRoom Lab { get { return (ResearchRoom)MyStation.Floor.GetRandomRoom("research"); } }

        // The tech's panel in the research list, paged to with the list's arrow as a user does.
        private static BaseControl TechIcon(TechData.TechType type)
        {
            // Looks up to five times for a visible ResearchPanel with the tech type, clicking the
            // list's right arrow after each miss. Throws if the tech never shows up.
            for (int i = 0; i < 5; i++)
            {
                var panel = GameDriver.OnGameThread(() => (ResearchPanel)Find(ClientMain.ModeGame.CurrentPopup, c => c is ResearchPanel && c.IsVisibleDeep && ((ResearchPanel)c).Tech.TechType == type));
                if (panel != null)
                    return panel.Icon;
                Click(() => Find(ClientMain.ModeGame.CurrentPopup, c => c is Button && ((Button)c).MaterialSchemeName == "Menubar_RightArrow"));
            }
            throw new Exception("no research panel for " + type);
        }

        private static void DragTech(TechData.TechType type)
        {
            var icon = TechIcon(type);
            // The icon is found once before the drag; the drop target is the popup's private
            // researchIcon field.
            Drag(() => icon, () => Field<BaseControl>(ClientMain.ModeGame.CurrentPopup, "researchIcon"));
        }

        [Fact]
        public void ResearchCompletesAndUnlocksAbortsAndRefusesAFinishedTech()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    BuildRooms("research");
                    Send(() => new ChangeSpeedMessage(10));
                    OpenPopup("research");
                    // Money and worker velocity are recorded before anything is researched, so the
                    // effects below can be compared with them.
                    long money = GameDriver.OnGameThread(() => (long)MyStation.Money);
                    float velocity = GameDriver.OnGameThread(() => MyStation.TechTree.modifyValue(TechData.Modifier.workers_velocity));

                    // Faster workers: dropped on the research slot it starts, is paid, and after its time raises the tech level.
                    DragTech(TechData.TechType.speedup_workers);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Lab.CurrentResearchTech != null), "research started");
                    // Starting the research deducts 20000 at once.
                    Is(money - 20000, GameDriver.OnGameThread(() => (long)MyStation.Money), "money after paying the research");
                    // Level 1 together with an empty research slot marks the end of the research.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.TechTree.getTechLevel(TechData.TechType.speedup_workers) == 1 && Lab.CurrentResearchTech == null), "research finished", 120000);
                    True(GameDriver.OnGameThread(() => MyStation.TechTree.modifyValue(TechData.Modifier.workers_velocity)) > velocity, "workers walk faster");

                    // At its last level the tech has no successor: its icon is inactive and can't be dropped.
                    DragTech(TechData.TechType.speedup_workers);
                    GameDriver.Frames(10);
                    True(GameDriver.OnGameThread(() => Lab.CurrentResearchTech == null), "no research of a finished tech");

                    // A bigger archive is started and aborted: no level is gained.
                    DragTech(TechData.TechType.bigger_archive);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Lab.CurrentResearchTech != null), "second research started");
                    Send(() => new AbortResearchMessage(Lab));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Lab.CurrentResearchTech == null), "research aborted");
                    // Twenty frames pass before the level is checked, so a late level gain would
                    // still show up.
                    GameDriver.Frames(20);
                    Is((byte)0, GameDriver.OnGameThread(() => MyStation.TechTree.getTechLevel(TechData.TechType.bigger_archive)), "archive tech level");
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}
