/*
 * Starts the tutorial from the main menu and acts only through input. GUI controls are found by
 * name suffix and clicked at their centre. Floor cells are clicked by placing the cursor and
 * calling the main form's protected mouse handlers. OnServer reads the local server's state on the
 * game thread under the state's lock, so results are checked on both client and server. One test
 * builds, refuses, demolishes and pays for rooms. The other walks the avatar, opens popups by
 * entering rooms and rides the elevators.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Miyagi.Controls;
using Miyagi.Core;
using Mogre;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Xunit;
using GameState = Seltalia.Crazytv.GameState.Game;
using Point = System.Drawing.Point;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Job 5 in a started tutorial: the player's floor has the reception at (8,8), corridors at
    /// (7..9,11) and (9,7), the archive and the executive office; the avatar stands at (8,9).
    /// Cells are clicked on screen where the game's camera shows them, as a user does.
    /// </summary>
    public class RoomTests
    {
        /// <summary>
        /// The kitchen then covers the cells (6..7, 9..10), which the demolition check tests one by
        /// one.
        /// </summary>
        private static readonly Point KitchenCell = new Point(6, 9); // turned twice, its door meets the corridor (7,11)

        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            // The lambda is declared as null first so it can call itself. It searches depth-first
            // and returns the first control that matches.
            Func<BaseControl, BaseControl> deep = null;
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            // Searches the top-level controls of all GUIs in order.
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        private static BaseControl Named(string end)
        {
            // Only visible controls count, and the suffix is compared ordinally.
            return Find(c => c.IsVisibleDeep && c.Name != null && c.Name.EndsWith(end, StringComparison.Ordinal));
        }

        // Clicks the visible control whose name ends so, in the middle of its bounds.
        private static void Click(string nameEnd)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = Named(nameEnd);
                Assert.NotNull(control);
                var r = control.Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        // Scrolls the list holding the control with the mouse wheel until the control is inside the list.
        private static void ScrollTo(string nameEnd)
        {
            // Up to 20 wheel steps, one frame each. The loop stops once the control's top and
            // bottom both lie inside the nearest ListPanel above it. A missing control throws,
            // because Named returns null.
            for (int i = 0; i < 20 && GameDriver.OnGameThread(() =>
            {
                var r = Named(nameEnd).Rectangle;
                BaseControl list = Named(nameEnd);
                while (!(list is ListPanel))
                    list = list.Parent;
                if (r.Y >= list.Rectangle.Y && r.Y + r.Height <= list.Rectangle.Bottom)
                    return false;
                // The mouse is placed inside the list, near its bottom-left, so the wheel event
                // goes to that list.
                GuiManager.Singleton.InputManager.InjectMouseMoved(list.Rectangle.X + 10, list.Rectangle.Bottom - 10);
                // Scrolls by +120 when the control is above the list, otherwise by -120. Example:
                // a list spanning 100..400 and a control at y=450 gives -120.
                GuiManager.Singleton.InputManager.InjectMouseWheelMoved(r.Y < list.Rectangle.Y ? 120 : -120);
                return true;
            }); i++)
                GameDriver.Frames(1);
        }

        private static void OnForm(string handler, EventArgs args)
        {
            // Finds the protected On<handler> method declared on Control and invokes it on the
            // main form. Reflection dispatches virtually, so the form's own override runs, as if
            // Windows had raised the event.
            typeof(Control).GetMethod("On" + handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ClientMain.MainForm, new object[] { args });
        }

        // Points the mouse at the cell, lets the game pick the cell under it, and clicks there through the main window.
        private static void ClickCell(Point cell, MouseButtons button = MouseButtons.Left)
        {
            // The first step only moves the mouse, so the game can pick the cell under it during
            // the next two frames. The second step presses and releases at the same point.
            GameDriver.OnGameThread(() =>
            {
                Point p = GameDriver.CellOnScreen(cell);
                Cursor.Position = ClientMain.MainForm.PointToScreen(p);
                OnForm("MouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            });
            GameDriver.Frames(2);
            GameDriver.OnGameThread(() =>
            {
                Point p = GameDriver.CellOnScreen(cell);
                OnForm("MouseDown", new MouseEventArgs(button, 1, p.X, p.Y, 0));
                OnForm("MouseUp", new MouseEventArgs(button, 1, p.X, p.Y, 0));
            });
            GameDriver.Frames(2);
        }

        // Runs the function on the game state of the local server, as its thread does.
        private static T OnServer<T>(Func<T> function)
        {
            // Unlike the helper in the production tests, this one enters the game thread itself
            // before taking the server lock.
            return GameDriver.OnGameThread(() =>
            {
                T result = default(T);
                lock (ClientMain.App.Server.gameState)
                    Seltalia.Util.Threading.ThreadManager.ThreadParam.CallSimulatedServerMethod(() => result = function());
                return result;
            });
        }

        private static Player Me { get { return GameState.Instance.GetLocalPlayer(); } }

        private static void WaitForAvatarAt(Point cell)
        {
            // Both the cell and a finished path are required, so an avatar merely passing the cell
            // doesn't count.
            GameDriver.WaitFor(() => OnServer(() => Me.Avatar.CellPosition == cell && Me.Avatar.Agent.PathFinished), "the avatar at " + cell, 20000);
        }

        private static void StartTutorial()
        {
            // The menu entry is matched by its localised text, looked up by key on the game
            // thread.
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc["menu_main_tutorial"]);
            GameDriver.OnGameThread(() =>
            {
                var r = Find(c => c.IsVisibleDeep && c is Seltalia.Crazytv.MadGui.Controls.FunLabel && c.Text == text).Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
            GameDriver.OnGameThread(() =>
            {
                // The play switch of the first tutorial entry.
                var r = Find(c => c.IsVisibleDeep && c.Name != null && c.Name.Contains("_Tutorial1") && c.Name.EndsWith("_PlaySwitch")).Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
            GameDriver.Frames(5);
        }

        // Picks the kitchen in the PDA's build view, turns it twice and places it.
        private static void BuildKitchen(Point cell)
        {
            // The Rooms tab is clicked only when the kitchen button isn't visible yet. The two
            // right clicks turn the kitchen and the left click places it.
            if (GameDriver.OnGameThread(() => Named("_kitchen_Panel_button") == null))
                Click("Rooms");
            ScrollTo("_kitchen_Panel_button");
            Click("_kitchen_Panel_button");
            ClickCell(cell, MouseButtons.Right);
            ClickCell(cell, MouseButtons.Right);
            ClickCell(cell);
        }

        private static Point? KitchenOnClient()
        {
            // The first kitchen's cell on the client, or null when there is none.
            return GameDriver.OnGameThread(() => Me.Station.Floor.Rooms.Where(r => r.RoomTypeId == "kitchen").Select(r => (Point?)r.CellPosition).FirstOrDefault());
        }

        private static void AssertLogClean(GameHost host)
        {
            Assert.True(host.Close());
            Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
        }

        [Fact]
        public void RoomsAreBuiltRefusedAndRemoved()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartTutorial();
                    int money = OnServer(() => Me.Station.Money);
                    int price = GameDriver.OnGameThread(() => Room.GetBuildingCosts("kitchen"));

                    BuildKitchen(KitchenCell);
                    GameDriver.WaitFor(() => KitchenOnClient() != null, "the kitchen on the client");
                    Assert.Equal(KitchenCell, KitchenOnClient());
                    // (7,10) is a kitchen cell other than its origin, so this checks that the room
                    // spans its whole area on the server.
                    Assert.Equal("kitchen", OnServer(() => Me.Station.Floor.GetRoomAtCell(7, 10).RoomTypeId));
                    Assert.Equal("walkablemesh_kitchenA.mesh", OnServer(() => Me.Station.Floor.GetRoomAtCell(KitchenCell).WalkableMesh.fileName));
                    Assert.Equal(money - price, OnServer(() => Me.Station.Money));
                    // The client's money has to catch up with the server's.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Me.Station.Money) == money - price, "the client's money");

                    ScrollTo("_Demolish_Panel_button");
                    Click("_Demolish_Panel_button");
                    ClickCell(KitchenCell);
                    Click("_Confirm_Demolish_Room_BottomPanel_Buttons_OkButton");
                    GameDriver.WaitFor(() => KitchenOnClient() == null, "the kitchen gone from the client");
                    // All four cells are empty after the demolition.
                    Assert.True(OnServer(() => new[] { new Point(6, 9), new Point(7, 9), new Point(6, 10), new Point(7, 10) }.All(c => Me.Station.Floor.GetRoomAtCell(c) == null)));
                    // The kitchen's walkable mesh is also gone from the pathfinder's mesh list.
                    Assert.DoesNotContain("walkablemesh_kitchenA.mesh", OnServer(() => Me.Station.Floor.Pathfinder.GetInternalPathfinder().LogicManager.MeshList.Select(m => m.FileName).ToList()));

                    // On the reception: occupied (the kitchen is turned twice more). Escape leaves
                    // building; a walk to the corridor then shows that the server has handled
                    // everything sent before.
                    GameDriver.OnGameThread(() => OnForm("KeyDown", new KeyEventArgs(Keys.Escape)));
                    // The money is taken after Escape, so it can show that the refused kitchen
                    // cost nothing.
                    money = OnServer(() => Me.Station.Money);
                    BuildKitchen(new Point(9, 9));
                    GameDriver.OnGameThread(() => OnForm("KeyDown", new KeyEventArgs(Keys.Escape)));
                    ClickCell(new Point(9, 11));
                    WaitForAvatarAt(new Point(9, 11));
                    Assert.Null(KitchenOnClient());
                    Assert.Equal(money, OnServer(() => Me.Station.Money));

                    // A corridor is bought cell by cell, from the first click beside a corridor to the second.
                    int corridorPrice = GameDriver.OnGameThread(() => Room.GetBuildingCosts("corridor"));
                    money = OnServer(() => Me.Station.Money);
                    ScrollTo("_corridor_Panel_button");
                    Click("_corridor_Panel_button");
                    ClickCell(new Point(9, 6));
                    ClickCell(new Point(10, 5));
                    // From (9,6) to (10,5) the corridor takes three of the four cells of that
                    // square, and each cell is paid once.
                    GameDriver.WaitFor(() => OnServer(() => Me.Station.Money) == money - 3 * corridorPrice, "three corridor cells paid");
                    Assert.Equal(3, OnServer(() => new[] { new Point(9, 6), new Point(9, 5), new Point(10, 6), new Point(10, 5) }.Count(c => Me.Station.Floor.GetRoomAtCell(c)?.RoomTypeId == "corridor")));

                    // Less money than a kitchen costs: its button stays inactive, so the click on a
                    // free place walks the avatar instead.
                    OnServer(() => { Me.Station.DecreaseMoney(Me.Station.Money - price + 1, MoneyDecreaseReason.BuildingCosts); return 0; });
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Me.Station.Money == price - 1 && !Named("_kitchen_Panel_button").Active), "the kitchen button inactive");
                    ScrollTo("_kitchen_Panel_button");
                    Click("_kitchen_Panel_button");
                    ClickCell(KitchenCell);
                    // A click on the corridor (9,7) must walk the avatar, not build.
                    ClickCell(new Point(9, 7));
                    WaitForAvatarAt(new Point(9, 7));
                    Assert.Null(KitchenOnClient());
                    Assert.Null(OnServer(() => Me.Station.Floor.GetRoomAtCell(KitchenCell)));
                    Assert.Equal(price - 1, OnServer(() => Me.Station.Money));
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void TheAvatarWalksEntersRoomsAndRidesTheElevator()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartTutorial();
                    // The station's floor, used as the target of the ride home.
                    byte own = GameDriver.OnGameThread(() => Me.Station.FloorLevel);
                    ClickCell(new Point(9, 11));
                    // The path's last waypoint lies within 1 unit of (-30,0,90), the same point
                    // the avatar is later seen at on the client after reaching (9,11).
                    GameDriver.WaitFor(() => OnServer(() => Me.Avatar.Agent.AgentPath != null && Me.Avatar.Agent.AgentPath.Waypoints.Last.Value.Position.Distance(new Vector3(-30, 0, 90)) < 1), "the avatar's path");
                    var path = OnServer(() => Me.Avatar.Agent.AgentPath.Waypoints.Select(w => w.Position).ToList());
                    Assert.True(path.Count > 2);
                    // The path has more than two waypoints and starts within 1 unit of
                    // (-90,0,-30).
                    Assert.True(path.First().Distance(new Vector3(-90, 0, -30)) < 1);
                    WaitForAvatarAt(new Point(9, 11));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => new Vector3(-30, 0, 90).Distance(Me.Avatar.Location.Position) < 1), "the avatar on the client");

                    // Arriving in the executive office opens its popup.
                    ClickCell(new Point(9, 12));
                    // The popup opens once the avatar has arrived in the office; this wait gets a
                    // 20000 timeout.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup is ExecutivePopup), "the executive popup", 20000);
                    Assert.Equal("executive", OnServer(() => Me.Avatar.GetCurrentRoom().RoomTypeId));
                    // Escape is sent through the form's key handler, followed by two frames.
                    GameDriver.OnGameThread(() => OnForm("KeyDown", new KeyEventArgs(Keys.Escape)));
                    GameDriver.Frames(2);

                    // The reception's elevator takes the avatar to the lobby, and the lobby's elevator home again.
                    ClickCell(new Point(9, 9));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup is ElevatorPopup), "the elevator popup", 20000);
                    Click("_lowFloorIcon");
                    // Both the player and the scene's current station must report floor 0.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Me.FloorLevel == 0 && ClientMain.App.Scene.CurrentStation.FloorLevel == 0), "the lobby");
                    Assert.Equal(0, OnServer(() => (int)Me.FloorLevel));
                    ClickCell(new Point(12, 6));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeGame.CurrentPopup is ElevatorPopup), "the lobby's elevator popup", 20000);
                    Click("_topFloor_ElevatorFloorIcon");
                    // The player and the scene must both be back on the station's own floor.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Me.FloorLevel == own && ClientMain.App.Scene.CurrentStation.FloorLevel == own), "the own floor");
                    Assert.Equal(own, OnServer(() => Me.FloorLevel));
                });
                AssertLogClean(host);
            }
        }
    }
}
