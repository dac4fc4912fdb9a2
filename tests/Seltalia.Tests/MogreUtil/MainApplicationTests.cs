/*
 * Tests MainApplication.Run twice. Without a data folder, Run must stop before it creates the
 * form, the renderer, the configuration or the mode proxy. With a data folder and a windowed
 * config, a mode must run three frames, close the form, and leave the configuration saved. Each
 * test instance points TestAppData.Dir at a fresh temp folder. Dispose restores the working
 * directory, moves hidden data folders back, deletes the directories the test created, and removes
 * the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Seltalia.MogreUtil.Application;
using Seltalia.Util.Configuration;
using Seltalia.Util.Text;
using Xunit;

namespace Seltalia.Tests.MogreUtil
{
    [CollectionDefinition("MainApplication", DisableParallelization = true)]
    public class MainApplicationCollection { }

    // Run changes the working directory and looks for the data folder beside the test binaries,
    // so these tests run alone and put everything back afterwards.
    [Collection("MainApplication")]
    public class MainApplicationTests : IDisposable
    {
        readonly string cwd = Environment.CurrentDirectory;
        /// <summary>
        /// The GUID makes the folder unique to each test-class instance.
        /// </summary>
        readonly string appDir = Path.Combine(Path.GetTempPath(), "t011-app-" + Guid.NewGuid().ToString("N"));
        readonly List<string> created = new List<string>();
        /// <summary>
        /// Each pair maps a data folder's own path to the name it was moved to.
        /// </summary>
        readonly List<KeyValuePair<string, string>> hidden = new List<KeyValuePair<string, string>>();

        public MainApplicationTests()
        {
            // Dir is static and shared by every TestAppData subclass, so each test's constructor
            // sets it again.
            TestAppData.Dir = appDir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            foreach (var p in hidden)
                Directory.Move(p.Value, p.Key);
            // Reversing the list deletes later-made trees before earlier ones.
            created.Reverse();
            foreach (var d in created)
                if (Directory.Exists(d)) Directory.Delete(d, true);
            if (Directory.Exists(appDir)) Directory.Delete(appDir, true);
        }

        static string BaseDir { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }

        /// <summary>
        /// An existing directory returns early and is never recorded, so it is never deleted.
        /// Otherwise top climbs to the highest missing ancestor. For example, if BaseDir exists but
        /// data does not, BaseDir/data/shared records BaseDir/data, so one delete removes all of
        /// it.
        /// </summary>
        void EnsureDirectory(string dir)
        {
            if (Directory.Exists(dir)) return;
            var top = dir;
            while (!Directory.Exists(Path.GetDirectoryName(top))) top = Path.GetDirectoryName(top);
            Directory.CreateDirectory(dir);
            created.Add(top);
        }

        string Log()
        {
            var f = Path.Combine(appDir, "log.txt");
            // The fallback text lets assertion messages show something when no log was written.
            return File.Exists(f) ? File.ReadAllText(f) : "(no log)";
        }

        public class TestAppData : GameApplicationData
        {
            public static string Dir;
            public override string ApplicationName { get { return "MogreUtilTest"; } }
            public override bool IncludePublisherInApplicationPath { get { return false; } }
            public override string ApplicationPathName { get { return Dir; } }
        }
        // MainApplication allows one instance per closed type, so each test has its own data type.
        public class NoDataAppData : TestAppData { }
        public class RunAppData : TestAppData { }

        class ClosingMode : Mode
        {
            public int Frames;
            public bool Entered, Left, Disposed;
            public Func<MainApplication<RunAppData, ModeProxy, Localization>> App;
            public ClosingMode(ModeProxy proxy) : base(proxy) { }
            protected override void Enter() { Entered = true; }
            protected override void Leave() { Left = true; }
            public override void Update(long time)
            {
                Frames++;
                // On the third update the mode stores a config key and closes the form; past 500
                // updates it calls Close on the application instead.
                if (Frames == 3)
                {
                    App().Config["Test.savedByRun"] = "yes";
                    App().MainForm.Close();
                }
                else if (Frames > 500)
                    App().Close();
            }
            public override void Dispose() { Disposed = true; }
        }

        [Fact]
        public void WithoutDataFolderRunStopsBeforeAWindowOpens()
        {
            // Data folders both beside the binaries and one level up are moved aside, so Run finds
            // neither.
            foreach (var d in new[] { Path.Combine(BaseDir, "data"), Path.Combine(Path.GetDirectoryName(BaseDir), "data") })
                if (Directory.Exists(d))
                {
                    Directory.Move(d, d + ".hidden-by-test");
                    hidden.Add(new KeyValuePair<string, string>(d, d + ".hidden-by-test"));
                }

            bool proxyCreated = false, configLoaded = false;
            // The proxy factory records whether it was called, and the localization factory
            // returns null.
            var app = new MainApplication<NoDataAppData, ModeProxy, Localization>(() => new NoDataAppData(), () => { proxyCreated = true; return new ModeProxy(); }, lang => null, new string[0]);
            app.ConfigurationLoaded += (s, e) => configLoaded = true;
            app.Run();

            Assert.Null(app.MainForm);
            Assert.Null(app.Ogre);
            Assert.False(configLoaded);
            Assert.False(proxyCreated);
            Assert.False(File.Exists(Path.Combine(appDir, "config.cfg")));
            Assert.Contains("Data directory 'data' not found", Log());
        }

        [Fact]
        public void RunsFramesUntilTheFormClosesAndSavesTheConfiguration()
        {
            EnsureDirectory(Path.Combine(BaseDir, "data", "shared"));
            // the renderer's plugins are looked up beside the binaries
            EnsureDirectory(Path.Combine(BaseDir, "dlls"));
            Directory.CreateDirectory(appDir);
            // The config turns fullscreen off and sets a 640 x 480 framebuffer.
            File.WriteAllText(Path.Combine(appDir, "config.cfg"), "Graphic.fullscreen = false\nGraphic.Framebuffer.resolution = 640 x 480\n");

            MainApplication<RunAppData, ModeProxy, Localization> app = null;
            ClosingMode mode = null;
            bool formShown = false;
            app = new MainApplication<RunAppData, ModeProxy, Localization>(() => new RunAppData(), () =>
            {
                var proxy = new ModeProxy();
                // The App lambda reads app only when called, after the constructor has assigned
                // it.
                proxy.AddMode(mode = new ClosingMode(proxy) { App = () => app });
                proxy.SetMode<ClosingMode>();
                return proxy;
            }, lang => null, new string[0]);
            app.SharedResourceGroupLoaded += (s, e) => formShown = app.MainForm.Visible;
            app.Run();

            Assert.True(mode != null, Log());
            Assert.True(formShown, Log());
            // Exactly three frames shows that the loop ended with the form closed at frame 3, not
            // through the 500-frame fallback.
            Assert.Equal(3, mode.Frames);
            Assert.True(mode.Entered);
            Assert.True(mode.Left);
            Assert.True(mode.Disposed);
            Assert.True(app.MainForm.IsDisposed);
            var saved = File.ReadAllText(Path.Combine(appDir, "config.cfg"));
            Assert.Contains("Test.savedByRun", saved);
            Assert.Contains("Graphic.fullscreen", saved);
        }
    }
}
