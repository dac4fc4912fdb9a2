/*
 * Reads the scale keyframes of one control track from an ASE stream, stopping at a lone closing
 * brace or the end of the stream. Each sample line becomes an entry keyed by its frame number, so
 * the entries stay ordered by frame.
 */
using System;
using System.Collections.Generic;
using Mogre;
using System.IO;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    public class AseControlScaleTrack
    {
        /// <summary>
        /// Maps a keyframe number to seven floats kept in file order. SortedList.Add throws
        /// ArgumentException if the same keyframe number appears twice.
        /// </summary>
        internal SortedList<int, float[]> controlScaleSample = new SortedList<int, float[]>();

        public AseControlScaleTrack(StreamReader sr)
        {
            string line = "";
            while ((line=sr.ReadLine())!=null) {
                line = line.Trim();
                string[] keyValue = line.Split(" \t".ToCharArray(), 2);
                switch(keyValue[0]){
                    case "}":
                        return;
                    case "*CONTROL_SCALE_SAMPLE":
                        {
                            // The split is on every space or tab, so items[0] is the frame and
                            // items[1] to items[7] are the seven numbers. Fewer than eight items
                            // throws IndexOutOfRangeException.
                            string[] items =  keyValue[1].Split( " \t".ToCharArray());
                            int keyframe = int.Parse(items[0]);
                            float[] value = new float[7];
                            for (int i = 0; i < 7; i++)
                            {
                                value[i] = float.Parse(items[i+1], System.Globalization.CultureInfo.InvariantCulture);
                            }

                            controlScaleSample.Add(keyframe, value);
                        }
                        break;
                    default:
                        if (AseFile.DebugPrintWarnings)
                        {
                            Logging.Warn("Warning: unhandled key: " + keyValue[0] + " (whole line: " + line + ")");
                        }
                        break;
                }
            }
        }
    }
}
