/*
 * A resizable chat window with a close-button strip at the top, a ChatHistoryPanel filling the
 * middle and a one-line text box at the bottom. Pressing Enter in the text box dispatches the
 * typed text as an InGameChatMessage, or closes the window when the box is empty. Incoming lines
 * are added through the AddChatMessage overloads. ShowWindow can start a timer that hides the
 * window after a delay, and a key press, a send, or focus on the window stops that timer so the
 * window stays open while the user writes.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Mogre;
using System.Timers;

namespace Seltalia.Crazytv.MadGui
{
    public class InGameChat : HelpWindow
    {
        private static readonly Size MIN_SIZE = new Size(512, 160);
        private const int MIN_WIDTH = 512;
        private const int MIN_HEIGHT = 160;

        private Panel CloseButtonPanel;
        private Button CloseButton;
        private ChatHistoryPanel HistoryPanel;
        private TextBox TextBox;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread rather than the GUI thread,
        /// so timer_Elapsed queues Close on the GUI as a delayed action instead of calling it
        /// directly.
        /// </summary>
        private Timer timer = new Timer();

        public InGameChat(string name)
            : base(name, "Help_Opaque", MIN_SIZE)
        {
            ResizeMode = ResizeModes.LeftRight | ResizeModes.UpDown;
            InitializePopup();
        }

        private void InitializePopup()
        {
            SuspendLayout();
            InitializeTopPanel();
            InitializeMiddlePanel();
            InitializeBottomPanel();
            Controls.Add(HistoryPanel);
            Controls.Add(CloseButtonPanel);
            Controls.Add(TextBox);
            ResumeLayout();

            // Runs on every initialization, so after ResetPopup the fresh history again starts
            // with this header line.
            AddChatMessage("Chat: ");
            timer.Elapsed += timer_Elapsed;
        }

        private void InitializeTopPanel()
        {
            CloseButtonPanel = new Panel(Name + "_EmptyPanel")
            {
                Height = 24,
                Dock = DockStyle.Top
            };

            CloseButton = HelpWindow.CreateCloseButton(this);
            CloseButton.Dock = DockStyle.Right;
            CloseButtonPanel.Controls.Add(CloseButton);
        }

        private void InitializeMiddlePanel()
        {
            HistoryPanel = new ChatHistoryPanel(Name + "_History", "bigWhiteFont")
            {
                Dock = DockStyle.Fill
            };
        }

        private void InitializeBottomPanel()
        {
            TextBox = new TextBox(Name + "_TextBox1")
            {
                Height = 24,
                Dock = DockStyle.Bottom,
                DefocusOnSubmit = true,
                TextSchemeName = "bigWhiteFont",
                TextElement =
                {
                    Alignment = TextAlignment.TopLeft
                }
            };
            TextBox.Focus();
            TextBox.KeyPressed += TextBox_KeyPressed;
            // Forwards the text box's focus to the window's base focus handling, which bypasses
            // this class's OnGotFocus override.
            TextBox.GotFocus += delegate { base.OnGotFocus(); };
        }

        public void ResetPopup()
        {
            // The old controls are removed without being disposed, and InitializePopup then builds
            // new ones, which leaves an empty history and an empty text box.
            Controls.Remove(CloseButtonPanel);
            Controls.Remove(HistoryPanel);
            Controls.Remove(TextBox);
            InitializePopup();
        }

        public void ShowWindow(bool setFocus, int autoCloseInMS)
        {
            BringToFront();
            base.Visible = true;
            if (setFocus)
            {
                GuiManager.Singleton.InputManager.FocusedControl = TextBox;
            }
            // A zero or negative value leaves the timer as it was. A positive value sets the
            // interval in milliseconds and enables the timer.
            if (autoCloseInMS > 0)
            {
                timer.Interval = autoCloseInMS;
                timer.Enabled = true;
            }
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The window may have been detached from its GUI before the timer fires, and in that
            // case there is no GUI to queue the close on.
            if (Gui == null)
            {
                return;
            }
            Gui.AddDelayedAction(Close);
        }

        protected override void OnGotFocus()
        {
            //when you want to write something when using the in game chat, don't close the chat
            timer.Enabled = false;
            base.OnGotFocus();
        }

        private void TextBox_KeyPressed(object sender, KeyboardEventArgs e)
        {
            timer.Enabled = false;

            // Every key, not only Enter, is marked handled, and any key stops the auto-close
            // timer.
            e.KeyEvent.Handled = true;
            if (e.KeyCode == ConsoleKey.Enter)
            {
                SendChatMessage();
            }
        }

        private void Close()
        {
            // Acts only while the window belongs to the default GUI, the same GUI whose input
            // manager gets its focus cleared.
            if (Gui != GuiManager.Singleton.DefaultGui)
            {
                return;
            }
            GuiManager.Singleton.InputManager.FocusedControl = null;
            timer.Enabled = false;
            base.Visible = false;
        }

        private void SendChatMessage()
        {
            // Enter on an empty box works as the close key.
            if (string.IsNullOrEmpty(TextBox.Text))
            {
                Close();
                return;
            }
            Dispatcher.Dispatch(new InGameChatMessage(TextBox.Text));
            TextBox.ClearText();
            // Focus goes back to the text box so the next message can be typed without clicking it
            // again.
            GuiManager.Singleton.InputManager.FocusedControl = TextBox;
            timer.Enabled = false;
        }

        public void AddChatMessage(string msg, string fontName, ColourValue color)
        {
            HistoryPanel.AddLine(msg, fontName, color);
        }

        public void AddChatMessage(string msg, ColourValue color)
        {
            HistoryPanel.AddLine(msg, color);
        }

        public void AddChatMessage(string msg)
        {
            HistoryPanel.AddLine(msg);
        }
    }
}
