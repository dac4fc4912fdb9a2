// Stand-in for the Miyagi GUI library (not the real library): owns the guis, text schemes and the input manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class GuiManager
{
    static GuiManager singleton;
    public static GuiManager Singleton => singleton ??= new GuiManager();
    GuiManager() { InputManager = new InputManager(this); }
    public List<Gui> Guis { get; } = new List<Gui>();
    public Gui DefaultGui { get; set; }
    public InputManager InputManager { get; }
    public RenderManager RenderManager { get; } = new RenderManager();
    public ILocalization Loc { get; set; }
    public int ScreenResolutionX { get; set; } = 1024;
    public int ScreenResolutionY { get; set; } = 768;
    public Mogre.Camera Camera { get; set; }
    public Mogre.SceneManager SceneManager { get; set; }
    public GuiCursor Cursor { get; set; } = new GuiCursor();
    public bool DoScissorTest { get; set; }
    public bool IsInitialized { get; private set; }
    public List<BaseControl> OrphanControls { get; } = new List<BaseControl>();
    public SchemeCollection<TextScheme> TextSchemes { get; } = new SchemeCollection<TextScheme>(s => s.Name);
    public SchemeCollection<MaterialScheme> MaterialSchemes { get; } = new SchemeCollection<MaterialScheme>(s => s.Name);
    public TextScheme DefaultTextScheme { get; set; }
    public void Initialize(bool enabled) { IsInitialized = true; }
    // The file (relative to the working directory, the data folder) lists <MaterialScheme Name> elements,
    // each with <Texture Name File> entries: the name a control reads a texture under, and the texture.
    public void CreateMaterialSchemesFromFile(string fileName)
    {
        foreach (var s in XDocument.Load(fileName).Root.Elements("MaterialScheme"))
        {
            var scheme = new MaterialScheme((string)s.Attribute("Name"));
            foreach (var t in s.Elements("Texture")) scheme.Textures[(string)t.Attribute("Name")] = (string)t.Attribute("File");
            MaterialSchemes.Add(scheme);
        }
    }
    public TextScheme CreateTextScheme(string name, string fontFamily, float points, int resolution, Mogre.ColourValue colour)
    {
        var ts = new TextScheme(name, fontFamily, Math.Max(1, (int)Math.Round(points * resolution / 72f)), colour);
        TextSchemes.RemoveAll(s => s.Name == name); TextSchemes.Add(ts); return ts;
    }
    public Gui CreateGui(string name) { var g = new Gui(name); Guis.Add(g); if (DefaultGui == null) DefaultGui = g; return g; }
    public Gui GetGui(string name) => Guis.Find(g => g.Name == name);
    public void DisposeGui(string name) { var g = GetGui(name); if (g == null) return; g.Dispose(); if (DefaultGui == g) DefaultGui = null; }
    public BaseControl GetControl(string name)
    {
        foreach (var g in Guis) { var c = g.GetControl(name); if (c != null) return c; }
        // a copy: a lookup from another thread (a test polling at start) may meet a control being added
        return Gui.Find(OrphanControls.ToArray(), name);
    }
    public void DisposeControl(string name) => GetControl(name)?.Dispose();
    internal void ControlDisposed(BaseControl c) { OrphanControls.Remove(c); InputManager.Forget(c); }
    public IEnumerable<Gui> GuisTopFirst => Guis.Where(g => g.Visible && g.SpriteRenderer.Enabled).Select((g, i) => (g, i)).OrderByDescending(t => t.g.ZOrder).ThenByDescending(t => t.i).Select(t => t.g);
    public Gui GetTopGui() => GuisTopFirst.FirstOrDefault(g => g.HitTest(InputManager.MousePosition) != null);
    public BaseControl GetTopControl() => GetControlAt(InputManager.MousePosition);
    public BaseControl GetControlAt(Position p) { foreach (var g in GuisTopFirst) { var c = g.HitTest(p); if (c != null) return c; } return null; }
    public void Update(bool injectTime = false) { foreach (var g in Guis.ToArray()) if (g.Visible) g.Update(); }
    public void CleanupState() { InputManager.Reset(); foreach (var g in Guis) g.ToolTip?.Hide(); Cursor.ActiveCursor = CursorType.Normal; }
    public void Destroy()
    {
        foreach (var g in Guis.ToArray()) g.Dispose();
        Guis.Clear(); OrphanControls.Clear(); TextSchemes.Clear(); MaterialSchemes.Clear(); DefaultGui = null; singleton = null;
    }
}
