using System;
using System.Collections.Generic;
using Seltalia.Serialization.Engine;
using System.IO;
using Seltalia.Util.Xml;
using System.Runtime.Serialization;
using Seltalia.Serialization.Serializers;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Base class that all serializers should inherit from.  This class contains all the logic for serializing reference types
    /// who's properties should be serialized.
    /// 
    /// Design note:  If there is a situation where it's wise to serialize the object as a ref id for xml, the object should be
    /// serialized as such, not just with the NULL flag.  This means that the default serializer class is fairly retarded and should
    /// serialize the data inside regaurdless.  The Null flag is only for when the object is REALLY null.
    /// </summary>
    public abstract class BaseSerializer<T> : ISerializer<T>
    {
        /// <summary>
        /// Serialized value ref id indicating that this is a NULL instance
        /// </summary>
        private const uint REFID_ISNULL = 0;
        /// <summary>
        /// Serialized value ref id indicating that this is some instance we do not track
        /// </summary>
        private const uint REFID_NOTRACK_NOTNULL = 0xFFFFFFFF;

        /// <summary>
        /// Name of the reference id attribute for XML
        /// </summary>
        private const string  XML_ATTRIBUTE_REFID = "R";
        /// <summary>
        /// Name of the default node that is used when attempting to contain more than one object as sub data
        /// </summary>
        protected const string XML_DEFAULT_ENTRY = "E";
        /// <summary>
        /// Name of the node for entry keys
        /// </summary>
        protected const string XML_DEFAULT_KEY = "K";
        /// <summary>
        /// Name of the node for entry values
        /// </summary>
        protected const string XML_DEFAULT_VALUE = "V";

        /// <summary>
        /// Default xml node path one
        /// </summary>
        protected const string XML_DEFAULT_FIRST = "F";
        /// <summary>
        /// Default xml node path two
        /// </summary>
        protected const string XML_DEFAULT_SECOND = "S";

        /// <summary>
        /// The type hooked to the serializer
        /// </summary>
        protected readonly Type thisType;

        /// <summary>
        /// States whether this serializer requires reference tracking or not.  If serializing
        /// an instance that cannot be serialized/deserialized as a reference type then this
        /// state should be set to false.  This state is used to force the Initialize Object method to 
        /// be called always when the reference id is not REFID_NOTRACK_NOTNULL
        /// </summary>
        protected virtual bool TrackReferences
        {
            get
            {
                // Value types are copied on every assignment, so two places can never share one
                // instance and there is nothing to map to an id.
                return !thisType.IsValueType;
            }
        }

        /// <summary>
        /// States whether this serializer will automatically register newly initialized object
        /// by their reference id or not.  For non-reference types this should always be true because
        /// they will never track the instance.  For reference types should be set to true
        /// when:
        /// a)  The serializing code does NOT preinitialize the target to be assigned to a unique object yet
        /// 
        /// and should be false when a:  is false.  AKA, if your code creates an object somewhere and 
        /// assigns the object pointer (ref value) to some ivar, then you should set this value to false.
        /// </summary>
        protected virtual bool AutoRegisterRefs
        {
            get
            {
                // Returning false leaves registration to the subclass, which must then register
                // the object itself once it has assigned the final instance.
                return true;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseSerializer()
        {
            thisType = typeof(T);
        }

        /// <summary>
        /// Serializes an object that is only listed as an update, by default behaves like a regular, complete
        /// serialization
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="outStream"></param>
        /// <param name="context"></param>
        public virtual void SerializeUpdate(T obj, BinaryWriter outStream, SerializationContext context)
        {
            SerializeComplete(obj, outStream, context);
        }

        /// <summary>
        /// Serializes a family of base objects
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="outStream"></param>
        /// <param name="context"></param>
        public virtual void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            // Serializers that only save and load XML (the game's save-game serializers) leave the binary form out.
            throw new NotSupportedException(GetType().Name + " has no binary form");
        }

        /// <summary>
        /// Deserializes an object
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public T Deserialize(BinaryReader inStream, SerializationContext context)
        {
            T temp = default(T);
            Deserialize(ref temp, inStream, context);
            return temp;
        }

        /// <summary>
        /// Deserializes an object inline
        /// </summary>
        /// <param name="inoutValue"></param>
        /// <param name="inStream"></param>
        /// <param name="context"></param>
        public virtual void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            throw new NotSupportedException(GetType().Name + " has no binary form");
        }

        /// <summary>
        /// Serializes an object as xml
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="rootNode"></param>
        /// <param name="context"></param>
        public abstract void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context);

        /// <summary>
        /// Deserializes as an object from xml
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public T DeserializeXml(XmlEditorNode rootNode, SerializationContext context)
        {
            T temp = default(T);
            DeserializeXml(ref temp, rootNode, context);
            return temp;
        }

        /// <summary>
        /// Deserializes a value inline from xml
        /// </summary>
        /// <param name="inoutValue"></param>
        /// <param name="rootNode"></param>
        /// <param name="context"></param>
        public abstract void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context);

        /// <summary>
        /// Creates an xml node that represents a reference type
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="rootNode"></param>
        /// <param name="context"></param>
        /// <returns>
        /// False if we need to pump out the object normally, True if the object was handled as a reference
        /// </returns>
        protected bool SerializeRefXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // An existing ref id attribute means this node was already handled once; writing a
            // second "R" would leave the node with two ids.
            if (rootNode.GetAttribute(XML_ATTRIBUTE_REFID) != null)
                return false;
            bool isNull = obj == null;
            if (isNull)
            {
                // Id 0 is reserved for null, so a real object must never be registered under 0.
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_ATTRIBUTE_REFID, REFID_ISNULL));
                return true;
            }

            // Untracked types get no attribute at all; on reading, a missing attribute falls back
            // to REFID_NOTRACK_NOTNULL, which means "present, not shared".
            if (!TrackReferences)
                return false;

            //Do not waste time doing a lookup if the system is not active
            uint refid = REFID_ISNULL;
            bool wasRef = false;
            if(context.ReferenceAwareness.IsActive)
            {
                //Check first to see if this object was a debug exception
                if (context.ReferenceAwareness._CustomSerializerExceptions.Remove(obj))
                    return false;

                // The id is written whether or not the object was seen before; on the first
                // sighting the reader uses it to register the new instance, so later sightings can
                // resolve to it.
                wasRef = context.ReferenceAwareness.LookupInstance(obj, out refid);
                rootNode.AppendAttribute(new XmlEditorAttribute(XML_ATTRIBUTE_REFID, refid));
                if (wasRef)
                    return true;

            }
            // With tracking inactive no id is written and the caller writes the full object every
            // time, so shared objects come out as separate copies.
            return false;
        }

        /// <summary>
        /// Binary form of SerializeRefXml: writes the ref id (REFID_ISNULL, REFID_NOTRACK_NOTNULL or the id).
        /// </summary>
        /// <returns>True if the object is null or was written before, so no data follows</returns>
        protected bool SerializeRef(T obj, BinaryWriter outStream, SerializationContext context)
        {
            uint refid = REFID_NOTRACK_NOTNULL;
            bool wasRef = false;
            if (obj == null)
            {
                refid = REFID_ISNULL;
                wasRef = true;
            }
            else if (TrackReferences && context.ReferenceAwareness.IsActive)
                wasRef = context.ReferenceAwareness.LookupInstance(obj, out refid);
            outStream.Write(refid);
            return wasRef;
        }

        /// <summary>
        /// Binary form of DeserializeRefXml: reads the ref id and resolves null and known ids.
        /// Otherwise returns false; the caller reads the data and registers the new instance with RegisterInstance.
        /// </summary>
        protected bool DeserializeRef(ref T inoutValue, BinaryReader inStream, out uint refid, SerializationContext context)
        {
            refid = inStream.ReadUInt32();
            if (refid == REFID_ISNULL)
            {
                inoutValue = default(T);
                return true;
            }
            object value = null;
            if (refid != REFID_NOTRACK_NOTNULL && context.ReferenceAwareness.IsActive && context.ReferenceAwareness.LookupId(refid, out value))
            {
                inoutValue = (T)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the instance if it is still null and registers it under the ref id read by DeserializeRef.
        /// </summary>
        protected void RegisterInstance(ref T inoutValue, Type actualType, uint refid, SerializationContext context)
        {
            InitObject(ref inoutValue, actualType);
            if (inoutValue != null && refid != REFID_ISNULL && refid != REFID_NOTRACK_NOTNULL)
                context.ReferenceAwareness.AddInstance(inoutValue, refid);
        }

        /// <summary>
        /// Adds an instance to be identified as a custom exception, regardless of whether the reference tracker knows about it or not
        /// </summary>
        /// <param name="inoutValue"></param>
        /// <param name="context"></param>
        protected void AddCustomSerializerException(T inoutValue, SerializationContext context)
        {
            if (!context.ReferenceAwareness.IsActive)
                return;
            // Add throws if the same instance is already listed, so each instance can be marked
            // only once until it is consumed.
            context.ReferenceAwareness._CustomSerializerExceptions.Add(inoutValue, 0);
        }

        /// <summary>
        /// Registers a deserialized instance under its reference ID if any exists
        /// </summary>
        /// <param name="inoutValue"></param>
        /// <param name="rootNode"></param>
        protected void RegisterInstance(T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if (!context.ReferenceAwareness.IsActive)
                return;
            // A missing attribute reads as REFID_NOTRACK_NOTNULL, which, like null, has nothing to
            // register.
            uint refid = rootNode.GetAttributeValue(XML_ATTRIBUTE_REFID, REFID_NOTRACK_NOTNULL);
            if (refid == REFID_ISNULL || refid == REFID_NOTRACK_NOTNULL)
                return;
            // This is the manual route for serializers whose AutoRegisterRefs is false; it must
            // run before any child that points back to this object is read, or that child will not
            // find it by id.
            context.ReferenceAwareness.AddInstance(inoutValue, refid);
        }

        /// <summary>
        /// Called right before the deserialization of an object is about to kick off
        /// </summary>
        /// <param name="inoutValue"></param>
        protected void OnPreDeserialization(ref T inoutValue, Type actualType, SerializationContext context)
        {
            ISerializationEvents events = null;
            // This looks the interface up on the runtime type rather than on T, so a subtype that
            // implements the events is still notified when T does not.
            if (actualType.GetInterface("ISerializationEvents") != null)
                events = (ISerializationEvents)(object)inoutValue;
            if (events != null)
                events.OnPreDeserialization(context);
        }

        /// <summary>
        /// Called after the deserialization of an object finished
        /// </summary>
        /// <param name="inoutValue"></param>
        protected void OnPostDeserialization(ref T inoutValue, Type actualType, SerializationContext context)
        {
            ISerializationEvents events = null;
            if (actualType.GetInterface("ISerializationEvents") != null)
                events = (ISerializationEvents)(object)inoutValue;
            if (events != null)
                events.OnPostDeserialization(context);
        }

        /// <summary>
        /// Deserializes a reference type by checking if a certain ref id is already 
        /// mapped to some object.  If it isn't it then creates a new instance and returns it.
        /// 
        /// This method usually is called at the very beginning of a deserialize method.  For example:
        /// 
        /// if(DeserializeRefXml(ref inoutValue, rootNode, context))
        ///     return;
        /// </summary>
        /// <param name="inoutValue">The object value field to be set</param>
        /// <param name="rootNode">The root xml node that contains information about the object to be deserialzed</param>
        /// <returns>True if this was a ref id handled.  False otherwise (IE, we serialized the crap manually)</returns>
        protected bool DeserializeRefXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            return DeserializeRefXml(ref inoutValue, rootNode, thisType, context);
        }

        /// <summary>
        /// Deserializes a reference type by checking if a certain ref id is already 
        /// mapped to some object.  If it isn't it then creates a new instance and returns it.
        /// 
        /// This method usually is called at the very beginning of a deserialize method.  For example:
        /// 
        /// if(DeserializeRefXml(ref inoutValue, rootNode, context))
        ///     return;
        /// </summary>
        /// <param name="inoutValue">The object value field to be set</param>
        /// <param name="rootNode">The root xml node that contains information about the object to be deserialzed</param>
        /// <returns>True if this was a ref id handled.  False otherwise (IE, we serialized the crap manually)</returns>
        protected bool DeserializeRefXml(ref T inoutValue, XmlEditorNode rootNode, Type actualType, SerializationContext context)
        {
            // A node with no "R" attribute is treated as a present, untracked object, not as null.
            uint refid = rootNode.GetAttributeValue(XML_ATTRIBUTE_REFID, REFID_NOTRACK_NOTNULL);
            if (refid == REFID_ISNULL)
            {
                inoutValue = default(T);
                return true;
            }

            if (!TrackReferences)
            {
                // For untracked types the caller always reads the body, so this returns false even
                // when the object was just created.
                InitObject(ref inoutValue, actualType);
                return false;
            }

            //Don't go searching for a ref if the system isn't enabled
            if (context.ReferenceAwareness.IsActive)
            {
                if (refid == REFID_NOTRACK_NOTNULL)
                {
                    // The exception list is keyed by the instance, so this only matches when the
                    // caller passed in an existing object that was marked earlier.
                    if (context.ReferenceAwareness._CustomSerializerExceptions.Remove(inoutValue))
                        return false;
                }
                else
                {
                    object value = null;
                    // Resolving the id relies on the first sighting having been read earlier in
                    // document order; a forward reference misses here and falls through to
                    // creating a fresh object.
                    if (context.ReferenceAwareness.LookupId(refid, out value))
                    {
                        inoutValue = (T)value;
                        return true;
                    }
                }
            }
            
            // The instance is created and registered before its body is read, so nested nodes that
            // refer back to this id resolve to this same object.
            InitObject(ref inoutValue, actualType);
            if (AutoRegisterRefs && inoutValue != null && context.ReferenceAwareness.IsActive && refid != REFID_NOTRACK_NOTNULL)
                context.ReferenceAwareness.AddInstance(inoutValue, refid);
            
            return false;
        }

        /// <summary>
        /// Initializes an object to uninitialized memory if it is null.  This is useful for when
        /// we have class fields that we may not serialize to keep from having null objects.
        /// </summary>
        /// <param name="inoutValue"></param>
        /// <param name="actualType"></param>
        private void InitObject(ref T inoutValue, Type actualType)
        {
            if (inoutValue == null && actualType != null)
            {
                // GetUninitializedObject runs no constructor and no field initializers, so every
                // field starts at zero or null until deserialization fills it.
                inoutValue = (T)FormatterServices.GetUninitializedObject(actualType);
            }
        }
    }
}
