// Stand-in for the MQuickGUI library (not the real library): text widget with cursor and the text box that edits it from key input; draws nothing.
using Mogre;
using WF = System.Windows.Forms;
namespace MQuickGUI
{
    public class Text
    {
        public enum TruncateMode { NONE }
        public readonly TextCursor mTextCursor = new TextCursor();
        internal string caption = "", font;
        internal float characterHeight;
        internal ColourValue colour = ColourValue.White;
        internal GuiHorizontalAlignment horizontalAlignment;
        internal GuiVerticalAlignment verticalAlignment;
        TruncateMode truncateMode;
        internal int cursorIndex;
        public void setTruncateMode(TruncateMode mode) { truncateMode = mode; }
        internal void setCaption(string text) { caption = text ?? ""; cursorIndex = System.Math.Min(cursorIndex, caption.Length); }
        internal string getCaption() { return caption; }
        public void setCursorIndex(int index) { cursorIndex = System.Math.Max(0, System.Math.Min(index, caption.Length)); }
    }
    public class TextCursor
    {
        bool visible;
        public void show() { visible = true; }
        public void hide() { visible = false; }
    }
    public class TextBox : Widget
    {
        internal TextBox(string name, Vector4 d, QGuiMetricsMode p, QGuiMetricsMode s) : base(name, d, p, s) { }
        public Text mTextWidget { get { return textWidget; } }
        public Text TextWidget { get { return textWidget; } }
        public void KeyPress(char c)
        {
            if (char.IsControl(c)) return;
            var t = textWidget;
            t.caption = t.caption.Insert(t.cursorIndex, c.ToString());
            t.cursorIndex++;
        }
        public void KeyDown(WF.KeyEventArgs e)
        {
            var t = textWidget;
            switch (e.KeyCode)
            {
                case WF.Keys.Back: if (t.cursorIndex > 0) { t.caption = t.caption.Remove(t.cursorIndex - 1, 1); t.cursorIndex--; } break;
                case WF.Keys.Delete: if (t.cursorIndex < t.caption.Length) t.caption = t.caption.Remove(t.cursorIndex, 1); break;
                case WF.Keys.Left: t.setCursorIndex(t.cursorIndex - 1); break;
                case WF.Keys.Right: t.setCursorIndex(t.cursorIndex + 1); break;
                case WF.Keys.Home: t.cursorIndex = 0; break;
                case WF.Keys.End: t.cursorIndex = t.caption.Length; break;
            }
        }
        public void KeyUp(WF.KeyEventArgs e) { }
    }
}
