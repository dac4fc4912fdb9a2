/*
 * Extension methods read typed settings from an XmlEditorNode, each with a caller-supplied
 * default. A value can come from a named attribute, from the node's own inner text, or from the
 * inner text of its first child with a given name. The typed attribute and child overloads call
 * the string overload with the default turned into text and then parse the result, so a missing
 * source and an unparsable one both end at the default. Booleans accept only "true" or "false",
 * ignoring case.
 */
using System;
using System.Globalization;

namespace Seltalia.Util.Xml
{
    public static class XmlEditorTypeExtensions
    {
        public static string GetAttributeValue(this XmlEditorNode node, string attributeName, string defaultValue)
        {
            XmlEditorAttribute attribute = node.GetAttribute(attributeName);
            // A missing attribute yields the default; a present but empty attribute yields its own
            // empty value.
            return attribute == null ? defaultValue : attribute.Value;
        }

        public static float GetAttributeValue(this XmlEditorNode node, string attributeName, float defaultValue)
        {
            float result;
            // Both the fallback text and the attribute text are parsed with the current culture.
            // If parsing fails, the default is returned directly.
            return float.TryParse(node.GetAttributeValue(attributeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static int GetAttributeValue(this XmlEditorNode node, string attributeName, int defaultValue)
        {
            int result;
            return int.TryParse(node.GetAttributeValue(attributeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static uint GetAttributeValue(this XmlEditorNode node, string attributeName, uint defaultValue)
        {
            uint result;
            // Negative or out-of-range text fails uint parsing and gives the default.
            return uint.TryParse(node.GetAttributeValue(attributeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static long GetAttributeValue(this XmlEditorNode node, string attributeName, long defaultValue)
        {
            long result;
            return long.TryParse(node.GetAttributeValue(attributeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static bool GetAttributeValue(this XmlEditorNode node, string attributeName, bool defaultValue)
        {
            // Any text other than "true" or "false" in any letter case, including an empty value,
            // falls back to the default.
            string value = node.GetAttributeValue(attributeName, defaultValue ? "true" : "false");
            if ("true".Equals(value, StringComparison.CurrentCultureIgnoreCase))
                return true;
            if ("false".Equals(value, StringComparison.CurrentCultureIgnoreCase))
                return false;
            return defaultValue;
        }

        public static string GetNodeValue(this XmlEditorNode node, string defaultValue)
        {
            // Unlike the typed overloads below, this overload treats empty inner text as missing.
            return string.IsNullOrEmpty(node.InnerText) ? defaultValue : node.InnerText;
        }

        public static float GetNodeValue(this XmlEditorNode node, float defaultValue)
        {
            float result;
            // Inner text is parsed as-is with the invariant culture, so a dot is the decimal
            // separator on every machine.
            return float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static int GetNodeValue(this XmlEditorNode node, int defaultValue)
        {
            int result;
            // Empty inner text fails to parse and gives the default. The current culture applies
            // here, unlike the float overload above.
            return int.TryParse(node.InnerText, out result) ? result : defaultValue;
        }

        public static uint GetNodeValue(this XmlEditorNode node, uint defaultValue)
        {
            uint result;
            return uint.TryParse(node.InnerText, out result) ? result : defaultValue;
        }

        public static bool GetNodeValue(this XmlEditorNode node, bool defaultValue)
        {
            string value = node.InnerText;
            if ("true".Equals(value, StringComparison.CurrentCultureIgnoreCase))
                return true;
            if ("false".Equals(value, StringComparison.CurrentCultureIgnoreCase))
                return false;
            return defaultValue;
        }

        public static string GetSubNodeValue(this XmlEditorNode node, string nodeName, string defaultValue)
        {
            // Only the first child with this name is read; later ones with the same name are
            // ignored.
            XmlEditorNode subNode = node.GetFirstChildNamed(nodeName);
            // A child that exists but has empty text returns the empty string, not the default,
            // unlike GetNodeValue.
            return subNode == null ? defaultValue : subNode.InnerText;
        }

        public static float GetSubNodeValue(this XmlEditorNode node, string nodeName, float defaultValue)
        {
            float result;
            // A missing child parses the default's own text, and an empty child fails to parse, so
            // in both cases the result comes from the default.
            return float.TryParse(node.GetSubNodeValue(nodeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static int GetSubNodeValue(this XmlEditorNode node, string nodeName, int defaultValue)
        {
            int result;
            return int.TryParse(node.GetSubNodeValue(nodeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static uint GetSubNodeValue(this XmlEditorNode node, string nodeName, uint defaultValue)
        {
            uint result;
            return uint.TryParse(node.GetSubNodeValue(nodeName, defaultValue.ToString()), out result) ? result : defaultValue;
        }

        public static bool GetSubNodeValue(this XmlEditorNode node, string nodeName, bool defaultValue)
        {
            // Follows the same true/false rules as the attribute bool overload.
            string value = node.GetSubNodeValue(nodeName, defaultValue ? "true" : "false");
            if ("true".Equals(value, StringComparison.CurrentCultureIgnoreCase))
                return true;
            if ("false".Equals(value, StringComparison.CurrentCultureIgnoreCase))
                return false;
            return defaultValue;
        }
    }

}
