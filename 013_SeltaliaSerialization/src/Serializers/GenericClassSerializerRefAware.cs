/*
 * Serializes a class instance one level of its class hierarchy at a time. The constructor builds a
 * table of the fields that T itself declares, with an UnknownSerializer for each field. A second
 * UnknownSerializer for T's base type writes the inherited levels after T's own fields. When the
 * context's ReferenceAwareness is active, each write first asks ReferenceLookup whether this
 * object's data is still needed at this inheritance depth. In binary the answer is stored as a
 * leading bool; in XML a negative answer simply leaves out the Data node. Reads fill the existing
 * inoutValue object in place. XML field nodes are matched to fields by name, so extra or missing
 * nodes are skipped.
 */
using System;
using System.IO;
using System.Reflection;
using Seltalia.Util.Xml;

//Alternative version of class serializer considering references, circular references, several different objects referencing the same.
namespace Seltalia.Serialization.Serializers
{
    public class GenericClassSerializerRefAware<T> : BaseSerializer<T> where T : class
    {
        private const string XML_NODE_TYPE = "Type";
        private const string XML_NODE_DATA = "Data";
        private const string XML_NODE_FIELDS = "Fields";
        private const string XML_NODE_BASECLASS = "Base";

        /// <summary>
        /// Per-type table built once: fields[i] is written by serializers[i], and fieldCount equals
        /// both lengths. For an interface, fieldCount stays 0 and both arrays stay null.
        /// </summary>
        private struct ClassFieldData
        {
            public int fieldCount;
            public FieldInfo[] fields;
            public UnknownSerializer[] serializers;
        }

        private Type typeOfT;
        private Type baseTypeOfT;
        /// <summary>
        /// Counts the ancestors between T and object, leaving out object itself. For C : B : A, the
        /// loop visits B and then A, which gives 2; a class that derives directly from object gives
        /// 0.
        /// </summary>
        private byte inheritanceDepth;
        private ClassFieldData fieldData;
        /// <summary>
        /// This stays null when T derives directly from object, or when T is an interface, whose
        /// BaseType is null.
        /// </summary>
        private UnknownSerializer baseSerializer = null;

        public GenericClassSerializerRefAware()
        {
            typeOfT = typeof(GenericClassSerializerRefAware<T>).GetGenericArguments()[0];
            baseTypeOfT = typeOfT.BaseType;

            inheritanceDepth = 0;
            for (Type type = typeOfT.BaseType;
                type != null && type != typeof(object);
                type = type.BaseType)
            {
                inheritanceDepth++;
            }

            if (baseTypeOfT != typeof(object) && baseTypeOfT != null)
                baseSerializer = new UnknownSerializer(false, baseTypeOfT);

            CreateFieldData(typeOfT);
        }

        private void CreateFieldData(Type type)
        {
            fieldData = new ClassFieldData();
            if (type.IsInterface)
                return;

            // DeclaredOnly keeps inherited fields out of this table, so each level writes only its
            // own fields and baseSerializer covers the rest.
            fieldData.fields = type.GetFields(
                BindingFlags.DeclaredOnly |
                BindingFlags.NonPublic |
                BindingFlags.Public |
                BindingFlags.Instance);

            // The filtered array sets the field order and count used by every read and write that
            // follows.
            fieldData.fields = ReflectionHelpers.GetSafeFields(fieldData.fields);
            fieldData.fieldCount = fieldData.fields.Length;
            fieldData.serializers = new UnknownSerializer[fieldData.fieldCount];

            for (int i = 0; i < fieldData.fieldCount; i++)
            {
                Type fieldType = fieldData.fields[i].FieldType;
                fieldData.serializers[i] = new UnknownSerializer(fieldType);
            }
        }

        //<editor-fold desc="Binary">
        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            // Same depth rule as the xml form; the flag tells the reader whether data follows.
            bool required = !context.ReferenceAwareness.IsActive || ReferenceLookup<T>.CheckDepthRequired(obj, this.inheritanceDepth, context);
            // The flag is written even when it is false, because Deserialize always reads exactly
            // one bool before it decides whether field data follows.
            outStream.Write(required);
            if (!required)
                return;

            // Fields are written in table order and the base level comes last. The binary form
            // carries no names, so Deserialize must read in the same order.
            for (int i = 0; i < fieldData.fieldCount; i++)
            {
                object fieldObject = fieldData.fields[i].GetValue(obj);
                fieldData.serializers[i].SerializeComplete(fieldObject, outStream, context);
            }

            if (baseSerializer != null) //serialize base class data
                baseSerializer.SerializeComplete(obj, outStream, context);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // A false flag means the writer skipped this data, and the object is left as it is.
            if (!inStream.ReadBoolean())
                return;

            for (int i = 0; i < fieldData.fieldCount; i++)
            {
                FieldInfo finfo = fieldData.fields[i];
                // The current field value is passed by ref so the field serializer can work on it.
                // The result is then stored back with SetValue.
                object objRef = finfo.GetValue(inoutValue);
                fieldData.serializers[i].Deserialize(ref objRef, inStream, context);
                finfo.SetValue(inoutValue, objRef);
            }

