/*
 * Holds serializers for byte, sbyte and bool. Each writes the value directly through BinaryWriter
 * and reads it back with the matching BinaryReader call, one byte per value.
 */
using System;
using System.IO;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class ByteSerializer : BaseSerializer<byte>
    {
        public override void SerializeComplete(byte obj, BinaryWriter outStream)
        {
            outStream.Write(obj);
        }

        /// <summary>
        /// The read must use the same width as the write; reading any other type here would
        /// desynchronize every value after it in the stream.
        /// </summary>
        public override void Deserialize(ref byte inoutValue, BinaryReader inStream)
        {
            inoutValue = inStream.ReadByte();
        }
    }
	
	public class SByteSerializer : BaseSerializer<SByte>
    {
        public override void SerializeComplete(SByte obj, BinaryWriter outStream)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref SByte inoutValue, BinaryReader inStream)
        {
            inoutValue = inStream.ReadSByte();
        }
    }
	
	public class BoolSerializer : BaseSerializer<bool>
    {
        public override void SerializeComplete(bool obj, BinaryWriter outStream)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref bool inoutValue, BinaryReader inStream)
        {
            // BinaryWriter writes a bool as a single byte, and ReadBoolean reads that byte back.
            inoutValue = inStream.ReadBoolean();
        }
    }
}
