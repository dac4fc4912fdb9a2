using System;
using System.Windows.Forms;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Configuration;

namespace Seltalia.MogreUtil.Application
{
    /// <summary>
    /// Main game window; starts borderless at the configured position and is switched to fullscreen
    /// or windowed only when InitWindow runs.
    /// </summary>
    public class MainForm : Form
    {
        GameApplicationData appData;

        /// <summary>
        /// Print screen called
        /// </summary>
        public event EventHandler PrintScreen;

        /// <summary>
        /// form is closing
        /// </summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> MainFormClosing;

        /// <summary>
        /// called on every win proc call
        /// </summary>
        public event FormWndProcCall WndProcCall;

        public MainForm(GameApplicationData appData)
        {
            //
            // Form setup
            //

            this.appData = appData;
            // Layout stays suspended until InitWindow calls ResumeLayout, so InitWindow must
            // follow the constructor.
            this.SuspendLayout();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = appData.Graphic_Window_position;
            this.BackColor = System.Drawing.Color.Black;
            this.KeyPreview = true;
            // Captures the mouse for this form from construction on.
            this.Capture = true;
        }

        /// <summary>
        /// Init the window
        /// </summary>
        public void InitWindow()
        {
            // Reading Handle forces the native window to be created here if it does not exist yet.
            Logging.Debug("Window handle: {0}", this.Handle);
            if (appData.Graphic_fullscreen)
            {
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                this.WindowState = FormWindowState.Normal;
                // An empty configured window size falls back to the framebuffer dimensions, e.g.
                // 1280 by 720 gives a 1280x720 client area.
                this.ClientSize = (appData.Graphic_Window_size == System.Drawing.Size.Empty) ? new System.Drawing.Size((int)appData.Graphic_Framebuffer_width, (int)appData.Graphic_Framebuffer_height) : appData.Graphic_Window_size;
            }

            this.MaximizeBox = false;

            Name = "Main form";
            Text = appData.WindowTitle;

            this.ResumeLayout(false);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Logging.Info("MainForm.OnClosing called");

            // Handlers may set Cancel on the shared args before the base class sees them.
            if (MainFormClosing != null) MainFormClosing(this, e);

            base.OnClosing(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Print screen key-ups never reach WndProcCall, the activation logging or the base
            // handler.
            if (m.Msg == 0x0101 && m.WParam == (IntPtr)0x2C) // Check if the message is WM_KEYUP and check if the key code is 0x2C (corresponds to the print screen key).
            {
                // The message was triggered by the PrintScreen button -> trigger the PrintScreen event and do not pass the message further down the chain (return).

                if (PrintScreen != null)
                    PrintScreen(this, EventArgs.Empty);

                m.Result = IntPtr.Zero;
                return;
            }

            // Handlers get the message by reference, so they can change it before the base handler
            // processes it.
            if (WndProcCall != null) WndProcCall(ref m);

            if (m.Msg == 0x06) Logging.Debug("WM_ACTIVATE: {0} {1} {2}", m.Msg, m.LParam, m.WParam);
            if (m.Msg == 0x1C) Logging.Debug("WM_ACTIVATEAPP: {0} {1} {2}", m.Msg, m.LParam, m.WParam);

            base.WndProc(ref m);
        }
    }
    /// <summary>
    /// delegate type used for your own win proc events
    /// </summary>
    /// <param name="msg"></param>
    public delegate void FormWndProcCall(ref Message msg);
}
