/*
 * Serializes Queue<T> in the same layouts as the list serializer. In binary that is a null flag
 * byte, an int count and then the elements; in XML it is one "E" child per element after the base
 * reference check. Elements are written front to back and enqueued in that order on read, so the
 * first item written is again the first to be dequeued.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class QueueSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize.IsGenericType)
            {
                if(toSerialize.GetGenericTypeDefinition() == typeof(Queue<>))
                    return typeof(QueueSerializer<>);
            }
            return null;
        }
    }
 
   public class QueueSerializer<T> : BaseSerializer<Queue<T>>
    {
        #region Binary

        public override void SerializeComplete(Queue<T> obj, BinaryWriter outStream, SerializationContext context)
        {
            byte isNull = obj != null ? (byte)0 : (byte)1;
            Factory<byte>.Get().SerializeComplete(isNull, outStream, context);

            if(obj==null)
                return;
            
            Factory<int>.Get().SerializeComplete(obj.Count, outStream, context);
            // Queue<T>.ToArray copies items from front to back, so walking it upward writes the
            // head first; for a queue built by enqueuing 1, 2 and 3, the stream holds 1, 2, 3.
            T[] elements = obj.ToArray();
            for(int i = 0; i < elements.Length; i++)
            {
                T element = elements[i];
                Factory<T>.Get().SerializeComplete(element, outStream, context);
            }   
        }
        
        public override void Deserialize(ref Queue<T> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            byte isNull = Factory<byte>.Get().Deserialize(inStream, context);

            // Only 1 means null; any other flag value is read as a present queue.
            if(isNull == 1)
            {
                inoutValue = null;
                return;
            }

            int count = Factory<int>.Get().Deserialize(inStream, context);
            // The new queue replaces inoutValue; a count of 0 gives an empty queue rather than
            // null.
            inoutValue = new Queue<T>();
            for(int i=0;i<count;i++)
            {
                inoutValue.Enqueue(Factory<T>.Get().Deserialize(inStream, context));
            }
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(Queue<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;

            T[] elements = obj.ToArray();
            for(int i = 0; i < elements.Length; i++)
            {
                T element = elements[i];
                Factory<T>.Get().SerializeCompleteXml(element, rootNode.AppendChildNode(new XmlEditorNode("E")), context);
            }   
        }
        
        public override void DeserializeXml(ref Queue<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if(DeserializeRefXml(ref inoutValue, rootNode, context))
                return;

            inoutValue = new Queue<T>();
            // All children are read in document order, whatever their names, and each is enqueued,
            // which keeps the written front-to-back order.
            foreach(XmlEditorNode element in rootNode.Children)
            {
                T val = default(T);
                //may be called with enum/struct
                Factory<T>.Get().DeserializeXml(ref val, element, context);
                inoutValue.Enqueue(val);
            }
        }
        #endregion        
    }
}
