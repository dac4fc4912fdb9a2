/*
 * Reads the samples of one rotation control track from an ASE stream into a list sorted by time,
 * and stops at the track's closing brace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Seltalia.Util.LogSystem;
using Mogre;

namespace Seltalia.MudTV.AseParser
{
    // Constructor only
    public class AseControlRotTrack
    {
        /// <summary>
        /// Keyed by sample time; SortedList.Add throws ArgumentException if a time appears twice in
        /// the track.
        /// </summary>
        internal SortedList<int, Vector4> controlRotSample = new SortedList<int, Vector4>();

        public AseControlRotTrack( StreamReader sr )
        {
            String line = "";
            while( ( line = sr.ReadLine() ) != null )
            {
                line = line.Trim();
                String[] split = line.Split(" \t".ToCharArray(), 2);

                switch (split[0])
                {
                    case "}": return;

                    case "*CONTROL_ROT_SAMPLE":
                        // Every space or tab splits here, so the value must use single separators;
                        // doubled ones give empty tokens that float.Parse rejects.
                        String[] tokens = split[1].Split(" \t".ToCharArray());
                        int time = int.Parse(tokens[0]);
                        // File values a b c d become (a, c, -b, d): the second and third swap and
                        // the new third is negated, so "160 0.0 1.0 0.0 0.5" stores time 160 and
                        // (0, 0, -1, 0.5). The floats parse with the invariant culture, so a dot
                        // is the decimal mark under any locale.
                        Vector4 rot = new Vector4(float.Parse(tokens[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(tokens[3], System.Globalization.CultureInfo.InvariantCulture), -float.Parse(tokens[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(tokens[4], System.Globalization.CultureInfo.InvariantCulture));
                        controlRotSample.Add(time, rot);
                        break;

                    default:
                        if( AseFile.DebugPrintWarnings ) Logging.Warn( "Warning: unhandled key: {0} (whole line: {1})", split[0], line );
                        if (line.Contains('{')) Logging.Error("Error: unhandled '{'");
                        break;
                }
            }
        }
    }
}
