/*
 * Shows a fixed 48 by 48 textured calendar tile whose day number is drawn by a child label placed
 * 24 pixels down. Assigning Day stores the number and rewrites the label text at once.
 */
using System;

using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
	public class Calendar : BaseTexturedControl
	{
        public const int WIDTH = 48;

        public const int HEIGHT = 48;

        public static readonly Size SIZE = new Size( WIDTH, HEIGHT );

	    private const int DAY_YOFFSET = 24;

	    private Label dayLabel;
	    private int day;


        public Calendar( String name )
            : base( name, "Balance_Calendar", Calendar.SIZE )
        {
            // Pinning MinSize and MaxSize to the constructed size keeps the tile from being
            // resized.
            this.MinSize = this.MaxSize = this.Size;
            this.dayLabel = new Label( name + "_DayLabel", new Size( WIDTH, Constants.BIGFONT_HEIGHT ), new Position( 0, Calendar.DAY_YOFFSET ) ) { TextSchemeName = "bigBlackFont", TextElement = { Alignment = TextAlignment.HCenter } };
	        this.Controls.Add(this.dayLabel);
	    }

		public int Day
		{
			get { return this.day; }
			set
            {
                this.day     = value;
                this.dayLabel.Text = this.day.ToString();
            }
		}
	}
}
