/*
 * End-to-end tests that start two or three games through GameHost and drive them mostly through
 * their menus: hosting and joining a networked session, refusing a wrong password, kicking, the
 * kitchen speed-up, pausing while a player is gone, and chat, plus two checks that serialized
 * messages build no object of a foreign type. Each test body runs in one game's domain through
 * GameHost.Run. Every read of game state or GUI goes through GameDriver.OnGameThread, while
 * waiting (WaitFor, Frames) happens outside it so that frames keep running. The helpers find
 * Miyagi controls by predicate, click their centres and poll until a control or a state shows up.
 */
using System;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.MadGui;
using Seltalia.Network;
using Xunit;

namespace Seltalia.Tests.Game
{
    public class MultiplayerTests
    {
        // This run's sessions live on a loopback address of its own, apart from other runs on the machine.
        static MultiplayerTests()
        {
            // The static constructor runs before the first test instance exists, so the variable
            // is set before any GameHost starts a game.
            int id = System.Diagnostics.Process.GetCurrentProcess().Id;
            Environment.SetEnvironmentVariable("SELTALIA_NET_ADDRESS", "127." + (id >> 16 & 255) + "." + (id >> 8 & 255) + "." + (id & 255 | 2));
        }

        /// <summary>
        /// Depth-first search over every GUI's control tree, returning the first match in tree
        /// order, or null if none matches. A matching control is returned without looking into its
        /// children. Every caller here runs it inside OnGameThread.
        /// </summary>
        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            // Declared as null first so that the lambda on the next line can call itself through
            // the variable.
            Func<BaseControl, BaseControl> deep = null;
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        private static System.Collections.Generic.IEnumerable<BaseControl> Deep(BaseControl c) { return new[] { c }.Concat(c.Controls.SelectMany(Deep)); }

        /// <summary>
        /// Clicks the centre of the first visible match through the mode proxy, as the main window
        /// would.
        /// </summary>
        private static void Click(Func<BaseControl, bool> match)
        {
            GameDriver.OnGameThread(() =>
            {
                // A failed Assert here comes back through OnGameThread as an "On the game thread:"
                // exception, and GameHost.Run then turns it into one line of text.
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                Assert.NotNull(control);
                var r = control.Rectangle;
                // Integer centre: a rectangle at X 100, Y 40, 50 wide and 21 high is clicked at
                // (125, 50).
                GameDriver.Click(ClientMain.ModeProxy, r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            // Called outside the game thread: Frames waits on a counter that only the game thread
            // advances, so waiting on that thread would stall it until the timeout.
            GameDriver.Frames(2);
        }

        private static void ClickMenuItem(string captionId)
        {
            // The caption is fetched in the running language first, so the label is matched by its
            // shown text.
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc[captionId]);
            Click(c => c is Seltalia.Crazytv.MadGui.Controls.FunLabel && c.Text == text);
        }

        private static void WaitForControl(Func<BaseControl, bool> match, string what)
        {
            // Each poll costs one OnGameThread round trip, so the control is checked once per
            // frame at most, with a 20-second limit instead of WaitFor's default 60.
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Find(c => c.IsVisibleDeep && match(c)) != null), what, 20000);
        }

        private static void KeyDown(System.Windows.Forms.Keys key)
        {
            // Sends only the key press, with no release, unlike GameDriver.Key.
            GameDriver.OnGameThread(() => ClientMain.ModeProxy.KeyDown(new System.Windows.Forms.KeyEventArgs(key)));
        }

