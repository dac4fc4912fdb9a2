using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mogre;
using Seltalia.Crazytv;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// Starts the game through ClientMain.Main, as its exe does, in an application domain of its
    /// own, so that each host has fresh statics (renderer, GUI, game state). A test body passed to
    /// Run executes inside that domain; it reaches the game thread through OnGameThread.
    /// Lambdas handed over must not capture locals, since they cross the domain boundary.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        private readonly AppDomain domain;
        private readonly GameDriver driver;

        public string ConfigHome { get; private set; }

        public GameHost(string configHome = null, params string[] configLines)
        {
            ConfigHome = configHome ?? Path.Combine(Path.GetTempPath(), "seltalia-game-" + Guid.NewGuid().ToString("N"));
            string userConfig = Path.Combine(ConfigHome, "SeltaliaCrazytv", "config.cfg");
            if (configLines.Length > 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(userConfig));
                File.AppendAllLines(userConfig, configLines);
            }
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var setup = new AppDomainSetup { ApplicationBase = baseDir, ConfigurationFile = Path.Combine(baseDir, "SeltaliaCrazytv.exe.config") };
            domain = AppDomain.CreateDomain("game-" + Guid.NewGuid().ToString("N"), null, setup);
            driver = (GameDriver)domain.CreateInstanceAndUnwrap(typeof(GameDriver).Assembly.FullName, typeof(GameDriver).FullName);
            driver.Start(ConfigHome);
        }

        public string UserConfigFile
        {
            get { return Path.Combine(ConfigHome, "SeltaliaCrazytv", "config.cfg"); }
        }

        public string LogFile
        {
            get { return Path.Combine(ConfigHome, "SeltaliaCrazytv", "log.txt"); }
        }

        public void Run(Action test)
        {
            driver.Run(test);
        }

        /// <summary>
        /// Closes the game's window and waits for its loop to end.
        /// </summary>
        public bool Close()
        {
            return driver.Stop();
        }

        public void Dispose()
        {
            driver.Stop();
            // The domain is left loaded: under Mono, a game started after one was unloaded
            // crashes now and then in its first collection (a type of the unloaded domain).
            // The game's start moves the process into its data folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }
    }

    public sealed class GameDriver : MarshalByRefObject
    {
        private static readonly Queue<Action> pending = new Queue<Action>();
        private static Thread gameThread;
        private static int frames;

        public void Start(string configHome)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            gameThread = new Thread(() => ClientMain.Main(new string[0]));
            gameThread.SetApartmentState(ApartmentState.STA);
            gameThread.IsBackground = true;
            gameThread.Start();
            WaitFor(() => ClientMain.App != null && ClientMain.App.ModeProxy != null && ClientMain.App.ModeProxy.CurrentMode != null && Root.Singleton != null, "the game's first mode");
            Root.Singleton.FrameStarted += OnFrameStarted;
        }

        public void Run(Action test)
        {
            try
            {
                test();
            }
            catch (Exception e)
            {
                // Assertion exceptions can't cross the domain boundary; their text can, on one line.
                throw new InvalidOperationException((e.GetType().Name + ": " + e.Message).Replace('\n', ' ').Replace('\r', ' '));
            }
        }

        public bool Stop()
        {
            if (gameThread == null)
                return true;
            if (gameThread.IsAlive && ClientMain.MainForm != null && !ClientMain.MainForm.IsDisposed)
            {
                try
                {
                    OnGameThread(() => ClientMain.MainForm.Close());
                }
                catch (TimeoutException)
                {
                }
            }
            bool ended = gameThread.Join(30000);
            gameThread = null;
            return ended;
        }

        private static bool OnFrameStarted(FrameEvent evt)
        {
            frames++;
            while (true)
            {
                Action action;
                lock (pending)
                {
                    if (pending.Count == 0)
                        return true;
                    action = pending.Dequeue();
                }
                action();
            }
        }

        /// <summary>
        /// Runs the function on the game thread at the start of the next frame and returns its
        /// result; an exception it throws is thrown here.
        /// </summary>
        public static T OnGameThread<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEvent(false);
            lock (pending)
            {
                pending.Enqueue(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
            }
            if (!done.WaitOne(60000))
                throw new TimeoutException("The game thread did not run the action");
            if (error != null)
                throw new Exception("On the game thread: " + error.Message, error);
            return result;
        }

        public static void OnGameThread(Action action)
        {
            OnGameThread<object>(() => { action(); return null; });
        }

        /// <summary>
        /// Lets the game run the given number of frames.
        /// </summary>
        public static void Frames(int count)
        {
            int target = frames + count;
            WaitFor(() => frames >= target, count + " frames");
        }

        // Where the game's camera shows the middle of a cell of the floor on view, in the window.
        public static System.Drawing.Point CellOnScreen(System.Drawing.Point cell)
        {
            var vp = ClientMain.Ogre.MainViewport;
            Vector3 v = vp.Camera.ProjectionMatrix * vp.Camera.GetViewMatrix() * Seltalia.Crazytv.Client.Scene.CalculateWorldPosition(cell, Seltalia.Crazytv.GameState.Floor.GetCurrentFloorSideLength());
            return new System.Drawing.Point((int)(((v.x + 1) / 2 * vp.Width + vp.Left) * ClientMain.App.Width), (int)(((1 - v.y) / 2 * vp.Height + vp.Top) * ClientMain.App.Height));
        }

        // Input as the main window hands it to the mode proxy (the game's or an editor's).

        public static void MouseMove(Seltalia.MogreUtil.Application.ModeProxy proxy, int x, int y)
        {
            proxy.MouseMove(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, x, y, 0), 0, 0);
        }

        public static void Click(Seltalia.MogreUtil.Application.ModeProxy proxy, int x, int y)
        {
            MouseMove(proxy, x, y);
            proxy.MouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0));
            proxy.MouseUp(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0));
        }

        public static void Key(Seltalia.MogreUtil.Application.ModeProxy proxy, System.Windows.Forms.Keys key)
        {
            proxy.KeyDown(new System.Windows.Forms.KeyEventArgs(key));
            proxy.KeyUp(new System.Windows.Forms.KeyEventArgs(key));
        }

        /// <summary>
        /// Types letters, digits, spaces and the shifted digits' signs, holding Shift down for capitals and signs.
        /// </summary>
        public static void Type(Seltalia.MogreUtil.Application.ModeProxy proxy, string text)
        {
            foreach (char ch in text)
            {
                int sign = ")!@#$%^&*(".IndexOf(ch);
                bool shift = char.IsUpper(ch) || sign >= 0;
                var key = char.IsLetter(ch) ? System.Windows.Forms.Keys.A + (char.ToUpperInvariant(ch) - 'A') : char.IsDigit(ch) ? System.Windows.Forms.Keys.D0 + (ch - '0') : sign >= 0 ? System.Windows.Forms.Keys.D0 + sign : System.Windows.Forms.Keys.Space;
                if (shift)
                    proxy.KeyDown(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Shift));
                Key(proxy, shift ? key | System.Windows.Forms.Keys.Shift : key);
                if (shift)
                    proxy.KeyUp(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.ShiftKey));
            }
        }

        public static void WaitFor(Func<bool> condition, string what, int timeoutMs = 60000)
        {
            var start = DateTime.UtcNow;
            while (!condition())
            {
                if ((DateTime.UtcNow - start).TotalMilliseconds > timeoutMs)
                    throw new TimeoutException("Waited in vain for " + what);
                Thread.Sleep(20);
            }
        }
    }
}
