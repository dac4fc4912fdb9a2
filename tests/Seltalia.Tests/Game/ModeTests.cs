/*
 * Tests of pausing, the in-game menu, returning to the main menu and the developers' edit mode in
 * a running tutorial game. Keys go through the main form's protected OnKeyDown and OnKeyUp, called
 * by reflection. Mouse events are sent the same way, with the system cursor first moved to the
 * event's point. GUI entries are clicked through the GUI's own input manager. The edit test builds
 * a kitchen, waits for its steam to settle, and finds where the steam shows on screen. It then
 * drags the steam, checks undo and redo against the effect table, and restores the table file
 * afterwards. Each test ends with AssertLogClean.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Miyagi.Controls;
using Miyagi.Core;
using Mogre;
using Point = System.Drawing.Point;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.MadGui.Controls;
using Xunit;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Pause, the in-game menu and the developers' edit mode in a running tutorial game.
    /// </summary>
    public class ModeTests
    {
        /// <summary>
        /// Searches depth first and returns a matching control before looking into its children, or
        /// null when nothing matches. deep is declared as null first so that the lambda can call
        /// itself.
        /// </summary>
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
                Assert.NotNull(control);
                var r = control.Rectangle;
                // Clicks through the GUI's input manager at the control's centre, bypassing the
                // form's mouse handlers. Any exception is rethrown with its full text.
                try { GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2); }
                catch (Exception e) { throw new Exception(e.ToString()); }
            });
            GameDriver.Frames(2);
        }

        private static void ClickMenuItem(string captionId)
        {
            // The localized caption is looked up first, then the visible FunLabel showing it is
            // clicked.
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc[captionId]);
            Click(c => c is FunLabel && c.Text == text);
        }

        // A key as the main form passes it on (to the console and the mode proxy).
        private static void Key(Keys key)
        {
            GameDriver.OnGameThread(() =>
            {
                // Calls the exact OnKeyDown(KeyEventArgs) and OnKeyUp(KeyEventArgs) overloads in
                // that order. The TargetInvocationException is unwrapped so that the game's own
                // exception text shows.
                foreach (string method in new[] { "OnKeyDown", "OnKeyUp" })
                    try { typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(KeyEventArgs) }, null).Invoke(ClientMain.MainForm, new object[] { new KeyEventArgs(key) }); }
                    catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
            });
            GameDriver.Frames(2);
        }

        private static string Mode()
        {
            return GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode.GetType().Name);
        }

        private static void StartTutorial()
        {
            // Opens the tutorial popup, clicks the first tutorial's play switch, then waits for
            // ModeGame.
            ClickMenuItem("menu_main_tutorial");
            Click(c => c.Name != null && c.Name.Contains("_Tutorial1") && c.Name.EndsWith("_PlaySwitch"));
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
        }

        private static long GameTime()
        {
            return GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.GameTime);
        }

        private static void AssertLogClean(GameHost host)
        {
            Assert.True(host.Close());
            string log = File.ReadAllText(host.LogFile);
            int error = log.IndexOf("*ERROR*");
            // If the log has an error, the failure message holds up to 600 characters from it: an
            // error at 900 in a 1000-character log gives the last 100.
            Assert.True(error < 0, error < 0 ? null : log.Substring(error, System.Math.Min(600, log.Length - error)));
        }

        [Fact]
        public void PauseAndInGameMenuStopTheGameAndQuitToTheMainMenuFromWhichANewGameStarts()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    StartTutorial();
                    GameDriver.Frames(20);
                    Key(Keys.P);
                    Assert.Equal("ModePause", Mode());
                    // Game time must not move over 30 frames while paused, then must go on after a
                    // second P.
                    long paused = GameTime();
                    GameDriver.Frames(30);
                    Assert.Equal(paused, GameTime());
                    Key(Keys.P);
                    Assert.Equal("ModeGame", Mode());
                    GameDriver.WaitFor(() => GameTime() > paused, "the game time to go on");

                    Key(Keys.Escape);
                    Assert.Equal("ModeMenuInGame", Mode());
                    // The in-game menu freezes game time too, and Continue restarts it.
                    long inMenu = GameTime();
                    GameDriver.Frames(30);
                    Assert.Equal(inMenu, GameTime());
                    ClickMenuItem("menu_main_continue");
                    Assert.Equal("ModeGame", Mode());
                    GameDriver.WaitFor(() => GameTime() > inMenu, "the game time to go on");

                    Key(Keys.Escape);
                    // Load and Save both open a LoadSavePopup and Options an OptionPopup; each
                    // popup must close with its close button before the next entry is tried.
                    foreach (var entry in new[] { Tuple.Create("menu_main_load", typeof(LoadSavePopup)), Tuple.Create("menu_main_save", typeof(LoadSavePopup)), Tuple.Create("menu_main_options", typeof(OptionPopup)) })
                    {
                        ClickMenuItem(entry.Item1);
                        Assert.Equal(entry.Item2, GameDriver.OnGameThread(() => ClientMain.ModeProxy.GetMode<ModeMenuInGame>().CurrentPopup.GetType()));
                        Click(c => c.Name == "menu main popup_CloseButton");
                        Assert.Null(GameDriver.OnGameThread(() => ClientMain.ModeProxy.GetMode<ModeMenuInGame>().CurrentPopup));
                    }
                    ClickMenuItem("menu_main_back_to_menu");
                    // Leaving for the main menu asks first; after OK, no server and no game
                    // instance remain.
                    Click(c => c.Name != null && c.Name.EndsWith("_Confirmation_BottomPanel_Buttons_OkButton"));
                    Assert.Equal("ModeMenu", Mode());
                    Assert.Null(GameDriver.OnGameThread(() => ClientMain.App.Server));
                    Assert.Null(GameDriver.OnGameThread(() => Seltalia.Crazytv.GameState.Game.Instance));
                    // A new tutorial started after the return must run its own clock.
                    StartTutorial();
                    long restarted = GameTime();
                    GameDriver.WaitFor(() => GameTime() > restarted, "the new game's time to go on");
                });
                AssertLogClean(host);
            }
        }

        private static void Mouse(string method, MouseButtons button, Point at)
        {
            GameDriver.OnGameThread(() =>
            {
                // The cursor is moved to the event's point, so anything reading the cursor
                // position sees the same place as the event.
                Cursor.Position = ClientMain.MainForm.PointToScreen(at);
                try { typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null).Invoke(ClientMain.MainForm, new object[] { new MouseEventArgs(button, 1, at.X, at.Y, 0) }); }
                catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
            });
            GameDriver.Frames(2);
        }

        private static ParticleSystem Steam()
        {
            // Looks through the scene's particle systems for the one whose UserObject is
            // "kitchen_steam", and returns null if none is there. It is only called on the game
            // thread.
            var it = ClientMain.App.Scene.SceneManager.GetMovableObjectIterator("ParticleSystem");
            while (it.MoveNext())
                if (Equals(((ParticleSystem)it.Current).UserObject, "kitchen_steam"))
                    return (ParticleSystem)it.Current;
            return null;
        }

        private static Vector3 SteamPosition()
        {
            // Position is the node's place relative to its parent, which is what the edit moves
            // and the table stores.
            return GameDriver.OnGameThread(() => Steam().ParentSceneNode.Position);
        }

        private static string EffectTable()
        {
            // Only the path of the file the table was loaded from is kept, through the out
            // parameter.
            return GameDriver.OnGameThread(() => { string path; Seltalia.Crazytv.GameState.GameSettings.Instance.LoadDataTable("triggered_effect_room.csv", out path); return path; });
        }

        // The steam's saved place as the game reads it back from the table.
        private static Vector3 SavedSteamPosition()
        {
            return GameDriver.OnGameThread(() =>
            {
                var table = Seltalia.Crazytv.GameState.GameSettings.Instance.LoadDataTable("triggered_effect_room.csv");
                // Reads the x, y and z columns of the kitchen_steam row.
                return new Vector3(table.GetFloat("x", "kitchen_steam"), table.GetFloat("y", "kitchen_steam"), table.GetFloat("z", "kitchen_steam"));
            });
        }

        [Fact]
        public void EditModePicksAndMovesTheKitchenSteamUndoesRedoesAndSavesItsPlace()
        {
            // The development setting makes F11 and F12 switch into the editing modes.
            using (var host = new GameHost(null, "Development.enabled = true"))
            {
                host.Run(() =>
                {
                    StartTutorial();
                    // A kitchen, built as the build menu does, is the room with an effect.
                    GameDriver.OnGameThread(() =>
                    {
                        var builder = ClientMain.App.Player.Station.RoomBuilder;
                        int side = builder.Floor.FloorSideLength;
                        // Tries every floor cell with all four orientations. With i/4 as the cell,
                        // a side of 5 and i = 23 give cell 5, point (0, 1) and orientation 3. The
                        // first place TryBuildRoom accepts ends the loop.
                        for (int i = 0; i < side * side * 4; i++)
                        {
                            builder.VisualizeBuildRoom("kitchen", new Point(i / 4 % side, i / 4 / side), (Seltalia.Crazytv.GameState.Orientation)(i % 4));
                            if (builder.TryBuildRoom())
                            {
                                // the build menu ends its preview, whose own steam would stay beside the room's
                                builder.AbortBuilding();
                                return;
                            }
                        }
                        throw new Exception("no place for a kitchen");
                    });
                    // Waits up to 20000 for a steam system with live particles.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Steam() != null && Steam().NumParticles > 0), "the kitchen's steam", 20000);
                    // The kitchen's visual, steam and all, is made again on the first update of its mesh
                    // after it was made; the pick waits for a steam that lasts 60 frames.
                    GameDriver.WaitFor(() =>
                    {
                        ParticleSystem steam = GameDriver.OnGameThread(() => Steam());
                        GameDriver.Frames(60);
                        return GameDriver.OnGameThread(() => ReferenceEquals(Steam(), steam) && steam.NumParticles > 0);
                    }, "the kitchen's steam to stay", 20000);
                    string table = EffectTable();
                    // The table's text is kept so that the finally block can undo the saved edit,
                    // even when an assertion fails.
                    string original = File.ReadAllText(table);
                    try
                    {
                        // The camera centres on the steam's world position so that the steam is on
                        // screen.
                        GameDriver.OnGameThread(() => ClientMain.ModeGame.CenterCameraAt(Steam().ParentSceneNode._getDerivedPosition()));
                        Key(Keys.F11);
                        Assert.Equal("ModeEdit", Mode());
                        // Where the steam shows on the screen, through the camera's view and projection.
                        Point at = GameDriver.OnGameThread(() =>
                        {
                            Camera camera = ClientMain.Ogre.Viewport.Camera;
                            // View then projection gives coordinates from -1 to 1, since Ogre's
                            // matrix-times-vector divides by w. y is flipped because screen y
                            // grows downward: on a 1280 x 800 window, (0, 0) maps to (640, 400).
                            Vector3 p = camera.ProjectionMatrix * (camera.GetViewMatrix() * Steam().ParentSceneNode._getDerivedPosition());
                            return new Point((int)((p.x + 1) / 2 * ClientMain.App.Width), (int)((1 - p.y) / 2 * ClientMain.App.Height));
                        });
                        Vector3 start = SteamPosition();
                        // A hover, a press, a drag 20 pixels to the right and a release move the
                        // picked steam.
                        Mouse("OnMouseMove", MouseButtons.None, at);
                        Mouse("OnMouseDown", MouseButtons.Left, at);
                        Mouse("OnMouseMove", MouseButtons.Left, new Point(at.X + 20, at.Y));
                        Mouse("OnMouseUp", MouseButtons.Left, new Point(at.X + 20, at.Y));
                        Vector3 moved = SteamPosition();
                        Assert.True((moved - start).Length > 1, "moved " + start + " -> " + moved);
                        // The move is written to the table at once.
                        Assert.Equal(moved, SavedSteamPosition());

                        // Ctrl+Z undoes the move in both the scene and the table, and Ctrl+Shift+Z
                        // redoes it.
                        Key(Keys.Z | Keys.Control);
                        Assert.Equal(start, SteamPosition());
                        Assert.Equal(start, SavedSteamPosition());
                        Key(Keys.Z | Keys.Control | Keys.Shift);
                        Assert.Equal(moved, SteamPosition());
                        Assert.Equal(moved, SavedSteamPosition());

                        // F10 leaves edit mode for the game.
                        Key(Keys.F10);
                        Assert.Equal("ModeGame", Mode());
                        // the particle editor entered from the game goes back to it
                        Key(Keys.F12);
                        Assert.Equal("ModeParticleEditor", Mode());
                        Key(Keys.F10);
                        Assert.Equal("ModeGame", Mode());
                    }
                    finally
                    {
                        File.WriteAllText(table, original);
                    }
                });
                AssertLogClean(host);
            }
        }
    }
}
