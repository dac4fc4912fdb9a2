/*
 * Filters a reflected field list down to the fields that get serialized, dropping fields of
 * pointer type, fields of type IntPtr and fields marked NonSerialized.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Seltalia.Serialization
{
    static class ReflectionHelpers
    {
        /// <summary>
        /// The first pass only checks whether any field must be dropped. In the common case the
        /// caller's own array comes back with no allocation. Otherwise a second pass copies the
        /// kept fields in their original order.
        /// </summary>
        internal static FieldInfo[] GetSafeFields(FieldInfo[] fields)
        {
            bool needsFixup = false;
            foreach (var field in fields)
            {
                if (field.FieldType.IsPointer || field.FieldType == typeof(IntPtr))
                {
                    needsFixup = true;
                    break;
                }

                object[] attributes = field.GetCustomAttributes(typeof(NonSerializedAttribute), false);
                if (attributes.Length > 0)
                {
                    needsFixup = true;
                    break;
                }
            }

            if (!needsFixup)
                return fields;

            List<FieldInfo> result = new List<FieldInfo>();
            foreach (var field in fields)
            {
                if (!field.FieldType.IsPointer && field.FieldType != typeof(IntPtr))
                {
                    object[] attributes = field.GetCustomAttributes(typeof(NonSerializedAttribute), false);
                    if (attributes.Length == 0)
                    {
                        result.Add(field);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
