/*
 * Typed wrappers over System.Enum for T that convert between enum values, names, integers and
 * comma-separated flag lists.
 */
using System.Collections.Generic;

namespace Seltalia.Util
{
	public static class Enum<T>
	{
		/// <summary>
		/// Goes through the decimal string, which Enum.Parse accepts as a numeric value.
		/// </summary>
		public static T Parse(int value) { return (T)System.Enum.Parse(typeof(T), value.ToString()); }

		public static T Parse(string value) { return (T)System.Enum.Parse(typeof(T), value); }

		public static T Parse(string value, bool ignoreCase) { return (T)System.Enum.Parse(typeof(T), value, ignoreCase); }

		/// <summary>
		/// ORs together the integer of each comma-separated name, so 'A, B' with A=1 and B=4 gives
		/// 5, then converts 5 back through Parse(int).
		/// </summary>
		public static T ParseCsvFlags(string value, bool ignoreCase)
		{
			int i = 0;
			foreach (string val in value.Split(','))
			{
				i |= ToInt(Parse(val.Trim(), ignoreCase));
			}
			return Parse(i);
		}

		public static IList<T> GetValues()
		{
			IList<T> ret = new List<T>();
			foreach (object val in System.Enum.GetValues(typeof(T)))
			{
				ret.Add((T)val);
			}
			return ret;
		}

		public static int GetNumberOfValues() { return System.Enum.GetValues(typeof(T)).Length; }

		public static int ToInt(T value) { return System.Convert.ToInt32(value); }

		public static string ToString(T value) { return System.Enum.GetName(typeof(T), value); }
	}
}
