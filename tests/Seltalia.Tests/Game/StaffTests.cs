using System;
using System.IO;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Xunit;
using Orientation = Seltalia.Crazytv.GameState.Orientation;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Staff, production and research (jobs 9, 10, 11) in a custom single-player game: the rooms
    /// are built as the PDA's build mode builds them, and each room's popup is opened as the avatar
    /// entering the room opens it.
    /// </summary>
    public class StaffTests
    {
        private static readonly string[] Rooms = { "cubefarm", "writersroom", "studio", "postproduction", "newsroom", "research" };

        private static Station MyStation { get { return (Station)ClientMain.App.Player.Station; } }

        // A custom game as the game creation popup sets it up for one human player, started on a local server.
        private static void StartCustomGame()
        {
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
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
        }

        // A corridor from one cell to another: a first click sets its start, a second its end; a built one ends the build mode.
        private static void BuildCorridor(int x1, int y1, int x2, int y2)
        {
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
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Floor.GetRoomAtCell(x2, y2) != null), "corridor to " + x2 + "," + y2);
        }

        // The room at the first free place whose door meets a corridor, turned as the right mouse button turns it.
        private static void BuildRoom(string type)
        {
            Assert.True(GameDriver.OnGameThread(() =>
            {
                var st = MyStation;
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
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => MyStation.Floor.GetRandomRoom(type) != null), type + " built");
        }

        private static void BuildStaffRooms()
        {
            BuildCorridor(9, 6, 9, 1);
            BuildCorridor(8, 1, 1, 1);
            BuildCorridor(10, 1, 18, 1);
            foreach (string type in Rooms)
                BuildRoom(type);
        }

        [Fact]
        public void StaffProductionAndResearchRoomsAreBuiltAndTheirPopupsOpen()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartCustomGame();
                    BuildStaffRooms();
                    foreach (string type in Rooms)
                    {
                        Assert.True(GameDriver.OnGameThread(() =>
                        {
                            Room room = MyStation.Floor.GetRandomRoom(type);
                            ClientMain.ModeGame.ShowRoomPopup(room, false);
                            return ClientMain.ModeGame.CurrentPopup != null && ClientMain.ModeGame.CurrentPopup.Visible;
                        }), type);
                        GameDriver.Frames(3);
                        GameDriver.OnGameThread(() => ClientMain.ModeGame.DeletePopup());
                    }
                });
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}
