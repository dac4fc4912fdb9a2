/*
 * Holds the names of the client's sound effects as string constants, so callers share one spelling
 * of each sound instead of repeating literals.
 */
using Seltalia.Util.Reflection;

namespace Seltalia.Crazytv.Client
{
    public static class AudioEffect
    {
        public const string CUT_SCENE = "campaign_cutscene_sound";
        public const string TV_NOISE = "tv_static";

        public const string ADD_MONEY = "addmoney";
        public const string LOSE_MONEY = "losemoney";
        public const string WAYPOINT = "waypoint";
        public const string OPEN_MENU = "openmenu";
        public const string BUILD_ROOM = "buildroom";
        public const string DROP = "drop";
        public const string DRAG = "drag";
        public const string MINIMIZE = "minimize";
        public const string MAXIMIZE = "maximize";
        public const string NEXT_MENU = "nextmenu";
        public const string PRODUCTION_START = "productionstart";
        public const string PRODUCTION_ABORT = "productionabort";
        public const string PRODUCTION_FINISH = "finishitem";
        public const string PRODUCTION_STAR = "productionstar";
        public const string AD_SUCCESS = "adwin";
        public const string AD_FAIL = "adlose";
        /// <summary>
        /// The three archive constants share one sound name, so adding an ad contract, a concept or
        /// a telecast to the archive plays the same effect. Changing one of these values makes that
        /// case play a different sound from the other two.
        /// </summary>
        public const string ROOM_ARCHIVE_ADD_ADCONTRACT = "archiveadd";
        public const string ROOM_ARCHIVE_ADD_CONCEPT = "archiveadd";
        public const string ROOM_ARCHIVE_ADD_TELECAST = "archiveadd";
        public const string ROOM_STUDIO_SET_BUILD = "setbuildup";
        public const string ROOM_STUDIO_SET_RAISE = "setbreak";
        public const string JOB_ALLOCATION_REMOVE = "jobdismiss";
        public const string ELEVATOR = "elevator";
        public const string ATTRIBUTE_RAISED = "godray";
        public const string DEMOLISH = "demolish";
        public const string FIRE_WORKER = "stafffire";
        public const string ERROR = "error";
        public const string TV_SWITCH = "tv_switch";
        public const string SCIENCE_START = "sciencestart";
        public const string SCIENCE_FINISH = "sciencefinish";
        /// <summary>
        /// Unlike the entries around it, this value ends in an underscore and is named a pattern,
        /// so it is not a complete sound name on its own.
        /// </summary>
        public const string SLIDER_PATTERN = "slider_";
        public const string DEFUSE = "sabotage_defuse_loop";
        public const string DEFUSE_SUCCESSFUL = "sabotage_defuse_success";
        public const string OPEN_MAIN_MENU = "open_mainmenue";
        public const string CLOSE_MAIN_MENU = "close_mainmenue";
        public const string CLICK_MENU_ITEM = "click_1";
        public const string VACUUM = "vacuum";
    }
}
