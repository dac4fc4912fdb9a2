/*
 * Sends a game object as its int ObjectId, writing -1 for null. Reading looks the id up through
 * Game.Instance.GetObject and casts the result to T, so the object must already be known on the
 * receiving side.
 */
using System.IO;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class GameObjectSerializer<T> : BaseSerializer<T> where T:GameObject
    {
        /// <summary>
        /// The inner serializer used to handle the id of the game object.
        /// </summary>
        private IntSerializer innerSerializer = new IntSerializer();

        public override void SerializeComplete(T obj, BinaryWriter outStream)
        {
            int value;

            if (obj == null)
            {
                // -1 is the marker for null, so an object whose ObjectId is -1 would read back as
                // null.
                value = -1;
            }
            else
            {
                value = obj.ObjectId;
            }
            
            innerSerializer.SerializeComplete(value, outStream);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream)
        {
            int value = innerSerializer.Deserialize(inStream);
            if (value == -1)
            {
                inoutValue = null;
            }
            else
            {
                // The cast throws InvalidCastException if a non-null object found under this id is
                // not a T.
                inoutValue = (T)Game.Instance.GetObject(value);   
            }
        }
    }
}
