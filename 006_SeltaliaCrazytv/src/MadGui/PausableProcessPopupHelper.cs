/*
 * Keeps a pause button and a pausable process in step. Whenever the process's pause flag is
 * changed here, a ChangePauseStatusMessage is sent through the dispatcher. For a SwitchButton,
 * state 1 means running and 0 means paused; Update first aligns the button to the process, then
 * the process to the button. For a StartStopButton, Pause and Resume set both sides directly.
 */
using Miyagi.Controls;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public static class PausableProcessPopupHelper
    {
        public static void Update(PausableProcess process, SwitchButton pauseButton)
        {
            SetControlFromPause(process, pauseButton);
            SetPauseFromControl(process, pauseButton);
        }

        public static void SetPauseFromControl(PausableProcess process, SwitchButton pauseButton)
        {
            // Resuming also requires CheckForSwitchToPlayPossible; if that returns false, the
            // process stays paused. In both branches the local flag is set before the message is
            // dispatched.
            if (pauseButton.State == 1 && process.IsPaused && process.CheckForSwitchToPlayPossible())
            {
                process.IsPaused = false;
                var action = new ChangePauseStatusMessage(process, false);
                Dispatcher.Dispatch(action);
            }
            else if (pauseButton.State == 0 && !process.IsPaused)
            {
                process.IsPaused = true;
                var action = new ChangePauseStatusMessage(process, true);
                Dispatcher.Dispatch(action);
            }
        }

        public static void SetControlFromPause(PausableProcess process, SwitchButton pauseButton)
        {
            if (process == null)
            {
                return;
            }
            SetControlFromPause(process.IsPaused, pauseButton);
        }

        public static void SetControlFromPause(bool isPaused, SwitchButton pauseButton)
        {
            // Advances the button once when its state disagrees with the pause flag, that is, when
            // paused with state 1 or running with state 0.
            if ((isPaused && pauseButton.State == 1) || (!isPaused && pauseButton.State == 0))
            {
                pauseButton.AdvanceState();
            }
        }

        public static void Pause(PausableProcess process, StartStopButton pauseButton)
        {
            pauseButton.Stop();
            SetPause(process, true);
        }

        public static void Resume(PausableProcess process, StartStopButton pauseButton)
        {
            pauseButton.Start();
            SetPause(process, false);
        }

        private static void SetPause(PausableProcess process, bool paused)
        {
            // Unlike SetPauseFromControl, this sets the flag and dispatches the message without
            // checking the current state or CheckForSwitchToPlayPossible.
            process.IsPaused = paused;
            var action = new ChangePauseStatusMessage(process, paused);
            Dispatcher.Dispatch(action);
        }
    }
}
