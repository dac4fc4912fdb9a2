/*
 * Plays a list of media files one after another in a Windows Forms window through a DirectShow
 * filter graph. InitializeClips opens the first playable file. PlayMovieInWindow builds its graph,
 * parents the video window to this form and has the graph post WMGraphNotify here. WndProc passes
 * those messages to HandleGraphEvent, which calls NextClip on each finished clip and closes the
 * form when no file is left. Escape, Alt+F4 or a close request while Running only halt playback
 * and clear Running; a later close releases the graph.
 */
namespace Seltalia.Crazytv.Client.VideoPlayer {
  using System;
  using System.IO;
  using System.Reflection;
  using System.ComponentModel;
  using System.Resources;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using System.Drawing;
  using DirectShowLib;

  public class VideoForm : Form {
    /// <summary>
    /// Message id registered with the graph through SetNotifyWindow and matched in WndProc.
    /// </summary>
    private const int WMGraphNotify = 0x400 + 13;
    private const int VolumeFull = 0;
    private const int VolumeSilence = -10000;

    private string[] fileNames;
    private int currentFileIndex;

    IGraphBuilder graphBuilder;
    IMediaControl mediaControl;
    IMediaEventEx mediaEventEx;
    IVideoWindow videoWindow;
    IBasicAudio basicAudio;
    IBasicVideo basicVideo;
    IMediaSeeking mediaSeeking;
    IMediaPosition mediaPosition;
    IVideoFrameStep frameStep;

    bool isAudioOnly = false;
    PlayState currentState = PlayState.Stopped;

    private System.ComponentModel.IContainer components;

    IntPtr hDrain = IntPtr.Zero;

    /// <summary>
    /// Starts true and is cleared by Halt. OnClosing reads it to decide whether a close request is
    /// cancelled.
    /// </summary>
    public bool Running { get; private set; }

    public VideoForm() {
      this.Running = true;
      this.InitializeComponent();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// In fullscreen mode the window is borderless and maximised. Otherwise it takes the configured
    /// size, falling back to the framebuffer width and height when that size is Size.Empty, and the
    /// configured desktop position.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoForm));
      this.SuspendLayout();
      this.Name = "VidForm";
      this.Text = ClientMain.AppData.WindowTitle;
      if(ClientMain.AppData.Graphic_fullscreen) {
          this.FormBorderStyle = FormBorderStyle.None;
          this.WindowState = FormWindowState.Maximized;
      } else {
          this.Size = ClientMain.AppData.Graphic_Window_size == Size.Empty ? new Size((int)ClientMain.AppData.Graphic_Framebuffer_width, (int)ClientMain.AppData.Graphic_Framebuffer_height) : ClientMain.AppData.Graphic_Window_size;
          this.SetDesktopLocation(ClientMain.AppData.Graphic_Window_position.X, ClientMain.AppData.Graphic_Window_position.Y);
      }
      this.BackColor = Color.Black;
      this.ResumeLayout(false);
      this.Select();
    }

    #region Clip Management

    public void InitializeClips(params string[] clips)
    {
      this.fileNames= clips;
      this.currentFileIndex = 0;
      this.OpenClip();
    }

    private void NextClip() {
        this.StopClip();
        this.currentFileIndex++;
        this.OpenClip();
    }

    private void OpenClip() {
        // Skips entries that are null, empty or not existing files. For example, ["",
        // "missing.avi", "intro.avi"] starts at index 2.
        while(currentFileIndex < fileNames.Length && (string.IsNullOrEmpty(fileNames[currentFileIndex]) || !File.Exists(fileNames[currentFileIndex])))
            currentFileIndex++;

        if (this.currentFileIndex >= this.fileNames.Length) {
          // With no playable file left, the form asks to close. While Running is still true,
          // OnClosing turns this into a halt that clears Running and leaves the form open.
          this.Close();
          return;
        }

        this.currentState = PlayState.Stopped;
        
        this.PlayMovieInWindow(this.fileNames[currentFileIndex]);
    }
    #endregion

    #region Interface Setup
    private void PlayMovieInWindow(string filename) {
      int hr = 0;

      if (filename == string.Empty)
          return;

      if (this.graphBuilder != null)
        this.CloseInterfaces();

      this.graphBuilder = (IGraphBuilder)new FilterGraph();
      hr = this.graphBuilder.RenderFile(filename, null);
      string s = DsError.GetErrorText(hr);
      DsError.ThrowExceptionForHR(hr);

      this.mediaControl = (IMediaControl)this.graphBuilder;
      this.mediaEventEx = (IMediaEventEx)this.graphBuilder;
      this.mediaSeeking = (IMediaSeeking)this.graphBuilder;
      this.mediaPosition = (IMediaPosition)this.graphBuilder;

      // These casts use as, so a graph without these interfaces yields null, which CheckVisibility
      // treats as audio-only.
      videoWindow = this.graphBuilder as IVideoWindow;
      basicVideo = this.graphBuilder as IBasicVideo;
      basicAudio = this.graphBuilder as IBasicAudio;

      this.CheckVisibility();

      // From here on the graph posts WMGraphNotify to this window when events are queued.
      hr = this.mediaEventEx.SetNotifyWindow(this.Handle, WMGraphNotify, IntPtr.Zero);
      DsError.ThrowExceptionForHR(hr);

      if (!isAudioOnly) {
        hr = videoWindow.put_Owner(this.Handle);
        DsError.ThrowExceptionForHR(hr);

        hr = videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings | WindowStyle.ClipChildren);
        DsError.ThrowExceptionForHR(hr);

        hr = this.InitVideoWindow();
        DsError.ThrowExceptionForHR(hr);

        this.GetFrameStepInterface();
      }

