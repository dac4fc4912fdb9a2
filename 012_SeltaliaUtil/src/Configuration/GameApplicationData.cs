/*
 * Adds a game's settings, localization and save folder to the application data. Init(locFactory)
 * creates the Configuration from a default file in the parent of the current directory and a user
 * file in the user data folder. It then registers each setting in InitConfig, writes the user file
 * if it is missing, and loads localization. Every setting pairs a backing field, filled only by
 * the callback InitConfig registers, with a property whose setter writes through a typed accessor
 * into Config and never touches the field directly. Resolutions are stored as text such as "1024 x
 * 768" through a custom parser and serializer.
 */
using System;
using Seltalia.Util.Text;
using System.IO;
using System.Drawing;
using Seltalia.Util.Calculation;
using Seltalia.Util.LogSystem;
using System.Windows.Forms;

namespace Seltalia.Util.Configuration
{
    public class GameApplicationData : ApplicationData
    {
        #region initialization

        /// <summary>
        /// Has to be called in the constructor => abstract content access
        /// </summary>
        public void Init(Func<string, Localization> locFactory)
        {
            // FullApplicationPath is the obsolete alias of FullUserApplicationDataPath; the user
            // file name comes from the overridable ConfigFilename.
            string path = Path.Combine(this.FullApplicationPath, this.ConfigFilename);

            // Calls the base overload directly because this class's override of Init(string,
            // string) throws.
            base.Init(Path.Combine(Directory.GetParent(Environment.CurrentDirectory).FullName, "default-config.cfg"), path);

            // Needs Config, so it must follow base.Init.
            this.InitConfig();

            try
            {
                // A failed first save is only logged as a warning, and startup continues.
                if (!File.Exists(path))
                    this.Config.Save();
            }
            catch (Exception e)
            {
                Logging.Warn(e);
            }

            // With a null factory, Loc stays null and WindowTitle falls back to ApplicationName.
            if (locFactory != null)
                this.InitializeLocalization(locFactory);
        }

        protected virtual string ConfigFilename
        {
            get
            {
                return "config.cfg";
            }
        }

        /// <summary>
        /// Blocks the two-path overload, so the configuration is only set up through
        /// Init(locFactory).
        /// </summary>
        public override void Init(string mainConfig, string userConfig)
        {
            throw new InvalidOperationException();
        }

        #endregion

        #region localization

        public Localization Loc { get; private set; }

