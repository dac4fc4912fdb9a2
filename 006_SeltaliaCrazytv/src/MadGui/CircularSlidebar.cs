using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Displays a circular slidebar.
    /// </summary>
    public class CircularSlidebar : Miyagi.Controls.BaseTexturedControl
    {
        private Miyagi.Controls.BaseTexturedControl thumb;
        private double angleInRadians;
        private double radius;
        private Position center;
        private double trackInnerRadius;
        private double trackOuterRadius;

        public event Action Changed;

        /// <summary>
        /// Creates a new instance of <see cref="CircularSlidebar"/> with the specified name, size and image.
        /// </summary>
        /// <param name="name">The name of this control</param>
        /// <param name="material">The material used for the slidebar</param>
        /// <param name="thumbMaterial">The material used for the thumb</param>
        /// <param name="size">The size of this slidebar</param>
        public CircularSlidebar(string name, string material, string thumbMaterial, int size)
            : base(name, material, new Size(size, size))
        {
            thumb = new BaseTexturedControl(name + "_Thumb", thumbMaterial);
            Controls.Add(thumb);

            // The thumb is placed from this angle, but radius is still zero until ThumbSize is
            // set, so the thumb starts at the center.
            Angle = 180;

            thumb.Dragged += (sender, e) =>
                                {
                                    // Converts the screen mouse position into coordinates local to
                                    // this control, the same space as center.
                                    Position mousePosition = new Position(GuiMgr.InputManager.MouseX - DerivedPosition.X,
                                                             GuiMgr.InputManager.MouseY - DerivedPosition.Y);
                                    // Skips the drag point at the exact center, where the distance
                                    // is zero and the angle calculation would divide by zero.
                                    if (center != mousePosition)
                                    {
                                        AngleInRadians = AngleFromPosition(mousePosition, center.Distance(mousePosition), center);
                                    }
                                };
        }

        /// <summary>
        /// Gets or sets the current angle of the slidebar.
        /// </summary>
        public int Angle
        {
            get { return DegreesFromRadians(AngleInRadians); }
            // Clamped to 0..359 degrees, so 360 is stored as 359 rather than wrapping to 0.
            set { AngleInRadians = RadiansFromDegrees(Seltalia.Util.Calculation.MathHelper.MinMax(0, value, 359)); }
        }

        /// <summary>
        /// Gets or sets the thumb material.
        /// </summary>
        public string ThumbMaterial
        {
            get { return thumb.MaterialSchemeName; }
            set { thumb.MaterialSchemeName = value; }
        }

        /// <summary>
        /// Gets or sets the size of the thumb.
        /// </summary>
        public int ThumbSize
        {
            get { return thumb.Width; }
            set
            {
                value = Math.Max(0, value);
                // Limits the thumb to twice the gap between the width and the current radius; with
                // width 200 and radius 80 the thumb can be at most 240 wide.
                value = Math.Min((Width - (int)radius) * 2, value);
                thumb.Size = new Miyagi.Core.Size(value, value);
                // The radius depends on the thumb size, so it is recomputed and the thumb is moved
                // after every size change.
                AdjustRadius();
            }
        }

        /// <summary>
        /// Gets or sets the width of the track.
        /// </summary>
        public int TrackWidth
        {
            get { return (int)(trackOuterRadius - trackInnerRadius); }
            set
            {
                value = Math.Max(0, value);
                value = Math.Min(359, value);
                // Integer division halves the width, so an odd width loses one pixel: a value of 9
                // gives a band of 4 on each side of the radius.
                trackOuterRadius = radius + value / 2;
                trackInnerRadius = radius - value / 2;
            }
        }

        /// <summary>
        /// Gets or sets the current angle of the slidebar in radians.
        /// </summary>
        private double AngleInRadians
        {
            get { return angleInRadians; }
            set
            {
                // Clamps to 0..2π and does not wrap, so a value just past 2π stays at 2π. Changed
                // fires on every assignment, even when the angle is unchanged.
                angleInRadians = Seltalia.Util.Calculation.MathHelper.MinMax(0.0, value, 2 * (float)Math.PI);
                AdjustThumb();
                if (Changed != null)
                {
                    Changed();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="BaseControl.ClientSizeChanged"/> event.
        /// </summary>
        protected override void OnClientSizeChanged(System.EventArgs e)
        {
            base.OnClientSizeChanged(e);
            // Center is only updated here, so positions are wrong until the control receives its
            // first client size change.
            center = new Position(Width / 2, Height / 2);
        }

        /// <summary>
        /// Moves the thumb to the pressed point when the track is hit.
        /// </summary>
        /// <param name='mb'>
        /// The pressed mouse button.
        /// </param>
        protected override void OnMousePressed(MouseButton mb)
        {
            base.OnMousePressed(mb);
            Position mousePosition = new Miyagi.Core.Position(GuiMgr.InputManager.MouseX - DerivedPosition.X,
                                                    GuiMgr.InputManager.MouseY - DerivedPosition.Y);
            // Only presses that land on the ring between the inner and outer track radius move the
            // thumb; presses inside or outside it are ignored.
            if (IsInTrack(mousePosition))
            {
                AngleInRadians = AngleFromPosition(mousePosition, center.Distance(mousePosition), center);
            }
        }

        private void AdjustRadius()
        {
            // Keeps the thumb center half a thumb inside the edge; width 200 and thumb 40 give a
            // radius of 80.
            int trackWidth = TrackWidth;
            radius = Width/2 - ThumbSize/2;
            TrackWidth = trackWidth;
            AdjustThumb();
        }

        private void AdjustThumb()
        {
            Position thumbPos = PositionFromAngle(angleInRadians, radius, center);

            // Converts the thumb center into its top-left corner.
            thumb.Position = new Position(thumbPos.X - ThumbSize / 2, thumbPos.Y - ThumbSize / 2);
        }

        /// <summary>
        /// Check, whether a given Position is located above the track.
        /// </summary>
        private bool IsInTrack(Miyagi.Core.Position position)
        {
            int r = center.Distance(position);
            return trackInnerRadius <= r && r <= trackOuterRadius;
        }

        #region Static Helper Methods

        private Miyagi.Core.Position PositionFromAngle(double angleInRadians, double radius, Miyagi.Core.Position center)
        {
            int getX = (int)(radius * Math.Cos(angleInRadians));
            int getY = (int)(radius * Math.Sin(angleInRadians));
            // Y is negated because screen Y grows downward, so angle 0 points right and π/2 points
            // up.
            return center + new Miyagi.Core.Position(getX, -getY);
        }

        private double AngleFromPosition(Miyagi.Core.Position position, double radius, Miyagi.Core.Position center)
        {
            // The radius passed in is the distance from the center, so the ratio stays within
            // -1..1 and Acos returns 0..π.
            double angle = Math.Acos((position.X - center.X) / radius);
            // Points below the center map to the lower half, π..2π, matching the flipped Y in
            // PositionFromAngle.
            if (position.Y > center.Y && angle > 0)
            {
                angle = 2.0 * Math.PI - angle;
            }
            return angle;
        }

        protected static int DegreesFromRadians(double radians)
        {
            // Truncates instead of rounding, so reading Angle back can give one degree less than
            // the value set.
            return (int)(radians * 180.0 / Math.PI);
        }

        protected static double RadiansFromDegrees(int degrees)
        {
            return degrees * Math.PI / 180.0;
        }
        #endregion Static Helper Methods

    }
}
