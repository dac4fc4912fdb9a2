/*
 * String helpers for splitting and joining arrays with per-element converters, an MD5-based short
 * hash, and human-readable byte sizes.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Seltalia.Util.Text
{
	public static class TextUtil
	{
		public static T[] ArrayParser<T>(string value, char[] separator, Converter<string, T> converter) { return Array.ConvertAll(value.Split(separator), converter); }

		public static string ArraySerializer<T>(T[] p, string separator, Converter<T, string> converter) { return string.Join(separator, Array.ConvertAll(p, converter)); }

		public static string ArraySerializer<T>(T[] p, string separator) { return string.Join(separator, Array.ConvertAll(p, x => x.ToString())); }

		public static string Join<T>(IEnumerable<T> enumerable, string separator, Func<T, string> converter) { return string.Join(separator, enumerable.Select(converter).ToArray()); }

		public static string Join<T>(IEnumerable<T> enumerable, string separator) { return string.Join(separator, enumerable.Select(x => x.ToString()).ToArray()); }

		/// <summary>
		/// Reads the first four hash bytes as an int in the machine's byte order and prints it as
		/// hex, between two and eight digits long.
		/// </summary>
		public static string ShortHash(string input)
		{
			var hashProvider = new MD5CryptoServiceProvider();
			byte[] hashResult = hashProvider.ComputeHash(Encoding.UTF8.GetBytes(input));
			hashProvider.Clear();

			return BitConverter.ToInt32(hashResult, 0).ToString("x2");
		}

		/// <summary>
		/// The thresholds use 1000 while the divisions use 1024, so 1536 gives 1.5kB and 1000 gives
		/// 0.98kB. Only the threshold check uses the absolute value, so the sign is kept. The
		/// number is formatted with the current culture.
		/// </summary>
		public static string PrettyBytes(long bytes)
		{
			double checkBytes = Math.Abs(bytes);

			if (checkBytes < 1000)
			{
				return bytes + "B";
			}

			checkBytes /= 1024;

			if (checkBytes < 1000)
			{
				double val = Math.Round(bytes / 1024d, 2);
				return val + "kB";
			}

			checkBytes /= 1024;

			if (checkBytes < 1000)
			{
				double val = Math.Round(bytes / 1048576d, 2);
				return val + "MB";
			}

			checkBytes /= 1024;

			double val2 = Math.Round(bytes / 1073741824d, 2);
			return val2 + "GB";
		}
	}
}
