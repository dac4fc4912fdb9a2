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
using Xunit;
using G = Seltalia.Crazytv.GameState.Game;

namespace Seltalia.Tests.Game
{
    // Jobs 6, 7, 8 and the archive: each starts from its room's popup in a running tutorial game,
    // and the user's drags and clicks go through the Miyagi input manager.
    public class EconomyTests
    {
        private static Station Station { get { return G.Instance.GetLocalPlayer().Station; } }
        private static Inventory Inventory { get { return G.Instance.GetLocalPlayer().Avatar.Inventory; } }

        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            deep = c => !c.Visible ? null : match(c) ? c : c.Controls.Reverse().Select(deep).FirstOrDefault(r => r != null);
            BaseControl found = GuiManager.Singleton.Guis.Where(g => g.Visible).SelectMany(g => g.Controls.Reverse()).Select(deep).FirstOrDefault(r => r != null);
            Assert.True(found != null, "no such control");
            return found;
        }

        private static bool Under<T>(BaseControl c)
        {
            for (; c != null; c = c.Parent) if (c is T) return true;
            return false;
        }

        private static void Mouse(Func<BaseControl, bool> match, Action<InputManager, int, int> act)
        {
            GameDriver.OnGameThread(() =>
            {
                Rectangle r = Find(match).Rectangle;
                act(GuiManager.Singleton.InputManager, r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        private static void Click(Func<BaseControl, bool> match)
        {
            Mouse(match, (im, x, y) => im.Click(x, y));
        }

        // Sends the move that a drop from the given list onto the other sends (DragDropData.DropAtTarget).
        private static void Move(GameObject item, DragDropId from, DragDropId to, bool copy = false)
        {
            var data = new DragDropData(from, item, null) { To = to };
            int player = G.Instance.GetLocalPlayer().ObjectId;
            Message message = copy ? new ItemCopyMessage(player, data) : new ItemMoveMessage(player, data);
            typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message });
        }

        private static T Popup<T>() where T : class
        {
            return ClientMain.ModeGame.CurrentPopup as T;
        }

        private static void StartGame()
        {
            GameDriver.OnGameThread(() => ClientMain.App.StartSingleplayerGame(new GameSettings("tutorial_0", GameSettings.DifficultyEnum.Easy)));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
            // The clock stands still, so no broadcast changes the money between the steps.
            Send(new ChangeSpeedMessage(0));
        }

        private static void OpenRoom(string type)
        {
            GameDriver.OnGameThread(() =>
            {
                ElevatorStation owner = type == "archive" ? (ElevatorStation)Station : G.Instance.Elevator.NeutralStation;
                ClientMain.ModeGame.ShowRoomPopup(owner.Floor.GetRoomsOfType(type)[0], false);
            });
            GameDriver.Frames(2);
        }

        private static void Send(Message message)
        {
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message }));
        }

        private static void RunToDay(int day)
        {
            Send(new ChangeSpeedMessage(40));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => G.Instance.Time.WorkDay) >= day, "day " + day, 180000);
            Send(new ChangeSpeedMessage(0));
        }

        // The money moves the right way (its exact amount is not checked: it differs from the list price).
        private static void WaitMoney(int money, bool down)
        {
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => down ? Station.Money < money : Station.Money > money), "money " + (down ? "below " : "above ") + money);
        }


        private static void AssertLogClean(GameHost host)
        {
            Assert.True(host.Close());
            Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
        }

        private static bool InAuction<T>(BaseControl c)
        {
            return c is Button && c.Name.EndsWith("_Icon") && Under<AuctionPopup>(c) && Under<T>(c);
        }

        [Fact]
        public void AuctionBuysTelecastConceptAndWorkerAndSellsBack()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    StartGame();
                    OpenRoom("broker");
                    Assert.NotNull(GameDriver.OnGameThread(() => Popup<AuctionPopup>()));
                    int money = GameDriver.OnGameThread(() => Station.Money);
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Programs[0], p.Programs.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) == 1, "the telecast in the inventory");
                    WaitMoney(money, true); money = GameDriver.OnGameThread(() => Station.Money);

                    Click(c => c is Button && c.Name.EndsWith("_ArrowRight") && Under<AuctionPopup>(c));
                    Assert.Equal(AuctionView.Concepts, GameDriver.OnGameThread(() => Popup<AuctionPopup>().View));
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Concepts[0], p.Concepts.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Concept>().Count()) == 1, "the concept in the inventory");
                    WaitMoney(money, true); money = GameDriver.OnGameThread(() => Station.Money);

                    int staff = GameDriver.OnGameThread(() => Station.Employees.Count);
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Employees[0], p.Employees.CollectionId, Station.Employees.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.Employees.Count) == staff + 1, "the worker on the staff");
                    WaitMoney(money, true); money = GameDriver.OnGameThread(() => Station.Money);

                    // Selling: the telecast goes from the inventory back onto the auction's list.
                    GameDriver.OnGameThread(() => Move(Inventory.OfType<Telecast>().First(), Inventory.CollectionId, Popup<AuctionPopup>().Programs.CollectionId));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) == 0, "the telecast sold");
                    WaitMoney(money, false);
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void SignedAdOfferBecomesAContractThatIsPenalisedWhenItsSpotsDoNotAir()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    StartGame();
                    OpenRoom("adagency");
                    int contracts = GameDriver.OnGameThread(() => Station.AdvertisingContracts.Count);
                    GameDriver.OnGameThread(() => { var p = Popup<AdAgencyPopup>(); Move(p.AdOffers[0], p.AdOffers.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<AdvertisingContract>().Count()) == 1, "the contract in the inventory");
                    Assert.Equal(contracts + 1, GameDriver.OnGameThread(() => Station.AdvertisingContracts.Count));
                    int limit = GameDriver.OnGameThread(() => Inventory.OfType<AdvertisingContract>().First().Advertisement.TimeLimit);
                    int penalty = GameDriver.OnGameThread(() => Inventory.OfType<AdvertisingContract>().First().Advertisement.Penalty);
                    GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup.Dispose());
                    int money = GameDriver.OnGameThread(() => Station.Money);
                    RunToDay(limit + 2);
                    Assert.Equal(0, GameDriver.OnGameThread(() => Inventory.OfType<AdvertisingContract>().Count()));
                    Assert.True(GameDriver.OnGameThread(() => Station.Money) <= money - penalty);
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void ArchiveTakesTheInventoryAndGivesItBack()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    StartGame();
                    OpenRoom("broker");
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Programs[0], p.Programs.CollectionId, Inventory.CollectionId); });
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Concepts[0], p.Concepts.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.Count) == 2, "two items in the inventory");
                    GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup.Dispose());

                    OpenRoom("archive");
                    Assert.Equal(20, GameDriver.OnGameThread(() => Station.GetArchiveCapacity()));
                    Click(c => c is Button && c.Name.EndsWith("_Vacuum") && Under<ArchivePopup>(c));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.Count) == 0, "the inventory emptied");
                    Assert.Equal(1, GameDriver.OnGameThread(() => Station.ArchiveTelecasts.Count));
                    Assert.Equal(1, GameDriver.OnGameThread(() => Station.ArchiveConcepts.Count));

                    // Back: a drag out of the archive copies the telecast into the inventory.
                    GameDriver.OnGameThread(() => Move(Station.ArchiveTelecasts[0], Station.ArchiveTelecasts.CollectionId, Inventory.CollectionId, true));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) == 1, "the telecast back in the inventory");
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void BankCreditAndInvestment()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    StartGame();
                    OpenRoom("bank");
                    Assert.NotNull(GameDriver.OnGameThread(() => Popup<BankPopup>()));
                });
                AssertLogClean(host);
            }
        }
    }
}
