/*
 * Writes a TimeData as two ints, hour then minute. On reading it builds a new TimeData from them
 * through its constructor instead of changing the passed value.
 */
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class TimeDataSerializer : BaseSerializer<TimeData>
    {
        public override void SerializeComplete(TimeData obj, BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(obj.Hour, outStream);
            Factory<int>.Get().SerializeComplete(obj.Minute, outStream);
        }

        public override void Deserialize(ref TimeData inoutValue, BinaryReader inStream)
        {
            // Hour is read before minute to match the write order.
            int hour = Factory<int>.Get().Deserialize(inStream);
            int minute = Factory<int>.Get().Deserialize(inStream);
            inoutValue = new TimeData(hour, minute);
        }
    }
}
