/*
 * Binary serializers for engine, drawing and primitive types, each writing its fields in a fixed
 * order and reading them back in the same order. Composite types delegate each field to the
 * serializer from Factory<T>.Get(), so the byte layout of float, int, bool and byte is defined by
 * those serializers, while long, ulong, short and string use BinaryWriter and BinaryReader
 * directly. Inside PairSerializer its type parameters U and V hide the file's U and V aliases for
 * the Mogre vectors.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Types;
using Mogre;
using V = Mogre.Vector2;
using U = Mogre.Vector3;
using System.Drawing;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    /// <summary>
    /// Writes the position vector, then the yaw; Deserialize creates a new instance when given
    /// null, otherwise it overwrites the fields of the existing object.
    /// </summary>
    public class PositionAndOrientationSerializer : BaseSerializer<PositionAndOrientation>
    {
        public override void SerializeComplete(PositionAndOrientation obj, BinaryWriter outStream)
        {
            Factory<Vector3>.Get().SerializeComplete(obj.Position, outStream);
            Factory<Radian>.Get().SerializeComplete(obj.Yaw, outStream);
        }

        public override void Deserialize(ref PositionAndOrientation inoutValue, BinaryReader inStream)
        {
            if (inoutValue == null)
            {
                inoutValue = new PositionAndOrientation();
            }
            inoutValue.Position = Factory<Vector3>.Get().Deserialize(inStream);
            inoutValue.Yaw = Factory<Radian>.Get().Deserialize(inStream);
        }
    }

    /// <summary>
    /// Writes first, then second, each with its own type's serializer, and reads them back in the
    /// same order into inoutValue.
    /// </summary>
    public class PairSerializer<U, V> : BaseSerializer<Pair<U, V>>
    {
        public override void SerializeComplete(Pair<U, V> obj, BinaryWriter outStream)
        {
            Factory<U>.Get().SerializeComplete(obj.first, outStream);
            Factory<V>.Get().SerializeComplete(obj.second, outStream);
        }

        public override void Deserialize(ref Pair<U, V> inoutValue, BinaryReader inStream)
        {
            inoutValue.first = Factory<U>.Get().Deserialize(inStream);
            inoutValue.second = Factory<V>.Get().Deserialize(inStream);
        }
    }

    /// <summary>
    /// Writes a bool presence flag, followed by the int only when a value exists: 5 becomes true
    /// then 5, and null becomes false alone.
    /// </summary>
    public class NullableIntSerializer : BaseSerializer<Nullable<int>>
    {
        public override void SerializeComplete(Nullable<int> obj, BinaryWriter outStream)
        {
            if (obj != null)
            {
                Factory<bool>.Get().SerializeComplete(true, outStream);
                Factory<int>.Get().SerializeComplete((int)obj, outStream);
            }
            else
            {
                Factory<bool>.Get().SerializeComplete(false, outStream);
            }
        }

        public override void Deserialize(ref Nullable<int> inoutValue, BinaryReader inStream)
        {
            if (Factory<bool>.Get().Deserialize(inStream))
            {
                inoutValue = Factory<int>.Get().Deserialize(inStream);
            }
            else
            {
                inoutValue = null;
            }
        }
    }

    /// <summary>
    /// Delegates both directions to the type's own Serialize and Deserialize; a null target is
    /// replaced by a new T before it reads itself.
    /// </summary>
    public class SelfSerializer<T>
        : BaseSerializer<T>
        where T : ISelfSerializing<T>, new()
    {
        public override void SerializeComplete(T obj, BinaryWriter outStream)
        {
            obj.Serialize(outStream);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream)
        {
            if (inoutValue == null)
            {
                inoutValue = new T();
            }
            inoutValue.Deserialize(inStream);
        }
    }

    /// <summary>
    /// Writes x then y as floats and reads them back into inoutValue's fields.
    /// </summary>
    public class Vector2Serializer : BaseSerializer<V>
    {
        public override void SerializeComplete(V obj, BinaryWriter outStream)
        {
            Factory<float>.Get().SerializeComplete(obj.x, outStream);
            Factory<float>.Get().SerializeComplete(obj.y, outStream);
        }

        public override void Deserialize(ref V inoutValue, BinaryReader inStream)
        {
            inoutValue.x = Factory<float>.Get().Deserialize(inStream);
            inoutValue.y = Factory<float>.Get().Deserialize(inStream);
        }
    }

    /// <summary>
    /// Writes x, y then z as floats, in the same order Deserialize reads them.
    /// </summary>
    public class Vector3Serializer : BaseSerializer<U>
    {
        public override void SerializeComplete(U obj, BinaryWriter outStream)
        {
            Factory<float>.Get().SerializeComplete(obj.x, outStream);
            Factory<float>.Get().SerializeComplete(obj.y, outStream);
            Factory<float>.Get().SerializeComplete(obj.z, outStream);
        }

        public override void Deserialize(ref U inoutValue, BinaryReader inStream)
        {
            inoutValue.x = Factory<float>.Get().Deserialize(inStream);
            inoutValue.y = Factory<float>.Get().Deserialize(inStream);
            inoutValue.z = Factory<float>.Get().Deserialize(inStream);
        }
    }

    /// <summary>
    /// Stores only the angle in radians as a float and rebuilds a Radian from it.
    /// </summary>
    public class RadianSerializer : BaseSerializer<Radian>
    {
        public override void SerializeComplete(Radian obj, BinaryWriter outStream)
        {
            Factory<float>.Get().SerializeComplete(obj.ValueRadians, outStream);
        }

        public override void Deserialize(ref Radian inoutValue, BinaryReader inStream)
        {
            inoutValue = new Radian(Factory<float>.Get().Deserialize(inStream));
        }
    }

    /// <summary>
    /// BinaryWriter writes the long as 8 little-endian bytes, which ReadInt64 reads back.
    /// </summary>
    public class LongSerializer : BaseSerializer<long>
    {
        public override void SerializeComplete(long obj, BinaryWriter outStream)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref long inoutValue, BinaryReader inStream)
        {
            inoutValue = inStream.ReadInt64();
        }
    }

    /// <summary>
    /// Eight little-endian bytes, matching ReadUInt64.
    /// </summary>
    public class ULongSerializer : BaseSerializer<ulong>
    {
        public override void SerializeComplete(ulong obj, BinaryWriter outStream)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref ulong inoutValue, BinaryReader inStream)
        {
            inoutValue = inStream.ReadUInt64();
        }
    }

    /// <summary>
    /// A marker byte precedes the value: 1 means null and nothing follows, while 0 is followed by
    /// BinaryWriter's length-prefixed string.
    /// </summary>
    public class StringSerializer : BaseSerializer<String>
    {
        public override void SerializeComplete(String obj, BinaryWriter outStream)
        {
            if (obj == null)
            {
                Factory<byte>.Get().SerializeComplete(1, outStream);
                return;
            }
            Factory<byte>.Get().SerializeComplete(0, outStream);
            outStream.Write(obj);
        }

        public override void Deserialize(ref String inoutValue, BinaryReader inStream)
        {
            // Only a marker of 0 leads to reading a string; any other marker value produces null.
            byte isNull = 0;
            Factory<byte>.Get().Deserialize(ref isNull, inStream);
            if (isNull == 0)
            {
                inoutValue = inStream.ReadString();
                return;
            }
            inoutValue = null;
        }
    }

    /// <summary>
    /// Two little-endian bytes via BinaryWriter, matching ReadInt16.
    /// </summary>
    public class ShortSerializer : BaseSerializer<short>
    {
        public override void SerializeComplete(short obj, BinaryWriter outStream)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref short inoutValue, BinaryReader inStream)
        {
            inoutValue = inStream.ReadInt16();
        }
    }

    /// <summary>
    /// X then Y as floats.
    /// </summary>
    public class PointFSerializer : BaseSerializer<PointF>
    {
        public override void SerializeComplete(PointF obj, BinaryWriter outStream)
        {
            Factory<float>.Get().SerializeComplete(obj.X, outStream);
            Factory<float>.Get().SerializeComplete(obj.Y, outStream);
        }

        public override void Deserialize(ref PointF inoutValue, BinaryReader inStream)
        {
            inoutValue.X = Factory<float>.Get().Deserialize(inStream);
            inoutValue.Y = Factory<float>.Get().Deserialize(inStream);
        }
    }

    /// <summary>
    /// X then Y as ints through the int serializer.
    /// </summary>
    public class PointSerializer : BaseSerializer<Point>
    {
        public override void SerializeComplete(Point obj, BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(obj.X, outStream);
            Factory<int>.Get().SerializeComplete(obj.Y, outStream);
        }

        public override void Deserialize(ref Point inoutValue, BinaryReader inStream)
        {
            inoutValue.X = Factory<int>.Get().Deserialize(inStream);
            inoutValue.Y = Factory<int>.Get().Deserialize(inStream);
        }
    }
}
