using System.Collections.Generic;
using System.IO;

namespace Seltalia.DevTools
{
	/// <summary>
	/// Font of the developer tools, made once per font file and shared. The name is what overlay
	/// elements and widgets are given as their font name.
	/// </summary>
	public class DevFont
	{
		public const string MonospacedFontFilename = "cour.ttf";
		private static readonly Dictionary<string, DevFont> fonts = new Dictionary<string, DevFont>();

		private DevFont(string filename)
		{
			Name = "DevFont " + Path.GetFileNameWithoutExtension(filename);
		}

		public static DevFont CreateByFile(string filename)
		{
			DevFont font;
			if (!fonts.TryGetValue(filename, out font))
				fonts[filename] = font = new DevFont(filename);
			return font;
		}

		public string Name { get; private set; }

		/// <summary>Height of a character in pixels.</summary>
		public float CharHeight { get { return 16f; } }

		/// <summary>Width of a space in pixels; half the height, as the font is monospaced.</summary>
		public float SpaceWidth { get { return 8f; } }
	}
}
