/*
 * Keeps a registry of Mode objects, one per exact runtime type, and forwards update and input
 * calls to whichever one is current. Switching goes through SetMode. It looks the target up in the
 * registry, calls Leave on the outgoing mode and Enter on the incoming one unless told not to, and
 * does nothing when the target is already current. Modes must be registered with AddMode before
 * any lookup or switch, since lookups index the dictionary directly and throw for unknown types.
 * DisposeMode and Dispose tear modes down, and only DisposeMode calls Leave first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Seltalia.MogreUtil.Application
{
    public class ModeProxy:IDisposable
    {
        #region VARIABLE MEMBERS
		
        /// <summary>
        /// Null until the first successful SetMode, and null again after DisposeMode removes the
        /// current mode or Dispose runs; every forwarding method checks it first.
        /// </summary>
        private Mode currentMode;
        /// <summary>
        /// Keyed by each mode's runtime type, so an instance of a subclass B of A is found only
        /// under B, never by GetMode&lt;A&gt;.
        /// </summary>
        private Dictionary<Type, Mode> modes = new Dictionary<Type, Mode>();
        private Dictionary<Keys, KeyEventHandler> hotkeys = new Dictionary<Keys, KeyEventHandler>();
		
        #endregion

        #region CONSTRUCTION / DESTRUCTION
		
        public ModeProxy() { }

        #endregion
		
        #region SETTING MODES
		
        public void SetMode<T>(bool callEnterAndLeaveMethods) where T : Mode
        {
            // The single flag governs both the Leave call on the outgoing mode and the Enter call
            // on the incoming one.
            SetMode(typeof(T), callEnterAndLeaveMethods, callEnterAndLeaveMethods);
        }

        public void SetMode<T>(bool callEnterMethod, bool callLeaveMethod) where T : Mode
        {
            SetMode(typeof(T), callEnterMethod, callLeaveMethod);
        }

        public void SetMode<T>() where T : Mode
        {
            SetMode(typeof(T), true, true);
        }

        public void SetMode(Type modeType)
        {
            SetMode(modeType, true, true);
        }
        
        public void SetMode(Type modeType, bool callEnterMethod, bool callLeaveMethod)
        {
            // Throws KeyNotFoundException for an unregistered type before any state changes, so
            // the current mode stays untouched.
            Mode newMode = GetMode(modeType);

            // Re-selecting the current mode is a no-op, so that mode gets no Leave/Enter pair.
            if (newMode == this.currentMode)
                return;

            if (this.currentMode != null)
                if (callLeaveMethod)
                    this.currentMode.Leave();

            // Assigned before Enter, so code running inside Enter already sees the new mode as
            // CurrentMode.
            this.currentMode = newMode;

            if (callEnterMethod)
                this.currentMode.Enter();
        }

        public bool TrySetMode<T>() where T : Mode
        {
            // Checked first so that an unregistered type returns false instead of throwing from
            // the lookup in SetMode.
            if (!this.Exists<T>())
                return false;
            this.SetMode<T>();
            return true;
        }
		
        #endregion

        #region (TRY-)GET/ADD METHODS

        public Mode CurrentMode
        {
            get
            {
                return currentMode;
            }
        }
		
        public void AddMode(Mode mode)
        {
            // Dictionary.Add throws ArgumentException when a mode of the same runtime type is
            // already registered.
            this.modes.Add(mode.GetType(), mode);
        }

        public Mode GetMode(Type modeType)
        {
            return this.modes[modeType];
        }
		
        public T GetMode<T>() where T : Mode
        {
            return (T)this.modes[typeof(T)];
        }
		
        public bool Exists<T>() where T : Mode
        {
            return this.modes.ContainsKey(typeof(T));
        }
		
        public void DisposeMode<T>() where T : Mode
        {
            // Throws when no mode of type T was added.
            Mode mode = this.GetMode<T>();
            if (mode == this.currentMode)
            {
                // Leave is called without any flag check. The proxy is then left with no current
                // mode, so input is dropped until SetMode is called again.
                this.currentMode.Leave();
                this.currentMode = null;
            }
            this.modes.Remove(typeof(T));
            mode.Dispose();
        }

        #endregion
        
        #region UPDATING PIPELINE

        public virtual void Update(long time)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.Update(time);
        }

        public void MouseDown(MouseEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.MouseDown(e);
        }

        public void MouseClick(MouseEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.MouseClick(e);
        }

        public void MouseDoubleClick(MouseEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.MouseDoubleClick(e);
        }

        public void MouseUp(MouseEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.MouseUp(e);
        }

        public void MouseMove(MouseEventArgs e, int dX, int dY)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.MouseMove(e, dX, dY);
        }

        public void MouseWheel(MouseEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.MouseWheel(e);
        }

        public virtual void KeyDown(KeyEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.KeyDown(e);
        }

        public virtual void KeyPress(KeyPressEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.KeyPress(e);
        }

        public void KeyUp(KeyEventArgs e)
        {
            if (this.CurrentMode == null)
                return;
            this.CurrentMode.KeyUp(e);
        }

        #endregion

        public void Dispose()
        {
            if (this.modes != null)
            {
                foreach (Mode mode in this.modes.Values)
                    mode.Dispose();
                // After this, any registration or lookup fails on the null dictionary; the current
                // mode is cleared without a Leave call.
                this.modes = null;
            }
            if (this.currentMode != null)
                this.currentMode = null;
        }
    }
}
