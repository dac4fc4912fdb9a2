/*
 * Base for GUI controls that follow an object in the 3D scene. Each Update projects the bound
 * object's position plus a 3D offset to the screen, shifts it by a 2D offset and sets opacity from
 * the returned distance. Screen offsets are kept in a 1024x768 reference space and converted
 * through per-axis factors that the constructor computes once from the current resolution. An
 * optional scaling mode resizes the whole control tree by Scale times a resolution factor, and
 * while it is on, newly added children are scaled to match.
 */
namespace Seltalia.Crazytv.MadGui.InGame
{
    using System;
    using System.Linq;

    using Miyagi.Core;
    using Miyagi.Controls;

    using Mogre;
    using Seltalia.Crazytv.Client.Visualization;

    public abstract class InGameControl : ScreenProjectedControl
    {
        private const float RESBASE_X = 1024;
        private const float RESBASE_Y = 768;

        /// <summary>
        /// ratio defines global coordinates multiplyer from base 1024x768 to resolution selected by user
        /// </summary>
        private float aspectX, aspectY;

        //calculated in constructor on base of aspect ration
        private float aspectXOneOver, aspectYOneOver;

        private Vector2 offset2D; //expected @1024x768

        private float lastDistance;

        protected float realOpacity = 1;

        #region ScaleFactor - resized sizes of controls from definison
        private bool applyScale;
        private float scale;
        #endregion

        #region Public Properties
        public ILocatable boundObject{get; private set;}
        public Vector2 Offset2D
        {
            // Example: at 1280x1024 the factors are 1.25 and 1.333, so setting (-64, -16) stores
            // (-51.2, -12), and reading returns (-64, -16) again.
            get { return new Vector2(offset2D.x * aspectX, offset2D.y * aspectY); } //recalculated to current resolution
            set { offset2D = new Vector2(value.x * aspectXOneOver, value.y * aspectYOneOver); } //recalculate from current resolution to base resolution
        }
        public Vector3 Offset3D {get; set;}
        public float FullVisibleAt {get; set;}
        public float ScaleFactor {get; set;}
        public float FadeFactor {get; set;}
        protected bool ApplyScale
        {
            get { return applyScale; }
            set 
            {
                if (applyScale == value) return;

                if (applyScale) //set old value to 1
                    DoScale(scale, 1);
                else
                {
                    // set aspect ratio to new
                    DoScale(1, ResolutionScale); 
                    DoScale(1, Scale);
                }

                applyScale = value;
            }
        }
        protected float Scale
        {
            get { return scale; }
            set
            {
                if (ApplyScale)
                    DoScale(scale, value);
                scale = value;
            }
        }
        private float ResolutionScale
        {
            // Takes the smaller of the two inverse factors, so both axes use one uniform factor;
            // at 2048x1536 it is 0.5.
            get { return System.Math.Min(aspectXOneOver, aspectYOneOver); }
        }
        #endregion

        #region Constructor and Overrides
        public InGameControl(string name, string material, Size defaultSize, ILocatable boundObject)
            : base(name, material, defaultSize)
        {
            this.aspectX = GuiManager.Singleton.ScreenResolutionX / RESBASE_X;
            this.aspectY = GuiManager.Singleton.ScreenResolutionY / RESBASE_Y;
            this.aspectXOneOver = 1 / aspectX;
            this.aspectYOneOver = 1 / aspectY;
            this.ApplyScale = false;
            this.scale = 1;

            this.boundObject = boundObject;
            Offset2D = new Vector2();
            Enabled = false; // enabled is to get focus, shall not rely on this
            Controls.ItemAdded += Control_Added;
        }

        protected void Control_Added(Miyagi.Collections.BaseCollection<BaseControl> sender, BaseControl item)
        {
            if (!ApplyScale) return;
            // While scaling is on, the existing tree already carries Scale times ResolutionScale,
            // so a new child gets that same factor to match its siblings; for example, Scale 2 at
            // 2048x1536 gives 1, and nothing is resized.
            var ratio = Scale * ResolutionScale;
            if (ratio != 1)
                DoScale(ratio, item);
        }

        private void DoScale(float from, float to)
        {
            // Scales by the quotient so that moving from an old factor to a new one applies only
            // the change; going from 2 to 1 multiplies sizes by 0.5.
            var ratio = to / from;
            if (ratio != 1)
                DoScale(ratio, this);
        }

        private void DoScale(float ratio, BaseControl control)
        {
            control.Size = DoScale(ratio, control.Size);
            foreach (BaseControl child in control.Controls) 
                DoScale(ratio, child);
        }

        private Size DoScale(float ratio, Size size)
        {
            // Sizes are truncated to whole pixels, so 33 x 0.5 gives 16.
            return new Size((int)(size.Width * ratio), (int)(size.Height * ratio));
        }

        /// <summary>
        /// A negative distance hides the control, and FullVisibleAt of 0 turns fading off. Beyond
        /// FullVisibleAt, opacity is realOpacity / (realOpacity + delta / FadeFactor); with
        /// realOpacity 1, FullVisibleAt 200, FadeFactor 300 and distance 500 this gives 1 / (1 + 1)
        /// = 0.5.
        /// </summary>
        private void DoDistanceVisibility(float distance)
        {
            if (distance < 0)
                Opacity = 0;
            else if (FullVisibleAt == 0 || FullVisibleAt > distance) //closer than distance:
                Opacity = realOpacity;
            else //distance range of visibility dimming
            {
                var delta = distance - FullVisibleAt;
                Opacity = realOpacity / (realOpacity + (delta / FadeFactor));
            }
                
            lastDistance = distance;
        }

        public virtual void Update()
        {
            // The reference-space offset2D field is passed here, not the converted Offset2D
            // property, and opacity is set before base.Update runs.
            var distance = UpdatePosition(boundObject.Location.Position + Offset3D, offset2D);
            DoDistanceVisibility(distance);
            base.Update();
        }
        #endregion
    }
}
