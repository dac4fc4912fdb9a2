using System;
using Seltalia.Serialization.Engine;
using System.IO;
using System.Runtime.Serialization;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class SelfSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.GetInterface(typeof(ISelfSerializing<>).GetGenericTypeDefinition().Name) == typeof(ISelfSerializing<>))
            {
                return typeof(SelfSerializer<>);
            }
            return null;
        }
    }

    public class SelfSerializer<T> : BaseSerializer<T>
        where T : ISelfSerializing<T>
    {
        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            obj.Serialize(outStream);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            if (inoutValue == null)
            {
                inoutValue = (T)FormatterServices.GetUninitializedObject(thisType);
            }
            inoutValue.Deserialize(inStream);
        }
    }
}
