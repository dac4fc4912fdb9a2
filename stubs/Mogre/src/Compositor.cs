// Stand-in for the Mogre renderer (not the real library): compositor chains per viewport; instances keep their name, enabled flag and listeners (no post-processing is done).
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class CompositorInstance
    {
        internal CompositorInstance(string name) { Name = name; }
        public string Name { get; private set; }
        public bool Enabled { get; set; }
        public event Listener.NotifyMaterialSetupHandler NotifyMaterialSetup;
        public event Listener.NotifyMaterialRenderHandler NotifyMaterialRender;
        public partial class Listener
        {
            public delegate void NotifyMaterialSetupHandler(uint pass_id, MaterialPtr mat);
            public delegate void NotifyMaterialRenderHandler(uint pass_id, MaterialPtr mat);
        }
    }
    public partial class CompositorManager : ResourceManager
    {
        static CompositorManager instance = new CompositorManager();
        public static CompositorManager Singleton { get { return instance; } }
        readonly Dictionary<Viewport, List<CompositorInstance>> chains = new Dictionary<Viewport, List<CompositorInstance>>();
        public CompositorManager() { ResourceType = "Compositor"; }
        List<CompositorInstance> Chain(Viewport vp) { List<CompositorInstance> c; if (!chains.TryGetValue(vp, out c)) chains[vp] = c = new List<CompositorInstance>(); return c; }
        public CompositorInstance AddCompositor(Viewport vp, string compositor, int addPosition = -1)
        {
            // An instance is always created here, whatever the name, whereas Ogre returns null
            // when no compositor resource of that name exists.
            var c = new CompositorInstance(compositor);
            var chain = Chain(vp);
            if (addPosition < 0 || addPosition > chain.Count) chain.Add(c); else chain.Insert(addPosition, c);
            return c;
        }
        public void RemoveCompositor(Viewport vp, string compositor) { Chain(vp).RemoveAll(c => c.Name == compositor); }
        public void SetCompositorEnabled(Viewport vp, string compositor, bool value) { foreach (var c in Chain(vp)) if (c.Name == compositor) c.Enabled = value; }
        public bool HasCompositorChain(Viewport vp) { return chains.ContainsKey(vp); }
        public void RemoveCompositorChain(Viewport vp) { chains.Remove(vp); }
        public void RemoveAll() { chains.Clear(); }
    }
}
