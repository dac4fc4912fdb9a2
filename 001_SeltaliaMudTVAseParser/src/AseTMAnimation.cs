/*
 * Parses one animation block from a text stream line by line. It records the node name and passes
 * each control-track sub-block to its track class, then stops at the block's closing brace.
 */
using System;
using Seltalia.Util;
using LogSystem=Seltalia.Util.LogSystem;
using System.Linq;

using System.IO;

namespace Seltalia.MudTV.AseParser
{
    public class AseTMAnimation
    {
        internal String nodeName;
        internal AseControlScaleTrack controlScaleTrack;
        internal AseControlPosTrack controlPosTrack;
        internal AseControlRotTrack controlRotTrack;

        public AseTMAnimation(StreamReader sr)
        {
            string line = "";

            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();

                // Splits only at the first space or tab, so parts[1] keeps the rest of the line;
                // for example, *NODE_NAME "Box 01" gives the name BOX 01.
                String[] parts = line.Split(" \t".ToCharArray(), 2);

                switch (parts[0])
                {
                    // end 
                    case "}": return;

                    case "*NODE_NAME": nodeName = parts[1].Trim(new Char[] { '"' }).ToUpper(); break;
                    // Each track constructor is given the same reader, and parsing here resumes
                    // wherever that constructor leaves the stream.
                    case "*CONTROL_SCALE_TRACK": controlScaleTrack = new AseControlScaleTrack(sr); break;
                    case "*CONTROL_POS_TRACK": controlPosTrack = new AseControlPosTrack(sr); break;
                    case "*CONTROL_ROT_TRACK": controlRotTrack = new AseControlRotTrack(sr); break;

                    default:
                    {
                            if(AseFile.DebugPrintWarnings) LogSystem.Logging.Warn("Warning: unhandled key: " + parts[0] + " (whole line: " + line + ")");
                        // An unrecognised nested block is not skipped, so its inner lines are read
                        // here as keys and its closing brace ends this animation early.
                        if (line.Contains('{')) LogSystem.Logging.Error("Error: unhandled '{'");
                    }
                    break;
                }
            }
        }
    }
}
