/*
 * Sends a Mogre colour as one packed ARGB uint through the uint serializer, and on reading unpacks
 * that uint into the colour the caller passed by ref.
 */
using System.IO;
using Mogre;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class ColourSerializer : BaseSerializer<ColourValue>
    {
        public override void SerializeComplete(ColourValue obj, BinaryWriter outStream)
        {
            Factory<uint>.Get().SerializeComplete(obj.GetAsARGB(), outStream);
        }

        public override void Deserialize(ref ColourValue inoutValue, BinaryReader inStream)
        {
            inoutValue.SetAsARGB(Factory<uint>.Get().Deserialize(inStream));
        }
    }
}
