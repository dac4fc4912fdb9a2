/*
 * Starts the game host and checks that it opens to the main menu with a visible window whose
 * client area equals the GUI's screen resolution. After the host closes, the test requires that
 * the user configuration file exists and that the log holds no "*ERROR*".
 */
using System.IO;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Xunit;

namespace Seltalia.Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void GameStartsToTheMainMenuAndClosingSavesTheConfiguration()
        {
            using (var host = new GameHost())
            {
                host.Run(() =>
                {
                    Assert.IsType<ModeMenu>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    GameDriver.Frames(3);
                    Assert.True(GameDriver.OnGameThread(() => ClientMain.MainForm.Visible));
                    // The default configuration is fullscreen: the window takes the GUI's resolution.
                    Assert.Equal(GameDriver.OnGameThread(() => new System.Drawing.Size(Miyagi.Core.GuiManager.Singleton.ScreenResolutionX, Miyagi.Core.GuiManager.Singleton.ScreenResolutionY)),
                        GameDriver.OnGameThread(() => ClientMain.MainForm.ClientSize));
                });
                // The configuration file is checked only after Close returns true, since closing
                // the game is what writes it.
                Assert.True(host.Close());
                Assert.True(File.Exists(host.UserConfigFile));
                string log = File.ReadAllText(host.LogFile);
                Assert.DoesNotContain("*ERROR*", log);
            }
        }
    }
}
