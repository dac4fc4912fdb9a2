/*
 * Runs the whole lifetime of a Mogre-based game. Run builds the application data, logging and
 * working directory, creates the main window and the Ogre wrapper, and loads the shared resource
 * group. It then drives a frame loop until the window is hidden or Close is called.
 * Caller-supplied factories or subclass overrides provide the data, mode proxy and localization
 * objects, and the protected On* methods raise events at fixed points of startup and shutdown.
 * Window input goes through private handlers that forward it to the mode proxy, with the developer
 * console getting first chance at wheel and key-down input. Shutdown runs in reverse order: the
 * current mode leaves, the proxy is disposed, resource groups are unloaded, Ogre and the form are
 * disposed, and the configuration is saved.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mogre;
using Seltalia.DevTools;
using Seltalia.Util;
using Seltalia.Util.Configuration;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;
using Seltalia.Util.Threading;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Timer = Seltalia.Util.Timer;

namespace Seltalia.MogreUtil.Application
{
    public class MainApplication<APPDATA, MODEPROXY, LOC> where APPDATA : GameApplicationData where MODEPROXY : ModeProxy where LOC : Localization
    {
        /// <summary>
        /// Counts constructions; the constructor rejects every one after the first.
        /// </summary>
        private static volatile uint INSTANCE_COUNTER = 0;

        /// <summary>
        /// Folder name looked for beside the executable and then beside its parent folder; Run
        /// makes it the working directory.
        /// </summary>
        private const string DATA_DIRECTORY = "data";

        #region Fields

        /// <summary>
        /// Created when the main loop starts; its readings give each frame's elapsed time.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Set by Close and checked at the top of every loop iteration, so a shutdown request takes
        /// effect only after the current frame finishes.
        /// </summary>
        private bool shutdown;
        private readonly object lockObject = new object();

        /// <summary>
        /// Run sets this true just before the main loop and false after it; every input handler
        /// drops events while it is false, so input never reaches ModeProxy before it is created.
        /// </summary>
        public bool AcceptInput { get; set; }
        /// <summary>
        /// The file is created under the application path with FileMode.Create, so each Run
        /// truncates the previous log.
        /// </summary>
        public string logFilename = "log.txt";

        public MainForm MainForm { get; private set; }
        public Ogre Ogre { get; private set; }
        public MODEPROXY ModeProxy { get; private set; }

        public APPDATA AppData { get; private set; }

        public LOC Loc
        {
            // Casts the localization built by AppData.Init; if the factory produced a Localization
            // that is not a LOC, this getter throws InvalidCastException.
            get { return (LOC)AppData.Loc; }
        }

        public Configuration Config
        {
            get { return AppData.Config; }
        }

        protected string[] Args { get; set; }

        /// <summary>
        /// Optional factories; when one is null, Run falls back to the matching virtual Create*
        /// method.
        /// </summary>
        private Func<string, Localization> locFactory;
        private Func<APPDATA> appDataFactory;
        private Func<MODEPROXY> modeProxyFactory;

        #endregion

        #region Events

        /// <summary>
        /// Raised once the configuration is loaded; a handler that sets Cancel makes Run return
        /// before any window is created.
        /// </summary>
        public event CancelEventHandler ConfigurationLoaded;

        public event EventHandler InitializingOgre;
        public event EventHandler OgreInitialized;
        public event EventHandler MainFormInitialized;
        public event EventHandler SharedResourceGroupLoaded;
        public event EventHandler ModeProxyCreated;
        public event EventHandler<ExceptionEventArgs> GameLoopException;
        public event EventHandler Deinitializing;
        public event EventHandler UnloadingResourceGroups;
        public event EventHandler Closing;

        #endregion


        /// <summary>
        /// Only stores the factories; nothing is built until Run. The counter is incremented even
        /// when the check throws, so every construction after the first fails with
        /// InvalidOperationException.
        /// </summary>
        public MainApplication(Func<APPDATA> appDataFactory, Func<MODEPROXY> modeProxyFactory, Func<string, Localization> locFactory, string[] args)
        {
            if (INSTANCE_COUNTER++ > 0)
            {
                throw new InvalidOperationException();
            }

            this.appDataFactory = appDataFactory;
            this.modeProxyFactory = modeProxyFactory;
            this.locFactory = locFactory;

            Args = args;
        }

        /// <summary>
        /// Passes no factories, so a subclass must override CreateApplicationData, CreateModeProxy
        /// and CreateLocalization; otherwise those calls throw NotImplementedException, which Run's
        /// outer handler logs.
        /// </summary>
        public MainApplication(string[] args)
            : this(null, null, null, args)
        {
        }


        /// <summary>
        /// Runs the application from start to finish on the calling thread and returns only after
        /// shutdown. Any exception that escapes is logged, and the finally block closes logging on
        /// every exit path, including the early returns.
        /// </summary>
        public void Run()
        {
            try
            {
                // notify the ThreadManager that this is the main thread
                ThreadManager.PostInitThreadClient(Thread.CurrentThread);

                // setup configuration
                AppData = (appDataFactory != null ? appDataFactory() : CreateApplicationData());

                // The application directory must exist before the log file is opened inside it.
                var appDirectory = AppData.FullApplicationPath;
                Directory.CreateDirectory(appDirectory);

                // FileShare.Read lets other processes read the log while the application is still
                // writing it.
                Logging.AddOutWriter("filelog", new StreamWriter(new FileStream(Path.Combine(appDirectory, logFilename), FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.UTF8), LogLevel.Default);

                // if there is some console window attached in this configuration (typically debug) then also print it to the window
                try
                {
                    if (Utils.ApplicationHasConsoleWindow)
                    {
                        Logging.AddOutWriter("console", Console.Out, LogLevel.Default);
                    }

                    Logging.AutoFlush = true;
                }
                catch
                {
                    // ignore
                }

                if (Debugger.IsAttached)
                {
                    Logging.AutoFlush = true;
                }

                // A value of zero leaves the process affinity unchanged; a positive value is
                // passed as the affinity bit mask.
                if (AppData.Misc_processorAffinity > 0)
                {
                    var handle = Process.GetCurrentProcess().Handle;
                    WinAPI.SetProcessAffinityMask(handle, AppData.Misc_processorAffinity);
                }

                ExactSleep.EnsureMaximumPrecision();

                // set working directory to data folder
                // don't even attempt to run if data folder does not exist
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

                // Relative paths resolve against the data folder from here on. With the executable
                // in bin, bin\data is tried first, then the data folder beside bin; if neither can
                // be entered, the error is logged and Run returns.
                try
                {
                    if (Directory.Exists(DATA_DIRECTORY))
                    {
                        Directory.SetCurrentDirectory(Path.Combine(Environment.CurrentDirectory, DATA_DIRECTORY));
                    }
                    else
                    {
                        Directory.SetCurrentDirectory(Path.Combine(Directory.GetParent(Environment.CurrentDirectory).FullName, DATA_DIRECTORY));
                    }
                }
                catch (Exception e)
                {
                    Logging.Error("Data directory '{0}' not found: {1}", DATA_DIRECTORY, e);
                    return;
                }

                // Init receives the caller's localization factory, or CreateLocalization when none
                // was given; the configuration values below are read only after this call.
                AppData.Init(locFactory ?? new Func<string, Localization>(CreateLocalization));

                // since Config is already loaded (and is default) we can now retrieve values from it
                if (AppData.Config.Get("Log.autoflush", (string)null) != null)
                {
                    // The configured value overrides the autoflush chosen above only when the key
                    // is present; a missing key keeps the earlier setting.
                    Logging.AutoFlush = AppData.Config.Bool.Get("Log.autoflush", false);
                }


                // configuration loaded
                if (!OnConfigurationLoaded())
                {
                    return;
                }

                try
                {
                    // Restores the console window's title and its saved position and size;
                    // failures only log a warning.
                    if (Utils.ApplicationHasConsoleWindow)
                    {
                        Console.Title = AppData.ApplicationName + " Console Window";
                        WinAPI.MoveWindow(WinAPI.GetConsoleWindow(), AppData.Debug_Console_position.X, AppData.Debug_Console_position.Y, AppData.Debug_Console_size.Width, AppData.Debug_Console_size.Height, true);
                    }
                }
                catch (Exception e)
                {
                    Logging.Warn(e);
                }

                // History goes to the application directory, not to the data folder that is now
                // the working directory.
                DevConsole.Initialize(Path.Combine(AppData.FullApplicationPath, "console_history.txt"), false);

                Logging.Info("Creating Main Form");
                // The form is disposed when this block ends, after the inner block has already
                // disposed Ogre.
                using (MainForm = new MainForm(AppData))
                {
                    #region Register Event Handlers
                    // Handlers are attached before Ogre and the modes exist; because AcceptInput
                    // is still false, any early events are dropped.
                    MainForm.MouseDown += MouseDown;
                    MainForm.MouseClick += MouseClick;
                    MainForm.MouseDoubleClick += MouseDoubleClick;
                    MainForm.MouseUp += MouseUp;
                    MainForm.MouseMove += MouseMove;
                    MainForm.MouseWheel += MouseWheel;
                    MainForm.KeyDown += KeyDown;
                    MainForm.KeyPress += KeyPress;
                    MainForm.KeyUp += KeyUp;
                    MainForm.MainFormClosing += MainFormClosing;
                    MainForm.PrintScreen += PrintScreen;
                    #endregion

                    Logging.Info("Creating Ogre");


                    // InitInstance takes the form, so the form must be created first; leaving this
                    // block disposes Ogre once every resource group has been unloaded.
                    using (Ogre = Ogre.InitInstance(MainForm, AppData))
                    {
                        // InitializingOgre handlers run between InitInstance and FinishInit.
                        OnInitializingOgre();

                        Ogre.FinishInit();

                        OnOgreInitialized();

                        Logging.Info("Initializing Main Form");

                        MainForm.InitWindow();

                        OnMainFormInitialized();

                        MainForm.Show();

                        MainForm.Activate();

                        MainForm.Focus();

                        MainForm.Show();

                        MainForm.Refresh();

                        MainForm.BringToFront();

                        MainForm.Focus();

                        // The shared group is loaded before the mode proxy is created, and
                        // SharedResourceGroupLoaded fires once the group is available.
                        Ogre.LoadResourceGroup("shared", "shared", true);

                        OnSharedResourceGroupLoaded();

                        // Create modes
                        ModeProxy = (modeProxyFactory != null ? modeProxyFactory() : CreateModeProxy());

                        OnModeProxyCreated();


                        // enter main loop
                        try
                        {
                            // Input is forwarded only from here on, now that ModeProxy is set.
                            AcceptInput = true;

                            timer = new Timer();


                            // initial settings
                            Ogre.ClearEventTimes();

                            GC.Collect();

                            // Each iteration measures elapsed time, sleeps to honor the frame
                            // limit unless vsync is on, updates the mode proxy with the clamped
                            // delta, renders one frame, flushes the log and pumps window messages.
                            while (MainForm.Visible && !shutdown)
                            {
                                // While minimized, nothing is updated or rendered. The loop pumps
                                // messages, calls OnMinimizedFrame and sleeps about 100 ms per
                                // pass; the discarded timer reading and the cleared event times
                                // keep the minimized period out of the next frame's delta.
                                if (MainForm.WindowState == FormWindowState.Minimized)
                                {
                                    System.Windows.Forms.Application.DoEvents();
                                    OnMinimizedFrame();
                                    Thread.Sleep(100);
                                    timer.GetElapsed();
                                    Ogre.ClearEventTimes();
                                    continue;
                                }

                                var actTime = timer.GetElapsed();

                                if (!AppData.Graphic_vsync)
                                {
                                    // Sleeps for what remains of the frame budget, but at least
                                    // Misc_frameSleep ms. With a limit of 60 and 5 ms of work,
                                    // max(0, 16.67 - 5) truncates to an 11 ms sleep; with 20 ms of
                                    // work and frameSleep 2, it sleeps 2 ms.
                                    int sleepTime = (int)System.Math.Max(AppData.Misc_frameSleep, (1000.0f / AppData.Misc_frameLimit) - actTime);

                                    if (sleepTime > 0)
                                    {
                                        Thread.Sleep(sleepTime);
                                    }
                                }

                                // The reading taken before the sleep is added to the one taken
                                // after it, so the delta covers both work and sleep.
                                var time = timer.GetElapsed() + actTime;


                                // Long stalls are clamped: a 2000 ms pause reaches Update as 500
                                // ms, and the event times are cleared as well.
                                if (time > 500)
                                {
                                    time = 500;
                                    Ogre.ClearEventTimes();
                                }

                                ModeProxy.Update(time);

                                Ogre.RenderOneFrame();

                                Logging.Flush();

                                // Input handlers, Close and MainFormClosing run inside this call,
                                // so a shutdown request is seen at the next loop check.
                                System.Windows.Forms.Application.DoEvents();
                            }

                            // Reached when the form is hidden or shutdown is set; input is
                            // switched off before teardown begins.
                            AcceptInput = false;

                            if (!MainForm.Visible)
                            {
                                Logging.Info("Mainform was not visible. Window was probably closed.");
                            }

                            DevToolsManager.ShowFps = false;
                        }
                        catch (Exception e)
                        {
                            // An exception ends the loop but not the teardown below; exceptions
                            // thrown by the handler are logged and swallowed, so cleanup still
                            // runs.
                            Logging.Warn(e, "Exception during game loop");
                            Logging.Flush();
                            try
                            {
                                OnGameLoopException(e);
                            }
                            catch (Exception e2)
                            {
                                Logging.Warn(e2, "Exception during look exception handler");
                                Logging.Flush();
                            }
                        }

                        // Teardown reverses setup: the current mode leaves, the proxy is disposed,
                        // and every resource group is unloaded while Ogre still exists.
                        OnDeinitializing();

                        ModeProxy.CurrentMode.Leave();

                        ModeProxy.Dispose();

                        OnUnloadingResourceGroups();

                        foreach (var groupName in ResourceGroupManager.Singleton.GetResourceGroups())
                        {
                            Ogre.UnloadResourceGroup(groupName);
                        }

                        Logging.Info("Deinitializing Ogre");
                    }
                }

                // Stores the console window's current rectangle in AppData before the
                // configuration is saved. A rectangle of (100,50)-(900,650) gives a size of
                // 800x600 at (100,50). Nothing is stored when the top edge is -32000 or when the
                // bottom or right edge is negative.
                try
                {
                    if (Utils.ApplicationHasConsoleWindow)
                    {
                        Logging.Debug("Retrieving console position and size");
                        WinAPI.Rect rect;
                        WinAPI.GetWindowRect(WinAPI.GetConsoleWindow(), out rect);

                        if (rect.Top != -32000)
                        {
                            if (rect.Bottom < 0 || rect.Right < 0)
                            {
                                Logging.Warn("Weird location of the console window - check what's going on!");
                            }
                            else
                            {
                                AppData.Debug_Console_size = new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
                                AppData.Debug_Console_position = new Point(rect.Left, rect.Top);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Warn(e);
                }

                // Closing handlers run after Ogre and the form are gone, but before the console
                // history and configuration are saved.
                OnClosing();

                DevConsole.Instance.SaveHistory();

                Logging.Debug("Saving configuration");

                AppData.Config.Save();

                // Restores the timer precision that EnsureMaximumPrecision raised at startup.
                ExactSleep.ResetPrecision();

                Logging.Info("Have a nice day");
            }
            catch (Exception e)
            {
                Logging.Error(e);
            }
            finally
            {
                Logging.Close();
            }
        }

        /// <summary>
        /// Fallbacks for null factories. The base versions throw, so they must be overridden
        /// whenever the matching factory is not supplied.
        /// </summary>
        protected virtual APPDATA CreateApplicationData()
        {
            throw new NotImplementedException();
        }

        protected virtual MODEPROXY CreateModeProxy()
        {
            throw new NotImplementedException();
        }

        protected virtual LOC CreateLocalization(string languageId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true when there are no subscribers. All subscribers share one CancelEventArgs,
        /// so the Cancel value left after the last handler decides whether Run continues.
        /// </summary>
        protected virtual bool OnConfigurationLoaded()
        {
            CancelEventArgs args = new CancelEventArgs();
            if (ConfigurationLoaded != null)
            {
                ConfigurationLoaded(this, args);
            }
            return !args.Cancel;
        }

        protected virtual void OnInitializingOgre()
        {
            if (InitializingOgre != null)
            {
                InitializingOgre(this, EventArgs.Empty);
            }
        }

        protected virtual void OnMainFormInitialized()
        {
            if (MainFormInitialized != null)
            {
                MainFormInitialized(this, EventArgs.Empty);
            }
        }

        protected virtual void OnOgreInitialized()
        {
            if (OgreInitialized != null)
            {
                OgreInitialized(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSharedResourceGroupLoaded()
        {
            if (SharedResourceGroupLoaded != null)
            {
                SharedResourceGroupLoaded(this, EventArgs.Empty);
            }
        }

        protected virtual void OnModeProxyCreated()
        {
            if (ModeProxyCreated != null)
            {
                ModeProxyCreated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called from the loop's catch block; Run wraps this call, so a throwing handler is only
        /// logged.
        /// </summary>
        protected virtual void OnGameLoopException(Exception e)
        {
            if (GameLoopException != null)
            {
                GameLoopException(this, new ExceptionEventArgs(e));
            }
        }

        protected virtual void OnDeinitializing()
        {
            if (Deinitializing != null)
            {
                Deinitializing(this, EventArgs.Empty);
            }
        }

        protected virtual void OnUnloadingResourceGroups()
        {
            if (UnloadingResourceGroups != null)
            {
                UnloadingResourceGroups(this, EventArgs.Empty);
            }
        }

        protected virtual void OnClosing()
        {
            if (Closing != null)
            {
                Closing(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hook called on each minimized pass of the loop, roughly every 100 ms; it does nothing by
        /// default.
        /// </summary>
        protected virtual void OnMinimizedFrame()
        {
        }

        #region EventHandling

        /// <summary>
        /// Last cursor position seen while input was accepted. A move from (100,40) to (105,38)
        /// reaches the mode as dX 5, dY -2.
        /// </summary>
        private int mouseLastX, mouseLastY;

        private void MouseDown(object sender, MouseEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }
            ModeProxy.MouseDown(e);
        }

        private void MouseClick(object sender, MouseEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }
            ModeProxy.MouseClick(e);
        }

        private void MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }
            ModeProxy.MouseDoubleClick(e);
        }

        private void MouseUp(object sender, MouseEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }
            ModeProxy.MouseUp(e);
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }
            ModeProxy.MouseMove(e, e.X - mouseLastX, e.Y - mouseLastY);
            mouseLastX = e.X;
            mouseLastY = e.Y;
        }

        private void MouseWheel(object sender, MouseEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }

            // The developer console gets the wheel first; when it reports the event as handled,
            // the mode never sees it.
            if (DevConsole.Instance.MouseWheel(e))
            {
                return;
            }

            ModeProxy.MouseWheel(e);
        }

        /// <summary>
        /// The developer console sees the key first and can consume it by setting Handled. Alt+F4
        /// shuts down only if neither the console nor the mode handled it.
        /// </summary>
        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }

            DevConsole.Instance.KeyDown(e);
            if (e.Handled)
            {
                return;
            }

            ModeProxy.KeyDown(e);
            if (e.KeyData == (Keys.Alt | Keys.F4) && !e.Handled)
            {
                Logging.Info("MainApplication.KeyDown: Shutdown requested.");
                Close();
                e.Handled = true;
            }
        }

        private void KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }

            DevConsole.Instance.KeyPress(e);
            if (e.Handled)
            {
                return;
            }

            ModeProxy.KeyPress(e);
        }

        /// <summary>
        /// Key releases skip the developer console and go straight to the mode.
        /// </summary>
        private void KeyUp(object sender, KeyEventArgs e)
        {
            if (!AcceptInput)
            {
                return;
            }
            
            ModeProxy.KeyUp(e);
        }


        /// <summary>
        /// Only requests loop shutdown; e.Cancel is left untouched.
        /// </summary>
        private void MainFormClosing(object sender, CancelEventArgs e)
        {
            Logging.Info("MainApplication.MainFormClosing called");
            Close();
        }

        private void PrintScreen(object sender, EventArgs e)
        {
            Ogre.ScreenShot();
        }

        /// <summary>
        /// Callable from input handlers or outside code. It only sets the flag; the loop exits at
        /// its next condition check and the normal teardown follows.
        /// </summary>
        public void Close()
        {
            Logging.Info("MainClass.Close called");
            shutdown = true;
        }

        /// <summary>
        /// Client-area size, which excludes the borders and title bar.
        /// </summary>
        public int Width
        {
            get { return MainForm.ClientSize.Width; }
        }

        public int Height
        {
            get { return MainForm.ClientSize.Height; }
        }

        /// <summary>
        /// Current cursor position converted from screen coordinates to client coordinates.
        /// </summary>
        public Point CursorPosition
        {
            get { return MainForm.PointToClient(Cursor.Position); }
        }

        public Point ScreenToWindowPosition(Point pos)
        {
            return MainForm.PointToClient(pos);
        }

        public Point WindowToScreenPosition(Point pos)
        {
            return MainForm.PointToScreen(pos);
        }

        #endregion
    }
}

namespace System
{
    /// <summary>
    /// Carries the exception that ended the game loop to GameLoopException handlers.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; private set; }
    }
}
