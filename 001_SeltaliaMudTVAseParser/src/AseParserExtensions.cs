/*
 * Defines float records with fixed byte layouts: three-float position and normal, two- and
 * four-float texture coordinates, and two composites that pack a position, a normal and one
 * texture coordinate back to back. Explicit offsets pin every field, so each record has a known
 * byte size with no gaps between fields.
 */
using Seltalia.Util;
using System.Runtime.InteropServices;



namespace Seltalia.MudTV.AseParser
{
    [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct OgreVertexP3
    {
        [FieldOffset(0)]
        public float x;
        [FieldOffset(4)]
        public float y;
        [FieldOffset(8)]
        public float z;
    };

    [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct OgreVertexN3
    {
        [FieldOffset(0)]
        public float x;
        [FieldOffset(4)]
        public float y;
        [FieldOffset(8)]
        public float z;
    };

    [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct OgreVertexT2
    {
        [FieldOffset(0)]
        public float x;
        [FieldOffset(4)]
        public float y;
    }

    [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct OgreVertexT4
    {
        [FieldOffset(0)]
        public float x;
        [FieldOffset(4)]
        public float y;
        [FieldOffset(8)]
        public float z;
        [FieldOffset(12)]
        public float w;
    }

    /// <summary>
    /// Offsets 0, 12 and 24 leave no gaps, so the struct spans 32 bytes; changing a member type
    /// means moving the later offsets too.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct OgreVertexP3N3T2
    {
        [FieldOffset(0)]
        public OgreVertexP3 Position;
        [FieldOffset(12)]
        public OgreVertexN3 Normal;
        [FieldOffset(24)]
        public OgreVertexT2 TextureCoordinate2;
    }

    /// <summary>
    /// Matches the 32-byte form up to offset 24, then adds a 16-byte coordinate, for 40 bytes in
    /// all.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct OgreVertexP3N3T4
    {
        [FieldOffset(0)]
        public OgreVertexP3 Position;
        [FieldOffset(12)]
        public OgreVertexN3 Normal;
        [FieldOffset(24)]
        public OgreVertexT4 TextureCoordinate4;
    }
}
