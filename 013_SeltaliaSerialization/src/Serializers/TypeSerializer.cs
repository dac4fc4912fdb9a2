/*
 * Writes a Type as its assembly name, its type name and, for a constructed generic type, its
 * generic arguments, then reloads it with Assembly.Load and Assembly.GetType. A generic type is
 * stored as its definition plus its arguments and rebuilt with MakeGenericType. Each argument is
 * written as a Type again, so nested generics recurse. Both formats start with the base reference
 * check and end by registering the loaded type.
 */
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
        /// <summary>
        /// These are the attribute names for the assembly and the type, and the child node name
        /// used for each generic argument.
        /// </summary>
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
            if(SerializeRef(obj, outStream, context))
                return;

            // Same data as the xml form: assembly, type name, then the generic arguments.
            Factory<string>.Get().SerializeComplete(obj.Assembly.GlobalAssemblyCache ? obj.Assembly.FullName : obj.Assembly.GetName().Name, outStream, context);
            // A non-generic type still gets an empty argument array, so the reader always finds a
            // Type[] after the name.
            Type[] genericArguments = obj.IsGenericType ? obj.GetGenericArguments() : new Type[0];
            // List<int> is written as the definition name System.Collections.Generic.List`1 with
            // the argument Int32, because a constructed type's FullName would embed
            // assembly-qualified argument names.
            Factory<string>.Get().SerializeComplete(obj.IsGenericType ? obj.GetGenericTypeDefinition().FullName : obj.FullName, outStream, context);
            Factory<Type[]>.Get().SerializeComplete(genericArguments, outStream, context);
        }

        public override void Deserialize(ref Type inoutValue, BinaryReader inStream, SerializationContext context)
        {
            uint refid;
            if(DeserializeRef(ref inoutValue, inStream, out refid, context))
                return;

            string assemblyName = Factory<string>.Get().Deserialize(inStream, context);
            string typeName = Factory<string>.Get().Deserialize(inStream, context);
            Type[] genericArguments = Factory<Type[]>.Get().Deserialize(inStream, context);
            // The assembly is loaded by the name exactly as written: the full display name for a
            // global assembly cache assembly, otherwise the simple name.
            Type objType = Assembly.Load(assemblyName).GetType(typeName);
            // The generic definition loaded by name is closed over the arguments read just before,
            // so List`1 plus Int32 becomes List<int> again.
            if(objType.IsGenericType)
                objType = objType.MakeGenericType(genericArguments);
            inoutValue = objType;
            RegisterInstance(ref inoutValue, null, refid, context);
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(Type obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;
            
            // Assemblies in the global assembly cache are named by their full display name, with
            // version, culture and public key token; others are named by simple name only.
            if(obj.Assembly.GlobalAssemblyCache)
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_ASSEMBLY, context.StringIndexer.IndexString(obj.Assembly.FullName)));
            else
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_ASSEMBLY, context.StringIndexer.IndexString(obj.Assembly.GetName().Name)));
                
            if(obj.IsGenericType)
            {
                Type gtDef = obj.GetGenericTypeDefinition();
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_NODE_TYPE,context.StringIndexer.IndexString(gtDef.FullName)));
                // Each argument becomes its own "G" child and is serialized recursively, so
                // Dictionary<string, List<int>> yields two "G" children, the second holding a "G"
                // for Int32.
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
                // Every child is taken as a generic argument in document order, whatever its name.
                // Their count must match the definition's number of type parameters for
                // MakeGenericType to succeed.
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
