/*
 * Loads a 3ds Max ASCII export by reading top-level keys line by line. For scene, helper and
 * camera blocks it hands the same StreamReader to that block's parser. The parser consumes lines
 * up to its closing brace, and then this loop resumes. Loading starts in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Seltalia.Util;
using LogSystem=Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
	public class AseFile
	{
		string filenameAse;
		internal int aseASCIIExportVersion;
		internal string aseComment;

		internal AseScene scene;
		internal List<AseCameraObject> aseCameraObjectList = new List<AseCameraObject>();
		internal List<AseHelperObject> aseHelperObjectList = new List<AseHelperObject>();

		public static bool DebugPrintWarnings = false;
		public static bool DebugPrintLog = false;

		public AseFile(string filename)
		{
			filenameAse = filename;

			LoadAse();
		}
		public void LoadAse()
		{
			if (!File.Exists(filenameAse))
			{
				// This is only logged; File.OpenText below then throws FileNotFoundException.
				LogSystem.Logging.Error("Error: file \"" + filenameAse + "\" not found.");
			}

			using (StreamReader sr = File.OpenText(filenameAse))
			{
				string line = "";
				while ((line = sr.ReadLine()) != null)
				{
					line = line.Trim();
					// Splitting into at most two parts keeps the rest of the line whole. Keys that
					// take a value need that second part, or indexing parsLine[1] throws.
					string[] parsLine = line.Split(" \t".ToCharArray(), 2);

					switch (parsLine[0])
					{
						case "*3DSMAX_ASCIIEXPORT": aseASCIIExportVersion = int.Parse(parsLine[1]); break;
						case "*COMMENT": aseComment = parsLine[1]; break;
						// A later *SCENE block replaces the earlier one. Helper and camera blocks
						// accumulate, and calling LoadAse again appends to the same lists.
						case "*SCENE": scene = new AseScene(sr); break;
						case "*HELPEROBJECT":
							AseHelperObject aseHelperObject = new AseHelperObject(sr);
							aseHelperObjectList.Add(aseHelperObject);
							break;
						case "*CAMERAOBJECT":
							AseCameraObject aseCameraObject = new AseCameraObject(sr);
							aseCameraObjectList.Add(aseCameraObject);
							break;

						default:
							{
								if (DebugPrintWarnings)
								{
									LogSystem.Logging.Warn("Warning: unhandled key: " + parsLine[0] + " (whole line: " + line + ")");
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
}
