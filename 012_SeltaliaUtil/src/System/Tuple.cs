/*
 * Declares Tuple types of one, two and three items inside the System namespace, each holding
 * read-only items with value equality. Equals compares items pairwise with their own Equals, and
 * only against a tuple of exactly the same type arguments. GetHashCode combines the item hashes.
 */
using System;
namespace System
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Tuple {Item1}")]
	public class Tuple<T1>
	{
		public Tuple(T1 item1)
		{
			this.Item1 = item1;
		}

		public T1 Item1
		{
			get;
			private set;
		}

		public override bool Equals(object obj)
		{
			Tuple<T1> myTup = obj as Tuple<T1>;
			if (myTup == null) return false;
			// A null Item1 throws here instead of comparing.
			return Item1.Equals(myTup.Item1);
		}

		public override int GetHashCode()
		{
			return Item1.GetHashCode();
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Tuple <{Item1}, {Item2}>")]
	public class Tuple<T1, T2>
	{
		/// parameterless constructor for serialization
		public Tuple()
		{
		}
		
		public Tuple(T1 item1, T2 item2)
		{
			Item1 = item1;
			Item2 = item2;
		}
		
		public T1 Item1 { get; private set; }
		
		public T2 Item2 { get; private set; }
		
		public override bool Equals(object obj)
		{
			Tuple<T1, T2> myTup = obj as Tuple<T1, T2>;
			if (null == myTup) return false;
			
			bool isEqual;
			isEqual =  Item1.Equals(myTup.Item1);
			isEqual = isEqual && Item2.Equals(myTup.Item2);
			
			return isEqual;
		}
		
		public override int GetHashCode()
		{
			// Example: item hashes 5 and 2 give 5*3-2 = 13; overflow wraps in an unchecked
			// context.
			return this.Item1.GetHashCode() * 3 - this.Item2.GetHashCode();
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Tuple <{Item1}, {Item2}, {Item3}>")]
	public class Tuple<T1, T2, T3>
	{
		public Tuple(T1 item1, T2 item2, T3 item3)
		{
			Item1 = item1;
			Item2 = item2;
			Item3 = item3;
		}
		
		public T1 Item1 { get; private set; }
		
		public T2 Item2 { get; private set; }
		
		public T3 Item3 { get; private set; }
		
		public override bool Equals(object obj)
		{
			Tuple<T1, T2, T3> myTup = obj as Tuple<T1, T2, T3>;
			if (null == myTup) return false;
			
			bool isEqual;
			isEqual =  Item1.Equals(myTup.Item1);
			isEqual = isEqual && Item2.Equals(myTup.Item2);
			isEqual = isEqual && Item3.Equals(myTup.Item3);
			
			return isEqual;
		}
		
		public override int GetHashCode()
		{
			// The sum is computed in int and only then widened to long; the modulo maps
			// int.MaxValue to 0.
			long hash = Item1.GetHashCode() + Item2.GetHashCode() + Item3.GetHashCode();
			return (int)(hash % int.MaxValue);
		}
	}
}
