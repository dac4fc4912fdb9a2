using System;
using System.IO;
using System.Collections.Generic;
using Seltalia.Util;
using Seltalia.Util.Xml;
using System.Reflection;

namespace Seltalia.Serialization.Serializers
{
    public class TypeSerializer : BaseSerializer<Type>
    {
        #region XML
        private const string XML_NODE_ASSEMBLY = "A";
        private const string XML_NODE_TYPE = "T";
        private const string XML_NODE_GENERIC = "G";
        #endregion

        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(Type))
            {
                return typeof(TypeSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(Type obj, BinaryWriter outStream, SerializationContext context)
        {
            throw new NotImplementedException();
        }

        public override void Deserialize(ref Type inoutValue, BinaryReader inStream, SerializationContext context)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(Type obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;
            
            if(obj.Assembly.GlobalAssemblyCache)
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_ASSEMBLY, context.StringIndexer.IndexString(obj.Assembly.FullName)));
            else
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_ASSEMBLY, context.StringIndexer.IndexString(obj.Assembly.GetName().Name)));
                
            if(obj.IsGenericType)
            {
                Type gtDef = obj.GetGenericTypeDefinition();
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_TYPE,context.StringIndexer.IndexString(gtDef.FullName)));
                foreach(Type gtArg in obj.GetGenericArguments())
                    Factory<Type>.Get().SerializeCompleteXml(gtArg, rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_GENERIC)), context);              
            }
            else
            {
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_TYPE,context.StringIndexer.IndexString(obj.FullName)));
            }
        }
        
        public override void DeserializeXml(ref Type inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if(DeserializeRefXml(ref inoutValue, rootNode, null, context))
                return;
            
            string assemblyName = context.StringIndexer.UnindexString(rootNode.GetAttributeValue(XML_NODE_ASSEMBLY, ""));
            string typeName = context.StringIndexer.UnindexString(rootNode.GetAttributeValue(XML_NODE_TYPE, ""));

            Assembly assembly = Assembly.Load(assemblyName);
            Type objType = assembly.GetType(typeName);

            if(objType.IsGenericType)
            {
                List<Type> genericParameters = new List<Type>();
                foreach(XmlEditorNode genericNode in rootNode.Children)
                {
                    Type genericParam = Factory<Type>.Get().DeserializeXml(genericNode, context);
                    genericParameters.Add(genericParam);
                }
                objType = objType.MakeGenericType(genericParameters.ToArray());
            }
            inoutValue = objType;
            RegisterInstance(inoutValue, rootNode, context);
        }
        #endregion
    }
}
