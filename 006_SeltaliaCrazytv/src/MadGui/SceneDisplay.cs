/*
 * Owns a private scene with its own camera and draws it into a manual render-target texture
 * registered under textureName, so any material using that name shows the scene. Init builds the
 * scene and calls CreateTexture; Run needs Init first, because the scene manager and camera are
 * null until then. SetSize rebuilds the texture at a new size, and Dispose tears down the texture
 * and then the scene manager. CurrentCompositor is remembered so it can be applied again to every
 * new viewport.
 */
using System;
using System.Runtime.InteropServices;
using Miyagi.Controls;
using Mogre;
using Seltalia.MogreUtil;
using Seltalia.MudTV.AseParser;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A scene of its own (scene manager, camera, lights) rendered into a named texture that the
    /// host control's material shows: films for the TV and the film editor, a person for the
    /// character editor. Rendering pauses while the host is hidden.
    /// </summary>
    public class SceneDisplay : IDisposable
    {
        /// <summary>
        /// For a person, the camera sits 320 units in front of and 10 above a point 90 units up,
        /// looking at it.
        /// </summary>
        private static readonly Vector3 PERSON_CAMERA_POSITION = new Vector3(0f, 100f, 320f);
        private static readonly Vector3 PERSON_CAMERA_TARGET = new Vector3(0f, 90f, 0f);

        private readonly string name;
        private readonly BaseControl host;
        private readonly string textureName;
        private int width;
        private int height;

        private SceneManager sceneManager;
        private Camera camera;
        private SceneNode filmNode;
        private TexturePtr texture;
        private RenderTexture renderTexture;
        private Viewport viewport;

        public SceneDisplay(string name, BaseControl host, int width, int height, string textureName)
        {
            this.name = name;
            this.host = host;
            this.textureName = textureName;
            // Sizes are clamped to at least 1, so texture creation and the aspect-ratio division
            // never see zero.
            this.width = System.Math.Max(1, width);
            this.height = System.Math.Max(1, height);
        }

        /// <summary>
        /// The node a person is shown on; the character editor turns it.
        /// </summary>
        public SceneNode PersonNode { get; private set; }

        public string CurrentCompositor { get; private set; }

        public void Init()
        {
            sceneManager = MogreHelper.CreateGenericSceneManager(name);
            sceneManager.AmbientLight = new ColourValue(0.5f, 0.5f, 0.5f);
            // Films override the lights of these names (FilmScene.overrideLights).
            Light light = sceneManager.CreateLight("lighting_light");
            light.Position = new Vector3(2f, 4f, 6f);
            sceneManager.CreateLight("shadow_light");

            camera = sceneManager.CreateCamera(name + "_camera");
            camera.NearClipDistance = 1f;

            filmNode = sceneManager.RootSceneNode.CreateChildSceneNode(name + "_film");
            PersonNode = sceneManager.RootSceneNode.CreateChildSceneNode(name + "_person");

            CreateTexture();
            host.VisibleChanged += Host_VisibleChanged;
        }

        public void Run(Film film)
        {
            // The film receives the camera and places it itself; only the person overload
            // positions the camera here.
            film.init(sceneManager, filmNode, camera);
        }

        public void Run(Person person)
        {
            person.init(sceneManager, PersonNode);
            camera.Position = PERSON_CAMERA_POSITION;
            camera.LookAt(PERSON_CAMERA_TARGET);
        }

        /// <summary>
        /// Blanks the texture, so a disposed film's last frame doesn't stay on screen.
        /// </summary>
        public void ClearTexture()
        {
            if (texture == null) return;
            // The byte count is width times height times bytes per pixel; for the PF_A8R8G8B8
            // format created here, a 256 by 128 texture needs 256*128*4 = 131072 bytes.
            int size = (int) (texture.Width * texture.Height * PixelUtil.GetNumElemBytes(texture.Format));
            IntPtr zeros = Marshal.AllocHGlobal(size);
            try
            {
                // Memory from AllocHGlobal is not zeroed, so every byte is set to 0 before the
                // blit.
                for (int i = 0; i < size; i++) Marshal.WriteByte(zeros, i, 0);
                using (var buffer = texture.GetBuffer())
                using (var box = new PixelBox(texture.Width, texture.Height, 1, texture.Format, zeros))
                    buffer.BlitFromMemory(box);
            }
            finally
            {
                Marshal.FreeHGlobal(zeros);
            }
        }

        /// <summary>
        /// A new size makes a new texture of that size; the running film gets the camera again.
        /// </summary>
        public void SetSize(int width, int height, Film film)
        {
            width = System.Math.Max(1, width);
            height = System.Math.Max(1, height);
            // A size that is unchanged after clamping returns early, so repeated calls don't
            // rebuild the texture.
            if (width == this.width && height == this.height) return;
            this.width = width;
            this.height = height;
            // Before Init there is no texture yet; the new size is only stored, and the
            // CreateTexture call in Init uses it.
            if (texture == null) return;
            DestroyTexture();
            CreateTexture();
            if (film != null) film.SetCamera(camera);
        }

        public void SetCompositor(string compositor)
        {
            // Only the previous compositor is removed, and only if a viewport exists; the new name
            // is stored even before Init and is applied later by CreateTexture.
            if (viewport != null && CurrentCompositor != null)
                CompositorManager.Singleton.RemoveCompositor(viewport, CurrentCompositor);
            CurrentCompositor = compositor;
            ApplyCompositor();
        }

        private void ApplyCompositor()
        {
            if (viewport == null || string.IsNullOrEmpty(CurrentCompositor)) return;
            CompositorManager.Singleton.AddCompositor(viewport, CurrentCompositor);
            CompositorManager.Singleton.SetCompositorEnabled(viewport, CurrentCompositor, true);
        }

        private void CreateTexture()
        {
            texture = TextureManager.Singleton.CreateManual(textureName, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME,
                                                            TextureType.TEX_TYPE_2D, (uint) width, (uint) height, 0,
                                                            PixelFormat.PF_A8R8G8B8, (int) TextureUsage.TU_RENDERTARGET);
            using (var buffer = texture.GetBuffer())
                renderTexture = buffer.GetRenderTarget();
            // The target renders itself each frame while it is active; here and in
            // Host_VisibleChanged, active follows the host's visibility.
            renderTexture.IsAutoUpdated = true;
            renderTexture.IsActive = host.Visible;
            viewport = renderTexture.AddViewport(camera);
            viewport.BackgroundColour = ColourValue.Black;
            viewport.OverlaysEnabled = false;
            // Float division, so 640 by 360 gives about 1.78.
            camera.AspectRatio = (float) width / height;
            ApplyCompositor();
        }

        private void DestroyTexture()
        {
            // The compositor chain goes before the viewports; CurrentCompositor itself is kept, so
            // the next CreateTexture applies it to the new viewport.
            if (viewport != null && CompositorManager.Singleton.HasCompositorChain(viewport))
                CompositorManager.Singleton.RemoveCompositorChain(viewport);
            if (renderTexture != null) renderTexture.RemoveAllViewports();
            viewport = null;
            renderTexture = null;
            if (texture != null)
            {
                // The name is removed from the texture manager so a later CreateManual can
                // register the same name again.
                TextureManager.Singleton.Remove(textureName);
                texture.Dispose();
                texture = null;
            }
        }

        private void Host_VisibleChanged(object sender, EventArgs e)
        {
            if (renderTexture != null) renderTexture.IsActive = host.Visible;
        }

        public void Dispose()
        {
            // Unhooks the host handler, then destroys the texture, whose viewport uses the camera,
            // before the scene manager that owns that camera.
            host.VisibleChanged -= Host_VisibleChanged;
            DestroyTexture();
            if (sceneManager != null)
            {
                Root.Singleton.DestroySceneManager(sceneManager);
                sceneManager = null;
            }
            camera = null;
            PersonNode = filmNode = null;
        }
    }
}
