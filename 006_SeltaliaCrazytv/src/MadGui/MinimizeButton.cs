/*
 * Button that switches an IMinimizable between minimized and maximized. Both a click with the
 * grabbing mouse button and a differing value given to State go through ChangeState. ChangeState
 * flips the stored state, swaps the button material, calls the control and then raises
 * StateChanged.
 */
using System;
using System.Runtime.CompilerServices;

using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
	public class MinimizeButton : Button
	{
		private readonly IMinimizable control;

		private EventHandler<EventArgs> stateChanged;

		public event EventHandler<EventArgs> StateChanged
		{
			// Adding and removing handlers lock on this instance, so concurrent subscriptions do
			// not lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { stateChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { stateChanged -= value; }
		}

		public MinimizeButton(string name, string material, Size size, IMinimizable control)
			: base(name, material, size)
		{
			this.control = control;
			this.state = ButtonState.Maximized;
		}

		private ButtonState state;
		/// <summary>Gets or sets one of the constants specifying the state of the control.</summary>
		/// <returns>One of the constants (see the ButtonState constants, which are listed in the See also section). The default is Maximized.</returns>
		public ButtonState State
		{
			get { return this.state; }
			set
			{
				// The new value itself is never stored: ChangeState flips Maximized to Minimized
				// and anything else to Maximized.
				if(this.state == value)
					return;
				ChangeState();
			}
		}

		private void ChangeState()
		{
			// The material shows the action the next click will do, so a minimized control shows
			// Menubar_Maximize. The state is updated before the control is called and the event is
			// raised, so handlers see the new State.
			if(this.state == ButtonState.Maximized)
			{
				MaterialSchemeName = "Menubar_Maximize";
				state = ButtonState.Minimized;
				Minimize();
				OnStateChanged(EventArgs.Empty);
			}
			else
			{
				MaterialSchemeName = "Menubar_Minimize";
				state = ButtonState.Maximized;
				Maximize();
				OnStateChanged(EventArgs.Empty);
			}
		}

		protected override void OnMouseClick(MouseButton mb)
		{
			base.OnMouseClick(mb);
			// The base click handling always runs; only the grabbing button toggles.
			if(mb == GuiMgr.InputManager.GrabbingMouseButton)
				ChangeState();
		}

		protected virtual void OnStateChanged(EventArgs e)
		{
			if(stateChanged != null)
				stateChanged(this, e);
		}

		private void Minimize()
		{
			control.Minimize();
		}

		private void Maximize()
		{
			control.Maximize();
		}
	}
}
