/*
 * Callbacks an object can implement for the points before and after serialization and
 * deserialization, each given the SerializationContext.
 */
namespace Seltalia.Serialization
{
	public interface ISerializationEvents
	{
		void OnPreSerialization(SerializationContext context);

		void OnPostSerialization(SerializationContext context);

		void OnPreDeserialization(SerializationContext context);

		void OnPostDeserialization(SerializationContext context);
	}
}
