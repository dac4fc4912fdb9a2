/*
 * Writes a one-dimensional array as an int length followed by each element, using the serializer
 * that Factory resolves for the element type. Reading mirrors this, so a null array is written as
 * length 0 and reads back as an empty array, not null.
 */
using System.IO;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class ArraySerializer<T> : BaseSerializer<T[]>
    {
        public override void SerializeComplete(T[] obj, BinaryWriter outStream)
        {
            if (obj == null)
            {
                Factory<int>.Get().SerializeComplete(0, outStream);
                return;
            }
            Factory<int>.Get().SerializeComplete(obj.Length, outStream);
            for (int i = 0; i < obj.Length; i++)
            {
                Factory<T>.Get().SerializeComplete(obj[i], outStream);
            }
        }

        public override void Deserialize(ref T[] inoutValue, BinaryReader inStream)
        {
            int length = Factory<int>.Get().Deserialize(inStream);
            // A fresh array is always allocated, and any array passed in through inoutValue is
            // discarded.
            inoutValue = new T[length];

            for (int i = 0; i < length; i++)
            {
                inoutValue[i] = Factory<T>.Get().Deserialize(inStream);
            }
        }
    }
}
