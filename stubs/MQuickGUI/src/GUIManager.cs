// Stand-in for the MQuickGUI library (not the real library): the GUI manager; keeps its sheets, the active sheet, window size and time, draws nothing.
using System.Collections.Generic;
namespace MQuickGUI
{
    public enum QGuiMetricsMode { QGUI_GMM_RELATIVE, QGUI_GMM_ABSOLUTE }
    public class GUIManager
    {
        static GUIManager singleton;
        public static GUIManager Singleton { get { return singleton ?? (singleton = new GUIManager()); } }
        readonly Dictionary<string, Sheet> sheets = new Dictionary<string, Sheet>();
        Sheet activeSheet;
        float windowWidth, windowHeight, time;
        public void _notifyWindowDimensions(float width, float height) { windowWidth = width; windowHeight = height; }
        public Sheet createSheet(string name) { var s = new Sheet(name); sheets.Add(name, s); return s; }
        public Sheet getSheet(string name) { Sheet s; return sheets.TryGetValue(name, out s) ? s : null; }
        public void setActiveSheet(Sheet sheet) { activeSheet = sheet; }
        public void injectTime(float time) { this.time += time; }
    }
}
