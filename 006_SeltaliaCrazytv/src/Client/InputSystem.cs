/*
 * Converts Windows Forms keyboard and mouse event data into the GUI library's KeyEvent and
 * MouseButton values, using two stateless static methods.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Miyagi.Core;
using Mogre;
using Key = Miyagi.Events.Key;
using Keys = System.Windows.Forms.Keys;
using Monitor = System.Threading.Monitor;

using KeyEvent = Miyagi.Events.KeyEvent;
using Action = System.Action;
using Exception = System.Exception;
using MouseButtons = System.Windows.Forms.MouseButtons;
namespace Seltalia.Crazytv.Client
{
    public class InputSystem {
		public static KeyEvent ToKeyEvent(KeyEventArgs args) {
			ConsoleKey keyType = (ConsoleKey)args.KeyCode;
			ConsoleModifiers modType = 0;
			// A press of Ctrl or Shift itself already counts as that modifier, so pressing Shift
			// alone yields a Shift modifier.
			switch(args.KeyCode){
						case Keys.ControlKey:
						modType = ConsoleModifiers.Control;
						break;
						case Keys.ShiftKey:
						modType = ConsoleModifiers.Shift;
						break;
			}
			// Modifier flags are ORed together, so Ctrl+Shift+A gives Control|Shift.
			if (args.Control) modType |= ConsoleModifiers.Control;
			if (args.Shift) modType |= ConsoleModifiers.Shift;
			if (args.Alt) modType |= ConsoleModifiers.Alt;
			return new KeyEvent(keyType, modType);
		}
		
		public static MouseButton ToMouseButton(MouseButtons button){
			switch(button){
				case MouseButtons.Left: return MouseButton.Left;
				case MouseButtons.Right: return MouseButton.Right;
				case MouseButtons.Middle: return MouseButton.Middle;
			}
			// Any other button, such as None or an extra button, falls back to Left.
			return MouseButton.Left;
		}
	}
}