      this.Focus();

      hr = this.mediaControl.Run();
      DsError.ThrowExceptionForHR(hr);

      this.currentState = PlayState.Running;
    }

    private int InitVideoWindow() {
      int hr;
      int vw, vh;

      if (this.basicVideo == null)
        return 0;

      hr = this.basicVideo.GetVideoSize(out vw, out vh);
      // For this result the video window is left unpositioned and 0 is returned.
      if (hr == unchecked((int)0x80040215))
        return 0;

      System.Single sw = this.Width;
      System.Single sh = this.Height;

      System.Single scaledW;
      Int32 x = 0;
      Int32 y = 0;

      // Letterboxes the video at its own aspect ratio: the limiting dimension sets the scale and
      // the other axis is centred. A 1280x720 window with a 640x480 video scales by 1.5 to 960x720
      // at x = 160. An 800x600 window with a 1280x720 video scales by 0.625 to 800x450 at y = 75.
      if (sw / sh > (float)vw / (float)vh) // window aspect vs video aspect
      {
          scaledW = sh / vh;
          x = (int)(0.5f * (sw - scaledW * vw));
      } else {
          scaledW = sw / vw;
          y = (int)(0.5f * (sh - scaledW * vh));
      }
      vw = (int)(scaledW * vw);
      vh = (int)(scaledW * vh);


      hr = this.videoWindow.SetWindowPosition(x, y, vw, vh);
      return hr;
    }

    private void MoveVideoWindow() {
      int hr = 0;

      if (this.videoWindow != null) {
        hr = videoWindow.SetWindowPosition(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width, this.ClientRectangle.Height);
        DsError.ThrowExceptionForHR(hr);
      }
    }

    private void CheckVisibility() {
      int hr = 0;

      if ((this.videoWindow == null) || (this.basicVideo == null)) {
        // Audio-only files have no video interfaces.  This might also
        // be a file whose video component uses an unknown video codec.
        isAudioOnly = true;
        return;
      }
      else {
        isAudioOnly = false;
      }

      OABool lVisible;
      hr = videoWindow.get_Visible(out lVisible);
      if (hr < 0) {
        if (hr == unchecked((int)0x80004002)) // 0x80004002 = E_NOINTERFACE
	      {
          // This indicates a file type whose video component uses an
          // unknown video codec.  Assume we are playing an audio file.
          isAudioOnly = true;
        }
          else
          {
          DsError.ThrowExceptionForHR(hr);
        }
      }
    }

    private bool GetFrameStepInterface() {
      int hr = 0;
      IVideoFrameStep frameStepTest;

      // Get the frame step interface, if supported
      frameStepTest = (IVideoFrameStep)this.graphBuilder;

      // The frame-step interface is kept only when CanStep(0, null) returns 0; otherwise frameStep
      // is set to null.
      hr = frameStepTest.CanStep(0, null);
      if (hr == 0) {
        this.frameStep = frameStepTest;
        return true;
      }
      else {
        this.frameStep = null;
        return false;
      }
    }
    #endregion

    #region Interface Cleanup
    private void CloseInterfaces() {
      int hr = 0;

      // Teardown order: hide and un-parent the video window, stop notifications to this form,
      // clear every interface field, then release the graph.
      lock (this) {
        if ((this.videoWindow != null) && (!isAudioOnly)) {
          try {

            this.ToggleFullScreen(false);

            hr = this.videoWindow.put_Visible(DirectShowLib.OABool.False);
            DsError.ThrowExceptionForHR(hr);
          }
          catch (Exception ex) {
            Console.WriteLine(ex.ToString());
          }

          hr = this.videoWindow.put_Owner(IntPtr.Zero);
          DsError.ThrowExceptionForHR(hr);
        }

        if (this.mediaEventEx != null) {
          hr = this.mediaEventEx.SetNotifyWindow(IntPtr.Zero, 0, IntPtr.Zero);
          DsError.ThrowExceptionForHR(hr);
        }

        if (this.mediaEventEx != null)
          this.mediaEventEx = null;

        if (this.mediaSeeking != null)
          this.mediaSeeking = null;

        if (this.mediaPosition != null)
          this.mediaPosition = null;

        if (this.mediaControl != null)
          this.mediaControl = null;

        if (this.basicAudio != null)
          this.basicAudio = null;

        if (this.basicVideo != null)
          this.basicVideo = null;

        if (this.videoWindow != null)
          this.videoWindow = null;

        if (this.frameStep != null)
          this.frameStep = null;

        // The other fields are casts of graphBuilder, so they are only cleared. The single
        // ReleaseComObject call acts on that same wrapper.
        if (this.graphBuilder != null)
          if (Marshal.IsComObject(this.graphBuilder)) Marshal.ReleaseComObject(this.graphBuilder);
        this.graphBuilder = null;

        GC.Collect();
      }
    }

