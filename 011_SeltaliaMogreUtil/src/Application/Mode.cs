/*
 * Abstract base for application modes. Every input callback is an empty virtual that a mode
 * overrides as needed, while Update and Dispose must be implemented. Enter and Leave bracket a
 * mode's active period, and MainApplication calls Leave on the current mode during shutdown.
 */
using System;
using System.Windows.Forms;

namespace Seltalia.MogreUtil.Application
{
    public abstract class Mode : IDisposable
    {
        protected ModeProxy ModeProxy { get; private set; }

        public Mode(ModeProxy modeProxy)
        {
            ModeProxy = modeProxy;
        }

        protected internal virtual void Enter()
        {
        }

        protected internal virtual void Leave()
        {
        }


        #region Events

        public virtual void MouseDown(MouseEventArgs e)
        {
        }

        public virtual void MouseClick(MouseEventArgs e)
        {
        }

        public virtual void MouseDoubleClick(MouseEventArgs e)
        {
        }

        public virtual void MouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// dX and dY are the movement since the previous accepted mouse move, as computed by
        /// MainApplication.
        /// </summary>
        public virtual void MouseMove(MouseEventArgs e, int dX, int dY)
        {
        }

        public virtual void MouseWheel(MouseEventArgs e)
        {
        }

        public virtual void KeyDown(KeyEventArgs e)
        {
        }

        public virtual void KeyPress(KeyPressEventArgs e)
        {
        }

        public virtual void KeyUp(KeyEventArgs e)
        {
        }

        public abstract void Update(long time);
        #endregion

        public abstract void Dispose();
    }
}
