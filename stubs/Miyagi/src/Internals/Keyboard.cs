// Stand-in for the Miyagi GUI library (not the real library): turns key codes into the characters they type.
using System;

namespace Miyagi.Internals;

public static partial class Keyboard
{
    public static char GetChar(int vk, bool shift)
    {
        if (vk >= 65 && vk <= 90) return (char)(shift ? vk : vk + 32);
        if (vk >= 48 && vk <= 57) return shift ? ")!@#$%^&*("[vk - 48] : (char)vk;
        if (vk >= 96 && vk <= 105) return (char)('0' + vk - 96);
        switch (vk)
        {
            case 32: return ' ';
            case 106: return '*'; case 107: case 187: return shift && vk == 187 ? '+' : vk == 187 ? '=' : '+';
            case 109: case 189: return shift && vk == 189 ? '_' : '-';
            case 110: case 190: return shift ? '>' : '.';
            case 111: case 191: return shift && vk == 191 ? '?' : '/';
            case 188: return shift ? '<' : ',';
            case 186: return shift ? ':' : ';';
            case 222: return shift ? '"' : '\'';
        }
        return '\0';
    }
    public static string GetStringFromVirtualKey(int vk) { var c = GetChar(vk, false); return c == '\0' ? string.Empty : c.ToString(); }
}
