/*
 * Reads the *SCENE block from the shared reader line by line, keeping the scene file name, the
 * first and last frame, the frame speed and the ticks per frame. It stops at the block's closing
 * brace, which leaves the reader just past the block for the caller.
 */
using System;
using System.IO;
using System.Linq;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    // Constructor only
    public class AseScene
    {
        internal string filenameScene;
        internal int frameFirst;
        internal int frameLast;
        internal int frameSpeed;
        internal int ticksPerFrame;

        /// <summary>
        /// Reads the *SCENE block up to its closing brace. Background and ambient values are not
        /// used and fall to the unhandled-key warning.
        /// </summary>
        public AseScene(StreamReader sr)
        {
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                // Splitting at the first space or tab only keeps inner spaces of the value, so a
                // quoted file name with spaces stays whole; an empty line gives the key "" and
                // goes to the default case.
                string[] keyValue = line.Split(" \t".ToCharArray(), 2);
                switch (keyValue[0])
                {
                    case "}": return;
                    // Whitespace is trimmed before the quotes, since the value can carry spaces
                    // around the quoted name.
                    case "*SCENE_FILENAME": filenameScene = keyValue[1].Trim().Trim('"'); break;
                    case "*SCENE_FIRSTFRAME": frameFirst = int.Parse(keyValue[1]); break;
                    case "*SCENE_LASTFRAME": frameLast = int.Parse(keyValue[1]); break;
                    case "*SCENE_FRAMESPEED": frameSpeed = int.Parse(keyValue[1]); break;
                    case "*SCENE_TICKSPERFRAME": ticksPerFrame = int.Parse(keyValue[1]); break;
                    default:
                        if (AseFile.DebugPrintWarnings) Logging.Warn("Warning: unhandled key: " + keyValue[0] + " (whole line: " + line + ")");
                        // The '{' is only logged, and the nested block's lines are then read here
                        // as keys, so its '}' returns from this constructor.
                        if (line.Contains('{')) Logging.Error("Error: unhandled '{'");
                        break;
                }
            }
        }
    }
}
