/*
 * Declares a container that takes an XmlEditorNode child and returns an XmlEditorNode.
 */
namespace Seltalia.Util.Xml
{
	public interface IXmlEditorNodeContainer
	{
		XmlEditorNode AppendChildNode(XmlEditorNode node);
	}
}
