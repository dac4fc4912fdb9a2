/*
 * Serializers for float, int and uint that write the raw value through BinaryWriter, four bytes
 * each in little-endian order. Each one reads the value back with the BinaryReader method of the
 * same width.
 */
using System.IO;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
	public class FloatSerializer : BaseSerializer<float>
    {
        public override void SerializeComplete(float obj, BinaryWriter outStream)
        {
			outStream.Write(obj);
        }

        public override void Deserialize(ref float inoutValue, BinaryReader inStream)
        {
			inoutValue = inStream.ReadSingle();
        }
    }
	
	/// <summary>
	/// GameObjectSerializer and ArraySerializer also use this to write ids and lengths.
	/// </summary>
	public class IntSerializer : BaseSerializer<int>
    {
        public override void SerializeComplete(int obj, BinaryWriter outStream)
        {
			outStream.Write(obj);
        }

        public override void Deserialize(ref int inoutValue, BinaryReader inStream)
        {
			inoutValue = inStream.ReadInt32();
        }
    }
	
	public class UIntSerializer : BaseSerializer<uint>
    {
        public override void SerializeComplete(uint obj, BinaryWriter outStream)
        {
			outStream.Write(obj);
        }

        public override void Deserialize(ref uint inoutValue, BinaryReader inStream)
        {
			inoutValue = inStream.ReadUInt32();
        }
    }
}
