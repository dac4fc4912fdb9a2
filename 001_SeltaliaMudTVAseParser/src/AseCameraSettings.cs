/*
 * Parses one camera-settings block of an ASE text stream. It reads trimmed lines until a lone
 * closing brace or the end of the stream, and fills the fields below from known keys. The reader
 * is left just past that brace for the caller to continue.
 */
using System;
using Mogre;
using System.IO;
using System.Linq;
using Seltalia.Util.LogSystem;


namespace Seltalia.MudTV.AseParser
{
    public class AseCameraSettings
    {
        internal int timeValue;
        internal float cameraNear;
        internal float cameraFar;
        internal float cameraFOV;
        internal float cameraTDIST;

        public AseCameraSettings(StreamReader sr)
        {
            string line = "";
            while ((line=sr.ReadLine())!=null) {
                line = line.Trim();
                // The split makes at most two parts, so the value is everything after the first
                // space or tab: "*CAMERA_FOV\t0.7854" gives the key "*CAMERA_FOV" and the value
                // "0.7854". An empty line gives a single empty key.
                string[] keyValue = line.Split(" \t".ToCharArray(), 2);
                switch(keyValue[0]){
                    case "}":
                        return;
                    case "*TIMEVALUE":
                        timeValue = int.Parse(keyValue[1]);
                        break;
                    case "*CAMERA_NEAR":
                        // Invariant culture means the dot is the decimal separator whatever the
                        // machine's locale.
                        cameraNear = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "*CAMERA_FAR":
                        cameraFar = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "*CAMERA_FOV":
                        cameraFOV = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "*CAMERA_TDIST":
                        cameraTDIST = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    default:
                        if (AseFile.DebugPrintWarnings)
                        {
                            Logging.Warn("Warning: unhandled key: " + keyValue[0] + " (whole line: " + line + ")");
                        }
                        // A line that opens a block is logged as an error even when warnings are
                        // off.
                        if (line.Contains('{')) {
                            Logging.Error("Error: unhandled '{'");
                        }
                        break;
                }
            }
        }
    }
}
