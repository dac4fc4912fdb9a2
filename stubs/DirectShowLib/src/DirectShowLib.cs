// Stand-in for DirectShowLib (not the real library): a filter graph that "plays" a clip for its length without decoding or drawing, then reports EventCode.Complete.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace DirectShowLib
{
    public enum OABool { False = 0, True = -1 }

    [Flags]
    public enum WindowStyle { ClipChildren = 0x02000000, ClipSiblings = 0x04000000, Child = 0x40000000 }

    public enum EventCode { Complete = 0x01 }

    [Flags]
    public enum AMSeekingSeekingFlags { NoPositioning = 0, AbsolutePositioning = 1 }

    public partial class DsLong
    {
        public DsLong(long value) { Value = value; }
        internal long Value { get; private set; }
    }

    public static partial class DsError
    {
        public static string GetErrorText(int hr)
        {
            return hr >= 0 ? "No error." : "Error 0x" + hr.ToString("X8") + ".";
        }

        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) throw new COMException(GetErrorText(hr), hr);
        }
    }

    public interface IGraphBuilder { int RenderFile(string lpcwstrFile, string lpcwstrPlayList); }
    public interface IMediaControl { int Run(); int Pause(); int Stop(); }
    public interface IMediaPosition { }
    public interface IBasicAudio { }
    public interface IBasicVideo { int GetVideoSize(out int pWidth, out int pHeight); }
    public interface IVideoFrameStep { int CanStep(int bMultiple, object pStepObject); }

    public interface IMediaEventEx
    {
        int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);
        int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);
        int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    public interface IMediaSeeking
    {
        int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
    }

    public interface IVideoWindow
    {
        int put_Owner(IntPtr Owner);
        int put_WindowStyle(WindowStyle WindowStyle);
        int get_Visible(out OABool pVisible);
        int put_Visible(OABool Visible);
        int get_FullScreenMode(out OABool FullScreenMode);
        int put_FullScreenMode(OABool FullScreenMode);
        int get_MessageDrain(out IntPtr Drain);
        int put_MessageDrain(IntPtr Drain);
        int SetWindowForeground(OABool Focus);
        int SetWindowPosition(int Left, int Top, int Width, int Height);
        int NotifyOwnerMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
    }

    // Plays on a clock: Run starts it, Pause/Stop hold it, and reaching the clip's length queues Complete
    // and sends the notify message to the notify window's WndProc on its own thread.
    public partial class FilterGraph : IGraphBuilder, IMediaControl, IMediaEventEx, IMediaSeeking, IMediaPosition,
        IVideoWindow, IBasicVideo, IBasicAudio, IVideoFrameStep
    {
        const int E_ABORT = unchecked((int)0x80004004);
        const long DefaultLength = 10000000; // one second, in 100 ns units, when the file gives no length
        static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic,
            null, new[] { typeof(Message).MakeByRefType() }, null);

        readonly object sync = new object();
        readonly Queue<EventCode> events = new Queue<EventCode>();
        long length, position, startedAt;
        bool running, visible = true, fullScreen;
        int width = 640, height = 480;
        System.Threading.Timer timer;
        IntPtr notifyWindow, notifyParam, owner, drain;
        int notifyMessage;

        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
        {
            // A path that does not exist still returns success here, with a length of zero, so Run
            // completes at once; DirectShow's RenderFile instead fails with an error code for a
            // missing file.
            length = File.Exists(lpcwstrFile) ? ReadAviLength(lpcwstrFile) : 0;
            position = 0;
            return 0;
        }

        // Length and frame size from an AVI main header; other files play for DefaultLength.
        long ReadAviLength(string file)
        {
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(file)))
                {
                    byte[] head = r.ReadBytes(88);
                    if (head.Length == 88 && head[0] == 'R' && head[8] == 'A' && head[9] == 'V' && head[10] == 'I' && head[24] == 'a' && head[25] == 'v' && head[26] == 'i' && head[27] == 'h')
                    {
                        long microPerFrame = BitConverter.ToUInt32(head, 32), frames = BitConverter.ToUInt32(head, 48);
                        width = BitConverter.ToInt32(head, 64);
                        height = BitConverter.ToInt32(head, 68);
                        return microPerFrame * frames * 10;
                    }
                }
            }
            catch (IOException) { }
            return DefaultLength;
        }

        long Now { get { return DateTime.UtcNow.Ticks; } }

        public int Run()
        {
            lock (sync)
            {
                if (running) return 0;
                running = true;
                startedAt = Now;
                long remaining = Math.Max(0, length - position);
                timer = new System.Threading.Timer(_ => Finish(), null, remaining / 10000, Timeout.Infinite);
            }
            return 0;
        }

        public int Pause() { Hold(); return 0; }
        public int Stop() { Hold(); return 0; }

        void Hold()
        {
            lock (sync)
            {
                if (!running) return;
                running = false;
                position = Math.Min(length, position + Now - startedAt);
                timer.Dispose();
            }
        }

        void Finish()
        {
            lock (sync)
            {
                if (!running) return;
                running = false;
                position = length;
                events.Enqueue(EventCode.Complete);
            }
            // Only a notify window that is a Windows Forms control in this process gets the
            // message, delivered by calling its WndProc on its own thread; DirectShow posts the
            // message to any window handle.
            Control window = notifyWindow == IntPtr.Zero ? null : Control.FromHandle(notifyWindow);
            if (window == null || window.IsDisposed) return;
            IntPtr hwnd = notifyWindow, param = notifyParam;
            int msg = notifyMessage;
            try { window.BeginInvoke((Action)(() => wndProc.Invoke(window, new object[] { Message.Create(hwnd, msg, IntPtr.Zero, param) }))); }
            catch (InvalidOperationException) { }
        }

        public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
        {
            if ((dwCurrentFlags & AMSeekingSeekingFlags.AbsolutePositioning) != 0 && pCurrent != null)
            {
                bool wasRunning = running;
                Hold();
                position = Math.Max(0, Math.Min(length, pCurrent.Value));
                if (wasRunning) Run();
            }
            return 0;
        }

        /// <summary>
        /// msTimeout is ignored in this stub: with no event queued this returns E_ABORT at once,
        /// where DirectShow first waits up to that many milliseconds for an event.
        /// </summary>
        public int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout)
        {
            lParam1 = lParam2 = IntPtr.Zero;
            lock (sync)
            {
                lEventCode = events.Count > 0 ? events.Dequeue() : 0;
                return lEventCode != 0 ? 0 : E_ABORT;
            }
        }

        public int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2) { return 0; }

        public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData)
        {
            notifyWindow = hwnd; notifyMessage = lMsg; notifyParam = lInstanceData;
            return 0;
        }

        public int put_Owner(IntPtr Owner) { owner = Owner; return 0; }
        /// <summary>
        /// The window style is ignored here, as are the foreground, position and owner-message
        /// calls below, because this stub creates no video window; DirectShow applies them to its
        /// renderer's window.
        /// </summary>
        public int put_WindowStyle(WindowStyle WindowStyle) { return 0; }
        public int get_Visible(out OABool pVisible) { pVisible = visible ? OABool.True : OABool.False; return 0; }
        public int put_Visible(OABool Visible) { visible = Visible != OABool.False; return 0; }
        public int get_FullScreenMode(out OABool FullScreenMode) { FullScreenMode = fullScreen ? OABool.True : OABool.False; return 0; }
        public int put_FullScreenMode(OABool FullScreenMode) { fullScreen = FullScreenMode != OABool.False; return 0; }
        public int get_MessageDrain(out IntPtr Drain) { Drain = drain; return 0; }
        public int put_MessageDrain(IntPtr Drain) { drain = Drain; return 0; }
        public int SetWindowForeground(OABool Focus) { return 0; }
        public int SetWindowPosition(int Left, int Top, int Width, int Height) { return 0; }
        public int NotifyOwnerMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }

        /// <summary>
        /// Unless ReadAviLength found an AVI main header, this gives the starting 640 by 480 and
        /// not a size read from the video stream as DirectShow does.
        /// </summary>
        public int GetVideoSize(out int pWidth, out int pHeight) { pWidth = width; pHeight = height; return 0; }

        public int CanStep(int bMultiple, object pStepObject) { return 0; }
    }
}
