/*
 * Writes a list as a null flag byte, then its count, then every item in index order through the
 * factory serializer for T. Reading rebuilds that layout into a new list, so item order survives
 * the round trip.
 */
using System.Collections.Generic;
using System.IO;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class ListSerializer<T> : BaseSerializer<List<T>>
    {
        public override void SerializeComplete(List<T> obj, BinaryWriter outStream)
        {
            byte b = (byte)(obj != null ? 0 : 1);
            Factory<byte>.Get().SerializeComplete(b, outStream);
            if (obj == null)
                return;
            Factory<int>.Get().SerializeComplete(obj.Count, outStream);
            foreach (T item in obj)
            Factory<T>.Get().SerializeComplete(item, outStream);
        }

        public override void Deserialize(ref List<T> inoutValue, BinaryReader inStream)
        {
            byte b = Factory<byte>.Get().Deserialize(inStream);
            if (b == 1)
            {
                inoutValue = null;
                return;
            }
            int c = Factory<int>.Get().Deserialize(inStream);
            // A flag of 0 with a count of 0 yields an empty list, which is distinct from the null
            // that flag 1 yields.
            inoutValue = new List<T>();
            for (int i = 0; i < c; i++)
            {
                inoutValue.Add(Factory<T>.Get().Deserialize(inStream));
            }
        }
    }
}
