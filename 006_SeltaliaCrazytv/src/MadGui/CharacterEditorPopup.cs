/*
 * Runs a popup form in which the user builds a game character against a live 3D preview. The
 * constructor lays out a top bar, a three-column main table and a bottom bar, then starts a
 * SceneDisplay on the preview area and gives it a random Person. Control change handlers write
 * each choice into that Person, mostly through dictionaries that map localized list labels to
 * model values. OnPersonChanged works the other way and pushes the whole model back into the
 * controls after a random roll, a load or an assignment. Accepting raises ActorAccepted, and the
 * form then disposes itself.
 */
#region using

using System;
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameState;
using Seltalia.MudTV.AseParser;
using Miyagi.Controls;
using Seltalia.Util;
using Seltalia.Util.Text;
using Seltalia.Util.IO;
using System.IO;
using Mogre;
using Math = System.Math;
using AseParser = Seltalia.MudTV.AseParser;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Miyagi Form whose Update override turns the preview model every frame, and whose Dispose
    /// releases the person and the scene display it created.
    /// </summary>
    public class CharacterEditorPopup : Form
    {
        #region Constants

        public const int HORIZONTAL_PADDING = 4;
        public const int VERTICAL_PADDING = 4;

        /// <summary>
        /// Four pixels on every side, reused for the preview area's border and padding.
        /// </summary>
        public static readonly BorderSize BORDERSIZE = new BorderSize(4, 4, 4, 4);
        public static readonly Padding PADDING = new Padding(4, 4, 4, 4);

        public const int HEIGHT = 716;
        public const int WIDTH = 864;
        /// <summary>
        /// 864 x 716 pixels, passed to the base Form constructor.
        /// </summary>
        public static readonly Size SIZE = new Size(CharacterEditorPopup.WIDTH, CharacterEditorPopup.HEIGHT);

        /// <summary>
        /// Reads MAINPANEL_ALLPADDING, which is declared just below; it is a compile-time constant,
        /// so the textual order does not matter and every side gets 10.
        /// </summary>
        public static readonly Padding MAINPANEL_PADDING = new Padding(CharacterEditorPopup.MAINPANEL_ALLPADDING);
        public const int MAINPANEL_ALLPADDING = 10;
        const int MAINPANEL_WIDTH = 856;
        /// <summary>
        /// 836 = 856 - 2 x 10. The three column widths below sum to exactly this (248 + 300 + 288),
        /// so the ratios built in InitializeMainPanel add up to 1.
        /// </summary>
        const int MAINPANEL_CLIENTWIDTH = MAINPANEL_WIDTH - MAINPANEL_ALLPADDING * 2;
        const int MAINPANEL_HEIGHT = 644;
        /// <summary>
        /// 624 = 644 - 2 x 10. Both side views spread their docked controls over this height.
        /// </summary>
        const int MAINPANEL_CLIENTHEIGHT = MAINPANEL_HEIGHT - MAINPANEL_ALLPADDING * 2;

        const int LEFTPANEL_WIDTH = 248;
        const int CENTERPANEL_WIDTH = 300;
        const int RIGHTPANEL_WIDTH = 288;

        /// <summary>
        /// Divided by MAINPANEL_WIDTH, these give the top menubar's hard-coded ratios: 219/856 ≈
        /// .2558 for the name box, 39/856 ≈ .0456 for the pen icon and 598/856 ≈ .6986 for the view
        /// switcher. 219 + 39 + 598 = 856.
        /// </summary>
        const int PENPANEL_WIDTH = 39;
        const int TEXTPANEL_WIDTH = 219;
        const int SWITCHPANEL_WIDTH = 598;
        /// <summary>
        /// Caps the length of the name text box. The preview's speed slider also starts at this
        /// value, 50.
        /// </summary>
        const int TEXTBOX_MAX_CHAR_LIMIT = 50;

        /// <summary>
        /// Each button width over 856 is one fixed ratio of the bottom menubar, e.g. 57/856 ≈ .0666
        /// for save. The 575 pixels left after the five buttons form the stretch cell.
        /// </summary>
        public const int SAVEBUTTON_WIDTH = 57;
        public const int LOADBUTTON_WIDTH = 69;
        public const int RANDOMBUTTON_WIDTH = 65;
        public const int UNDOBUTTON_WIDTH = 42;
        public const int ACCEPTBUTTON_WIDTH = 48;
        const int FUNKYMAN_WIDTH = 44;

        const int PREVIEWPANEL_WIDTH = 238;
        /// <summary>
        /// A 91-pixel strip under the preview, split into three equal rows of about 30 pixels for
        /// rotation, speed and auto-rotation.
        /// </summary>
        const int PREVIEWCONTROLS_HEIGHT = 91;

        const int SLIDERBAR_WIDTH = 140;

        /// <summary>
        /// Same 128 x 124 as the two int constants below. The Size object sizes each
        /// circular-slider panel, and the ints feed the position arithmetic in
        /// InitializeCharacterLeftPanel.
        /// </summary>
        static readonly Size CIRCULARPANEL_SIZE = new Size(128, 124);
        const int CIRCULARPANEL_WIDTH = 128;
        const int CIRCULARPANEL_HEIGHT = 124;
        const int CIRCULARPANEL_SLIDER_WIDTH = 88;
        const int CIRCULARPANEL_THUMBWIDTH = 24;
        const int CIRCULARPANEL_TRACKWIDTH = 16;

        const int SHADESLIDER_HEIGHT = 36;
        /// <summary>
        /// Fixed heights handed to the GetCustom factories for the hair-type list, the eyes and
        /// mouth lists and the attribute box.
        /// </summary>
        const int HAIRTYPE_HEIGHT = 145;
        const int FACE_HEIGHT = 136;
        const int ATTRIBUTES_HEIGHT = 88;

        /// <summary>
        /// Width of the mood sliders embedded in the eyes and mouth boxes.
        /// </summary>
        public const int INTEGRATEDSLIDER_WIDTH = 200;
        public const int INTEGRATEDSLIDER_MARGIN = 1;

        const int RANDOMICON_WIDTH = 48;
        /// <summary>
        /// Size of the random button; RANDOMICON_WIDTH repeats its width.
        /// </summary>
        static readonly Size RANDOMICON_SIZE = new Size(48, 32);
        const int ATTRIBUTE_XOFFSET = 20;

        #endregion

        #region Members

        // Model Settings
        private Person person;
        /// <summary>
        /// State taken just before the most recent random roll or file load. OnUndo swaps it with
        /// the current state, so a second call swaps back.
        /// </summary>
        private Person.PersonInfo lastPerson;
        /// <summary>
        /// Forwarded to the name lookup in SetRandomName.
        /// </summary>
        private string language;

        //Menubars
        Miyagi.Controls.TableLayoutPanel menubar_up;
        Miyagi.Controls.BaseTexturedControl penSymbol1;
        /// <summary>
        /// Editable "First Last" text. MakeNames splits it back into the person's two names before
        /// saving or accepting.
        /// </summary>
        Miyagi.Controls.TextBox nameLabel;
        /// <summary>
        /// Shows the localized title of the current view; ChangeSideView sets it.
        /// </summary>
        Miyagi.Controls.Label viewLabel;

        Miyagi.Controls.TableLayoutPanel main_panel;

        //Side panels of mainPanel (and their children)
        Miyagi.Controls.Panel leftPanel;
        /// <summary>
        /// centerPanel and rightPanel hold the switchable views, while leftPanel always holds the
        /// preview.
        /// </summary>
        Miyagi.Controls.Panel centerPanel;
        Miyagi.Controls.Panel rightPanel;

        Miyagi.Controls.Panel previewContainer;
        /// <summary>
        /// Area that sceneDisplay renders into; its width and height at construction are passed as
        /// the render size.
        /// </summary>
        Miyagi.Controls.Panel previewArea;

        /// <summary>
        /// Runs from 0 to Max (1000); Update maps this range onto 0 to 360 degrees.
        /// </summary>
        SliderBar rotation;
        /// <summary>
        /// Scales how many rotation units Update adds per elapsed millisecond.
        /// </summary>
        SliderBar speed;
        CheckBox autoRotation;

        //Views of leftPanel
        OptionsTextListBox shirts;
        OptionsTextListBox pants;
        OptionsTextListBox shoes;
        OptionsTextListBox gloves;
        OptionsTextListBox glasses;

        /// <summary>
        /// Radio-style check boxes whose list index equals the enum's integer value; GetState and
        /// SetState depend on that match.
        /// </summary>
        List<CheckBox> genders;
        List<CheckBox> hair;
        List<CheckBox> skin;

        //Controls and views of rightPanel 
        CircularSlidebar headSlider;
        CircularSlidebar bodySlider;

        /// <summary>
        /// Its State follows the chosen raw color. Its Value, divided by 100, is the fine shade
        /// sent to the person.
        /// </summary>
        GradientBar<CharacterHairColor> hairShade;
        GradientBar<CharacterSkinColor> skinShade;
        OptionsTextListBox hairType;

        OptionsTextListBox eyes;
        OptionsTextListBox mouth;
        SliderBar eyesSlider;
        SliderBar mouthSlider;
        SliderBar noseSize;

        /// <summary>
        /// One panel per EmployeeAttribute; a panel's Slots count is that attribute's value.
        /// </summary>
        Dictionary<EmployeeAttribute, AttributePanel> attributes;

        //Menubars
        Miyagi.Controls.TableLayoutPanel menubar_down;
        Miyagi.Controls.Button load;
        Miyagi.Controls.Button save;
        Miyagi.Controls.Button random;
        Miyagi.Controls.Button accept;

        /// <summary>
        /// Index 0 is the character view and index 1 the clothes view, in the order InitViews adds
        /// them. ChangeSideView picks panels by these indices.
        /// </summary>
        List<Miyagi.Controls.Panel> leftViewPanels;
        /// <summary>
        /// Panel currently attached to centerPanel, or null before the first ChangeView.
        /// </summary>
        Miyagi.Controls.Panel leftActiveView;
        List<Miyagi.Controls.Panel> rightViewPanels;
        Miyagi.Controls.Panel rightActiveView;

        SceneDisplay sceneDisplay;
        string appDataDirectory;
        /// <summary>
        /// Names that are skipped when the hair, torso, leg, feet and hand lists are filled.
        /// </summary>
        private IList<string> specialClothes;
        private IList<string> specialPersons;

        /// <summary>
        /// Occurs when the editing has finished with a person being submitted as valid.
        /// </summary>
        public event EventHandler<SubmitEventArgs> ActorAccepted;

        private CharacterEditorView view;

        /// <summary>
        /// Set through DisplayMode; it decides what closing and accepting do.
        /// </summary>
        private DisplayMode mode;

        /// <summary>
        /// Each dictionary maps a localized label shown in a list to the model value it stands for.
        /// The populate methods rebuild a dictionary together with its list, and the change
        /// handlers look the selected label up here.
        /// </summary>
        private Dictionary<string, AseParser.PersonManager.EyesType> eyesTypeDictionary;
        private Dictionary<string, AseParser.PersonManager.MouthType> mouthTypeDictionary;
        /// <summary>
        /// A hair entry carries the hair type together with a clothes pair; setHairType receives
        /// the whole entry.
        /// </summary>
        private Dictionary<string, Pair<AseParser.PersonManager.HairType, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>> hairTypeDictionary;
        private Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>> torsosDictionary;
        private Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>> legsDictionary;
        private Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>> feetDictionary;
        private Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>> handsDictionary;
        private Dictionary<string, Pair<AseParser.PersonManager.Accessoires, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>> accessoiresDictionary;

        #endregion

        #region Constructor & Initialization

        /// <summary>
        /// Builds the editor around a random person; persons are saved to and loaded from the
        /// "content/persons" folder of <paramref name="appDataDirectory"/>.
        /// </summary>
        public CharacterEditorPopup(string name, string appDataDirectory, string language)
            : base(name, "CharEditor", SIZE)
        {
            this.appDataDirectory = appDataDirectory;
            this.language = language;
            specialClothes = new List<string>();
            eyesTypeDictionary = new Dictionary<string, AseParser.PersonManager.EyesType>();
            mouthTypeDictionary = new Dictionary<string, AseParser.PersonManager.MouthType>();
            hairTypeDictionary = new Dictionary<string, Pair<AseParser.PersonManager.HairType, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>>();
            torsosDictionary = new Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>>();
            legsDictionary = new Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>>();
            feetDictionary = new Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>>();
            handsDictionary = new Dictionary<string, Pair<string, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>>();
            accessoiresDictionary = new Dictionary<string, Pair<AseParser.PersonManager.Accessoires, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>>();

            Border.Size = BORDERSIZE;
            Padding = PADDING;
            // Layout stays suspended while the three bars and both views are built and added, and
            // resumes once at the end.
            SuspendLayout();
            InitializeMenubarUp();
            InitializeMainPanel();
            InitializeMenubarDown();
            InitViews();

            Controls.Add(main_panel);
            Controls.Add(menubar_up);
            Controls.Add(menubar_down);
            ResumeLayout();

            // Shows the character view. This needs the view lists from InitViews and
            // centerPanel/rightPanel from InitializeMainPanel, so it must follow both.
            ChangeView(CharacterEditorView.Character);

            // Created after ResumeLayout, so it reads previewArea's width and height once the
            // layout has been applied.
            sceneDisplay = new SceneDisplay("SceneManager_CharacterEditor", previewArea, previewArea.Width,
                previewArea.Height, "character rendering texture");
            sceneDisplay.Init();

            // The person must exist before the scene runs it. OnGenderChanged then fills every
            // option list for the person's gender before OnRandomPerson selects entries, so the
            // label dictionaries already hold the labels that the selection handlers look up.
            person = new Person(name + "_person");
            sceneDisplay.Run(person);
            OnGenderChanged();
            OnRandomPerson();
        }

        void InitializeMenubarUp()
        {
            // These ratios equal TEXTPANEL_WIDTH, PENPANEL_WIDTH and SWITCHPANEL_WIDTH over 856
            // and sum to 1. The cells hold the name box, the pen icon and the view switcher.
            List<float> relWidthRatioList = new List<float>()
            {
                .25584114f, .045560747f, .69859815f
            };

            Panel[] cells;
            menubar_up = LayoutUtils.CreateTableMenubar(Name, DockStyle.Top, true, relWidthRatioList, out cells);
            menubar_up.SuspendLayout();

            nameLabel = new TextBox(menubar_up + "_nameLabel", string.Empty)
                            {
                                Dock = DockStyle.Fill,
                                TextSchemeName = "bigBlueFont",
                                TextElement = { Alignment = TextAlignment.Left },
                                MaxCharacterLimit = TEXTBOX_MAX_CHAR_LIMIT
                            };

            cells[0].Padding = new Padding(4, 0, 0, 0);
            cells[0].Controls.Add(nameLabel);

            penSymbol1 = new BaseTexturedControl(menubar_up.Name + "_penSymbol1", "Menu_Pen", Constants.SMALLICON_SIZE)
            { 
                Anchor = AnchorStyles.Center | AnchorStyles.Middle 
            };

            cells[1].Controls.Add(penSymbol1);
          
            // Closing depends on the mode. A standalone editor only hides and can be shown again.
            // FromMovieEditor raises ActorAccepted with null event args and then disposes. Ingame
            // only disposes. ActorAccepted handlers therefore receive null args when the editor
            // was closed rather than accepted.
            Action closeAction = delegate
                {
                    if (this.DisplayMode == DisplayMode.Standalone)
                    {                        
                        Visible = false;
                    }
                    else
                    {
                        if (this.DisplayMode == DisplayMode.FromMovieEditor && ActorAccepted != null)
                        {
                            ActorAccepted(this, null);
                        }

                        Dispose();
                    }
                };

            Button closeButton = LayoutUtils.CreateCloseButton(this, closeAction);

            // The arrows step through the CharacterEditorView values via the View setter, which
            // does nothing when the view is unchanged and otherwise calls ChangeView.
            Action leftAction = () => View = ViewUtils.PreviousView<CharacterEditorView>(this.View);
            Action rightAction = () => View = ViewUtils.NextView<CharacterEditorView>(this.View);

            Button leftArrow;
            Button rightArrow;
            LayoutUtils.CreateArrows(this.menubar_up.Name, leftAction, rightAction, out leftArrow, out rightArrow);

            viewLabel = new Label(menubar_up.Name + "_Label")
                            {
                                Dock = DockStyle.Fill,
                                TextSchemeName = "bigBlueFont",
                                TextElement = { Alignment = TextAlignment.Center }
                            };

            cells[2].Controls.Add(viewLabel);
            cells[2].Controls.Add(leftArrow);
            cells[2].Controls.Add(rightArrow);
            cells[2].Controls.Add(closeButton);

            menubar_up.ResumeLayout();

            OverlayUtils.SetSingleLineOverlay(penSymbol1, "overlay_edit");
        }

        void InitializeMenubarDown()
        {
            // 575 = 856 - (57 + 69 + 65 + 42 + 48). This cell stretches between the accept button
            // and the right-hand buttons.
            int customButtonWidth = MAINPANEL_WIDTH
                - (SAVEBUTTON_WIDTH + LOADBUTTON_WIDTH + RANDOMBUTTON_WIDTH + UNDOBUTTON_WIDTH + ACCEPTBUTTON_WIDTH);

            // The fixed ratios are 48, 42, 65, 69 and 57 over 856, which match the accept, undo,
            // random, load and save widths. Together with 575/856 ≈ .6717, the six cells sum to 1.
            // From left to right the cells are accept, stretch, undo-sized, random, load and save.
            List<float> relWidthRatioList = new List<float>()
            {
                .056074765f, (customButtonWidth / (float)CharacterEditorPopup.MAINPANEL_WIDTH), 
                .049065422f, .075934580f, .080607474f, .066588785f
            };

            Panel[] cells;
            menubar_down = LayoutUtils.CreateTableMenubar(Name, DockStyle.Bottom, true, relWidthRatioList, out cells);
            menubar_down.SuspendLayout();

            //Load
            load = new Button(menubar_down.Name + "_load", "LoadButton", Constants.MENUBUTTON_SMALL_SIZE) { Anchor = AnchorStyles.Center | AnchorStyles.Middle };
            load.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                                   {
                                       // Only the input manager's grabbing mouse button triggers
                                       // the action, and clicks with other buttons are ignored.
                                       // Every button in this bar uses the same check.
                                       if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                           OnLoad();
                                   };
            cells[4].Controls.Add(load);   

            //Save
            save = new Button(menubar_down.Name + "_save", "SaveButton", Constants.MENUBUTTON_SMALL_SIZE) { Anchor = AnchorStyles.Center | AnchorStyles.Middle };
            save.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                                   {
                                       if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                            OnSave();
                                   };
            cells[5].Controls.Add(save);

            // Removes the border from the stretch cell only.
            cells[1].Border.Size = new BorderSize(0, 0, 0, 0);

            // Random
            random = new Button(menubar_down.Name + "_random", "CharEditor_Random", RANDOMICON_SIZE) { Anchor = AnchorStyles.Center | AnchorStyles.Middle };
            random.MouseClick += (sender, e) =>
                                            {
                                                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                                    OnRandomPerson();
                                            };
            cells[3].Controls.Add(random);
                      
            //Funky Man
            accept = new Button(menubar_down.Name + "_accept", "FunkyMan", new Size(FUNKYMAN_WIDTH, 32)) { Anchor = AnchorStyles.Center | AnchorStyles.Middle };
            accept.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                                    {
                                        if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                            OnAccept();
                                    };
            cells[0].Controls.Add(accept);            

            menubar_down.ResumeLayout();

            OverlayUtils.SetSingleLineOverlay(this.save, "menu_main_save");
            OverlayUtils.SetSingleLineOverlay(this.load, "menu_main_load");
            OverlayUtils.SetSingleLineOverlay(this.random, "overlay_main_random");
            OverlayUtils.SetSingleLineOverlay(this.accept, "overlay_character_transfer");
        }

        void InitializeMainPanel()
        {
            // TablePanel that contains the three sub-panels
            main_panel = new TableLayoutPanel(Name + "_mainPanel")
            {
                Dock = DockStyle.Fill,
                Padding = MAINPANEL_PADDING
            };

            // 248/836 ≈ .2967, 300/836 ≈ .3589 and 288/836 ≈ .3445. The widths are divided by the
            // client width 836, not the outer 856, because 10 pixels of padding are taken on each
            // side.
            List<float> widthRatio = new List<float>()
            {
                LEFTPANEL_WIDTH / (float)CharacterEditorPopup.MAINPANEL_CLIENTWIDTH, 
                CENTERPANEL_WIDTH / (float)CharacterEditorPopup.MAINPANEL_CLIENTWIDTH, 
                RIGHTPANEL_WIDTH / (float)CharacterEditorPopup.MAINPANEL_CLIENTWIDTH
            };

            LayoutUtils.DivideInColumns(main_panel, widthRatio);

            // left panel
            leftPanel = new Panel(Name + "_leftPanel")
                            {
                                Dock = DockStyle.Fill,
                                Padding = new Padding(0, 0, MAINPANEL_ALLPADDING, 0),
                                Border = { Size = Constants.MIDDLEPANEL_BORDERSIZE }
                            };

            // Fills leftPanel with the preview, so leftPanel has to be created first.
            InitializePreviewPanel();

            // center panel
            centerPanel = new Miyagi.Controls.Panel(Name + "_centerPanel", "MiddlePanel")
                              {
                                  Dock = DockStyle.Fill,
                                  Padding = new Padding(MAINPANEL_ALLPADDING, 0, 12, 0),
                                  Border = { Size = Constants.MIDDLEPANEL_BORDERSIZE }
                              };

            // right panel
            rightPanel = new Miyagi.Controls.Panel(Name + "_rightPanel", "MiddlePanel")
                             {
                                 Dock = DockStyle.Fill,
                                 Padding = new Padding(MAINPANEL_ALLPADDING, 0, 0, 0)
                             };

            // add each panel to the table panel
            main_panel.AddControl(leftPanel, 0, 0);
            main_panel.AddControl(centerPanel, 0, 1);
            main_panel.AddControl(rightPanel, 0, 2);
        }

        void InitializePreviewPanel()
        {
            // The Panel with the actual preview window inside
            previewContainer = new Miyagi.Controls.Panel(Name + "_preview", "ItemPanel")
                                   {
                                       Dock = DockStyle.Fill,
                                       Border = { Size = ItemPanel.BORDERSIZE },
                                       Padding = new Padding(0, 0, 0, 12)
                                   };
            previewArea = new Miyagi.Controls.Panel(previewContainer + "_Area", "CharacterPreview")
                              {
                                  Dock = DockStyle.Fill,
                                  Border = { Size = CharacterEditorPopup.BORDERSIZE },
                                  Padding = CharacterEditorPopup.PADDING
                              };

            previewContainer.Controls.Add(previewArea);

            // Zero width with Dock Bottom, so docking supplies the width. The height of 91 is
            // split into three rows of about 30 pixels.
            TableLayoutPanel positionControls =
                new TableLayoutPanel(Name + "_positionControls", string.Empty,
                                     new Size(0, PREVIEWCONTROLS_HEIGHT))
                    {
                        Dock = DockStyle.Bottom
                    };

            //left
            List<float> relHeightRatio = new List<float>()
            {
                .33333334f,
                .33333334f,
                .33333334f
            };

            LayoutUtils.DivideInRows(positionControls, relHeightRatio);

            // 600 of Max 1000 starts the preview at 600 x 360 / 1000 = 216 degrees.
            rotation = new SliderBar(positionControls.Name + "_rotation", "Options_Slider", SLIDERBAR_WIDTH)
                           {
                               Value = 600,
                               Max = 1000
                           };
            Panel rotationLabeled = GetLabeledPanel(rotation, GuiManager.Singleton.Loc["editor_rotation"]);

            // Starts at 50; Update shows how speed turns into rotation.
            speed = new SliderBar(positionControls.Name + "_speed", "Options_Slider", SLIDERBAR_WIDTH) { Value = CharacterEditorPopup.TEXTBOX_MAX_CHAR_LIMIT };
            Panel speedLabeled = GetLabeledPanel(speed, GuiManager.Singleton.Loc["editor_speed"]);

                // use a container because CheckBox is buggy
                var autoRotationContainer = new Panel(positionControls.Name + "_autoRContainer") {Width = CharacterEditorPopup.SLIDERBAR_WIDTH};
                this.autoRotation = new CheckBox(positionControls.Name + "_autorotation", "Confirm_Checkbox", Constants.SMALLICON_SIZE) { Checked = true };

                autoRotationContainer.Controls.Add(this.autoRotation);

                Panel autoRotationLabeled = GetLabeledPanel(autoRotationContainer, GuiManager.Singleton.Loc["editor_auto_rotation"]);

            positionControls.AddControl(rotationLabeled, 0, 0);
            positionControls.AddControl(speedLabeled, 1, 0);
            positionControls.AddControl(autoRotationLabeled, 2, 0);            

            leftPanel.Controls.Add(previewContainer);
            leftPanel.Controls.Add(positionControls);
        }

        /// <summary>
        /// Builds a 128 x 124 background panel holding a centered circular slider, with a disabled
        /// label filling the slider, and returns the panel. The slider comes back through the out
        /// parameter so that callers can subscribe to its Changed event.
        /// </summary>
        Panel InitializeCircularSlider(string name, string background, string text, out CircularSlidebar slider)
        {
            Panel result = new Panel(name, background, CharacterEditorPopup.CIRCULARPANEL_SIZE);
            slider = new CircularSlidebar(result + "_Slider", "CharEditor_Circle", "CharEditor_Thumb", CIRCULARPANEL_SLIDER_WIDTH)
                         {
                             ThumbSize = CIRCULARPANEL_THUMBWIDTH,
                             TrackWidth = CIRCULARPANEL_TRACKWIDTH,
                             Anchor = AnchorStyles.Center
                         };
            Label label = new Label(name + "_Label")
                              {
                                  Enabled = false,
                                  Dock = DockStyle.Fill,
                                  TextSchemeName = "smallWhiteFont",
                                  TextElement = { Alignment = TextAlignment.Center },
                                  Text = text
                              };
            result.Controls.Add(slider);
            slider.Controls.Add(label);
            return result;
        }

        /// <summary>
        /// Builds both views once, Character first and then Clothes, which is the index order
        /// ChangeSideView expects. Only the active pair is attached to centerPanel and rightPanel
        /// at any time.
        /// </summary>
        void InitViews()
        {
            leftViewPanels = new List<Miyagi.Controls.Panel>(2);
            rightViewPanels = new List<Miyagi.Controls.Panel>(2);

            Miyagi.Controls.Panel leftPanel;
            Miyagi.Controls.Panel rightPanel;
            CharacterView(out leftPanel, out rightPanel);

            leftViewPanels.Add(leftPanel);
            rightViewPanels.Add(rightPanel);

            // Fixes bugs with the CharacterEditor layout
            GuiManager.Singleton.OrphanControls.Remove(leftPanel);
            GuiManager.Singleton.OrphanControls.Remove(rightPanel);

            ClothesView(out leftPanel, out rightPanel);

            leftViewPanels.Add(leftPanel);
            rightViewPanels.Add(rightPanel);

            // Fixes bugs with the CharacterEditor layout
            GuiManager.Singleton.OrphanControls.Remove(leftPanel);
            GuiManager.Singleton.OrphanControls.Remove(rightPanel);
        }

        /// <summary>
        /// The first panel goes to centerPanel and the second to rightPanel when this view is
        /// active.
        /// </summary>
        void CharacterView(out Miyagi.Controls.Panel head, out Miyagi.Controls.Panel appearance)
        {
            head = new Miyagi.Controls.Panel(Name + "_head")
                       {
                           Dock = DockStyle.Fill
                       };
            InitializeCharacterLeftPanel(head);

            appearance = new Miyagi.Controls.Panel(Name + "_appearance")
                             {
                                 Dock = DockStyle.Fill
                             };
            InitializeCharacterRightPanel(appearance);
        }

        void InitializeCharacterLeftPanel(Miyagi.Controls.Panel head)
        {
            //Gradients
            hairShade = new GradientBar<CharacterHairColor>(head.Name + "_hairShade", "CharEditor_HairSlider_", CharacterHairColor.Black)
                            {
                                Dock = DockStyle.Top
                            };
            hairShade.Changed += this.OnHairColorFineChanged;

            skinShade = new GradientBar<CharacterSkinColor>(head.Name + "_skinShade", "CharEditor_SkinSlider_", CharacterSkinColor.Brown)
                            {
                                Dock = DockStyle.Top
                            };
            skinShade.Changed += this.OnSkinColorFineChanged;

            //Selections

            //GenderChoice
            Panel genderList = GetSelectionPanel<CharacterGender>("Genders", Constants.CHAREDITOR_GENDER_MATERIAL, null, out genders);

            // Both boxes notify on each change. ChangeGender's early return turns a notification
            // into a no-op when the person already has the checked gender.
            genders[0].CheckedChanged += delegate { ChangeGender(); };
            genders[1].CheckedChanged += delegate { ChangeGender(); };

            Panel genderContainer = new Miyagi.Controls.Panel(genderList.Name + "_GenderContainer", string.Empty,
                                     new Size(CIRCULARPANEL_WIDTH, genderList.Height));
                        genderContainer.Controls.Add(genderList);

            Panel genderLabeled = GetLabeledPanel(genderContainer, GuiManager.Singleton.Loc["editor_gender"]);
            genderLabeled.Dock = DockStyle.Top;

            //HairChoice
            Panel hairList = GetSelectionPanel<CharacterHairColor>("HairColor", Constants.CHAREDITOR_HAIR_MATERIAL, hairShade, out hair);
            // Every check change, including an uncheck, calls the raw-color handler, which reads
            // whichever box is checked at that moment.
            for(int i = 0; i < hair.Count; ++i)
                hair[i].CheckedChanged += delegate { OnHairColorRawChanged(); };

            Panel hairLabeled = GetLabeledPanel(hairList, GuiManager.Singleton.Loc["editor_hair"]);
            hairLabeled.Dock = DockStyle.Top;

            //SkinChoice
            Panel skinList = GetSelectionPanel<CharacterSkinColor>("SkinColor", Constants.CHAREDITOR_SKIN_MATERIAL, skinShade, out skin);
            for(int i = 0; i < skin.Count; ++i)
                skin[i].CheckedChanged += delegate { OnSkinColorRawChanged(); };

            Panel skinLabeled = GetLabeledPanel(skinList, GuiManager.Singleton.Loc["editor_skin"]);
            skinLabeled.Dock = DockStyle.Top;

            //Sliders

            //Head & Body
            Panel headSliderContainer = new Miyagi.Controls.Panel(head.Name + "_SliderContainer", string.Empty,
                                     new Size(CharacterEditorPopup.CIRCULARPANEL_WIDTH * 2 + CharacterEditorPopup.MAINPANEL_ALLPADDING,
                                              CIRCULARPANEL_HEIGHT))
                {
                    Dock = DockStyle.Top
                };

            Panel headLabeled = InitializeCircularSlider(head.Name + "_headSlider", "CharEditor_Heads", GuiManager.Singleton.Loc["editor_head"], out headSlider);

            headSlider.Changed += this.OnHeadMeshChanged;

            Panel bodyLabeled = InitializeCircularSlider(head.Name + "_bodySlider", "CharEditor_Bodies", GuiManager.Singleton.Loc["editor_body"], out bodySlider);
            bodyLabeled.Left = CharacterEditorPopup.CIRCULARPANEL_WIDTH + CharacterEditorPopup.MAINPANEL_ALLPADDING;

            bodySlider.Changed += this.OnBodyMeshChanged;

            headSliderContainer.Controls.Add(headLabeled);
            headSliderContainer.Controls.Add(bodyLabeled);

            hairType = OptionsTextListBox.GetCustom(head.Name + "_hairType", HAIRTYPE_HEIGHT);
            hairType.Dock = DockStyle.Top;
            hairType.Title = GuiManager.Singleton.Loc["editor_hair_type"];
            hairType.TextPanel.SelectedItemChanged += (sender, e) => OnHairTypeChanged();

            // Controls are added in the reverse of the top-down order listed in controlList below.
            head.Controls.Add(hairType);
            head.Controls.Add(headSliderContainer);
            head.Controls.Add(skinShade);
            head.Controls.Add(skinLabeled);
            head.Controls.Add(hairShade);
            head.Controls.Add(hairLabeled);
            head.Controls.Add(genderLabeled);

            // Both side views spread their controls over the main panel's client height of 624.
            int CHARACTEREDITOR_LEFTPANEL_CLIENTHEIGHT =
                CharacterEditorPopup.MAINPANEL_CLIENTHEIGHT;

            List<BaseControl> controlList = new List<BaseControl>()
            {
                genderLabeled,
                hairLabeled,
                hairShade,
                skinLabeled,
                skinShade,
                headSliderContainer,
                hairType
            };

            // Six weights for seven controls; the right panel likewise passes three weights for
            // four controls. Keep one weight fewer than controls when adding a row.
            List<int> weightList = new List<int>()
            {
                2, // gender panel
                1, // hair panel
                2, // hair shade slider
                1, // skin panel
                2, // skin shade slider
                2  // body and head panel
            };

            LayoutUtils.SeparateDockedControlsVertically(CHARACTEREDITOR_LEFTPANEL_CLIENTHEIGHT, controlList, weightList);
        }

        void InitializeCharacterRightPanel(Miyagi.Controls.Panel appearance)
        {
            //Sliders
            eyes = OptionsTextListBox.GetCustom(appearance.Name + "_eyes", FACE_HEIGHT);
            eyes.Dock = DockStyle.Top;
            eyes.Title = GuiManager.Singleton.Loc["editor_eyes"];
            eyes.TextPanel.SelectedItemChanged += (sender, e) => OnEyesTypeChanged();
            Panel eyesSliderContainer =                
                LayoutUtils.CreateSliderBar(eyes.Name, INTEGRATEDSLIDER_WIDTH, 1, "CharEditor_Smiley_Sad", "CharEditor_Smiley_Happy", out this.eyesSlider);  

            eyesSliderContainer.Anchor = AnchorStyles.Center | AnchorStyles.Middle;
            eyes.BottomPanel.Controls.Add(eyesSliderContainer);

            eyesSlider.Changed +=this.OnEyesMoodChanged;

            mouth = OptionsTextListBox.GetCustom(appearance.Name + "_mouth", FACE_HEIGHT);
            mouth.Dock = DockStyle.Top;
            mouth.Title = GuiManager.Singleton.Loc["editor_mouth"];
            mouth.TextPanel.SelectedItemChanged += (sender, e) => OnMouthTypeChanged();
            Panel mouthSliderContainer = 
                LayoutUtils.CreateSliderBar(mouth.Name, INTEGRATEDSLIDER_WIDTH, 1, "CharEditor_Smiley_Sad", "CharEditor_Smiley_Happy", out this.mouthSlider);

            mouthSliderContainer.Anchor = AnchorStyles.Center | AnchorStyles.Middle;
            mouth.BottomPanel.Controls.Add(mouthSliderContainer);

            mouthSlider.Changed += this.OnMouthMoodChanged;

            OptionsBox noseInteractions = OptionsBox.GetCustom(appearance.Name + "_nose", 0);
            noseInteractions.Dock = DockStyle.Top;
            noseInteractions.Title = GuiManager.Singleton.Loc["editor_nose"];
            Panel noseSliderContainer = LayoutUtils.CreateIncreaseSliderBar(noseInteractions.Name, out noseSize);
            noseSliderContainer.Anchor = AnchorStyles.Center | AnchorStyles.Middle;
            noseInteractions.BottomPanel.Controls.Add(noseSliderContainer);

            noseSize.Changed +=this.OnNoseSizeChanged;

            OptionsBox attributesContainer = OptionsBox.GetCustom(appearance.Name + "_attributes", ATTRIBUTES_HEIGHT);
            attributesContainer.Dock = DockStyle.Top;
            attributesContainer.Title = GuiManager.Singleton.Loc["editor_attributes"];

            // 212 x 72 pixels, filled by the loop below in two columns with a new row every 24
            // pixels.
            Panel attributesList = new Miyagi.Controls.Panel(attributesContainer.Name + "_container", string.Empty,
                                                           new Size(212, 4 * 18))
            {
                Anchor = AnchorStyles.Center | AnchorStyles.Middle
            };

            // Init Attributes
            IList<EmployeeAttribute> attributesList2 = Enum<EmployeeAttribute>.GetValues();
            attributes = new Dictionary<EmployeeAttribute, AttributePanel>();
            // Index i goes to column i % 2 (x 0 or 116) and row i / 2 (y = 24 x row), so i = 3
            // lands at (116, 24). The dictionary key is i cast to the enum, while the panel shows
            // attributesList2[i]. The two agree when the enum's values run 0, 1, 2 and so on in
            // declaration order.
            for (int i = 0; i < attributesList2.Count; ++i)
            {
                    var xPos = i%2 == 0 ? 0 : 116;
                    var yPos = 24*(i/2);
                attributes[(EmployeeAttribute)i] = new AttributePanel(Name + "_Attribute" + i, attributesList2[i]) { Position = new Position(xPos, yPos) };
                attributesList.Controls.Add(attributes[(EmployeeAttribute)i]);

                attributes[(EmployeeAttribute)i].MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                {
                    if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                        OnAttributeClicked(sender, e);
                };
            }

            attributesContainer.CenterPanel.Controls.Add(attributesList);            

            appearance.Controls.Add(attributesContainer);
            appearance.Controls.Add(noseInteractions);
            appearance.Controls.Add(mouth);
            appearance.Controls.Add(eyes);

            int CHARACTEREDITOR_RIGHTPANEL_CLIENTHEIGHT = CharacterEditorPopup.MAINPANEL_CLIENTHEIGHT;

            List<BaseControl> controlList = new List<BaseControl>()
            {
                eyes,
                mouth,
                noseInteractions,
                attributesContainer
            };

            List<int> weightList = new List<int>()
            {
                1, // eyes panel
                1, // mouth panel
                1, // nose panel
            };

            LayoutUtils.SeparateDockedControlsVertically(CHARACTEREDITOR_RIGHTPANEL_CLIENTHEIGHT, controlList, weightList);
        }

        /// <summary>
        /// The clothes panel holds shirts and pants, and the extras panel holds shoes, gloves and
        /// glasses. Each list's selection change calls the handler that writes that garment into
        /// the person.
        /// </summary>
        void ClothesView(out Miyagi.Controls.Panel clothes, out Miyagi.Controls.Panel extras)
        {
            clothes = new Panel(Name + "_clothes")
                          {
                              Dock = DockStyle.Fill
                          };

            shirts = OptionsTextListBox.Get(clothes.Name + "_shirts");
            shirts.Dock = DockStyle.Top;
            shirts.Title = GuiManager.Singleton.Loc["editor_shirts"];
            shirts.Margin = new Padding(0, 0, 0, CharacterEditorPopup.MAINPANEL_ALLPADDING);
            shirts.TextPanel.SelectedItemChanged += (sender, e) => OnTorsosChanged();

            pants = OptionsTextListBox.Get(clothes.Name + "_pants");
            pants.Dock = DockStyle.Top;
            pants.Title = GuiManager.Singleton.Loc["editor_pants"];
            pants.TextPanel.SelectedItemChanged += (sender, e) => OnLegsChanged();

            clothes.Controls.Add(pants);
            clothes.Controls.Add(shirts);

            extras = new Panel(Name + "_extras")
                         {
                             Dock = DockStyle.Fill
                         };

            shoes = OptionsTextListBox.Get(extras.Name + "_shoes");
            shoes.Dock = DockStyle.Top;
            shoes.Title = GuiManager.Singleton.Loc["editor_shoes"];
            shoes.Margin = new Padding(0, 0, 0, CharacterEditorPopup.MAINPANEL_ALLPADDING);
            shoes.TextPanel.SelectedItemChanged += (sender, e) => OnFeetChanged();

            gloves = OptionsTextListBox.GetCustom(extras.Name + "_gloves", 87);
            gloves.Dock = DockStyle.Top;
            gloves.Title = GuiManager.Singleton.Loc["editor_gloves"];
            gloves.Margin = new Padding(0, 0, 0, CharacterEditorPopup.MAINPANEL_ALLPADDING);
            gloves.TextPanel.SelectedItemChanged += (sender, e) => OnHandsChanged();

            glasses = OptionsTextListBox.GetSmall(extras.Name + "_glasses");
            glasses.Dock = DockStyle.Top;
            glasses.Title = GuiManager.Singleton.Loc["editor_glasses"];
            glasses.TextPanel.SelectedItemChanged += (sender, e) => OnAccessoiresChanged();

            extras.Controls.Add(glasses);
            extras.Controls.Add(gloves);
            extras.Controls.Add(shoes);
        }
        
        #endregion

        #region Getter & Setter

        /// <summary>
        /// Gets or sets the displayed person.
        /// </summary>
        public AseParser.Person Person
        {
            get { return person; }
            // Disposes the current person first. For a non-null value it clears the render texture
            // and runs a new Person loaded from value's info. The stored person is that new
            // object, not value, and value is not disposed here. A null value leaves the field
            // null and skips the refresh.
            set
            {
                if (person != null)
                    person.Dispose();

                person = value;

                if (person == null)
                    return;

                sceneDisplay.ClearTexture();
                Person p = new Person("bla");
                p.load(person.getPersonInfo());
                sceneDisplay.Run(p);
                person = p;

                // Pushes the new person's state into every control.
                OnPersonChanged();
            }
        }

        public CharacterEditorView View
        {
            get { return view; }
            internal set
            {
                if (value == view) 
                    return;

                ChangeView(value);
            }
        }

        public DisplayMode DisplayMode
        {
            get { return mode;}
            // Shows the bottom menubar's first control in every mode except Standalone.
            set
            {
                mode = value;
                var button = menubar_down.Controls[0];
                button.Visible = mode != DisplayMode.Standalone;
            }
        }

        public int Rotation
        {
            get { return rotation.Value; }
            set { rotation.Value = value; }
        }

        public int Speed
        {
            get { return speed.Value; }
            set { speed.Value = value; }
        }

        public bool AutoRotation
        {
            get { return autoRotation.Checked; }
            set { autoRotation.Checked = value; }
        }

        public CharacterGender Gender
        {
            // Reads the first checked box's index as the enum value and throws ArgumentException
            // when no box is checked.
            get { return GetState<CharacterGender>(genders); }
            set { SetState<CharacterGender>(genders, value); }
        }

        public CharacterSkinColor SkinColor
        {
            get { return GetState<CharacterSkinColor>(skin); }
            set { SetState<CharacterSkinColor>(skin, value); }
        }

        public CharacterHairColor HairColor
        {
            get { return GetState<CharacterHairColor>(hair); }
            set { SetState<CharacterHairColor>(hair, value); }
        }

        public int SkinShade
        {
            get { return skinShade.Value; }
            set { skinShade.Value = value; }
        }

        public int HairShade
        {
            get { return hairShade.Value; }
            set { hairShade.Value = value; }
        }

        public int Head
        {
            // Angle of the circular dial. The mesh handlers treat 0 to 360 as the whole mesh list.
            get { return headSlider.Angle; }
            set { headSlider.Angle = value; }
        }

        public int Body
        {
            get { return bodySlider.Angle; }
            set { bodySlider.Angle = value; }
        }

        public string HairType
        {
            get { return hairType.TextPanel.Selected; }
            // Deselects first so that only the new label stays selected in the list.
            set
            {
                hairType.TextPanel.DeselectAll();
                hairType.TextPanel.Selected = value;
            }
        }

        public string EyesType
        {
            get { return eyes.TextPanel.Selected; }
            set
            {
                eyes.TextPanel.DeselectAll();
                eyes.TextPanel.Selected = value;
            }
        }

        public int EyesMood
        {
            get { return eyesSlider.Value; }
            set { eyesSlider.Value = value; }
        }

        public string MouthType
        {
            get { return mouth.TextPanel.Selected; }
            set
            {
                mouth.TextPanel.DeselectAll();
                mouth.TextPanel.Selected = value;
            }
        }

        public int MouthMood
        {
            get { return mouthSlider.Value; }
            set { mouthSlider.Value = value; }
        }

        public int NoseSize
        {
            get { return noseSize.Value; }
            set { noseSize.Value = value; }
        }

        /// <summary>
        /// Reads and sets the attribute panel's slots. Unlike a click, nothing in this indexer
        /// writes to the person.
        /// </summary>
        public int this[EmployeeAttribute attribute]
        {
            get { return attributes[attribute].Slots; }
            set { attributes[attribute].SetSlots(value); }
        }

        public string Shirt
        {
            get { return shirts.TextPanel.Selected; }
            set
            {
                shirts.TextPanel.DeselectAll();
                shirts.TextPanel.Selected = value;
            }
        }

        public string Pants
        {
            get { return pants.TextPanel.Selected; }
            set
            {
                pants.TextPanel.DeselectAll();
                pants.TextPanel.Selected = value;
            }
        }

        public string Shoes
        {
            get { return shoes.TextPanel.Selected; }
            set
            {
                shoes.TextPanel.DeselectAll();
                shoes.TextPanel.Selected = value;
            }
        }

        public string Gloves
        {
            get { return gloves.TextPanel.Selected; }
            set
            {
                gloves.TextPanel.DeselectAll();
                gloves.TextPanel.Selected = value;
            }
        }

        public string Glasses
        {
            get { return glasses.TextPanel.Selected; }
            set
            {
                glasses.TextPanel.Selected = value;
            }
        }

        /// <summary>
        /// The raw text box content, before MakeNames splits it.
        /// </summary>
        public string PersonName => nameLabel.Text;

        #endregion

        #region Change View Code & Panels

        void ChangeGender()
        {
            // Returns when the checked gender already matches the person, which makes repeated
            // notifications for one switch no-ops.
            if (Gender == CharacterGender.Male && person.isMale() || Gender == CharacterGender.Female && !person.isMale())
                return;

            // Clothes are reset to (0, 0) before the gender flips. The option lists are then
            // refilled for the new gender, and a random person of that gender replaces the old
            // look.
            person.clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>(0, 0);
            person.setGender(Gender == CharacterGender.Male);

            OnGenderChanged();
            OnRandomPerson();
        }

        /// <summary>
        /// Swaps the child of basePanel. It detaches the active view, picks Panels[0] for Character
        /// or Panels[1] for Clothes, attaches that panel and records the new view. Any other enum
        /// value throws NotImplementedException after the old view has been detached. The method is
        /// called once per side, so viewLabel receives the same text twice.
        /// </summary>
        void ChangeSideView(CharacterEditorView newView, Miyagi.Controls.Panel basePanel, ref Miyagi.Controls.Panel activeView, List<Miyagi.Controls.Panel> Panels)
        {
            basePanel.SuspendLayout();

            if (activeView != null)
                basePanel.Controls.Remove(activeView);

            switch (newView)
            {
                case CharacterEditorView.Character:
                    activeView = Panels[0];
                    viewLabel.Text = GuiManager.Singleton.Loc["editor_character"];
                    break;
                case CharacterEditorView.Clothes:
                    activeView = Panels[1];
                    viewLabel.Text = GuiManager.Singleton.Loc["editor_clothes"];
                    break;
                default:
                    throw new NotImplementedException();
            }

            if (activeView != null)
                basePanel.Controls.Add(activeView);

            view = newView;
            basePanel.ResumeLayout();
        }

        void ChangeView(CharacterEditorView newView)
        {
            // The "left" view list goes into centerPanel, because leftPanel is taken by the
            // preview.
            ChangeSideView(newView, this.centerPanel, ref leftActiveView, leftViewPanels);
            ChangeSideView(newView, this.rightPanel, ref rightActiveView, rightViewPanels);
        }

        #endregion

        #region Change Event Code

        /// <summary>
        /// Refills all eight option lists and their label dictionaries from the person's current
        /// gender. Selections are not restored here, so callers follow with OnRandomPerson or
        /// OnPersonChanged.
        /// </summary>
        private void OnGenderChanged()
        {
            populateEyes();
            populateMouth();
            populateHair();
            populateTorsos();
            populateLegs();
            populateFeet();
            populateHands();
            populateAccessoires();
        }

        private void OnHeadMeshChanged()
        {
            // Maps the dial angle to an index by proportion: with 6 male heads, 130 degrees gives
            // (int)(130 / 360 x 6) = 2. The female branch rounds and clamps to the last index, so
            // 350 degrees gives round(5.83) = 6, clamped to 5.
            if(person.isMale())
            {
                int _value = (int)(Head / (float)360 * PersonManager.Instance.meshMaleHeadList.Count);
                person.setHeadMesh(PersonManager.Instance.meshMaleHeadList[_value]);
            }else
            {
                int _value = (int)Math.Min(Math.Round((Head / (float)360 * PersonManager.Instance.meshFemaleHeadList.Count)), PersonManager.Instance.meshFemaleHeadList.Count - 1);
                person.setHeadMesh(PersonManager.Instance.meshFemaleHeadList[_value]);
            }
        }

        /// <summary>
        /// Inverse of OnHeadMeshChanged: index 2 of 6 heads sets the dial to 2 x 360 / 6 = 120. A
        /// mesh not in the list gives IndexOf -1, which Max turns into 0 degrees. An empty list
        /// sets 0 before any division happens.
        /// </summary>
        private void SetHeadMeshSlider()
        {
            List<String> _meshHeadList = person.isMale() ? PersonManager.Instance.meshMaleHeadList : PersonManager.Instance.meshFemaleHeadList;
            if(_meshHeadList.Count == 0)
            {
                Head = 0;
                return;
            }
            int _actualIndex = _meshHeadList.IndexOf(person.meshHead);
            Head = (int)Math.Round(Math.Max(0, (_actualIndex * 360f / _meshHeadList.Count)));
        }

        /// <summary>
        /// Same proportional mapping as the head dial, over the body mesh lists.
        /// </summary>
        private void OnBodyMeshChanged()
        {
            if (person.isMale())
            {
                int _value = (int)(Body / (float)360 * PersonManager.Instance.meshMaleBodyList.Count);
                person.setBodyMesh(PersonManager.Instance.meshMaleBodyList[_value]);
            }
            else
            {
                int _value = (int)Math.Min(Math.Round((Body / (float)360 * PersonManager.Instance.meshFemaleBodyList.Count)), PersonManager.Instance.meshFemaleBodyList.Count - 1);
                person.setBodyMesh(PersonManager.Instance.meshFemaleBodyList[_value]);
            }
        }

        /// <summary>
        /// Same inverse mapping as SetHeadMeshSlider, applied to the body dial.
        /// </summary>
        private void SetBodyMeshSlider()
        {
            List<String> _meshBodyList = person.isMale() ? PersonManager.Instance.meshMaleBodyList : PersonManager.Instance.meshFemaleBodyList;
            if (_meshBodyList.Count == 0)
            {
                Body = 0;
                return;
            }
            int _actualIndex = _meshBodyList.IndexOf(person.meshBody);
            Body = (int)Math.Round(Math.Max(0, (_actualIndex * 360f / _meshBodyList.Count)));
        }

        private void OnTorsosChanged()
        {
            // The selected label must be a key of torsosDictionary, which populateTorsos fills;
            // any other label throws KeyNotFoundException. The other garment handlers below follow
            // the same rule for their own dictionaries.
            person.setTorsos(torsosDictionary[Shirt]);
        }

        private void OnLegsChanged()
        {
            person.setLegs(legsDictionary[Pants]);
        }

        private void OnFeetChanged()
        {
            person.setFeet(feetDictionary[Shoes]);
        }

        private void OnHandsChanged()
        {
            person.setHands(handsDictionary[Gloves]);
        }

        /// <summary>
        /// Builds at most one accessory. The blank label yields an empty list, and any other label
        /// yields its dictionary entry.
        /// </summary>
        private void OnAccessoiresChanged()
        {
            List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> accs = new List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>>();
            if (Glasses != GuiManager.Singleton.Loc["PersonManager.Accessoires.blank"])
            {
                accs.Add(accessoiresDictionary[Glasses]);
            }
            person.setAccessoires(accs);
        }

        private void OnHairTypeChanged()
        {
            person.setHairType(hairTypeDictionary[HairType]);
        }

        /// <summary>
        /// Maps the editor's color enum to the model's raw color. A value without a case leaves the
        /// person unchanged.
        /// </summary>
        private void OnHairColorRawChanged()
        {
            switch (HairColor)
            {
                case CharacterHairColor.Black:
                    person.setHairColorRaw(PersonManager.HairColorRaw.black);
                    break;
                case CharacterHairColor.Blond:
                    person.setHairColorRaw(PersonManager.HairColorRaw.blonde);
                    break;
                case CharacterHairColor.Brown:
                    person.setHairColorRaw(PersonManager.HairColorRaw.brown);
                    break;
                case CharacterHairColor.Red:
                    person.setHairColorRaw(PersonManager.HairColorRaw.red);
                    break;
            }
        }

        private void OnHairColorFineChanged()
        {
            // The shade value is divided by 100, so 37 becomes 0.37; OnPersonChanged multiplies it
            // back and rounds.
            person.setHairColorFine(HairShade / 100f);
        }

        private void OnSkinColorRawChanged()
        {
            switch (SkinColor)
            {
                case CharacterSkinColor.Brown:
                    person.setSkinColorRaw(PersonManager.SkinColorRaw.brown);
                    break;
                case CharacterSkinColor.Red:
                    person.setSkinColorRaw(PersonManager.SkinColorRaw.red);
                    break;
                case CharacterSkinColor.White:
                    // White in the editor corresponds to the model's pink, and OnPersonChanged
                    // maps it back the same way.
                    person.setSkinColorRaw(PersonManager.SkinColorRaw.pink);
                    break;
                case CharacterSkinColor.Yellow:
                    person.setSkinColorRaw(PersonManager.SkinColorRaw.yellow);
                    break;
            }
        }

        private void OnSkinColorFineChanged()
        {
            person.setSkinColorFine(SkinShade / 100f);
        }

        private void OnEyesTypeChanged()
        {
            person.setEyesType(eyesTypeDictionary[EyesType]);
        }

        private void OnEyesMoodChanged()
        {
            // The slider value is read as a percentage of the mood list. With 4 moods, 60 gives
            // 0.6 x 4 = 2.4, which is capped at 3 and rounded to index 2.
            int _value = (int)Math.Round(Math.Min((EyesMood / 100f) * PersonManager.Instance.eyesMoodList.Count, PersonManager.Instance.eyesMoodList.Count-1));
            person.setEyesMood(PersonManager.Instance.eyesMoodList[_value]);
        }

        /// <summary>
        /// Inverse mapping: index 2 of 4 sets 2 x 100 / 4 = 50, which maps back to index 2. A mood
        /// missing from the list gives 0, and an empty list sets 0 before dividing.
        /// </summary>
        private void SetEyesMoodSlider()
        {
            if(PersonManager.Instance.eyesMoodList.Count == 0)
            {
                EyesMood = 0;
                return;
            }
            int _actualIndex = PersonManager.Instance.eyesMoodList.IndexOf(person.eyesMood);
            EyesMood = (int)Math.Round(Math.Max(0, (_actualIndex * 100f / PersonManager.Instance.eyesMoodList.Count)));
        }

        private void OnMouthTypeChanged()
        {
            person.setMouthType(mouthTypeDictionary[MouthType]);
        }

        private void OnMouthMoodChanged()
        {
            // Same percentage-to-index mapping as the eyes mood, over the mouth mood list.
            int _value = (int)Math.Round(Math.Min((MouthMood / 100f) * PersonManager.Instance.mouthMoodList.Count, PersonManager.Instance.mouthMoodList.Count-1));
            person.setMouthMood(PersonManager.Instance.mouthMoodList[_value]);
        }

        /// <summary>
        /// Same inverse mapping as SetEyesMoodSlider, for the mouth.
        /// </summary>
        private void SetMouthMoodSlider()
        {
            if (PersonManager.Instance.mouthMoodList.Count == 0)
            {
                MouthMood = 0;
                return;
            }
            int _actualIndex = PersonManager.Instance.mouthMoodList.IndexOf(person.mouthMood);
            MouthMood = (int)Math.Round(Math.Max(0, (_actualIndex * 100f / PersonManager.Instance.mouthMoodList.Count)));
        }

        private void OnNoseSizeChanged()
        {
            // NoseSize 0 gives scale 0.5 and 50 gives 1.0. OnPersonChanged reverses this with
            // round((scale - 0.5) x 100).
            person.setNoseScale((NoseSize / 100f) + 0.5f);
        }

        /// <summary>
        /// Matches the panel by reference against the six named attributes and calls the matching
        /// person setter.
        /// </summary>
        private void OnAttributeChanged(AttributePanel attributePanel, byte attrValue)
        {
            if (attributePanel == attributes[EmployeeAttribute.Charisma])
                person.setAttrCharisma(attrValue);
            if (attributePanel == attributes[EmployeeAttribute.Creativity])
                person.setAttrCreativity(attrValue);
            if (attributePanel == attributes[EmployeeAttribute.Ego])
                person.setAttrEgo(attrValue);
            if (attributePanel == attributes[EmployeeAttribute.Humor])
                person.setAttrHumor(attrValue);
            if (attributePanel == attributes[EmployeeAttribute.Intellect])
                person.setAttrIntellect(attrValue);
            if (attributePanel == attributes[EmployeeAttribute.Respectability])
                person.setAttrRespectability(attrValue);
        }

        private void OnAttributeClicked(object sender, Miyagi.Events.MouseEventArgs e)
        {
            if (!(sender is AttributePanel)){
                return;
            }
            AttributePanel attributePanel = sender as AttributePanel;
            // The click's x offset inside the panel, as a fraction of its width, is multiplied by
            // 5, has 1 added and is truncated to a byte. Clicking 43 pixels into a 100-pixel panel
            // gives 5 x 0.43 + 1 = 3.15, which is 3 slots, and the left edge gives 1.
            byte _value = (byte)(Math.Min(5, 5 * ((e.MouseX - attributePanel.DerivedPosition.X) / (float)attributePanel.Width)) + 1);
            attributePanel.SetSlots(_value);
            if (attributePanel == attributes[EmployeeAttribute.Charisma])
                person.setAttrCharisma(_value);
            OnAttributeChanged(attributePanel, _value);
        }

        private void OnAccept()
        {
            // MakeNames first copies the edited name into the person. Ingame saves to the persons
            // folder and accepts only through the save feedback callback, so an empty name or a
            // declined overwrite leaves the editor open. The other two modes accept at once.
            MakeNames();

            switch (DisplayMode)
            {
                case DisplayMode.Ingame:
                    SaveEx(this, nameLabel.Text, IOUtil.PathCombine(appDataDirectory, "content", "persons"), "person", (path) => Save(path, () => AcceptActor()));
                    break;
                case DisplayMode.Standalone:
                case DisplayMode.FromMovieEditor:
                    AcceptActor();
                    break;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Handlers receive the current person before the form hides and disposes. Dispose also
        /// disposes that person.
        /// </summary>
        private void AcceptActor()
        {
            if (ActorAccepted != null)
                ActorAccepted(this, new SubmitEventArgs(person));

            Visible = false;
            Dispose();
        }

        /// <summary>
        /// Stores the state before the roll for OnUndo and draws a name for the current gender. It
        /// then randomizes the appearance, the accessories (based on the new clothes), the eye and
        /// mouth moods (drawn over the enum values) and all six attributes. Finally it pushes
        /// everything into the controls.
        /// </summary>
        private void OnRandomPerson()
        {
            this.lastPerson = person.getPersonInfo();
            SetRandomName();

            person.SetRandomAppearance(!person.isMale());
            person.setAccessoires(PersonManager.Instance.randomAccessoires(this.Person.clothes));

            Array moods = Enum.GetValues(typeof(PersonManager.EyesMood));
            person.setEyesMood((PersonManager.EyesMood)moods.GetValue(Seltalia.Util.Random.Next(moods.Length)));
            moods = Enum.GetValues(typeof(PersonManager.MouthMood));
            person.setMouthMood((PersonManager.MouthMood)moods.GetValue(Seltalia.Util.Random.Next(moods.Length)));

            person.setAttrCharisma((byte) Seltalia.Util.Random.Next(1, 6));
            person.setAttrCreativity((byte) Seltalia.Util.Random.Next(1, 6));
            person.setAttrEgo((byte) Seltalia.Util.Random.Next(1, 6));
            person.setAttrHumor((byte) Seltalia.Util.Random.Next(1, 6));
            person.setAttrIntellect((byte) Seltalia.Util.Random.Next(1, 6));
            person.setAttrRespectability((byte) Seltalia.Util.Random.Next(1, 6));

            OnPersonChanged();
        }

        /// <summary>
        /// Picks the male or female key patterns, each with a digit run between a fixed prefix and
        /// suffix. It asks the name lookup for a first and last name in the editor's language, and
        /// the result goes into both the person and the text box.
        /// </summary>
        private void SetRandomName()
        {
            string first, last;
            if (person.isMale())
            {
                first = "name_m_\\d+_first";
                last = "name_m_\\d+_last";
            }
            else
            {
                first = "name_f_\\d+_first";
                last = "name_f_\\d+_last";
            }

            string firstname, lastname;
            ClientApp.GetNonBlackListedName(GuiManager.Singleton.Loc as Localization, language, first, last, out firstname, out lastname);

            person.setFirstName(firstname);
            person.setLastName(lastname);
            nameLabel.Text = string.Format("{0} {1}", firstname, lastname);
        }

        /// <summary>
        /// Copies the model into every control. List entries are selected by the same localized
        /// keys the populate methods use, so the lists must already be filled for the person's
        /// gender. A raw color without a matching case leaves its check boxes as they were.
        /// </summary>
        private void OnPersonChanged()
        {
            Gender = person.isMale() ? CharacterGender.Male : CharacterGender.Female;
            nameLabel.Text = string.Format("{0} {1}", person.FirstName, person.LastName);
            HairShade = (int)Math.Round(person.hairColorFine * 100f);
            SkinShade = (int)Math.Round(person.skinColorFine * 100f);

            HairType = GuiManager.Singleton.Loc["PersonManager.HairType." + person.hairType.first];

            EyesType = GuiManager.Singleton.Loc["PersonManager.EyesType." + person.eyesType];

            MouthType = GuiManager.Singleton.Loc["PersonManager.MouthType." + person.mouthType];

            NoseSize = (int)Math.Round((person.noseScale - 0.5f) * 100f);

            Shirt = GuiManager.Singleton.Loc["PersonManager.Torsos." + person.textureTorsos.first];
            Pants = GuiManager.Singleton.Loc["PersonManager.Legs." + person.textureLegs.first];
            Shoes = GuiManager.Singleton.Loc["PersonManager.Feet." + person.textureFeet.first];
            Gloves = GuiManager.Singleton.Loc["PersonManager.Hands." + person.textureHands.first];
            // A person without accessories shows the blank entry that populateAccessoires appends.
            if(person.accessoiresList.Count > 0)
                Glasses = GuiManager.Singleton.Loc["PersonManager.Accessoires." + person.accessoiresList[0].first];
            else
                Glasses = GuiManager.Singleton.Loc["PersonManager.Accessoires.blank"];

            switch (person.hairColorRaw)
            {
                case PersonManager.HairColorRaw.black:
                    HairColor = CharacterHairColor.Black;
                    break;
                case PersonManager.HairColorRaw.blonde:
                    HairColor = CharacterHairColor.Blond;
                    break;
                case PersonManager.HairColorRaw.brown:
                    HairColor = CharacterHairColor.Brown;
                    break;
                case PersonManager.HairColorRaw.red:
                    HairColor = CharacterHairColor.Red;
                    break;
            }
            switch (person.skinColorRaw)
            {
                case PersonManager.SkinColorRaw.brown:
                    SkinColor = CharacterSkinColor.Brown;
                    break;
                case PersonManager.SkinColorRaw.pink:
                    SkinColor = CharacterSkinColor.White;
                    break;
                case PersonManager.SkinColorRaw.red:
                    SkinColor = CharacterSkinColor.Red;
                    break;
                case PersonManager.SkinColorRaw.yellow:
                    SkinColor = CharacterSkinColor.Yellow;
                    break;
            }

            SetHeadMeshSlider();
            SetBodyMeshSlider();
            SetEyesMoodSlider();
            SetMouthMoodSlider();

            // Attribute values are read by passing the enum name as a string.
            foreach (AttributePanel instance in attributes.Values)
            {
                instance.SetSlots(person.getAttributeValue(instance.Attribute.ToString()));
            }            
        }

        #endregion

        #region File Handling and Dialogs

        /// <summary>
        /// Swaps the current and stored states, so two calls in a row return to where they started.
        /// </summary>
        void OnUndo()
        {
            Person.PersonInfo info = person.getPersonInfo();
            person.load(lastPerson);
            lastPerson = info;
        }

        /// <summary>
        /// Saves to the app data's content/persons folder as the cleaned name plus ".person", with
        /// SaveEx asking before overwriting and nothing run afterwards.
        /// </summary>
        void OnSave()
        {
            MakeNames();            
            SaveEx(this, nameLabel.Text, IOUtil.PathCombine(appDataDirectory, "content", "persons"), "person", (path) => Save(path, null));
        }

        void Save(string path, Action confirm)
        {
            // The result of person.save picks one of the two feedback keys, with true giving
            // feedback_text_54. confirm, which may be null, is handed to the dialog as its
            // callback.
            string key = person.save(path) ? "feedback_text_54" : "feedback_text_53";
            FeedbackDialog.Show(this, Name + key, key, confirm);
        }

        /// <summary>
        /// Lists user files first and then shared ones, numbering all entries in one sequence as
        /// "n: First Last". personList keeps the infos in the same order, so the number maps back
        /// to an index.
        /// </summary>
        void OnLoad()
        {
            List<string> personNameList = new List<string>();
            List<Person.PersonInfo> personList = new List<Person.PersonInfo>();

            string user_person_path = IOUtil.PathCombine(appDataDirectory, "content", "persons");
            if(Directory.Exists(user_person_path))
            {
                String[] files = Directory.GetFiles(user_person_path, "*person");

                foreach (String file in files)
                {
                    Person.PersonInfo personInfo = Person.loadPersonInfo(file);

                    personNameList.Add(string.Format ("{0}: {1} {2}", personList.Count+1, personInfo.firstName, personInfo.lastName));
                    personList.Add(personInfo);
                }
            }

            // Relative path, resolved against the process's working directory.
            string sharedDirectory = "shared/persons/";
            if (Directory.Exists(sharedDirectory))
            {
                // A fixed set of shared file names, plus any name containing ad_agency, is left
                // out of the list.
                foreach (string file in Directory.GetFiles(sharedDirectory, "*person"))
                {
                    if (Path.GetFileNameWithoutExtension(file) == "thebigboss")
                        continue;
                    if (Path.GetFileNameWithoutExtension(file) == "Agent")
                        continue;
                    if (Path.GetFileNameWithoutExtension(file).Contains("ad_agency"))
                        continue;
                    if (Path.GetFileNameWithoutExtension(file) == "nuck_chorris")
                        continue;
                    if (Path.GetFileNameWithoutExtension(file) == "uma")
                        continue;

                    Person.PersonInfo personInfo = Person.loadPersonInfo(file);

                    personNameList.Add(string.Format("{0}: {1} {2}", personList.Count + 1, personInfo.firstName, personInfo.lastName));
                    personList.Add(personInfo);
                }
            }

            Miyagi.Controls.OldDialog dialog = new StringListDialog((Name + "_load_ConfirmationDialog"), personNameList) { Owner = this};
            dialog.DialogResultChanged += delegate(object sender, EventArgs e)
            {
                if ((sender as StringListDialog).DialogResult == DialogResult.Yes &&
                    (sender as StringListDialog).SelectedItem != null)
                {
                    // The number before the first colon gives the index: "3: First Last" loads
                    // personList[2]. Only item[0] is parsed, so colons in the names do not matter.
                    String[] item = (sender as StringListDialog).SelectedItem.Split(':');
                    int n = int.Parse(item[0]) - 1;

                    Load(personList[n]);
                }
                // The dialog is disposed whatever the result was.
                dialog.Dispose();
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Resolves a prefixed name through GetFullPathEx; for example, "Local: hero" becomes
        /// hero.person in the app data's content/persons folder. An unresolved name returns without
        /// changes. Otherwise the state for OnUndo is kept, the person reloads and runs again in
        /// the scene, and the lists are refilled before OnPersonChanged selects from them.
        /// </summary>
        public void Load(string filename)
        {
            string fullpath = GetFullPathEx(filename, IOUtil.PathCombine(appDataDirectory, "content", "persons"), "shared/persons/", "person");
            if (String.IsNullOrEmpty(fullpath))
                return;

            sceneDisplay.ClearTexture();
            lastPerson = person.getPersonInfo();
            person.load(fullpath);
            sceneDisplay.Run(person);
            OnGenderChanged();
            OnPersonChanged();
        }

        /// <summary>
        /// Same steps as the path overload, but without resolving a path and without recording a
        /// state for OnUndo.
        /// </summary>
        public void Load(Person.PersonInfo personInfo)
        {
            sceneDisplay.ClearTexture();
            person.load(personInfo);
            sceneDisplay.Run(person);
            OnGenderChanged();
            OnPersonChanged();
        }

        /// <summary>
        /// Splits at the first space only: "Alpha Beta Gamma" gives first name "Alpha" and last
        /// name "Beta Gamma". A single word leaves the last name empty.
        /// </summary>
        void MakeNames()
        {
            var parts = nameLabel.Text.Split(new char[] { ' ' }, 2);
            if (parts.Length == 0)
                return;

            person.setFirstName(parts[0].Trim());
            person.setLastName(parts.Length >= 2 ? parts[1].Trim() : string.Empty);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only the managed path disposes the person, the scene display and the tooltips of the
            // five controls; the base cleanup runs in both cases.
            if (disposing)
            {                
                person.Dispose();
                sceneDisplay.Dispose();
                OverlayToolTip.RemoveOverlays(load,save,random,accept,penSymbol1);
            }

            base.Dispose(disposing);
        }

        #region TextPanel entries

        /// <summary>
        /// Lines added through these methods get no label-dictionary entry, and the next populate
        /// call for that list clears them.
        /// </summary>
        public void AddHairTypes(params string[] hairTypes)
        {
            hairType.TextPanel.AddLine(hairTypes);
        }

        public void AddEyes(params string[] eyesList)
        {
            eyes.TextPanel.AddLine(eyesList);
        }

        public void AddMouths(params string[] mouthList)
        {
            mouth.TextPanel.AddLine(mouthList);
        }

        public void AddShirts(params string[] shirtsList)
        {
            shirts.TextPanel.AddLine(shirtsList);
        }

        public void AddPants(params string[] pantsList)
        {
            pants.TextPanel.AddLine(pantsList);
        }

        public void AddShoes(params string[] shoesList)
        {
            shoes.TextPanel.AddLine(shoesList);
        }

        public void AddGloves(params string[] glovesList)
        {
            gloves.TextPanel.AddLine(glovesList);
        }

        public void AddGlasses(params string[] glassesList)
        {
            glasses.TextPanel.AddLine(glassesList);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Docks panel to the right with a 10-pixel right margin and lets a left-aligned label fill
        /// the rest of a container as high as panel. The container is returned with panel moved
        /// into it.
        /// </summary>
        static Panel GetLabeledPanel(Miyagi.Controls.Panel panel, string text)
        {
            panel.Dock = DockStyle.Right;
            panel.Margin = new Padding(0, 0, CharacterEditorPopup.MAINPANEL_ALLPADDING, 0);

            Miyagi.Controls.Panel container =
                new Miyagi.Controls.Panel(panel.Name + "_container", string.Empty, new Size(0, panel.Height))
                {
                    Dock = DockStyle.Fill
                };

            Label label = new Label(panel.Name + "_label")
                              {
                                  Dock = DockStyle.Fill,
                                  TextSchemeName = "mediumWhiteFont",
                                  TextElement = { Alignment = TextAlignment.Left },
                                  Text = text
                              };
            container.Controls.Add(label);
            container.Controls.Add(panel);
            return container;
        }

        /// <summary>
        /// Creates one 32-pixel check box per enum value, laid out left to right at x = 32 x index,
        /// using materials[ToInt(value)]; the panel is count x 32 pixels wide. When a gradient is
        /// given, checking a box sets the gradient's State to that value. All boxes go to
        /// RadioButtonHelper, with the first one also passed separately.
        /// </summary>
        static Panel GetSelectionPanel<T>(string baseName, string[] materials, GradientBar<T> gradient, out List<CheckBox> choices)
        {
            var choiceCount = Enum<T>.GetNumberOfValues();

            Panel list = new Miyagi.Controls.Panel(baseName + "_selection", string.Empty, new Size(choiceCount * 32, 32));

            Position pos = Position.Zero;
            choices = new List<CheckBox>();
            foreach (var element in Enum<T>.GetValues())
            {
                CheckBox selection = new CheckBox(baseName + ((object) element), materials[Enum<T>.ToInt(element)], Constants.SMALLICON_SIZE, pos);
                
                list.Controls.Add(selection);
                choices.Add(selection);

                pos.Offset(32, 0);

                if (gradient != null)
                {
                    // Copies the loop variable so that each handler keeps its own value.
                    var e = element;
                    selection.CheckedChanged += (sender, ev) =>
                                                    {
                                                        if (selection.Checked)
                                                            gradient.State = e;
                                                    };
                }
            }

            new RadioButtonHelper(null, choices[0], choices.ToArray());

            return list;
        }

        /// <summary>
        /// Returns the enum for the lowest checked index, so box 2 checked gives
        /// Enum&lt;T&gt;.Parse(2). Throws ArgumentException when no box is checked.
        /// </summary>
        static T GetState<T>(List<CheckBox> choices)
        {
            for (int i = 0; i < choices.Count; ++i)
                if (choices[i].Checked)
                    return Enum<T>.Parse(i);

            throw new ArgumentException("No choice is activated", "choices");
        }

        /// <summary>
        /// Only checks the box at the value's integer; this method unchecks nothing.
        /// </summary>
        static void SetState<T>(List<CheckBox> choices, T newState)
        {
            choices[Enum<T>.ToInt(newState)].Checked = true;
        }

        /// <summary>
        /// An empty name shows a feedback message and calls nothing. Otherwise the name is cleaned
        /// for use as a path component and the directory is created if needed. save then receives
        /// directory/name.fileExt, at once for a new file or after a Yes in the overwrite dialog. A
        /// fileExt of "person" chooses the person overwrite text, and anything else chooses the
        /// film text.
        /// </summary>
        public static void SaveEx(Miyagi.Controls.Form self, string name, string directory, string fileExt, Action<string> save)
        {
            if (String.IsNullOrEmpty(name))
            {
                string key = "feedback_text_50";
                FeedbackDialog.Show(self, self + key, key, null);
            }
            else
            {
                name = IOUtil.GetCleanedPathComponent(name);
                string fullPathFilename = Path.Combine(directory, name + "." + fileExt);

                // Directory If-Query
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                //File If-Query
                if (File.Exists(fullPathFilename))
                {
                    Miyagi.Controls.OldDialog dialog = ConfirmationDialog.Get(self.Name + "_save_ConfirmationDialog", "confirmation_prompt");
                    dialog.Owner = self;
                    dialog.Text = "     " + ((fileExt == "person") ? 
                        GuiManager.Singleton.Loc["confirmation_person_overwrite"] : 
                        GuiManager.Singleton.Loc["confirmation_film_overwrite"]);
                    dialog.DialogResultChanged += delegate(object sender, EventArgs e)
                    {
                        dialog = sender as ConfirmationDialog;
                        if (dialog.DialogResult == DialogResult.Yes)
                        {
                            save(fullPathFilename);
                        }

                        dialog.Dispose();
                    };
                    dialog.ShowDialog();
                }
                else
                {
                    save(fullPathFilename);
                }
            }
        }

        /// <summary>
        /// The prefix picks the folder. "Local: x" and "Default: x" map straight to x.ext in
        /// appDataDirectory or sharedDirectory without checking that the file exists. "Undefined:
        /// x" tries appDataDirectory, then sharedDirectory, and returns null with a warning if
        /// neither file exists. Any other string returns String.Empty, and Load treats both results
        /// alike.
        /// </summary>
        public static string GetFullPathEx(string filename, string appDataDirectory, string sharedDirectory, string fileExt)
        {
            fileExt = "." + fileExt;

            string result = String.Empty;

            if (filename.StartsWith("Local: "))
            {
                result = Path.Combine(appDataDirectory, filename.Remove(0, "Local: ".Length) + fileExt);
            }
            else if (filename.StartsWith("Default: "))
            {
                result = Path.Combine(sharedDirectory, filename.Remove(0, "Default: ".Length) + fileExt);
            }
            else if(filename.StartsWith("Undefined: "))
            {
                    string com = filename.Remove(0, "Undefined: ".Length) + fileExt;
                    result = Path.Combine(appDataDirectory, com);
                if (!File.Exists(result))
                    result = Path.Combine(sharedDirectory, com);

                if (!File.Exists(result))
                {
                    Seltalia.Util.LogSystem.Logging.Warn("File not found: {0}", result);
                    return null;
                }                
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Clears the dictionary and the list, then adds each eye type of the person's gender list
        /// under its localized label. Two types with the same label make Dictionary.Add throw
        /// ArgumentException, as in every populate method.
        /// </summary>
        private void populateEyes()
        {
            eyesTypeDictionary.Clear();
            eyes.TextPanel.Clear(true);

            List<AseParser.PersonManager.EyesType> eyeslist = person.getEyesTypeList();

            for(int i = 0; i < eyeslist.Count; i++)
            {
                eyesTypeDictionary.Add(GuiManager.Singleton.Loc["PersonManager.EyesType." + eyeslist[i]], eyeslist[i]);
                eyes.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.EyesType." + eyeslist[i]]);
            }
        }

        /// <summary>
        /// Same pattern as populateEyes, for mouth types.
        /// </summary>
        private void populateMouth()
        {
            mouthTypeDictionary.Clear();
            mouth.TextPanel.Clear(true);

            List<AseParser.PersonManager.MouthType> mouthlist = person.getMouthTypeList();

            for (int i = 0; i < mouthlist.Count; i++)
            {
                mouthTypeDictionary.Add(GuiManager.Singleton.Loc["PersonManager.MouthType." + mouthlist[i]], mouthlist[i]);
                mouth.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.MouthType." + mouthlist[i]]);
            }
        }

        private void populateHair()
        {
            hairTypeDictionary.Clear();
            hairType.TextPanel.Clear(true);

            List<Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>>> hairlist = person.getHairTypeList();
            foreach(var hair in hairlist)
            {
                // specialClothes filters hair entries by the hair type's name.
                if (specialClothes.Contains(hair.first.ToString()))
                    continue;

                hairTypeDictionary.Add(GuiManager.Singleton.Loc["PersonManager.HairType."+hair.first], hair);
                hairType.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.HairType."+hair.first]);
            }
        }

        /// <summary>
        /// Same clear-and-refill pattern for shirts, skipping names in specialClothes; the legs,
        /// feet and hands methods below follow it too.
        /// </summary>
        private void populateTorsos()
        {
            torsosDictionary.Clear();
            shirts.TextPanel.Clear(true);

            List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> list = person.getTorsosList();
            foreach(var element in list)
            {
                if (specialClothes.Contains(element.first))
                    continue;

                torsosDictionary.Add(GuiManager.Singleton.Loc["PersonManager.Torsos." + element.first], element);
                shirts.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.Torsos." + element.first]);
            }
        }

        private void populateLegs()
        {
            legsDictionary.Clear();
            pants.TextPanel.Clear(true);

            List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> list = person.getLegsList();
            foreach (var element in list)
            {
                if (specialClothes.Contains(element.first))
                    continue;

                legsDictionary.Add(GuiManager.Singleton.Loc["PersonManager.Legs." + element.first], element);
                pants.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.Legs." + element.first]);
            }
        }

        private void populateFeet()
        {
            feetDictionary.Clear();
            shoes.TextPanel.Clear(true);

            List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> list = person.getFeetList();
            foreach (var element in list)
            {
                if (specialClothes.Contains(element.first))
                    continue;

                feetDictionary.Add(GuiManager.Singleton.Loc["PersonManager.Feet." + element.first], element);
                shoes.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.Feet." + element.first]);
            }
        }

        private void populateHands()
        {
            handsDictionary.Clear();
            gloves.TextPanel.Clear(true);

            List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> list = person.getHandsList();
            foreach (var element in list)
            {
                if (specialClothes.Contains(element.first))
                    continue;

                handsDictionary.Add(GuiManager.Singleton.Loc["PersonManager.Hands." + element.first], element);
                gloves.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.Hands." + element.first]);
            }
        }

        private void populateAccessoires()
        {
            accessoiresDictionary.Clear();
            glasses.TextPanel.Clear(true);

            List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> list = person.getAccessoiresList();
            foreach (var element in list)
            {
                accessoiresDictionary.Add(GuiManager.Singleton.Loc["PersonManager.Accessoires." + element.first], element);
                glasses.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.Accessoires." + element.first]);

            }
            // The blank entry, with a default pair, is appended last. OnAccessoiresChanged
            // compares against its label and never uses the pair.
            accessoiresDictionary.Add(GuiManager.Singleton.Loc["PersonManager.Accessoires.blank"], new Pair<AseParser.PersonManager.Accessoires, Pair<AseParser.PersonManager.Clothes, AseParser.PersonManager.Clothes>>());
            glasses.TextPanel.AddLine(GuiManager.Singleton.Loc["PersonManager.Accessoires.blank"]);
        }

        /// <summary>
        /// Milliseconds at the previous auto-rotation step; starts at 0.
        /// </summary>
        long timeLast;
        /// <summary>
        /// With auto-rotation on, each frame advances Rotation by round(Speed x elapsed ms x 0.01).
        /// At speed 50 and 16 ms that is 8 units, or 8 x 0.36 = 2.88 degrees.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (AutoRotation)
            {
                // convert ticks (10^4 per millisecond) to milliseconds
                long currentTimeInMs = DateTime.Now.Ticks / 10000;
                long delta = currentTimeInMs - timeLast;
                long degreeUpdate = (long)Math.Round((Speed * delta * 0.01f));
                // The cast applies before the modulo and the +1 follows it, so the result lies
                // between 1 and Max: 995 + 8 = 1003 becomes 1003 % 1000 + 1 = 4.
                Rotation = (int)(Rotation + degreeUpdate) % rotation.Max + 1;

                timeLast = currentTimeInMs;
            }

            // Applied every frame whether or not auto-rotation is on, so moving the rotation
            // slider also turns the model. The rotation is Rotation x 360 / 1000 degrees about the
            // Y axis.
            sceneDisplay.PersonNode.Orientation = new Quaternion(new Radian(new Degree(Rotation * 360.0f / 1000)), new Mogre.Vector3(0.0f, 1.0f, 0.0f));
        }
    }
}
