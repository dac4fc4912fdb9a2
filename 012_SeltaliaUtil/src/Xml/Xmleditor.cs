/*
 * Holds the root of an XmlEditorNode tree and converts it to and from XML text. Saving writes the
 * tree as UTF-8 through a fragment-level XmlWriter into a file (optionally gzip-compressed), a
 * stream or a string. Loading reads a whole file or string and builds the tree with an XmlReader,
 * using ParentNode to step back up at end tags. A file name ending in .gzip is what decides
 * whether loading decompresses.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace Seltalia.Util.Xml
{
    public class XmlEditor : IXmlEditorNodeContainer
    {
        /// <summary>
        /// Set directly or through AppendChildNode; SaveXml throws when it is null.
        /// </summary>
        public XmlEditorNode RootNode;

        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, false);
        }

        public void SaveToFile(string fileName, bool compress)
        {
            // FileMode.Create truncates an existing file. When compressing, the gzip stream is
            // closed before the file stream so its remaining compressed data is written out first.
            Stream stream = File.Open(fileName, FileMode.Create, FileAccess.Write);
            Stream stream2 = stream;
            GZipStream zipStream = null;
            if (compress)
            {
                zipStream = new GZipStream(stream2, CompressionMode.Compress);
                stream2 = zipStream;
            }
            SaveXml(stream2);
            if (compress)
            {
                zipStream.Close();
            }
            stream.Close();
        }


        /// <summary>
        /// StreamWriter with Encoding.UTF8 writes a byte order mark first, and this skips that many
        /// bytes before decoding. For 20 bytes of output, the first 3 are skipped and 17 are
        /// decoded.
        /// </summary>
        public string SaveXml()
        {
            MemoryStream stream = new MemoryStream();
            SaveXml(stream);
            byte[] data = stream.ToArray();
            int len = System.Text.Encoding.UTF8.GetPreamble().Length;
            return System.Text.Encoding.UTF8.GetString(data, len, data.Length - len);
        }

        public void SaveXml(Stream destination)
        {
            if (RootNode == null)
            {
                throw new ArgumentNullException("No rootnode specified");
            }
            // The XmlWriter wraps this same StreamWriter, so tags written directly and text
            // escaped by the writer land in one stream. Fragment conformance lets the writer emit
            // bare text without a declaration or root element.
            StreamWriter output = new StreamWriter(destination, System.Text.Encoding.UTF8);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.Encoding = System.Text.Encoding.UTF8;
            XmlWriter fragmentWriter = XmlWriter.Create(output, settings);
            RootNode.CreateXml(output, fragmentWriter);
            // Closing the XmlWriter pushes its buffered text into output. The StreamWriter is then
            // only flushed, leaving destination open for the caller.
            fragmentWriter.Close();
            output.Flush();
        }

        public bool LoadFromFile(string fileName)
        {
            bool isZipped = false;
            FileStream fileStream = File.OpenRead(fileName);
            Stream inStream = fileStream;
            GZipStream zipStream = null;
            // The extension is compared exactly as written; any other name is read as uncompressed
            // text.
            if (fileName.EndsWith(".gzip"))
            {
                isZipped = true;
                zipStream = new GZipStream(fileStream, CompressionMode.Decompress);
                inStream = zipStream;
            }
            StreamReader reader = new StreamReader(inStream);
            string xml = reader.ReadToEnd();
            reader.Close();
            if (isZipped)
            {
                zipStream.Close();
            }
            fileStream.Close();
            return LoadXml(xml);
        }

        public bool LoadXml(string xml)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            XmlReader reader = XmlReader.Create(new StringReader(xml), settings);
            // The first Read moves onto the first node, which becomes the root. That works for
            // output from SaveXml, which starts directly with the element.
            reader.Read();
            RootNode = CreateNodeFromReader(reader, null);
            XmlEditorNode currentNode = RootNode;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Returns the new node to descend into, or the parent again for an empty
                        // element such as <a/>, which has no EndElement to climb back.
                        currentNode = CreateNodeFromReader(reader, currentNode);
                        break;
                    case XmlNodeType.EndElement:
                        currentNode = currentNode.ParentNode;
                        break;
                    case XmlNodeType.Text:
                        // Text replaces rather than appends, so an element whose text is split by
                        // child elements keeps only its last text part.
                        currentNode.InnerText = reader.Value;
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }
            return true;
        }

        private XmlEditorNode CreateNodeFromReader(XmlReader reader, XmlEditorNode parent)
        {
            // IsEmptyElement is saved before moving onto the attributes, because after that move
            // it no longer describes the element.
            XmlEditorNode node = new XmlEditorNode(reader.Name, null);
            bool isEmptyElement = reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
                node.AppendAttribute(new XmlEditorAttribute(reader));
            }
            if (parent != null)
            {
                parent.AppendChildNode(node);
            }
            if (isEmptyElement && parent != null)
            {
                return parent;
            }
            return node;
        }

        /// <summary>
        /// At the top level, appending replaces the root instead of adding a sibling, and the
        /// node's ParentNode stays unset.
        /// </summary>
        public XmlEditorNode AppendChildNode(XmlEditorNode node)
        {
            this.RootNode = node;
            return node;
        }
    }
}
