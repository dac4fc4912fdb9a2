// Stand-in for the Mogre renderer (not the real library): render targets, windows and viewports; they keep sizes and cameras, nothing is drawn.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class RenderTarget : IDisposable
    {
        protected readonly SortedList<int, Viewport> viewports = new SortedList<int, Viewport>();
        public RenderTarget(string name, uint width, uint height) { Name = name; Width = width; Height = height; ColourDepth = 32; IsActive = true; IsAutoUpdated = true; }
        public string Name { get; private set; }
        public uint Width { get; protected set; }
        public uint Height { get; protected set; }
        public uint ColourDepth { get; protected set; }
        public bool IsActive { get; set; }
        public bool IsAutoUpdated { get; set; }
        public virtual bool IsPrimary { get { return false; } }
        public float LastFPS { get; private set; }
        public float AverageFPS { get; private set; }
        public float BestFPS { get; private set; }
        public float WorstFPS { get; private set; }
        /// <summary>
        /// Fixed at zero because nothing is drawn. Ogre reports the triangles rendered in the last
        /// frame.
        /// </summary>
        public uint TriangleCount { get { return 0; } }
        int frames;
        DateTime last = DateTime.Now;
        public virtual Viewport AddViewport(Camera cam, int zOrder = 0, float left = 0, float top = 0, float width = 1, float height = 1)
        {
            if (viewports.ContainsKey(zOrder)) throw new OgreException("Can't create another viewport with Z-order " + zOrder);
            var v = new Viewport(cam, this, left, top, width, height, zOrder);
            viewports[zOrder] = v;
            return v;
        }
        public ushort NumViewports { get { return (ushort)viewports.Count; } }
        public Viewport GetViewport(ushort index) { return viewports.Values[index]; }
        public Viewport GetViewport(int index) { return viewports.Values[index]; }
        public void RemoveAllViewports() { viewports.Clear(); }
        /// <summary>
        /// No viewport is rendered and swapBuffers is ignored. Each call only feeds the frame-rate
        /// figures, timed by the wall clock since the previous call, or since construction for the
        /// first call.
        /// </summary>
        public virtual void Update(bool swapBuffers = true)
        {
            var now = DateTime.Now;
            double dt = (now - last).TotalSeconds;
            last = now; frames++;
            LastFPS = dt > 0 ? (float)(1 / dt) : 0;
            AverageFPS = frames == 1 ? LastFPS : AverageFPS + (LastFPS - AverageFPS) / frames;
            if (LastFPS > BestFPS) BestFPS = LastFPS;
            if (WorstFPS == 0 || LastFPS < WorstFPS) WorstFPS = LastFPS;
        }
        /// <summary>
        /// Saves a blank bitmap of the target's size, at least 1 by 1, instead of the rendered
        /// image that Ogre writes.
        /// </summary>
        public virtual void WriteContentsToFile(string filename)
        {
            using (var bmp = new System.Drawing.Bitmap((int)System.Math.Max(1, Width), (int)System.Math.Max(1, Height)))
                bmp.Save(filename);
        }
        public PixelFormat SuggestPixelFormat() { return PixelFormat.PF_A8R8G8B8; }
        /// <summary>
        /// Empty: dst is left untouched, whereas Ogre copies the target's pixels into it.
        /// </summary>
        public void CopyContentsToMemory(PixelBox dst, FrameBuffer buffer = FrameBuffer.FB_AUTO) { }
        public enum FrameBuffer { FB_FRONT, FB_BACK, FB_AUTO }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }
    public partial class RenderWindow : RenderTarget
    {
        public RenderWindow(string name, uint width, uint height, bool fullScreen, NameValuePairList misc) : base(name, width, height)
        {
            IsFullScreen = fullScreen; IsVisible = true; if (misc != null && misc.ContainsKey("colourDepth")) { uint d; if (uint.TryParse(misc["colourDepth"], out d)) ColourDepth = d; }
            long h; if (misc != null && misc.ContainsKey("externalWindowHandle") && long.TryParse(misc["externalWindowHandle"], out h)) externalWindow = new IntPtr(h);
        }
        readonly IntPtr externalWindow;
        public override bool IsPrimary { get { return true; } }
        public bool IsFullScreen { get; private set; }
        public bool IsClosed { get; private set; }
        public bool IsVisible { get; set; }
        public void SetVisible(bool v) { IsVisible = v; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        // Switching to a mode sizes the window the engine renders into to it, borderless at 0,0 in fullscreen.
        public void SetFullscreen(bool fullScreen, uint width, uint height)
        {
            IsFullScreen = fullScreen; Resize(width, height);
            var form = System.Windows.Forms.Control.FromHandle(externalWindow) as System.Windows.Forms.Form;
            if (form == null) return;
            if (fullScreen) { form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None; form.Location = new System.Drawing.Point(0, 0); }
            form.ClientSize = new System.Drawing.Size((int)width, (int)height);
        }
        public void Resize(uint width, uint height)
        {
            Width = width; Height = height;
            foreach (var v in viewports.Values) v.UpdateDimensions();
        }
        public void Destroy() { IsClosed = true; }
    }
    public partial class Viewport : IDisposable
    {
        Camera camera;
        public Viewport(Camera cam, RenderTarget target, float left, float top, float width, float height, int zOrder)
        {
            Target = target; Left = left; Top = top; Width = width; Height = height; ZOrder = zOrder;
            BackgroundColour = ColourValue.Black; OverlaysEnabled = true; SkiesEnabled = true; ShadowsEnabled = true; ClearEveryFrame = true; VisibilityMask = 0xFFFFFFFF; MaterialScheme = "Default";
            Camera = cam;
            UpdateDimensions();
        }
        public RenderTarget Target { get; private set; }
        public Camera Camera
        {
            get { return camera; }
            set
            {
                camera = value;
                if (camera != null) { camera.Viewport = this; if (camera.AutoAspectRatio && ActualHeight > 0) camera.AspectRatio = (float)ActualWidth / ActualHeight; }
            }
        }
        public float Left { get; private set; }
        public float Top { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }
        public int ZOrder { get; private set; }
        public int ActualLeft { get; private set; }
        public int ActualTop { get; private set; }
        public int ActualWidth { get; private set; }
        public int ActualHeight { get; private set; }
        public ColourValue BackgroundColour { get; set; }
        public bool OverlaysEnabled { get; set; }
        public bool SkiesEnabled { get; set; }
        public bool ShadowsEnabled { get; set; }
        public bool ClearEveryFrame { get; private set; }
        public uint VisibilityMask { get; set; }
        public string MaterialScheme { get; set; }
        /// <summary>
        /// The buffers mask is ignored; only the flag is kept.
        /// </summary>
        public void SetClearEveryFrame(bool clear, uint buffers = 3) { ClearEveryFrame = clear; }
        internal void UpdateDimensions()
        {
            ActualLeft = (int)(Left * Target.Width); ActualTop = (int)(Top * Target.Height);
            ActualWidth = (int)(Width * Target.Width); ActualHeight = (int)(Height * Target.Height);
            if (camera != null && camera.AutoAspectRatio && ActualHeight > 0) camera.AspectRatio = (float)ActualWidth / ActualHeight;
        }
        /// <summary>
        /// Empty, whereas Ogre renders the scene through this viewport's camera.
        /// </summary>
        public void Update() { }
        public void Dispose() { }
    }
}
