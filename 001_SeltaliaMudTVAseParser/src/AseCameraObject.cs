/*
 * Reads one camera object block from an ASE text stream, starting just after its opening line and
 * returning at the first line that is a lone closing brace. Each trimmed line is split at its
 * first space or tab into a key and the rest. Nested transform, settings and animation blocks go
 * to their own constructors, which read from the same StreamReader and consume their lines, so
 * this loop resumes after them. The camera's own transform and animation are told apart from its
 * target's by comparing the nested block's node name with the camera name, or with that name plus
 * ".TARGET".
 */
using System;
using System.IO;
using System.Linq;

using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    // Constructor only
    public class AseCameraObject
    {
        internal string nodeName = null;

        internal string cameraType;
        internal AseNodeTM nodeTM = null;
        internal AseNodeTM nodeTMTarget = null;
        internal AseTMAnimation tmAnimation = null;
        internal AseTMAnimation tmAnimationTarget = null;
        internal AseCameraSettings cameraSettings;

        public AseCameraObject( StreamReader sr )
        {
            String line = "";
            while( ( line = sr.ReadLine() ) != null )
            {
                line = line.Trim();
                // The count of 2 keeps the value whole, so *NODE_NAME "Camera 01" gives the key
                // *NODE_NAME and the value "Camera 01" with its inner space. A key with no value
                // leaves split with one element, so the value cases below need one.
                String[] split = line.Split(" \t".ToCharArray(), 2);

                switch (split[0])
                {
                    case "}": return;
                    case "*NODE_NAME": nodeName = split[1].Trim('"').ToUpper(); break;
                    case "*CAMERA_TYPE": cameraType = split[1].ToUpper(); break;
                    case "*NODE_TM":
                        AseNodeTM nodeTM = new AseNodeTM(sr);
                        // Matching depends on *NODE_NAME having come earlier in the block. For
                        // camera CAMERA01, a transform named CAMERA01.TARGET goes to nodeTMTarget,
                        // and any other name is logged and dropped.
                        if (nodeTM.nodeName == nodeName) this.nodeTM = nodeTM;
                        else if (nodeTM.nodeName == nodeName + ".TARGET") this.nodeTMTarget = nodeTM;
                        else Logging.Error("Error: Unknown NODE_TM in CAMERAOBJECT");

                        break;

                    case "*CAMERA_SETTINGS": this.cameraSettings = new AseCameraSettings(sr); break;

                    case "*TM_ANIMATION":
                        AseTMAnimation tmAnimation = new AseTMAnimation(sr);
                        if (tmAnimation.nodeName == nodeName) this.tmAnimation = tmAnimation;
                        else if (tmAnimation.nodeName == nodeName + ".TARGET") tmAnimationTarget = tmAnimation;
                        else Logging.Error("Error: Unknown TM_ANIMATION in CAMERAOBJECT");
                        break;

                    default:
                        if (AseFile.DebugPrintWarnings) Logging.Warn("Warning: unhandled key: " + split[0] + " (whole line: " + line + ")");
                        // An unhandled line that opens a block is not skipped as a block: its
                        // inner lines reach this loop as keys, and its closing brace ends this
                        // camera.
                        if( line.Contains('{') ) Logging.Error( "Error: unhandled '{'" );
                        break;
                }
            }
        }
    }
}
