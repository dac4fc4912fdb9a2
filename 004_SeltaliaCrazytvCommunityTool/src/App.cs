/*
 * Runs a windowed tool that shows only the character editor, drawn with the Miyagi GUI on top of
 * Mogre. Main builds a MainApplication from factories for the application data, the mode proxy and
 * the localization, fixes the window size once configuration is loaded, and then runs it. The mode
 * proxy holds a single ModeGui, whose constructor creates the scene manager, camera, GUI and
 * editor popup. Hiding the editor closes the main form. The mode passes mouse and keyboard events
 * into the GUI manager's input manager and updates the GUI each frame.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using Mogre;

using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;
using Seltalia.Util.Configuration;

using Miyagi.Core;
using Size = System.Drawing.Size;
using Miyagi.Collections;
using Seltalia.MudTV.AseParser;


namespace Seltalia.Crazytv.CommunityTool
{
    /// <summary>
    /// Sets the application path name to "MudTV", returns false for
    /// IncludePublisherInApplicationPath and reads its settings from toolsconfig.cfg.
    /// </summary>
    public class ApplicationData : GameApplicationData
    {
        public override bool IncludePublisherInApplicationPath
        {
            get { return false; }
        }
        public override string ApplicationPathName
        {
            get { return "MudTV"; }
        }

        protected override string ConfigFilename
        {
            get { return "toolsconfig.cfg"; }
        }
    }

    public class MainClass
    {
        /// <summary>
        /// Used for both the framebuffer resolution and the window size, so the two always match.
        /// </summary>
        private const int WINDOW_WIDTH = 864;
        private const int WINDOW_HEIGHT = 716;

        #region Properties

        /// <summary>
        /// Assigned once in Main; every static accessor below reads through it, so using them
        /// before Main assigns it throws a NullReferenceException.
        /// </summary>
        private static MainApplication<ApplicationData, ModeProxy, MainClass.MyLocalization> App { get; set; }

        public static Ogre Ogre { get { return App.Ogre; } }
        public static ModeProxy ModeProxy { get { return App.ModeProxy; } }
        public static ApplicationData AppData { get { return App.AppData; } }
        public static Localization Loc { get { return App.Loc; } }
        public static Form MainForm { get { return App.MainForm; } }

        #endregion

        #region Methods

        [STAThread]
        public static void Main(string[] args)
        {
            // The application data, mode proxy and localization are passed in as factory
            // delegates, not as ready-made instances.
            App = new MainApplication<ApplicationData, ModeProxy, MainClass.MyLocalization>(delegate { return new ApplicationData(); }, ModeProxyFactory, delegate(string lang) { return new MainClass.MyLocalization(lang); }, args);
            // Overrides whatever the config file held: fullscreen is turned off and both the
            // framebuffer and the window become 864x716.
            App.ConfigurationLoaded += delegate { AppData.Graphic_fullscreen = false;
                                                  AppData.Graphic_Framebuffer_resolution = new Tuple<uint, uint>(WINDOW_WIDTH, WINDOW_HEIGHT);
                                                  AppData.Graphic_Window_size = new Size(WINDOW_WIDTH, WINDOW_HEIGHT); };

            // The window icon can only be set once the main form exists, so that work waits for
            // this event.
            App.MainFormInitialized += On_MainFormInitialized;

            //this the name of the logfile
            App.logFilename = "charactereditorlog.txt";

            //run the application
            App.Run();
        }

        private static void On_MainFormInitialized(object sender, EventArgs e)
        {
            // A missing or unreadable icon resource is only logged as a warning; startup carries
            // on without the icon.
            try
            {
                //try to set the icon
                MainForm.Icon = new Icon(typeof(ExtensionMethods), "Game.ico");
            }
            catch (Exception ex)
            {
                Logging.Warn(ex, "Could not set window icon");
            }
            // The handler removes itself, so it runs at most once even if the event is raised
            // again.
            App.MainFormInitialized -= On_MainFormInitialized;
        }

        /// <summary>
        /// Registers exactly one mode and makes it current, so all input and updates go to ModeGui.
        /// </summary>
        private static ModeProxy ModeProxyFactory()
        {
            ModeProxy modeProxy = new ModeProxy();
            modeProxy.AddMode(new ModeGui(modeProxy));
            modeProxy.SetMode<ModeGui>();
            return modeProxy;
        }

        /// <summary>
        /// Called when the editor popup is hidden; closing the main form ends the tool.
        /// </summary>
        public static void Exit()
        {
            MainForm.Close();
        }

        #endregion

        #region Embedded Classes

        /// <summary>
        /// Implements Miyagi's ILocalization explicitly, with each member forwarding to the
        /// inherited Localization; this is what makes the cast to ILocalization in ModeGui valid.
        /// </summary>
        private class MyLocalization : Localization, Miyagi.Core.ILocalization
        {
            public MyLocalization(string lang) : base(lang) { }

            string Miyagi.Core.ILocalization.Format(string key, object arg0)
            {
                return base.Format(key, arg0);
            }

            string Miyagi.Core.ILocalization.Format(string key, object arg0, object arg1)
            {
                return base.Format(key, arg0, arg1);
            }

            string Miyagi.Core.ILocalization.Format(string key, object arg0, object arg1, object arg2)
            {
                return base.Format(key, arg0, arg1, arg2);
            }

            string Miyagi.Core.ILocalization.Format(string key, object[] args)
            {
                return base.Format(key, args);
            }

            string Miyagi.Core.ILocalization.this[string key]
            {
                get { return base[key]; }
            }
        }

        #endregion
    }

    public class ModeGui : Mode
    {
        #region Fields

        SceneManager sceneManager;
        CameraManual camera;
        Gui gui;

        CharacterEditorPopup charEditor;

        #endregion

        #region Constructor

        public ModeGui(ModeProxy modeProxy) : base(modeProxy)
        {
            PersonManager personManager = new PersonManager(Path.Combine("shared", "meshes"),
                                             Path.Combine("shared", "textures"),
                                             string.Empty,
                                             ".dds",
                                             CommunityTool.MainClass.Loc);


            GameSettings gameSettings = new GameSettings("misson_1", GameSettings.DifficultyEnum.Hard);
            GameData.CreateInstance(true);

            // Created here and destroyed last in Dispose, after the camera that was built on it.
            sceneManager = MogreHelper.CreateGenericSceneManager("main scene manager");

            camera = new CameraManual(CommunityTool.MainClass.Ogre, sceneManager);

            MadGui.Constants.Init();

            // The screen resolution comes from the Ogre framebuffer, which is 864x716 when the
            // ConfigurationLoaded override has been applied; the uint values are cast to int.
            GuiManager guiManager = GuiManager.Singleton;
            guiManager.Initialize(true);
            guiManager.ScreenResolutionX = (int)CommunityTool.MainClass.Ogre.FramebufferWidth;
            guiManager.ScreenResolutionY = (int)CommunityTool.MainClass.Ogre.FramebufferHeight;
            guiManager.Camera = camera.Camera;
            guiManager.SceneManager = sceneManager;
            guiManager.Cursor = new MadGuiCursor(CommunityTool.MainClass.MainForm);
            guiManager.Loc = (Miyagi.Core.ILocalization)CommunityTool.MainClass.Loc;
            guiManager.DoScissorTest = false;

            // Every material scheme file has to be loaded first, because the next step looks up
            // the "mediumWhiteFont" text scheme by name.
            foreach(string filename in GuiHelper.materialFiles)
            {
                guiManager.CreateMaterialSchemesFromFile(filename);
            }

            guiManager.DefaultTextScheme = guiManager.TextSchemes["mediumWhiteFont"];

            gui = guiManager.CreateGui("default gui");
            gui.ZOrderTree = true;

            guiManager.DefaultGui = gui;

            gui.ToolTip = new OverlayToolTip("OverlayToolTip");

            AttributePanel.Init();

            // The editor is given the user's application data path and the configured language,
            // runs standalone, and is centred with the client's popup helper before it is added to
            // the GUI.
            charEditor = new CharacterEditorPopup("CharacterEditor", CommunityTool.MainClass.AppData.FullUserApplicationDataPath, CommunityTool.MainClass.AppData.Misc_language);
            charEditor.DisplayMode = DisplayMode.Standalone;
            charEditor.Position = Client.ModeGui.CalculateCenteredPopupPosition(charEditor);
            gui.Controls.Add(charEditor);

            charEditor.VisibleChanged += charEditor_VisibleChanged;
        }

        void charEditor_VisibleChanged(object sender, EventArgs e)
        {
            // Only a change to hidden ends the tool; becoming visible does nothing.
            if(!charEditor.Visible)
            {
                CommunityTool.MainClass.Exit();
            }
        }

        #endregion

        #region Mode Methods

        /// <summary>
        /// The base Enter runs first, then the camera is activated and the GUI shown; Leave undoes
        /// this in reverse order.
        /// </summary>
        protected override void Enter()
        {
            base.Enter();

            //activate camera
            camera.Activate();

            //show gui
            gui.Visible = true;
        }

        protected override void Leave()
        {
            //hide gui
            gui.Visible = false;

            base.Leave();
        }

        /// <summary>
        /// The elapsed time is ignored; each frame only updates the GUI manager.
        /// </summary>
        public override void Update(long time)
        {
            GuiManager.Singleton.Update(false);
        }

        /// <summary>
        /// The GUI is disposed by name before its manager is destroyed, then the camera, and the
        /// scene manager last.
        /// </summary>
        public override void Dispose()
        {
            GuiManager.Singleton.DisposeGui(gui.Name);
            GuiManager.Singleton.Destroy();

            camera.Dispose();

            Root.Singleton.DestroySceneManager(sceneManager);
        }

        #endregion

        #region Interaction Methods

        /// <summary>
        /// Windows Forms buttons are converted to the GUI's mouse buttons before they are passed
        /// on.
        /// </summary>
        public override void MouseDown(System.Windows.Forms.MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMousePressed(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseUp(System.Windows.Forms.MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseReleased(InputSystem.ToMouseButton(ev.Button));
        }

        /// <summary>
        /// The pressed flag compares for equality, so it is true only when Left alone or Right
        /// alone is held; a combined Left|Right or a Middle press gives false.
        /// </summary>
        public override void MouseMove(System.Windows.Forms.MouseEventArgs ev, int dX, int dY)
        {
            //check if the left or right mouse button is pressed
            GuiManager.Singleton.InputManager.InjectMouseMoved(ev.X, ev.Y, ev.Button == System.Windows.Forms.MouseButtons.Left || ev.Button == System.Windows.Forms.MouseButtons.Right);
        }

        /// <summary>
        /// The wheel delta is passed on unscaled, for example 120 for one notch on a standard
        /// mouse.
        /// </summary>
        public override void MouseWheel(System.Windows.Forms.MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseWheelMoved(ev.Delta);
        }

        /// <summary>
        /// Key events are converted through InputSystem so the GUI receives its own key event type.
        /// </summary>
        public override void KeyDown(KeyEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectKeyPressed(InputSystem.ToKeyEvent(ev));
        }

        public override void KeyUp(KeyEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectKeyReleased(InputSystem.ToKeyEvent(ev));
        }

        #endregion
    }
}
