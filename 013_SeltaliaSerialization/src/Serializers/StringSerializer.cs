/*
 * Serializes strings. The binary form is a flag byte, 1 for null and 0 for present, followed for a
 * present string by BinaryWriter's length-prefixed UTF-8 text. The XML form runs the base
 * reference check and then stores the text as the node's inner text, after passing it through the
 * context's StringIndexer.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class StringSerializer : BaseSerializer<string>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
			return toSerialize == typeof(string) ? typeof(StringSerializer) : null;
        }

		/// <summary>
		/// Returns false for the base class's AutoRegisterRefs switch; the XML read path registers
		/// each string itself through RegisterInstance.
		/// </summary>
		protected override bool AutoRegisterRefs
		{
			get { return false; }
		}

        #region Binary

        public override void SerializeComplete(string obj, BinaryWriter outStream, SerializationContext context)
        {       
            if(obj == null)
                Factory<byte>.Get().SerializeComplete(1, outStream, context);
            else
            {
                Factory<byte>.Get().SerializeComplete(0,outStream, context);
                
                outStream.Write((string)obj);
            }
        }

        public override void Deserialize(ref string inoutValue, BinaryReader inStream, SerializationContext context)
        {
            byte isNull = 0;
            Factory<byte>.Get().Deserialize(ref isNull,inStream, context);
            // Only 0 means present, and any non-zero flag yields null; the collection serializers
            // instead test for 1.
            if(isNull == 0)
            {
                inoutValue = inStream.ReadString();                
            }
            else
            {
                inoutValue = null;
            }
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(string obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;

            rootNode.InnerText = context.StringIndexer.IndexString(obj);
        }

        public override void DeserializeXml(ref string inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A null incoming value is replaced by an empty string before the reference check sees
            // it.
            if(inoutValue == null)
                inoutValue = "";

            if(DeserializeRefXml(ref inoutValue,rootNode, context))
                return;

            // A node with no inner text reads back as an empty string, never as null.
            if(rootNode.InnerText==null)
                inoutValue = "";
            else
                inoutValue = context.StringIndexer.UnindexString(rootNode.InnerText);
            RegisterInstance(inoutValue, rootNode, context);
        }

        #endregion        
    }
}
