/*
 * Provides a two-state start/stop button whose material follows its state, plus
 * BrokenUselessStartStopButton, which cycles materials on each click through SwitchButton. Both
 * attach the same static tooltip overlay, so StartStopButton.Init has to run before either is
 * constructed; Cleanup disposes that overlay and nulls the field. StartStopButton changes state
 * only through Start and Stop, which refuse a transition from the wrong state. Each state change
 * selects the material at the state's enum index.
 */
using System;
using System.Collections.Generic;

using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A simple class that switches the materials of the button upon click.
    /// </summary>
    [Obsolete("Use the new StartStopButton (BUT BE AWARE THAT IT IS FUNDAMENTALLY DIFFERENT)")]
    public class BrokenUselessStartStopButton : SwitchButton
    {
        /// <summary>
        /// Uses the menubar small button size and Popup.MENUBAR_PLAYSWITCH_MATERIALS, the same
        /// defaults StartStopButton uses.
        /// </summary>
        public BrokenUselessStartStopButton(string name)
            : this(name, Constants.MENUBAR_SMALLBUTTON_SIZE, Popup.MENUBAR_PLAYSWITCH_MATERIALS)
        {
        }

        public BrokenUselessStartStopButton(string name, Size size, string[] materials) : base(name, size, materials)
        {
            // Assign the tooltip information
            var ttip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            // Reads the static overlay of StartStopButton, so this button shares one tooltip with
            // those buttons.
            ttip.SetSharedToolTip(this, StartStopButton.infoOverlay);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OverlayToolTip.RemoveOverlays(this);
            }
            base.Dispose(disposing);
        }
    }

    public class StartStopButton : Button
    {
        public static SingleLineOverlay infoOverlay;

        private string[] materials;
        private StartStopState state;

        public static void Init()
        {
            infoOverlay = SingleLineOverlay.CreateOverlay("StartStop_info_Overlay", GuiManager.Singleton.Loc["overlay_switch"]);
            // The overlay is taken out of the GUI manager's OrphanControls collection, and Cleanup
            // disposes it later.
            GuiManager.Singleton.OrphanControls.Remove(infoOverlay);
        }

        public StartStopButton(string name) : this(name, Constants.MENUBAR_SMALLBUTTON_SIZE, Popup.MENUBAR_PLAYSWITCH_MATERIALS)
        {}

        public StartStopButton(string name, Size size, string[] materials) : base(name, string.Empty, size)
        {
            this.materials = materials;
            // Every button starts Stopped and shows the material at the Stopped index.
            SetState(StartStopState.Stopped);

            // Assign the tooltip information
            var ttip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            ttip.SetSharedToolTip(this, infoOverlay);
        }

        public StartStopState State
        {
            get { return state; }
        }

        public bool Start()
        {
            // Returns false and changes nothing unless the button is Stopped, so the caller can
            // tell whether this call started it.
            if (State != StartStopState.Stopped)
            {
                return false;
            }
            SetState(StartStopState.Running);
            return true;
        }

        public bool Stop()
        {
            // Works like Start in reverse: only a Running button stops, and any other state
            // returns false.
            if (State != StartStopState.Running)
            {
                return false;
            }
            SetState(StartStopState.Stopped);
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OverlayToolTip.RemoveOverlays(this);
            }
            base.Dispose(disposing);
        }

        private void SetState(StartStopState state)
        {
            this.state = state;
            // The materials array is indexed by the state's integer value, so it needs an entry at
            // the index of every state used.
            MaterialSchemeName = materials[Util.Enum<StartStopState>.ToInt(state)];
        }

        public static void Cleanup()
        {
            if (infoOverlay != null) infoOverlay.Dispose();
            infoOverlay = null;
        }
    }
}
