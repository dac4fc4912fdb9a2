/*
 * Wraps single table cell values of int, float, string, bool or none, each in its own serializable
 * subclass. Each subclass reports the TypeCode matching what it stores, with DBNull for the empty
 * cell, and ToString gives its text form. All but the string and null items expose the value
 * through Value.
 */
using System;

namespace Seltalia.Util.IO
{
    [Serializable]
    abstract class TableItem
    {
        protected TableItem()
        { }

        /// <summary>
        /// Internal, so only code in this assembly reads an item's type.
        /// </summary>
        abstract internal TypeCode GetTypeCode();
    }

    [Serializable]
    class TableItemInt32 : TableItem
    {
        private int value;
        internal int Value
        {
            get { return value; }
        }

        internal TableItemInt32(int value)
            : base()
        {
            this.value = value;
        }

        internal override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        public override string ToString()
        {
            // Int text also follows the current culture's format.
            return this.value.ToString();
        }
    }

    [Serializable]
    class TableItemFloat : TableItem
    {
        private float value;
        internal float Value
        {
            get { return value; }
        }

        internal TableItemFloat(float value)
            : base()
        {
            this.value = value;
        }

        internal override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        public override string ToString()
        {
            // Uses the current culture, so the decimal separator depends on the machine's
            // settings.
            return this.value.ToString();
        }
    }

    [Serializable]
    class TableItemString : TableItem
    {
        private string value;

        internal TableItemString(string value)
            : base()
        {
            this.value = value;
        }

        internal override TypeCode GetTypeCode()
        {
            return TypeCode.String;
        }

        public override string ToString()
        {
            // Returns null when built with a null string.
            return this.value;
        }
    }

    [Serializable]
    class TableItemBool : TableItem
    {
        private bool value;
        internal bool Value
        {
            get { return value; }
        }

        internal TableItemBool(bool value)
            : base()
        {
            this.value = value;
        }

        internal override TypeCode GetTypeCode()
        {
            return TypeCode.Boolean;
        }

        public override string ToString()
        {
            // Gives "True" or "False" with capitals.
            return this.value.ToString();
        }
    }

    [Serializable]
    class TableItemNull : TableItem
    {
        internal TableItemNull()
            : base()
        {
        }

        internal override TypeCode GetTypeCode()
        {
            return TypeCode.DBNull;
        }

        public override string ToString()
        {
            // An empty cell prints as an empty string.
            return "";
        }
    }
}
