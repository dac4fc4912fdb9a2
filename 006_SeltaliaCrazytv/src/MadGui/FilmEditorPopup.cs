/*
 * Builds a popup editor in which a film is set up, previewed and saved. The constructor lays out a
 * top menubar, a main panel and a bottom menubar. The main panel holds a preview area rendered
 * through a SceneDisplay, a telecast settings panel and four actor slots. It then wires each
 * slot's buttons and starts a new Series/Action film. NewFilm and Load replace the shared `film`
 * field and then call OnFilmChanged. That call restarts rendering, resets playback to time zero
 * and refreshes the slots. Editing an actor opens a CharacterEditorPopup and disables this form
 * until Actor_Accepted runs.
 */
using System;
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameState;
using Seltalia.MudTV.AseParser;
using Seltalia.Crazytv.Client;
using Seltalia.Network;
using Seltalia.Util.Text;
using Seltalia.Util;
using Seltalia.Util.IO;
using Seltalia.Crazytv.Rendering;
using MenuButton = Miyagi.Controls.Button;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.MadGui {
    
    public class FilmEditorPopup : Form {
        #region Constants

        private const int MAINPANEL_ALLPADDING = 12;

        private const int MAINPANEL_WIDTH = 680;

        /// <summary>
        /// 656 is MAINPANEL_WIDTH minus the padding on both sides: 680 - 2 * 12.
        /// </summary>
        private const int MAINPANEL_CLIENTWIDTH = 656;

        private const int MAINPANEL_HEIGHT = 685;
        /// <summary>
        /// 661 is MAINPANEL_HEIGHT minus the padding on both sides: 685 - 2 * 12.
        /// </summary>
        private const int MAINPANEL_CLIENTHEIGHT = 661;
        private const int TOPPANEL_HEIGHT = 422;
        private const int TELECAST_ICON_OFFSET = 10;
        public const int HEIGHT = 757;
        public const int WIDTH = 688;
        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);
        private static readonly Padding MAINPANEL_PADDING = new Padding(MAINPANEL_ALLPADDING);
        private const int PREVIEW_TOPHEIGHT = 20;
        private const int PREVIEW_BOTTOMHEIGHT = 30;
        private const int PREVIEW_AREAWIDTH = 648;
        private const int PREVIEW_AREAHEIGHT = 364;
        private const int PREVIEW_BUTTON_WIDTH = 24;
        private static readonly Size PREVIEW_BUTTON_SIZE = new Size(24, 24);
        private const int PREVIEW_BUTTON_HEIGHT = 24;
        private const int RETURNBUTTON_WIDTH = 41;
        #endregion
        
        #region Members
        
        private Panel menubar_up;
        private Label nameLabel;

        private Panel main_panel;
        private OptionsBox preview_panel;
        private TelecastConfigPanel telecast_panel;
        private ActorsConfigPanel actors_panel;
        private TableLayoutPanel menubar_down;
        private MenuButton load;
        private MenuButton save;
        private BaseTexturedControl telecast_icon;
        private SwitchButton run;

        /// <summary>
        /// The current film. NewFilm and Load replace it, and ResetSceneDisplay or Dispose dispose
        /// the old one first.
        /// </summary>
        private Film film;
        private SceneDisplay sceneDisplay;
        /// <summary>
        /// Running sum of the deltas passed to FilmUpdate, set back to zero by ResetFilm.
        /// Film.update receives this total, not the single delta.
        /// </summary>
        private long elapsedTime;
        /// <summary>
        /// Set while a character editor opened from this form is on screen, so ModifyActor refuses
        /// to open a second one.
        /// </summary>
        private bool charEditorOpen;
        /// <summary>
        /// Film character index the open character editor will replace. It is set back to -1 once
        /// the editor reports back.
        /// </summary>
        private int affectedIndex;
        private string appDataDirectory;
        private string language;
        
        /// <summary>
        /// Makes the portrait photos shown in the actor slots; see CreatePhoto.
        /// </summary>
        private PortraitPhotoStudio photoStudio;
        
        #endregion
        
        #region Constructor

        public FilmEditorPopup(string name, string appDataDirectory, string language)
            : base(name, "CharEditor", CharacterEditorPopup.SIZE) {
            this.appDataDirectory = appDataDirectory;
            this.language = language;

            this.Border.Size = CharacterEditorPopup.BORDERSIZE;
            this.Padding = CharacterEditorPopup.PADDING;
            // Layout stays suspended while the three areas are built and added, then resumes once.
            this.SuspendLayout();
            this.InitializeMenubarUp();
            this.InitializeMainPanel();
            this.InitializeMenubarDown();

            this.Controls.Add(main_panel);
            this.Controls.Add(menubar_up);
            this.Controls.Add(menubar_down);

            this.ResumeLayout();

            // The scene display takes the preview's center panel size, read only after layout has
            // resumed.
            Panel display_panel = preview_panel.CenterPanel;
            display_panel.MaterialSchemeName = "FilmPreview";
            sceneDisplay = new SceneDisplay("SceneManager_FilmEditor", display_panel, display_panel.Width,
                display_panel.Height, "film rendering texture");
            sceneDisplay.Init();
            for (int i = 0; i < actors_panel.Slots; i++) {
                // Copies the loop variable so each handler keeps its own slot number. A C# for
                // loop shares one variable, so capturing `i` would give every handler the final
                // value.
                int index = i;
                actors_panel[i].Pen.MousePressed +=
                    (sender, e) => {
                        // Only the input manager's grabbing button opens the editor; the same
                        // check guards the random button below.
                        if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) ModifyActor(index);
                    };
                actors_panel[i].Random.MousePressed +=
                    (sender, e) => {
                        if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) RandomActor(index);
                    };
            }
            // Hides the third control of the bottom menubar.
            menubar_down.Controls[2].Visible = false;

            photoStudio = new PortraitPhotoStudio();

            // The editor always opens with a Series/Action film, and the telecast panel is told to
            // show Series with genre index 0.
            NewFilm<GenreSeries>(TelecastType.Series, GenreSeries.Action);
            telecast_panel.OnLoad(TelecastType.Series, 0);
        }

        #endregion
        
        #region Private methods
        
        private void InitializeMenubarUp() {
            menubar_up = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
            menubar_up.SuspendLayout(); 
            
            nameLabel = new Label(menubar_up.Name + "_Label") {
                Dock = DockStyle.Fill,
                TextSchemeName = "bigBlueFont",
                TextElement = {Alignment = TextAlignment.MiddleLeft},
                Text = GuiMgr.Loc["movie_editor_name"]
            };

            // Closing only hides the popup; it is not disposed here.
            Button close_button = LayoutUtils.CreateCloseButton(this, delegate { Visible = false; });

            menubar_up.Controls.Add(nameLabel);
            menubar_up.Controls.Add(close_button);
            menubar_up.ResumeLayout();
        }

        /// <summary>
        /// Column widths are fractions of MAINPANEL_WIDTH that add up to 1. In pixels they are 41,
        /// 471, 42, 69 and 57, which sum to 680. Cell 3 holds the load button and cell 4 the save
        /// button.
        /// </summary>
        private void InitializeMenubarDown()
        {
            int topWidth = 471;
            List<float> widths = new List<float>(new float[]{
                0.060294118f,
                topWidth / (float)MAINPANEL_WIDTH,
                0.061764706f,
                0.10147059f,
                0.08382353f});
            Panel[] panels;
            menubar_down = LayoutUtils.CreateTableMenubar(Name, DockStyle.Bottom, true, widths, out panels);
            menubar_down.SuspendLayout();

            load = new MenuButton(menubar_down.Name + "_load", "LoadButton", Constants.MENUBUTTON_SMALL_SIZE) { Anchor = AnchorStyles.Left | AnchorStyles.Top };
            load.MouseClick += delegate(object sender, MouseEventArgs e) { if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) OnLoad(); };
            panels[3].Controls.Add(load);
            save = new MenuButton(menubar_down.Name + "_save", "SaveButton", Constants.MENUBUTTON_SMALL_SIZE) { Anchor = AnchorStyles.Left | AnchorStyles.Top };
            save.MouseClick += delegate(object sender, MouseEventArgs e) { if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) OnSave(); };
            panels[4].Controls.Add(save);
            // Removes the border of the wide second cell.
            panels[1].Border.Size = new BorderSize(0, 0, 0, 0);
            menubar_down.ResumeLayout();
            
            // Tooltips for both buttons; Dispose removes them again.
            OverlayUtils.SetSingleLineOverlay(save, "menu_main_save");
            OverlayUtils.SetSingleLineOverlay(load, "menu_main_load");
        }

        /// <summary>
        /// The bottom panel docks at the bottom and holds the telecast and actor panels side by
        /// side. The preview docks to Fill, so it takes the height that is left.
        /// </summary>
        private void InitializeMainPanel() {
            //Main Panel
            main_panel = new Panel(Name + "_mainPanel", String.Empty, new Size(MAINPANEL_WIDTH, MAINPANEL_CLIENTHEIGHT)) {
                Anchor = AnchorStyles.Left | AnchorStyles.Top,
                Padding = MAINPANEL_PADDING,
            };
            Panel bottom_panel = new Panel(this.Name + "_bottomPanel", String.Empty, new Size(MAINPANEL_CLIENTWIDTH, ActorsConfigPanel.HEIGHT)) {
                Dock = DockStyle.Bottom,
                Margin = new Padding(0, MAINPANEL_ALLPADDING, 0, 0),
            };

            int xOffset = 0;
            telecast_panel = new TelecastConfigPanel(main_panel.Name + "_TelecastPanel", this) { Left = xOffset };
            // The actors panel starts to the right of the telecast panel, with a 12 px gap.
            xOffset += MAINPANEL_ALLPADDING + telecast_panel.Width;

            actors_panel = new ActorsConfigPanel(main_panel.Name + "_ActorsPanel") {Left = xOffset};

            bottom_panel.Controls.Add(telecast_panel);
            bottom_panel.Controls.Add(actors_panel);

            //Preview Panel
            preview_panel = OptionsBox.GetCustom(this.Name + "_previewPanel", PREVIEW_AREAWIDTH, PREVIEW_AREAHEIGHT,
                PREVIEW_TOPHEIGHT, PREVIEW_BOTTOMHEIGHT, "bigBlueFont");
            preview_panel.Dock = DockStyle.Fill;
            preview_panel.Title = GuiMgr.Loc["movie_editor_preview"];

            // Icon for the telecast type and genre, inset 10 px from the preview's top-left
            // corner. Its material is set by NewFilm and Load.
            telecast_icon = new BaseTexturedControl(preview_panel.CenterPanel.Name + "telecast_icon", "Blank_Icon", Constants.ICON_SIZE,
                new Position(TELECAST_ICON_OFFSET, TELECAST_ICON_OFFSET));
            preview_panel.CenterPanel.Controls.Add(telecast_icon);
            // Play/pause switch. IsRunning compares its state with FilmState.Running.
            run = new SwitchButton(preview_panel.Name + "_Start", PREVIEW_BUTTON_SIZE, Constants.MOVIEEDITOR_PLAYSWITCH_MATERIALS) { Anchor = AnchorStyles.Left | AnchorStyles.Top};
            preview_panel.BottomPanel.Controls.Add(run);

            //Add subpanels to main panel
            main_panel.Controls.Add(preview_panel);
            main_panel.Controls.Add(bottom_panel);
         }  

        public DisplayMode DisplayMode { set {
            // Shows the first bottom menubar control in every mode except Standalone.
            menubar_down.Controls[0].Visible = value != DisplayMode.Standalone;
        } }
        
        /// <summary>
        /// T is the genre enum for the category. Its name picks the filmlet from GenreData, and
        /// that filmlet replaces the current film. Each character gets a random look and name
        /// before OnFilmChanged starts the preview. That call then refreshes the slots RandomActor
        /// has already filled.
        /// </summary>
        public void NewFilm<T>(TelecastType category, T genre) {
            string filmlet = GameData.Instance.GenreData.GetFilmletName(category, genre.ToString());
            ResetSceneDisplay();
            film = new Film(filmlet, true, false);
            for (int i = 0; i < film.getCharacterCount(); i++)
                RandomActor(i);
            telecast_panel.Title = GetRandomTitle(category.ToString(), Enum<T>.ToString(genre));
            telecast_icon.MaterialSchemeName = GetTelecastIconMaterial(category, genre);
            OnFilmChanged();
        }
        
        /// <summary>
        /// The texture is cleared only when a film existed, since otherwise nothing has been
        /// rendered.
        /// </summary>
        private void ResetSceneDisplay() {
            if (this.film != null) {
                this.film.Dispose();
                this.film = null;
                sceneDisplay.ClearTexture();
            }
        }
        
        /// <summary>
        /// Advances the preview only while a film exists and the switch reads Running. While
        /// paused, elapsedTime stops growing, so playback resumes where it stopped.
        /// </summary>
        public void FilmUpdate(long deltaTime) {
            if (film != null && IsRunning()) {
                elapsedTime += deltaTime;
                film.update(elapsedTime);
            }
        }

        /// <summary>
        /// Builds a title from up to four parts chosen at random from localization keys matching a
        /// pattern. For tlc "Series" and genre "Action", part 1 draws from keys matching
        /// "title_Series_Action_1_\d+". Part 1 is required and returns the default title if absent.
        /// Parts 2 to 4 are each optional on their own. If only parts 1 and 3 exist, the result is
        /// their texts joined by one space.
        /// </summary>
        private string GetRandomTitle(string tlc, string genre) {
            string noTitle = GuiMgr.Loc["filmeditor_default_film_title"];
            IList<string> candidates;
            IList<string> foundParts = new List<string>();

            // first part
            candidates = (GuiMgr.Loc as Localization).GetAllKeys("title_" + tlc + "_" + genre + "_" + 1 + "_" + @"\d+");
            if (candidates.Count == 0) {
                // we don't have a first part, so we don't need to check the other parts
                return noTitle;
            } else {
                foundParts.Add(Random.NextItem(candidates));
            }

            // second part
            candidates = (GuiMgr.Loc as Localization).GetAllKeys("title_" + tlc + "_" + genre + "_" + 2 + "_" + @"\d+");
            if (candidates.Count != 0) {
                foundParts.Add(Random.NextItem(candidates));
            }
            // third part
            candidates = (GuiMgr.Loc as Localization).GetAllKeys("title_" + tlc + "_" + genre + "_" + 3 + "_" + @"\d+");
            if (candidates.Count != 0) {
                foundParts.Add(Random.NextItem(candidates));
            }
            // fourth part
            candidates = (GuiMgr.Loc as Localization).GetAllKeys("title_" + tlc + "_" + genre + "_" + 4 + "_" + @"\d+");
            if (candidates.Count != 0) {
                foundParts.Add(Random.NextItem(candidates));
            }
            // Each part is prefixed with a space and the leading one is trimmed away, so the parts
            // end up separated by single spaces.
            string listResult = string.Empty;
            foreach (string key in foundParts) {
                listResult += ' ' + GuiMgr.Loc[key];
            }
            return listResult.Trim();
        }

        /// <summary>
        /// Joins the category name and the genre's name, e.g. Series with GenreSeries.Action gives
        /// "Series_Action". Any other category yields an empty string.
        /// </summary>
        private string GetTelecastIconMaterial<T>(TelecastType category, T genre) {
            string result = string.Empty;
            switch (category) {
                case TelecastType.Show:
                    result = "Show_" + genre.ToString();
                    break;
                case TelecastType.Series:
                    result = "Series_" + genre.ToString();
                    break;
                case TelecastType.Movie:
                    result = "Movie_" + genre.ToString();
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Disposes the film before the scene display that renders it, then removes the button
        /// tooltips.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.film != null) {
                    film.Dispose();
                    film = null;
                }
                if (sceneDisplay != null) {
                    sceneDisplay.Dispose();
                    sceneDisplay = null;
                }
                OverlayToolTip.RemoveOverlays(new BaseControl[] { load, save });
            }
            base.Dispose(disposing);
        }

        private bool IsRunning() {
            // The switch state is an integer, so it is compared with the integer value of
            // FilmState.Running.
            return run.State == Enum<FilmState>.ToInt( FilmState.Running );  
        }
        
        /// <summary>
        /// Steps the play switch once if it is not in the running state, then rewinds playback to
        /// time zero.
        /// </summary>
        private void ResetFilm() {
            if (!IsRunning())
                run.AdvanceState();
            elapsedTime = 0;
        }
        
        private void ModifyActor(int index) {
            // Does nothing with no film, with an index past the film's characters, or while an
            // editor is already open.
            if (film == null || film.getCharacterCount() <= index || charEditorOpen) return;
            CharacterEditorPopup popup = new CharacterEditorPopup(this.Name + "_charEditor", appDataDirectory,
                language) {DisplayMode = DisplayMode.FromMovieEditor};
            popup.Position = ModeGui.CalculateCenteredPopupPosition(popup);
            // The editor starts from the selected character's person info. The result comes back
            // through ActorAccepted.
            popup.Load(film.getCharacter(index).getPersonInfo());
            popup.ActorAccepted += Actor_Accepted;
            this.Gui.Controls.Add(popup);
            // This form stays disabled until Actor_Accepted runs.
            this.Enabled = false;
            charEditorOpen = true;
            affectedIndex = index;
        }
        
        private void RandomActor(int index) {
            if (film == null || film.getCharacterCount() <= index) return;
            var actor = film.getCharacter(index);
            // A fair coin flip, Random.Next(2) == 1, is passed to SetRandomAppearance. The name
            // patterns below then follow the sex the actor ends up with.
            actor.SetRandomAppearance(Random.Next(2) == 1);
            string regex_g_first;
            string regex_g_last;
            if (actor.isMale()) {
                regex_g_first = "name_m_\\d+_first";
                regex_g_last = "name_m_\\d+_last";
            } else {
                regex_g_first = "name_f_\\d+_first";
                regex_g_last = "name_f_\\d+_last";
            }
            string first;
            string last;
            // Fills first and last with a name drawn from localization keys matching the two
            // patterns, for the current language.
            ClientApp.GetNonBlackListedName((Localization) GuiMgr.Loc, language, regex_g_first, regex_g_last, out first, out last);
            actor.setFirstName(first);
            actor.setLastName(last);
            // The bounding box is enlarged only when the actor has an entity.
            if (actor.ogreEntity != null) actor.MakeHugeBoundingBox();

            // Only the first ACTOR_NUMBER (4) characters have slots. Others are randomized but not
            // shown.
            if (index < ActorsConfigPanel.ACTOR_NUMBER)
                SetActor(actor, actors_panel[index]);
        }
        
        /// <summary>
        /// Clears all four slots, then fills as many as the film has characters, up to four. A film
        /// with two characters leaves slots 2 and 3 empty.
        /// </summary>
        private void SetActors() {
            actors_panel.ResetActors();
            int actorCount = Math.Min(ActorsConfigPanel.ACTOR_NUMBER, film.getCharacterCount());
            for (int index = 0; index < actorCount; index++) {
                Person actor = film.getCharacter(index);
                SetActor(actor, actors_panel[index]);
            }
        }

        private void SetActor(Person actor, ActorCreationPanel panel) {
            panel.Reset();
            panel.Photo = CreatePhoto(actor);
            panel.FullName = string.Format("{0} {1}", actor.FirstName, actor.LastName);
        }
        
        /// <summary>
        /// Photographs a temporary copy of the actor rather than the actor itself. The copy
        /// receives the eye and mouth moods and then the person info. The material is named after
        /// the photo, and the copy is disposed afterwards.
        /// </summary>
        private string CreatePhoto(Person actor) {
            Person actor2 = new Person("tmp");
            actor2.setEyesMood(actor.eyesMood);
            actor2.setMouthMood(actor.mouthMood);
            actor2.load(actor.getPersonInfo());
            string result = EmployeePanel.CreatePhotoMaterial(photoStudio.CreateButtonPhotos(actor2)).Name;
            actor2.Dispose();
            return result;
        }
        
        /// <summary>
        /// Needs a non-null film. The preview is restarted, all characters get enlarged bounding
        /// boxes and playback is rewound. The film is then updated at time zero so a first frame
        /// shows before any FilmUpdate, and the slots are refreshed last.
        /// </summary>
        private void OnFilmChanged() {
            sceneDisplay.ClearTexture();
            sceneDisplay.Run( film );
            for (int i = 0; i < film.getCharacterCount(); i++) {
                Person actor = film.getCharacter(i);
                actor.MakeHugeBoundingBox();
            }
            ResetFilm();
            film.update(elapsedTime);
            SetActors();
        }
        
        private void OnSave() {
            if (this.film == null) return;
            // Runs once the save dialog supplies a path. It reads the telecast panel's title,
            // quality, category and genre at that moment into the film info before writing.
            Action <string> SaveAction = (path) => {
                        var filmInfo = film.getFilmInfo();
                        filmInfo.Name = telecast_panel.Title;
                        filmInfo.Quality = telecast_panel.Quality;
                        filmInfo.TopLevelCategory = (int) telecast_panel.Category;
                        filmInfo.Genre = telecast_panel.Genre;
                        // Key 52 is shown when saving succeeds and 51 when it fails. The dialog
                        // name is the form name plus that key.
                        string text = film.saveProducedFilm(filmInfo, path)
                                          ? "feedback_text_52"
                                          : "feedback_text_51";
                        FeedbackDialog.Show(this, Name + text, text, null);
                    };
            
            // Saves go to content/producedfilm under the app data directory, with the
            // "producedfilm" extension, and the title is offered as the name.
            CharacterEditorPopup.SaveEx(this, telecast_panel.Title, IOUtil.PathCombine(appDataDirectory, "content", "producedfilm"), "producedfilm", SaveAction);
        }
        
        /// <summary>
        /// Reads the info of every file ending in "producedfilm" in the save folder and lists it as
        /// "1: Name", "2: Name" and so on. If the folder does not exist, the dialog shows an empty
        /// list.
        /// </summary>
        private void OnLoad() {
            List<string> list = new List<string>();
            List<Film.FilmInfo> filmInfos = new List<Film.FilmInfo>();
            string dir = IOUtil.PathCombine(appDataDirectory, "content", "producedfilm");
            if (System.IO.Directory.Exists(dir)) {
                foreach (string path in System.IO.Directory.GetFiles(dir, "*" + "producedfilm")) {
                    Film.FilmInfo filmInfo = Film.loadProducedFilmInfo(path, true, false);
                    list.Add((filmInfos.Count + 1) + ": " + filmInfo.Name);
                    filmInfos.Add(filmInfo);
                }
            }
            OldDialog dialog = new StringListDialog(this.Name + "_load_ConfirmationDialog", list) { Owner = this };
            dialog.DialogResultChanged += delegate(object sender, EventArgs e) {
                                              if ((sender as StringListDialog).DialogResult == DialogResult.OK && (sender as StringListDialog).SelectedItem != null) {
                                                  // The number before the first colon is turned back
                                                  // into an index into filmInfos. "3: My film" loads
                                                  // filmInfos[2], and colons inside the name do not
                                                  // matter.
                                                  string[] s = (sender as StringListDialog).SelectedItem.Split(new [] { ':' });
                                                  int index = Int32.Parse(s[0]) - 1;
                                                  Load(filmInfos[index]);
                                              }
                                              // The dialog is disposed after any result, whether
                                              // or not a film was picked.
                                              dialog.Dispose();
                                          };
            dialog.ShowDialog();
        }
        
        private void OnUndo() {
        }
        
        /// <summary>
        /// Replaces the current film with the saved one and restores the title, quality, category
        /// and genre.
        /// </summary>
        private void Load(Film.FilmInfo filmInfo) {
            ResetSceneDisplay();
            this.film = Film.loadProducedFilm(filmInfo, true, false);
            telecast_panel.Title = filmInfo.Name;
            telecast_panel.Quality = filmInfo.Quality;
            telecast_panel.OnLoad((TelecastType)filmInfo.TopLevelCategory, filmInfo.Genre);

            // The stored genre is an integer, so it is cast to the genre enum of its category to
            // get the enum name for the icon material. For an unknown category the icon keeps its
            // previous material.
            switch ((TelecastType)filmInfo.TopLevelCategory) {
                case TelecastType.Show:
                    telecast_icon.MaterialSchemeName = this.GetTelecastIconMaterial((TelecastType)filmInfo.TopLevelCategory, (GenreShow)filmInfo.Genre);
                    break;
                case TelecastType.Series:
                    telecast_icon.MaterialSchemeName = this.GetTelecastIconMaterial((TelecastType)filmInfo.TopLevelCategory, (GenreSeries)filmInfo.Genre);
                    break;
                case TelecastType.Movie:
                    telecast_icon.MaterialSchemeName = this.GetTelecastIconMaterial((TelecastType)filmInfo.TopLevelCategory, (GenreMovie)filmInfo.Genre);
                    break;
                default:
                    break;
            }
            OnFilmChanged();
        }

        /// <summary>
        /// A null args means nothing was accepted. A returned actor is applied only if the sender
        /// was opened from this editor. In that case it replaces both the slot display and the
        /// character at affectedIndex. The lock, the index and the enabled state are reset in every
        /// case.
        /// </summary>
        private void Actor_Accepted(object sender, SubmitEventArgs args) {
            if (args != null) {
                CharacterEditorPopup edit_actor = sender as CharacterEditorPopup;
                if (edit_actor.DisplayMode == DisplayMode.FromMovieEditor) {
                    Person new_actor = (Person) args.Data;
                    SetActor(new_actor, actors_panel[affectedIndex]);
                    film.setCharacter(affectedIndex, new_actor, true);
                }
            }
            charEditorOpen = false;
            affectedIndex = -1;
            this.Enabled = true;
        }

        #endregion
    }
    
    /// <summary>
    /// Panel with a titled menubar and four actor slots stacked below it. The editor reaches the
    /// slots through the indexer.
    /// </summary>
    public class ActorsConfigPanel : Panel {
        public const int HEIGHT = 227;
        public const int WIDTH = 348;
        public const int MENUBAR_HEIGHT = 27;
        public const int ACTOR_NUMBER = 4;
        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        ActorCreationPanel[] actors;

        public ActorsConfigPanel(string name)
            : base(name, "CharEditor", SIZE) {
            Border.Size = CharacterEditorPopup.BORDERSIZE;
            Padding = CharacterEditorPopup.PADDING;
            SuspendLayout();
            Panel menubarUp = InitializeMenubar(name, GuiMgr.Loc["movie_editor_actors"], 340);

            // Init actors
            int top = menubarUp.Height;
            // Each slot is placed directly below the previous one. Slot i sits at the menubar
            // height plus the heights of the slots above it.
            actors = new ActorCreationPanel[ACTOR_NUMBER];
            for (int i = 0; i < actors.Length; i++) {
                actors[i] = new ActorCreationPanel(name + "_Actor" + i) {Top = top};
                top += actors[i].Height;
            }
            Controls.Add(menubarUp);
            foreach (ActorCreationPanel panel in actors) {
                Controls.Add(panel);
            }
            ResumeLayout();
        }

        /// <summary>
        /// Number of slots, always ACTOR_NUMBER (4).
        /// </summary>
        public int Slots{
            get { return actors.Length; }
        }

        public ActorCreationPanel this[int index] {
            get {
                // An index outside 0 to 3 throws ArgumentOutOfRangeException.
                if (index < 0 || index >= actors.Length) throw new ArgumentOutOfRangeException("Actor requested outside of range", "index");
                return actors[index];
            }
        }

        /// <summary>
        /// Resets every slot, whether or not it currently shows an actor.
        /// </summary>
        public void ResetActors() {
            foreach (ActorCreationPanel panel in actors) {
                panel.Reset();
            }
        }

        /// <summary>
        /// Creates a 27 px high menubar panel of the given width. It contains one label that fills
        /// it and shows the title left-aligned in the middle.
        /// </summary>
        public static Panel InitializeMenubar(string name, string title, int width) {
            Panel result = new Panel(name + "_menubarUp", "CharEditor_Menubar", new Size(width, MENUBAR_HEIGHT));
            Label label = new Label(result.Name + "_Label"){
                Dock = DockStyle.Fill,
                TextSchemeName = "bigBlueFont",
                TextElement = {Alignment = TextAlignment.MiddleLeft},
                Text = title
            };
            result.Controls.Add(label);
            return result;
        }
    }
}
