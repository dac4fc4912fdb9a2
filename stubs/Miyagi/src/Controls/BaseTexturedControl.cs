// Stand-in for the Miyagi GUI library (not the real library): a control with a skin (material name), borders, opacity and text settings.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class BaseTexturedControl : BaseControl
{
    string textSchemeName;
    public BaseTexturedControl() : this(null) { }
    public BaseTexturedControl(string name) : this(name, string.Empty) { }
    public BaseTexturedControl(string name, string material) : this(name, material, Size.Empty) { }
    public BaseTexturedControl(string name, string material, Size size) : this(name, material, size, Position.Zero) { }
    public BaseTexturedControl(string name, string material, Size size, Position position) : base(name)
    {
        MaterialSchemeName = material ?? string.Empty;
        TextElement = new TextElement(this) { TextScheme = GuiManager.Singleton.DefaultTextScheme };
        Size = size; Position = position;
    }
    public string MaterialSchemeName { get; set; }
    public string MaterialName { get => MaterialSchemeName; set => MaterialSchemeName = value; }
    public MaterialScheme MaterialScheme { get => GuiManager.Singleton.MaterialSchemes[MaterialSchemeName] ?? new MaterialScheme(MaterialSchemeName); set => MaterialSchemeName = value?.Name; }
    public string CombinedMaterialName => MaterialSchemeName + "." + GetType().Name;
    public TextureInfo Texture { get; } = new TextureInfo();
    public TextureFiltering TextureFiltering { get; set; }
    public virtual void Clear(bool disposeElements) { foreach (var c in Controls.ToArray()) { Controls.Remove(c); if (disposeElements) c.Dispose(); } }
    public Border Border { get; } = new Border();
    public Border InnerBorder { get; } = new Border();
    public float Opacity { get; set; } = 1f;
    public TextElement TextElement { get; set; }
    public event EventHandler TextSchemeChanged;
    public string TextSchemeName
    {
        get => textSchemeName ?? TextElement.TextScheme?.Name;
        set { textSchemeName = value; TextElement.TextScheme = GuiManager.Singleton.TextSchemes[value] ?? TextElement.TextScheme; TextSchemeChanged?.Invoke(this, EventArgs.Empty); }
    }
}
