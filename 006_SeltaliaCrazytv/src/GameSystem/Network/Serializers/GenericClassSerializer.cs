/*
 * Serializes any class with a public parameterless constructor by reflection. The constructor
 * gathers every non-constant field of T once and pairs each with an UnknownSerializer for its
 * field type, and both methods walk those arrays in the same index order. A null flag byte leads
 * the output. Reading builds a new T and fills its instance fields, so a non-null result is a new
 * object rather than the one passed in.
 */
using System;
using System.IO;
using System.Reflection;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class GenericClassSerializer<T> : BaseSerializer<T> where T : class, new()
    {
        private FieldInfo[] fields;
        private int fieldCount;
        private UnknownSerializer[] serializers;
        private Type typeOfT;
	
        public GenericClassSerializer()
        {
            // Resolves to T itself, the same type as typeof(T).
            typeOfT = typeof (GenericClassSerializer<T>).GetGenericArguments()[0];
            // Static fields are included too; they are written and read, but reading does not
            // set them.
            fields = Array.FindAll(typeOfT.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance), f => !f.IsLiteral);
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
            byte b = (byte)(obj != null ? 0 : 1);
            Factory<byte>.Get().SerializeComplete(b, outStream);
            if (obj == null)
                return;
            for (int i = 0; i < fieldCount; i++)
            {
                // GetValue boxes value-type fields before they reach the field's
                // UnknownSerializer.
                object value = fields[i].GetValue(obj);
                serializers[i].SerializeComplete(value, outStream);
            }
        }

        public override void Deserialize(ref T obj, BinaryReader inStream)
        {

            byte b = Factory<byte>.Get().Deserialize(inStream);
            if (b == 1)
            {
                obj = null;
                return;
            }
            T newObj = new T();
            for (int i = 0; i < fieldCount; i++)
            {
                // The value is read even for a static field, so the stream position stays in step
                // with the writer.
                object value = serializers[i].Deserialize(inStream);
                if (!fields[i].IsStatic)
                    fields[i].SetValue(newObj, value);
            }
            obj = newObj;
        }
    }
}
