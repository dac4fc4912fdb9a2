using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// A bar element that is controlled and represents a value of type T. Each value of T has to have a material attached to it.
	/// </summary>
	public class GradientBar<T> : Panel
	{
		#region fields

		// size and bar properties
		public const int HEIGHT = 34;
		public const int WIDTH = 279;
		public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

		protected const int TOP_BORDER = 4;
		protected const int BOTTOM_BORDER = 4;
		protected const int HORIZONTAL_BORDER = 4;

		private const int BUTTON_WIDTH = 4;
		private const int BUTTON_HEIGHT = 24;
		private static readonly Size BUTTON_SIZE = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);

		protected static readonly Position BAR_POSITION = new Position(0, 1);
		protected const int BAR_XOFFSET = 0;
		protected const int BAR_YOFFSET = 1;

		private SliderBar gradient;
		private string baseMaterial;

		private T state;
		#endregion

		#region public methods & properties
		
		/// <summary>
		/// Handler for the changed event, that is triggered whenever the value inside the bar changes
		/// </summary>
		public event Action Changed
		{
			add { this.gradient.Changed += value; }
			remove { this.gradient.Changed -= value; }
		}

		/// <summary>
		/// The material for each state is baseMaterial followed by state.ToString(). For example
		/// "Bar" with the enum value High gives "BarHigh", and a material with that name must
		/// exist.
		/// </summary>
		public GradientBar(string name, string baseMaterial, T initialValue) : base(name, "CharEditor", GradientBar<T>.SIZE)
		{
			// store material scheme
			this.baseMaterial = baseMaterial;
			this.state = initialValue;

			// adjust size and padding
			this.Padding = new Padding(HORIZONTAL_BORDER, TOP_BORDER, HORIZONTAL_BORDER, BOTTOM_BORDER);
			// The border and the padding both use 4 on every side, so the slider fills a 271x26
			// inner area of the 279x34 panel.
			this.Border.Size = new BorderSize(HORIZONTAL_BORDER, TOP_BORDER, HORIZONTAL_BORDER, BOTTOM_BORDER);

			// Layout stays suspended while the slider is built and docked, and resumes once it has
			// been added.
			this.SuspendLayout();

			// create gradientBar
			this.gradient = new SliderBar(name + "_Gradient", string.Empty, 0)
			{
				Dock = DockStyle.Fill
			};
			this.gradient.Bar.MaterialSchemeName = GetMaterialForState(initialValue);
			this.gradient.Bar.Dock = DockStyle.Fill;
			this.gradient.Bar.Position = Position.Zero;
			// Moves the fill one pixel down inside the track, matching BAR_POSITION.
			this.gradient.Bar.Bar.Offset = BAR_POSITION;
			// Eliminate Border so the bar has the correct size
			this.gradient.Bar.Border.Size = BorderSize.Zero;

			this.gradient.Button.MaterialSchemeName = "CharEditor_Frame_line";
			// A thin 4x24 marker is used as the slider handle.
			this.gradient.Button.Size = BUTTON_SIZE;

			// add gradientBar
			this.Controls.Add(this.gradient);

			this.ResumeLayout();
		}

		/// <summary>
		/// The state of the bar, changing this value will also change the shown material
		/// </summary>
		public T State
		{
			get { return this.state; }
			set
			{
				this.state = value;
				// Setting State always assigns the material, even when the value has not changed.
				this.gradient.Bar.MaterialSchemeName = GetMaterialForState(value);
			}
		}

		/// <summary>
		/// the value of the bar (from 0 to 100)
		/// </summary>
		public int Value
		{
			get { return this.gradient.Value; }
			set { this.gradient.Value = value; }
		}
		#endregion

		private string GetMaterialForState(T state)
		{
			return this.baseMaterial + state.ToString();
		}
	}
}
