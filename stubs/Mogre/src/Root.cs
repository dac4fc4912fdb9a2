// Stand-in for the Mogre renderer (not the real library): the root object; render systems, windows, scene managers and the frame loop (nothing drawn).
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace Mogre
{
    public partial class Root : IDisposable
    {
        readonly Dictionary<string, SceneManager> sceneManagers = new Dictionary<string, SceneManager>();
        /// <summary>
        /// Two fixed render systems are offered whatever plugins are loaded, while Ogre lists only
        /// those that loaded plugins provide.
        /// </summary>
        readonly RenderSystemList renderers = new RenderSystemList { new RenderSystem("Direct3D9 Rendering Subsystem"), new RenderSystem("OpenGL Rendering Subsystem") };
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly List<RenderWindow> windows = new List<RenderWindow>();
        double lastFrame = -1;
        static int smCounter;
        public Root() : this("plugins.cfg", "ogre.cfg", "Ogre.log") { }
        /// <summary>
        /// The plugin is ignored here, while Ogre loads the named plugin library.
        /// </summary>
        public void LoadPlugin(string pluginName) { }
        public RenderSystemList GetAvailableRenderers() { return renderers; }
        public RenderSystem RenderSystem { get; set; }
        public bool IsInitialised { get; private set; }
        public RenderWindow AutoCreatedWindow { get; private set; }
        public uint NextFrameNumber { get; private set; }
        public RenderWindow Initialise(bool autoCreateWindow, string windowTitle = "OGRE Render Window", string customCapabilitiesConfig = "")
        {
            // With no render system chosen this stub takes the first listed one, while Ogre throws
            // because none has been selected.
            if (RenderSystem == null) RenderSystem = renderers[0];
            IsInitialised = true;
            if (OverlayManager.Singleton == null) new OverlayManager();
            if (!autoCreateWindow) return null;
            var opts = RenderSystem.GetConfigOptions();
            uint w = 800, h = 600;
            ParseMode(opts["Video Mode"].currentValue, ref w, ref h);
            return AutoCreatedWindow = CreateRenderWindow(windowTitle, w, h, opts["Full Screen"].currentValue == "Yes");
        }
        static void ParseMode(string s, ref uint w, ref uint h)
        {
            var p = (s ?? "").Split(new[] { 'x', '@', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            uint a, b;
            if (p.Length >= 2 && uint.TryParse(p[0], out a) && uint.TryParse(p[1], out b)) { w = a; h = b; }
        }
        public RenderWindow CreateRenderWindow(string name, uint width, uint height, bool fullScreen, NameValuePairList miscParams = null)
        {
            var w = new RenderWindow(name, width, height, fullScreen, miscParams);
            windows.Add(w);
            return w;
        }
        public SceneManager CreateSceneManager(string typeName) { return CreateSceneManager(typeName, "SceneManagerInstance" + (++smCounter)); }
        public SceneManager CreateSceneManager(string typeName, string instanceName)
        {
            if (sceneManagers.ContainsKey(instanceName)) throw new OgreException("SceneManager instance called '" + instanceName + "' already exists");
            var sm = new SceneManager(instanceName, typeName);
            sceneManagers[instanceName] = sm;
            return sm;
        }
        /// <summary>
        /// The type mask is ignored and the default scene manager type is always used, while Ogre
        /// picks a factory that matches the mask.
        /// </summary>
        public SceneManager CreateSceneManager(SceneType typeMask) { return CreateSceneManager("DefaultSceneManager"); }
        public SceneManager CreateSceneManager(SceneType typeMask, string instanceName) { return CreateSceneManager("DefaultSceneManager", instanceName); }
        public void DestroySceneManager(SceneManager sm) { if (sm != null) { sceneManagers.Remove(sm.Name); sm.ClearScene(); } }
        public SceneManagerEnumerator.SceneManagerIterator GetSceneManagerIterator() { return new SceneManagerEnumerator.SceneManagerIterator(sceneManagers.Values); }
        public void ClearEventTimes() { lastFrame = -1; }
        public bool RenderOneFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            float dt = lastFrame < 0 ? 0 : (float)(now - lastFrame);
            lastFrame = now;
            var evt = new FrameEvent { timeSinceLastFrame = dt, timeSinceLastEvent = dt };
            // Particles and windows are still updated when a frame listener returns false, while
            // Ogre stops the frame at that point and renders nothing.
            bool go = RaiseFrameStarted(evt);
            foreach (var sm in new List<SceneManager>(sceneManagers.Values)) sm.UpdateParticles(dt);
            foreach (var w in windows.ToArray()) w.Update();
            NextFrameNumber++;
            return go;
        }
        /// <summary>
        /// The given time is ignored and the stub's own clock is used, while Ogre passes the given
        /// time to its frame events.
        /// </summary>
        public bool RenderOneFrame(float timeSinceLastFrame) { return RenderOneFrame(); }
        bool stop;
        /// <summary>
        /// Shutdown does nothing here, while Ogre shuts down the render system.
        /// </summary>
        public void Shutdown() { }
        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }
    public partial class SceneManagerEnumerator
    {
        public partial class SceneManagerIterator : MapIterator<SceneManager> { internal SceneManagerIterator(IEnumerable<SceneManager> s) : base(s) { } }
    }
    public partial class NameValuePairList : Dictionary<string, string>, IDisposable
    {
        public NameValuePairList ReadOnlyInstance { get { return this; } }
        public void Dispose() { }
    }
    public partial class ConfigOption
    {
        public string name, currentValue;
        public StringVector possibleValues = new StringVector();
        public bool immutable;
    }
    public partial class ConfigOptionMap : Dictionary<string, ConfigOption> { }
    public partial class RenderSystemList : List<RenderSystem> { }
    public partial class RenderSystem
    {
        readonly ConfigOptionMap options = new ConfigOptionMap();
        public RenderSystem(string name)
        {
            Name = name;
            var modes = new ConfigOption { name = "Video Mode", currentValue = "800 x 600 @ 32-bit colour" };
            foreach (var depth in new[] { 16, 32 })
                foreach (var m in new[] { "800 x 600", "1024 x 768", "1280 x 720", "1280 x 800", "1280 x 1024", "1366 x 768", "1440 x 900", "1600 x 900", "1680 x 1050", "1920 x 1080", "1920 x 1200" })
                    modes.possibleValues.Add(m + " @ " + depth + "-bit colour");
            options[modes.name] = modes;
            Add("Full Screen", "No", "Yes", "No");
            Add("VSync", "No", "Yes", "No");
            Add("FSAA", "0", "0", "2", "4");
            Add("Rendering Device", "Stand-in");
        }
        void Add(string n, string cur, params string[] vals) { var o = new ConfigOption { name = n, currentValue = cur }; o.possibleValues.AddRange(vals.Length > 0 ? vals : new[] { cur }); options[n] = o; }
        public string Name { get; private set; }
        public ConfigOptionMap GetConfigOptions() { return options; }
        public void SetConfigOption(string name, string value)
        {
            ConfigOption o;
            if (!options.TryGetValue(name, out o)) throw new OgreException("Option named '" + name + "' does not exist.");
            o.currentValue = value;
        }
    }
}
