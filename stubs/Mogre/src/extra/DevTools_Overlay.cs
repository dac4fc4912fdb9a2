// Stand-in for the Mogre renderer (not the real library): an overlay layer; keeps its z-order, visibility and 2D containers.
using System.Collections.Generic;
namespace Mogre
{
    public partial class Overlay
    {
        readonly List<OverlayContainer> containers = new List<OverlayContainer>();
        internal Overlay(string name) { Name = name; }
        public string Name { get; private set; }
        public ushort ZOrder { get; set; }
        public bool IsVisible { get; private set; }
        public void Show() { IsVisible = true; }
        public void Add2D(OverlayContainer cont) { containers.Add(cont); }
    }
}
