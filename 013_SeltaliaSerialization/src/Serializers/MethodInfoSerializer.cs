/*
 * Stores a reflected method as its declaring type, its name and its parameter types, and finds it
 * again by reflection when read. The binary and XML forms carry the same three parts, with the
 * types written by the Type serializer and the name by the string serializer. Both read paths end
 * in GetMethod and then hand the result to RegisterInstance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Seltalia.Util;
using Seltalia.Util.Xml;
using System.Reflection;

namespace Seltalia.Serialization.Serializers
{
    public class MethodInfoSerializer : BaseSerializer<MethodInfo>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(MethodInfo))
            {
                return typeof(MethodInfoSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(MethodInfo obj, BinaryWriter outStream, SerializationContext context)
        {
            // A true result from SerializeRef ends the method; the declaring type, name and
            // parameters are written only otherwise.
            if(SerializeRef(obj, outStream, context))
                return;

            Factory<Type>.Get().SerializeComplete(obj.DeclaringType, outStream, context);
            Factory<string>.Get().SerializeComplete(obj.Name, outStream, context);
            // Only the parameter types are kept, and they are what tells overloads apart: for
            // Foo(int) and Foo(string) the stream holds the count 1 and then either Int32 or
            // String.
            ParameterInfo[] parameters = obj.GetParameters();
            Factory<int>.Get().SerializeComplete(parameters.Length, outStream, context);
            foreach(ParameterInfo parameter in parameters)
                Factory<Type>.Get().SerializeComplete(parameter.ParameterType, outStream, context);
        }

        public override void Deserialize(ref MethodInfo inoutValue, BinaryReader inStream, SerializationContext context)
        {
            uint refid;
            if(DeserializeRef(ref inoutValue, inStream, out refid, context))
                return;

            Type declType = Factory<Type>.Get().Deserialize(inStream, context);
            string name = Factory<string>.Get().Deserialize(inStream, context);
            Type[] paramTypes = new Type[Factory<int>.Get().Deserialize(inStream, context)];
            for(int i = 0; i < paramTypes.Length; i++)
                paramTypes[i] = Factory<Type>.Get().Deserialize(inStream, context);

            inoutValue = GetMethod(declType, name, paramTypes);
            // refid comes from the DeserializeRef call above and ties the method that was found to
            // that id in the context.
            RegisterInstance(ref inoutValue, null, refid, context);
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(MethodInfo obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;        
		
            Factory<Type>.Get().SerializeCompleteXml(obj.DeclaringType, rootNode.AppendChildNode(new XmlEditorNode("DT")), context);
            Factory<string>.Get().SerializeCompleteXml(obj.Name, rootNode.AppendChildNode(new XmlEditorNode("N")), context);
            
            // Parameter types go under a single "PS" child, one "PA" node each, so the XML keeps
            // no explicit count; a method with no parameters gets an empty "PS".
            XmlEditorNode parameters = rootNode.AppendChildNode(new XmlEditorNode("PS"));
            foreach(ParameterInfo parameter in obj.GetParameters())
            {
                Factory<Type>.Get().SerializeCompleteXml(parameter.ParameterType, parameters.AppendChildNode(new XmlEditorNode("PA")), context);
            }
        }
        
        public override void DeserializeXml(ref MethodInfo inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if(DeserializeRefXml(ref inoutValue, rootNode, null, context))
                return;
            
            Type declType = Factory<Type>.Get().DeserializeXml(rootNode.GetFirstChildNamed("DT"), context);
            string name = Factory<string>.Get().DeserializeXml(rootNode.GetFirstChildNamed("N"), context);
            
            List<Type> paramTypes = new List<Type>();
            XmlEditorNode parameters = rootNode.GetFirstChildNamed("PS");
            foreach(XmlEditorNode parameter in parameters.Children)
            {
                Type paramType = Factory<Type>.Get().DeserializeXml(parameter, context);
                paramTypes.Add(paramType);
            }

            inoutValue = GetMethod(declType, name, paramTypes.ToArray());
            RegisterInstance(inoutValue, rootNode, context);
        }
        
        #endregion

        private MethodInfo GetMethod(Type declaringType, string methodName, Type[] parameters)
        {

            // DeclaredOnly limits the search to members declared on declaringType itself, which
            // matches the DeclaringType that is stored; Public, NonPublic, Instance and Static
            // together let any such method match.
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            // Matching is by exact parameter types, which picks a single overload; when nothing
            // matches, Type.GetMethod returns null and that null is returned.
            MethodInfo method = declaringType.GetMethod(methodName, flags, null, parameters, null);
            return method;
        }
    }
}
