/*
 * Abstract base for movable popup forms that share one set of padding, border and inner border
 * sizes, along with tables of material names. The constructor registers SimulationUpdate with the
 * local updater, and Dispose removes that same registration, so subclasses receive the updater's
 * calls by overriding SimulationUpdate. Subclasses implement InitializePopup to build their
 * controls. The per-frame Update is sealed and only forwards to the base.
 */
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Miyagi.Core;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    public abstract class Popup : Miyagi.Controls.Form
    {
        internal const string MAIN_MATERIAL = "Popup";
        internal const string OPAQUE_MATERIAL = "Popup_Opaque";




        internal static readonly Miyagi.Core.BorderSize BORDERSIZE =
            new Miyagi.Core.BorderSize(19, 18, 20, 40);

        internal static readonly Miyagi.Core.BorderSize INNER_BORDERSIZE =
            new Miyagi.Core.BorderSize(127, 127, 127, 127);

        internal static readonly Miyagi.Core.Padding PADDING =
            new Miyagi.Core.Padding(20, 21, 19, 41);

        #region Data
        protected const int MENUBAR_TEXT_XOFFSET = 24;
        protected const int CLOSEBUTTON_RIGHTMARGIN = 8;

        protected const int EMPLOYEEOVERVIEWPANEL_XOFFSET = 12;
        protected const int EMPLOYEEOVERVIEWPANEL_YOFFSET = 6;


        #endregion Data

        #region Constant Tables
        // For faster switches on the materials, so they do not have to be searched for each time
        public static readonly string[] MENUBAR_ORDERSWITCH_MATERIALS = new[]
                                                                        {
                                                                            "Menubar_Star", "Menubar_Series",
                                                                            "Menubar_Movies", "Menubar_Shows"
                                                                        };
        public static readonly string[] MENUBAR_PLAYSWITCH_MATERIALS = new[] { "Menubar_Play", "Menubar_Stop" };
        /// <summary>
        /// Callers index these arrays, so reordering the entries changes which material a given
        /// index selects.
        /// </summary>
        public static readonly string[] JOBTYPE_MATERIALS = new[]
                                                            {
                                                                "Job_Actor",
                                                                "Job_Actor_Male",
                                                                "Job_Actor_Female",
                                                                "Job_Cutter",
                                                                "Job_Director",
                                                                "Job_Newsanchor",
                                                                "Job_Showhost",
                                                                "Job_Writer"
                                                            };
        public static readonly string[] BACKGROUND_MATERIALS = new[]
                                                               {
                                                                   "Background_BlueLight",
                                                                   "Background_BlueDark",
                                                                   "Background_OrangeLight",
                                                                   "Background_OrangeDark"
                                                               };
        #endregion Constant Tables



        protected Popup(string name, string material, Size size) : base(name, material, size)
        {
            // Subclass constructors run after this one, so they can replace these frame values.
            Padding = PADDING;
            Border.Size = BORDERSIZE;
            InnerBorder.Size = INNER_BORDERSIZE;
            Movable = true;
            
            // Registers this popup together with SimulationUpdate; Dispose passes the same pair to
            // RemoveCall. Because the method is virtual, the delegate calls the subclass override.
            GameState.LocalUpdater.Updater.AddNextMinute(this, SimulationUpdate);
        }

        protected abstract void InitializePopup();

        protected override void Dispose(bool disposing)
        {
            // Unregisters only on explicit disposal, not on the finalizer path.
            if (disposing)
            {
                GameState.LocalUpdater.Updater.RemoveCall(this, SimulationUpdate);
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Empty by default; subclasses override it to react to the updater's calls.
        /// </summary>
        public virtual void SimulationUpdate()
        {
        }
        
        /// <summary>
        /// Sealed so that subclasses cannot hook the per-frame update; timed game work goes in
        /// SimulationUpdate instead.
        /// </summary>
        protected sealed override void Update()
        {
            base.Update();
        }
    }
}
