/*
 * Writes a Mogre quaternion as four floats in x, y, z, w order and reads them back in the same
 * order into the quaternion passed by ref. Components are copied as they are, with no
 * normalisation.
 */
using System.IO;
using Mogre;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class QuaternionSerializer : BaseSerializer<Quaternion>
    {
        public override void SerializeComplete(Quaternion obj, BinaryWriter outStream)
        {
            Factory<float>.Get().SerializeComplete(obj.x, outStream);
            Factory<float>.Get().SerializeComplete(obj.y, outStream);
            Factory<float>.Get().SerializeComplete(obj.z, outStream);
            Factory<float>.Get().SerializeComplete(obj.w, outStream);
        }

        /// <summary>
        /// All four components are replaced, so the caller's previous value does not matter.
        /// </summary>
        public override void Deserialize(ref Quaternion inoutValue, BinaryReader inStream)
        {
            inoutValue.x = Factory<float>.Get().Deserialize(inStream);
            inoutValue.y = Factory<float>.Get().Deserialize(inStream);
            inoutValue.z = Factory<float>.Get().Deserialize(inStream);
            inoutValue.w = Factory<float>.Get().Deserialize(inStream);
        }
    }
}
