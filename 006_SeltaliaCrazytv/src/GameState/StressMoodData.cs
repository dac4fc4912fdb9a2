/*
 * Maps a stress value to a pair of eyes and mouth moods using thresholds from stress_to_mood.csv.
 * reload rebuilds a SortedList keyed by each row's maximum stress value. stressToMood returns the
 * pair of the smallest threshold at or above the given stress.
 */
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.MudTV.AseParser;
using Seltalia.Util.IO;
using System;
using System.Collections.Generic;

namespace Seltalia.Crazytv.GameState
{
    [Network(isNetworked=false)]
    public class StressMoodData
    {
        private const String FILENAME_OF_STRESS_TO_MOOD_TABLE = "stress_to_mood.csv";

        private const string STRESS_MAX = "stress value max";
        private const string EYES_MOOD = "eyes mood";
        private const string MOUTH_MOOD = "mouth mood";

        private SortedList<short, Pair<PersonManager.EyesMood, PersonManager.MouthMood>> stressMoodList =
            new SortedList<short, Pair<PersonManager.EyesMood,PersonManager.MouthMood>>();

        internal StressMoodData()
        {
            reload();
        }

        public void reload()
        {
            stressMoodList.Clear();

            Table stressToMoodTable = GameSettings.Instance.LoadDataTable(FILENAME_OF_STRESS_TO_MOOD_TABLE);
            // Row 0 is skipped as the header, and columns are read by position 0, 1 and 2, not by
            // the header constants. A row that fails to parse, or that repeats a threshold already
            // added (SortedList.Add throws on duplicate keys), is silently dropped.
            for (int row = 1; row < stressToMoodTable.Rows; row++)
            {
                try
                {
                    short stressValue = short.Parse(stressToMoodTable.GetString(0, row));
                    PersonManager.EyesMood eyesMood = PersonManager.stringToEyesMood(stressToMoodTable.GetString(1, row));
                    PersonManager.MouthMood mouthMood = PersonManager.stringToMouthMood(stressToMoodTable.GetString(2, row));

                    stressMoodList.Add(stressValue, new Pair<PersonManager.EyesMood, PersonManager.MouthMood>(eyesMood, mouthMood));
                }
                catch (Exception)
                {
                }
            }
        }

        public Pair<PersonManager.EyesMood, PersonManager.MouthMood> stressToMood(short stress)
        {
            // Keys are ascending, so the first key >= stress wins. Example: thresholds 20, 50 and
            // 100 with stress 35 give the 50 row; stress 150, or an empty table, gives the
            // surprised01/angry01 fallback.
            for (int i = 0; i < stressMoodList.Count; i++ )
            {
                if (stressMoodList.Keys[i] >= stress)
                {
                    return stressMoodList.Values[i];
                }
            }
            return new Pair<PersonManager.EyesMood, PersonManager.MouthMood>(PersonManager.EyesMood.surprised01, PersonManager.MouthMood.angry01);
        }
    }
}
