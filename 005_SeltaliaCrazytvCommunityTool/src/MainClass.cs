/*
 * Starts a windowed tool whose only screen is a film editor hosted in a GUI over a render window.
 * Main builds the application from three factories and hooks two events. Once configuration loads,
 * the first forces an 864x716 windowed framebuffer; the second sets the window icon once. The mode
 * factory registers a single ModeGui and makes it current. ModeGui's constructor builds the scene
 * manager, camera, GUI manager, schemes and standalone editor popup, feeds window input to the
 * GUI, and closes the main form when the editor is hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Miyagi.Core;
using Size = System.Drawing.Size;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;
using Seltalia.MudTV.AseParser;


namespace Seltalia.Crazytv.CommunityTool
{
    public class MainClass
    {
        /// <summary>
        /// Used for both the framebuffer resolution and the window size, so one framebuffer pixel
        /// maps to one window pixel.
        /// </summary>
        const int WINDOW_WIDTH = 864;
        const int WINDOW_HEIGHT = 716;

        /// <summary>
        /// Assigned once in Main; the static accessors below read through it and throw
        /// NullReferenceException if used before then.
        /// </summary>
        static MainApplication<ApplicationData, ModeProxy, MyLocalization> App { get; set; }
        public static Ogre Ogre { get { return App.Ogre; } }
        public static ModeProxy ModeProxy { get { return App.ModeProxy; } }
        public static ApplicationData AppData { get { return App.AppData; } }
        public static Localization Loc { get { return App.Loc; } }
        public static Form MainForm { get { return App.MainForm; } }

        /// <summary>
        /// Implements ILocalization explicitly by forwarding to the base Format overloads and
        /// indexer, so an instance can be cast to ILocalization as ModeGui does for guiManager.Loc.
        /// </summary>
        private class MyLocalization : Localization, ILocalization
        {
            public MyLocalization(string lang) : base(lang) { }
            string ILocalization.Format(string key, object p0) { return Format(key, p0); }
            string ILocalization.Format(string key, object p0, object p1) { return Format(key, p0, p1); }
            string ILocalization.Format(string key, object p0, object p1, object p2) { return Format(key, p0, p1, p2); }
            string ILocalization.Format(string key, object[] p) { return Format(key, p); }
            string ILocalization.this[string key] { get { return this[key]; } }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            App = new MainApplication<ApplicationData, ModeProxy, MyLocalization>(() => new ApplicationData(), ModeProxyFactory, lang => new MyLocalization(lang), args);
            // Runs after configuration is read and replaces the loaded graphic settings, so the
            // tool always starts windowed at 864x716 whatever the config file holds.
            App.ConfigurationLoaded += (o, e) =>
            {
                AppData.Graphic_fullscreen = false;
                AppData.Graphic_Framebuffer_resolution = new Tuple<uint, uint>((uint)WINDOW_WIDTH, (uint)WINDOW_HEIGHT);
                AppData.Graphic_Window_size = new Size(WINDOW_WIDTH, WINDOW_HEIGHT);
            };
            App.MainFormInitialized += On_MainFormInitialized;
            App.logFilename = "filmeditorlog.txt";
            App.Run();
        }

        private static void On_MainFormInitialized(object sender, EventArgs e)
        {
            // A missing or unreadable icon resource is only logged as a warning and startup
            // continues.
            try
            {
                MainForm.Icon = new Icon(typeof(ExtensionMethods), "Game.ico");
            }
            catch (Exception ex)
            {
                Logging.Warn(ex, "Could not set window icon");
            }
            // Unsubscribing makes the icon setup run at most once even if the event is raised
            // again.
            App.MainFormInitialized -= On_MainFormInitialized;
        }

        /// <summary>
        /// Only one mode exists; it must be added before SetMode&lt;ModeGui&gt; can select it.
        /// </summary>
        static ModeProxy ModeProxyFactory()
        {
            ModeProxy modeProxy = new ModeProxy();
            modeProxy.AddMode(new ModeGui(modeProxy));
            modeProxy.SetMode<ModeGui>();
            return modeProxy;
        }

        public static void Exit()
        {
            MainForm.Close();
        }
    }

    /// <summary>
    /// The only mode. Its constructor does all setup, Update drives the GUI and film playback each
    /// frame, and input handlers forward window events.
    /// </summary>
    public class ModeGui : Mode
    {
        SceneManager sceneManager;
        CameraManual camera;
        Gui gui;
        FilmEditorPopup filmEditor;

        public ModeGui(ModeProxy modeProxy) : base(modeProxy)
        {
            // Only the side effects of these constructors are used; their results are discarded.
            new Seltalia.MudTV.AseParser.PersonManager("shared/meshes", "shared/textures", "", ".dds", MainClass.Loc);
            new GameSettings("misson_1", GameSettings.DifficultyEnum.Medium);
            GameData.CreateInstance(true);
            
            sceneManager = MogreHelper.CreateGenericSceneManager("main scene manager");
            camera = new CameraManual(MainClass.Ogre, sceneManager);

            Constants.Init();
            var guiManager = GuiManager.Singleton;
            guiManager.Initialize(true);
            // Taken from the framebuffer so GUI coordinates match the 864x716 resolution forced at
            // configuration load.
            guiManager.ScreenResolutionX = (int)MainClass.Ogre.FramebufferWidth;
            guiManager.ScreenResolutionY = (int)MainClass.Ogre.FramebufferHeight;

            guiManager.Camera = camera.Camera;
            guiManager.SceneManager = sceneManager;
            guiManager.Cursor = new MadGuiCursor(MainClass.MainForm);
            guiManager.Loc = (ILocalization)MainClass.Loc;
            guiManager.DoScissorTest = false;

            // Schemes from every listed material file are created before the DefaultTextScheme
            // lookup reads TextSchemes.
            foreach (string materialFile in Client.GuiHelper.materialFiles)
            {
                guiManager.CreateMaterialSchemesFromFile(materialFile);
            }
            guiManager.DefaultTextScheme = guiManager.TextSchemes["mediumWhiteFont"];
            gui = guiManager.CreateGui("default gui");
            gui.ZOrderTree = true;
            guiManager.DefaultGui = gui;

            gui.ToolTip = new OverlayToolTip("OverlayToolTip");

            AttributePanel.Init();

            filmEditor = new FilmEditorPopup("FilmEditor", MainClass.AppData.FullUserApplicationDataPath, MainClass.AppData.Misc_language);
            filmEditor.DisplayMode = DisplayMode.Standalone;
            // Positioned only after DisplayMode is set, so the centring is computed for the
            // standalone layout.
            filmEditor.Position = Client.ModeGui.CalculateCenteredPopupPosition(filmEditor);
            gui.Controls.Add(filmEditor);

            // Hiding the editor is the way to quit: the handler closes the main form.
            filmEditor.VisibleChanged += filmEditor_VisibleChanged;
        }

        void filmEditor_VisibleChanged(object sender, EventArgs e)
        {
            // Only a change to hidden triggers Exit; becoming visible does nothing.
            if (!filmEditor.Visible)
                MainClass.Exit();
        }

        protected override void Enter()
        {
            base.Enter();
            camera.Activate();
            gui.Visible = true;
        }

        protected override void Leave()
        {
            gui.Visible = false;
            base.Leave();
        }

        public override void Update(long time)
        {
            GuiManager.Singleton.Update(false);
            if (filmEditor != null)
                filmEditor.FilmUpdate(time);
        }

        /// <summary>
        /// Tears down the gui, then the GUI manager, then the camera, and last the scene manager
        /// the camera and GUI were built on.
        /// </summary>
        public override void Dispose()
        {
            GuiManager.Singleton.DisposeGui(gui.Name);
            GuiManager.Singleton.Destroy();
            camera.Dispose();
            Root.Singleton.DestroySceneManager(sceneManager);
        }

        public override void MouseDown(MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMousePressed(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseUp(MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseReleased(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseMove(MouseEventArgs ev, int dX, int dY)
        {
            // The third argument is true while the left or right button is held, e.g. during a
            // drag.
            GuiManager.Singleton.InputManager.InjectMouseMoved(ev.X, ev.Y, ev.Button == MouseButtons.Left || ev.Button == MouseButtons.Right);
        }

        public override void MouseWheel(MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseWheelMoved(ev.Delta);
        }

        public override void KeyDown(KeyEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectKeyPressed(InputSystem.ToKeyEvent(ev));
        }

        public override void KeyUp(KeyEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectKeyReleased(InputSystem.ToKeyEvent(ev));
        }
    }
}
