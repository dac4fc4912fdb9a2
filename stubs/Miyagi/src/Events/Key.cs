// Stand-in for the Miyagi GUI library (not the real library): key codes (same numbers as System.ConsoleKey).
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public enum Key { None = 0, Backspace = 8, Tab = 9, Enter = 13, Escape = 27, Spacebar = 32, End = 35, Home = 36, LeftArrow = 37, UpArrow = 38, RightArrow = 39, DownArrow = 40, Delete = 46 }