    #endregion

    #region Graph Events
    private void StopClip() {
      DsLong pos = new DsLong(0);

      if ((this.mediaControl == null) || (this.mediaSeeking == null))
        return;

      // Only a paused or running graph is changed: it is stopped, rewound to position 0 and left
      // paused, while currentState records Stopped.
      if ((this.currentState == PlayState.Paused) || (this.currentState == PlayState.Running)) {
        this.mediaControl.Stop();
        this.currentState = PlayState.Stopped;

        this.mediaSeeking.SetPositions(pos, AMSeekingSeekingFlags.AbsolutePositioning,
          null, AMSeekingSeekingFlags.NoPositioning);

        this.mediaControl.Pause();
      }
    }

    private int ToggleFullScreen(bool fullscreen) {
      int hr = 0;
      OABool lMode;

      if (this.isAudioOnly || (this.videoWindow == null))
        return 0;

      hr = this.videoWindow.get_FullScreenMode(out lMode);
      DsError.ThrowExceptionForHR(hr);

      // Entering full screen saves the current message drain in hDrain and routes the video
      // window's messages to this form. Leaving restores that drain and brings the video window to
      // the foreground. A request matching the current mode does nothing beyond the mode query.
      if (lMode == OABool.False && fullscreen != false) {

        hr = this.videoWindow.get_MessageDrain(out this.hDrain);
        DsError.ThrowExceptionForHR(hr);

        hr = this.videoWindow.put_MessageDrain(this.Handle);
        DsError.ThrowExceptionForHR(hr);

        lMode = OABool.True;
        hr = this.videoWindow.put_FullScreenMode(lMode);
        DsError.ThrowExceptionForHR(hr);
      }
      else if (lMode == OABool.True && fullscreen == false) {
        lMode = OABool.False;
        hr = this.videoWindow.put_FullScreenMode(lMode);
        DsError.ThrowExceptionForHR(hr);

        hr = this.videoWindow.put_MessageDrain(this.hDrain);
        DsError.ThrowExceptionForHR(hr);

        hr = this.videoWindow.SetWindowForeground(OABool.True);
        DsError.ThrowExceptionForHR(hr);
      }
      return hr;
    }

    private void HandleGraphEvent() {
      EventCode evCode;
      IntPtr evParam1, evParam2;

      if (this.mediaEventEx == null)
        return;

      // A timeout of 0 makes GetEvent return at once, so the loop drains every queued event and
      // ends when the queue is empty.
      while (this.mediaEventEx.GetEvent(out evCode, out evParam1, out evParam2, 0) == 0) {
        // Free memory associated with callback, since we're not using it
        this.mediaEventEx.FreeEventParams(evCode, evParam1, evParam2);

        // At the end of the clip, go on to the next one
        if (evCode == EventCode.Complete) {
          DsLong pos = new DsLong(0);
          // NextClip replaces the graph and mediaEventEx, so later iterations read events from the
          // next clip's graph.
          this.NextClip();

        }
      }
    }

    protected override void WndProc(ref Message m) {
      switch (m.Msg) {
        case WMGraphNotify: {
            HandleGraphEvent();
            break;
          }

      }

      // Each window message is also forwarded to the video window while one exists.
      if (this.videoWindow != null)
        this.videoWindow.NotifyOwnerMessage(m.HWnd, m.Msg, m.WParam, m.LParam);

      base.WndProc(ref m);
    }
    #endregion

    #region UI Control Events
    protected override void OnKeyDown(KeyEventArgs e) {
      switch (e.KeyCode) {
        case Keys.Escape:
          Halt();
          e.Handled = true;
          break;
        case Keys.F4:
          if (e.Modifiers == Keys.Alt) {
            Halt();
            e.Handled = true;
          }
          break;

      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Stops the current clip and clears Running without closing the form or releasing the graph.
    /// </summary>
    void Halt() {
      this.StopClip();
      this.Running = false;

    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
      // A close request while Running is cancelled and only halts playback. Once Running is false,
      // the interfaces are released and the close goes ahead.
      if (this.Running) {
        this.Halt();
        e.Cancel = true;
      }
      else {
        this.CloseInterfaces();
        base.OnClosing(e);
      }
    }
    #endregion

  
  }


}
