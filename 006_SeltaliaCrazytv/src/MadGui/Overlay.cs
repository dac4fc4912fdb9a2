/*
 * Base panel for info overlays that have a header bar with a close button, a wrapped description
 * and a centre panel that each subclass supplies through CreateCenterPanel, with InitializeOverlay
 * as the subclass's setup hook. SetDescription measures the description text into
 * formattedDescription and descriptionSize, and CreateDescriptionLabel then reads both, so
 * SetDescription has to be called first. CallGameEventInfo sends a condition-info request through
 * the client-to-server dispatcher.
 */
namespace Seltalia.Crazytv.MadGui
{
    using Miyagi.Controls;
    using Miyagi.Core;

    public abstract class Overlay : Panel
    {
        #region Static Constants
        protected const int TOPPANEL_HEIGHT = 32;
        protected const int CLOSEBUTTON_LEFT_DISTANCE = 35;
        protected const int JOB_FACTORS = 3;

        private const string DESCRIPTION_FONT = "smallWhiteFont";
        #endregion

        #region Declarations
        protected Size descriptionSize;
        protected Label headerLabel;
        #endregion

        #region Constructor
        protected Overlay(string name, string material, Size size)
            : base(name, string.Empty, size)
        {
        }

        protected abstract void InitializeOverlay();
        protected abstract Panel CreateCenterPanel();
        #endregion

        #region Properties
        public BaseControl Target { get; set; }

        /// <summary>
        /// CreateTopPanel reads this as the header text; it stays empty until a subclass sets it.
        /// </summary>
        protected string headline = string.Empty;
        protected string formattedDescription = string.Empty;
        #endregion

        #region Protected Methods
        protected virtual Panel CreateTopPanel(int width)
        {
            return CreateTopPanel(this, width, TOPPANEL_HEIGHT, this.headline);
        }

        protected Label CreateDescriptionLabel()
        {
            return CreateDescriptionLabel(base.Name, this.descriptionSize, DESCRIPTION_FONT, this.formattedDescription);
        }

        /// <summary>
        /// Wraps descriptionText to availableWidth in the small font and records the measured
        /// height, so the label from CreateDescriptionLabel is sized to the wrapped text.
        /// </summary>
        protected void SetDescription(string descriptionText, int availableWidth)
        {
            int descriptionHeight;
            this.formattedDescription = MeasuringUtils.ParseDescriptionString(DESCRIPTION_FONT, descriptionText, availableWidth, out descriptionHeight);
            this.descriptionSize = new Size(availableWidth, descriptionHeight);
        }

        protected void CallGameEventInfo(Crazytv.GameState.GameEvents.Conditions.Condition_Info infoType)
        {
            // The info type is wrapped in a client-to-server message and handed to the dispatcher;
            // nothing is returned or awaited here.
            var eventDescription = new Crazytv.GameActions.ClientToServer.CallConditionEventMessage(infoType);
          
            Crazytv.GameActions.ClientToServer.Dispatcher.Dispatch(eventDescription);
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Empty by default; subclasses may override it.
        /// </summary>
        internal virtual void BeforeDisplay()
        {
        }
        #endregion

        #region Static Methods
        public static Label CreateDescriptionLabel(string baseName, Size size, string fontName, string description)
        {
            Label result = new Label(baseName + "_descLabel", size)
                               {
                                   TextSchemeName = fontName,
                                   TextElement = { Alignment = TextAlignment.MiddleCenter },
                                   Text = description
                               };

            return result;
        }

        public static Label CreateStatusLabel(string baseName, int width)
        {
            // The label is fixed at 16 pixels high with red, left-aligned small text, and it
            // starts with no text.
            Label result = new Label(baseName + "_statusLabel", new Size(width, 16))
                               {
                                   TextSchemeName = DESCRIPTION_FONT,
                                   TextElement = { Alignment = TextAlignment.MiddleLeft, Colour = Mogre.ColourValue.Red }
                               };

            return result;
        }

        /// <summary>
        /// Docks a bar of the given height to the top, with HelpWindow's close button placed 35
        /// pixels left of the right edge and a header label filling the width before it. For
        /// example, width 400 puts the button at x = 365 and makes the label 365 wide. It also
        /// stores the header label in self.headerLabel, replacing any earlier one.
        /// </summary>
        public static Panel CreateTopPanel(Overlay self, int width, int height, string headline)
        {
            Panel panel = new Panel(self.Name + "_topPanel")
                              {
                                  Height = height,
                                  Dock = DockStyle.Top
                              };

            Button closeButton = HelpWindow.CreateCloseButton(self);
            closeButton.Left = width - CLOSEBUTTON_LEFT_DISTANCE;

            self.headerLabel = new Label(self.Name + "_topLabel", new Size(closeButton.Left, panel.Height))
                                   {
                                       TextSchemeName = "bigWhiteFont",
                                       TextElement = { Alignment = TextAlignment.MiddleLeft }
                                   };

            // ParseOneLineString fits the headline to a single line of the label's width.
            self.headerLabel.Text = MeasuringUtils.ParseOneLineString(self.headerLabel.TextSchemeName, headline, self.headerLabel.Width);

            panel.Controls.Add(self.headerLabel);
            panel.Controls.Add(closeButton);

            return panel;
        }
        #endregion
    }
}
