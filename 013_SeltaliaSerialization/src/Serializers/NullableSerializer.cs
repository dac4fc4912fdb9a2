/*
 * Serializes Nullable<T> for any struct T. The binary form is a bool that is true when a value is
 * present, followed by that value through the serializer for T. The XML form runs the base
 * reference check and then lets T's serializer write or read directly on the same node, with no
 * wrapper element.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class NullableSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize.IsGenericType)
            {
                if(toSerialize.GetGenericTypeDefinition() == typeof(Nullable<>))
                    return typeof(NullableSerializer<>);
            }
            return null;
        }
    }

    public class NullableSerializer<T> : BaseSerializer<Nullable<T>> where T : struct
    {
        #region Binary

        public override void SerializeComplete(Nullable<T> obj, BinaryWriter outStream, SerializationContext context)
        {
            if(obj.HasValue)
            {
                // The bool flag comes first so Deserialize knows whether a value follows; a null
                // writes only the false flag.
                Factory<bool>.Get().SerializeComplete(true, outStream, context);
                Factory<T>.Get().SerializeComplete(obj.Value, outStream, context);
            }
            else
            {
                Factory<bool>.Get().SerializeComplete(false, outStream, context);
            }
        }

        public override void Deserialize(ref Nullable<T> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            bool hasValue = Factory<bool>.Get().Deserialize(inStream, context);
            if(hasValue)
            {
                // The returned T converts implicitly to Nullable<T>, so HasValue becomes true.
                inoutValue = Factory<T>.Get().Deserialize(inStream, context);
            }
            else
                inoutValue = null;
        }

        #endregion

        #region XML

        public override void SerializeCompleteXml(Nullable<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;

            // The inner value is written straight onto rootNode, so an int? holding 5 produces the
            // same node content as T's serializer does for a plain 5.
            Factory<T>.Get().SerializeCompleteXml(obj.Value, rootNode, context);
        }

        public override void DeserializeXml(ref Nullable<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if(DeserializeRefXml(ref inoutValue, rootNode, context))
                return;

            inoutValue = Factory<T>.Get().DeserializeXml( rootNode, context);
        }

        #endregion
    }
}
