/*
 * Carries a name plus one ReferenceAwareness and one StringIndexer, each created with the context
 * and only readable afterwards, so all serializer calls given the same context share them.
 */
namespace Seltalia.Serialization
{
	public class SerializationContext
	{
		private string name;

		public string Name
		{
			get { return name; }
		}
		
		private ReferenceAwareness referenceAwareness = new ReferenceAwareness();
		private StringIndexer stringIndexer = new StringIndexer();

		public SerializationContext(string name)
		{
			this.name = name;
		}

		public ReferenceAwareness ReferenceAwareness
		{
			get { return referenceAwareness; }
		}

		public StringIndexer StringIndexer
		{
			get { return stringIndexer; }
		}
	}
}