        public void InitializeLocalization(Func<string, Localization> locFactory)
        {
            // Relative to the current directory; each language lives in
            // localization/<lang>/texts-<lang>.csv.
            string localizationPath = "localization";

            // The configured language is kept only if its text file exists. Otherwise the first
            // subdirectory holding a matching file wins; for example, localization/de/texts-de.csv
            // sets "de". If none matches, the language stays unchanged and the factory is still
            // called with it.
            if (this.Misc_language == null || this.Misc_language.Length == 0 || !File.Exists(Path.Combine(Path.Combine(localizationPath, this.Misc_language), "texts-" + Misc_language + ".csv")))
            {
                try
                {
                    foreach (string dir in Directory.GetDirectories(localizationPath))
                    {
                        if (File.Exists(Path.Combine(dir, "texts-" + Path.GetFileName(dir) + ".csv")))
                        {
                            // Goes through the property setter, so the chosen language is written
                            // to Config rather than to the field.
                            this.Misc_language = Path.GetFileName(dir);
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A missing localization folder lands here and leaves Loc unset.
                    Logging.Error(e, "Localization init failed.");
                    return;
                }
            }

            try
            {
                // The factory may return null, in which case Loc is null and nothing is loaded.
                this.Loc = locFactory(this.Misc_language);

                if (this.Loc != null)
                {
                    Logging.Info("Localization '{0}'", this.Misc_language);
                    this.Loc.Load(Path.Combine(Path.Combine(localizationPath, this.Misc_language), "texts-" + Misc_language + ".csv"));
                }
            }
            catch (Exception e)
            {
                // Errors from the factory or from Load are logged and swallowed; if Load throws,
                // Loc is already assigned.
                Logging.Error(e);
            }
        }

        #endregion

        public virtual string WindowTitle
        {
            // Reads the window_title key from the loaded localization.
            get { return this.Loc == null ? this.ApplicationName : this.Loc["window_title"]; }
        }

        public virtual string SavegamePath
        {
            // Savegames live in a subfolder of the user data folder.
            get { return Path.Combine(this.FullApplicationPath, "savegames"); }
        }

        #region config stuff

        // properties
        private Size _Debug_Console_size;
        private Point _Debug_Console_position;
        private bool _Graphic_fullscreen;
        private Point _Graphic_Window_position;
        private Size _Graphic_Window_size;
        private Tuple<uint, uint> _Graphic_Framebuffer_resolution;
        private int _Graphic_Framebuffer_colorDepth;
        private int _Graphic_Framebuffer_fsaa;
        private bool _Graphic_vsync;
        private string _Graphic_Texture_resolution;
        private int _Misc_frameSleep;
        private int _Misc_frameLimit;
        private uint _Misc_processorAffinity;
        private string _Misc_language;
        private bool _Audio_enabled;
        private float _Audio_Volume_master;
        private float _Audio_Volume_music;
        private float _Audio_Volume_ambient;
        private float _Audio_Volume_effect;

        /// <summary>
        /// Registers each setting key with a callback that reads it with a default and stores it in
        /// its backing field. The key strings here must match those used by the property setters
        /// below.
        /// </summary>
        protected virtual void InitConfig()
        {
            // The default console spans the working area's width and is 400 pixels tall, at its
            // bottom edge.
            Config.Init("Debug.Console.size", k => _Debug_Console_size = Size.Get(k, new System.Drawing.Size(SystemInformation.WorkingArea.Width, 400)));
            Config.Init("Debug.Console.position", k => _Debug_Console_position = Point.Get(k, new System.Drawing.Point(0, SystemInformation.WorkingArea.Height - 400)));
            Config.Init("Graphic.fullscreen", k => _Graphic_fullscreen = Bool.Get(k, true));
            Config.Init("Graphic.Framebuffer.resolution", k => _Graphic_Framebuffer_resolution = Resolution.Get(k, new Tuple<UInt32, UInt32>(1024, 768)));
            Config.Init("Graphic.Framebuffer.colorDepth", k => _Graphic_Framebuffer_colorDepth = Int.Get(k, 32));
            // A width or height of 0 is replaced: fullscreen takes the primary monitor size,
            // windowed the maximized window size. This reads the resolution and fullscreen values,
            // so it stays after their registrations, and it writes back through the setter into
            // Config.
            if (this.Graphic_Framebuffer_width == 0 || this.Graphic_Framebuffer_height == 0)
            {
                if (this.Graphic_fullscreen)
                    this.Graphic_Framebuffer_resolution = new Tuple<uint, uint>(
                        (uint)SystemInformation.PrimaryMonitorSize.Width,
                        (uint)SystemInformation.PrimaryMonitorSize.Height);
                else
                    this.Graphic_Framebuffer_resolution = SystemInformation.PrimaryMonitorMaximizedWindowSize.ToResolution();
            }

            // Empty position and size are the window defaults.
            Config.Init("Graphic.Window.position", k => _Graphic_Window_position = Point.Get(k, System.Drawing.Point.Empty));
            Config.Init("Graphic.Window.size", k => _Graphic_Window_size = Size.Get(k, System.Drawing.Size.Empty));
            Config.Init("Graphic.Framebuffer.fsaa", k => _Graphic_Framebuffer_fsaa = Int.Get(k, 0));
            Config.Init("Graphic.vsync", k => _Graphic_vsync = Bool.Get(k, false));
            Config.Init("Graphic.Texture.resolution", k => _Graphic_Texture_resolution = String.Get(k, "hi"));
            Config.Init("Misc.frameSleep", k => _Misc_frameSleep = Int.Get(k, 0));
            Config.Init("Misc.frameLimit", k => _Misc_frameLimit = Int.Get(k, 300));
            Config.Init("Misc.processorAffinity", k => _Misc_processorAffinity = UInt.Get(k, 0));
            // An empty language lets InitializeLocalization pick the first available one.
            Config.Init("Misc.language", k => _Misc_language = String.Get(k, string.Empty));
            Config.Init("Audio.enabled", k => _Audio_enabled = Bool.Get(k, true));
            Config.Init("Audio.Volume.master", k => _Audio_Volume_master = Float.Get(k, 0.5f));
            Config.Init("Audio.Volume.music", k => _Audio_Volume_music = Float.Get(k, 0.5f));
            Config.Init("Audio.Volume.ambient", k => _Audio_Volume_ambient = Float.Get(k, 0.5f));
            Config.Init("Audio.Volume.effect", k => _Audio_Volume_effect = Float.Get(k, 1.0f));
        }
        #endregion
        #region config property access
        public System.Drawing.Size Debug_Console_size
        {
            get { return _Debug_Console_size; }
            set { this.Size["Debug.Console.size"] = value; }
        }

        public System.Drawing.Point Debug_Console_position
        {
            get { return _Debug_Console_position; }
            set { this.Point["Debug.Console.position"] = value; }
        }

        public bool Graphic_fullscreen
        {
            get { return _Graphic_fullscreen; }
            set { this.Bool["Graphic.fullscreen"] = value; }
        }

        public System.Drawing.Point Graphic_Window_position
        {
            get { return _Graphic_Window_position; }
            set { this.Point["Graphic.Window.position"] = value; }
        }

        public System.Drawing.Size Graphic_Window_size
        {
            get { return _Graphic_Window_size; }
            set { this.Size["Graphic.Window.size"] = value; }
        }

        public Tuple<uint, uint> Graphic_Framebuffer_resolution
        {
            get { return _Graphic_Framebuffer_resolution; }
            set { this.Resolution["Graphic.Framebuffer.resolution"] = value; }
        }

        /// <summary>
        /// Width and height read the backing tuple, so they throw while the resolution is unset.
        /// </summary>
        public uint Graphic_Framebuffer_width
        {
            get { return _Graphic_Framebuffer_resolution.Item1; }
        }

        public uint Graphic_Framebuffer_height
        {
            get { return _Graphic_Framebuffer_resolution.Item2; }
        }

        public int Graphic_Framebuffer_colorDepth
        {
            get { return _Graphic_Framebuffer_colorDepth; }
            set { this.Int["Graphic.Framebuffer.colorDepth"] = value; }
        }

        public int Graphic_Framebuffer_fsaa
        {
            get { return _Graphic_Framebuffer_fsaa; }
            set { this.Int["Graphic.Framebuffer.fsaa"] = value; }
        }

        public bool Graphic_vsync
        {
            get { return _Graphic_vsync; }
            set { this.Bool["Graphic.vsync"] = value; }
        }

        public string Graphic_Texture_resolution
        {
            get { return _Graphic_Texture_resolution; }
            set { this.String["Graphic.Texture.resolution"] = value; }
        }

        public int Misc_frameSleep
        {
            get { return _Misc_frameSleep; }
            set { this.Int["Misc.frameSleep"] = value; }
        }

        public int Misc_frameLimit
        {
            get { return _Misc_frameLimit; }
            set { this.Int["Misc.frameLimit"] = value; }
        }

        public uint Misc_processorAffinity
        {
            get { return _Misc_processorAffinity; }
            set { this.UInt["Misc.processorAffinity"] = value; }
        }

        public string Misc_language
        {
            get { return _Misc_language; }
            set { this.String["Misc.language"] = value; }
        }
        public bool Audio_enabled
        {
            get { return _Audio_enabled; }
            set { this.Bool["Audio.enabled"] = value; }
        }

        public float Audio_Volume_master
        {
            get { return _Audio_Volume_master; }
            // Volume setters pass the value through MathHelper.MinMax with bounds 0 and 1 before
            // storing it.
            set { this.Float["Audio.Volume.master"] = MathHelper.MinMax(0.0f, value, 1.0f); }
        }
        /// <summary>
        /// The only virtual volume property, so a subclass can override the music volume alone.
        /// </summary>
        public virtual float Audio_Volume_music
        {
            get
            {
                return _Audio_Volume_music;
            }
            set
            {
                this.Float["Audio.Volume.music"] = MathHelper.MinMax(0.0f, value, 1.0f);
            }
        }

        public float Audio_Volume_ambient
        {
            get { return _Audio_Volume_ambient; }
            set { this.Float["Audio.Volume.ambient"] = MathHelper.MinMax(0.0f, value, 1.0f); }
        }

        public float Audio_Volume_effect
        {
            get { return _Audio_Volume_effect; }
            set { this.Float["Audio.Volume.effect"] = MathHelper.MinMax(0.0f, value, 1.0f); }
        }

        #endregion

        #region typed config access

        /// <summary>
        /// Config itself is returned, so Configuration implements the string accessor.
        /// </summary>
        public IConfigurationTypeAccessor<string> String
        {
            get { return this.Config; }
        }

        public IConfigurationTypeAccessor<int> Int
        {
            get { return this.Config.Int; }
        }

        public IConfigurationTypeAccessor<uint> UInt
        {
            get { return this.Config.UInt; }
        }

        public IConfigurationTypeAccessor<float> Float
        {
            get { return this.Config.Float; }
        }

        public IConfigurationTypeAccessor<bool> Bool
        {
            get { return this.Config.Bool; }
        }

        public IConfigurationTypeAccessor<System.Drawing.Point> Point
        {
            get { return this.Config.Point; }
        }

        public IConfigurationTypeAccessor<System.Drawing.Size> Size
        {
            get { return this.Config.Size; }
        }

        public IConfigurationTypeAccessor<Tuple<uint, uint>> Resolution
        {
            // Builds a new accessor on each access, pairing Config with the parser and serializer
            // below.
            get { return this.Config.As<Tuple<uint, uint>>(this.ResolutionParser, this.ResolutionSerializer); }
        }

        private Tuple<uint, uint> ResolutionParser(string input)
        {
            // Accepts "1920 x 1080", "1920x1080" or "1920,1080"; fewer than two numbers throws
            // IndexOutOfRangeException, and non-numeric text throws FormatException.
            string[] parts = input.Split(new char[] { 'x', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return new Tuple<uint, uint>(uint.Parse(parts[0]), uint.Parse(parts[1]));
        }

        private string ResolutionSerializer(Tuple<uint, uint> resolution)
        {
            // Writes "1024 x 768", which ResolutionParser reads back.
            return resolution.Item1 + " x " + resolution.Item2;
        }

        #endregion
    }
}
