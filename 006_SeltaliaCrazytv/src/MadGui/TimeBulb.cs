using System;
using Seltalia.Crazytv.GameState;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class TimeBulb : Panel
    {
        #region static variables

        public const  int HEIGHT = 32;
        public const int WIDTH = 36;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        /// <summary>
        /// Number of fill textures; the material names run from Timebulb_0 to Timebulb_32.
        /// </summary>
        private const int FILL_TEXTURES = 33;

        /// <summary>
        /// index of the first texture
        /// </summary>
        private const int FIRST_INDEX = 0;

        /// <summary>
        /// The base name of the material
        /// </summary>
        private const string BASE_MATERIAL = "Timebulb_";

        #endregion

        #region variables

        /// <summary>
        /// The Label displaying the time duration
        /// </summary>
        private TimePanel timePanel;

        /// <summary>
        /// the duration of the production until it's completed
        /// </summary>
        private int duration;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of TimeBulb
        /// </summary>
        /// <param name="name">The panel's unique name</param>
        /// <param name="time">The current time</param>
        /// <param name="duration">The duration in minutes between current and finished time</param>
        public TimeBulb(string name, TimeData time, int duration)
            : base(name, string.Empty, SIZE)
        {
            timePanel = new TimePanel(name + "_TimePanel")
            {
                TextSchemeName = "smallWhiteFont",
                Anchor = AnchorStyles.Bottom
            };
            timePanel.Size = timePanel.MinSize;
            Controls.Add(timePanel);
            // Time must be set before SetMaterial, since it serves as the start point. Passing the
            // same time gives the empty texture, index 0.
            Time = time;
            Duration = duration;
            SetMaterial(time);

            //overlaying timebulb has to be disabled because spawned windows appear behind as well
            timePanel.Enabled = false;
        }
        #endregion

        #region property

        /// <summary>
        /// Gets or sets the duration of the production until it's completed
        /// </summary>
        public int Duration
        {
            // The setter checks the stored field, not the incoming value, so the assignment itself
            // is never rejected.
            get { return duration; }
            set
            {
                if (duration < 0)
                {
                    throw new ArgumentOutOfRangeException("duration", "Duration can't be negative");
                }
                duration = value;
            }
        }

        /// <summary>
        /// The current time
        /// </summary>
        public TimeData Time
        {
            get { return timePanel.Time; }
            set { timePanel.Time = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the texture to empty
        /// </summary>
        public void ResetMaterial()
        {
            MaterialSchemeName = BASE_MATERIAL + FIRST_INDEX;
        }

        /// <summary>
        /// Sets the texture according to the internal time and the currentTime
        /// </summary>
        /// <param name="currentTime">the current time</param>
        public void SetMaterial(TimeData currentTime)
        {
            // Before or at Time, index stays 0. Once the elapsed time reaches Duration, the last
            // texture (32) is used. In between, the index rounds up: for example, 10 of 60 minutes
            // gives ceil(10/60*33) = 6. A Duration of 0 always takes the full branch once any time
            // has passed.
            int index = FIRST_INDEX;
            if (currentTime > Time)
            {
                int difference = currentTime.DifferenceInMinutes(Time);
                if (difference >= Duration)
                {
                    index = FILL_TEXTURES - 1;
                }
                else
                {
                    index = System.Math.Min(FILL_TEXTURES - 1, (int)Math.Ceiling((double)difference / (double)Duration * (double)FILL_TEXTURES));
                }
            }
            MaterialSchemeName = BASE_MATERIAL + index;
        }
        #endregion
    }
}
