/*
 * Supplies an application's name, publisher, version and build configuration, and derives its
 * per-user data folder from them. It also owns the Configuration that Init builds. The identity
 * properties are virtual and by default read Windows Forms application metadata or assembly
 * attributes, so a subclass can override any of them and the path follows.
 * FullUserApplicationDataPath is recomputed on every read from the special folder, the cleaned
 * publisher name and the cleaned application name.
 */
using System;
using System.IO;
using Seltalia.Util.LogSystem;
using Seltalia.Util.IO;
using System.Windows.Forms;
using System.Reflection;
using Seltalia.Util.Reflection;

namespace Seltalia.Util.Configuration
{
    public class ApplicationData
    {
        /// <summary>
        /// Set by Init; a second Init throws, and Config stays null until the first.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// The base path of the platform-depenent user data area.
        /// </summary>
        public virtual Environment.SpecialFolder BaseDataFolder
        {
            get { return Environment.SpecialFolder.ApplicationData; }
        }

        public virtual bool IncludePublisherInApplicationPath
        {
            get { return true; }
        }

        public virtual string ApplicationPathName
        {
            // IOUtil replaces or drops invalid path characters so the name works as a single
            // folder.
            get { return IOUtil.GetCleanedPathComponent(this.ApplicationName); }
        }

        public virtual string PublisherName
        {
            get { return Application.CompanyName; }
        }

        public virtual string PublisherPathName
        {
            get { return IOUtil.GetCleanedPathComponent(this.PublisherName); }
        }

        public virtual string ApplicationName
        {
            get { return Application.ProductName; }
        }

        public virtual string ApplicationVersion
        {
            get { return Application.ProductVersion; }
        }

        public virtual string ApplicationConfiguration
        {
            get
            {
                // Returns null when the assembly carries no such attribute.
                var conf = AssemblyTools.GetAssemblyAttribute<AssemblyConfigurationAttribute>();

                if (conf == null)
                    return null;

                return conf.Configuration;
            }
        }

        public virtual string ApplicationInformationalVersion
        {
            get
            {
                var conf = AssemblyTools.GetAssemblyAttribute<AssemblyInformationalVersionAttribute>();

                if (conf == null)
                    return null;

                return conf.InformationalVersion;
            }
        }

        [Obsolete("Use FullUserApplicationDataPath instead")]
        public string FullApplicationPath
        {
            get
            {
                return FullUserApplicationDataPath;
            }
        }

        /// <summary>
        /// The path to the platform-dependent user application data path.
        /// </summary>
        public string FullUserApplicationDataPath
        {
            get
            {
                string p = Environment.GetFolderPath(this.BaseDataFolder);

                // The publisher folder is skipped when excluded or empty, giving for example
                // AppData/Publisher/App or AppData/App.
                if (IncludePublisherInApplicationPath && PublisherPathName != null && PublisherPathName.Length > 0)
                    p = Path.Combine(p, PublisherPathName);

                p = Path.Combine(p, ApplicationPathName);

                return p;
            }
        }

        public Configuration Config { get; private set; }

        /// <summary>
        /// Has to be called in the constructor => abstract content access
        /// </summary>
        public virtual void Init(string mainConfig, string userConfig)
        {
            if (initialized)
                throw new InvalidOperationException("ApplicationData object already initialized");
            
            // Both file names pass straight to Configuration, which decides how they are read.
            this.Config = new Configuration(mainConfig, userConfig);

            this.initialized = true;
        }
    }
}
