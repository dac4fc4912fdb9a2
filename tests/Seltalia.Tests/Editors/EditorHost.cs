/*
 * Runs one of two community tools in a separate application domain and lets test code act on it
 * from the tool's own thread. EditorHost creates the domain and a remote EditorDriver inside it,
 * whose Start runs the tool's Main on an STA background thread. Start then waits for the renderer,
 * hooks its frame event and waits for the tool's popup control. Test bodies passed to Run execute
 * in that domain, and OnGameThread queues work that the frame handler runs between frames while
 * the caller blocks. Dispose asks the tool to exit, joins its thread, unloads the domain and
 * restores the current directory.
 */
extern alias CharacterEditor;
extern alias FilmEditor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Miyagi.Controls;
using Miyagi.Core;
using Mogre;

namespace Seltalia.Tests.Editors
{
    public enum Tool { CharacterEditor, FilmEditor }

    /// <summary>
    /// Starts a community tool (004 or 005) through its MainClass.Main, as its exe does, in an
    /// application domain of its own (the game's GameHost pattern). The test body runs in that
    /// domain through Run; lambdas handed over must not capture locals.
    /// </summary>
    public sealed class EditorHost : IDisposable
    {
        private readonly AppDomain domain;
        private readonly EditorDriver driver;

        public string ConfigHome { get; private set; }

        public EditorHost(Tool tool)
        {
            // A fresh folder for each host; Start hands it to the tool as XDG_CONFIG_HOME, and
            // UserFolder lies under it.
            ConfigHome = Path.Combine(Path.GetTempPath(), "seltalia-editor-" + Guid.NewGuid().ToString("N"));
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // Sharing the test's base folder lets the new domain load the same tool assemblies,
            // and it reads the game exe's configuration file.
            var setup = new AppDomainSetup { ApplicationBase = baseDir, ConfigurationFile = Path.Combine(baseDir, "SeltaliaCrazytv.exe.config") };
            domain = AppDomain.CreateDomain("editor-" + Guid.NewGuid().ToString("N"), null, setup);
            // EditorDriver derives from MarshalByRefObject, so this returns a proxy, and every
            // call on driver runs inside the new domain.
            driver = (EditorDriver)domain.CreateInstanceAndUnwrap(typeof(EditorDriver).Assembly.FullName, typeof(EditorDriver).FullName);
            // Blocks until the tool's popup exists, or throws TimeoutException after 60 seconds.
            driver.Start(ConfigHome, tool);
        }

        /// <summary>
        /// The tools' user folder (toolsconfig.cfg, log, content/persons, content/producedfilm).
        /// </summary>
        public string UserFolder { get { return Path.Combine(ConfigHome, "MudTV"); } }

        public void Run(Action test)
        {
            driver.Run(test);
        }

        /// <summary>
        /// True when the tool's thread ended within 30 seconds.
        /// </summary>
        public bool Close()
        {
            return driver.Stop();
        }

        public void Dispose()
        {
            // Harmless after Close: once the thread is cleared, Stop returns true at once.
            driver.Stop();
            AppDomain.Unload(domain);
            // The current directory belongs to the whole process, not to a domain, so it is set
            // back to the test's base folder here.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }
    }

    public sealed class EditorDriver : MarshalByRefObject
    {
        /// <summary>
        /// Static fields exist once per application domain, so each host's driver has its own
        /// queue, thread, tool and frame count.
        /// </summary>
        private static readonly Queue<Action> pending = new Queue<Action>();
        private static Thread thread;
        private static Tool tool;
        private static int frames;

        public void Start(string configHome, Tool which)
        {
            // Set before Main runs, so the tool places its user folder under configHome.
            // Environment variables are process-wide, so this also applies to every other domain
            // in the process.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            tool = which;
            thread = new Thread(() =>
            {
                // Main keeps running the tool's loop, so the thread ends only when the tool exits.
                if (tool == Tool.CharacterEditor) CharacterEditor::Seltalia.Crazytv.CommunityTool.MainClass.Main(new string[0]);
                else FilmEditor::Seltalia.Crazytv.CommunityTool.MainClass.Main(new string[0]);
            });
            // Windows Forms needs a single-threaded apartment on the thread that owns its windows.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread, so a tool that never exits does not keep the test process
            // alive.
            thread.IsBackground = true;
            thread.Start();
            WaitFor(() => Root.Singleton != null, "the renderer");
            // Until this handler is attached, nothing runs queued actions, so the OnGameThread
            // call just below must come after it.
            Root.Singleton.FrameStarted += OnFrameStarted;
            // The GUI is read on the tool's thread, which is still adding the popup's controls.
            WaitFor(() => OnGameThread(() => GuiManager.Singleton != null && GuiManager.Singleton.GetControl(tool.ToString()) != null), "the tool's popup");
        }

        public void Run(Action test)
        {
            // Only a plain exception crosses back: the test's own kinds would tie the caller to this domain.
            try { test(); } catch (Exception e) { throw new Exception(e.ToString()); }
        }

