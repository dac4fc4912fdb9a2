/*
 * Builds the film-settings panel of the film editor: a title text box, a row of three
 * main-category icons, two rows of sub-genre icons and a star rating, all placed at fixed pixel
 * offsets inside a background panel below a menu bar. Clicking a main icon sets Category and
 * refills the sub-genre icons from the matching genre enum (materials, tooltips and click
 * handlers). Pressing a sub-genre icon records Genre and calls NewFilm on the owning
 * FilmEditorPopup. Title and Quality read and write the text box and stars directly, and OnLoad
 * restores category and genre from saved values without calling NewFilm.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Layout;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    public class TelecastConfigPanel : Panel
    {
        /// <summary>
        /// Outer panel size; the inner background panel is MAINPANEL_WIDTH by MAINPANEL_HEIGHT and
        /// is placed below the menu bar.
        /// </summary>
        public const int HEIGHT = 227;
        public const int WIDTH = 296;
        private const int MAINPANEL_WIDTH = 288;
        private const int MAINPANEL_HEIGHT = 192;
        private const int FIRSTICON_XOFFSET = 119;
        private const int FIRSTICON_YOFFSET = 41;
        private const int ICON_XOFFSET = 11;
        private const int ICON_YOFFSET = 10;
        private const int MAINBUTTON_NUMBER = 3;
        private const int SECONDBUTTON_ROW_NUMBER = 4;
        private const int TEXT_LEFTOFFSET = 8;
        private const int TEXT_RIGHTOFFSET = 8;
        private const int TEXT_YOFFSET = 7;
        private const int TITLEBOX_HORIZONTALOFFSET = 12;
        private const int TITLEBOX_YOFFSET = 12;
        private const int TITLEBOX_WIDTH = 264;
        private const int TITLEBOX_MAX_CHAR_LIMIT = 100;

        /// <summary>
        /// Enum values serve as indexes into mainIcons, so Series is the leftmost icon, Show the
        /// middle one and Movie the rightmost.
        /// </summary>
        private enum Type { Series, Show, Movie };

        public static readonly Size SIZE = new Size(WIDTH,HEIGHT);
        private static readonly Size MAINPANEL_SIZE = new Size(MAINPANEL_WIDTH, MAINPANEL_HEIGHT);

        private FilmEditorPopup popup;

        /// <summary>
        /// Remembers the handler attached to each sub-genre button so PopulateSubCategory can
        /// detach it before attaching the next category's handler; without this, one press would
        /// fire handlers from every category chosen earlier.
        /// </summary>
        private readonly Dictionary<Button, EventHandler<MouseEventArgs>> genreHandlers = new Dictionary<Button, EventHandler<MouseEventArgs>>();

        #region ui_elements

        Panel main_panel;
        TextBox title;
        Button[] mainIcons;
        Button[] secondIcons1;
        Button[] secondIcons2;
        RegularStarsPanel starsPanel;

        #endregion

        #region constructor

        public TelecastConfigPanel(String name, FilmEditorPopup popup)
            : base(name, "CharEditor", SIZE)
        {
            this.popup = popup;

            Border.Size = CharacterEditorPopup.BORDERSIZE;
            Padding = CharacterEditorPopup.PADDING;

            SuspendLayout();

            Panel menuBar = ActorsConfigPanel.InitializeMenubar(name, GuiMgr.Loc["movie_editor_movieconfig"], MAINPANEL_WIDTH);
            main_panel = new Panel(name + "_mainPanel", "MovieEditor_Moviesettings_bg", MAINPANEL_SIZE);

            // Pushes the background panel down by the menu bar's height so the two do not overlap.
            main_panel.Top = menuBar.Height;

            //Title of the film
            title = new TextBox(Name + "_name", String.Empty,
                                    new Size(TITLEBOX_WIDTH, Constants.MEDIUMFONT_HEIGHT), new Position(TITLEBOX_HORIZONTALOFFSET, TITLEBOX_YOFFSET));
            title.TextSchemeName = "mediumWhiteFont";
            title.TextElement.Alignment = TextAlignment.LeftBottom;
            // The film title is capped at 100 characters.
            title.MaxCharacterLimit = TITLEBOX_MAX_CHAR_LIMIT;

            main_panel.Controls.Add(title);

            //Genre-settings for the film
            InitializeGenres();

            // Must run after InitializeGenres, because each label's vertical position is read from
            // the icon rows and the star panel created there.
            InitializeLabels();

            this.Controls.Add(main_panel);

            this.Controls.Add(menuBar);

            ResumeLayout();

            // Materials and click handlers for the main icons are set only after layout has
            // resumed; each handler reacts only to the input manager's grabbing mouse button.
            mainIcons[(int)Type.Movie].MaterialSchemeName = "General_Movie";
            mainIcons[(int)Type.Movie].MouseClick += (sender, e) => { if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) ToMovie(); };
            mainIcons[(int)Type.Series].MaterialSchemeName = "General_Series";
            mainIcons[(int)Type.Series].MouseClick += (sender, e) => { if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) ToSeries(); };
            mainIcons[(int)Type.Show].MaterialSchemeName = "General_Show";
            mainIcons[(int)Type.Show].MouseClick += (sender, e) => { if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) ToShow(); };

            // Tooltips use the name of the corresponding TelecastType value.
            OverlayUtils.SetCategoryTooltip(mainIcons[(int)Type.Movie], Seltalia.Crazytv.GameState.TelecastType.Movie.ToString());
            OverlayUtils.SetCategoryTooltip(mainIcons[(int)Type.Series], Seltalia.Crazytv.GameState.TelecastType.Series.ToString());
            OverlayUtils.SetCategoryTooltip(mainIcons[(int)Type.Show], Seltalia.Crazytv.GameState.TelecastType.Show.ToString());
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }
        /// <summary>
        /// Reading returns the full-star count and writing sets that count with no partial stars;
        /// it starts at 1 after construction.
        /// </summary>
        public int Quality
        {
            get { return starsPanel.FullStars; }
            set { starsPanel.SetStars(value, 0); }
        }
        /// <summary>
        /// Category is set by the To* methods; Genre is set by a sub-genre press or by OnLoad and
        /// holds the enum value converted to int.
        /// </summary>
        public TelecastType Category { get; private set; }
        public int Genre { get; private set; }        
        #endregion

        #region initialization methods

        private void InitializeGenres()
        {
            // Rows are laid out top-down from (119, 41); after each row the position moves down by
            // that row's button height plus ICON_YOFFSET.
            Position position = new Position(FIRSTICON_XOFFSET, FIRSTICON_YOFFSET);

            //Create general film-types: series, movies and shows
            mainIcons = new Button[MAINBUTTON_NUMBER];
            InitializeButtonArray(Name+"_mainIcons",position, mainIcons);
            position.Offset(0, ICON_YOFFSET + mainIcons[0].Height);

            //create the first row of sub-genres
            secondIcons1 = new Button[SECONDBUTTON_ROW_NUMBER];
            InitializeButtonArray(Name+"_secondIcons1",position, secondIcons1);
            position.Offset(0, ICON_YOFFSET + secondIcons1[0].Height);

            //create the second row of sub-genres
            secondIcons2 = new Button[SECONDBUTTON_ROW_NUMBER];
            InitializeButtonArray(Name + "_secondIcons2", position, secondIcons2);
            position.Offset(0, ICON_YOFFSET + secondIcons2[0].Height);

            //create the stars to set the quality
            starsPanel = RegularStarsPanel.CreateYellowStarsPanel(Name);
            starsPanel.Position = position;
            starsPanel.SetStars(1, 0);
            // Every child star control is disabled; the count is changed only through the panel's
            // click handler below, which converts the click position into a star count.
            starsPanel.Controls.ForEach((BaseControl c) => { c.Enabled = false; });
            starsPanel.MouseClick += (sender, e) => { if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) OnStarClicked(sender, e); };

            main_panel.Controls.Add(starsPanel);

        }

        /// <summary>
        /// Fills the array with blank small icons, placing them left to right from position with a
        /// gap of ICON_XOFFSET between neighbours.
        /// </summary>
        private void InitializeButtonArray(string baseName,Position position, Button[] buttons)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = new Button(baseName+i,
                                        Constants.GetSmallVersion("Blank_Icon"),
                                        Constants.SMALLICON_SIZE, position);
                position.Offset((ICON_XOFFSET + buttons[i].Width), 0);
                main_panel.Controls.Add(buttons[i]);
            }
        }

        private void InitializeLabels()
        {
            int xOffset = TEXT_LEFTOFFSET;
            int height = Constants.MEDIUMFONT_HEIGHT;
            // Labels span from the left text offset up to the first icon column: 119 - 8 = 111
            // pixels wide.
            int width = FIRSTICON_XOFFSET - xOffset;
            Size labelSize = new Size(width,height);
            string scheme = "mediumWhiteFont";

            // Each label sits TEXT_YOFFSET (7) pixels below the top of the row it describes.
            int labelYOffset = mainIcons[0].Top + TEXT_YOFFSET;
            Label category = new Label(Name+"_Main", labelSize, new Position(xOffset, labelYOffset));
            category.TextSchemeName = scheme;
            category.TextElement.Alignment = TextAlignment.LeftBottom;
            category.Text = GuiMgr.Loc ["movie_editor_maincategory"];

            labelYOffset = secondIcons1[0].Top + TEXT_YOFFSET;
            Label subCategory = new Label(Name + "_Secondary", labelSize, new Position(xOffset, labelYOffset));
            subCategory.TextSchemeName = scheme;
            subCategory.TextElement.Alignment = TextAlignment.LeftBottom;
            subCategory.Text = GuiMgr.Loc ["movie_editor_secondarycategory"];

            labelYOffset = starsPanel.Top + TEXT_YOFFSET;
            Label quality = new Label(Name + "_Quality", labelSize, new Position(xOffset, labelYOffset));
            quality.TextSchemeName = scheme;
            quality.TextElement.Alignment = TextAlignment.LeftBottom;
            quality.Text = GuiMgr.Loc ["movie_editor_quality"];

            main_panel.Controls.Add(category);
            main_panel.Controls.Add(subCategory);
            main_panel.Controls.Add(quality);
        }

        #endregion

        #region dtor

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Tooltip overlays attached to the three icon rows are removed before the base
                // disposal.
                OverlayToolTip.RemoveOverlays(mainIcons);
                OverlayToolTip.RemoveOverlays(secondIcons1);
                OverlayToolTip.RemoveOverlays(secondIcons2);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Each To* method records the category and refills the sub-genre icons with that
        /// category's genre enum.
        /// </summary>
        public void ToMovie()
        {
            Category = TelecastType.Movie;
            PopulateSubCategory<GenreMovie>(TelecastType.Movie);
        }

        public void ToShow()
        {
            Category = TelecastType.Show;
            PopulateSubCategory<GenreShow>(TelecastType.Show);
        }

        public void ToSeries()
        {
            Category = TelecastType.Series;
            PopulateSubCategory<GenreSeries>(TelecastType.Series);
        }
        #endregion 

        private void PopulateSubCategory<T>(TelecastType category)
        {
            // All values of the genre enum T, in the order Util.Enum returns them; they are
            // assigned to the sub-genre buttons in that order.
            IList<T> genres = Util.Enum<T>.GetValues();

            OverlayToolTip.RemoveOverlays(secondIcons1);
            OverlayToolTip.RemoveOverlays(secondIcons2);

            // Handlers from the previously shown category are detached and forgotten before new
            // ones are attached.
            foreach (KeyValuePair<Button, EventHandler<MouseEventArgs>> entry in genreHandlers)
            {
                entry.Key.MousePressed -= entry.Value;
            }
            genreHandlers.Clear();

            int index1 = 0;
            int index2 = 0;
            // The two rows are treated as one sequence of eight slots: index2 selects the row,
            // index1 the button within it.
            Button[][] buttonRows = new Button[][]{secondIcons1, secondIcons2};

            foreach (T genre in genres)
            {

                // The material and tooltip key is the category name, an underscore and the genre
                // name, passed through GetSmallVersion for the material.
                string genreName = category+"_"+genre;
                string scheme = Constants.GetSmallVersion(genreName);
                // The handler captures this iteration's genre value, so each button reports its
                // own genre.
                T closure = genre;
                buttonRows[index2][index1].MaterialSchemeName = scheme;
                EventHandler<MouseEventArgs> handler = (sender, e) =>
                {
                    if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                    {
                        Genre = Util.Enum<T>.ToInt(closure);
                        popup.NewFilm(category, closure);
                    }
                };
                buttonRows[index2][index1].MousePressed += handler;
                genreHandlers[buttonRows[index2][index1]] = handler;

                OverlayUtils.SetSubCategoryTooltip(buttonRows[index2][index1], genreName);

                // After the fourth button of the first row, filling continues at the first button
                // of the second row.
                index1++;
                if (buttonRows[index2].Length <= index1)
                {
                    index2++;
                    index1 = 0;
                }
            }
        }

        private void OnStarClicked(object sender, MouseEventArgs e)
        {
            if (sender is RegularStarsPanel)
            {
                RegularStarsPanel panel = sender as RegularStarsPanel;
                // Converts the click's x offset within the panel into a star count: a click 40%
                // across gives 6 × 0.4 = 2.4, plus 1 is 3.4, truncated to 3 stars; a click within
                // the leftmost sixth gives 1.
                int stars = (int)(Math.Min(6.0f,(6.0f * (e.MouseX - panel.DerivedPosition.X) / panel.Width))+1.0f);
                panel.SetStars(stars, 0);
            }
        }

        /// <summary>
        /// Refills the sub-genre icons for the saved category, then sets Genre directly; unlike a
        /// press on a sub-genre icon, this does not call NewFilm. A value matching no case leaves
        /// Category unchanged but still sets Genre.
        /// </summary>
        public void OnLoad(TelecastType tlc, int genre)
        {
            switch (tlc)
            {
                case TelecastType.Show:
                    ToShow();
                    break;
                case TelecastType.Series:
                    ToSeries();
                    break;
                case TelecastType.Movie:
                    ToMovie();
                    break;
            }

            Genre = genre;
                    
        }
    }
}
