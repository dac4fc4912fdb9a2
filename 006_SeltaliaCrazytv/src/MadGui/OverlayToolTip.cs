using System;
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Tooltip that is also able to show Overlays in a popup window
    /// </summary>
    public class OverlayToolTip:ToolTip
    {
        /// <summary>
        /// Special Window for Overlays
        /// </summary>
        protected class OverlayToolTipWindow:ToolTip.ToolTipWindow
        {
            /// <summary>
            /// The Overlay that is to be displayed
            /// </summary>
            private Overlay overlay;

            /// <summary>
            /// Initializes an new Instance of the OverlayToolTipWindow class.
            /// </summary>
            /// <param name="name">The name of this control. Use BaseControl.GenerateFreeName()
            /// to generate a valid Name</param>
            /// <exception cref="ArgumentException">Thrown if name already exists or is
            /// null or empty</exception>
            public OverlayToolTipWindow(string name)
                : base(name, "Help_Opaque")
            {
                // These are the defaults for the normal overlay look. SetData switches them for
                // each overlay it gets.
                Padding = HelpWindow.PADDING;
                Border.Size = HelpWindow.BORDERSIZE;
                InnerBorder.Size = HelpWindow.INNER_BORDERSIZE;
                AutoSize = false;
                Opacity = 1f;
            }

            /// <summary>
            /// Sets the overlay as data.
            /// </summary>
            /// <param name="data">The object.</param>
            /// <exception cref="ArgumentException"></exception>
            protected override void SetData(object data)
            {
                // Only ToolTipData is accepted. Any other data, including null, throws.
                if (data is ToolTipData==false)
                {
                    throw new ArgumentException("data", "Data is invalid");
                }
                SuspendLayout();
                // Takes the previous overlay off the window before the new one is added. The
                // overlay itself belongs to its ToolTipData and isn't disposed here.
                if (overlay != null)
                {
                    Controls.Remove(overlay);
                }

                // Reading Overlay may build it lazily the first time it is read.
                overlay = ((ToolTipData)data).Overlay;
                // Single-line overlays are drawn with no background, border or padding, and just a
                // 2 px gap.
                if (overlay is SingleLineOverlay)
                {
                    Padding = new Padding(2);
                    Border.Size = BorderSize.Zero;
                    InnerBorder.Size = BorderSize.Zero;
                    ToolTipDisplayMode = TooltTipDisplayMode.NoBackground;
                }
                else
                {
                    Padding = HelpWindow.PADDING;
                    Border.Size = HelpWindow.BORDERSIZE;
                    InnerBorder.Size = HelpWindow.INNER_BORDERSIZE;
                    ToolTipDisplayMode = TooltTipDisplayMode.Normal;
                }

                Controls.Add(overlay);
                // Called after the overlay is added and before the window is sized, so any text
                // BeforeDisplay changes is in place first.
                overlay.BeforeDisplay();

                // The window is made large enough that its client area holds the overlay exactly.
                Size = SizeFromClientSize(overlay.Size);
                ResumeLayout();
            }

            protected override void Dispose(bool disposing)
            {
                // Only takes the overlay off the window and doesn't dispose it. Disposing is up to
                // ToolTipData.Cleanup.
                if (disposing && overlay != null)
                {
                    Controls.Remove(overlay);
                    overlay = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Represents the data that a tooltip gets
        /// </summary>
        private class ToolTipData
        {
            private bool isInitialized; //Whether the overlay has been initialized yet
            private Overlay overlay;    //The initialized overlay
            /// <summary>
            /// Gets or sets a flag that indicates whether the overlay should be disposed
            /// when unregistered. (bug workaround)
            /// </summary>
            private bool DisposeOverlay { get; set; }
            /// <summary>
            /// Gets or sets the initializer.
            /// </summary>
            /// <value>The initializer.</value>
            private Func<Overlay> Initializer { get; set; }

            /// <summary>
            /// Gets whether the GUI element has been initialized already or not.
            /// </summary>
            /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
            public bool IsInitialized
            {
                get { return isInitialized; }
                private set
                {
                    isInitialized = value;
                    if(value)
                    {
                        // Once the overlay exists, it is taken off the GUI manager's orphan list,
                        // since the tooltip window now parents it.
                        GuiManager.Singleton.OrphanControls.Remove(overlay);
                    }
                }
            }

            /// <summary>
            /// Returns the overlay and initializes it if needed
            /// </summary>
            /// <value>The overlay.</value>
            public Overlay Overlay
            {
                get
                {
                    if(IsInitialized == false)
                    {
                        // The initializer runs only once. Later reads return the same overlay,
                        // with Target reset to the current owner each time.
                        overlay = Initializer();
                        IsInitialized = true;
                    }
                    overlay.Target = Owner;
                    return overlay;
                }
            }

            /// <summary>
            /// Gets or sets the owner's control
            /// </summary>
            /// <value>The owner.</value>
            private BaseControl Owner { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="OverlayToolTip.ToolTipData"/> class.
            /// </summary>
            /// <param name="initializer">The initializer.</param>
            /// <param name="owner">The owner.</param>
            /// <param name="disposeOverlay">if set to <c>true</c> dispose the overlay when unregistered.</param>
            public ToolTipData(Func<Overlay> initializer, BaseControl owner, bool disposeOverlay)
            {
                Initializer = initializer;
                // The overlay is still null here, so the setter has nothing to remove yet.
                IsInitialized = false;
                DisposeOverlay = disposeOverlay;
                Owner = owner;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="OverlayToolTip.ToolTipData"/> class.
            /// </summary>
            /// <param name="overlay">The overlay.</param>
            /// <param name="owner">The owner's control.</param>
            /// <param name="disposeOverlay">if set to <c>true</c> dispose the overlay when unregistered.</param>
            public ToolTipData(Overlay overlay, BaseControl owner, bool disposeOverlay)
            {
                this.overlay = overlay;
                // Given an overlay that already exists, so it counts as initialized at once and is
                // removed from the orphan list.
                IsInitialized = true;
                DisposeOverlay = disposeOverlay;
                Owner = owner;
            }

            /// <summary>
            /// Cleans up this instance.
            /// </summary>
            public void Cleanup ()
            {
                // If a lazy overlay was never shown, nothing was built and nothing is disposed.
                // Shared overlays are never disposed here.
                if(IsInitialized && DisposeOverlay)
                {
                    overlay.Dispose();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the OverlayToolTip class.
        /// </summary>
        /// <param name="name">New of the tooltip</param>
        public OverlayToolTip(string name)
            : base(name, string.Empty)
        {
            // The delays are in milliseconds: the tooltip shows after 2 s and hides after 15 s.
            AutoPopDelay = 15000;
            InitialDelay = 2000;
            ReshowDelay = 2000;
        }


        protected override ToolTip.ToolTipWindow InitializeWindow(string name, string material)
        {
            return new OverlayToolTipWindow(name);
        }

        /// <summary>
        /// Will always throw an <see cref="NotSupportedException"/>
        /// </summary>
        /// <param name="control">Ignored</param>
        /// <param name="data">Ignored</param>
        /// <exception cref="NotSupportedException">Always thrown</exception>
        public override void SetToolTip(BaseControl control, object data)
        {
            // Blocks the untyped base method, so every registration has to go through ToolTipData.
            throw new NotSupportedException("Use the specific methods for this class");
        }

        /// <summary>
        /// Sets a shared tool tip for a control. "Shared" means all controls referencing the
        /// same overlay share its content. If you want to generate individual GUI elements
        /// for each control use <see cref="SetLazyToolTip(BaseControl, Func{Overlay})"/>
        /// instead.
        /// </summary>
        /// <param name="control">The control thet the tool is to be associated with</param>
        /// <param name="overlay">The overlay</param>
        public void SetSharedToolTip(BaseControl control, Overlay overlay)
        {
            // The owner is null and dispose is false: a shared overlay is never disposed by the
            // tooltip, because other controls may still be using it.
            SetToolTip(control, new ToolTipData(overlay, null, false));
        }

        /// <summary>
        /// Registeres a new lazy tool tip for a control. The difference between a regular
        /// tooltip and this lazy version is that the associated overlay will be initialized
        /// when first needed an not when this method is called. This allows to associate
        /// a different overlay with the same control without constantly having to create a
        /// new control. Example: In the given example two tooltips are registered to a single
        /// button that should show different information depending
        /// on the things the player can currently do.
        /// <code>
        /// control.SetLazyToolTip(control, delegate()
        /// {
        ///     return OverlayForResearchProjects(control as Button);
        /// });
        /// control.SetLazyToolTip(control, delegate()
        /// {
        ///     return OverlayForStudioLesson(control as Button);
        /// });
        /// </code>
        /// It is your responsibity to make sure that controls are valid elsewhere.
        /// Of course you can also use one overlay for many different controls. This overlay
        /// will also be disposed when unregistered.
        /// </summary>
        /// <param name="control">The control thet the tool is to be associated with</param>
        /// <param name="initializer">The initializer for the overlay</param>
        public void SetLazyToolTip(BaseControl control, Func<Overlay> initializer)
        {
            SetLazyToolTip(control, null, initializer);
        }

        /// <summary>
        /// Registeres a new lazy tool tip for a control. The difference between a regular
        /// tooltip and this lazy version is that the associated overlay will be initialized
        /// when first needed an not when this method is called. This allows to associate
        /// a different overlay with the same control without constantly having to create a
        /// new control. Example: In the given example two tooltips are registered to a single
        /// button that should show different information depending
        /// on the things the player can currently do.
        /// <code>
        /// control.SetLazyToolTip(control, delegate()
        /// {
        ///     return OverlayForResearchProjects(control as Button);
        /// });
        /// control.SetLazyToolTip(control, delegate()
        /// {
        ///     return OverlayForStudioLesson(control as Button);
        /// });
        /// </code>
        /// It is your responsibity to make sure that controls are valid elsewhere.
        /// Of course you can also use one overlay for many different controls. This overlay
        /// will also be disposed when unregistered.
        /// </summary>
        /// <param name="control">The control thet the tool is to be associated with</param>
        /// <param name="owner">The owner whose skin is to be used for this overlay</param>
        /// <param name="initializer">The initializer for the overlay</param>
        public void SetLazyToolTip(BaseControl control, BaseControl owner, Func<Overlay> initializer)
        {
            // Lazy overlays are disposed when they are unregistered or replaced.
            SetToolTip(control, new ToolTipData(initializer, owner, true));
        }

        /// <summary>
        /// Registers a control for which a tooltip is shown. If a new tooltip is
        /// registered over an old tooltip the old one will be replaced. The data
        /// object can be later accessed using <see cref="GetData"/>. If data is
        /// null an existing tooltip will be removed instead.
        /// </summary>
        /// <param name="control">The control that a tooltip is to be registered to</param>
        /// <param name="data">The new tool tip data</param>
        /// <exception cref="ArgumentNullException">Thrown if either
        /// control is null or invalid.</exception>
        private void SetToolTip(BaseControl control, ToolTipData data)
        {
            if (controls.Contains(control))
            {
                // Replacing a tooltip goes through RemoveToolTip, so the old data is cleaned up
                // and its overlay disposed if it owns it.
                RemoveToolTip(control);
            }

            base.SetToolTip(control, data);
        }

        /// <summary>
        /// Removes the tooltip information from a registered control. If the control has
        /// not previously been registered
        /// </summary>
        /// <param name="control">The control to alter</param>
        /// <exception cref="ArgumentNullException">Thrown if control is
        /// null or invalid.</exception>
        public override void RemoveToolTip(BaseControl control)
        {
            object oData;
            if (tooltip_data.TryGetValue(control, out oData))
            {
                ToolTipData data = oData as ToolTipData;

                // The base entry is removed before Cleanup, so the disposed overlay can no longer
                // be reached through the tooltip.
                base.RemoveToolTip(control);
                data.Cleanup();
            }
        }

        /// <summary>Releases unmanaged and - optionally - managed resources</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        /// <exception cref="NullReferenceException">Thrown if there are any overlays that don't have a parent (orphaned).
        /// It is your job to make sure that this does not happen.</exception>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The values are copied first, because base.Dispose may clear tooltip_data before
                // the cleanup loop runs.
                object[] values = new object[tooltip_data.Values.Count];
                tooltip_data.Values.CopyTo(values, 0);

                base.Dispose(disposing);

                foreach (object oData in values)
                {
                    ToolTipData data = oData as ToolTipData;
                    data.Cleanup();
                }
            }
        }

        /// <summary>
        /// Removes the overlays associated with this controls
        /// </summary>
        /// <param name="controls">An array of controls to remove the overlays from</param>
        public static void RemoveOverlays(params BaseControl[] controls)
        {
            // Does nothing if the default GUI's tooltip isn't an OverlayToolTip. Null controls are
            // skipped.
            OverlayToolTip toolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            if(toolTip != null)
            {
                foreach(BaseControl control in controls)
                {
                    if(control!=null)
                    {
                        toolTip.RemoveToolTip(control);
                    }
                }
            }
        }
    }
}
