/*
 * Hosts a single Mogre render setup inside a WinForms form. The private constructor is reached
 * only through InitInstance. It loads the release plugins, selects Direct3D9 and negotiates a
 * video mode, falling back to windowed mode and clamping to the screen when needed. It then
 * initialises Root without a window. FinishInit must follow to create the render window on the
 * form's handle, and the viewport, camera, screenshot and frame members rely on that window.
 * Resource groups are built from a folder, its .dat and .zip archives and optionally its
 * subfolders, filtered by a texture-resolution tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mogre;
using Composition = Mogre.CompositorInstance.Listener;
using Seltalia.Util;
using Seltalia.Util.Configuration;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;

namespace Seltalia.MogreUtil.Application
{
	public class Ogre : IDisposable
	{
		/// <summary>
		/// Raised by ActivateCamera when viewport 0 is first created and whenever it switches to a
		/// different camera; re-activating the current camera raises nothing.
		/// </summary>
		public event EventHandler<CameraChangedEventArgs> CameraChanged;
		
		/// <summary>
		/// Width divided by height of the final negotiated framebuffer, e.g. 1920 x 1080 gives
		/// 1.7777778.
		/// </summary>
		public float FramebufferAspectRatio
		{
			get
			{
				return this.framebufferAspectRatio;
			}
		}
        
		public uint FramebufferWidth
		{
			get
			{
				return this.w;
			}
		}

		public uint FramebufferHeight
		{
			get
			{
				return this.h;
			}
		}

		#region Member variables

		private Root root = null;
		private RenderWindow window = null;
		private string compositorName = null;
		private GameApplicationData appData = null;
		private float framebufferAspectRatio;
		private uint w;
		private uint h;
		/// <summary>
		/// Set by InitInstance and not reset by Dispose, so a second InitInstance in the same
		/// process throws.
		/// </summary>
		private static Ogre instance = null;

		#endregion Member variables

		/// <summary>
		/// Throws InvalidOperationException if an instance already exists, so there is at most one
		/// Ogre per process.
		/// </summary>
		internal static Ogre InitInstance(Form form, GameApplicationData appData)
		{
			if (instance != null)
				throw new InvalidOperationException();
			return instance = new Ogre(form, appData);
		}

		#region Constructors and member-init

		/// <summary>
		/// Captured from form.Handle in the constructor and handed to Ogre in FinishInit as
		/// externalWindowHandle, so Ogre renders into the form.
		/// </summary>
		private IntPtr hWnd;
		private Form form;

		private Ogre(Form form, GameApplicationData appData)
		{
            this.form = form;

			if (this.root != null)
				throw new InvalidOperationException("Can only instanciate Ogre once!");

			this.appData = appData;

			hWnd = form.Handle;

			// store framebuffer specification for fast-access
			w = appData.Graphic_Framebuffer_resolution.Item1;
			h = appData.Graphic_Framebuffer_resolution.Item2;
			// The ratio is taken from the requested resolution here; w, h and this ratio are set
			// again below after the mode search and window clamping.
			framebufferAspectRatio = (float)FramebufferWidth /
				(float)FramebufferHeight;

			// add log types
			LogManager newLog = new LogManager();
			// Made the default log with debugger output off and file output suppressed, so Ogre's
			// messages reach the application log only through newLog_MessageLogged.
			newLog.CreateLog("default", true, false, true);
			newLog.DefaultLog.MessageLogged += new LogListener.MessageLoggedHandler(newLog_MessageLogged);

			try
			{
				// Devices are enumerated only to log their names and memory sizes. Any failure is
				// logged as a warning and startup continues.
				var devices = MogreHelper.GetVideoDeviceDescriptions();
				long largestDevice = -1;
				if (devices != null)
				{
					foreach(var device in devices)
					{
						if (largestDevice < device.Item2)
							largestDevice = device.Item2;

						Logging.Info("Device '{0}', {1}", device.Item1, TextUtil.PrettyBytes(device.Item2));
					}
				}
			}
			catch (Exception ex)
			{
				Logging.Warn(ex);
			}
			
			// init Mogre stuff!
			root = new Root(String.Empty, String.Empty, String.Empty);
			
			// we have to load rendersystem and plugins manually since
			// debug build names are different than on rel (_d)

			// The application's base folder is the executable's folder, also when a host process loads it (tests).
			String path = AppDomain.CurrentDomain.BaseDirectory;
			// Throws if the "dlls" folder under the base directory is missing. Files ending in
			// "_d.dll" (any case) are skipped, and the rest are loaded by the relative path
			// "dlls/<name>".
			String[] plugFiles = Directory.GetFiles(Path.Combine(path, "dlls"), "*.dll", SearchOption.TopDirectoryOnly);
			foreach (String plugName in plugFiles)
				if (!plugName.ToLower().EndsWith("_d.dll"))
					root.LoadPlugin("dlls/" + Path.GetFileName(plugName));

			// set render system to only use DX9 at the moment
			{
				// The renderer is matched by its exact name string. If no match is found,
				// construction fails with ApplicationException.
				bool b = false;
				foreach (RenderSystem rs in this.root.GetAvailableRenderers())
				{
					if (rs.Name == "Direct3D9 Rendering Subsystem")
					{
						root.RenderSystem = rs;
						b = true;
						break;
					}
				}
				if (!b)
					throw new ApplicationException("Render system 'Direct3D9 Rendering Subsystem' not found");
			}

			{
				try
				{
					// Every render-system option and its possible values are written to the log.
					// An enumeration failure is logged and ends construction.
					var map = root.RenderSystem.GetConfigOptions();
					foreach(var pair in map)
					{
						Logging.Info("== " + pair.Key + " ==");
						Logging.Info("Immutable: " + pair.Value.immutable);
						var values = pair.Value.possibleValues;
						int cn = values.Count;
						for(int i = 0; i < cn; ++i)
							Logging.Info("* " + values[i]);
					}
				}
				catch (Exception e)
				{
					Logging.Error(e, "Error while enumerating configuration map");
					throw e;
				}

				// verify that the requested resolution can be found in the video mode table
				if (appData.Graphic_fullscreen && !EnsureDeviceSupportedResolution(appData.Graphic_Framebuffer_colorDepth))
				{
					// 32-bit requests retry at 16-bit, and 16-bit requests retry at 32-bit. Any
					// other depth gets no retry. A successful retry also rewrites the colour depth
					// stored in appData.
					bool found = false;
					bool tryOtherColorDepth = (appData.Graphic_Framebuffer_colorDepth == 32);
					bool tryHigherColorDepth = (appData.Graphic_Framebuffer_colorDepth == 16);

					// try 32->16 or 16->32
					if(!found)
						if (tryOtherColorDepth)
							found |= EnsureDeviceSupportedResolution(16);

					// try only on 32bit mode if that didn't work yet
					if (!found)
						if (tryHigherColorDepth)
							found |= EnsureDeviceSupportedResolution(32);

					// With no usable mode at any tried depth, fullscreen is turned off, which also
					// sends the resolution through the windowed clamp below.
					if(!found)
					{
						Logging.Warn("Couldn't find a proper supported video resolution. Falling back to windowed mode.");
						appData.Graphic_fullscreen = false;
					}
				}

				// verify that the requested resolution fits on the physical display
				if(!appData.Graphic_fullscreen)
				{
					// Each dimension is clamped on its own, so the aspect ratio is not kept. For
					// example, a 4000 x 1200 request against a 2000 x 1500 limit becomes 2000 x
					// 1200.
					uint maxWidth  = (uint)SystemInformation.MaxWindowTrackSize.Width;
					uint maxHeight = (uint)SystemInformation.MaxWindowTrackSize.Height;

					if(maxWidth < appData.Graphic_Framebuffer_width)
						appData.Graphic_Framebuffer_resolution = new Tuple<uint,uint>(maxWidth, appData.Graphic_Framebuffer_height);
					if(maxHeight < appData.Graphic_Framebuffer_height)
						appData.Graphic_Framebuffer_resolution = new Tuple<uint,uint>(appData.Graphic_Framebuffer_width, maxHeight);
				}

				// Recomputed here because EnsureDeviceSupportedResolution or the clamp may have
				// replaced the requested resolution.
				w = appData.Graphic_Framebuffer_resolution.Item1;
				h = appData.Graphic_Framebuffer_resolution.Item2;
				framebufferAspectRatio = (float)FramebufferWidth / (float)FramebufferHeight;

				// The string uses the same "W x H @ D-bit colour" form as the entries of the mode
				// list, so a negotiated mode is passed back as the renderer listed it.
				root.RenderSystem.SetConfigOption("Video Mode", String.Format("{0} x {1} @ {2}-bit colour", appData.Graphic_Framebuffer_resolution.Item1, appData.Graphic_Framebuffer_resolution.Item2, appData.Graphic_Framebuffer_colorDepth));
				root.RenderSystem.SetConfigOption("Full Screen", appData.Graphic_fullscreen ? "Yes" : "No");

				// false means no window is created automatically. FinishInit creates it later on
				// the form's handle.
				root.Initialise(false);

				// filtering options
				MaterialManager.Singleton.SetDefaultTextureFiltering(TextureFilterOptions.TFO_ANISOTROPIC);
				// Sets the default for materials that do not specify their own filtering.
				MaterialManager.Singleton.DefaultAnisotropy = 8;

				// visibility flags
				MovableObject.DefaultVisibilityFlags = 1;
			}
		}

		/// <summary>
		/// Returns true at once, leaving appData unchanged, when the requested size exists at this
		/// depth. Otherwise it picks a substitute among modes of at least 1024 x 768. Closeness of
		/// aspect ratio to the request comes first, then pixel count. On success the choice and the
		/// depth are written back into appData. It returns false when no mode qualifies.
		/// </summary>
		private bool EnsureDeviceSupportedResolution(int bitDepthRestriction)
		{
            // find all "best fitting" video modes

            float requestedAspectRatio = (float)appData.Graphic_Framebuffer_width / (float)appData.Graphic_Framebuffer_height;
            // Holds the requested pixel count, which is compared below against each candidate's
            // width times height.
            ulong requestedPixelAmount = appData.Graphic_Framebuffer_width * appData.Graphic_Framebuffer_height;

            List<float> preferedRatios = new List<float>(3);
		    preferedRatios.Add(1.3333334f);
            preferedRatios.Add(1.6f);
            preferedRatios.Add(1.7777778f);
            // Sorted by distance to the requested ratio, so index 0 is the closest class. For
            // example, a 1280 x 1024 request (1.25) gives the order 4:3 (0.083), 16:10 (0.35),
            // 16:9 (0.53).
            preferedRatios.Sort((v1, v2) => System.Math.Abs(v1 - requestedAspectRatio).CompareTo(System.Math.Abs(v2 - requestedAspectRatio)));
            
            // Starts one past the last index, so the first qualifying mode always takes the
            // "better ratio" branch and becomes best.
            int expectedAspectRatioIndex = preferedRatios.Count;

			uint bestWidth = 0, bestHeight = 0;
			ulong pixelDifference = ulong.MaxValue;
			string best = null;

			ConfigOptionMap map = root.RenderSystem.GetConfigOptions();
			StringVector values = map["Video Mode"].possibleValues;
			// Matches entries such as "1920 x 1080 @ 32-bit colour". A non-matching entry yields
			// empty groups, uint.Parse throws, and the catch below skips that entry.
			Regex regex = new Regex("(\\d+) x (\\d+) @ (\\d+)-bit colour");
			for(int i = 0; i < values.Count; ++i)
			{
				try
				{
                    string s = values[i];

					var match = regex.Match(s);

                    uint width = uint.Parse(match.Groups[1].Value);
					uint height = uint.Parse(match.Groups[2].Value);
					int colorDepth = int.Parse(match.Groups[3].Value);

					if(colorDepth != bitDepthRestriction)
						continue;

                    // resolutions under 1024x768 (800x600, 640x480..) are not allowed for this game
					if(width < 1024 || height < 768)
						continue;

					// Only an exact match returns early. Any smaller or larger mode only competes
					// as a substitute.
					if(width == appData.Graphic_Framebuffer_width && height == appData.Graphic_Framebuffer_height)
						return true;

					// find the prefered aspect ratio setting.
					// generally want to be in favour of the next higher-sized amount
					// take prefered aspect index first!

					float ratioMin = float.PositiveInfinity;
					// Finds the preferred ratio nearest to this mode. On a tie the earlier,
					// better-ranked index is kept because an equal distance is skipped. For
					// example, 1366 x 768 (1.7786) maps to 16:9.
					int aratioIndex = -1;

					for(int j = 0; j < preferedRatios.Count; ++j)
					{
                        float ratioDif = System.Math.Abs(((float)width / (float)height) - preferedRatios[j]);
                        if (ratioDif >= ratioMin)
                            continue;

						ratioMin = ratioDif;
						aratioIndex = j;
					}

					// A mode in a worse ratio class than the current best is ignored, whatever its
					// size.
					if (aratioIndex > expectedAspectRatioIndex)
						continue;

					// A better ratio class replaces the best outright, regardless of pixel count.
					if (aratioIndex < expectedAspectRatioIndex)
					{
						expectedAspectRatioIndex = aratioIndex;
						best = s;
						pixelDifference = width * height;
						bestWidth = width;
						bestHeight = height;
						continue;
					}

					// matching aspect ratio! test pixel amount!
					// the regular case should now be that we prefer
					// increasing the amount to the next higher-sized
					// resolution
					ulong thisPixelDif = width * height;
					// pixelDifference holds the current best's pixel count. A candidate wins if
					// the best is above the request and the candidate is smaller, or if the
					// candidate is larger than the best but does not exceed the request. Take a
					// 1280 x 1024 request (1,310,720 pixels) and 4:3 modes listed as 1024 x 768,
					// 1152 x 864, 1600 x 1200. The best moves to 1152 x 864 (995,328), and 1600 x
					// 1200 (1,920,000) is rejected.
					if (pixelDifference > requestedPixelAmount && thisPixelDif < pixelDifference || pixelDifference < thisPixelDif && thisPixelDif <= requestedPixelAmount)
					{
						pixelDifference = thisPixelDif;
						best = s;
						bestWidth = width;
						bestHeight = height;
					}
				}
				catch (Exception e)
				{
					// An entry that fails to parse is logged and skipped, and the scan continues.
					Logging.Error(e);
				}
			}
			// Null here means no entry at this depth was at least 1024 x 768.
			if (best == null)
			{
				Logging.Warn("No best fitting video mode was found with restricted bit depth {0}", bitDepthRestriction);
				return false;
			}

			Logging.Info("Using video mode {0} instead of the user requested mode {1} x {2} @ {3}",
				best,
				appData.Graphic_Framebuffer_width,
				appData.Graphic_Framebuffer_height,
				appData.Graphic_Framebuffer_colorDepth);

			// The caller reads this tuple back into w and h and into the Video Mode string.
			appData.Graphic_Framebuffer_resolution = new Tuple<uint, uint>(bestWidth, bestHeight);
			appData.Graphic_Framebuffer_colorDepth = bitDepthRestriction;

			return true;
		}

		#endregion Constructors and member-init

		#region Logging / Resource loading / util
		
		/// <summary>
		/// Maps Ogre's three known levels to Debug, Info and Error, each prefixed with "Ogre:". Any
		/// other level is logged as a warning together with the level.
		/// </summary>
		void newLog_MessageLogged(string message, LogMessageLevel lml, bool maskDebug, string logName)
		{
			switch (lml)
			{
                case LogMessageLevel.LML_TRIVIAL:
                    Logging.Debug("Ogre: {0}", message);
                    break;

                case LogMessageLevel.LML_NORMAL:
                    Logging.Info("Ogre: {0}", message);
                    break;

                case LogMessageLevel.LML_CRITICAL:
                    Logging.Error("Ogre: {0}", message);
                    break;

                default:
                    Logging.Warn("Ogre Log message of unknown level '{0}': {1}", lml, message);
                    break;
			}
		}
		#endregion Logging / Resource loading

		/// <summary>
		/// Must run after the constructor has called Initialise(false) and before any member that
		/// uses window. In fullscreen the form is sized to 800 x 600, a window of that size is
		/// created, and then it is switched to the negotiated fullscreen size. In windowed mode the
		/// form's client area is sized to the framebuffer so the render window matches it.
		/// </summary>
		internal void FinishInit()
		{
            // create render window
			NameValuePairList misc = new NameValuePairList();
			// The handle is passed as its decimal text.
			misc["externalWindowHandle"] = hWnd.ToString();
            misc["FSAA"] = appData.Graphic_Framebuffer_fsaa.ToString();
            misc["FSAAQuality"] = "0";
			misc["vsync"] = appData.Graphic_vsync ? "true" : "false";
			misc["colourDepth"] = appData.Graphic_Framebuffer_colorDepth.ToString();
			misc["title"] = appData.WindowTitle;

			if (appData.Graphic_fullscreen)
			{ 
				form.Width = 800;
				form.Height = 600;
				window = root.CreateRenderWindow("render window", 800, 600, false, misc.ReadOnlyInstance);
				window.SetFullscreen(true, appData.Graphic_Framebuffer_width, appData.Graphic_Framebuffer_height);
			}
			else
			{
				form.ClientSize = new System.Drawing.Size((int)appData.Graphic_Framebuffer_width, (int)appData.Graphic_Framebuffer_height);
				window = root.CreateRenderWindow("render window", appData.Graphic_Framebuffer_width, appData.Graphic_Framebuffer_height, false, misc.ReadOnlyInstance);
			}

			// reset timer
			root.ClearEventTimes();
		}

		public void LoadResourceGroup(String directory)
		{
			// The directory path itself becomes the resource group name.
			LoadResourceGroup(directory, directory, true); // use directory as default resource group name
		}

		public void LoadResourceGroup(String directory, bool recursive)
		{
			LoadResourceGroup(directory, directory, recursive); // use directory as default resource group name
		}

		/// <summary>
		/// Locations are added in a fixed order: the directory, then all .dat archives, then all
		/// .zip archives, then the subfolders if recursive. .dat and .zip files are searched in
		/// every subfolder even when recursive is false. The shared done set makes the first
		/// location with a given path-minus-extension win. For example, "gui.zip" is added before
		/// the subfolder "gui", so the folder is skipped. Any failure is logged and rethrown after
		/// the group stays uninitialised.
		/// </summary>
		public void LoadResourceGroup(String resourceGroupName, String directory, bool recursive)
		{
			string path = directory;
			string basepath = directory;

			try
			{
				// keep track which resources are already loaded, so we
				// can skip them if encountered multiple times (like a.zip and a.lnk)
				var done = new System.Collections.Generic.HashSet<string>();

				// load directory
				LoadResource("FileSystem", path, resourceGroupName, done, basepath);

				// load dat files
				string[] datfiles = Seltalia.Util.Extensions.Sort(Directory.GetFiles(path, "*.dat", SearchOption.AllDirectories));
				foreach (string zipName in datfiles)
					LoadResource("Zip", zipName, resourceGroupName, done, basepath);

				// load zips
				string[] zipfiles = Seltalia.Util.Extensions.Sort(Directory.GetFiles(path, "*.zip", SearchOption.AllDirectories));
				foreach (string zipName in zipfiles)
					LoadResource("Zip", zipName, resourceGroupName, done, basepath);

				if (recursive)
				{
					string[] directories = Seltalia.Util.Extensions.Sort(Directory.GetDirectories(path, "*", SearchOption.AllDirectories));
					foreach (string name in directories)
					{
						// suppress .svn directories
						if (!(name.Contains("\\.svn")))
							LoadResource("FileSystem", name, resourceGroupName, done, basepath);
					}
				}

				// init resource group
				ResourceGroupManager.Singleton.InitialiseResourceGroup(resourceGroupName);
			}
			catch (Exception e)
			{
				Logging.Error("Could not initialize resource group {0} - no resources found?\r\n{1}", resourceGroupName, e);
				throw e;
			}
		}

		/// <summary>
		/// Returns without change when the group is not initialised. Failures in the check or in
		/// destruction are logged and rethrown.
		/// </summary>
		public void UnloadResourceGroup(String name)
		{
			bool initialized, loaded;

			try
			{
				initialized = ResourceGroupManager.Singleton.IsResourceGroupInitialised(name);
				loaded = ResourceGroupManager.Singleton.IsResourceGroupInitialised(name);
				if (!initialized || !loaded)
					return;

				ResourceGroupManager.Singleton.DestroyResourceGroup(name);
			}
			catch (Exception e)
			{
				Logging.Error("Could not deinitialize resource group {0} - no resources found?\r\n{1}", name, e);
				throw e;
			}

			// unload particle scripts
			ParticleSystemManager.ParticleSystemTemplateIterator iterator = ParticleSystemManager.Singleton.GetTemplateIterator();
			// Matching template keys are gathered first and removed afterwards, so the template
			// map is not modified while it is being iterated.
			List<string> removed = new List<string>();
			while (iterator.MoveNext())
				if (iterator.Current.ResourceGroupName == name)
					removed.Add(iterator.CurrentKey);
			foreach (string key in removed)
				ParticleSystemManager.Singleton.RemoveTemplate(key);
		}

		public void UnloadUnusedResources()
		{
			try
			{
				// true limits unloading to resources that can be reloaded. Errors are logged and
				// not rethrown.
				MeshManager.Singleton.UnloadUnreferencedResources(true);
				CompositorManager.Singleton.UnloadUnreferencedResources(true);
				MaterialManager.Singleton.UnloadUnreferencedResources(true);
				TextureManager.Singleton.UnloadUnreferencedResources(true);
				SkeletonManager.Singleton.UnloadUnreferencedResources(true);
				HighLevelGpuProgramManager.Singleton.UnloadUnreferencedResources(true);
				GpuProgramManager.Singleton.UnloadUnreferencedResources(true);
			}
			catch (Exception e)
			{
				Logging.Error(e, "Error when unloading unused resources");
			}
		}

		// helper!!!!
		private void LoadResource(string type, string name, string groupName, System.Collections.Generic.HashSet<string> done, string fullPath)
		{
			try
			{
				// Strips the extension, e.g. "data\gui.zip" gives "data\gui". This base name is
				// the key for duplicate detection.
				string ext = Path.GetExtension(name);
				string basename = name.Substring(0, name.Length - ext.Length);

				// this file was already loaded? skip!
				if (done.Contains(basename))
					return;
				// The key is recorded before the exclusion test, so an excluded entry still blocks
				// later entries with the same base name.
				done.Add(basename);

				// apply some extra stuff, like filtering. if this returns true, the resource is skipped
				if (ResourceExclusionPredicate(name))
					return;
				
				// A failure here is logged per entry and does not abort the rest of the group.
				ResourceGroupManager.Singleton.AddResourceLocation(name, type, groupName);
			}
			catch (Exception e)
			{
				Logging.Error("Error when loading resource {0}: {1}", name, e);
			}
		}

		private bool ResourceExclusionPredicate(String name)
		{
			// Names without "[~" are always kept. Names with it are kept only if they contain "[~"
			// followed by the configured texture resolution. For example, with setting v,
			// "tex[~v].zip" is kept and "tex[~other].zip" is excluded.
			if (name.Contains("[~") && !name.Contains("[~"+appData.Graphic_Texture_resolution))
				return true;

			return false;
		}

		internal void RenderOneFrame()
		{
			try
			{
				root.RenderOneFrame();
			}
			catch(Exception e)
			{
				// Logs the frame number before rethrowing to the caller.
				Logging.Error("Error during RenderOneFrame in frame {0}: {1}", root.NextFrameNumber, e);
				throw e;
			}
		}

		internal void ClearEventTimes()
		{
			root.ClearEventTimes();
		}

		#region Graphichs Setup Methods

		public String CompositorName
		{
			get
			{
				return this.compositorName;
			}
		}

		/// <summary>
		/// Sets the compositor or composition effect that is used for post processing
		/// </summary>
		/// <param name="newCompositorName">Compositor name, must exist! or null</param>
		public void SetCompositor(String newCompositorName, Composition.NotifyMaterialRenderHandler renderHandler, Composition.NotifyMaterialSetupHandler setupHandler)
		{
			// remove old compositor
			if (compositorName != null)
				CompositorManager.Singleton.RemoveCompositorChain(Viewport);

			// Any previous chain on the viewport is removed first, so at most one compositor set
			// through here is active. Null only removes. Adding requires the viewport that
			// ActivateCamera creates.
			compositorName = newCompositorName;
			if (compositorName != null)
			{
				Mogre.CompositorInstance compositor = CompositorManager.Singleton.AddCompositor(Viewport, compositorName);
				compositor.NotifyMaterialRender += renderHandler;
				compositor.NotifyMaterialSetup += setupHandler;
				compositor.Enabled = true;
			}
		}
		#endregion Graphichs Setup Methods

		public void Dispose()
		{
			// The window is released before the root that created it. A second call finds both
			// fields null and does nothing.
			if (window != null)
			{
				window.Dispose();
				window = null;
			}

			if (this.root != null)
			{
				try
				{
					root.Dispose();
				}
				catch (Exception e)
				{
					Logging.Error(e, "Error while disposing the Ogre root object");
				}
				root = null;
			}
		}

        public float LastFps
        {
            get
            {
                // Valid only after FinishInit has created the window.
                return window.LastFPS;
            }
        }

        public uint TriangleCount
        {
            get
            {
                return window.TriangleCount;
            }
        }
		#region Camera Methods

		/// <summary>
		/// The first call creates viewport 0 covering the whole window, with overlays on and a blue
		/// background. Later calls only swap the camera on that viewport.
		/// </summary>
		public void ActivateCamera(CameraAbstract camera)
		{
			Mogre.Viewport vp;
			
            if(window.NumViewports == 0)
            {
            	vp = window.AddViewport(camera.Camera, 0);
                vp.OverlaysEnabled = true;
                vp.BackgroundColour = new Mogre.ColourValue(0, 0, 1);
            }
            else
            {
            	vp = window.GetViewport(0);
            	if (vp.Camera == camera.Camera)
					return;
				vp.Camera = camera.Camera;
            }

			if (CameraChanged != null)
				CameraChanged(this, new CameraChangedEventArgs(vp.Camera));
		}

		/// <summary>
		/// Throws ApplicationException through CurrentCamera when there is no viewport or camera;
		/// otherwise it returns true. FOVy is returned in radians.
		/// </summary>
		public bool GetCurrentCamera(out Vector3 position, out Quaternion orientation, out float FOVy, out float aspectRatio)
		{
			Mogre.Camera cam = CurrentCamera;
			position = cam.Position;
			orientation = cam.Orientation;
			FOVy = cam.FOVy.ValueRadians;
			aspectRatio = cam.AspectRatio;
			return true;
		}

		public Mogre.Viewport Viewport
		{
			get
			{
				// Returns null before the first ActivateCamera, unlike MainViewport.
				if (window.NumViewports <= 0)
					return null;
				return window.GetViewport(0);
			}
		}

        public Mogre.Camera Camera
        {
            get
            {
				if(window.NumViewports <= 0)
					return null;
				return window.GetViewport(0).Camera;
            }
        }

        /// <summary>
        /// Copies position, orientation, vertical field of view and aspect ratio from the active
        /// camera, and throws if there is none.
        /// </summary>
        public void SetToCurrentCameraSettings(CameraAbstract cameraToSet)
        {
        	Mogre.Camera cam = CurrentCamera;
        	cameraToSet.Camera.Position = cam.Position;
        	cameraToSet.Camera.Orientation = cam.Orientation;
        	cameraToSet.Camera.FOVy = cam.FOVy;
        	cameraToSet.Camera.AspectRatio = cam.AspectRatio;
        }
        
		private Mogre.Camera CurrentCamera
		{
			get
			{
				Mogre.Camera camRet;
				if (window.NumViewports < 1 || (camRet = window.GetViewport(0).Camera) == null)
					throw new ApplicationException("No viewport to get the camera from");
				return camRet;
			}
		}

		public Mogre.Viewport MainViewport
		{
			get
			{
				// Has no viewport-count check, unlike Viewport.
				return window.GetViewport(0);
			}
		}

		public Ray MouseRay(float mouseX, float mouseY)
		{
			Mogre.Viewport vp = window.GetViewport(0);
			// Left, Top, Width and Height are the viewport's relative extents (0 to 1), so the
			// mouse coordinates must be normalised to the window. For the full-window viewport
			// from ActivateCamera they pass through unchanged.
			return vp.Camera.GetCameraToViewportRay((mouseX - vp.Left) / vp.Width, (mouseY - vp.Top) / vp.Height);
		}

		public void ScreenShot()
		{
			try
			{
				string basePath = Path.Combine(appData.FullApplicationPath, "screenshots");
				Directory.CreateDirectory(basePath);

				Func<int, String> Filename = i => Path.Combine(basePath, String.Format("Screenshot {0}.png", i));
				// The index comes from Utils.FindSmallestMatch with a test that holds when
				// "Screenshot N.png" does not exist yet. Failures are logged, not rethrown.
				int index = Utils.FindSmallestMatch(j => !File.Exists(Filename(j)));

				window.WriteContentsToFile(Filename(index));
			}
			catch (Exception e)
			{
				Logging.Error(e, "Error: Failed to take a screenshot.");
			}
		}

		public unsafe Image GetScreenShot()
		{
			PixelFormat pFormat = window.SuggestPixelFormat();
			// Sized as bytes per pixel times width times height. For example, a 4-byte format at
			// 1920 x 1080 needs 8,294,400 bytes.
			byte[] pDest = new byte[PixelUtil.GetNumElemBytes(pFormat) * window.Height * window.Width];
			Image newImage;
			// The array is pinned only inside this block, where Ogre copies the window into it and
			// the Image reads it. false keeps the stream from freeing the managed buffer.
			fixed (byte* pDestPtr = &(pDest[0]))
			{
				PixelBox pb = new PixelBox(window.Width, window.Height, 1, pFormat, (IntPtr)pDestPtr);
				window.CopyContentsToMemory(pb);
				newImage = new Image();
				newImage = newImage.LoadRawData(new DataStreamPtr(new MemoryDataStream(pDestPtr, (uint)pDest.Length, false)), window.Width, window.Height, pFormat);
			}
			return newImage;
		}


		#endregion
	}

	public class CameraChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The camera the viewport shows after the change.
		/// </summary>
		public Mogre.Camera Camera {get; private set;}
		internal CameraChangedEventArgs(Mogre.Camera newCamera)
		{
			this.Camera = newCamera;
		}
	}
}
