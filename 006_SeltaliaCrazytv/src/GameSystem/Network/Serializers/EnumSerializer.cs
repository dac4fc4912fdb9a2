/*
 * Writes an enum value as its decimal number in text, for example "5" or "-3", using the string
 * serializer. Reading parses that text and turns it back into the enum.
 */
using System;
using System.IO;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class EnumSerializer<T> : BaseSerializer<T>
    {
        public EnumSerializer()
        {
        }

        public override void SerializeComplete(T obj, BinaryWriter outStream)
        {
            var s = Enum.Format(thisType, obj, "d");
            Factory<string>.Get().SerializeComplete(s, outStream);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream)
        {
            var s = Factory<string>.Get().Deserialize(inStream);
            // A leading minus selects long parsing; otherwise ulong parsing is used, so values
            // above long.MaxValue still parse. Example: "-3" takes the long path and "5" takes the
            // ulong path.
            if (s.StartsWith("-"))
            {
                long value = long.Parse(s);
                inoutValue = (T)Enum.ToObject(thisType, value);
            }
            else
            {
                ulong value = ulong.Parse(s);
                inoutValue = (T)Enum.ToObject(thisType, value);
            }
        }
    }
}
