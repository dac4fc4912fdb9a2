/*
 * Drives a running game through its economy rooms and checks the station's money, inventory,
 * archive and bank state after each step. Each fact runs inside a GameHost, and afterwards asserts
 * that the host closes and that its log holds no *ERROR*. Game state is read through
 * GameDriver.OnGameThread. Purchases and sales are sent as the item move or copy messages a drag
 * and drop would dispatch, by a reflective call to the assembly's Dispatcher. Clicks go to the
 * centre of controls found by a depth-first search of the visible GUIs. The clock is frozen at
 * speed 0 between steps and advanced with RunToDay.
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
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.MadGui;
using Xunit;
using G = Seltalia.Crazytv.GameState.Game;

namespace Seltalia.Tests.Game
{
    // Jobs 6, 7, 8 and the archive: each starts from its room's popup in a running game (tutorial 0, mission 1 for the ads),
    // and the user's drags and clicks go through the Miyagi input manager.
    public class EconomyTests
    {
        private static Station Station { get { return G.Instance.GetLocalPlayer().Station; } }
        private static Schedule Today { get { return Station.Channels[0].ScheduleOfToday; } }
        /// <summary>
        /// Cached on first read and never reset, so it keeps pointing at the same contract after
        /// that contract leaves the inventory. The advertising fact relies on this when it checks
        /// payments.
        /// </summary>
        private static AdvertisingContract contract;
        private static AdvertisingContract Contract { get { return contract ?? (contract = Inventory.OfType<AdvertisingContract>().First()); } }
        private static Inventory Inventory { get { return G.Instance.GetLocalPlayer().Avatar.Inventory; } }

        /// <summary>
        /// Searches visible GUIs depth first, children in reverse list order, and skips an
        /// invisible control together with its whole subtree. It returns the first control the
        /// predicate accepts and fails the fact when none matches.
        /// </summary>
        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            deep = c => !c.Visible ? null : match(c) ? c : c.Controls.Reverse().Select(deep).FirstOrDefault(r => r != null);
            BaseControl found = GuiManager.Singleton.Guis.Where(g => g.Visible).SelectMany(g => g.Controls.Reverse()).Select(deep).FirstOrDefault(r => r != null);
            Assert.True(found != null, "no such control");
            return found;
        }

        /// <summary>
        /// Walks from the control itself up through its parents, so a control of type T counts as
        /// being under itself.
        /// </summary>
        private static bool Under<T>(BaseControl c)
        {
            for (; c != null; c = c.Parent) if (c is T) return true;
            return false;
        }

        /// <summary>
        /// The control's rectangle is read and acted on at its centre on the game thread. Two
        /// frames then pass so the input is handled before the caller checks the outcome.
        /// </summary>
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
            // The Dispatcher type is fetched by its full name, and its static Dispatch is invoked
            // with a null target. Callers run Move on the game thread. copy picks ItemCopyMessage
            // in place of ItemMoveMessage.
            var data = new DragDropData(from, item, null) { To = to };
            int player = G.Instance.GetLocalPlayer().ObjectId;
            Message message = copy ? new ItemCopyMessage(player, data) : new ItemMoveMessage(player, data);
            typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message });
        }

        private static T Popup<T>() where T : class
        {
            // Null when no popup is open or when the open popup is of another type.
            return ClientMain.ModeGame.CurrentPopup as T;
        }

        private static void StartGame()
        {
            GameDriver.OnGameThread(() => ClientMain.App.StartSingleplayerGame(new GameSettings("tutorial_0", GameSettings.DifficultyEnum.Easy)));
            // Waits until the mode proxy has switched to ModeGame, checking each time on the game
            // thread.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
            // The clock stands still, so no broadcast changes the money between the steps.
            Send(new ChangeSpeedMessage(0));
        }

        private static void OpenRoom(string type)
        {
            GameDriver.OnGameThread(() =>
            {
                // The archive is looked up on the local station's floor and every other room type
                // on the neutral station's floor; the first room of that type is shown.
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
            // Speed 40 runs the clock until WorkDay reaches the given day, with a larger allowance
            // of 180000 for the wait. Speed 0 then freezes it again so the following reads are
            // stable.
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
            // Close must report success before the log file is read.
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
            // ECONOMY_HOME is handed to GameHost unchanged.
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    StartGame();
                    OpenRoom("broker");
                    Assert.NotNull(GameDriver.OnGameThread(() => Popup<AuctionPopup>()));
                    // Each purchase is checked against the money read just before it, and the
                    // money is then re-read as the baseline for the next purchase.
                    int money = GameDriver.OnGameThread(() => Station.Money);
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Programs[0], p.Programs.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) == 1, "the telecast in the inventory");
                    WaitMoney(money, true); money = GameDriver.OnGameThread(() => Station.Money);

                    // The right arrow turns the auction to its concepts view, which is checked
                    // before a concept is moved.
                    Click(c => c is Button && c.Name.EndsWith("_ArrowRight") && Under<AuctionPopup>(c));
                    Assert.Equal(AuctionView.Concepts, GameDriver.OnGameThread(() => Popup<AuctionPopup>().View));
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Concepts[0], p.Concepts.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Concept>().Count()) == 1, "the concept in the inventory");
                    WaitMoney(money, true); money = GameDriver.OnGameThread(() => Station.Money);

                    int staff = GameDriver.OnGameThread(() => Station.Employees.Count);
                    // The worker goes into the station's employee collection rather than the
                    // inventory, so the staff count must grow by one.
                    GameDriver.OnGameThread(() => { var p = Popup<AuctionPopup>(); Move(p.Employees[0], p.Employees.CollectionId, Station.Employees.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.Employees.Count) == staff + 1, "the worker on the staff");
                    WaitMoney(money, true); money = GameDriver.OnGameThread(() => Station.Money);

                    // Selling: the telecast goes from the inventory back onto the auction's list.
                    GameDriver.OnGameThread(() => Move(Inventory.OfType<Telecast>().First(), Inventory.CollectionId, Popup<AuctionPopup>().Programs.CollectionId));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) == 0, "the telecast sold");
                    WaitMoney(money, false);

                    // Without the money the offers' icons turn inactive, so they can't be dragged (DragDropData).
                    Send(new IncreaseMoneyMessage(-GameDriver.OnGameThread(() => Station.Money)));
                    // Subtracting the money read just before leaves exactly zero.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.Money) == 0, "no money");
                    // Two frames let the panels refresh their icons before Active is read.
                    GameDriver.Frames(2);
                    Assert.False(GameDriver.OnGameThread(() => ((ItemPanel)Find(c => c is ConceptPanel && Under<AuctionPopup>(c))).Icon.Active));
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void SignedAdOfferIsScheduledAndPaidOrPenalisedByItsTerms()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    // Mission 1 gives the station a movie and a show to put the spots in.
                    GameDriver.OnGameThread(() =>
                    {
                        // Unlike StartGame, this creates the mission game directly, initialising
                        // the walkable room meshes first, and then sets the mode itself.
                        RoomData.InitAllWalkableMeshes();
                        ClientMain.App.CreateSinglePlayerGame(new GameSettings("mission_1", GameSettings.DifficultyEnum.Medium));
                        ClientMain.ModeProxy.SetMode<ModeGame>();
                    });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
                    Send(new ChangeSpeedMessage(0));
                    OpenRoom("adagency");
                    // The mouse on an offer shows its contract's overlay.
                    GameDriver.OnGameThread(() =>
                    {
                        // An icon qualifies only when GetControlAt returns it for a point 8 pixels
                        // inside its corner. The mouse therefore lands on the icon itself and not
                        // on a control drawn over it.
                        Position p = Find(c => c.Name.EndsWith("_Icon") && c.Parent is AdPanel && Under<AdAgencyPopup>(c) && GuiManager.Singleton.GetControlAt(c.Rectangle.Location + new Position(8, 8)) == c).Rectangle.Location;
                        GameDriver.MouseMove(ClientMain.ModeProxy, p.X + 8, p.Y + 8);
                    });
                    Assert.True(GameDriver.OnGameThread(() => GuiManager.Singleton.Guis.Any(g => g.ToolTip != null && g.ToolTip.Window.Visible && g.ToolTip.Window.Controls.Any(c => c is AdContractOverlay))));
                    int contracts = GameDriver.OnGameThread(() => Station.AdvertisingContracts.Count);
                    // The offer with the smallest time limit is signed, so its end day, reached
                    // later with RunToDay, comes as early as possible.
                    GameDriver.OnGameThread(() => { var p = Popup<AdAgencyPopup>(); Move(p.AdOffers.OrderBy(o => o.Advertisement.TimeLimit).First(), p.AdOffers.CollectionId, Inventory.CollectionId); });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<AdvertisingContract>().Count()) == 1, "the contract in the inventory");
                    Assert.Equal(contracts + 1, GameDriver.OnGameThread(() => Station.AdvertisingContracts.Count));
                    Click(c => c.Name.EndsWith("_CloseButton") && Under<AdAgencyPopup>(c));

                    // Its spots go into the movie's and the series' breaks and air at the day's broadcasts.
                    Send(new SchedulerAddTelecast(Today, Today.Slots[0].Time, Station.ArchiveTelecasts.First(t => t is Movie)));
                    Send(new SchedulerAddTelecast(Today, Today.Slots[4].Time, Station.ArchiveTelecasts.First(t => t is Show)));
                    // The mission's own contract airs in the show, so it is paid and no other penalty falls.
                    Send(new SchedulerAddTelecast(Today, Today.Slots[7].Time, Station.ArchiveTelecasts.First(t => t is Series)));
                    // Three frames let the three telecasts land in the schedule before spots are
                    // added to their slots.
                    GameDriver.Frames(3);
                    // The signed contract's spot goes into slots 0 and 7, and slot 4 gets the
                    // station's other contract.
                    Send(new SchedulerAddAdvertising(Today, Today.Slots[0].Time, Contract.Advertisement));
                    Send(new SchedulerAddAdvertising(Today, Today.Slots[7].Time, Contract.Advertisement));
                    Send(new SchedulerAddAdvertising(Today, Today.Slots[4].Time, Station.AdvertisingContracts.First(c => c != Contract).Advertisement));
                    // Counts the day's entries that carry the signed contract's advertisement;
                    // both spots must be in place before the clock runs.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Today.GetTelecastsIterator().Count(t => t.Advertisement == Contract.Advertisement)) == 2, "two spots scheduled");
                    RunToDay(2);
                    // After the first day's broadcasts the contract must have an evaluated status.
                    Assert.NotEqual(AdvertisingContract.EvalStatus.Unset, GameDriver.OnGameThread(() => Contract.LastShowStatus));

                    // At its time limit it is paid when its spots reached their viewers, else penalised.
                    int end = GameDriver.OnGameThread(() => Contract.GetEndOfContract());
                    int value = GameDriver.OnGameThread(() => Contract.Advertisement.Value), penalty = GameDriver.OnGameThread(() => Contract.Advertisement.Penalty);
                    // The income already booked for signed advertisements is the baseline for the
                    // check after the contract ends.
                    int paid = GameDriver.OnGameThread(() => Station.Stats.MoneyStats.Income[MoneyIncreaseReason.AdvertisementSigned].Values.Sum());
                    RunToDay(end + 1);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<AdvertisingContract>().Count()) == 0, "the contract ended");
                    // No broadcasts left means every spot aired. With value 500 and penalty 200, a
                    // completed contract gives income paid+500 and no failure outgo. An unfinished
                    // one leaves income at paid and books 200 as outgo.
                    bool done = GameDriver.OnGameThread(() => Contract.Advertisement.Broadcasts) == 0;
                    Assert.Equal(done ? paid + value : paid, GameDriver.OnGameThread(() => Station.Stats.MoneyStats.Income[MoneyIncreaseReason.AdvertisementSigned].Values.Sum()));
                    Assert.Equal(done ? 0 : penalty, GameDriver.OnGameThread(() => Station.Stats.MoneyStats.Outgo[MoneyDecreaseReason.AdvertisementFailed].Values.Sum()));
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
                    // Both moves are dispatched before the wait, and the count reaches two once
                    // both purchases have landed.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.Count) == 2, "two items in the inventory");
                    // Disposing the popup closes the auction before the archive is opened.
                    GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup.Dispose());

                    OpenRoom("archive");
                    Assert.Equal(20, GameDriver.OnGameThread(() => Station.GetArchiveCapacity()));
                    // The vacuum button empties the whole inventory into the archive: one telecast
                    // and one concept.
                    Click(c => c is Button && c.Name.EndsWith("_Vacuum") && Under<ArchivePopup>(c));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.Count) == 0, "the inventory emptied");
                    Assert.Equal(1, GameDriver.OnGameThread(() => Station.ArchiveTelecasts.Count));
                    Assert.Equal(1, GameDriver.OnGameThread(() => Station.ArchiveConcepts.Count));

                    // Back: a drag out of the archive copies the telecast into the inventory.
                    GameDriver.OnGameThread(() => Move(Station.ArchiveTelecasts[0], Station.ArchiveTelecasts.CollectionId, Inventory.CollectionId, true));
                    // Because the move was a copy, the archive keeps its telecast while a telecast
                    // appears in the inventory.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) == 1, "the telecast back in the inventory");

                    // The inventory's list set again (its setter clears the drop target and enables it anew): a drag
                    // of the archived telecast onto it copies the telecast once.
                    Click(c => c.Name == "Inventory" && Under<PDA>(c));
                    GameDriver.OnGameThread(() => ((InventoryPanel)Find(c => c is InventoryPanel)).Elements = Inventory);
                    // The press lands on the archived telecast's icon, found by the object id in
                    // the icon's name.
                    Mouse(c => c.Name.EndsWith(Station.ArchiveTelecasts[0].ObjectId + "_Icon") && Under<ArchivePopup>(c), (im, x, y) => { im.InjectMouseMoved(x, y, false); im.InjectMousePressed(MouseButton.Left); });
                    Mouse(c => c is InventoryPanel, (im, x, y) => { im.InjectMouseMoved(x, y, true); im.InjectMouseReleased(MouseButton.Left); });
                    // Once the count reaches two, five more frames must bring no further copy, so
                    // the count stays exactly two.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()) >= 2, "the telecast copied again");
                    GameDriver.Frames(5);
                    Assert.Equal(2, GameDriver.OnGameThread(() => Inventory.OfType<Telecast>().Count()));
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void BankLendsAndTakesAnInvestmentWithInterestAtDayEnd()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("ECONOMY_HOME")))
            {
                host.Run(() =>
                {
                    StartGame();
                    OpenRoom("bank");
                    int money = GameDriver.OnGameThread(() => Station.Money);
                    // Half the slider and the cash register: the credit is paid out at once.
                    Click(c => c.Name.EndsWith("credit_bottomPanelcreditSlider_ProgressBar"));
                    // The cash register confirms the credit chosen on the slider.
                    Click(c => c.Name.EndsWith("credit_bottomPanel_cashRegister"));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.NextCreditVolume) > 0, "a credit");
                    int credit = GameDriver.OnGameThread(() => Station.NextCreditVolume);
                    // The money must rise by exactly NextCreditVolume.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.Money) == money + credit, "the credit paid out");
                    Click(c => c.Name.EndsWith("investement_bottomPanelcreditSlider_ProgressBar"));
                    Click(c => c.Name.EndsWith("investement_bottomPanel_cashRegister"));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.NextInvestmentVolume) > 0, "an investment");
                    int investment = GameDriver.OnGameThread(() => Station.NextInvestmentVolume);
                    Click(c => c.Name.EndsWith("_CloseButton") && Under<BankPopup>(c));
                    RunToDay(2);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.CurrentInvestmentVolume) == investment, "the investment made");
                    Assert.Equal(credit, GameDriver.OnGameThread(() => Station.CurrentCreditVolume));
                    // Interest 5% on the credit, 2% on the investment, which is paid in at day end and comes back a day later.
                    Assert.Equal(credit / 20 + investment, GameDriver.OnGameThread(() => Station.Stats.StatsOfToday.Outgo[MoneyDecreaseReason.BankCosts]));
                    RunToDay(3);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.CurrentInvestmentVolume) == 0, "the investment back");
                    // An investment of 4000 yields 80 on the day it comes back.
                    Assert.Equal(investment / 50, GameDriver.OnGameThread(() => Station.Stats.StatsOfToday.Income[MoneyIncreaseReason.InterestYield]));

                    // More credit on top of the first: closing the popup reports only the amount newly borrowed.
                    int borrowed = 0;
                    ConditionCollection probe;
                    // The parsed borrow() condition serves as a probe: its StatusChanged handler
                    // stores the value the event reports.
                    ConditionParser.TryParse("borrow()", out probe);
                    probe.StatusChanged += (c, a) => borrowed = a.ConditionCompareObject.Info.Value;
                    // The server event manager's private defaultEvents listener and that
                    // listener's private conditions list are both reached by reflection.
                    var events = (System.Collections.Generic.List<ConditionCollection>)typeof(ConditionListener).GetField("conditions", BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(typeof(GameEventManager.ServerEventManager).GetField("defaultEvents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameEventManager.ServerInstance));
                    // The list is changed only while the lock on the server's gameState object is
                    // held; the probe is removed the same way once the event has been seen.
                    GameDriver.OnGameThread(() => { lock (ClientMain.App.Server.gameState) events.Add(probe); });
                    OpenRoom("bank");
                    GameDriver.OnGameThread(() =>
                    {
                        Rectangle r = Find(c => c.Name.EndsWith("credit_bottomPanelcreditSlider_ProgressBar")).Rectangle;
                        // A click at three quarters of the slider's width, past the earlier
                        // half-way click, asks for more credit.
                        GuiManager.Singleton.InputManager.Click(r.X + r.Width * 3 / 4, r.Y + r.Height / 2);
                    });
                    GameDriver.Frames(2);
                    Click(c => c.Name.EndsWith("credit_bottomPanel_cashRegister"));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Station.NextCreditVolume) > credit, "more credit");
                    Click(c => c.Name.EndsWith("_CloseButton") && Under<BankPopup>(c));
                    // borrowed stays 0 until the probe fires when the popup closes.
                    GameDriver.WaitFor(() => borrowed != 0, "the borrow event");
                    GameDriver.OnGameThread(() => { lock (ClientMain.App.Server.gameState) events.Remove(probe); });
                    // A first credit of 10000 raised to 15000 must report 5000.
                    Assert.Equal(GameDriver.OnGameThread(() => Station.NextCreditVolume) - credit, borrowed);
                });
                AssertLogClean(host);
            }
        }
    }
}
