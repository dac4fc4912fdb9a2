/*
 * Measures how many bytes each game-state update, and each object type within it, add to a
 * BinaryWriter, and writes per-frame totals to netdump.txt in the user application data folder.
 * Callers bracket an update with StartStreamUpdate and StopStreamUpdate, and each object inside it
 * with StartStreamUpdateObject and StopStreamUpdateObject. Sizes are differences between
 * BaseStream positions. The public methods are Conditional on LOGLEVEL_NETSTAT, so calls to them
 * are left out of builds that do not define that symbol.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Seltalia.Crazytv.GameState;
using Timer = System.Timers.Timer;
using Seltalia.Util.Configuration;

namespace Seltalia.Crazytv.GameSystem.Network
{
    public static class NetStatCollector
    {
        class FrameStats
        {
            public long time;
            public long size;
            /// <summary>
            /// Keyed by the object's type name, so all instances of a class share one entry.
            /// </summary>
            public Dictionary<string, ObjectStats> objects;
        }

        class ObjectStats
        {
            public string name;
            public int count;
            public long size;
        }


        static NetStatCollector()
        {
            frameCount = 0;
            currentFameStart = 0;
            currentObjectStart = 0;
        }

        static StreamWriter outStream;
        /// <summary>
        /// Printed on both the start and end lines of a frame and incremented after the end line.
        /// </summary>
        static long frameCount;

        /// <summary>
        /// DumpFrame calls this on first use. The dump methods write to outStream, so it must be called
        /// before the first frame.
        /// </summary>
        [Conditional("LOGLEVEL_NETSTAT")]
        static void InitNetStat()
        {
            // FileMode.Create replaces any earlier dump file.
            outStream = new StreamWriter(new BufferedStream(new FileStream(Path.Combine(ClientMain.AppData.FullUserApplicationDataPath, "netdump.txt"), FileMode.Create, FileAccess.Write), 4096));
        }

        private static void DumpFrame(FrameStats frame)
        {
            if (outStream == null)
                InitNetStat();
            outStream.WriteLine(string.Format("-- Start Frame {0} --", frameCount));
            outStream.WriteLine(string.Format("Time: {0} Size: {1}", frame.time, frame.size));

            foreach (ObjectStats kvp in frame.objects.Values)
            {
                outStream.WriteLine(string.Format("Class {0}: Count {1} Size {2}", kvp.name, kvp.count, kvp.size));
            }

            outStream.WriteLine(string.Format("-- End   Frame {0} --", frameCount++));
        }

        static FrameStats currentFame;
        static long currentFameStart;
        [Conditional("LOGLEVEL_NETSTAT")]
        public static void StartStreamUpdate(BinaryWriter writer)
        {
            currentFame = new FrameStats();
            currentFame.time = Game.Instance.Time.GameTime;
            currentFame.objects = new Dictionary<string, ObjectStats>();

            // Stop must follow on the same writer; the frame size is the position difference, so a
            // start at 120 and a stop at 470 gives 350 bytes.
            currentFameStart = writer.BaseStream.Position;
        }
        [Conditional("LOGLEVEL_NETSTAT")]
        public static void StopStreamUpdate(BinaryWriter writer)
        {
            currentFame.size = writer.BaseStream.Position - currentFameStart;

            DumpFrame(currentFame);
        }

        static long currentObjectStart;
        [Conditional("LOGLEVEL_NETSTAT")]
        public static void StartStreamUpdateObject(GameObject go, BinaryWriter writer)
        {
            currentObjectStart = writer.BaseStream.Position;
        }
        [Conditional("LOGLEVEL_NETSTAT")]
        public static void StopStreamUpdateObject(GameObject go, BinaryWriter writer)
        {
            // Example: positions 200 and then 236 add 36 bytes and one count to this type's entry.
            // StartStreamUpdate must have run first, because currentFame holds the dictionary.
            long addedMemory = writer.BaseStream.Position - currentObjectStart;

            ObjectStats stats;
            if (!currentFame.objects.TryGetValue(go.GetType().Name, out stats))
            {
                stats = new ObjectStats();
                stats.name = go.GetType().Name;
                currentFame.objects.Add(stats.name, stats);
            }
            stats.size += addedMemory;
            ++stats.count;
        }
    }
}
