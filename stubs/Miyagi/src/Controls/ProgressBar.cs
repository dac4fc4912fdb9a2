// Stand-in for the Miyagi GUI library (not the real library): a bar showing a value between a minimum and a maximum.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class ProgressBar : BaseTexturedControl
{
    int value, min, max = 100;
    public ProgressBar() : this(null) { }
    public ProgressBar(string name) : this(name, string.Empty) { }
    public ProgressBar(string name, string material) : this(name, material, Size.Empty) { }
    public ProgressBar(string name, string material, Size size) : this(name, material, size, Position.Zero) { }
    public ProgressBar(string name, string material, Size size, Position position) : base(name, material, size, position) { Bar = new ProgressBarElement(); }
    public ProgressBarElement Bar { get; set; }
    public event EventHandler ValueChanged;
    public int Min { get => min; set { min = value; Value = this.value; } }
    public int Max { get => max; set { max = value; Value = this.value; } }
    public int Value { get => value; set { value = Math.Max(min, Math.Min(max, value)); if (this.value != value) { this.value = value; ValueChanged?.Invoke(this, EventArgs.Empty); } } }
    public float Fraction => max == min ? 0 : (float)(value - min) / (max - min);
}
