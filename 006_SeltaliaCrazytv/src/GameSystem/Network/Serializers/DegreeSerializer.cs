/*
 * Sends a Degree as its ValueDegrees float through the float serializer and rebuilds a new Degree
 * from that float when reading.
 */
using System.IO;
using Mogre;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
	public class DegreeSerializer : BaseSerializer<Degree>
	{
		public override void SerializeComplete(Degree obj, BinaryWriter outStream)
		{
            Factory<float>.Get().SerializeComplete(obj.ValueDegrees, outStream);
		}

		public override void Deserialize(ref Degree inoutValue, BinaryReader inStream)
		{
            inoutValue = new Degree(Factory<float>.Get().Deserialize(inStream));
		}
	}
}