            if (baseSerializer != null) //deserialize base class
            {
                // The base level works on the same instance, cast to object. obj is never copied
                // back into inoutValue, so any replacement the base serializer assigns to obj is
                // dropped.
                object obj = inoutValue;
                baseSerializer.Deserialize(ref obj, inStream, context);
            }
        }
        //</editor-fold>

        //<editor-fold desc="Xml">
        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {

            bool result;

            // No flag is written in XML; when the check fails, rootNode gets no Data child at all.
            if (context.ReferenceAwareness.IsActive) //##### Reference Test #####
            {
                result = ReferenceLookup<T>.CheckDepthRequired(obj, this.inheritanceDepth, context);
                if (!result)
                    return;
            }

            XmlEditorNode dataRoot, fieldRoot;

            dataRoot = rootNode.AppendChildNode(new XmlEditorNode(GenericClassSerializerRefAware<T>.XML_NODE_DATA));

            // The Fields node is created only when this level has fields, and DeserializeXml
            // treats a missing Fields node as nothing to read.
            if (fieldData.fieldCount > 0)
            {
                fieldRoot = dataRoot.AppendChildNode(new XmlEditorNode(GenericClassSerializerRefAware<T>.XML_NODE_FIELDS));
                for (int i = 0; i < fieldData.fieldCount; i++)
                {
                    object fieldObject = fieldData.fields[i].GetValue(obj);
                    XmlEditorNode fieldChild = GenericClassSerializerRefAware<T>.GetFieldNode(fieldData.fields[i]);
                    fieldData.serializers[i].SerializeCompleteXml(fieldObject, fieldRoot.AppendChildNode(fieldChild), context);
                }
            }

            if (baseSerializer != null) //serialize base class data
            {
                if (baseSerializer.IsCustomSerializer)
                    AddCustomSerializerException(obj, context);

                // Each ancestor's data nests under Data/Base, so every level of the hierarchy sits
                // one node deeper than the one before it.
                baseSerializer.SerializeCompleteXml(obj, dataRoot.AppendChildNode(new XmlEditorNode(GenericClassSerializerRefAware<T>.XML_NODE_BASECLASS)), context);
            }
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            XmlEditorNode dataRoot = rootNode.GetFirstChildNamed(XML_NODE_DATA);
            XmlEditorNode fieldRoot = dataRoot.GetFirstChildNamed(XML_NODE_FIELDS);

            #region members
            {
                if (fieldRoot != null)
                {                    
                    int i = 0;
                    foreach (XmlEditorNode fieldChild in fieldRoot.Children)
                    {
                        // Nodes normally appear in field order, so GetFieldIndex tries index i
                        // first. If that fails it searches by name, and it returns -1 for a node
                        // that matches no field; that node is then skipped.
                        i = this.GetFieldIndex(fieldChild, i);
                        if (i >= 0)
                        {
                            FieldInfo finfo = fieldData.fields[i];
                            UnknownSerializer serializer = fieldData.serializers[i];

                            object objRef = finfo.GetValue(inoutValue);
                            serializer.DeserializeXml(ref objRef, fieldChild, context);
                            finfo.SetValue(inoutValue, objRef);
                        }
                        // After a skipped node, i goes from -1 to 0, so the prediction restarts at
                        // the first field.
                        i++;
                    }
                }
            }
            #endregion

            if(baseSerializer != null) //deserialize base class
            {
                XmlEditorNode baseNode = dataRoot.GetFirstChildNamed(XML_NODE_BASECLASS);
                object obj = inoutValue;
                if(baseSerializer.IsCustomSerializer)
                    AddCustomSerializerException(inoutValue, context);
                baseSerializer.DeserializeXml(ref obj, baseNode, context);
            }
        }
        //</editor-fold>

        private static XmlEditorNode GetFieldNode(FieldInfo field)
        {
            string fieldName = field.Name;
            XmlEditorNode fieldNode;

            // An auto-property's backing field has a name like <Name>k__BackingField. Replacing
            // the angle brackets gives _Name_k__BackingField, and the real name is kept in
            // AutoFieldName so that GetFieldIndex can match it.
            if (fieldName.StartsWith("<")) //workaround, only allowing "good" names as xml attribute names
            {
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
            // For a renamed node, the real field name comes from AutoFieldName, so matching is
            // always done against FieldInfo.Name and never against the altered node name.
            bool isAutofield = field.GetAttributeValue("AutoField", false);
            if (isAutofield)
                fieldName = field.GetAttributeValue("AutoFieldName", "");

            FieldInfo predFInfo = null;

            /*game classses may inherit from interfaces and the underlying implementatons that we have to support sometimes. 
            The interface part may not be part of fields, but will be serialized as well.*/
            if (prediction < fieldData.fieldCount)
            {
                // The bounds test comes first, so a prediction past the last field, such as the
                // index after the final field, drops through to the search instead of throwing.
                predFInfo = fieldData.fields[prediction];
                if (predFInfo.Name == fieldName) // prediction was good
                    return prediction;
            }

            // A linear search by name: the first match wins, and the result is -1 if no field at
            // this level has that name.
            for(int i=0; i<fieldData.fieldCount; i++)
            {
                predFInfo = fieldData.fields[i];
                if (predFInfo.Name == fieldName)
                    return i;
            }

            return -1;
        }
    }

}
