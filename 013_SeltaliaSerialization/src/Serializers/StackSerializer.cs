/*
 * Serializes Stack<T> in the list serializer's layouts. In binary that is a null flag byte, an int
 * count and then the elements; in XML it is one "E" child per element after the base reference
 * check. Elements are written bottom to top and pushed in that order on read, which puts the
 * original top item back on top.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class StackSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize.IsGenericType)
            {
                if(toSerialize.GetGenericTypeDefinition() == typeof(Stack<>))
                    return typeof(StackSerializer<>);
            }
            return null;
        }
    }
 
   public class StackSerializer<T> : BaseSerializer<Stack<T>>
    {
        #region Binary

        public override void SerializeComplete(Stack<T> obj, BinaryWriter outStream, SerializationContext context)
        {
            byte isNull = obj != null ? (byte)0 : (byte)1;
            Factory<byte>.Get().SerializeComplete(isNull, outStream, context);

            if(obj==null)
                return;
            
            Factory<int>.Get().SerializeComplete(obj.Count, outStream, context);
            // Stack<T>.ToArray lists items from the top down, so the loop walks it backwards; for
            // pushes of 1, 2 and 3 the array is 3, 2, 1 and the stream holds 1, 2, 3.
            T[] elements = obj.ToArray();
            for(int i = elements.Length - 1; i >= 0; i--)
            {
                T element = elements[i];
                Factory<T>.Get().SerializeComplete(element, outStream, context);
            }   
        }
        
        public override void Deserialize(ref Stack<T> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            byte isNull = Factory<byte>.Get().Deserialize(inStream, context);

            // Only 1 means null; any other flag value is read as a present stack.
            if(isNull == 1)
            {
                inoutValue = null;
                return;
            }

            int count = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue = new Stack<T>();
            for(int i=0;i<count;i++)
            {
                // Pushing in stream order rebuilds the stack from the bottom up; reading 1, 2, 3
                // leaves 3 on top, as it was when written.
                inoutValue.Push(Factory<T>.Get().Deserialize(inStream, context));
            }
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(Stack<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;

            T[] elements = obj.ToArray();
            // The XML uses the same reversed walk, so the first "E" child is the bottom item.
            for(int i = elements.Length - 1; i >= 0; i--)
            {
                T element = elements[i];
                Factory<T>.Get().SerializeCompleteXml(element, rootNode.AppendChildNode(new XmlEditorNode("E")), context);
            }   
        }
        
        public override void DeserializeXml(ref Stack<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if(DeserializeRefXml(ref inoutValue, rootNode, context))
                return;

            inoutValue = new Stack<T>();
            foreach(XmlEditorNode element in rootNode.Children)
            {
                T val = default(T);
                //may be called with enum/struct
                Factory<T>.Get().DeserializeXml(ref val, element, context);
                // Children are pushed in document order, so the last "E" child ends up on top.
                inoutValue.Push(val);
            }
        }
        #endregion        
    }
}
