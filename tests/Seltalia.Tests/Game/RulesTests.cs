using System.Linq;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Xunit;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// A new game as the App creates it on a LocalServer from its GameSettings: the server's state
    /// comes from the mission's and the default init tables, and the client's copy follows it.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void NewMissionGetsItsStationsWorkersTelecastsAndContractFromTheInitTables()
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
                    GameDriver.OnGameThread(() =>
                    {
                        var server = ClientMain.App.Server.gameState;
                        Assert.Equal(GameSettings.Instance.Stations.Count, server.Stations.Count);
                        Station mine = server.Stations[0];
                        // init_workers (named by their rows): two on the first floor, six (floor 0) offered at the auction
                        Assert.Equal(new[] { "guy1", "guy2" }, mine.Employees.Select(w => w.Id).Where(id => id.StartsWith("guy")).OrderBy(id => id).ToArray());
                        Assert.Equal(6, server.AuctionManager.OfferedEmployees.Count);
                        // mission_1's init_products and init_advertisements
                        Assert.Equal(new[] { TelecastType.Movie, TelecastType.Series, TelecastType.Show }, mine.ArchiveTelecasts.Select(t => t.TopLevelCategory).OrderBy(t => t.ToString()).ToArray());
                        Assert.Equal("ad_category_1", mine.ArchiveAdvertisingContracts.Single().Advertisement.NameId);
                        // the client's copy of its station
                        Station copy = ClientMain.App.gameState.GetLocalPlayer().Station;
                        Assert.Equal(mine.ArchiveTelecasts.Count, copy.ArchiveTelecasts.Count);
                        Assert.Equal(mine.Money, copy.Money);
                    });
                });
                Assert.True(host.Close());
            }
        }
    }
}
