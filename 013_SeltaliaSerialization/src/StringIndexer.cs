using System;
using System.Collections.Generic;

using Seltalia.Util.Xml;

namespace Seltalia.Serialization
{
    /// <summary>
    /// Replaces strings with "__" plus an id and keeps the id-to-string table. The table is written
    /// by Deactivate and read back by Activate(XmlEditorNode).
    /// </summary>
    public class StringIndexer
    {
        private const string XML_NODE_ID = "Id";
        private const string XML_NODE_ENTRY = "E";
        private const string ID_PREFIX = "__";
        /// <summary>
        /// Strings shorter than this never get a new id. Reset leaves it unchanged, and
        /// Activate(XmlEditorNode) keeps the previous value, which is 0 until Activate(int) sets
        /// it.
        /// </summary>
        private int _StringCollectThreshold;

        // Toggles the string indexing feature. When activated, all strings will be checked
        // with the string table to check wheather if it has been added to the string table already
        // if so, then a 'pseudo' string is stored instead of the actual one
        private bool isActive;
        public bool IsActive { get { return isActive; } }

        /// <summary>
        /// Ids start at 1. ReadStringTable reads an entry without an "Id" as 0.
        /// </summary>
        private uint _NextId = 1;

        // TypeKeyLookup is a dictionary of string mapping to an ID
        // This is used during serialization to quickly check the existance
        // of a string in the table, and to get a 'pseudo' string
        private Dictionary<string, uint> _TypeKeyLookup = new Dictionary<string, uint>();

        // KeyTypeLookup is a dictionary of ID mapping to a string
        // This is used during deserialization to lookup the actual string from the ID
        private Dictionary<uint, string> _KeyTypeLookup = new Dictionary<uint, string>();

        public StringIndexer()
        {
        }

        /// <summary>
        /// Attempts to Activate the StringIndexing feature, pass in null node on serialize
        /// so no values is read in from the node
        /// </summary>
        public void Activate(XmlEditorNode node)
        {
            isActive = true;
            // Activating discards any table built before.
            Reset();

            if (null != node)
            {
                ReadStringTable(node);
            }
        }

        public void Activate(int stringCollectThreshold)
        {
            isActive = true;
            Reset();
            _StringCollectThreshold = stringCollectThreshold;
        }

        public void Deactivate(XmlEditorNode node)
        {
            if (null != node)
            {
                // Must run before Reset below, which clears the table being written.
                WriteStringTable(node);
            }
            isActive = false;
            Reset();
        }

        private void ReadStringTable(XmlEditorNode node)
        {
            foreach (XmlEditorNode e in node.Children)
            {
                // When two entries share a value or an id, AddEntry keeps the first one read.
                uint id = e.GetAttributeValue(XML_NODE_ID, (uint)0);
                string value = e.GetNodeValue("");
                AddEntry(value, id);
            }
        }

        private void WriteStringTable(XmlEditorNode node)
        {
            // Dictionary order is not guaranteed. Each entry carries its own id, so
            // ReadStringTable does not depend on the order.
            foreach (KeyValuePair<uint, string> pair in _KeyTypeLookup)
            {
                XmlEditorNode entry = node.AppendChildNode(new XmlEditorNode(XML_NODE_ENTRY, pair.Value));
                entry.AppendAttribute(new XmlEditorAttribute(XML_NODE_ID, pair.Key));

            }
        }

        public void Reset()
        {
            _NextId = 1;
            _TypeKeyLookup.Clear();
            _KeyTypeLookup.Clear();
        }

        /// <summary>
        /// Adds a new entry to the table with the given unique ID,
        /// as reading from xml might be out of order , meaning that the IDs could not
        /// be in sequence number.  There are also times, that we'd want to specifiy
        /// the entry ourselves - type name, etc
        /// </summary>
        /// <param name="value">The string value to be added</param>
        /// <param name="uniqueId">The unique ID identifying this entry for look up</param>
        public void AddEntry(string value, uint uniqueId)
        {
            // Not active, so just return
            if (!isActive)
            {
                return;
            }

            // if the value already exists in the string table; ignore
            if (_TypeKeyLookup.ContainsKey(value) || _KeyTypeLookup.ContainsKey(uniqueId))
            {
                return;
            }

            // Add the value and id to the string table
            _TypeKeyLookup.Add(value, uniqueId);
            // Both maps always change together. _NextId is not advanced here, so ids given to
            // AddEntry should not be ones IndexString later hands out, or its Add calls throw on
            // the duplicate key.
            _KeyTypeLookup.Add(uniqueId, value);
        }

        /// <summary>
        /// Checks the value to see if it is stored in the table perform look up and add as necessary
        /// </summary>
        /// <param name="value">The string value to check</param>
        public string IndexString(string value)
        {
            // Dont must be seralizing while being inactive, so just return the value
            if (!IsActive)
            {
                return value;
            }

            // Check if value already exists in the string table
            uint id;
            // value must not be null; the dictionary lookup throws ArgumentNullException.
            bool success = _TypeKeyLookup.TryGetValue(value, out id);

            // If its the first time, create a new entry but only if we are above the
            // threshold, this is meant for large string that we dont want to store multiple times
            if (!success && value.Length >= _StringCollectThreshold)
            {
                // With a threshold of 10, "abc" comes back unchanged, while a 20-character string
                // becomes "__1" on its first call and on every later one.
                success = true;
                id = _NextId++;
                _TypeKeyLookup.Add(value, id);
                _KeyTypeLookup.Add(id, value);
            }
            // return the 'pseudo'
            if (success)
            {
                // append the '__' prefix to the unique id, so its easier to figure out if its a 'pseudo' string
                return ID_PREFIX + id;
            }

            return value;
        }

        /// <summary>
        /// Checks the value to see if it is stored in the table perform look up and 'restore'
        /// the actual string if necessary
        /// </summary>
        /// <param name="value">'pseudo' string to be restored or an actual value to be checked</param>
        public string UnindexString(string value)
        {
            // If not acive, or nothing to process, just return the value untouched
            if (!IsActive || value == null)
            {
                return value;
            }

            // Check if the value is a valid 'pseudo' string
            if (!value.StartsWith(ID_PREFIX))
            {
                return value;
            }

            uint id;
            // Strip of the prefix
            string trimmedValue = value.Substring(ID_PREFIX.Length, value.Length - ID_PREFIX.Length);

            // If after the prefix is striped, its not a number, then just return the original string
            // else try to look it up the lookup map
            if (!uint.TryParse(trimmedValue, out id))
            {
                // "__" alone or "__abc" fails to parse and is returned as it is.
                return value;
            }

            string restoredValue;
            bool success = _KeyTypeLookup.TryGetValue(id, out restoredValue);

            // return the actual string
            if (success)
            {
                return restoredValue;
            }

            // An id missing from the table leaves the token unchanged, so "__7" without entry 7
            // stays "__7".
            return value;
        }
    }
}
