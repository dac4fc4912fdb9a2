/*
 * Serializes any struct by reflection, writing every field that GetFields returns, in array order,
 * through an UnknownSerializer chosen for each field type. No null flag is written because a
 * struct cannot be null. Reading boxes the incoming value so SetValue changes that box rather than
 * a temporary copy, then unboxes it into the caller's variable.
 */
using System;
using System.IO;
using System.Reflection;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class GenericStructSerializer<T> : BaseSerializer<T> where T : struct
    {
        private FieldInfo[] fields;
        private int fieldCount;
        private UnknownSerializer[] serializers;
        private Type typeOfT;

        public GenericStructSerializer()
        {
            typeOfT = typeof (GenericStructSerializer<T>).GetGenericArguments()[0];
            // Unlike the class serializer, constant fields are kept here; they count as static, so
            // reading consumes their value without setting it.
            fields = typeOfT.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            fieldCount = fields.Length;
            serializers = new UnknownSerializer[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                Type type = fields[i].FieldType;
                serializers[i] = new UnknownSerializer(type);
            }
        }

        public override void SerializeComplete(T obj, BinaryWriter outStream)
        {
            for (int i = 0; i < fieldCount; i++)
            {
                object value = fields[i].GetValue(obj);
                serializers[i].SerializeComplete(value, outStream);
            }
        }

        /// <summary>
        /// Reads the fields in the order SerializeComplete wrote them into a boxed copy.
        /// </summary>
        public override void Deserialize(ref T inoutValue, BinaryReader inStream)
        {
            object boxed = inoutValue;
            for (int i = 0; i < fieldCount; i++)
            {
                // Starts as null; the field's UnknownSerializer fills it through the ref
                // parameter.
                object value = null;
                serializers[i].Deserialize(ref value, inStream);
                if (!fields[i].IsStatic)
                    fields[i].SetValue(boxed, value);
            }
            inoutValue = (T)boxed;
        }
    }
}