        // Sends a message to the server as the game's client classes do (their dispatcher is internal).
        private static void Send(Seltalia.Crazytv.GameActions.ClientToServer.Message message)
        {
            // Looks up the type and its static Dispatch method by name in the assembly that holds
            // ChangeSpeedMessage. A missing type gives a null reference on the game thread, and an
            // exception inside Dispatch comes back wrapped by Invoke. Either reaches the test
            // through OnGameThread.
            GameDriver.OnGameThread(() => typeof(ChangeSpeedMessage).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message }));
        }

        // Takes a credit as the bank popup does.
        private static void TakeCredit(int amount)
        {
            // The type is also found by name. CreateInstance passes true and the amount as the two
            // constructor arguments.
            Type type = typeof(ChangeSpeedMessage).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.BankingTransactionMessage");
            Send((Seltalia.Crazytv.GameActions.ClientToServer.Message)Activator.CreateInstance(type, true, amount));
        }

        private static void OpenServerList(string name)
        {
            // Both values are statics in this game's domain and are set before the menu click, so
            // the list opened next uses them.
            SteamNetwork.PlayerName = name;
            Seltalia.Network.Network.Port = 27115;
            ClickMenuItem("menu_main_multiplayer");
            WaitForControl(c => c is ServerPopup, "the server list");
        }

        // Waits for the popup, and for the wait dialogs over it to close.
        private static void WaitForLobby()
        {
            // First the lobby popup must be visible, then the input manager's modal dialog must be
            // gone, disposed or hidden, before the lobby takes clicks.
            WaitForControl(c => c is GameCreationPopup, "the lobby");
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() =>
            {
                Form dialog = GuiManager.Singleton.InputManager.ModalDialog;
                return dialog == null || dialog.IsDisposed || !dialog.IsVisibleDeep;
            }), "the wait dialog to close");
        }

        private static void JoinFromServerList(string name)
        {
            // Unlike ClickSessionOf, this takes the first server panel in tree order, whichever
            // session it shows.
            OpenServerList(name);
            WaitForControl(c => c.Name != null && c.Name.StartsWith("entry.in.serverlist_"), "a server entry");
            Click(c => c is ServerInformationPanel);
            Click(c => c.Name != null && c.Name.EndsWith("next") && c is Button);
        }

        // Picks the session that the named player hosts (other sessions may be up on this machine).
        private static void ClickSessionOf(string hostName)
        {
            // The host's name is read from the session's "PlayerNames_0" key. The same predicate
            // serves for the wait and for the click.
            Func<BaseControl, bool> ofHost = c => c is ServerInformationPanel && ((ServerInformationPanel)c).session.GameMode.getAdditionalKeysValue("PlayerNames_0") == hostName;
            WaitForControl(ofHost, "the session of " + hostName);
            Click(ofHost);
            Click(c => c.Name != null && c.Name.EndsWith("next") && c is Button);
        }

        private static void TypeInto(string nameEnd, string text)
        {
            // The click puts the focus in the box, so the typed keys land there.
            Click(c => c.Name != null && c.Name.EndsWith(nameEnd) && c is TextBox);
            GameDriver.OnGameThread(() => GameDriver.Type(ClientMain.ModeProxy, text));
        }

        private static string SlotOne()
        {
            // Formats player slot index 1 as type, name and password flag, e.g. "human Dave True"
            // once the guest has joined with the right password. A freed slot begins with "none".
            return GameDriver.OnGameThread(() =>
            {
                Seltalia.Crazytv.GameState.GameSettings.PlayerSlot slot = ClientMain.ModeProxy.GetMode<ModeMenu>().hostGameSettings.PlayerSlots[1];
                return slot.PlayerSlotType + " " + slot.PlayerName + " " + slot.passwordCorrect;
            });
        }

        // The guest, back in the server list, sees the dialog with the text of the given id, and closes it.
        private static void WaitForServerListDialog(string textId)
        {
            // Waits until the guest is back in the server list and a visible message box shows the
            // localized text. Whitespace is ignored on both sides, then the dialog's cancel button
            // is clicked.
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc[textId]);
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.GetMode<ModeMenu>().CurrentPopup is ServerPopup
                && Find(c => c.IsVisibleDeep && c is MessageBoxDialog && Squeeze(((MessageBoxDialog)c).InfoText) == Squeeze(text)) != null), textId);
            Click(c => c.Name != null && c.Name.EndsWith("_waitDialog_CancelButton"));
        }

        /// <summary>
        /// Drops all whitespace and treats null as empty: "a b\nc" becomes "abc".
        /// </summary>
        private static string Squeeze(string text) { return string.Concat((text ?? "").Where(ch => !char.IsWhiteSpace(ch))); }

        [Fact]
        public void TheLobbyRefusesAWrongPasswordAndTheHostCanKick()
        {
            // Each GameHost is a separate game in its own domain, and both talk over this run's
            // loopback address.
            using (var host = new GameHost())
            using (var guest = new GameHost())
            {
                host.Run(() =>
                {
                    OpenServerList("Carol");
                    // From the server list the host's "Exit" button leads into a lobby of its own.
                    Click(c => c.Name != null && c.Name.EndsWith("Exit") && c is Button);
                    WaitForLobby();
                    Click(c => c.Name != null && c.Name.EndsWith("_chkPassword"));
                    TypeInto("_password", "secret");
                    Click(c => c.Name != null && c.Name.EndsWith("_EnterTextBox"));
                    // The lobby's password is only checked once the host's settings hold it,
                    // before any guest tries.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.GetMode<ModeMenu>().hostGameSettings.Password) == "secret", "the password");
                });
                guest.Run(() =>
                {
                    OpenServerList("Dave");
                    ClickSessionOf("Carol");
                    TypeInto("_passwordText", "wrong");
                    // Return is injected through Miyagi's input manager, not the mode proxy, to
                    // confirm the password box.
                    GameDriver.OnGameThread(() => GuiManager.Singleton.InputManager.InjectKeyPressed(new Miyagi.Events.KeyEvent(ConsoleKey.Enter, 0, '\r')));
                    WaitForServerListDialog("feedback_text_44");
                });
                // The refused guest's slot must be freed before the same guest tries again.
                host.Run(() => GameDriver.WaitFor(() => SlotOne().StartsWith("none"), "the slot to be freed"));
                guest.Run(() =>
                {
                    ClickSessionOf("Carol");
                    TypeInto("_passwordText", "secret");
                    GameDriver.OnGameThread(() => GuiManager.Singleton.InputManager.InjectKeyPressed(new Miyagi.Events.KeyEvent(ConsoleKey.Enter, 0, '\r')));
                    WaitForLobby();
                });
                host.Run(() =>
                {
                    GameDriver.WaitFor(() => SlotOne() == "human Dave True", "Dave in slot 1");
                    // Opens the options of player slot 1, whose menu offers the localized "kick"
                    // entry clicked next.
                    Click(c => c.Name != null && c.Name.EndsWith("_playerOption1"));
                    string kick = GameDriver.OnGameThread(() => ClientMain.AppData.Loc["kick"]);
                    Click(c => c is Label && c.Text == kick);
                });
                guest.Run(() => WaitForServerListDialog("multiplayer_kicked_server"));
                // The kicked player's leave frees the slot again.
                host.Run(() => GameDriver.WaitFor(() => SlotOne().StartsWith("none"), "the slot to be freed"));
                // The guest closes first, then the host. Close sets the game thread to null, so
                // the later Dispose's Stop returns at once. Log lines with "*ERROR*" fail the
                // test, except those about "Missing text ''".
                foreach (var side in new[] { guest, host })
                {
                    Assert.True(side.Close());
                    Assert.DoesNotContain(File.ReadAllLines(side.LogFile), l => l.Contains("*ERROR*") && !l.Contains("Missing text ''"));
                }
            }
        }

        private static bool InGame() { return GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame); }

        private static long ServerTime() { return GameDriver.OnGameThread(() => ClientMain.App.Server.gameState.Time.GameTime); }

        // The popup type that the server sends reads back; a value of another type in its place is not built.
        [Fact]
        public void AClosePopupMessageReadsAPopupTypeAndBuildsNoOtherValue()
        {
            // Runs in the test's own domain without a game. The counter is read before and
            // compared after, so the test passes only if neither read built a Stranger.
            int built = Seltalia.Tests.Serialization.Stranger.Built;
            var stream = new MemoryStream();
            // Round trip of a valid popup type, which must read back without error.
            new Seltalia.Crazytv.GameActions.ServerToClient.ClosePopupMessage(typeof(ElevatorPopup)).Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            new Seltalia.Crazytv.GameActions.ServerToClient.ClosePopupMessage().Deserialize(new BinaryReader(stream));
            // A framed stream from Stranger in place of the type must throw.
            Assert.ThrowsAny<Exception>(() => new Seltalia.Crazytv.GameActions.ServerToClient.ClosePopupMessage().Deserialize(new BinaryReader(Seltalia.Tests.Serialization.Stranger.Framed())));
            Assert.Equal(built, Seltalia.Tests.Serialization.Stranger.Built);
        }

        // A message in the formatter's form is read with the game's own types only: an object of another type is not built.
        [Fact]
        public void TheServerBuildsNoOtherObjectFromAFormatterMessage()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    // A tutorial game on the local server gives the server something to receive
                    // messages with.
                    GameDriver.OnGameThread(() => ClientMain.App.StartSingleplayerGame(new Seltalia.Crazytv.GameState.GameSettings("tutorial_0", Seltalia.Crazytv.GameState.GameSettings.DifficultyEnum.Easy)));
                    GameDriver.WaitFor(InGame, "ModeGame");
                    int built = Seltalia.Tests.Serialization.Stranger.Built;
                    // One id byte, NetSerialized, followed by Stranger's formatter bytes, sent raw
                    // to the server.
                    byte[] message = new[] { (byte)MessageIDEnum.NetSerialized }.Concat(Seltalia.Tests.Serialization.Stranger.Formatted()).ToArray();
                    GameDriver.OnGameThread(() => ClientMain.App.SendToServer(message));
                    Send(new ChangeSpeedMessage(3));
                    // Speed 3 shows that the server read the message sent after the raw one, so
                    // that one was handled first.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Server.gameState.Time.ScaleFactor) == 3f, "the next message");
                    Assert.Equal(built, Seltalia.Tests.Serialization.Stranger.Built);
                });
            }
        }

        [Fact]
        public void TheKitchenSpeedsUpBothAndADroppedPlayerPausesTheGameUntilHeRejoins()
        {
            using (var host = new GameHost())
            using (var guest = new GameHost())
            {
                host.Run(() =>
                {
                    // The same lobby steps as the password test, without a password.
                    OpenServerList("Gina");
                    Click(c => c.Name != null && c.Name.EndsWith("Exit") && c is Button);
                    WaitForLobby();
                });
                guest.Run(() =>
                {
                    OpenServerList("Hank");
                    ClickSessionOf("Gina");
                    WaitForLobby();
                    // The guest's ready box is _checkButton1. The host waits for slot 1's Ready
                    // flag before ticking its own _checkButton0.
                    Click(c => c.Name != null && c.Name.EndsWith("_checkButton1"));
                });
                host.Run(() =>
                {
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.GetMode<ModeMenu>().hostGameSettings.PlayerSlots[1].Ready), "the guest to be ready");
                    Click(c => c.Name != null && c.Name.EndsWith("_checkButton0"));
                    // Ten frames pass between ticking ready and clicking Save.
                    GameDriver.Frames(10);
                    Click(c => c.Name != null && c.Name.EndsWith("Save") && c is Button);
                    GameDriver.WaitFor(InGame, "ModeGame");
                });
                guest.Run(() => GameDriver.WaitFor(InGame, "ModeGame"));
                // In multiplayer the time runs faster while players are in their kitchens, for both.
                host.Run(() =>
                {
                    GameDriver.OnGameThread(() =>
                    {
                        var builder = ClientMain.App.Player.Station.RoomBuilder;
                        int side = builder.Floor.FloorSideLength;
                        // Tries every cell with each of four orientations and stops at the first
                        // room that builds. With side 5, i = 22 gives i/4 = 5, so cell (0, 1) with
                        // orientation 2. If no placement builds, it throws.
                        for (int i = 0; i < side * side * 4; i++)
                        {
                            builder.VisualizeBuildRoom("kitchen", new System.Drawing.Point(i / 4 % side, i / 4 / side), (Seltalia.Crazytv.GameState.Orientation)(i % 4));
                            if (builder.TryBuildRoom())
                                return;
                        }
                        throw new Exception("no place for a kitchen");
                    });
                    // The server builds the room, so the test waits until the kitchen shows in the
                    // client's floor.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Player.Station.Floor.Rooms.Any(r => r.RoomTypeId == "kitchen")), "the kitchen");
                    Send(GameDriver.OnGameThread(() =>
                    {
                        var kitchen = ClientMain.App.Player.Station.Floor.Rooms.First(r => r.RoomTypeId == "kitchen");
                        // The message is built on the game thread, where the floor is read, and
                        // sent afterwards.
                        return new AvatarMoveMessage(kitchen.CellPosition, Mogre.Vector3.ZERO);
                    }));
                    // one of the two stations in its kitchen: 1 + 1/2 * max_speed (40)
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.ScaleFactor) == 21f, "the kitchen speed");
                });
                // The same speed must reach the guest, whose clock follows the host's server.
                guest.Run(() => GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.ScaleFactor) == 21f, "the kitchen speed"));
                // The guest drops out: the host's game stops and tells so.
                Assert.True(guest.Close());
                host.Run(() =>
                {
                    // Once the guest is closed, the host's server must pause and show a dialog.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.Server.Paused), "the pause");
                    WaitForControl(c => c is FeedbackDialog || c is DisconnectedPopup, "the disconnect dialog");
                    // A step under way when the pause came ends first.
                    System.Threading.Thread.Sleep(300);
                    // Two readings 500 ms apart must match while the game is paused.
                    long time = ServerTime();
                    System.Threading.Thread.Sleep(500);
                    Assert.Equal(time, ServerTime());
                });
                // A fresh game joins under the guest's old name. ClickSessionOf leads it straight
                // into the running game, with no lobby.
                using (var back = new GameHost())
                {
                    back.Run(() =>
                    {
                        OpenServerList("Hank");
                        ClickSessionOf("Gina");
                        GameDriver.WaitFor(InGame, "ModeGame");
                    });
                    host.Run(() =>
                    {
                        GameDriver.WaitFor(() => !GameDriver.OnGameThread(() => ClientMain.App.Server.Paused), "the game to go on");
                        long time = ServerTime();
                        // After the rejoin, the pause ends and the server's game time must move
                        // on.
                        GameDriver.WaitFor(() => ServerTime() > time, "the time to go on");
                        Click(c => c.Name == "Disconnect_OkButton");
                        // Dismissing the disconnect dialog must not pause the game again.
                        Assert.False(GameDriver.OnGameThread(() => ClientMain.App.Server.Paused));
                    });
                    // Now the host goes: the guest is told and goes back to the main menu.
                    Assert.True(host.Close());
                    back.Run(() =>
                    {
                        // With the host gone, the rejoined player sees the lost connection dialog
                        // and, after OK, the main menu.
                        WaitForControl(c => c is FeedbackDialog, "the lost connection dialog");
                        Click(c => c.Name == "Disconnect_OkButton");
                        GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeMenu), "the main menu");
                    });
                    Assert.True(back.Close());
                    // The host was closed before; this checks the logs of the rejoined player and
                    // the host.
                    foreach (var side in new[] { back, host })
                    {
                        Assert.DoesNotContain(File.ReadAllLines(side.LogFile), l => l.Contains("*ERROR*") && !l.Contains("Missing text ''"));
                    }
                }
            }
        }

        [Fact]
        public void OneHostsAnotherJoinsChatsAndBothPlayOnTheHostsServer()
        {
            // If these variables are unset, GetEnvironmentVariable returns null and each host gets
            // a temporary folder of its own.
            using (var host = new GameHost(Environment.GetEnvironmentVariable("MP_HOME_A")))
            using (var guest = new GameHost(Environment.GetEnvironmentVariable("MP_HOME_B")))
            {
                host.Run(() =>
                {
                    OpenServerList("Alice");
                    Click(c => c.Name != null && c.Name.EndsWith("Exit") && c is Button);
                    WaitForLobby();
                });
                guest.Run(() =>
                {
                    JoinFromServerList("Bob");
                    WaitForLobby();
                    // The lobby's text box takes the chat line, sent with Return.
                    Click(c => c.Name != null && c.Name.EndsWith("_EnterTextBox"));
                    GameDriver.OnGameThread(() =>
                    {
                        GameDriver.Type(ClientMain.ModeProxy, "Hello");
                        GameDriver.Key(ClientMain.ModeProxy, System.Windows.Forms.Keys.Enter);
                    });
                    Click(c => c.Name != null && c.Name.EndsWith("_checkButton1"));
                });
                host.Run(() =>
                {
                    // The chat line must reach the host, ending in ": Hello" after the sender's
                    // name.
                    WaitForControl(c => c is Label && c.Text != null && c.Text.EndsWith(": Hello"), "the chat line");
                    Click(c => c.Name != null && c.Name.EndsWith("_checkButton0"));
                    GameDriver.Frames(10);
                    Click(c => c.Name != null && c.Name.EndsWith("Save") && c is Button);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame", 60000);
                });
                guest.Run(() =>
                {
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame", 60000);
                    // The guest has no server of its own and plays on the host's.
                    Assert.Null(GameDriver.OnGameThread(() => ClientMain.App.Server));
                    // The joined player got a station of his own, as the host did.
                    Assert.DoesNotContain(-1, GameDriver.OnGameThread(() => ClientMain.App.gameState.Stations.Select(st => st.StationIndex).ToArray()));
                    // Each side takes a different credit, so the joined list "10000,20000" shows
                    // both stations' values on either side.
                    TakeCredit(20000);
                });
                host.Run(() =>
                {
                    // The host's server is the network one, which serves the guest.
                    Assert.Equal("NetworkServer", GameDriver.OnGameThread(() => ClientMain.App.Server.GetType().Name));
                    TakeCredit(10000);
                    // Both stations' credits show on this side.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => string.Join(",", ClientMain.App.gameState.Stations.Select(st => st.NextCreditVolume).OrderBy(v => v))) == "10000,20000", "both credits");
                    // Return opens the chat and sends a line; the chat keeps the focus for the next one.
                    KeyDown(System.Windows.Forms.Keys.Enter);
                    // The second Return sends "hi", and the third sends "Yo" without opening the
                    // chat again.
                    GameDriver.OnGameThread(() => GameDriver.Type(ClientMain.ModeProxy, "hi"));
                    KeyDown(System.Windows.Forms.Keys.Enter);
                    GameDriver.OnGameThread(() => GameDriver.Type(ClientMain.ModeProxy, "Yo"));
                    KeyDown(System.Windows.Forms.Keys.Enter);
                });
                guest.Run(() =>
                {
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => string.Join(",", ClientMain.App.gameState.Stations.Select(st => st.NextCreditVolume).OrderBy(v => v))) == "10000,20000", "both credits");
                    WaitForControl(c => c is Label && c.Text != null && c.Text.EndsWith(": hi"), "the in-game chat line");
                    WaitForControl(c => c is Label && c.Text != null && c.Text.EndsWith(": Yo"), "the second chat line");
                    // The newest line shows inside the chat box.
                    Assert.True(GameDriver.OnGameThread(() =>
                    {
                        // Walks up from the line to its ChatHistoryPanel, then checks that the
                        // line lies fully inside the panel vertically.
                        BaseControl line = Find(c => c is Label && c.Text != null && c.Text.EndsWith(": Yo")), box = line.Parent;
                        while (!(box is ChatHistoryPanel)) box = box.Parent;
                        return line.Rectangle.Top >= box.Rectangle.Top && line.Rectangle.Bottom <= box.Rectangle.Bottom;
                    }));
                });
                foreach (var side in new[] { guest, host })
                {
                    Assert.True(side.Close());
                    // This test lets no "*ERROR*" line through, not even one about missing text.
                    Assert.DoesNotContain(File.ReadAllLines(side.LogFile), l => l.Contains("*ERROR*"));
                }
            }
        }
    }
}
