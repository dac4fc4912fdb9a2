// Stand-in for the Miyagi GUI library (not the real library): the text settings of a control (alignment, colour, text scheme).
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class TextElement
{
    readonly BaseControl owner;
    public TextElement(BaseControl owner) { this.owner = owner; }
    public TextAlignment Alignment { get; set; } = TextAlignment.TopLeft;
    public Mogre.ColourValue Colour { get; set; } = Mogre.ColourValue.White;
    public TextScheme TextScheme { get; set; }
    public Position Offset { get; set; }
}
