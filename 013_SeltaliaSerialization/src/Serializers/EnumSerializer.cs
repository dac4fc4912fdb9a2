using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Provides serialization load and save capabilities for enums
    /// </summary>
    public static class EnumSerializer
    {
        /// <summary>
        /// Gets the type for the enum serializer for a specific type of enum being serialized
        /// </summary>
        /// <param name="toSerialize"></param>
        /// <returns></returns>
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsEnum)
                return typeof(EnumSerializer<>).MakeGenericType(toSerialize);
            return null;
        }
    }

    /// <summary>
    /// Provides serialization for an enum.  Note that all this object does is format
    /// the incoming enum as its numeric string and serializes that to the stream.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EnumSerializer<T> : BaseSerializer<T>
    {
        private Engine.ISerializer<string> innerSerializer;
        private Type enumUtilType;

        /// <summary>
        /// Constructor
        /// </summary>
        public EnumSerializer()
        {
            innerSerializer = Factory<string>.Get();
            Type enumType = typeof(T);
            enumUtilType = typeof(Seltalia.Util.Enum<>).MakeGenericType(enumType);
        }

        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            // The "d" format writes the numeric value, for example "5", never the member name, so
            // renaming an enum member does not break saved data.
            string t = System.Enum.Format(thisType, obj, "d");
            Factory<string>.Get().SerializeComplete(t, outStream, context);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            string val = Factory<string>.Get().Deserialize(inStream, context);
            // The sign picks the parse: a negative value cannot fit in ulong, and a ulong above
            // long.MaxValue cannot fit in long.
            if (val.StartsWith("-"))
            {
                long signed = long.Parse(val);
                inoutValue = (T)System.Enum.ToObject(thisType, signed);
            }
            else
            {
                ulong signed = ulong.Parse(val);
                inoutValue = (T)System.Enum.ToObject(thisType, signed);
            }
        }

        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            string t = System.Enum.Format(thisType, obj, "d");
            rootNode.AppendAttribute(new XmlEditorAttribute(XML_DEFAULT_VALUE, t));
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing attribute gives "", which fails both numeric parses and leaves no tokens,
            // so the result is the zero value of the enum.
            string val = rootNode.GetAttributeValue(XML_DEFAULT_VALUE, "");

            //Try parsing it as a number first
            long tempSigned;
            ulong tempUnsigned;
            
            if (val.StartsWith("-"))
            {
                if (long.TryParse(val, out tempSigned))
                {
                    inoutValue = (T)System.Enum.ToObject(thisType, tempSigned);
                    return;
                }
            }
            else
            {
                if (ulong.TryParse(val, out tempUnsigned))
                {
                    inoutValue = (T)System.Enum.ToObject(thisType, tempUnsigned);
                    return;
                }
            }

            //At this point we'll have to parse the value as a flagged enum list and do
            //some OR on things.
            string[] tokens = val.Split(new char[] { ' ', '|', ',' });
            for (int i = 0; i < tokens.Length; i++)
                tokens[i] = tokens[i].Trim();

            //This does a check to see if the enum is an unsigned or signed long.  Use an appropriate
            //check to then convert the value and use the proper expression to convert it back
            if (System.Enum.GetUnderlyingType(thisType) == typeof(ulong))
            {
                ulong reduced = 0;
                foreach (string token in tokens)
                {
                    if (token.Length > 0)
                    {
                        // Enum.Parse ignores case here and throws on an unknown name, so one bad
                        // token fails the whole value.
                        ulong temp = Convert.ToUInt64(System.Enum.Parse(thisType, token, true));
                        reduced |= temp;
                    }
                }
                inoutValue = (T)System.Enum.ToObject(thisType, reduced);
            }
            else
            {
                long reduced = 0;
                foreach (string token in tokens)
                {
                    if (token.Length > 0)
                    {
                        long temp = Convert.ToInt64(System.Enum.Parse(thisType, token, true));
                        reduced |= temp;
                    }
                }
                inoutValue = (T)System.Enum.ToObject(thisType, reduced);
            }
        }
    }
}
