/*
 * Serializes List<T> element by element through the serializer that Factory<T>.Get() returns for
 * the element type. The binary form is a null flag byte (0 for present, 1 for null), then the
 * count as an int, then each element. The XML form runs the base reference check and then writes
 * one "E" child per element. Reading always builds a new list in the written order.
 * ListSerializer.GetSerializerType closes ListSerializer<> over the list's element type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Seltalia.Util;
using Seltalia.Util.Xml;
using System.Reflection;

namespace Seltalia.Serialization.Serializers
{
    public static class ListSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize.IsGenericType)
            {
                if(toSerialize.GetGenericTypeDefinition() == typeof(List<>))
                    return typeof(ListSerializer<>).MakeGenericType(toSerialize.GetGenericArguments());
            }
            return null;
        }
    }
 
   public class ListSerializer<T> : BaseSerializer<List<T>>
    {
        #region Binary

        public override void SerializeComplete(List<T> obj, BinaryWriter outStream, SerializationContext context)
        {
            // The flag goes through the byte serializer before anything else, so a null list costs
            // one byte and Deserialize can stop right after reading it.
            byte isNull = obj != null ? (byte)0 : (byte)1;
            Factory<byte>.Get().SerializeComplete(isNull, outStream, context);
            
            if(obj==null)
                return;
            
            Factory<int>.Get().SerializeComplete(obj.Count, outStream, context);
            foreach(T element in obj)
               Factory<T>.Get().SerializeComplete(element, outStream, context); 
        }
        
        public override void Deserialize(ref List<T> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            byte isNull = Factory<byte>.Get().Deserialize(inStream, context);

            // Only the value 1 means null; any other flag value is read as a present list.
            if(isNull == 1)
            {
                inoutValue = null;
                return;
            }

            int count = Factory<int>.Get().Deserialize(inStream, context);
            // A fresh list replaces whatever inoutValue held; a count of 0 yields an empty list,
            // not null.
            inoutValue = new List<T>();
            for(int i=0;i<count;i++)
            {
                inoutValue.Add(Factory<T>.Get().Deserialize(inStream, context));
            } 
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(List<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;
            
            foreach(T element in obj)
            {
                Factory<T>.Get().SerializeCompleteXml(element, rootNode.AppendChildNode(new XmlEditorNode("E")), context);
            }   
        }
        
        public override void DeserializeXml(ref List<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if(DeserializeRefXml(ref inoutValue, rootNode, context))
                return;

            inoutValue = new List<T>();
            // Every child node is read as an element in document order, whatever its name.
            foreach(XmlEditorNode element in rootNode.Children)
            {
                T val = default(T);
                //may be called with enum/struct
                Factory<T>.Get().DeserializeXml(ref val, element, context);
                inoutValue.Add(val);
            }
        }
        #endregion        
    }
}
