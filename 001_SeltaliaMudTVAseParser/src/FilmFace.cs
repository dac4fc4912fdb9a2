/*
 * Holds a character's facial expression timeline: frame numbers mapped to an eyes mood and a mouth
 * mood, kept sorted by frame. load fills it from a comma-separated text file and remembers that
 * path, and getFace looks up the moods in effect at a frame. save writes the timeline back to the
 * remembered path, optionally copying the old file aside first.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Mogre;
using Seltalia.MogreUtil;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    public class FilmFace
    {
        public SortedList<int, Pair<PersonManager.EyesMood, PersonManager.MouthMood>> faceChangeEvent = 
            new SortedList<int, Pair<PersonManager.EyesMood, PersonManager.MouthMood>>();

        private string filenameFace;

        internal FilmFace()
        {
        }

        /// <summary>
        /// Walks the events in frame order and keeps the last one at or before the frame. With
        /// events at 0 and 100, frame 50 gives the frame-0 moods and frame 100 gives the frame-100
        /// ones. Before the first event, or when there are none, both moods are neutral01.
        /// </summary>
        internal Pair<PersonManager.EyesMood, PersonManager.MouthMood> getFace(int frame)
        {
            Pair<PersonManager.EyesMood, PersonManager.MouthMood> result =
                new Pair<PersonManager.EyesMood, PersonManager.MouthMood>(PersonManager.EyesMood.neutral01, PersonManager.MouthMood.neutral01);

            foreach (KeyValuePair<int, Pair<PersonManager.EyesMood, PersonManager.MouthMood>> pair in faceChangeEvent)
            {
                if (pair.Key > frame) break;
                result = pair.Value;
            }

            return result;
        }

        
        internal bool load(string filenameFace)
        {
            // The path is stored before the existence check, so save can create the file later
            // even when loading found nothing.
            this.filenameFace = filenameFace;
            if (!File.Exists(filenameFace)) return false;

            using (StreamReader sr = File.OpenText(filenameFace))
            {
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    if (!line.StartsWith("#"))
                    {
                        string[] tokens = line.Split(',');
                        // Lines starting with # and lines without exactly three comma-separated
                        // fields are skipped; a non-numeric frame makes int.Parse throw.
                        if (tokens.Length == 3)
                        {
                            int frame = int.Parse(tokens[0].Trim());
                            PersonManager.EyesMood eyesMood = PersonManager.stringToEyesMood(tokens[1].Trim());
                            PersonManager.MouthMood mouthMood = PersonManager.stringToMouthMood(tokens[2].Trim());
                            // SortedList.Add throws ArgumentException when the same frame appears
                            // twice in the file.
                            faceChangeEvent.Add(frame, new Pair<PersonManager.EyesMood,PersonManager.MouthMood>( eyesMood, mouthMood ));
                        }
                    }
                }
            }

            // Returns true after a successful load.
            return true;
        }

        public void save( bool backupExistingFile )
        {
            if( backupExistingFile && File.Exists( filenameFace ) )
            {
                // The backup name appends .backup. and the current local time to the file name,
                // and it is made before the file is overwritten.
                string backupfilename = filenameFace + ".backup." + DateTime.Now.ToString( "yyyy.MM.dd.hh.mm.ss" );
                File.Copy( filenameFace, backupfilename );
            }

            using( StreamWriter sw = File.CreateText( filenameFace ) )
            {
                sw.WriteLine( "# Lines starting with an '#' will bie ignored" );
                sw.WriteLine( "# each line has the format: int, string string" );
                sw.WriteLine( "# every frame may only be stated once" );
                sw.WriteLine( "# if a frame is stated twice, it's not defined which one will be used" );
                sw.WriteLine( "# (probably the last definition, but don't depend on that...)" );
                sw.WriteLine();
                sw.WriteLine( "# frame, eyes, mouth" );
                sw.WriteLine();
                for( int i = 0; i < faceChangeEvent.Count; i++ )
                {
                    // Frames are zero-padded to five digits, so frame 42 is written as 00042, and
                    // int.Parse reads it back as 42.
                    sw.WriteLine( faceChangeEvent.Keys[ i ].ToString( "d5" ) + ", " + 
                        faceChangeEvent.Values[ i ].first + ", " + faceChangeEvent.Values[ i ].second );
                }
            }
        }
    }
}
