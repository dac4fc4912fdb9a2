/*
 * Serializes one-, two- and three-item tuples by writing each item in Item1, Item2, Item3 order
 * through the factory serializer for its type. Reading takes the items back in the same order and
 * constructs a new tuple, because tuple items cannot be set. No null flag is written, so the tuple
 * passed for writing must not be null.
 */
using System;
using System.IO;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class TupleSerializer<U> : BaseSerializer<Tuple<U>>
    {
        public override void SerializeComplete(Tuple<U> obj, BinaryWriter outStream)
        {
            Factory<U>.Get().SerializeComplete(obj.Item1, outStream);
        }

        public override void Deserialize(ref Tuple<U> inoutValue, BinaryReader inStream)
        {
            U u = Factory<U>.Get().Deserialize(inStream);
            inoutValue = new Tuple<U>(u);
        }
    }

    /// <summary>
    /// In the two-item form, the stream holds U's encoding followed directly by V's, with no
    /// separator or length.
    /// </summary>
    public class TupleSerializer<U, V> : BaseSerializer<Tuple<U, V>>
    {
        public override void SerializeComplete(Tuple<U, V> obj, BinaryWriter outStream)
        {
            Factory<U>.Get().SerializeComplete(obj.Item1, outStream);
            Factory<V>.Get().SerializeComplete(obj.Item2, outStream);
        }

        public override void Deserialize(ref Tuple<U, V> inoutValue, BinaryReader inStream)
        {
            // Both items are read into locals in stream order before the constructor call.
            U u = Factory<U>.Get().Deserialize(inStream);
            V v = Factory<V>.Get().Deserialize(inStream);
            inoutValue = new Tuple<U, V>(u, v);
        }
    }

    /// <summary>
    /// The three-item form uses the same layout, with W after V.
    /// </summary>
    public class TupleSerializer<U, V, W> : BaseSerializer<Tuple<U, V, W>>
    {
        public override void SerializeComplete(Tuple<U, V, W> obj, BinaryWriter outStream)
        {
            Factory<U>.Get().SerializeComplete(obj.Item1, outStream);
            Factory<V>.Get().SerializeComplete(obj.Item2, outStream);
            Factory<W>.Get().SerializeComplete(obj.Item3, outStream);
        }

        public override void Deserialize(ref Tuple<U, V, W> inoutValue, BinaryReader inStream)
        {
            U u = Factory<U>.Get().Deserialize(inStream);
            V v = Factory<V>.Get().Deserialize(inStream);
            W w = Factory<W>.Get().Deserialize(inStream);
            inoutValue = new Tuple<U, V, W>(u, v, w);
        }
    }
}
