/*
 * Hands streaming over to the networked object's own NetClass methods. Complete serialization
 * always sends the full state. An update sends only the changes when the object reports
 * _NeedsUpdate, and the full state otherwise.
 */
using System.IO;
using Mogre;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Util.Collections;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    #region classic network class serialization

    public class NetworkedClassSerializer<T> : BaseSerializer<T> where T:NetworkedClass, new() 
    {
        public override void SerializeComplete(T obj, BinaryWriter outStream)
        {
            obj.NetClass_StreamComplete(outStream);
        }

        /// <summary>
        /// The reader handles both cases through NetClass_ApplyChanges, so it must be able to tell
        /// a change set from a full state on its own.
        /// </summary>
        public override void SerializeUpdate(T obj, BinaryWriter outStream)
        {
            if (obj._NeedsUpdate)
            {
                obj.NetClass_StreamChanges(outStream);
            }
            else
            {
                obj.NetClass_StreamComplete(outStream);
            }
        }

        /// <summary>
        /// An existing instance is updated in place; a new T is created through the new()
        /// constraint only when none is passed in.
        /// </summary>
        public override void Deserialize(ref T obj, BinaryReader inStream)
        {
            if (obj == null)
            {
                obj = new T();
            }
            obj.NetClass_ApplyChanges(inStream);
        }
    }

    #endregion
}
