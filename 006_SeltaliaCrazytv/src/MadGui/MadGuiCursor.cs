/*
 * Maps Miyagi cursor types to PNG images under visio/cursors and turns each image into a Windows
 * cursor whose hotspot is the top-left pixel. Loaded cursors go into a static cache shared by all
 * instances and keyed by file path. Any cursor type without an entry here uses the FormsCursor
 * default.
 */
using Miyagi.Core;
using Seltalia.Util;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Seltalia.Util.LogSystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Seltalia.Crazytv.MadGui
{
    [SuppressMessage("Microsoft.Design", "CA1060:MoveP/InvokeToNativeMethodsClass", Justification = "Not all P/Invoke calls are in this class")]
    public class MadGuiCursor : FormsCursor
    {
        private static readonly string basePath = Path.Combine("visio", "cursors");
        /// <summary>
        /// Only successful loads are stored, so a file that failed to load is tried again on each
        /// later request. Types that share an image share one entry, because the key is the path.
        /// </summary>
        private static Dictionary<string, Cursor> cursors = new Dictionary<string, Cursor>();

        public MadGuiCursor(Form form) : base(form)
        {
        }

        /// <summary>
        /// Several pairs of types map to the same image (SRLeftRight and SWLeft, SRMiddleTopBottom
        /// and SWMiddle, and the two corner pairs), so they show the same cursor.
        /// </summary>
        protected override Cursor GetCursorByType(CursorType value)
        {
            switch (value)
            {
                case CursorType.Normal:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_pointer.png"));
                case CursorType.HandOpen:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_move.png"));
                case CursorType.No:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_forbidden.png"));
                case CursorType.Help:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_tooltip.png"));
                case CursorType.SRLeftRight:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_left.png"));
                case CursorType.SWLeft:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_left.png"));
                case CursorType.SRMiddleTopBottom:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_top.png"));
                case CursorType.SWMiddle:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_top.png"));
                case CursorType.SRTopLeft:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_topleft.png"));
                case CursorType.SWTopLeft:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_topleft.png"));
                case CursorType.SRTopRight:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_topright.png"));
                case CursorType.SWTopRight:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_resize_topright.png"));
                case CursorType.SWDemolish:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_demolish.png"));
                case CursorType.EditText:
                    return LoadCursor(Path.Combine(basePath, "gui_3d_mouse_text.png"));

            }

            return base.GetCursorByType(value);
        }

        /// <summary>
        /// Returns the cached cursor when there is one. Otherwise it builds the cursor from the
        /// bitmap and caches it, or logs the error and returns null, so callers must handle a null
        /// cursor.
        /// </summary>
        protected static Cursor LoadCursor(string filename)
        {
            Cursor cursor;
            if (cursors.TryGetValue(filename, out cursor)) {
                return cursor;
            }

            try {
                using (var btmp = new Bitmap(filename)) {
                    // The Win32 icon info from GetIconInfo holds the bitmaps of the icon made from
                    // the image. A zero hotspot makes the click point the top-left pixel, and
                    // fIcon false makes CreateIconIndirect build a cursor rather than an icon.
                    IntPtr ptr = btmp.GetHicon();
                    WinAPI.Iconinfo info = new WinAPI.Iconinfo();
                    WinAPI.GetIconInfo(ptr, ref info);
                    info.xHotspot = 0;
                    info.yHotspot = 0;
                    info.fIcon = false;
                    ptr = WinAPI.CreateIconIndirect(ref info);
                    cursor = new Cursor(ptr);
                }
            }
            catch (Exception e) {
                // A missing file or unreadable image ends here, and nothing is added to the cache.
                Logging.Error("Could not load mouse cursor '{0}': {1}", filename, e);
                return null;
            }
            // The key cannot be present yet, because TryGetValue failed for it at the start.
            cursors.Add(filename, cursor);
            return cursor;
        }
    }
}
