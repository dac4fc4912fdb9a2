using System;
using System.IO;
using System.Linq;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    // Constructor only
    public class AseHelperObject
    {
        internal string nodeName = null;
        internal AseNodeTM nodeTM = null;
        internal AseTMAnimation tmAnimation = null;

        /// <summary>
        /// Reads a *HELPEROBJECT block (a dummy that marks a character, effect or bone) up to its
        /// closing brace. HELPER_CLASS and the bounding box are not used.
        /// </summary>
        public AseHelperObject(StreamReader sr)
        {
            String line = "";
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                String[] split = line.Split(" \t".ToCharArray(), 2);

                switch (split[0])
                {
                    case "}": return;
                    case "*NODE_NAME": nodeName = split[1].Trim('"').ToUpper(); break;
                    case "*NODE_TM": nodeTM = new AseNodeTM(sr); break;
                    case "*TM_ANIMATION": tmAnimation = new AseTMAnimation(sr); break;
                    default:
                        if (AseFile.DebugPrintWarnings) Logging.Warn("Warning: unhandled key: " + split[0] + " (whole line: " + line + ")");
                        if (line.Contains('{')) Logging.Error("Error: unhandled '{'");
                        break;
                }
            }
        }
    }
}
