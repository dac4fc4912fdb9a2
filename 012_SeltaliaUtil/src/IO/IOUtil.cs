/*
 * Combines path parts and turns text into a usable single path component. A static constructor
 * gathers every invalid file-name and path character into one set. It picks '_' as the
 * replacement, unless '_' is itself invalid, in which case invalid characters are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Seltalia.Util.IO
{
	public static class IOUtil
	{
		/// <summary>
		/// Combine path parts with Path.Combine
		/// </summary>
		/// <param name="pathParts"></param>
		/// <returns></returns>
		public static string PathCombine(params string[] pathParts)
		{
			// No parts give an empty string; one part comes back as is.
			if (pathParts.Length == 0)
				return string.Empty;
			string path = pathParts[0];
			for (int i = 1; i < pathParts.Length; ++i)
				path = Path.Combine(path, pathParts[i]);

			return path;
		}

		private static HashSet<char> invalidPathCharacters;
		private static char? pathReplacementChar;

		static IOUtil()
		{
			invalidPathCharacters = new HashSet<char>();
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				invalidPathCharacters.Add(c);
			}
			foreach (char c in Path.GetInvalidPathChars())
			{
				invalidPathCharacters.Add(c);
			}

			pathReplacementChar = invalidPathCharacters.Contains('_') ? (char?)null : '_';
		}
		public static string GetCleanedPathComponent(string pathComponent)
		{
			// The builder is created only at the first invalid character, copying the prefix
			// before it, so clean input returns the same string; "a/b" becomes "a_b".
			StringBuilder finalPathComponent = null;
			// A null component throws here.
			int stringLength = pathComponent.Length;

			for (int i = 0; i < stringLength; ++i)
			{
				char currentChar = pathComponent[i];
				bool hasCharReplacement = invalidPathCharacters.Contains(currentChar);

				if (hasCharReplacement)
				{
					if (finalPathComponent == null)
					{
						finalPathComponent = new StringBuilder(stringLength);
						finalPathComponent.Append(pathComponent.Substring(0, i));
					}
					if (pathReplacementChar.HasValue)
						finalPathComponent.Append(pathReplacementChar.Value);
				}
				else
					if (finalPathComponent != null)
				{
					finalPathComponent.Append(currentChar);
				}
			}

			if (finalPathComponent == null)
				return pathComponent;

			return finalPathComponent.ToString();
		}

	}
}
