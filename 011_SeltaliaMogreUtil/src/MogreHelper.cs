/*
 * Static helpers over Mogre's engine singletons. They cover resource lookup and cloning by name,
 * one-frame camera snapshots into textures or files, byte-to-colour conversion, mapping the
 * default texture filtering to a single option, vector and quaternion text conversion, preloading
 * resources listed in text files, logging resource-manager statistics, and reading video adapter
 * memory sizes from the Windows registry. The typed getters dispose the generic handle returned by
 * the manager and return a typed handle that the caller owns; the clone helpers build on them.
 * Both snapshot entry points share one private routine that reuses or recreates a named render
 * texture and renders a single viewport update into it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using Microsoft.Win32;
using Mogre;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;

namespace Seltalia.MogreUtil
{
    public static class MogreHelper
    {
        #region AABB utilities

        /// <summary>
        /// Halving keeps max - min at float.MaxValue instead of overflowing to infinity, so size
        /// and extent calculations on this box stay finite.
        /// </summary>
        public static AxisAlignedBox MaximumAABB()
        {
            var min = float.MinValue / 2;
            var max = float.MaxValue / 2;
            return new AxisAlignedBox(min, min, min, max, max, max);
        }

        #endregion

        #region Managed Resource managment

        /// <summary>
        /// Casts the generic handle from the manager to a typed one and disposes the generic
        /// handle. The caller owns the returned handle; the callers in this code dispose it with
        /// using.
        /// </summary>
        public static MaterialPtr GetMaterialPtrByName(string name)
        {
            using (var resource = MaterialManager.Singleton.GetByName(name))
            {
                return (MaterialPtr) resource;
            }
        }

        /// <summary>
        /// Same pattern for textures. TakeSnapshotLogic treats a null result as meaning there is no
        /// texture of that name yet.
        /// </summary>
        public static TexturePtr GetTexturePtrByName(string name)
        {
            using (var resource = TextureManager.Singleton.GetByName(name))
            {
                return (TexturePtr) resource;
            }
        }

        public static FontPtr GetFontPtrByName(string name)
        {
            using (var resource = FontManager.Singleton.GetByName(name))
            {
                return (FontPtr) resource;
            }
        }

        public static MeshPtr GetMeshPtrByName(string name)
        {
            using (var resource = MeshManager.Singleton.GetByName(name))
            {
                return (MeshPtr) resource;
            }
        }

        /// <summary>
        /// The source handle is released here. The clone stays registered under newName, and the
        /// caller must dispose the returned handle.
        /// </summary>
        public static MaterialPtr CloneMaterialPtrByName(string oldName, string newName)
        {
            using (var material = GetMaterialPtrByName(oldName))
            {
                return material.Clone(newName);
            }
        }

        /// <summary>
        /// Passes replaceTexture straight through as the second argument of Clone.
        /// </summary>
        public static MaterialPtr CloneMaterialPtrByName(string oldName, string newName, string replaceTexture)
        {
            using (var material = GetMaterialPtrByName(oldName))
            {
                return material.Clone(newName, replaceTexture);
            }
        }

        /// <summary>
        /// Same as the material clone, but for meshes looked up through the MeshManager.
        /// </summary>
        public static MeshPtr CloneMeshPtrByName(string oldName, string newName)
        {
            using (var material = GetMeshPtrByName(oldName))
            {
                return material.Clone(newName);
            }
        }

        #endregion

        #region Snapshot utilities


        /// <summary>
        /// Renders cam once into a texture named after the file path in the default group, writes
        /// that render target to the file, and disposes the RenderTexture. If the render failed,
        /// the error is already logged and nothing is written. The texture stays registered under
        /// filePathAndName either way.
        /// </summary>
        public static void SaveSnapshot([NotNull] string filePathAndName, [NotNull] Camera cam, Size size)
        {
            var renderTexture = TakeSnapshotLogic(filePathAndName, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, cam, size);
            if (renderTexture != null)
            {
                renderTexture.WriteContentsToFile(filePathAndName);
                renderTexture.Dispose();
            }
        }

        public static void TakeSnapshot([NotNull] string snapshotName, [NotNull] Camera cam, Size size)
        {
            TakeSnapshot(snapshotName, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, cam, size);
        }

        /// <summary>
        /// Leaves the rendered texture in the TextureManager so it can be used by name. The
        /// returned RenderTexture is disposed at once; when it is null, the using block simply
        /// skips Dispose.
        /// </summary>
        public static void TakeSnapshot([NotNull] string snapshotName, [NotNull] string resourceGroup, [NotNull] Camera cam, Size size)
        {
            using (TakeSnapshotLogic(snapshotName, resourceGroup, cam, size))
            {
            }
        }

        /// <summary>
        /// Returns the render target after one viewport update, or null if any step threw. An
        /// existing texture of the same name is reused when its size matches; otherwise it is
        /// removed and a 2D A8R8G8B8 render-target texture without mipmaps is created. For example,
        /// an existing 512x512 snapshot requested at 1024x768 is recreated, while a second 512x512
        /// request renders into the same texture.
        /// </summary>
        [CanBeNull]
        private static RenderTexture TakeSnapshotLogic(string snapshotName, string resourceGroup, Camera cam, Size size)
        {
            RenderTexture rtt;
            try
            {
                var texPtr = GetTexturePtrByName(snapshotName);

                try
                {
                    //Destroy if already
                    if (texPtr != null)
                    {
                        // Only a size mismatch forces recreation; the pixel format and group of an
                        // existing texture are not compared.
                        if (texPtr.Width != size.Width || texPtr.Height != size.Height)
                        {
                            try
                            {
                                // The texture is removed from the manager before the local handle
                                // is released, and setting null makes the next block create a
                                // fresh texture. If Remove throws, only a warning is logged and
                                // texPtr stays set, so the old texture is rendered into at its old
                                // size.
                                TextureManager.Singleton.Remove(texPtr.Name);
                                texPtr.Dispose();
                                texPtr = null;
                            }
                            catch (Exception ex)
                            {
                                Logging.Warn(ex);
                            }
                        }
                    }

                    if (texPtr == null)
                    {
                        // TU_RENDERTARGET gives the texture's pixel buffer a render target, which
                        // the next block fetches; the 0 is the mipmap count.
                        texPtr = TextureManager.Singleton.CreateManual(snapshotName,
                            resourceGroup,
                            TextureType.TEX_TYPE_2D,
                            (uint) size.Width,
                            (uint) size.Height,
                            0,
                            PixelFormat.PF_A8R8G8B8,
                            (int) TextureUsage.TU_RENDERTARGET);
                    }

                    using (var texBuffer = texPtr.GetBuffer())
                    {
                        rtt = texBuffer.GetRenderTarget();
                        // With auto-update off, the target is not redrawn on every frame the
                        // engine renders. It only changes when it is updated explicitly, as in the
                        // next block.
                        rtt.IsAutoUpdated = false;

                        using (var vpt = rtt.AddViewport(cam))
                        {
                            // Background ZERO is black with alpha 0, and clearing is on. Pixels
                            // not covered by geometry therefore come out fully transparent, and
                            // overlays are kept out of the image.
                            vpt.BackgroundColour = ColourValue.ZERO;
                            vpt.OverlaysEnabled = false;

                            vpt.SetClearEveryFrame(true);
                            vpt.Update();
                        }

                        // Leaves the target without viewports, so a reused texture does not keep
                        // this camera attached for later snapshots.
                        rtt.RemoveAllViewports();
                    }
                }
                finally
                {
                    // Releases only the local handle; the texture stays registered under
                    // snapshotName, which owns the returned render target. If texPtr is null here,
                    // the call throws and the outer catch handles it.
                    texPtr.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including one thrown from the finally block. It is logged
                // with the name, size and group, and null is returned.
                rtt = null;
                Logging.Error(ex, "Snapshot \"" + snapshotName + "\" with Size: " + size.ToString() + " in ResourceGroup: \"" + resourceGroup + "\" could not be taken.");
            }
            return rtt;
        }

        #endregion

        #region Data Helper functions

        /// <summary>
        /// Maps 0..255 onto 0.0..1.0. For example, 255 gives 1.0 and 128 gives about 0.502.
        /// </summary>
        private const float BYTE_PERCENTAGE_MULTIPLIER = (1.0f / 255.0f);

        public static ColourValue ColourValueFromBytes(byte red, byte green, byte blue)
        {
            ColourValue result;

            result.r = BYTE_PERCENTAGE_MULTIPLIER * red;
            result.g = BYTE_PERCENTAGE_MULTIPLIER * green;
            result.b = BYTE_PERCENTAGE_MULTIPLIER * blue;
            // This overload always produces a fully opaque colour.
            result.a = 1.0f;

            return result;
        }

        public static ColourValue ColourValueFromBytes(byte red, byte green, byte blue, byte alpha)
        {
            ColourValue result;

            result.r = BYTE_PERCENTAGE_MULTIPLIER * red;
            result.g = BYTE_PERCENTAGE_MULTIPLIER * green;
            result.b = BYTE_PERCENTAGE_MULTIPLIER * blue;
            result.a = BYTE_PERCENTAGE_MULTIPLIER * alpha;

            return result;
        }

        #endregion

        #region Filter utilities

        /// <summary>
        /// Reduces the three default filters to one value, deciding by the magnification filter
        /// first and the mip filter second; the min filter is read only for the debug message. Mag
        /// linear with mip point gives bilinear, mag linear with mip linear gives trilinear, and
        /// mag point gives none whatever the mip filter is.
        /// </summary>
        public static TextureFilterOptions GetTextureFilterOptions()
        {
            var xyMinFilterOptions = MaterialManager.Singleton.GetDefaultTextureFiltering(FilterType.FT_MIN);
            var xyMagFilterOptions = MaterialManager.Singleton.GetDefaultTextureFiltering(FilterType.FT_MAG);
            var xyMipMapFilterOptions = MaterialManager.Singleton.GetDefaultTextureFiltering(FilterType.FT_MIP);

            switch (xyMagFilterOptions)
            {
                case FilterOptions.FO_POINT:
                    return TextureFilterOptions.TFO_NONE;
                case FilterOptions.FO_ANISOTROPIC:
                    return TextureFilterOptions.TFO_ANISOTROPIC;
                case FilterOptions.FO_LINEAR:
                    switch (xyMipMapFilterOptions)
                    {
                        case FilterOptions.FO_POINT:
                            return TextureFilterOptions.TFO_BILINEAR;
                        case FilterOptions.FO_LINEAR:
                            return TextureFilterOptions.TFO_TRILINEAR;
                        // Linear magnification with any other mip filter falls back to bilinear.
                        default:
                            Logging.Debug("Unkown texture filtering setup: {0}/{1}/{2}",
                                xyMinFilterOptions, xyMagFilterOptions, xyMipMapFilterOptions);
                            return TextureFilterOptions.TFO_BILINEAR;
                    }

                // Any other magnification filter maps to no filtering.
                default:
                    Logging.Debug("Unkown texture filtering setup: {0}/{1}/{2}",
                        xyMinFilterOptions, xyMagFilterOptions, xyMipMapFilterOptions);
                    return TextureFilterOptions.TFO_NONE;
            }
        }

        #endregion

        #region SceneManager utilities

        public static SceneManager CreateGenericSceneManager(string name)
        {
            // Requires the Root singleton to exist already; name becomes the scene manager's name.
            return Root.Singleton.CreateSceneManager(SceneType.ST_GENERIC, name);
        }

        #endregion

        #region Value Conversion Helper

        /// <summary>
        /// Components are split on ',' when parsing and joined with ", " when serializing, so the
        /// join string differs from the split character only by the trailing space.
        /// </summary>
        private static readonly char[] VALUE_SEPERATOR_CHARS = new[] { ',' };
        private const string VALUE_SEPERATOR_JOIN_STRING = ", ";

        #region Vector3

        [NotNull]
        public static Vector3 Vector3Parser([NotNull] string value)
        {
            // float.Parse here binds to the single-argument overload, so numbers are read in the
            // current culture's format.
            return new Vector3(TextUtil.ArrayParser(value, VALUE_SEPERATOR_CHARS, float.Parse));
        }

        [NotNull]
        public static string Vector3Serializer(Vector3 v)
        {
            return TextUtil.ArraySerializer(new[] { v.x, v.y, v.z }, VALUE_SEPERATOR_JOIN_STRING);
        }

        #endregion

        #region Quaternion

        [NotNull]
        public static Quaternion QuaternionParser([NotNull] string value)
        {
            return new Quaternion(TextUtil.ArrayParser(value, VALUE_SEPERATOR_CHARS, float.Parse));
        }

        [NotNull]
        public static string QuaternionSerializer(Quaternion v)
        {
            // Components are written in w, x, y, z order.
            return TextUtil.ArraySerializer(new[] { v.w, v.x, v.y, v.z }, VALUE_SEPERATOR_JOIN_STRING);
        }

        #endregion

        #endregion

        #region Resource Load utilities

        /// <summary>
        /// Reads one texture name per line and loads each into the "shared" group. Each handle is
        /// disposed straight away, so the TextureManager keeps the loaded texture. A missing file
        /// returns silently, and blank lines are still passed to Load.
        /// </summary>
        public static void PreLoadTextures([NotNull] String filename)
        {
            if (!File.Exists(filename))
            {
                return;
            }

            using (TextReader reader = new StreamReader(filename))
            {
                var texPtr = reader.ReadLine();
                while (texPtr != null)
                {
                    using (var texture = TextureManager.Singleton.Load(texPtr, "shared"))
                    {
                    }

                    texPtr = reader.ReadLine();
                }
            }
        }

        /// <summary>
        /// Same line-by-line loading into "shared", for meshes through the MeshManager.
        /// </summary>
        public static void PreLoadMeshes([NotNull] String filename)
        {
            if (!File.Exists(filename))
            {
                return;
            }

            using (TextReader reader = new StreamReader(filename))
            {
                var texPtr = reader.ReadLine();
                while (texPtr != null)
                {
                    using (var mesh = MeshManager.Singleton.Load(texPtr, "shared"))
                    {
                    }

                    texPtr = reader.ReadLine();
                }
            }
        }

        #endregion

        #region Logging Utitlities

        public static void LogResourceManagers()
        {
            LogResourceManager(TextureManager.Singleton);
            LogResourceManager(MeshManager.Singleton);
            LogResourceManager(SkeletonManager.Singleton);
            LogResourceManager(MaterialManager.Singleton);
            LogResourceManager(FontManager.Singleton);
            LogResourceManager(CompositorManager.Singleton);
            LogResourceManager(GpuProgramManager.Singleton);
        }

        /// <summary>
        /// Builds one log line per manager: the type right-aligned to 15 characters, memory in
        /// whole megabytes, then resource counts by state. The megabyte figures use integer
        /// division, so 3,000,000 bytes shows as 2. One resource can count in several states, so
        /// the state counts need not add up to total.
        /// </summary>
        public static void LogResourceManager(ResourceManager resourceManager)
        {
            var builder = new StringBuilder();
            builder.Append(resourceManager.ResourceType.PadLeft(15)).Append(": uses ");
            builder.Append((resourceManager.MemoryUsage/(1024*1024)).ToString().PadLeft(4)).Append("MB, budget ");
            builder.Append((resourceManager.MemoryBudget/(1024*1024)).ToString().PadLeft(4)).Append("MB;   ");

            int loaded = 0, total = 0, loading = 0, prepared = 0, loadedManually = 0, reloadable = 0;

            using (var listenerIterator = resourceManager.GetResourceIterator())
            {
                while (listenerIterator.MoveNext())
                {
                    // Each iterator step yields a new handle, which is disposed before the next
                    // MoveNext.
                    using (ResourcePtr resource = listenerIterator.Current)
                    {
                        if (resource.IsLoaded) loaded++;
                        if (resource.IsLoading) loading++;
                        if (resource.IsManuallyLoaded) loadedManually++;
                        if (resource.IsPrepared) prepared++;
                        if (resource.IsReloadable) reloadable++;
                        total++;
                    }
                }
            }

            builder.Append($"{total.ToString().PadLeft(6)} total, {prepared.ToString().PadLeft(6)} prepared, {loading.ToString().PadLeft(6)} loading, {loaded.ToString().PadLeft(6)} loaded, {loadedManually.ToString().PadLeft(6)} manual, {reloadable.ToString().PadLeft(6)} reloadable");

            Logging.Info(builder.ToString());
        }

        /// <summary>
        /// Logs the manager's type as a header, then every resource name on its own CRLF-terminated
        /// line, as a single Info message.
        /// </summary>
        public static void LogResourceManagerResources(ResourceManager resourceManager)
        {
            var sb = new StringBuilder();
            sb.Append(resourceManager.ResourceType.PadLeft(15)).Append(":\r\n");

            using (var listenerIterator = resourceManager.GetResourceIterator())
            {
                while (listenerIterator.MoveNext())
                {
                    using (ResourcePtr resource = listenerIterator.Current)
                    {
                        sb.Append(resource.Name).Append("\r\n");
                    }
                }
            }
            Logging.Info(sb.ToString());
        }
        #endregion

        #region Registry utilities


        // returns a list with the names of the video devices and their VRAM size
        public static List<Tuple<string, long>> GetVideoDeviceDescriptions()
        {
            // Reads each adapter's description and memory size from the driver key that the video
            // device map points to. Returns null if the map key or MaxObjectNumber is missing or
            // anything throws. An adapter whose size can't be read gets -1.
            try
            {
                var videoSubKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\VIDEO");
                if (videoSubKey == null)
                {
                    Logging.Warn(@"No such key, HKLM\HARDWARE\DEVICEMAP\VIDEO");
                    return null;
                }

                var maxCountObj = videoSubKey.GetValue("MaxObjectNumber");
                if (maxCountObj == null)
                {
                    Logging.Warn(@"No such value, 'MaxObjectNumber' in 'HKLM\HARDWARE\DEVICEMAP\VIDEO'");
                    return null;
                }

                // The loop bound is inclusive, so a value of 1 reads Video0 and Video1. The cast
                // expects a DWORD; any other kind throws, and the whole call returns null.
                var maxCount = (int) maxCountObj;
                var result = new List<Tuple<string, long>>();
                for (var i = 0; i <= maxCount; ++i)
                {
                    var parentKeyObj = videoSubKey.GetValue(@"\Device\Video" + i);
                    if (parentKeyObj == null)
                    {
                        Logging.Warn(@"No such value, '\Device\Video{0}' in 'HKLM\HARDWARE\DEVICEMAP\VIDEO'", i);
                        continue;
                    }

                    var parentKey = (string) parentKeyObj;
                    // The stored value is a full registry path. Cut from its
                    // "system\currentcontrolset" part on, it is relative to HKLM as OpenSubKey
                    // below needs. Values without that part are skipped without a warning.
                    var pos = parentKey.IndexOf(@"system\currentcontrolset", StringComparison.InvariantCultureIgnoreCase);
                    if (pos < 0)
                    {
                        continue;
                    }

                    parentKey = parentKey.Substring(pos);

                    var deviceRegistryKey = Registry.LocalMachine.OpenSubKey(parentKey);
                    if (deviceRegistryKey == null)
                    {
                        Logging.Warn("Invalid video device registry key: '{0}'", parentKey);
                        continue;
                    }

                    var registryKind = RegistryValueKind.Unknown;
                    // The description is null when missing or not a string, and the entry is still
                    // added.
                    string deviceDescription = deviceRegistryKey.GetValue("Device Description") as string;
                    var value = deviceRegistryKey.GetValue("HardwareInformation.MemorySize");
                    var qword = deviceRegistryKey.GetValue("HardwareInformation.qwMemorySize");

                    // The 64-bit qwMemorySize value takes precedence over MemorySize whenever it
                    // exists.
                    if (qword != null)
                    {
                        value = qword;
                        registryKind = deviceRegistryKey.GetValueKind("HardwareInformation.qwMemorySize");
                    }
                    else if (value != null)
                    {
                        registryKind = deviceRegistryKey.GetValueKind("HardwareInformation.MemorySize");
                    }

                    long memorySize = 0;
                    // -1 marks an unknown size. When neither value exists, registryKind is still
                    // Unknown, but this branch handles that case before the switch.
                    if (value == null)
                    {
                        memorySize = -1;
                    }
                    else switch (registryKind)
                    {
                        case RegistryValueKind.DWord:
                            // A DWORD arrives boxed as int and is widened from there, so a stored
                            // value of 0x80000000 or more becomes a negative number.
                            memorySize = (int) value;
                            break;
                        case RegistryValueKind.QWord:
                            memorySize = (long) value;
                            break;
                        // Binary data is decoded by its length only: 1, 2, 4 or 8 bytes, in the
                        // machine's byte order through BitConverter. For example, on a
                        // little-endian machine, bytes 00 00 00 10 give 0x10000000, which is
                        // 268435456. Any other length gives -1.
                        case RegistryValueKind.Binary:
                            try
                            {
                                Logging.Info("Interpreting binary value as MB");
                                var value2 = (byte[]) value;
                                if (value2.Length == 1)
                                {
                                    memorySize = value2[0];
                                }
                                else if (value2.Length == 2)
                                {
                                    memorySize = BitConverter.ToInt16(value2, 0);
                                }
                                else if (value2.Length == 4)
                                {
                                    memorySize = BitConverter.ToInt32(value2, 0);
                                }
                                else if (value2.Length == 8)
                                {
                                    memorySize = BitConverter.ToInt64(value2, 0);
                                }
                                else
                                {
                                    Logging.Info("Could not interpret value, {0}", TextUtil.Join(value2, VALUE_SEPERATOR_JOIN_STRING));
                                    memorySize = -1;
                                }
                            }
                            catch (Exception e)
                            {
                                memorySize = -1;
                                Logging.Error(e);
                            }
                            break;
                        default:
                            // Strings and every other value kind are not interpreted and give -1.
                            Logging.Warn("Invalid value kind '{0}' of {1}", registryKind, value);
                            memorySize = -1;
                            break;
                    }

                    result.Add(new Tuple<string, long>(deviceDescription, memorySize));
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception is logged as a warning and turns the whole result into null,
                // dropping entries already collected; this includes the MaxObjectNumber cast and
                // errors opening a key.
                Logging.Warn(ex);
                return null;
            }
        }

        #endregion
    }
}
