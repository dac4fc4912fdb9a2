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
        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            Func<BaseControl, BaseControl> deep = null;
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        private static System.Collections.Generic.IEnumerable<BaseControl> Deep(BaseControl c) { return new[] { c }.Concat(c.Controls.SelectMany(Deep)); }

        private static void Click(Func<BaseControl, bool> match)
        {
            GameDriver.OnGameThread(() =>
            {
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                Assert.NotNull(control);
                var r = control.Rectangle;
                GuiManager.Singleton.InputManager.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            GameDriver.Frames(2);
        }

        private static void ClickMenuItem(string captionId)
        {
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc[captionId]);
            Click(c => c is Seltalia.Crazytv.MadGui.Controls.FunLabel && c.Text == text);
        }

        private static void WaitForControl(Func<BaseControl, bool> match, string what)
        {
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => Find(c => c.IsVisibleDeep && match(c)) != null), what, 20000);
        }

        private static void KeyDown(System.Windows.Forms.Keys key)
        {
            GameDriver.OnGameThread(() => ClientMain.ModeProxy.KeyDown(new System.Windows.Forms.KeyEventArgs(key)));
        }

        // Sends a message to the server as the game's client classes do (their dispatcher is internal).
        private static void Send(Seltalia.Crazytv.GameActions.ClientToServer.Message message)
        {
            GameDriver.OnGameThread(() => typeof(ChangeSpeedMessage).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message }));
        }

        // Takes a credit as the bank popup does.
        private static void TakeCredit(int amount)
        {
            Type type = typeof(ChangeSpeedMessage).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.BankingTransactionMessage");
            Send((Seltalia.Crazytv.GameActions.ClientToServer.Message)Activator.CreateInstance(type, true, amount));
        }

        private static void OpenServerList(string name)
        {
            SteamNetwork.PlayerName = name;
            Seltalia.Network.Network.Port = 27115;
            ClickMenuItem("menu_main_multiplayer");
            WaitForControl(c => c is ServerPopup, "the server list");
        }

        // Waits for the popup, and for the wait dialogs over it to close.
        private static void WaitForLobby()
        {
            WaitForControl(c => c is GameCreationPopup, "the lobby");
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() =>
            {
                Form dialog = GuiManager.Singleton.InputManager.ModalDialog;
                return dialog == null || dialog.IsDisposed || !dialog.IsVisibleDeep;
            }), "the wait dialog to close");
        }

        private static void JoinFromServerList(string name)
        {
            OpenServerList(name);
            WaitForControl(c => c.Name != null && c.Name.StartsWith("entry.in.serverlist_"), "a server entry");
            Click(c => c is ServerInformationPanel);
            Click(c => c.Name != null && c.Name.EndsWith("next") && c is Button);
        }

        [Fact]
        public void OneHostsAnotherJoinsChatsAndBothPlayOnTheHostsServer()
        {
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
                    Click(c => c.Name != null && c.Name.EndsWith("_EnterTextBox"));
                    GameDriver.OnGameThread(() =>
                    {
                        GuiManager.Singleton.InputManager.TypeText("hello");
                        GuiManager.Singleton.InputManager.InjectKeyPressed(new Miyagi.Events.KeyEvent(ConsoleKey.Enter, 0, '\r'));
                    });
                    Click(c => c.Name != null && c.Name.EndsWith("_checkButton1"));
                });
                host.Run(() =>
                {
                    WaitForControl(c => c is Label && c.Text != null && c.Text.EndsWith(": hello"), "the chat line");
                    Click(c => c.Name != null && c.Name.EndsWith("_checkButton0"));
                    GameDriver.Frames(10);
                    Click(c => c.Name != null && c.Name.EndsWith("Save") && c is Button);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame", 60000);
                });
                guest.Run(() =>
                {
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame", 60000);
                    Assert.Null(GameDriver.OnGameThread(() => ClientMain.App.Server));
                    TakeCredit(20000);
                });
                host.Run(() =>
                {
                    Assert.Equal("NetworkServer", GameDriver.OnGameThread(() => ClientMain.App.Server.GetType().Name));
                    TakeCredit(10000);
                    // Both stations' credits show on this side.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => string.Join(",", ClientMain.App.gameState.Stations.Select(st => st.NextCreditVolume).OrderBy(v => v))) == "10000,20000", "both credits");
                    KeyDown(System.Windows.Forms.Keys.Enter);
                    foreach (var key in new[] { System.Windows.Forms.Keys.H, System.Windows.Forms.Keys.I })
                        KeyDown(key);
                    KeyDown(System.Windows.Forms.Keys.Enter);
                });
                guest.Run(() =>
                {
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => string.Join(",", ClientMain.App.gameState.Stations.Select(st => st.NextCreditVolume).OrderBy(v => v))) == "10000,20000", "both credits");
                    WaitForControl(c => c is Label && c.Text != null && c.Text.EndsWith(": hi"), "the in-game chat line");
                });
                // A joined player's station name stays unset until a station is picked, and reads as the empty text id.
                foreach (var side in new[] { guest, host })
                {
                    Assert.True(side.Close());
                    Assert.DoesNotContain(File.ReadAllLines(side.LogFile), l => l.Contains("*ERROR*") && !l.Contains("Missing text ''"));
                }
            }
        }
    }
}
