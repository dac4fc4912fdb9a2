/*
 * End-to-end tests that start the game in a GameHost and check three things: music and ambient
 * volumes, the intro video, and the F9 bug report. Each test runs its body through host.Run and
 * passes every read or action on game objects to the game thread with GameDriver.OnGameThread.
 * Afterwards it closes the host and searches the host's log file for unwanted text. Private
 * helpers use reflection to reach game internals: the private music field, the private
 * PlayIntroVideo method and the protected Control.OnKeyDown. GUI controls are found by walking
 * every GUI's control tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Audio;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.Client.Modes;
using Seltalia.Crazytv.Client.VideoPlayer;
using Seltalia.Crazytv.MadGui;
using Xunit;

namespace Seltalia.Tests.Game
{
    public class MediaTests
    {
        /// <summary>
        /// Static so that one game-thread lambda in the first test can store the ambient sound and
        /// later lambdas can read it back.
        /// </summary>
        private static ISound ambient;

        [Fact]
        public void MenuPlaysMusicAndSoundsAndTheOptionsSetTheirVolumes()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    // Two frames give the menu time to start its music before the first checks.
                    GameDriver.Frames(2);
                    // Music() may return null before the music starts, so the null check comes
                    // first and keeps the other two checks from throwing.
                    Assert.True(GameDriver.OnGameThread(() => Music() != null && Music().Playing && Music().Category == "music"));
                    // 0.5 master x 0.5 music: -6 dB on the buffer.
                    Assert.Equal(-1204, GameDriver.OnGameThread(() => Music().Buffer.Volume));
                    // The Options entry is matched by its localized caption, so the lookup follows
                    // whatever text Loc resolves for that key.
                    GameDriver.OnGameThread(() => Click(Find<BaseControl>(c => c.Text == ClientMain.AppData.Loc["menu_main_options"])));
                    GameDriver.OnGameThread(() => Click(Find<Miyagi.Controls.Button>(c => c.Name == "Sound")));
                    // With the slider at 10, the next assertion reads a music volume of 0.1; at
                    // 20, the ambient comment below gives 0.2.
                    GameDriver.OnGameThread(() => Find<SliderBar>(c => c.Name.EndsWith("_SoundOption1_Slider")).Value = 10);
                    Assert.Equal(0.1f, GameDriver.OnGameThread(() => ClientMain.AppData.Audio_Volume_music));
                    // 0.5 x 0.1: -26 dB.
                    Assert.Equal(-2602, GameDriver.OnGameThread(() => Music().Buffer.Volume));
                    // The ambient sound is started at full volume 1, so its buffer volume reflects
                    // only the master and ambient settings.
                    GameDriver.OnGameThread(() => ambient = Seltalia.Crazytv.Client.AudioManager.PlayAmbient("reception", 1f));
                    // Before the ambient slider moves, the ambient buffer sits at the same level
                    // the music had at the start.
                    Assert.Equal(-1204, GameDriver.OnGameThread(() => ((Sound)ambient).Buffer.Volume));
                    GameDriver.OnGameThread(() => Find<SliderBar>(c => c.Name.EndsWith("_SoundOption2_Slider")).Value = 20);
                    // The ambient slider, not the TV one, sets the ambient sounds: 0.5 x 0.2, -20 dB.
                    Assert.InRange(GameDriver.OnGameThread(() => ((Sound)ambient).Buffer.Volume), -2000, -1999);
                });
                // The log is read only after Close has returned true, so it holds the whole run.
                Assert.True(host.Close());
                string log = File.ReadAllText(host.LogFile);
                // The run must not log a missing audio file, nor any message naming the client
                // AudioManager.
                Assert.DoesNotContain("No audio file", log);
                Assert.DoesNotContain("Client.AudioManager", log);
            }
        }

        [Fact]
        public void IntroVideoPlaysToItsEndOrUntilEscapeAndThenTheMenuOpens()
        {
            // The second argument adds a config setting that enables the video, which is off in
            // the other tests.
            using (var host = new GameHost(null, "Video.enabled = true"))
            {
                host.Run(() =>
                {
                    // The menu is already current here, so the intro that plays at start has ended
                    // before the body runs.
                    Assert.IsType<ModeMenu>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    // The start played the intro; played once more, the two-second clip runs to its end.
                    Assert.InRange(GameDriver.OnGameThread(() => PlayIntroVideo()), 2.0, 10.0);
                    // OnGameThread does not return until the video ends, so the Escape key must
                    // come from a separate thread.
                    new Thread(PressEscapeOnTheVideo).Start();
                    // Escape cuts the clip short, below the 1.9 seconds a full run would need.
                    Assert.InRange(GameDriver.OnGameThread(() => PlayIntroVideo()), 0.0, 1.9);
                    Assert.IsType<ModeMenu>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    // Once stopped, the video leaves no VideoForm open.
                    Assert.Empty(GameDriver.OnGameThread(() => Application.OpenForms.OfType<VideoForm>().ToList()));
                });
                Assert.True(host.Close());
                string log = File.ReadAllText(host.LogFile);
                Assert.DoesNotContain("*ERROR*", log);
                Assert.DoesNotContain("Intro video", log);
            }
        }

        [Fact]
        public void F9BugReportIsPostedToTheConfiguredLocalAddress()
        {
            // Binding to port 0 lets the system choose a free port; the listener is stopped at
            // once so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash, hence the trailing one.
            string url = "http://127.0.0.1:" + port + "/bugreport/";
            using (var listener = new HttpListener())
            using (var host = new GameHost(null, "BugReport.url = " + url))
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // The wait for one request starts before the game runs, so a report posted during
                // Run is caught; completion is checked later through the wait handle.
                var received = listener.BeginGetContext(null, null);
                host.Run(() =>
                {
                    // In a running game, where the PDA lies under the report (its GUI no longer rendered).
                    ScheduleTests.StartMission();
                    // The first F9 opens the report and Cancel returns to ModeGame; the second F9
                    // shows the report can open again after a cancel.
                    GameDriver.OnGameThread(() => ClientMain.ModeProxy.KeyDown(new KeyEventArgs(Keys.F9)));
                    GameDriver.OnGameThread(() => Click(Find<Miyagi.Controls.Button>(c => c.Name.EndsWith("_ButtonCancel"))));
                    Assert.IsType<ModeGame>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    GameDriver.OnGameThread(() => ClientMain.ModeProxy.KeyDown(new KeyEventArgs(Keys.F9)));
                    Assert.IsType<ModeBugReport>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    // The summary box is clicked first so that the typed text goes into it.
                    GameDriver.OnGameThread(() => Click(Find<Miyagi.Controls.TextBox>(c => c.Name.EndsWith("_SummaryTextBox"))));
                    GameDriver.OnGameThread(() => GameDriver.Type(ClientMain.ModeProxy, "Menu freezes"));
                    GameDriver.OnGameThread(() => Click(Find<BaseControl>(c => c.Name.EndsWith("_severityList_minor"))));
                    GameDriver.OnGameThread(() => Click(Find<Miyagi.Controls.Button>(c => c.Name.EndsWith("_ButtonSend"))));
                    // Sending closes the report and returns to the game underneath.
                    Assert.IsType<ModeGame>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                });
                // Waits up to 30000 ms for the game's POST to arrive.
                Assert.True(received.AsyncWaitHandle.WaitOne(30000), "no bug report arrived");
                HttpListenerContext context = listener.EndGetContext(received);
                // The body is form-encoded, so the space in "Menu freezes" arrives as a plus sign,
                // as the assertion below expects.
                string body = new StreamReader(context.Request.InputStream, Encoding.ASCII).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes("thanks");
                // The response is written and closed so the game's request completes before the
                // host closes.
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
                Assert.Equal("POST", context.Request.HttpMethod);
                Assert.Contains("short_desc=Menu+freezes", body);
                Assert.Contains("severity=minor", body);
                // The form also carries the log as a field.
                Assert.Contains("blob_log=", body);
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }

        /// <summary>
        /// Times the private static ClientApp.PlayIntroVideo, called through reflection, and
        /// returns the seconds the blocking call took. The caller runs it on the game thread.
        /// </summary>
        private static double PlayIntroVideo()
        {
            var clock = Stopwatch.StartNew();
            typeof(ClientApp).GetMethod("PlayIntroVideo", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            return clock.Elapsed.TotalSeconds;
        }

        /// <summary>
        /// Runs on its own thread. It waits until a VideoForm is open, then posts a call to the
        /// protected OnKeyDown with Escape through BeginInvoke, so the key is handled on the form's
        /// own thread as a real press would be.
        /// </summary>
        private static void PressEscapeOnTheVideo()
        {
            GameDriver.WaitFor(() => Application.OpenForms.OfType<VideoForm>().Any(), "the video");
            VideoForm form = Application.OpenForms.OfType<VideoForm>().First();
            MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            form.BeginInvoke((Action)(() => onKeyDown.Invoke(form, new object[] { new KeyEventArgs(Keys.Escape) })));
        }

        private static Sound Music()
        {
            // Reads the private static music field by reflection; the cast leaves null as null.
            return (Sound)typeof(Seltalia.Crazytv.Client.AudioManager).GetField("music", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Flattens every GUI's controls and all their descendants, keeps those of type T and
        /// returns the first visible one that matches. First throws when none match, so a missing
        /// control fails the test.
        /// </summary>
        private static T Find<T>(Func<T, bool> match) where T : BaseControl
        {
            return GuiManager.Singleton.Guis.SelectMany(g => g.Controls).SelectMany(All).OfType<T>().First(c => c.IsVisibleDeep && match(c));
        }

        private static System.Collections.Generic.IEnumerable<BaseControl> All(BaseControl control)
        {
            // Yields the control itself, then each child's subtree in turn, so parents come before
            // their children.
            return new[] { control }.Concat(control.Controls.SelectMany(All));
        }

        private static void Click(BaseControl control)
        {
            Miyagi.Core.Rectangle r = control.Rectangle;
            // Clicks the centre, with integer halves: a control at Left 100, Width 51 gets x 125.
            GameDriver.Click(ClientMain.ModeProxy, r.Left + r.Width / 2, r.Top + r.Height / 2);
        }
    }
}
