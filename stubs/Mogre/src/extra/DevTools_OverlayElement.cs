// Stand-in for the Mogre renderer (not the real library): overlay elements (text areas, panels); keep their properties and children.
using System.Collections.Generic;
namespace Mogre
{
    public enum GuiMetricsMode { GMM_RELATIVE, GMM_RELATIVE_PIXELS }
    public enum GuiHorizontalAlignment { GHA_LEFT }
    public enum GuiVerticalAlignment { GVA_TOP }
    public partial class OverlayElement
    {
        public string Name { get; internal set; }
        public OverlayContainer Parent { get; internal set; }
        public string Caption { get; set; } = "";
        public float Top { get; set; }
        public float Left { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public GuiMetricsMode MetricsMode { get; set; }
        /// <summary>
        /// Starts false here until Show; Ogre creates overlay elements visible.
        /// </summary>
        public bool IsVisible { get; private set; }
        public void Show() { IsVisible = true; }
    }
    public partial class OverlayContainer : OverlayElement
    {
        readonly Dictionary<string, OverlayElement> children = new Dictionary<string, OverlayElement>();
        /// <summary>
        /// A repeated name throws ArgumentException here, not Ogre's OgreException.
        /// </summary>
        public void AddChild(OverlayElement elem) { children.Add(elem.Name, elem); elem.Parent = this; }
        public void RemoveChild(string name)
        {
            OverlayElement e;
            if (!children.TryGetValue(name, out e)) throw new OgreException("Child with name " + name + " not found.");
            children.Remove(name); e.Parent = null;
        }
    }
    public partial class PanelOverlayElement : OverlayContainer { }
    public partial class TextAreaOverlayElement : OverlayElement
    {
        public string FontName { get; set; } = "";
        public float CharHeight { get; set; }
        public float SpaceWidth { get; set; }
    }
}
