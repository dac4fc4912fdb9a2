/*
 * Lets a type write and read its own binary form directly.
 */
using System.IO;

namespace Seltalia.Serialization.Serializers
{
	public interface ISelfSerializing<T>
	{
		void Serialize(BinaryWriter outStream);

		void Deserialize(BinaryReader inStream);
	}
}
