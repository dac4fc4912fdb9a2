/*
 * Models one element of an editable XML tree: a name, optional text, attributes and child nodes,
 * with a link back to the parent. CreateXml writes the element recursively, putting tags straight
 * to the StreamWriter and sending text through the XmlWriter, whose WriteString escapes it. The
 * attribute and child lists are created only when first needed.
 */
using System.Collections.Generic;

namespace Seltalia.Util.Xml
{
    public class XmlEditorNode : IXmlEditorNodeContainer
    {
        /// <summary>
        /// Written after each tag; because it is empty, the output contains no line breaks.
        /// </summary>
        private const string linebreak = "";
        
        public string NodeName;
        public string InnerText;
        public XmlEditorNode ParentNode;

        private List<XmlEditorAttribute> attributes;

        private List<XmlEditorNode> children;
        /// <summary>
        /// Reading Children creates the list, so CreateXml and GetFirstChildNamed allocate one for
        /// every node they touch, leaves included.
        /// </summary>
        public ICollection<XmlEditorNode> Children {
            get
            {
                if (children == null)
                {
                    children = new List<XmlEditorNode>();
                }
                return children;
            }
        }

        public XmlEditorNode(string nodeName)
            : this(nodeName, null)
        {
        }

        public XmlEditorNode(string nodeName, string innerText) 
        {
            NodeName = nodeName;
            InnerText = innerText;
        }

        public override string ToString()
        {
            return "Node: " + NodeName;
        }
        public void CreateXml(System.IO.StreamWriter output, System.Xml.XmlWriter fragmentWriter)
        {
            output.Write("<");
            output.Write(NodeName);
            if (attributes != null)
            {
                foreach (XmlEditorAttribute attribute in attributes)
                {
                    output.Write(" ");
                    attribute.CreateXml(output, fragmentWriter);
                }
            }
            // A node with no children and no text is written self-closing, for example <item />.
            if (Children.Count == 0 && string.IsNullOrEmpty(InnerText))
            {
                output.Write(" />");
                output.Write(linebreak);
                return;
            }
            output.Write(">");
            output.Write(linebreak);
            if (!string.IsNullOrEmpty(InnerText))
            {
                // The XmlWriter buffers its own characters. Flushing before and after the text
                // keeps the escaped text between the opening tag and the child or closing tags.
                output.Flush();
                fragmentWriter.WriteString(InnerText);
                fragmentWriter.Flush();
            }
            foreach (XmlEditorNode childNode in Children)
            {
                childNode.CreateXml(output, fragmentWriter);
            }
            output.Write("</");
            output.Write(NodeName);
            output.Write(">");
            output.Write(linebreak);
        }

        public XmlEditorNode GetFirstChildNamed(string name)
        {
            foreach (XmlEditorNode node in Children)
            {
                if (node.NodeName == name)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Returns the first attribute with that name, or null when none matches or no attribute
        /// was ever added.
        /// </summary>
        public XmlEditorAttribute GetAttribute(string name)
        {
            if (attributes == null)
            {
                return null;
            }
            foreach (XmlEditorAttribute attrib in attributes)
            {
                if (attrib.Name == name)
                    return attrib;
            }
            return null;
        }

        /// <summary>
        /// Does not check for an existing attribute of the same name, so GetAttribute returns
        /// whichever was added first.
        /// </summary>
        public XmlEditorAttribute AppendAttribute(XmlEditorAttribute attribute)
        {
            if (attributes == null)
            {
                attributes = new List<XmlEditorAttribute>();
            }
            attributes.Add(attribute);
            return attribute;
        }

        /// <summary>
        /// Sets the child's ParentNode, which XmlEditor.LoadXml uses to climb back up at each end
        /// tag.
        /// </summary>
        public XmlEditorNode AppendChildNode(XmlEditorNode node)
        {
            Children.Add(node);
            node.ParentNode = this;
            return node;
        }
    }
}
