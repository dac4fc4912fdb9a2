/*
 * Gathers the GUI's shared names and measures in one static class: material names as single
 * strings or as index-aligned arrays, pixel sizes given both as Miyagi Size, Padding and
 * BorderSize values and as matching int constants, and text scheme names with font point sizes.
 * Init is the one method with side effects. It registers every text scheme with
 * GuiManager.Singleton and then reads each scheme's character height back into the font height
 * properties. Those properties, and the text panel heights and sizes built on them, stay 0 until
 * Init has run, so Init has to come before any layout that reads them. The three Get...Version
 * helpers build variant material names by prefixing a fixed word.
 */
#region Using

using Mogre;
using Miyagi;
using Miyagi.Core;
using Seltalia.MogreUtil;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// The class has only static members, so its static readonly fields are set in the order they
    /// appear when the class is first touched. A field that reads another field of this class
    /// declared below it would get 0 or null.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Public const values are copied into the code that uses them when that code is compiled,
        /// so a change here reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string DEMOLISH = "Room_Demolish";

        /// <summary>
        /// Array order is the only link between an index and a material, so reordering changes
        /// which icon a given index selects. readonly fixes only the array reference: its elements
        /// can still be overwritten by any code in the assembly, and every reader would see the
        /// change.
        /// </summary>
        internal static readonly string[] CHAREDITOR_GENDER_MATERIAL = new[]
                                                                           {
                                                                               "CharEditor_Icon_Female",
                                                                               "CharEditor_Icon_Male"
                                                                           };

        /// <summary>
        /// Four entries, so the valid indexes are 0 to 3.
        /// </summary>
        internal static readonly string[] CHAREDITOR_HAIR_MATERIAL = new[]
                                                                         {
                                                                             "CharEditor_Icon_Hair_Black",
                                                                             "CharEditor_Icon_Hair_Blond",
                                                                             "CharEditor_Icon_Hair_Brown",
                                                                             "CharEditor_Icon_Hair_Red"
                                                                         };

        /// <summary>
        /// Four entries, valid indexes 0 to 3, in the order listed rather than alphabetical.
        /// </summary>
        internal static readonly string[] CHAREDITOR_SKIN_MATERIAL = new[]
                                                                         {
                                                                             "CharEditor_Icon_Skin_Brown",
                                                                             "CharEditor_Icon_Skin_White",
                                                                             "CharEditor_Icon_Skin_Red",
                                                                             "CharEditor_Icon_Skin_Yellow"
                                                                         };

        /// <summary>
        /// Two entries, so only indexes 0 and 1 are valid; the trailing comma after the second
        /// entry is allowed by C# and adds no element.
        /// </summary>
        internal static readonly string[] MOVIEEDITOR_PLAYSWITCH_MATERIALS = new[]
                                                              {
                                                                  "MovieEditor_Play",
                                                                  "MovieEditor_Break",
                                                              };

        /// <summary>
        /// Eight team colours in the same order as TEAMCOLOR_NORMAL; the two arrays differ only in
        /// the _16 and _32 suffix.
        /// </summary>
        internal static readonly string[] TEAMCOLOR_SMALL = new[] { "Teamcolor_Black_16", "Teamcolor_Blue_16", "Teamcolor_Green_16",
                                                             "Teamcolor_Orange_16", "Teamcolor_Pink_16", "Teamcolor_Red_16", 
                                                             "Teamcolor_White_16", "Teamcolor_Yellow_16"};

        /// <summary>
        /// Must stay index-aligned with TEAMCOLOR_SMALL: for example, index 3 gives
        /// Teamcolor_Orange_16 there and Teamcolor_Orange_32 here.
        /// </summary>
        internal static readonly string[] TEAMCOLOR_NORMAL = new[] { "Teamcolor_Black_32", "Teamcolor_Blue_32", "Teamcolor_Green_32",
                                                             "Teamcolor_Orange_32", "Teamcolor_Pink_32", "Teamcolor_Red_32", 
                                                             "Teamcolor_White_32", "Teamcolor_Yellow_32"};

        /// <summary>
        /// Holds the same two strings as ADPANEL_AUDIENCE_MATERIAL and
        /// ADPANEL_AUDIENCE_PER_MATERIAL further down, written as separate literals, so renaming
        /// one needs the other changed too.
        /// </summary>
        internal static readonly string[] ADPANEL_TYPE_MATERIALS = new[]
                                                                        {
                                                                            "AdPanel_Audience",
                                                                            "AdPanel_AudiencePer"
                                                                        };

        /// <summary>
        /// Eight audience groups. NEWSFEED_MATERIALS lists the same groups in the same order, so
        /// index 5 yields Audience_Emo here and Newsfeed_Emo there.
        /// </summary>
        internal static readonly string[] AUDIENCE_MATERIALS = new[]
                                                                   { "Audience_Nerd", "Audience_Pensionist", "Audience_Intellectual", "Audience_Housewife",
                                                                     "Audience_Macho", "Audience_Emo", "Audience_Hippie", "Audience_Yuppie" };

        /// <summary>
        /// Keep in step with AUDIENCE_MATERIALS; adding a group to only one array breaks the shared
        /// indexing.
        /// </summary>
        internal static readonly string[] NEWSFEED_MATERIALS = new[]
                                                                   { "Newsfeed_Nerd", "Newsfeed_Pensionist", "Newsfeed_Intellectual", "Newsfeed_Housewife",
                                                                     "Newsfeed_Macho", "Newsfeed_Emo", "Newsfeed_Hippie", "Newsfeed_Yuppie" };

        /// <summary>
        /// Four star states at indexes 0 to 3; reading index 4 or more, or a negative index, throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal static readonly string[] SINGLESTAR_MATERIALS = new[]
                                                                     {
                                                                         "Star_Blank", "Star_Grey", "Star_Yellow",
                                                                         "Star_Green"
                                                                     };

        /// <summary>
        /// These two are static readonly rather than const, so they are read at run time and cannot
        /// appear where C# needs a constant, such as a switch case label.
        /// </summary>
        internal static readonly string SPEEDGAUGE_FAST_MATERIAL = "Speedgauge_Fast";
        internal static readonly string SPEEDGAUGE_SLOW_MATERIAL = "Speedgauge_Slow";

        /// <summary>
        /// Private prefixes read only by GetSmallVersion, GetBigVersion and GetInactiveVersion at
        /// the end of the class; each is joined to the material name with no separator.
        /// </summary>
        private const string SMALL_PREFIX = "Small";
        private const string BIG_PREFIX = "Big";
        private const string INACTIVE_PREFIX = "Inactive";

        /// <summary>
        /// Six attributes in the same order as ATTRIBUTES_SINGLE_MATERIALS and
        /// ATTRIBUTES_HELP_MATERIALS, so one attribute index fits all three arrays; index 4, for
        /// example, gives the Humor entry in each.
        /// </summary>
        internal static readonly string[] EMPPANEL_ATTRIBUTES_MATERIALS = new[]
                                                                                {
                                                                                    "Attributes_Creativity",
                                                                                    "Attributes_Intellect",
                                                                                    "Attributes_Ego",
                                                                                    "Attributes_Charisma",
                                                                                    "Attributes_Humor",
                                                                                    "Attributes_Respectability"
                                                                                };

        /// <summary>
        /// Same six attributes and order as EMPPANEL_ATTRIBUTES_MATERIALS.
        /// </summary>
        internal static readonly string[] ATTRIBUTES_SINGLE_MATERIALS = new[]
                                                                            {
                                                                                "Attribute_Single_Creativity",
                                                                                "Attribute_Single_Intellect",
                                                                                "Attribute_Single_Ego",
                                                                                "Attribute_Single_Charisma",
                                                                                "Attribute_Single_Humor",
                                                                                "Attribute_Single_Respectability"
                                                                            };

        /// <summary>
        /// Same six attributes and order as the two arrays above.
        /// </summary>
        internal static readonly string[] ATTRIBUTES_HELP_MATERIALS = new[]
                                                                          {
                                                                              "Attribute_Help_Creativity",
                                                                              "Attribute_Help_Intellect",
                                                                              "Attribute_Help_Ego",
                                                                              "Attribute_Help_Charisma",
                                                                              "Attribute_Help_Humor",
                                                                              "Attribute_Help_Respectability"
                                                                          };

        /// <summary>
        /// Five frame kinds. SCHEDULEFRAME_BORDER_MATERIALS has the same five positions, so index 2
        /// gives ScheduleFrame_Series here and ScheduleFrame_Border_Series there.
        /// </summary>
        internal static readonly string[] SCHEDULEFRAME_MATERIALS = new[]
                                                                         {
                                                                             "ScheduleFrame_Empty", "ScheduleFrame_News", "ScheduleFrame_Series", "ScheduleFrame_Show", "ScheduleFrame_Movie"
                                                                         };

        /// <summary>
        /// Position 0 is string.Empty and sits where SCHEDULEFRAME_MATERIALS has
        /// ScheduleFrame_Empty; it keeps this array five entries long so the indexes stay aligned.
        /// </summary>
        internal static readonly string[] SCHEDULEFRAME_BORDER_MATERIALS = new[]
                                                                               {
                                                                                   string.Empty, "ScheduleFrame_Border_News",
                                                                                   "ScheduleFrame_Border_Series",
                                                                                   "ScheduleFrame_Border_Show",
                                                                                   "ScheduleFrame_Border_Movie"
                                                                               };

        /// <summary>
        /// Red, green, blue and alpha components, each in the range 0 to 255; Init divides each by
        /// 255f to build a Mogre ColourValue.
        /// </summary>
        internal static readonly int[] LIGHTBLUE_FONT_COLOR = new[] { 162, 205, 255, 255 };
        /// <summary>
        /// Same four-component, 0 to 255 layout as LIGHTBLUE_FONT_COLOR.
        /// </summary>
        internal static readonly int[] MONEYPOSITIVE_COLOR = new[] { 0, 255, 0, 255 };
        internal static readonly int[] MONEYNEGATIVE_COLOR = new[] { 255, 0, 0, 255 };


        // Materialnamen für verschiedene Buttons
        internal const string DUMMY_MATERIAL = "Dummy";

        internal const string CHAREDITOR_MATERIAL = "CharEditor";
        internal const string CHAREDITOR_LISTBOX_MATERIAL = "OptionsListBox";
        internal const string CHAREDITOR_MENUBAR_MATERIAL = "CharEditor_Menubar";
        internal const string CHAREDITOR_BODIES_MATERIAL = "CharEditor_Bodies";
        internal const string CHAREDITOR_HEADS_MATERIAL = "CharEditor_Heads";
        internal const string CHAREDITOR_CIRCLE_MATERIAL = "CharEditor_Circle";
        internal const string CHAREDITOR_RANDOM_MATERIAL = "CharEditor_Random";
        internal const string CHAREDITOR_SMILEY_HAPPY_MATERIAL = "CharEditor_Smiley_Happy";
        internal const string CHAREDITOR_SMILEY_SAD_MATERIAL = "CharEditor_Smiley_Sad";
        internal const string CHAREDITOR_FRAME_LINE_MATERIAL = "CharEditor_Frame_line";
        /// <summary>
        /// Unlike its neighbours, this name ends in an underscore, as does
        /// CHAREDITOR_HAIRSLIDER_MATERIAL on the next line.
        /// </summary>
        internal const string CHAREDITOR_SKINSLIDER_MATERIAL = "CharEditor_SkinSlider_";
        internal const string CHAREDITOR_HAIRSLIDER_MATERIAL = "CharEditor_HairSlider_";
        internal const string CHAREDITOR_THUMB = "CharEditor_Thumb";
        internal const string CHAREDITOR_FILMPREVIEW_MATERIAL = "CharacterPreview";

        /// <summary>
        /// Adds 1 to EmployeePanel.HEIGHT: if that were 80, this would be 81.
        /// EMPLOYEEAUCTION_PANEL_CELL_HEIGHT and EMPLOYEEAUCTION_PANEL_SIZE copy this value, and
        /// they get it only because this line comes before them.
        /// </summary>
        internal static readonly int EMPLOYEEPANEL_CELL_HEIGHT = EmployeePanel.HEIGHT + 1;


        internal const string MOVIEEDITOR_ACTOR_MATERIAL = "MovieEditor_Actor_bg";
        internal const string MOVIEEDITOR_RANDOM_MATERIAL = "MovieEditor_Random_button";
        internal const string MOVIEEDITOR_PEN_MATERIAL = "MovieEditor_Button_edit";
        internal const string MOVIEEDITOR_SETTINGS_MATERIAL = "MovieEditor_Moviesettings_bg";
        internal const string MOVIEEDITOR_FILMPREVIEW_MATERIAL = "FilmPreview";
        internal const string MOVIEEDITOR_FUNKYMAN_MATERIAL = "FunkyMan";
        internal const string MENUPOPUP_MATERIAL = "Popup_Menu";
        internal const string SAVEBUTTON_MATERIAL = "SaveButton";
        internal const string LOADBUTTON_MATERIAL = "LoadButton";
        internal const string SLIDERBAR_MINUS_MATERIAL = "Options_Minus";
        internal const string SLIDERBAR_PLUS_MATERIAL = "Options_Plus";
        internal const string OPTION_SLIDER_MATERIAL = "Options_Slider";
        internal const string MENU_PEN_MATERIAL = "Menu_Pen";
        internal const string UNDOBUTTON_MATERIAL = "Gamecreation_Reset";
        internal const string GC_PLAYER_BG_MATERIAL = "Gamecreation_Player_bg";
        internal const string GC_TARGET_BG_MATERIAL = "Gamecreation_Target_bg";
        internal const string GC_TVSTATIONLOGO_BG_MATERIAL = "Gamecreation_Popup_tvstation_bg";
        internal const string GC_COLOR_OVERLAY_MATERIAL = "Gamecreation_Popup_bg";
        internal const string GC_BUTTON_ON_MATERIAL = "Gamecreation_Button_on";
        internal const string GC_BUTTON_OFF_MATERIAL = "Gamecreation_Button_off";
        internal const string GC_SETTINGPANEL_MATERIAL = "Gamecreation_Settings";
        internal const string GC_HOURS_SETTING_MATERIAL = "Gamecreation_Settings_hours_bg";
        internal const string GC_STARTBUTTON = "Gamecreation_Start";
        internal const string GC_TVSTATION_BUTTON_ON_MATERIAL = "Gamecreation_Button_tvstation_on";
        internal const string GC_TVSTATION_BUTTON_OFF_MATERIAL = "Gamecreation_Button_tvstation_off";
        internal const string GC_CHAT_FRAME_MATERIAL = "Options_Chat_frame";
        internal const string GC_FRAME_MATERIAL = "Options_Frame";
        internal const string GC_OPTIONS_POPUP_FRAME_MATERIAL = "Options_Popup_frame";
        internal const string GC_STATION_SELECTION_FRAME_MATERIAL = "Gamecreation_Frame_Tvstation";
        internal const string GC_PLAYER_OPTION_FRAME_MATERIAL = "Gamecreation_Frame_Player";
        internal const string GC_TEAMCOLOR_FRAME_MATERIAL = "Gamecreation_Frame_Colors";
        internal const string GC_SERVERLIST_SEARCH_MATERIAL = "Serverlist_Icon_search";
        internal const string GC_SERVERLIST_SEND_MATERIAL = "Serverlist_Icon_send";
        internal const string GC_REFRESH_MATERIAL = "Gamecreation_Refresh";
        internal const string GC_BACK_MATERIAL = "Gamecreation_Back";
        internal const string GC_SERVERLIST_DETAILS_MATERIAL = "Serverlist_Details_bg";
        internal const string GC_SERVERLIST_DETAILS_LINE_MATERIAL = "Serverlist_Details_line";
        internal const string GC_SERVERLIST_ADD_MATERIAL = "Serverlist_Icon_add";
        internal const string GC_SERVERLIST_ARROW_UP_MATERIAL = "Serverlist_Arrow_up";
        internal const string GC_SERVERLIST_ARROW_DOWN_MATERIAL = "Serverlist_Arrow_down";
        internal const string GC_SERVERLIST_TVSTATION_ON_MATERIAL = "Serverlist_Icon_tvstation_on";
        internal const string GC_SERVERLIST_TVSTATION_OFF_MATERIAL = "Serverlist_Icon_tvstation_off";
        internal const string GC_SERVERLIST_POPUP_BG_MATERIAL = "Serverlist_Popup_bg";
        internal const string MENUBAR_MATERIAL = "Menubar";
        internal const string MENUBAR_LEFTARROW_MATERIAL = "Menubar_LeftArrow";
        internal const string MENUBAR_RIGHTARROW_MATERIAL = "Menubar_RightArrow";
        internal const string MENUBAR_MINIMIZE_MATERIAL = "Menubar_Minimize";
        internal const string MENUBAR_MAXIMIZE_MATERIAL = "Menubar_Maximize";
        internal const string MENUBAR_SHARE_MATERIAL = "Menubar_Share";
        internal const string MENUBAR_VACUUM_MATERIAL = "Menubar_Vacuum";
        internal const string MENUBAR_CLOSEBUTTON_MATERIAL = "Menubar_Close";
        internal const string MIDDLEPANEL_MATERIAL = "MiddlePanel";
        internal const string MIDDLEPANEL_VSCROLLBAR_MATERIAL = "Scrollbar";
        internal const string MIDDLEPANEL_TARROW_MATERIAL = "TArrow";
        internal const string MIDDLEPANEL_BARROW_MATERIAL = "BArrow";
        internal const string MIDDLEPANEL_LARROW_MATERIAL = "LArrow";
        internal const string MIDDLEPANEL_RARROW_MATERIAL = "RArrow";
        internal const string MIDDLEPANEL_LARROW_GREY_MATERIAL = "LArrow_Grey";
        internal const string MIDDLEPANEL_RARROW_GREY_MATERIAL = "RArrow_Grey";
        internal const string ITEMPANEL_MATERIAL = "ItemPanel";
        internal const string ITEMPANEL_HIGHLIGHTED_MATERIAL = "ItemPanel_Highlighted";
        internal const string ITEMPANEL_STAR_MATERIAL = "StarsPanel";
        internal const string EMPLOYEE_MONEY_MATERIAL = "Employee_Money";
        internal const string EMPLOYEE_MONEY_RED_MATERIAL = "Employee_Money_Red";
        internal const string ICON_BLANK_MATERIAL = "Blank_Icon";
        internal const string ICON_CONCEPT_BLANK = "Concept_Blank";
        internal const string LOGOFRAME_MATERIAL = "LogoFrame";
        internal const string NEWS_ICON_MATERIAL = "News";
        internal const string NEWS_WIDE_ICON_MATERIAL = "WideNews";
        internal const string BLUE_ICON_BLANK_MATERIAL = "Blank_Icon_Blue";
        internal const string ICON_ALL_MATERIAL = "IconAll";
        internal const string ICON_SHOW_GENERAL_MATERIAL = "General_Show";
        internal const string ICON_SERIES_GENERAL_MATERIAL = "General_Series";
        internal const string ICON_MOVIE_GENERAL_MATERIAL = "General_Movie";
        internal const string STATS_ICON_LOAN = "Stats_Icon_Loan";
        internal const string STATS_BUTTON_IMAGE = "Stats_Image_statistic";
        internal const string STATS_BUTTON_MISSION = "Stats_Mission_description";
        internal const string STATS_BUTTON_BALANCE_SHEET = "Stats_Daily_statistic";
        internal const string STATS_BUTTON_WATCHERS = "Stats_Target_statistic";
        internal const string STATS_BUTTON_MONEY = "Stats_Money_statistic";
        internal const string STATS_BUTTON_SHARE = "Stats_Ranking_statistic";
        internal const string VIEWABLEPANEL_DURATION_MATERIAL = "ProgramPanel_Duration";
        internal const string VIEWABLEPANEL_PADLOCK_MATERIAL = "ProgramPanel_Padlock";
        internal const string ADPANEL_HOURGLASS_MATERIAL = "AdPanel_Hourglass";
        internal const string ADPANEL_MONEY_MATERIAL = "AdPanel_Money";
        internal const string ADPANEL_BROADCAST_MATERIAL = "AdPanel_Broadcast";
        /// <summary>
        /// Same string as ADPANEL_TYPE_MATERIALS[0]; the next line matches index 1.
        /// </summary>
        internal const string ADPANEL_AUDIENCE_MATERIAL = "AdPanel_Audience";
        internal const string ADPANEL_AUDIENCE_PER_MATERIAL = "AdPanel_AudiencePer";
        internal const string ADPANEL_TECHLEVEL_MATERIAL = "AdPanel_TechLevel";
        internal const string RESEARCH_MASK_BLANK_MATERIAL = "Research_Mask_Blank";
        internal const string RESEARCH_MASK_SELECTED_MATERIAL = "Research_Mask_Selected";
        internal const string RESEARCH_BEAKER_MATERIAL = "Research_Beaker_Small";
        internal const string RESEARCH_BOMB_MATERIAL = "Research_Bomb_Small";
        /// <summary>
        /// Ends in an underscore. RESEARCH_FINANCIALCRISIS_MATERIAL below is a full name that
        /// begins with this same text.
        /// </summary>
        internal const string RESEARCH_ICONMATERIAL_BASE = "Research_Icon_";
        internal const string RESEARCH_FINANCIALCRISIS_MATERIAL = "Research_Icon_Financial_crisis";
        internal const string ICON_LIGHTGREY_MATERIAL = "Blank_Icon_Lightgrey";
        internal const string TENDENCY_UP_MATERIAL = "Tendency_Up";
        internal const string TENDENCY_DOWN_MATERIAL = "Tendency_Down";
        internal const string TENDENCY_HOLD_MATERIAL = "Tendency_Hold";
        internal const string MONEYCLIPSLIDER_GREEN_MATERIAL = "MoneyclipSlider_Green";
        internal const string MONEYCLIPSLIDER_RED_MATERIAL = "MoneyclipSlider_Red";
        internal const string CASHREGISTER_MATERIAL = "CashRegister";
        internal const string PLIERS_MATERIAL = "Research_Pliers";
        internal const string SABOTAGE_BOMB_MATERIAL = "Sabotage_bomb";
        internal const string STARBAR_GREEN_MATERIAL = "StarBar_Filling_Green";
        internal const string STARBAR_YELLOW_MATERIAL = "StarBar_Filling_Yellow";
        internal const string STARBAR_EMPTY_MATERIAL = "StarBar_Empty";
        internal const string YELLOWBAR_MATERIAL = "YellowBar";
        internal const string STRESS_INDICATOR_MATERIAL = "Stress_Indicator";
        internal const string STRESS_LEVEL_MATERIAL = "Stress_Level";
        internal const string CONFIRM_OK_MATERIAL = "Confirm_Ok";
        internal const string CONFIRM_CANCEL_MATERIAL = "Confirm_Cancel";
        internal const string CONFIRM_CHECKBOX_MATERIAL = "Confirm_Checkbox";
        internal const string CONFIRM_CHECKMARK_ON_MATERIAL = "Balance_Check_On";
        internal const string CONFIRM_CHECKMARK_OFF_MATERIAL = "Balance_Check_Off";
        internal const string ARROW_LEFT = "Arrow_Left";
        internal const string ARROW_RIGHT = "Arrow_Right";
        internal const string RADIOBUTTON_MATERIAL = "Balance_RadioButton";
        internal const string RADIOBUTTON_SMALL_MATERIAL = "Balance_RadioButton_Small";
        internal const string EXCLAMATION_MARK = "Balance_Exclamation_mark";
        internal const string SMALLEXCLAMATION_MARK = "Balance_SmallExclamation_mark";
        internal const string TIMEBULBCAP_TOP = "TimebulbCap_Top";
        internal const string TIMEBULBCAP_BOTTOM = "TimebulbCap_Bottom";
        internal const string MENUBAR_FILTER_STATS_1_DAY_MATERIAL = "Balance_DaysOne";
        internal const string MENUBAR_FILTER_STATS_3_DAYS_MATERIAL = "Balance_DaysThree";
        internal const string MENUBAR_FILTER_STATS_7_DAYS_MATERIAL = "Balance_DaysSeven";
        internal const string MENUBAR_FILTER_STATS_ALL_DAYS_MATERIAL = "Balance_DaysAll";

        /// <summary>
        /// Each Size here has int twins further down, MENUBUTTON_WIDE_WIDTH and
        /// MENUBUTTON_WIDE_HEIGHT for this one. They are separate values, so changing one does not
        /// change the other.
        /// </summary>
        internal static readonly Size MENUBUTTON_WIDE_SIZE = new Size(40, 32);
        internal static readonly Size MENUBUTTON_SMALL_SIZE = new Size(32, 32);
        internal static readonly Size COLOR_OVERLAY_SIZE = new Size(44, 44);

        /// <summary>
        /// MENUBAR_SMALLBUTTON_WIDTH and MENUBAR_LARGEBUTTON_WIDTH below repeat 32 and 64, and
        /// MENUBAR_HEIGHT repeats the 32.
        /// </summary>
        internal static readonly Size MENUBAR_SMALLBUTTON_SIZE = new Size(32, 32);
        internal static readonly Size MENUBAR_LARGEBUTTON_SIZE = new Size(64, 32);
        /// <summary>
        /// Only the height, 32, is set; the width is 0.
        /// </summary>
        internal static readonly Size MENUBAR_SIZE = new Size(0, 32);

        /// <summary>
        /// The one nonzero value, 4, matches MENUBAR_RIGHTBORDER. The 4 in MENUBAR_PADDING matches
        /// MENUBAR_RIGHTPADDING, and the two 3s in MENUBAR_TEXT_MARGIN match
        /// MENUBAR_TEXT_HORIZONTALMARGIN.
        /// </summary>
        internal static readonly BorderSize MENUBAR_BORDERSIZE = new BorderSize(0, 4, 0, 0);
        internal static readonly Padding MENUBAR_PADDING = new Padding(0, 0, 4, 0);
        internal static readonly Padding MENUBAR_TEXT_MARGIN = new Padding(3, 0, 3, 0);

        /// <summary>
        /// The 2 here matches MIDDLEPANEL_RIGHTBORDER, and the 8 in MIDDLEPANEL_PADDING matches
        /// MIDDLEPANEL_RIGHTPADDING. The two 8s in MIDDLEPANEL_MARGIN match
        /// MIDDLEPANEL_VERTICALMARGIN. MIDDLEPANEL_BORDERPADDING has no int twin.
        /// </summary>
        internal static readonly BorderSize MIDDLEPANEL_BORDERSIZE = new BorderSize(0, 2, 0, 0);
        internal static readonly Padding MIDDLEPANEL_MARGIN = new Padding(0, 8, 0, 8);
        internal static readonly Padding MIDDLEPANEL_PADDING = new Padding(0, 0, 8, 0);
        internal static readonly Padding MIDDLEPANEL_BORDERPADDING = new Padding(0, 0, 10, 0);

        /// <summary>
        /// Copies EMPLOYEEPANEL_CELL_HEIGHT, which is already set because it is declared higher in
        /// the class.
        /// </summary>
        internal static readonly int EMPLOYEEAUCTION_PANEL_CELL_HEIGHT = EMPLOYEEPANEL_CELL_HEIGHT;
        /// <summary>
        /// The width 365 is a literal equal to AUCTIONPANEL_WIDTH rather than a reference to it.
        /// Changing AUCTIONPANEL_WIDTH therefore leaves this size, and
        /// VIEWABLECONTENT_AUCTIONPANEL_SIZE, unchanged.
        /// </summary>
        internal static readonly Size EMPLOYEEAUCTION_PANEL_SIZE = new Size(365,
                                                                                 EMPLOYEEPANEL_CELL_HEIGHT);

        /// <summary>
        /// Pixel cell heights for the named panel kinds. As plain consts, they can be used in other
        /// constant expressions and in attribute arguments.
        /// </summary>
        internal const int MIDDLEPANEL_VERTICALMARGIN = 8;
        internal const int ITEMPANEL_CELL_HEIGHT = 68;
        internal const int EVENTPANEL_CELL_HEIGHT = 36;
        internal const int RESEARCHPANEL_CELL_HEIGHT = 140;
        internal const int SABOTAGEPANEL_CELL_HEIGHT = 70;
        internal const int BANKCONTENTPANEL_CELL_HEIGHT = 170;

        /// <summary>
        /// Sums a fixed 292 and 16 with the horizontal extents of ItemPanel.MARGIN,
        /// MIDDLEPANEL_MARGIN and MIDDLEPANEL_PADDING. The two MIDDLEPANEL fields are declared
        /// above, so their values are ready when this runs. Any change to those margins or paddings
        /// widens or narrows this width.
        /// </summary>
        internal static readonly int LEFTPANEL_WIDTH = 292 + ItemPanel.MARGIN.Horizontal + 16 + MIDDLEPANEL_MARGIN.Horizontal + MIDDLEPANEL_PADDING.Horizontal;

        internal const int AUCTIONPANEL_WIDTH = 365;
        internal const int VIEWABLECONTENT_AUCTIONPANEL_CELL_HEIGHT = 75;


        /// <summary>
        /// The height comes from the const VIEWABLECONTENT_AUCTIONPANEL_CELL_HEIGHT, 75, so this
        /// line's position relative to it does not matter.
        /// </summary>
        internal static readonly Size VIEWABLECONTENT_AUCTIONPANEL_SIZE = new Size(365, VIEWABLECONTENT_AUCTIONPANEL_CELL_HEIGHT);

        /// <summary>
        /// These icon sizes are written as literals 64, 32, 16 and 12. The int constants further
        /// down get 32 and 16 by halving ICON_HEIGHT, so both sets have to be edited together.
        /// </summary>
        internal static readonly Size ICON_SIZE = new Size(64, 64);
        internal static readonly Size SMALLICON_SIZE = new Size(32, 32);
        internal static readonly Size VERYSMALLICON_SIZE = new Size(16, 16);
        internal static readonly Size RIDICULOUSICON_SIZE = new Size(12, 12);

        internal static readonly Size MONEY_SIZE = new Size(28, 20);
        internal static readonly Size PLIERS_SIZE = new Size(24, 16);

        /// <summary>
        /// SMALLSTAR_SIZE, 16 by 20, equals STAR_WIDTH - 8 and STAR_HEIGHT - 4 in the int constants
        /// below, but is written as literals.
        /// </summary>
        internal static readonly Size STAR_SIZE = new Size(24, 24);
        internal static readonly Size SMALLSTAR_SIZE = new Size(16, 20);

        /// <summary>
        /// Twin of PROGRESSBAR_WIDTH and PROGRESSBAR_HEIGHT. The two 5s and two 2s in
        /// PROGRESSBAR_BORDERSIZE match PROGRESSBAR_BORDERHORIZONTAL and
        /// PROGRESSBAR_BORDERVERTICAL.
        /// </summary>
        internal static readonly Size PROGRESSBAR_SIZE = new Size(128, 12);
        internal static readonly Position PROGRESSBAR_FILLOFFSET = new Position(2, 2);
        internal static readonly BorderSize PROGRESSBAR_BORDERSIZE = new BorderSize(5, 5, 2, 2);

        /// <summary>
        /// IG sizes with int twins below: 70 for each element, 86 for the centre, and 87 by 174 for
        /// the sabotage cooldown, whose height is exactly twice its width.
        /// </summary>
        internal static readonly Size IG_PROGRESSBAR_ELEMENT_SIZE = new Size(70, 70);
        internal static readonly Size IG_PROGRESSBAR_CENTER_SIZE = new Size(86, 86);

        internal static readonly Size IG_SABOTAGECOOLDOWN_SIZE = new Size(87, 174);

        internal static readonly Size CHECK_SIZE = new Size(40, 40);

        internal static readonly Size MUTE_SIZE = new Size(48, 48);

        /// <summary>
        /// Height 34 with width 0. The 6s in the margin match CAPACITYDISPLAYPANEL_HORIZONTALMARGIN
        /// and CAPACITYDISPLAYPANEL_BOTTOMMARGIN.
        /// </summary>
        internal static readonly Size CAPACITYDISPLAYPANEL_SIZE = new Size(0, 34);
        internal static readonly Padding CAPACITYDISPLAYPANEL_MARGIN = new Padding(6, 0, 6, 6);

        /// <summary>
        /// HELP_RESEARCHLEVEL_SIZE swaps the two numbers of RESEARCHLEVEL_SIZE: 20 by 76 against 76
        /// by 20.
        /// </summary>
        internal static readonly Size RESEARCHLEVEL_SIZE = new Size(20, 76);
        internal static readonly Size HELP_RESEARCHLEVEL_SIZE = new Size(76, 20);

        /// <summary>
        /// Its height of 140 equals RESEARCHPANEL_CELL_HEIGHT above, though it is written
        /// separately.
        /// </summary>
        internal static readonly Size RESEARCH_MASK_SIZE = new Size(320, 140);

        /// <summary>
        /// Both dialog sizes share the width 452 and differ only in height, 194 against 224,
        /// matching the CONFIRM_DIALOG int constants.
        /// </summary>
        internal static readonly Size CONFIRM_DIALOG_SMALL_SIZE = new Size(452, 194);
        internal static readonly Size CONFIRM_DIALOG_BIG_SIZE = new Size(452, 224);

        /// <summary>
        /// Computed on each read from BIGFONT_HEIGHT, so it is 0 before Init and the measured
        /// height afterwards.
        /// </summary>
        internal static int BIG_TEXTPANEL_HEIGHT { get { return BIGFONT_HEIGHT; } }
        /// <summary>
        /// Builds a new Size on every read, with width 0 and the current BIG_TEXTPANEL_HEIGHT. A
        /// value stored before Init keeps height 0, since it is not rebuilt later.
        /// </summary>
        internal static Size BIG_TEXTPANEL_SIZE { get { return new Size(0, BIG_TEXTPANEL_HEIGHT); } }

        /// <summary>
        /// Same pattern as the big pair above, reading MEDIUMFONT_HEIGHT.
        /// </summary>
        internal static int MEDIUM_TEXTPANEL_HEIGHT { get { return MEDIUMFONT_HEIGHT; } }
        internal static Size MEDIUM_TEXTPANEL_SIZE { get { return new Size(0, MEDIUM_TEXTPANEL_HEIGHT); } }

        /// <summary>
        /// Same pattern again, reading SMALLFONT_HEIGHT.
        /// </summary>
        internal static int SMALL_TEXTPANEL_HEIGHT { get { return SMALLFONT_HEIGHT; } }
        internal static Size SMALL_TEXTPANEL_SIZE { get { return new Size(0, SMALL_TEXTPANEL_HEIGHT); } }

        /// <summary>
        /// Font file passed as the family to each CreateTextScheme call in Init; the logo scheme
        /// does not use it.
        /// </summary>
        internal const string FONTFAMILY = @"DejaVuSans.ttf";
        private const int FONTRESOLUTION = 57; // "computerscreenfont" im Gegensatz zu ppi resolutions (zweckentfremden)

        /// <summary>
        /// Public scheme names. Init creates a scheme under each name and reads the white ones back
        /// by name afterwards.
        /// </summary>
        public const string BIGBLUEFONT_NAME = "bigBlueFont";
        public const string MEDIUMBLUEFONT_NAME = "mediumBlueFont";
        public const string SMALLBLUEFONT_NAME = "smallBlueFont";

        public const string HUGEWHITEFONT_NAME = "hugeWhiteFont";
        public const string PRETTYBIGWHITEFONT_NAME = "prettybigWhiteFont";
        public const string BIGWHITEFONT_NAME = "bigWhiteFont";
        public const string MEDIUMWHITEFONT_NAME = "mediumWhiteFont";
        public const string SMALLWHITEFONT_NAME = "smallWhiteFont";
        internal const string BIGBLACKFONT_NAME = "bigBlackFont";

        /// <summary>
        /// Used both to fetch an existing font through MogreHelper.GetFontPtrByName and as the name
        /// of the text scheme built from that font.
        /// </summary>
        public const string MADFONT_NAME = "MadLogo";


        /// <summary>
        /// Point sizes given to CreateTextScheme. Pixel heights come from the public *_HEIGHT
        /// properties, which Init fills from each scheme's CharHeight.
        /// </summary>
        private const int HUGEFONT_HEIGHT_POINTS = 41;
        private const int PRETTYBIGFONT_HEIGHT_POINTS = 32;
        /// <summary>
        /// This size is used only by the two money schemes, which is why Init reads
        /// BIGGERFONT_HEIGHT from the moneyPositiveFont scheme.
        /// </summary>
        private const int BIGGERFONT_HEIGHT_POINTS = 26;
        private const int BIGFONT_HEIGHT_POINTS = 20;
        private const int MEDIUMFONT_HEIGHT_POINTS = 16;
        private const int SMALLFONT_HEIGHT_POINTS = 14;

        /// <summary>
        /// Both names are created in Init at BIGGERFONT_HEIGHT_POINTS.
        /// </summary>
        internal const string MONEYPOSITIVE_NAME = "moneyPositiveFont";
        internal const string MONEYNEGATIVE_NAME = "moneyNegativeFont";

        /// <summary>
        /// MENUBUTTON_SMALL_WIDTH is set from MENUBUTTON_WIDE_HEIGHT, making the small button 32 by
        /// 32. MENUBAR_HEIGHT and MENUBAR_SMALLBUTTON_WIDTH chain from the same 32, so changing
        /// MENUBUTTON_WIDE_HEIGHT moves all of them. MENUBAR_BUTTON_HEIGHT is its own literal 32.
        /// </summary>
        internal const int MENUBUTTON_WIDE_HEIGHT = 32;
        internal const int MENUBUTTON_WIDE_WIDTH = 40;
        internal const int MENUBUTTON_SMALL_HEIGHT = MENUBUTTON_WIDE_HEIGHT;
        internal const int MENUBUTTON_SMALL_WIDTH = MENUBUTTON_WIDE_HEIGHT;

        /// <summary>
        /// Twins of COLOR_OVERLAY_SIZE.
        /// </summary>
        internal const int COLOR_OVERLAY_HEIGHT = 44;
        internal const int COLOR_OVERLAY_WIDTH = 44;

        internal const int MENUBAR_HEIGHT = MENUBUTTON_WIDE_HEIGHT;
        internal const int MENUBAR_LARGEBUTTON_WIDTH = 64;
        internal const int MENUBAR_SMALLBUTTON_WIDTH = MENUBAR_HEIGHT;
        internal const int MENUBAR_BUTTON_HEIGHT = 32;
        internal const int MENUBAR_RIGHTBORDER = 4;
        internal const int MENUBAR_RIGHTPADDING = 4;
        internal const int MENUBAR_TEXT_HORIZONTALMARGIN = 3;

        internal const int MIDDLEPANEL_RIGHTBORDER = 2;
        internal const int MIDDLEPANEL_RIGHTPADDING = 8;

        /// <summary>
        /// ICON_WIDTH feeds nothing below; the smaller sizes all derive from ICON_HEIGHT.
        /// </summary>
        internal const int ICON_WIDTH = 64;
        internal const int ICON_HEIGHT = 64;
        /// <summary>
        /// Halving chain: ICON_HEIGHT 64 gives 32 for both SMALLICON values, and halving
        /// SMALLICON_HEIGHT gives 16 for the VERYSMALLICON pair. This is integer division, so an
        /// odd height such as 63 would give 31.
        /// </summary>
        internal const int SMALLICON_WIDTH = ICON_HEIGHT / 2;
        internal const int SMALLICON_HEIGHT = ICON_HEIGHT / 2;
        internal const int VERYSMALLICON_WIDTH = SMALLICON_HEIGHT / 2;
        internal const int VERYSMALLICON_HEIGHT = SMALLICON_HEIGHT / 2;
        /// <summary>
        /// Set directly to 12, outside the halving chain.
        /// </summary>
        internal const int RIDICULOUSICON_WIDTH = 12;
        internal const int RIDICULOUSICON_HEIGHT = 12;

        internal const int MONEY_WIDTH = 28;
        internal const int MONEY_HEIGHT = 20;

        internal const int PLIERS_WIDTH = 24;
        internal const int PLIERS_HEIGHT = 16;

        internal const int STAR_WIDTH = 24;
        internal const int STAR_HEIGHT = 24;
        /// <summary>
        /// 24 - 8 gives 16 and 24 - 4 gives 20, the same as SMALLSTAR_SIZE.
        /// </summary>
        internal const int SMALLSTAR_WIDTH = STAR_WIDTH - 8;
        internal const int SMALLSTAR_HEIGHT = STAR_HEIGHT - 4;

        /// <summary>
        /// Twins of PROGRESSBAR_SIZE and PROGRESSBAR_BORDERSIZE above.
        /// </summary>
        internal const int PROGRESSBAR_WIDTH = 128;
        internal const int PROGRESSBAR_HEIGHT = 12;
        internal const int PROGRESSBAR_BORDERVERTICAL = 2;
        internal const int PROGRESSBAR_BORDERHORIZONTAL = 5;

        internal const int IG_PROGRESSBAR_ELEMENT_WIDTH = 70;
        internal const int IG_PROGRESSBAR_ELEMENT_HEIGHT = 70;

        internal const int IG_PROGRESSBAR_CENTER_WIDTH = 86;
        internal const int IG_PROGRESSBAR_CENTER_HEIGHT = 86;

        internal const int IG_SABOTAGECOOLDOWN_WIDTH = 87;
        internal const int IG_SABOTAGECOOLDOWN_HEIGHT = 174;

        internal const int CHECK_WIDTH = 40;
        internal const int CHECK_HEIGHT = 40;

        internal const int MUTE_WIDTH = 48;
        internal const int MUTE_HEIGHT = 48;

        /// <summary>
        /// Twins of CAPACITYDISPLAYPANEL_SIZE and CAPACITYDISPLAYPANEL_MARGIN.
        /// </summary>
        internal const int CAPACITYDISPLAYPANEL_HEIGHT = 34;
        internal const int CAPACITYDISPLAYPANEL_HORIZONTALMARGIN = 6;
        internal const int CAPACITYDISPLAYPANEL_BOTTOMMARGIN = 6;

        internal const int RESEARCHLEVEL_WIDTH = 20;
        internal const int RESEARCHLEVEL_HEIGHT = 76;

        internal const int HELP_RESEARCHLEVEL_WIDTH = 76;
        internal const int HELP_RESEARCHLEVEL_HEIGHT = 20;

        internal const int RESEARCH_MASK_WIDTH = 320;
        internal const int RESEARCH_MASK_HEIGHT = 140;

        /// <summary>
        /// Twins of the two CONFIRM_DIALOG sizes; the width is shared by both.
        /// </summary>
        internal const int CONFIRM_DIALOG_WIDTH = 452;
        internal const int CONFIRM_DIALOG_SMALL_HEIGHT = 194;
        internal const int CONFIRM_DIALOG_BIG_HEIGHT = 224;

        /// <summary>
        /// Verbatim string holding only a colon.
        /// </summary>
        internal const string HOURMIN_SEPARATOR = @":";

        /// <summary>
        /// Z-order values for the menu and in-game GUI. They are public consts, so callers in other
        /// assemblies keep the old numbers until rebuilt.
        /// </summary>
        public const int GUI_ZORDER_MENU = 17;
        public const int GUI_ZORDER_INGAME = 0;


        /// <summary>
        /// Pixel character heights measured by Init. Only this class can set them, and each reads 0
        /// until Init has run.
        /// </summary>
        public static int HUGEFONT_HEIGHT { get; private set; }
        public static int PRETTYBIGFONT_HEIGHT { get; private set; }
        public static int BIGGERFONT_HEIGHT { get; private set; }
        public static int BIGFONT_HEIGHT { get; private set; }
        public static int MEDIUMFONT_HEIGHT { get; private set; }
        public static int SMALLFONT_HEIGHT { get; private set; }


        /// <summary>
        /// Must run once GuiManager.Singleton exists and before any layout reads the font height
        /// properties or the text panel sizes. It creates all the named schemes, then adds the logo
        /// scheme, and only then reads the heights, since each lookup needs its scheme already
        /// registered.
        /// </summary>
        public static void Init()
        {
            // Scales each 0 to 255 component into the 0 to 1 float range ColourValue takes: 162 /
            // 255f is about 0.635, and 255 / 255f is 1.
            var blue = new ColourValue(LIGHTBLUE_FONT_COLOR[0] / 255f, LIGHTBLUE_FONT_COLOR[1] / 255f, LIGHTBLUE_FONT_COLOR[2] / 255f, LIGHTBLUE_FONT_COLOR[3] / 255f);

            // Every scheme created here uses the same font file and FONTRESOLUTION; only the name,
            // point size and colour differ.
            GuiManager.Singleton.CreateTextScheme(BIGBLUEFONT_NAME, FONTFAMILY, BIGFONT_HEIGHT_POINTS, FONTRESOLUTION, blue);
            GuiManager.Singleton.CreateTextScheme(MEDIUMBLUEFONT_NAME, FONTFAMILY, MEDIUMFONT_HEIGHT_POINTS, FONTRESOLUTION, blue);
            GuiManager.Singleton.CreateTextScheme(SMALLBLUEFONT_NAME, FONTFAMILY, SMALLFONT_HEIGHT_POINTS, FONTRESOLUTION, blue);

            // These white schemes are the ones whose CharHeight is read back below, except the
            // bigger size, which comes from a money scheme.
            GuiManager.Singleton.CreateTextScheme(HUGEWHITEFONT_NAME, FONTFAMILY, HUGEFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.White);
            GuiManager.Singleton.CreateTextScheme(PRETTYBIGWHITEFONT_NAME, FONTFAMILY, PRETTYBIGFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.White);
            GuiManager.Singleton.CreateTextScheme(BIGWHITEFONT_NAME, FONTFAMILY, BIGFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.White);
            GuiManager.Singleton.CreateTextScheme(MEDIUMWHITEFONT_NAME, FONTFAMILY, MEDIUMFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.White);
            GuiManager.Singleton.CreateTextScheme(SMALLWHITEFONT_NAME, FONTFAMILY, SMALLFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.White);

            // Black schemes: one at the big size and both money schemes at
            // BIGGERFONT_HEIGHT_POINTS.
            GuiManager.Singleton.CreateTextScheme(BIGBLACKFONT_NAME, FONTFAMILY, BIGFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.Black);
            GuiManager.Singleton.CreateTextScheme(MONEYPOSITIVE_NAME, FONTFAMILY, BIGGERFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.Black);
            GuiManager.Singleton.CreateTextScheme(MONEYNEGATIVE_NAME, FONTFAMILY, BIGGERFONT_HEIGHT_POINTS, FONTRESOLUTION, ColourValue.Black);

            // The using block disposes the font pointer once the logo scheme has been built from
            // it and added.
            using (var fontPtr = MogreHelper.GetFontPtrByName(MADFONT_NAME))
            {
                // Built from an existing font rather than from FONTFAMILY and a point size, and
                // its height is not read into any property below.
                TextScheme textScheme = TextScheme.FromFont(MADFONT_NAME, fontPtr, ColourValue.White);
                GuiManager.Singleton.TextSchemes.Add(textScheme);
            }


            // Each height is read from a scheme created above under the same name. Moving these
            // lines above the CreateTextScheme calls would look up schemes that do not exist yet.
            HUGEFONT_HEIGHT = GuiManager.Singleton.TextSchemes[HUGEWHITEFONT_NAME].CharHeight;
            PRETTYBIGFONT_HEIGHT = GuiManager.Singleton.TextSchemes[PRETTYBIGWHITEFONT_NAME].CharHeight;
            // No white scheme exists at BIGGERFONT_HEIGHT_POINTS, so this reads the positive money
            // scheme, which uses that size.
            BIGGERFONT_HEIGHT = GuiManager.Singleton.TextSchemes[MONEYPOSITIVE_NAME].CharHeight;
            BIGFONT_HEIGHT = GuiManager.Singleton.TextSchemes[BIGWHITEFONT_NAME].CharHeight;
            MEDIUMFONT_HEIGHT = GuiManager.Singleton.TextSchemes[MEDIUMWHITEFONT_NAME].CharHeight;
            SMALLFONT_HEIGHT = GuiManager.Singleton.TextSchemes[SMALLWHITEFONT_NAME].CharHeight;
        }

        /// <summary>
        /// Prepends Small with no separator, so Star_Yellow becomes SmallStar_Yellow. A null
        /// material yields just Small, since C# string concatenation treats null as empty.
        /// </summary>
        public static string GetSmallVersion(string material)
        {
            return SMALL_PREFIX + material;
        }

        /// <summary>
        /// Prepends Big in the same way, so LogoFrame becomes BigLogoFrame.
        /// </summary>
        public static string GetBigVersion(string material)
        {
            return BIG_PREFIX + material;
        }

        /// <summary>
        /// Prepends Inactive in the same way, so Arrow_Left becomes InactiveArrow_Left.
        /// </summary>
        public static string GetInactiveVersion(string material)
        {
            return INACTIVE_PREFIX + material;
        }
    }
}
