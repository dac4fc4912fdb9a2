/*
 * Sends a PackedBytes32 as the one int held in its PackedValue and, on reading, rebuilds it by
 * passing that int to the constructor, so the wire form is that single int.
 */
using System.IO;
using Seltalia.Network;
using Seltalia.Util.Collections;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class PackedBytes32Serializer : BaseSerializer<PackedBytes32>
    {
        public override void SerializeComplete(PackedBytes32 obj, BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(obj.PackedValue, outStream);
        }

        public override void Deserialize(ref PackedBytes32 inoutValue, BinaryReader inStream)
        {
            inoutValue = new PackedBytes32(Factory<int>.Get().Deserialize(inStream));
        }
    }
}
