using System;
using System.Linq;
using System.Text;
using Seltalia.MogreUtil.Application;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Util.LogSystem;
using System.Windows.Forms;
using Seltalia.Util.Configuration;

namespace Seltalia.Crazytv.Client.Modes
{
    /// <summary>
    /// ModeProxy implementation for Crazytv. It handles
    /// keyboard events etc.
    /// </summary>
    public class CrazyTvModeProxy : ModeProxy
    {
        /// <summary>
        /// The EEC that must be entered. It is the magic password
        /// of the finest crazy guy on the internet
        /// </summary>
        private const string EEC = "C A L I P P O";

        /// <summary>
        /// Buffer for user inputs
        /// </summary>
        private StringBuilder attemptedEEC = new StringBuilder();

        /// <summary>
        /// A method for updating global things like sound etc
        /// </summary>
        private Action<long> temporaryGlobalFrameUpdateMethod;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="temporaryGlobalFrameUpdateMethod">Method that must be called every frame to
        /// update various global things</param>
        public CrazyTvModeProxy(Action<long> temporaryGlobalFrameUpdateMethod)
        {
            this.temporaryGlobalFrameUpdateMethod = temporaryGlobalFrameUpdateMethod;
            AddMode(new ModeBugReport(this));
        }

        public override void KeyPress(KeyPressEventArgs e)
        {
            // Each typed character extends the buffer. As soon as it stops being a prefix of EEC,
            // the buffer is cleared, so a wrong key restarts the sequence.
            attemptedEEC.Append(e.KeyChar);
            // The typed characters must match EEC exactly, spaces included. The match is
            // case-sensitive.
            if (!EEC.StartsWith(attemptedEEC.ToString()))
            {
                attemptedEEC.Length = 0;
            }
            else if (EEC.Length == attemptedEEC.Length)
            {
                // The buffer is cleared on a full match so that the sequence can be typed again.
                // This happens even when there is no player and no message is sent.
                attemptedEEC.Length = 0;
                // Yihaaaa!!! The avatar is going to be crazy!
                if (ClientMain.App.Player != null)
                {
                    // The message is sent only while a player exists.
                    Dispatcher.Dispatch(new ChangeAvatarMessage("thebigboss.person"));
                }
            }
        }

        /// <summary>
        /// Alt+F4 is always checked, even when developer shortcuts are off. Any key left unhandled
        /// here falls through to the base proxy.
        /// </summary>
        public override void KeyDown(KeyEventArgs e)
        {
            // Um, how does THIS happen??!
            if (CurrentMode == null)
            {
                return;
            }

            else if (e.KeyData == (Keys.Alt | Keys.F4))
            {
                Logging.Info("ModeSelector.KeyDown: Shutdown requested.");

                ClientMain.App.Close();
                e.Handled = true;
            }

            // F9 opens the bug report with a screenshot of the current picture; sending or
            // cancelling returns to the mode the player came from.
            else if (e.KeyData == Keys.F9 && !(CurrentMode is ModeBugReport) && !(CurrentMode is ModeTvSequence))
            {
                ModeBugReport modeBugReport = GetMode<ModeBugReport>();
                modeBugReport.ScreenshotEx = BugReportRequest.EncodeScreenshot(ClientMain.Ogre.GetScreenShot());
                modeBugReport.ReturnMode = CurrentMode.GetType();
                SetMode<ModeBugReport>();
                e.Handled = true;
            }

            // The shortcuts for game/editmode and the particle editor are useful for debug builds
            // if you want to mess around with the map or particle system etc.
            else if (ClientMain.AppData.Bool.Get("Development.enabled", false))
            {
                // F10 and F11 only act in the matching mode (F10 also in the particle editor while a
                // game runs). Otherwise Handled stays false and the key goes on to the base proxy.
                switch(e.KeyData)
                {
                    case Keys.F13:
                        ClientMain.Ogre.ScreenShot();
                        e.Handled = true;
                        break;
                    case Keys.F10:
                        if (CurrentMode is ModeEdit || CurrentMode is ModeParticleEditor && GameState.Game.Instance != null)
                        {
                            // The mode is switched first, then the game mode is activated.
                            // ReturnToModeGame in the in-game menu uses the same order.
                            SetMode<ModeGame>(false, true);
                            GetMode<ModeGame>().Activate(true);
                            e.Handled = true;
                        }
                        break;
                    case Keys.F11:
                        if (CurrentMode is ModeGame)
                        {
                            SetMode(typeof(ModeEdit));
                            e.Handled = true;
                        }
                        break;
                    case Keys.F12:
                        SetMode(typeof(ModeParticleEditor));
                        e.Handled = true;
                        break;
                }
            }

            if (!e.Handled)
            {
                base.KeyDown(e);
            }
        }

        public override void Update(long elapsedTime)
        {
            base.Update(elapsedTime);
            // The base update runs before the global frame method.
            temporaryGlobalFrameUpdateMethod(elapsedTime);
        }
    }
}
