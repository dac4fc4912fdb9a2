/*
 * Reads one position-track block from an ASE stream, line by line, until its closing brace. Each
 * sample keeps its frame key and a position with reordered axes. The caller owns the reader and
 * carries on after the brace.
 */
using System;
using System.Collections;
using Mogre;
using System.IO;
using System.Collections.Generic;

using Seltalia.Util;
using LogSystem=Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
	public class AseControlPosTrack
	{
		internal SortedList<int, Vector3> controlPosSample = new SortedList<int, Vector3>();

		public AseControlPosTrack(StreamReader sr)
		{
			string line = "";
			while ((line = sr.ReadLine()) != null)
			{
				line = line.Trim();
				string[] parsLine = line.Split(" \t".ToCharArray(), 2);

				switch (parsLine[0])
				{
					case "}":
                        return;
                    case "*CONTROL_POS_SAMPLE":
                        string[] values = parsLine[1].Split(" \t".ToCharArray());
                        int key = int.Parse(values[0]);
                        // Axes map (x, y, z) to (x, z, -y), so values 1 2 3 give (1, 3, -2).
                        // Floats are parsed with the invariant culture, which means '.' is the
                        // decimal separator.
                        Vector3 abc = new Vector3(float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture), -float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture));
                        // SortedList.Add throws on a repeated key, so frame keys must be unique
                        // within a track.
                        controlPosSample.Add(key, abc);
							break;

						default:
							{
								if (AseFile.DebugPrintWarnings)
								{
									LogSystem.Logging.Warn("Warning: unhandled key: {0} (whole line: {1})", parsLine[0], line);
								}
								if (line.Contains("{"))
								{
									LogSystem.Logging.Error("Error: unhandled '{'");
								}
							}
							break;
				}
			}
		}
	}
}
