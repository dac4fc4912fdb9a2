using System;
using System.Collections.Generic;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization
{
    /// <summary>
    /// Equality-Comparing two object's by reference
    /// </summary>
    public class ReferenceEquality : IEqualityComparer<Object>
    {
        bool IEqualityComparer<Object>.Equals(Object x, Object y)
        {
            if (x.GetType() != y.GetType())
                return false;
            if (x is String)
                return x.Equals(y);
            return Object.ReferenceEquals(x, y);
        }

        int IEqualityComparer<Object>.GetHashCode(Object obj)
        {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// Handle for managing references to the same objects
    /// </summary>
    public class ReferenceAwareness
    {
        /// <summary>
        /// Next free ID for newly added objects
        /// </summary>
        public uint _NextId = 1;

        /// <summary>
        /// map types/objects => id
        /// </summary>
        public Dictionary<object, uint> _TypeIdLookup = new Dictionary<object, uint>(new ReferenceEquality());

        /// <summary>
        /// This dict is to map ids => types/objects
        /// </summary>
        public Dictionary<uint, object> _IdTypeLookup = new Dictionary<uint, object>();

        /// <summary>
        /// This dict is to serialize an object on the lowest hierachy level only.
        /// It avoids recursions with BaseSerializer <- TypeSerializer cycle
        /// </summary>
        public Dictionary<object, byte> _DepthSerialized = new Dictionary<object, byte>(new ReferenceEquality());

        /// <summary>
        /// To avoid exceptions of the inheritance mechanism in GenericClassSerializer,
        /// flag specific objects that they must be (de)serialized with UnknownSerializer
        /// </summary>
        public Dictionary<object, byte> _CustomSerializerExceptions = new Dictionary<object, byte>(new ReferenceEquality());


        /// <summary>
        /// Is already active,
        /// set when SerializeCompleteXml gets called
        /// </summary>
        private bool isActive = false;
        /// <summary>
        /// Is already active,
        /// set when SerializeCompleteXml gets called
        /// </summary>
        public bool IsActive { get { return isActive; } }


        

        /// <summary>
        /// Activates the references feature.
        /// </summary>
        public void Activate()
        {
            isActive = true;
            this.Reset();
        }

        /// <summary>
        /// Deactivates the references feature.
        /// </summary>
        public void Deactivate()
        {
            isActive = false;
            this.Reset();
        }

        /// <summary>
        /// Resets the internal state the initial state before serialization
        /// </summary>
        public void Reset()
        {
            _NextId = 1;
            _TypeIdLookup.Clear();
            _IdTypeLookup.Clear();
            _DepthSerialized.Clear();
        }

        /// <summary>
        /// Adds an instance to the dicts of this class
        /// Throws no exception
        /// </summary>
        /// <param name="instance">the object</param>
        /// <param name="uniqueId">the ID, must be unique</param>
        public void AddInstance(object instance, uint uniqueId)
        {
            if (!isActive)
                return;

            _IdTypeLookup[uniqueId] = instance;
        }

        /// <summary>
        /// Checks whether the given type object is already present in this instance of the system
        /// </summary>
        public bool CheckInstance(object instance)
        {
            return _TypeIdLookup.ContainsKey(instance);
        }

        /// <returns>True, if object has already an ID. False otherwise</returns>
        public bool LookupInstance(object instance, out uint uniqueId)
        {                        
            return ReferenceLookup<object>.LookupInstance(instance, out uniqueId, this);                    
        }

        public bool LookupId(uint uniqueId, out object instance)
        {
            return ReferenceLookup<object>.LookupId(uniqueId, out instance, this);
        }
    }

    internal static class ReferenceLookup<T> where T : class
    {
        public static void AddInstance(T instance, uint uniqueId, SerializationContext context)
        {
            ReferenceLookup<T>.AddInstance(instance, uniqueId, context.ReferenceAwareness);
        }

        public static bool LookupInstance(T instance, out uint uniqueId, SerializationContext context)
        {
            return ReferenceLookup<T>.LookupInstance(instance, out uniqueId, context.ReferenceAwareness);
        }

        public static bool LookupId(uint uniqueId, out T instance, SerializationContext context)
        {
            return ReferenceLookup<T>.LookupId(uniqueId, out instance, context.ReferenceAwareness);
        }

        public static bool CheckDepthRequired(T instance, byte myDepth, SerializationContext context)
        {
            byte foundDepth;
            if (!context.ReferenceAwareness._DepthSerialized.TryGetValue(instance, out foundDepth))
                foundDepth = 255;
            if (foundDepth > myDepth)
            {
                context.ReferenceAwareness._DepthSerialized[instance] = myDepth;
                return true;
            }
            return false;
        }

        ////<editor-fold desc="Internal">
        private static void AddInstance(T instance, uint uniqueId, ReferenceAwareness refAwareness)
        {
            refAwareness._IdTypeLookup[uniqueId] = instance;
        }

        public static bool LookupInstance(T instance, out uint uniqueId, ReferenceAwareness refAwareness)
        {                        
            bool lookupResult = false;
            lookupResult = refAwareness._TypeIdLookup.TryGetValue(instance, out uniqueId);

            if(!lookupResult)
            {
                uniqueId = refAwareness._NextId++;
                refAwareness._TypeIdLookup.Add(instance, uniqueId);
            }

            return lookupResult;
        }

        public static bool LookupId(uint uniqueId, out T instance, ReferenceAwareness refAwareness)
        {
            object obj;
            bool lookupResult;
            lookupResult = refAwareness._IdTypeLookup.TryGetValue(uniqueId, out obj);

            instance = obj as T;            

            return lookupResult;
        }
        ////</editor-fold>
    }
}
