using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Seltalia.Util.Reflection
{
    /// <summary>
    /// Lets the binary formatter create only primitive values, strings, arrays and the types of
    /// the given assemblies; a generic type needs allowed type arguments as well. System.Type
    /// values, written as their serialization holder, pass only when typeValues is set.
    /// </summary>
    public sealed class AssemblyTypesBinder : SerializationBinder
    {
        private readonly bool typeValues;
        private readonly Assembly[] assemblies;

        public AssemblyTypesBinder(bool typeValues, params Assembly[] assemblies)
        {
            this.typeValues = typeValues;
            this.assemblies = assemblies;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // A type that cannot be resolved gives null and is rejected like a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }

        private bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsPrimitive || type == typeof(string))
                return true;
            if (typeValues && type.FullName == "System.UnitySerializationHolder")
                return true;
            if (Array.IndexOf(assemblies, type.Assembly) < 0)
                return false;
            foreach (Type argument in type.GetGenericArguments())
            {
                if (!IsAllowed(argument))
                    return false;
            }
            return true;
        }
    }
}
