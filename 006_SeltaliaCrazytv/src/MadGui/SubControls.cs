using System;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// This is a little three-way radio button.
	/// Give it all three button, and it makes sure 
	/// only up to one of them is checked at a time.
	/// </summary>
	public class RadioButtonHelper
	{
		private CheckBox currentRadioButton;

		public event Action<CheckBox> SelectionChanged;

		public RadioButtonHelper(Action<CheckBox> selectionChangeEvent,
			CheckBox initiallySelectedRadioButton,
			params CheckBox[] radioButtons)
		{
			// The initial button is checked before its handler is registered, so setup raises no
			// selection event.
			initiallySelectedRadioButton.Checked = true;
			this.Register(initiallySelectedRadioButton);
			currentRadioButton = initiallySelectedRadioButton;

			// The initial button may also appear in radioButtons; it is skipped so it is not
			// registered twice.
			foreach (CheckBox b in radioButtons)
			{
				if (b != initiallySelectedRadioButton)
				{
					b.Checked = false;
					this.Register(b);
				}
			}

			// Assigned last, so unchecking during setup never notifies the caller.
			SelectionChanged = selectionChangeEvent;
		}

		public void Register(CheckBox radioButton)
		{
			radioButton.CheckedChanged += radioButton_CheckedChanged;
		}

		public void Unregister(CheckBox radioButton)
		{
			radioButton.CheckedChanged -= radioButton_CheckedChanged;
		}

		private void radioButton_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;

			//if the event comes from the radio button that was already checked
			if (cb == currentRadioButton)
			{
				//make sure that it stays checked
				if (!cb.Checked)
				{
					cb.Checked = true;
				}

			}
			//if the event is about making the new button active
			else if (cb.Checked)
			{
				//deactivate old button
				CheckBox oldbutton = currentRadioButton;
				// The current button is updated before unchecking the old one, so its
				// CheckedChanged falls into neither branch.
				currentRadioButton = cb;
				if (oldbutton != null) oldbutton.Checked = false;
				
				//notify that a new value has been selected
				if (SelectionChanged != null)
				{
					SelectionChanged(currentRadioButton);
				}

			}
		}
	}

	public class RegularAudiencePanel : AudiencePanel
	{
		/// <summary>
		/// Room for three audience icons of 32 pixels side by side, matching the count of 3 passed
		/// to the base.
		/// </summary>
		public const int WIDTH = 32*3;
		public const int HEIGHT = 32;

		public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

		public RegularAudiencePanel(string name) : base(name, 3)
		{ }

		protected override Size GetSize()
		{
			return SIZE;
		}

		protected override Size GetSingleAudienceSize()
		{
			return Constants.SMALLICON_SIZE;
		}

		protected override string GetBlankMaterial()
		{
			return string.Empty;
		}
	}


	/// <summary>
	/// The Panel in the top left corner of a Telecast panel that displays the telecasts's logo.
	/// </summary>
	public class RegularLogo : Logo
	{
		public static readonly Size SIZE = Constants.ICON_SIZE;

		private const int ALLPADING = 8;
		private static readonly Padding PADDING = new Padding(ALLPADING);

		public RegularLogo(string name) : base(name)
		{ }

		protected override string GetFrameMaterial()
		{
			return "LogoFrame";
		}

		protected override Size GetSize()
		{
			return SIZE;
		}

		protected override Padding GetPadding()
		{
			return PADDING;
		}
	}
}
