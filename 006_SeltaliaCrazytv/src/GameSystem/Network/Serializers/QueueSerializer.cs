/*
 * Writes a queue as a null flag byte, then its count, then its items from front to back. Reading
 * enqueues them in that same order, so the rebuilt queue dequeues items in the same order as the
 * original.
 */
using System.Collections.Generic;
using System.IO;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class QueueSerializer<T> : BaseSerializer<Queue<T>>
    {
        public override void SerializeComplete(Queue<T> obj, BinaryWriter outStream)
        {
            byte b = (byte)(obj != null ? 0 : 1);
            Factory<byte>.Get().SerializeComplete(b, outStream);
            if (obj == null)
                return;
            Factory<int>.Get().SerializeComplete(obj.Count, outStream);
            // ToArray copies the items from front to back without removing them, so writing leaves
            // the queue unchanged.
            T[] items = obj.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                T item = items[i];
                Factory<T>.Get().SerializeComplete(item, outStream);
            }
        }

        public override void Deserialize(ref Queue<T> inoutValue, BinaryReader inStream)
        {
            byte b = Factory<byte>.Get().Deserialize(inStream);
            if (b == 1)
            {
                inoutValue = null;
                return;
            }
            int c = Factory<int>.Get().Deserialize(inStream);
            inoutValue = new Queue<T>();
            for (int i = 0; i < c; i++)
            {
                inoutValue.Enqueue(Factory<T>.Get().Deserialize(inStream));
            }
        }
    }
}
