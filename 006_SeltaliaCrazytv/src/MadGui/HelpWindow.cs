/*
 * Base for movable help dialogs with a fixed minimum size, shared border and padding sizes, and
 * named material constants. Derived classes pass their own material and size through the protected
 * constructor. CreateCloseButton builds a button whose click hides the top-level control of the
 * given parent, using the action made by CloseTopControl.
 */
namespace Seltalia.Crazytv.MadGui
{
    using System;
    using Miyagi.Controls;
    using Miyagi.Core;
    using Miyagi.Events;

    public class HelpWindow : Form
    {
        #region Constants, static variables and static properties
        public static readonly BorderSize BORDERSIZE = new BorderSize(24, 24, 24, 24);
        /// <summary>
        /// These sizes apply to InnerBorder, which the constructor sets apart from the outer
        /// Border.
        /// </summary>
        public static readonly BorderSize INNER_BORDERSIZE = new BorderSize(67, 67, 53, 53);
        public static readonly Padding PADDING = new Padding(30, 24, 24, 24);

        public const string MAIN_MATERIAL = "Help";
        public const string OPAQUE_MATERIAL = "Help_Opaque";
        public const string CLOSEBUTTON_MATERIAL = "Help_Close";
        public const string BALANCE_GRIDBOX_MATERIAL = "Balance_Gridbox";
        public const string BALANCE_CHART_MATERIAL = "Balance_Chart";
        public const string BALANCE_CALENDAR_MATERIAL = "Balance_Calendar";
        public const string BALANCE_HEART_MATERIAL = "Balance_Heart";
        public const string BALANCE_FLASH_MATERIAL = "Balance_Flash";
        public const string BALANCE_TROPHY_MATERIAL = "Balance_Trophy";
        public const string BALANCE_PROHIBITED_MATERIAL = "Balance_Prohibited";
        public const string BALANCE_CHECK_ON_MATERIAL = "Balance_Check_On";
        public const string BALANCE_CHECK_OFF_MATERIAL = "Balance_Check_Off";
        public const string BALANCE_CROSS_ON_MATERIAL = "Balance_Cross_On";
        public const string BALANCE_CROSS_OFF_MATERIAL = "Balance_Cross_Off";
        public const string BALANCE_TENDENCY_UP_MATERIAL = "Balance_Tendency_Up";
        public const string BALANCE_TENDENCY_DOWN_MATERIAL = "Balance_Tendency_Down";
        public const string BALANCE_TENDENCY_HOLD_MATERIAL = "Balance_Tendency_Hold";
        public const int CLOSEBUTTON_WIDTH = 24;
        public const int CLOSEBUTTON_HEIGHT = 24;
        public static readonly Size CLOSEBUTTON_SIZE = new Size(CLOSEBUTTON_WIDTH, CLOSEBUTTON_HEIGHT);
        #endregion

        #region Construction and destruction
        protected HelpWindow(string name, string material, Size size) : base(name, material, size)
        {
            Padding = PADDING;
            Border.Size = BORDERSIZE;
            InnerBorder.Size = INNER_BORDERSIZE;

            // The window cannot shrink below its starting size, and with ResizeModes.None the user
            // cannot resize it either.
            MinSize = size;
            Movable = true;
            ResizeMode = ResizeModes.None;
        }
        #endregion

        #region Member methods
        public static Button CreateCloseButton(BaseControl parentControl)
        {
            // The button's name is built by concatenating the parent control with the suffix, and
            // its 8-pixel right margin keeps it away from the window edge.
            var closeButton = new Button(parentControl + "_CloseButton", CLOSEBUTTON_MATERIAL, CLOSEBUTTON_SIZE){Margin = new Padding(0, 0, 8, 0)};
            Action closeAction = CloseTopControl(parentControl);

            closeButton.MouseClick += (sender, e) =>
                                          {
                                              // Only a click with the input manager's grabbing
                                              // mouse button closes the window; other buttons are
                                              // ignored.
                                              if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                              {
                                                  closeAction();
                                              }
                                          };
            return closeButton;
        }

        public static Action CloseTopControl(BaseControl parentControl)
        {
            // TopLevelControl is read at the moment the action runs, not when it is created, and
            // the window is only hidden, so it stays in memory and can be shown again.
            return () => parentControl.TopLevelControl.Visible = false;
        }
        #endregion
    }
}
