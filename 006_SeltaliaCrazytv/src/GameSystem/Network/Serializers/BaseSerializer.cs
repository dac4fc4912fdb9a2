/*
 * Base for per-type binary serializers: subclasses implement complete writing and in-place
 * reading, and an update is written as a complete value unless a subclass overrides
 * SerializeUpdate.
 */
#region Using Statements
using System;
using System.IO;
#endregion

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
#region Serializer interfaces
    public abstract class BaseSerializer<T> : ISerializer<T>
    {
        protected Type thisType;

        public BaseSerializer()
        {
            thisType = typeof(T);
        }

        public virtual void SerializeUpdate(T obj, BinaryWriter outStream)
        {
            SerializeComplete(obj, outStream);
        }

        public T Deserialize(BinaryReader inStream)
        {
            // Reading starts from default(T), so an implementation that fills inoutValue in place
            // receives null or zero here.
            T retVal = default(T);
            Deserialize(ref retVal, inStream);
            return retVal;
        }

        public abstract void SerializeComplete(T obj, BinaryWriter outStream);
        public abstract void Deserialize(ref T inoutValue, BinaryReader inStream);
    }
    #endregion

}
