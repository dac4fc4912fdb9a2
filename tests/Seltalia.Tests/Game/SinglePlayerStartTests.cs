/*
 * Drives the running game client through its start menus as a user would. Each test starts a
 * GameHost and runs a body on it. The body finds GUI controls by walking every GUI's control tree,
 * clicks them at their centre, and waits until the mode is ModeGame. It then checks the game
 * settings and the client's copy of the state, and lets game days pass. Every read of game state
 * goes through GameDriver.OnGameThread. Once the body ends, AssertLogClean closes the host and
 * fails if the log holds "*ERROR*".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameState;
using Orientation = Seltalia.Crazytv.GameState.Orientation;
using Xunit;

namespace Seltalia.Tests.Game
{
    public class SinglePlayerStartTests
    {
        private static BaseControl Find(Func<BaseControl, bool> match)
        {
            // deep starts as null so the lambda assigned on the next line can call itself through
            // the variable.
            Func<BaseControl, BaseControl> deep = null;
            // A control that matches is returned before its children are searched, so the result
            // is the first match in a depth-first, parent-before-child walk; a subtree with no
            // match yields null.
            deep = c => match(c) ? c : c.Controls.Select(deep).FirstOrDefault(r => r != null);
            // The top-level controls of every GUI are searched in order, and null comes back when
            // nothing matches anywhere.
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).Select(deep).FirstOrDefault(r => r != null);
        }

        // Clicks the visible control the match picks, in the middle of its bounds, as a user does.
        private static void Click(Func<BaseControl, bool> match)
        {
            GameDriver.OnGameThread(() =>
            {
                // Only controls for which IsVisibleDeep holds can be picked, so a hidden control
                // with the same name or text is passed over.
                BaseControl control = Find(c => c.IsVisibleDeep && match(c));
                Assert.NotNull(control);
                var r = control.Rectangle;
                // For a rectangle at X 100 with Width 50, the click lands at x 125; Y is halved
                // the same way, using integer division.
                GameDriver.Click(ClientMain.ModeProxy, r.X + r.Width / 2, r.Y + r.Height / 2);
            });
            // The two frames run after the game-thread call returns, before the caller's next
            // step.
            GameDriver.Frames(2);
        }

        private static void ClickMenuItem(string captionId)
        {
            // The caption is looked up through the game's localization, so the label is matched by
            // the text it shows, not by its id.
            string text = GameDriver.OnGameThread(() => ClientMain.AppData.Loc[captionId]);
            Click(c => c is Seltalia.Crazytv.MadGui.Controls.FunLabel && c.Text == text);
        }

        // Sends a message to the server as the game's client classes do (their dispatcher is internal).
        private static void Send(Message message)
        {
            // The type is found by its full name and Dispatch is invoked as a static method, hence
            // the null target; if either lookup fails, the Invoke line throws on a null reference.
            GameDriver.OnGameThread(() => typeof(Message).Assembly.GetType("Seltalia.Crazytv.GameActions.ClientToServer.Dispatcher").GetMethod("Dispatch").Invoke(null, new object[] { message }));
        }

        // Lets the game run fast (ten times the PDA's fastest speed) until the given number of days has begun.
        private static void RunDays(int days)
        {
            Send(new ChangeSpeedMessage(40));
            // With WorkDay 5 and days 2, the target is 7, and the wait ends once WorkDay reaches 7
            // or more.
            int target = GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.WorkDay) + days;
            GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.App.gameState.Time.WorkDay) >= target, days + " game days", 120000);
        }

        private static void AssertLogClean(GameHost host)
        {
            // The host must close successfully before its log is read, so the file is read only
            // after the game has stopped.
            Assert.True(host.Close());
            string log = File.ReadAllText(host.LogFile);
            Assert.DoesNotContain("*ERROR*", log);
        }

        [Fact]
        public void TutorialStartsOnALocalServerAndRunsDays()
        {
            // The game's home folder comes from the GAMESTART_HOME environment variable.
            using (var host = new GameHost(Environment.GetEnvironmentVariable("GAMESTART_HOME")))
            {
                host.Run(() =>
                {
                    ClickMenuItem("menu_main_tutorial");
                    // The switch for the first tutorial is picked by both the part and the end of
                    // its name.
                    Click(c => c.Name != null && c.Name.Contains("_Tutorial1") && c.Name.EndsWith("_PlaySwitch"));
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
                    // The server's runtime class name shows that the game runs on a local server.
                    Assert.Equal("LocalServer", GameDriver.OnGameThread(() => ClientMain.App.Server.GetType().Name));
                    Assert.Equal("tutorial_0", GameDriver.OnGameThread(() => Seltalia.Crazytv.GameState.GameSettings.Instance.Mission));
                    RunDays(2);
                });
                AssertLogClean(host);
            }
        }
        [Fact]
        public void CustomGameStartsFromTheCreationPopupWithTheEditedAvatar()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("GAMESTART_HOME")))
            {
                host.Run(() =>
                {
                    ClickMenuItem("menu_main_custom");
                    // This opens the character editor, randomises the avatar, accepts it and
                    // confirms; the next assertion requires that no CharacterEditorPopup remains
                    // in any GUI.
                    Click(c => c.Name != null && c.Name.EndsWith("CharEdit"));
                    Click(c => c.Name != null && c.Name.EndsWith("_random"));
                    Click(c => c.Name != null && c.Name.EndsWith("_accept"));
                    Click(c => c.Name != null && c.Name.EndsWith("_OkButton"));
                    Assert.Null(GameDriver.OnGameThread(() => Find(c => c is CharacterEditorPopup)));
                    Click(c => c.Name != null && c.Name.EndsWith("_playerName0"));
                    GameDriver.OnGameThread(() =>
                    {
                        // Backspace is sent until the name field is empty, then the new name is
                        // typed and confirmed with Enter, all within one game-thread call.
                        while (Find(c => c.Name.EndsWith("_playerName0")).Text.Length > 0)
                            GameDriver.Key(ClientMain.ModeProxy, System.Windows.Forms.Keys.Back);
                        GameDriver.Type(ClientMain.ModeProxy, "Alice Smith");
                        GameDriver.Key(ClientMain.ModeProxy, System.Windows.Forms.Keys.Enter);
                    });
                    // the win conditions lie under their frame's disabled panel
                    Click(c => c.Name != null && c.Name.EndsWith("_chkBox2"));
                    Click(c => c.Name != null && c.Name.EndsWith("highArchive"));
                    Click(c => c.Name != null && c.Name.EndsWith("Save") && c is Button);
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame");
                    Assert.True(GameDriver.OnGameThread(() => Seltalia.Crazytv.GameState.GameSettings.Instance.IsCustomGame));
                    // The win condition number is cast to int so it can be compared with the
                    // literal 2.
                    Assert.Equal(2, GameDriver.OnGameThread(() => (int)Seltalia.Crazytv.GameState.GameSettings.Instance.WinConditionNr));
                    Assert.Equal("Alice Smith", GameDriver.OnGameThread(() => Seltalia.Crazytv.GameState.GameSettings.Instance.PlayerSlots[0].PlayerName));
                    // The client's copy holds what the server made from the settings and the init tables.
                    string dbg = GameDriver.OnGameThread(() => { var st = ClientMain.App.Player.Station; return ClientMain.App.gameState.Stations.Count + " " + Seltalia.Crazytv.GameState.GameSettings.Instance.Stations.Count + " " + st.Floor.Rooms.Count + " " + st.Employees.Count + " " + st.AdvertisingContracts.Count + " " + st.ArchiveTelecasts.Count; });
                    // The state must have one station per configured station, a reception and an
                    // executive room, at least two employees, the contract for ad_name_1, and
                    // exactly 10 archive telecasts.
                    if (!GameDriver.OnGameThread(() =>
                    {
                        var station = ClientMain.App.Player.Station;
                        return ClientMain.App.gameState.Stations.Count == Seltalia.Crazytv.GameState.GameSettings.Instance.Stations.Count
                            && station.Floor.Rooms.Any(r => r.RoomTypeId == "reception") && station.Floor.Rooms.Any(r => r.RoomTypeId == "executive")
                            && station.Employees.Count >= 2
                            && station.AdvertisingContracts.Any(c => c.Advertisement.NameId == "ad_name_1")
                            && station.ArchiveTelecasts.Count == 10; // "lots" of start formats
                    })) throw new Exception(dbg);
                    RunDays(1);
                });
                AssertLogClean(host);
            }
        }

        [Fact]
        public void CampaignPlaysTheTvSequenceIntoTheFirstMissionAndKeepsLaterOnesLocked()
        {
            using (var host = new GameHost(Environment.GetEnvironmentVariable("GAMESTART_HOME")))
            {
                host.Run(() =>
                {
                    ClickMenuItem("menu_main_campaign");
                    ClickMenuItem("menu_main_campaign_easy");
                    // The caption of the second mission must not be the text of any control,
                    // visible or not, which is how it counts as locked.
                    string locked = GameDriver.OnGameThread(() => ClientMain.AppData.Loc["menu_main_campaign_mission_2"]);
                    Assert.Null(GameDriver.OnGameThread(() => Find(c => c.Text == locked)));
                    ClickMenuItem("menu_main_campaign_mission_1");
                    // Right after mission 1 is clicked, the mode must already be the TV sequence,
                    // before the game mode begins.
                    Assert.IsType<ModeTvSequence>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    // The end of each picture's speech moves the comic on, so it plays into the mission without a click.
                    GameDriver.WaitFor(() => GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode is ModeGame), "ModeGame", 120000);
                    Assert.Equal("mission_1", GameDriver.OnGameThread(() => Seltalia.Crazytv.GameState.GameSettings.Instance.Mission));
                    RunDays(1);
                });
                AssertLogClean(host);
            }
        }
    }
}
