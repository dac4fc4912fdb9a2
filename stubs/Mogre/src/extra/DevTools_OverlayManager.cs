// Stand-in for the Mogre renderer (not the real library): overlay manager; keeps overlays and overlay elements by name, draws nothing.
using System.Collections.Generic;
namespace Mogre
{
    public partial class OverlayManager
    {
        public static OverlayManager Singleton { get; private set; }
        readonly Dictionary<string, Overlay> overlays = new Dictionary<string, Overlay>();
        readonly Dictionary<string, OverlayElement> elements = new Dictionary<string, OverlayElement>();
        public OverlayManager() { Singleton = this; }
        /// <summary>
        /// Fixed at 1024 by 768 here; Ogre reads the current viewport.
        /// </summary>
        public int ViewportWidth { get; internal set; } = 1024;
        public int ViewportHeight { get; internal set; } = 768;
        public Overlay Create(string name)
        {
            if (overlays.ContainsKey(name)) throw new OgreException("Overlay " + name + " already exists.");
            return overlays[name] = new Overlay(name);
        }
        public Overlay GetByName(string name) { Overlay o; return overlays.TryGetValue(name, out o) ? o : null; }
        public OverlayElement CreateOverlayElement(string typeName, string instanceName)
        {
            if (elements.ContainsKey(instanceName)) throw new OgreException("OverlayElement with name " + instanceName + " already exists.");
            OverlayElement e;
            if (typeName == "TextArea") e = new TextAreaOverlayElement();
            else if (typeName == "Panel") e = new PanelOverlayElement();
            else throw new OgreException("Cannot locate factory for element type " + typeName);
            e.Name = instanceName;
            return elements[instanceName] = e;
        }
        /// <summary>
        /// An unknown element is ignored here; Ogre throws instead.
        /// </summary>
        public void DestroyOverlayElement(OverlayElement element) { elements.Remove(element.Name); }
    }
}
