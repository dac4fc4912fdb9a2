// Stand-in for the Miyagi GUI library (not the real library): a named font with a colour; measures text with a fixed advance per character.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class TextScheme
{
    public string Name { get; set; }
    public string FontName { get; set; }
    public int CharHeight { get; set; }
    public Mogre.ColourValue Colour { get; set; }
    public TextScheme(string name, string fontName, int charHeight, Mogre.ColourValue colour) { Name = name; FontName = fontName; CharHeight = charHeight; Colour = colour; }
    public static TextScheme FromFont(string name, object font, Mogre.ColourValue colour) => new TextScheme(name, name, 16, colour);
    public int CharWidth => Math.Max(1, CharHeight / 2);
    public float GetCharWidth(char c) => c == '\n' ? 0 : CharWidth;
    public void GetWidestNumber(out int widestNumber, out int maxWidth) { widestNumber = 0; maxWidth = CharWidth; }
    public Size MeasureString(string text)
    {
        if (string.IsNullOrEmpty(text)) return new Size(0, CharHeight);
        var lines = text.Split('\n');
        return new Size(lines.Max(l => l.Length) * CharWidth, lines.Length * CharHeight);
    }
}
