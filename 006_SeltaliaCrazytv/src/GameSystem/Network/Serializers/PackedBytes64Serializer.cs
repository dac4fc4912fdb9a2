/*
 * Sends a PackedBytes64 as the one long held in its PackedValue and, on reading, rebuilds it by
 * passing that long to the constructor, so the wire form is that single long.
 */
using System.IO;
using Seltalia.Network;
using Seltalia.Util.Collections;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class PackedBytes64Serializer : BaseSerializer<PackedBytes64>
    {
        public override void SerializeComplete(PackedBytes64 obj, BinaryWriter outStream)
        {
            Factory<long>.Get().SerializeComplete(obj.PackedValue, outStream);
        }

        public override void Deserialize(ref PackedBytes64 inoutValue, BinaryReader inStream)
        {
            inoutValue = new PackedBytes64(Factory<long>.Get().Deserialize(inStream));
        }
    }
}
