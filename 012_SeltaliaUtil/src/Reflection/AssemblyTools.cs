/*
 * Reads assembly-level attributes of a given type, from the entry assembly by default or from a
 * supplied assembly.
 */
using System;
using System.Reflection;

namespace Seltalia.Util.Reflection
{
    public static class AssemblyTools
    {
        public static T GetAssemblyAttribute<T>() where T : Attribute
        {
            return GetAssemblyAttribute<T>(Assembly.GetEntryAssembly());
        }

        public static T[] GetAssemblyAttributes<T>() where T : Attribute
        {
            return GetAssemblyAttributes<T>(Assembly.GetEntryAssembly());
        }

        public static T GetAssemblyAttribute<T>(Assembly a) where T : Attribute
        {
            // Returns only the first match, or null when the assembly has none.
            object[] customAttr = a.GetCustomAttributes(typeof(T), true);
            if (customAttr.Length == 0)
                return null;
            return ((T)customAttr[0]);
        }

        public static T[] GetAssemblyAttributes<T>(Assembly a) where T : Attribute
        {
            // Returns an empty array when none are found; each element is cast to T.
            object[] customAttr = a.GetCustomAttributes(typeof(T), true);
            return Array.ConvertAll(customAttr, o => ((T) o));
        }
    }
}
