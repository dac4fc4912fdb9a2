using System;
using System.IO;
using System.Linq;
using Mogre;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    // Constructor only
    public class AseNodeTM
    {
        internal string nodeName;
        internal Vector3 tmPos;
        internal Vector3 tmRotAxis;
        internal float tmRotAngle;
        internal Vector3 tmScale = Vector3.UNIT_SCALE;
        internal Vector3 tmScaleAxis;
        internal float tmScaleAxisAng;

        /// <summary>
        /// Reads the *NODE_TM block up to its closing brace. Vectors get the same Z-up to Y-up swap
        /// as the animation tracks, (x,y,z) becoming (x,z,-y); scale factors are only swapped. The
        /// TM_ROW matrix and INHERIT flags repeat what the other keys say and are not kept.
        /// </summary>
        public AseNodeTM(StreamReader sr)
        {
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                string[] keyValue = line.Split(" \t".ToCharArray(), 2);
                switch (keyValue[0])
                {
                    case "}": return;
                    case "*NODE_NAME": nodeName = keyValue[1].Trim('"').ToUpper(); break;
                    case "*TM_POS": tmPos = ParseVector(keyValue[1], true); break;
                    case "*TM_ROTAXIS": tmRotAxis = ParseVector(keyValue[1], true); break;
                    case "*TM_ROTANGLE": tmRotAngle = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "*TM_SCALE": tmScale = ParseVector(keyValue[1], false); break;
                    case "*TM_SCALEAXIS": tmScaleAxis = ParseVector(keyValue[1], true); break;
                    case "*TM_SCALEAXISANG": tmScaleAxisAng = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture); break;
                    default:
                        if (AseFile.DebugPrintWarnings) Logging.Warn("Warning: unhandled key: " + keyValue[0] + " (whole line: " + line + ")");
                        if (line.Contains('{')) Logging.Error("Error: unhandled '{'");
                        break;
                }
            }
        }

        static Vector3 ParseVector(string value, bool negateNewZ)
        {
            string[] v = value.Split(" \t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            return new Vector3(float.Parse(v[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(v[2], System.Globalization.CultureInfo.InvariantCulture), (negateNewZ ? -1 : 1) * float.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
