/*
 * Serializes a struct by passing each of its instance fields, in order, to an UnknownSerializer
 * made for that field's type. The field table is built once in the constructor. Unlike the class
 * serializer, it makes no reference check, writes no presence flag and has no base-class level.
 * Reads fill a boxed copy of inoutValue and then unbox it. In XML each field becomes a child node,
 * and nodes are matched back to fields by name.
 */
using System;
using System.IO;
using System.Reflection;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class GenericStructSerializer<T> : BaseSerializer<T> where T : struct
    {       
        FieldInfo[] fields;        
        int fieldCount;        
        UnknownSerializer[] serializers;
        Type typeOfT;
        
        public GenericStructSerializer()
        {
            typeOfT = typeof(GenericStructSerializer<T>).GetGenericArguments()[0];

            #region compute fields-table
            // A struct cannot inherit fields from another struct, so a single table covers all of
            // its fields, with no per-level split as in the class serializer.
            fields = typeOfT.GetFields(BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);            
            // The filtered array sets the order and count that every read and write relies on.
            fields = ReflectionHelpers.GetSafeFields(fields);
            fieldCount = fields.Length;

            serializers = new UnknownSerializer[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                Type fieldType = fields[i].FieldType;
                serializers[i] = new UnknownSerializer(fieldType);
            }
            #endregion            
        }
        #region NonXml
        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            // No count and no names are written, so Deserialize must use the same field table in
            // the same order or every later value is misread.
            for (int i = 0; i < fieldCount; i++)
            {
                object fieldObject = fields[i].GetValue(obj);
                serializers[i].SerializeComplete(fieldObject, outStream, context);
            }
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // The fields are set on one boxed copy, which is unboxed into inoutValue at the end.
            object boxed = inoutValue;
            for (int i = 0; i < fieldCount; i++)
            {
                // GetValue and SetValue take the same box each time. Passing inoutValue directly
                // would box a new copy on every call, and the change made by SetValue would be
                // lost.
                object fieldObject = fields[i].GetValue(boxed);
                serializers[i].Deserialize(ref fieldObject, inStream, context);
                fields[i].SetValue(boxed, fieldObject);
            }
            // This unbox copies the filled fields back; without it, inoutValue would keep its old
            // contents.
            inoutValue = (T)boxed;
        }
        #endregion
        #region Xml
        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // Field nodes go directly under rootNode, with no Data or Fields wrapper as in the
            // class serializer.
            for (int i = 0; i < fieldCount; i++)
            {
                object fieldObject = fields[i].GetValue(obj);
                XmlEditorNode fieldChild = GenericStructSerializer<T>.GetFieldNode(fields[i]);
                serializers[i].SerializeCompleteXml(fieldObject, rootNode.AppendChildNode(fieldChild), context);
            }
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            object boxed = inoutValue;
            int i = 0;
            foreach (XmlEditorNode fieldChild in rootNode.Children)
            {
                // Nodes usually arrive in field order, so index i is tried first and the name
                // search is the fallback. An index of -1 means the node matches no field, and the
                // node is skipped.
                i = GetFieldIndex(fieldChild, i);
                if (i >= 0)
                {
                    object fieldObject = fields[i].GetValue(boxed);
                    serializers[i].DeserializeXml(ref fieldObject, fieldChild, context);
                    fields[i].SetValue(boxed, fieldObject);
                }
                // After a skipped node, i becomes 0, so the next prediction restarts at the first
                // field.
                i++;
            }
            inoutValue = (T)boxed;
        }
        #endregion

        private static XmlEditorNode GetFieldNode(FieldInfo field)
        {
            string fieldName = field.Name;
            XmlEditorNode fieldNode;

            if (fieldName.StartsWith("<")) //workaround, only allowing "good" names as xml attribute names
            {
                //example: <DragObjectSerializerTest+Testies+StructProps+StringStruct>__BackingField 
                //  => _DragObjectSerializerTest+Testies+StructProps+StringStruct_
                string fieldName2 = fieldName.Replace("<", "_").Replace(">", "_");                
                fieldNode = new XmlEditorNode(fieldName2);

                fieldNode.AppendAttribute(new XmlEditorAttribute("AutoField", true));
                fieldNode.AppendAttribute(new XmlEditorAttribute("AutoFieldName", fieldName));
            }
            else
            {
                fieldNode = new XmlEditorNode(fieldName);
            }
            return fieldNode;
        }

        private int GetFieldIndex(XmlEditorNode field, int prediction)
        {
            string fieldName = field.NodeName;
            // When AutoField is set, the node name is the altered form, so the real field name is
            // taken from AutoFieldName instead.
            bool isAutofield = field.GetAttributeValue("AutoField", false);
            if (isAutofield)
                fieldName = field.GetAttributeValue("AutoFieldName", "");

            FieldInfo predFInfo = null;

            /*game classses may inherit from interfaces and the underlying implementatons that we have to support sometimes. 
            The interface part may not be part of fields, but will be serialized as well.*/
            if (prediction < fields.Length)
            {
                // The bounds test keeps a prediction past the last field from throwing; such a
                // prediction falls through to the full search.
                predFInfo = fields[prediction];
                if (predFInfo.Name == fieldName) // prediction was good
                    return prediction;
            }

            // The first field whose name matches wins; the result is -1 when no field matches.
            for (int i = 0; i < fields.Length; i++)
            {
                predFInfo = fields[i];
                if (predFInfo.Name == fieldName)
                    return i;
            }

            return -1;
        }
    }    
}
