/*
 * Gives each ModeGui subclass one Miyagi Gui and at most one popup on it. Subclasses assign MyGui
 * before calling Enter, which makes it the default GUI and shows it. Leave deletes the current
 * popup, runs the base Leave and then hides the GUI. ShowPopup replaces any earlier popup, adds it
 * to MyGui, records it in CurrentPopup and centers it. DeletePopup clears that record and disposes
 * the control by name through GuiManager. The static members let other code reach the popup of
 * whichever mode ModeProxy has current.
 */
using System;
using System.Linq;
using Seltalia.MogreUtil.Application;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using System.Drawing;
using Seltalia.Crazytv.MadGui;

namespace Seltalia.Crazytv.Client
{
	/// <summary>
	/// Adds MyGUI-specific functionality to Mode. Create MyGUI-Gui
	/// in Enter().
	/// </summary>
	public abstract class ModeGui : Mode
	{
	    private Popup currentPopup;

		/// <summary>
		/// Must be assigned by the subclass before Enter runs, because Enter dereferences it.
		/// </summary>
		internal Gui MyGui { get; set; }

        public Popup CurrentPopup
	    {
	        get { return currentPopup; }
	        private set { currentPopup = value; }
	    }

	    public ModeGui(ModeProxy modeProxy)
			: base (modeProxy)
		{
		}

        protected override void Enter()
        {
			GuiManager.Singleton.DefaultGui = MyGui;
			MyGui.Visible = true;
            base.Enter();
        }

		/// <summary>
		/// Hides the GUI and deletes popups.
		/// </summary>
		protected override void Leave()
        {
            // The popup should leave with the rest of the GUI
            DeletePopup();
            base.Leave();
            // Hiding comes after the base Leave, so subclasses that dispose MyGui after calling
            // this still find it set here.
            MyGui.Visible = false;
        }

        /// <summary>
        /// Shows a popup. Multiple calls to this method will
        /// delete the previously created popup. You can only
        /// have one popup instance at a time.
        /// </summary>
        public virtual void ShowPopup(Popup popup)
        {
            // There can only be one popped up page at the same time (this should prevent leaking of dialogs after mode change)
            DeletePopup();

            // Without a GUI the popup is not attached, but it still becomes current and gets
            // positioned.
            if (MyGui != null)
            {
                MyGui.Controls.Add(popup);
            }

            CurrentPopup = popup;
            PositionCurrentPopup();

            AudioManager.PlayEffect("openmenu");
        }

        public void ShowPopupInMenu(Popup popup, BaseControl menu)
        {
            // Subscribed before the popup is shown; when the popup raises Disposed the menu is
            // enabled again, and it stays disabled until then.
            popup.Disposed += delegate { menu.Enabled = true; };
            ShowPopup(popup);
            menu.Enabled = false;
        }

        public void DeletePopup()
        {
            DeletePopup(CurrentPopup);
        }

        public void DeletePopup(Popup popup)
        {
            if (popup == null)
            {
                return;
            }

            // The record is cleared only when this popup is the current one; disposing any other
            // popup leaves CurrentPopup untouched.
            if (popup == CurrentPopup)
            {
                CurrentPopup = null;
            }

            GuiManager.Singleton.DisposeControl(popup.Name);
        }

        protected void ShowCloseDialog(Form owner, BaseControl menu, Action close, string confirmationLocId)
        {
            menu.Enabled = false;
            // The dialog is named after its owner form; the first callback is close, and the
            // second re-enables the menu that was disabled above.
            ConfirmationDialog.Show(owner, owner.Name + "_Confirmation", confirmationLocId, close, () =>
            {
                menu.Enabled = true;
            });
        }

        protected void PositionCurrentPopup()
        {
            currentPopup.Position = CalculateCenteredPopupPosition(currentPopup);
        }

        /// <summary>
        /// Centers the panel on screen, then pulls it clear of the game's TV and PDA while ModeGame
        /// is current. Example: on a 1024x768 screen a 400x300 popup starts at (312, 234). A TV at
        /// Top 400 caps top at 400 - 300 = 100. A PDA at Top 350, which is above the popup's bottom
        /// edge at 400, with Left 600 caps left at 600 - 400 = 200. Both values are clamped to at
        /// least 0.
        /// </summary>
        public static Position CalculateCenteredPopupPosition(Panel popup)
        {
            int top = (GuiManager.Singleton.ScreenResolutionY - popup.Size.Height) / 2;

            if (ClientMain.App != null
                && ClientMain.ModeProxy.CurrentMode is ModeGame
                && ClientMain.ModeGame.Tv != null)
            {
                top = System.Math.Max(0, System.Math.Min(top, ClientMain.ModeGame.Tv.Top - popup.Size.Height));
            }

            int left = (GuiManager.Singleton.ScreenResolutionX - popup.Size.Width) / 2;
            if (ClientMain.App != null
                && ClientMain.ModeProxy.CurrentMode is ModeGame
                && ClientMain.ModeGame.Pda != null)
            {
                // The horizontal shift happens only when the PDA's top lies above the popup's
                // bottom edge.
                if (ClientMain.ModeGame.Pda.Top < top + popup.Size.Height)
                {
                    left = System.Math.Max(0, System.Math.Min(left, ClientMain.ModeGame.Pda.Left - popup.Size.Width));
                }
            }

            return new Position(left, top);
        }

        public static Popup CurrentPopupEx
	    {
            get
            {
                // Returns null rather than throwing when the current mode is not a ModeGui.
                return ClientMain.ModeProxy.CurrentMode is ModeGui
                    ? (ClientMain.ModeProxy.CurrentMode as ModeGui).CurrentPopup
                    : null;
            }
	    }

        public static void DeletePopupEx(Popup popup)
        {
            (ClientMain.ModeProxy.CurrentMode as ModeGui).DeletePopup(popup);
        }
	}
}
