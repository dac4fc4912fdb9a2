/*
 * Base for the XML serializers of NetworkVar types. Before a derived class writes its own data, it
 * writes the variable's owning object under an OW child node when there is an owner and
 * ReferenceAwareness.CheckInstance returns false for it. On reading, it deserializes that node
 * when one is present.
 */
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Serialization;
using Seltalia.Serialization.Serializers;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public abstract class NetworkVarBaseSerializer<T> : BaseSerializer<T> where T : NetworkVar
    {
        private const string XML_NODE_CREATOR = "OW";
        
        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            INetworkVarSys nv = obj._OwningObject;
            if (nv != null && !context.ReferenceAwareness.CheckInstance(nv))
            {
                Factory<INetworkVarSys>.Get().SerializeCompleteXml(nv, rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_CREATOR)), context);
            }
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            XmlEditorNode node = rootNode.GetFirstChildNamed(XML_NODE_CREATOR);
            if (node != null)
            {
                // The returned owner is discarded here; nothing is assigned to inoutValue.
                Factory<INetworkVarSys>.Get().DeserializeXml(node, context);
            }
        }
    }
}
