// Stand-in for the Miyagi GUI library (not the real library): the size of one row or column of a table layout.
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Layout;

public partial class TableLayoutStyle
{
    public SizeType SizeType { get; set; }
    public float Size { get; set; }
    public TableLayoutStyle(SizeType sizeType, float size) { SizeType = sizeType; Size = size; }
}
