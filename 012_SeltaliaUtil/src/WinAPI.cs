/*
 * Declares P/Invoke signatures for Win32 message boxes, multimedia timer resolution, the console
 * window, window geometry, process affinity and icon creation. It also declares the flag values
 * and structs these calls pass. The structs use sequential layout so that their fields keep the
 * native field order. The calls are not wrapped, so callers check return values themselves.
 */
using System;
using System.Runtime.InteropServices;

namespace Seltalia.Util
{
    /// <summary>
    /// The Windows API functions the libraries call. Under Mono, kernel32, user32 and winmm are
    /// mapped to stubs/win32 by each assembly's dllmap.
    /// </summary>
    public static class WinAPI
    {
        /// <summary>
        /// Options combine by OR: YesNo | IconExclamation is 0x34, with the buttons in the low
        /// bits, the icon in 0x30 and SetForeground in a high bit.
        /// </summary>
        [Flags]
        public enum MessageBoxOptions : uint
        {
            OkOnly = 0x0,
            OkCancel = 0x1,
            YesNoCancel = 0x3,
            YesNo = 0x4,
            IconExclamation = 0x30,
            SetForeground = 0x10000
        }

        /// <summary>
        /// These are the button IDs that MessageBox returns for the button that was pressed.
        /// </summary>
        public enum MessageBoxResult : uint
        {
            Ok = 1,
            Cancel = 2,
            Yes = 6,
            No = 7
        }

        /// <summary>
        /// Passed by ref to timeGetDevCaps together with its size, which is 8 bytes for two uints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Timecaps
        {
            public uint wPeriodMin;
            public uint wPeriodMax;
        }

        /// <summary>
        /// Right and Bottom are edge coordinates, not sizes, so the width is Right - Left.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// The bool field marshals as a 4-byte Win32 BOOL by default, which keeps the following
        /// fields at their native offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Iconinfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// CharSet.Unicode marshals both strings as UTF-16 and binds to the wide entry point.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern MessageBoxResult MessageBox(IntPtr hWnd, string text, string caption, MessageBoxOptions options);

        [DllImport("winmm.dll")]
        public static extern uint timeGetDevCaps(ref Timecaps timeCaps, uint sizeTimeCaps);

        /// <summary>
        /// Each timeBeginPeriod call needs a later timeEndPeriod call with the same period value.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern uint timeBeginPeriod(uint period);

        [DllImport("winmm.dll")]
        public static extern uint timeEndPeriod(uint period);

        /// <summary>
        /// Returns IntPtr.Zero when the process has no console, which
        /// Utils.ApplicationHasConsoleWindow tests for.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out Rect rect);

        [DllImport("kernel32.dll")]
        public static extern bool SetProcessAffinityMask(IntPtr process, uint processAffinityMask);

        [DllImport("user32.dll")]
        public static extern bool GetIconInfo(IntPtr hIcon, ref Iconinfo iconInfo);

        [DllImport("user32.dll")]
        public static extern IntPtr CreateIconIndirect(ref Iconinfo iconInfo);
    }
}