        public bool Stop()
        {
            // Stop can be called twice: the first call clears the thread, and later calls return
            // true.
            if (thread == null)
                return true;
            // Exit is requested only while the tool's thread lives and its form is not yet
            // disposed. If frames no longer run, OnGameThread times out after 60 seconds, and that
            // timeout is swallowed so the join still happens.
            if (thread.IsAlive && !MainForm.IsDisposed)
            {
                try
                {
                    OnGameThread(() =>
                    {
                        if (tool == Tool.CharacterEditor) CharacterEditor::Seltalia.Crazytv.CommunityTool.MainClass.Exit();
                        else FilmEditor::Seltalia.Crazytv.CommunityTool.MainClass.Exit();
                    });
                }
                catch (TimeoutException)
                {
                }
            }
            // False means the tool's thread was still running after 30 seconds.
            bool ended = thread.Join(30000);
            thread = null;
            return ended;
        }

        private static System.Windows.Forms.Form MainForm
        {
            get { return tool == Tool.CharacterEditor ? CharacterEditor::Seltalia.Crazytv.CommunityTool.MainClass.MainForm : FilmEditor::Seltalia.Crazytv.CommunityTool.MainClass.MainForm; }
        }

        /// <summary>
        /// Runs on the tool's thread at the start of every frame. The lock is held only to dequeue,
        /// so an action may queue further actions, and those run in the same frame. Returning true
        /// keeps Ogre rendering.
        /// </summary>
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
        /// Must not be called from the tool's thread itself: that thread would block on done while
        /// it is the only one that can set it, and the call ends in TimeoutException. After a
        /// timeout the action stays queued and may still run later. An exception from the function
        /// is rethrown on the caller's thread, wrapped, with the original as inner exception.
        /// </summary>
        public static T OnGameThread<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEvent(false);
            lock (pending)
                pending.Enqueue(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
            if (!done.WaitOne(60000))
                throw new TimeoutException("The tool's thread did not run the action");
            if (error != null)
                throw new Exception("On the tool's thread: " + error.Message, error);
            return result;
        }

        public static void OnGameThread(Action action)
        {
            OnGameThread<object>(() => { action(); return null; });
        }

        public static void Frames(int count)
        {
            // With frames at 100 and count 3, this waits until at least 103 frames have started.
            int target = frames + count;
            WaitFor(() => frames >= target, count + " frames");
        }

        /// <summary>
        /// Polls every 20 ms on the caller's thread, returning at once if the condition already
        /// holds, and throws TimeoutException once timeoutMs has passed.
        /// </summary>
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

        // GUI helpers, for the tool's thread.

        public static T Popup<T>() where T : BaseControl
        {
            // The popup control is named after the Tool value, such as "CharacterEditor".
            return (T)GuiManager.Singleton.GetControl(tool.ToString());
        }

        /// <summary>
        /// Depth-first and root first; each level's children are copied with ToList, so changes to
        /// a control's children during the walk do not break the enumeration.
        /// </summary>
        public static IEnumerable<BaseControl> All(BaseControl root)
        {
            yield return root;
            foreach (BaseControl child in root.Controls.ToList())
                foreach (BaseControl c in All(child))
                    yield return c;
        }

        /// <summary>
        /// The visible control under root whose name ends with the suffix.
        /// </summary>
        public static BaseControl Named(BaseControl root, string suffix)
        {
            // The first match in that depth-first order wins, and only controls whose
            // IsVisibleDeep holds count.
            BaseControl found = All(root).FirstOrDefault(c => c.Name != null && c.Name.EndsWith(suffix) && c.IsVisibleDeep);
            if (found == null)
                throw new InvalidOperationException("No control named *" + suffix + " in " + root.Name);
            return found;
        }

        /// <summary>
        /// The tool's mode proxy, which its window hands the mouse and keys to.
        /// </summary>
        public static Seltalia.MogreUtil.Application.ModeProxy Proxy
        {
            get { return tool == Tool.CharacterEditor ? CharacterEditor::Seltalia.Crazytv.CommunityTool.MainClass.ModeProxy : FilmEditor::Seltalia.Crazytv.CommunityTool.MainClass.ModeProxy; }
        }

        /// <summary>
        /// A left click in the middle of the control, as the mouse gives it.
        /// </summary>
        public static void Click(BaseControl control)
        {
            // For a 120 by 40 control the click lands at 60, 20 within it.
            Click(control, control.Width / 2, control.Height / 2);
        }

        /// <summary>
        /// A left click at x, y within the control, through the tool's window handlers.
        /// </summary>
        public static void Click(BaseControl control, int x, int y)
        {
            // x and y are relative to the control's rectangle, so they are turned into a GUI
            // position first.
            var at = new Position(control.Rectangle.X + x, control.Rectangle.Y + y);
            BaseControl hit = GuiManager.Singleton.GetControlAt(at);
            // The control hit at that point must be the control or one of its descendants;
            // otherwise another control covers it, and throwing beats clicking the wrong one.
            if (!All(control).Contains(hit))
                throw new InvalidOperationException(control.Name + " is covered at " + at + " by " + (hit == null ? "nothing" : hit.Name));
            // The click reaches the tool as its own mouse input does, through the mode proxy.
            Seltalia.Tests.Game.GameDriver.Click(Proxy, at.X, at.Y);
        }

        public static void Type(string text)
        {
            Seltalia.Tests.Game.GameDriver.Type(Proxy, text);
        }

        public static void Click(BaseControl root, string suffix)
        {
            Click(Named(root, suffix));
        }

        /// <summary>
        /// The open modal dialog (feedback, list or confirmation).
        /// </summary>
        public static Form Dialog
        {
            get { return GuiManager.Singleton.InputManager.ModalDialog; }
        }
    }
}
