// Stand-in for the MQuickGUI library (not the real library): sheets, windows and labels; keep their children and properties, draw nothing.
using System.Collections.Generic;
using Mogre;
namespace MQuickGUI
{
    public class Widget
    {
        protected readonly string name;
        protected Vector4 dimensions;
        protected QGuiMetricsMode positionMode, sizeMode;
        protected bool visible = true;
        protected readonly Text textWidget = new Text();
        internal Widget(string name, Vector4 dimensions, QGuiMetricsMode positionMode, QGuiMetricsMode sizeMode)
        { this.name = name; this.dimensions = dimensions; this.positionMode = positionMode; this.sizeMode = sizeMode; }
        public void show() { visible = true; }
        public void hide() { visible = false; }
        public void setText(string text) { textWidget.setCaption(text); }
        public string getText() { return textWidget.getCaption(); }
        public void setFont(string font) { textWidget.font = font; }
        public void setCharacterHeight(float relativeHeight) { textWidget.characterHeight = relativeHeight; }
    }
    public class Sheet : Widget
    {
        readonly Dictionary<string, Window> windows = new Dictionary<string, Window>();
        internal Sheet(string name) : base(name, new Vector4(0, 0, 1, 1), QGuiMetricsMode.QGUI_GMM_RELATIVE, QGuiMetricsMode.QGUI_GMM_RELATIVE) { }
        public Window createWindow(string name, Vector4 dimensions, QGuiMetricsMode positionMode, QGuiMetricsMode sizeMode)
        { var w = new Window(name, dimensions, positionMode, sizeMode); windows.Add(name, w); return w; }
    }
    public class Window : Widget
    {
        readonly Dictionary<string, Widget> children = new Dictionary<string, Widget>();
        ushort zOrder;
        internal Window(string name, Vector4 d, QGuiMetricsMode p, QGuiMetricsMode s) : base(name, d, p, s) { }
        public void setZOrder(ushort zOrder) { this.zOrder = zOrder; }
        public Label createLabel(string name, Vector4 dimensions, string texture, QGuiMetricsMode positionMode, QGuiMetricsMode sizeMode)
        { var l = new Label(name, dimensions, texture, positionMode, sizeMode); children.Add(name, l); return l; }
        public TextBox createTextBox(string name, Vector4 dimensions, QGuiMetricsMode positionMode, QGuiMetricsMode sizeMode)
        { var t = new TextBox(name, dimensions, positionMode, sizeMode); children.Add(name, t); return t; }
    }
    public class Label : Widget
    {
        readonly string texture;
        internal Label(string name, Vector4 d, string texture, QGuiMetricsMode p, QGuiMetricsMode s) : base(name, d, p, s) { this.texture = texture; }
        public Text getTextWidget() { return textWidget; }
        public void alignText(GuiHorizontalAlignment ha, GuiVerticalAlignment va) { textWidget.horizontalAlignment = ha; textWidget.verticalAlignment = va; }
        public void setTextColor(ColourValue color) { textWidget.colour = color; }
    }
}
