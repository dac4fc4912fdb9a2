/*
 * Holds one XML attribute as a name and a string value and writes it back out as name="value".
 * Typed values are turned into text when set. A value read from an XmlReader has literal &quot;
 * and &apos; text turned back into quote characters. CreateXml writes the name and the quotes
 * straight to the stream, and the value through the XmlWriter.
 */
using System;
using System.Xml;
using System.IO;

namespace Seltalia.Util.Xml
{
    public class XmlEditorAttribute
    {
        private string name;
        private string value;

        public string Name
        {
            get { return this.name; }
        }

        public string Value
        {
            get { return this.value; }
        }

        public XmlEditorAttribute(XmlReader reader)
        {
            this.name = reader.Name;
            // The reader must be positioned on an attribute so that Name and Value refer to it.
            string value = this.GetDecodedValue(reader.Value);
            this.SetValue(value);
        }

        public XmlEditorAttribute(string name, string value)
        {
            this.name = name;
            this.SetValue(value);
        }

        public XmlEditorAttribute(string name, bool value)
        {
            this.name = name;
            this.SetValue(value);
        }

        public XmlEditorAttribute(string name, int value)
        {
            this.name = name;
            this.SetValue(value);
        }

        public XmlEditorAttribute(string name, uint value)
        {
            this.name = name;
            this.SetValue(value);
        }

        public XmlEditorAttribute(string name, long value)
        {
            this.name = name;
            this.SetValue(value);
        }

        public XmlEditorAttribute(string name, float value)
        {
            this.name = name;
            this.SetValue(value);
        }

        public void SetValue(string value)
        {
            this.value = value;
        }

        public void SetValue(bool value)
        {
            // Lowercase "true" and "false", as XML booleans use.
            this.value = value ? "true" : "false";
        }

        public void SetValue(int value)
        {
            this.value = value.ToString();
        }

        public void SetValue(uint value)
        {
            this.value = value.ToString();
        }

        public void SetValue(long value)
        {
            this.value = value.ToString();
        }

        public void SetValue(float value)
        {
            // Float text follows the current culture.
            this.value = value.ToString();
        }

        public void CreateXml(StreamWriter output, XmlWriter fragmentWriter)
        {
            output.Write(this.Name);
            output.Write("=\"");
            // The flushes keep the stream's and the writer's output in call order when both end in
            // the same target.
            output.Flush();

            fragmentWriter.WriteString(this.GetEncodedValue(this.Value));
            fragmentWriter.Flush();

            output.Write("\"");
        }

        private string GetEncodedValue(string value)
        {
            if (value == null)
                return null;

            // Null passes through unchanged; otherwise double and single quotes become entity
            // text.
            return value.Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        private string GetDecodedValue(string value)
        {
            if (value == null)
                return null;

            return value.Replace("&quot;", "\"").Replace("&apos;", "'");
        }
    }
}
