using System;
using System.IO;
using System.Collections.Generic;

using Mogre;

namespace Seltalia.MudTV.AseParser
{
    /// <summary>
    /// One camera of a film scene: its path from the ASE file, and from the meta file how long it
    /// may stay on screen and in which frame ranges it must not be used.
    /// </summary>
    [Serializable]
    internal class FilmCamera : IDisposable
    {
        internal const string CameraPrefix = "CAMERA";

        /// <summary>
        /// A Max camera looks down its local -Z with +Y up, which after the axis swap is looking
        /// down with -Z up; an Ogre camera looks down -Z with +Y up. This turns the one into the
        /// other.
        /// </summary>
        static readonly Quaternion MaxToOgreCamera = new Quaternion(new Radian(-(float)System.Math.PI / 2), Vector3.UNIT_X);

        private FilmScene filmScene;

        [NonSerialized]
        internal Camera camera;

        internal string name;
        internal int id;

        internal int minShowTime = 2000;
        internal int maxShowTime = 10000;
        private List<Pair<int, int>> invalidFrames = new List<Pair<int, int>>();

        private Vector3 pos;
        private Vector3 targetPos;
        private bool hasTarget;
        private Quaternion orientation = Quaternion.IDENTITY;
        private float fov;
        // keyed by tick
        private SortedList<int, Vector3> posTrack;
        private SortedList<int, Vector3> targetTrack;
        private SortedList<int, Quaternion> rotTrack;

        /// <summary>
        /// The node name must be the prefix followed by a number, e.g. CAMERA02 gives id 2;
        /// otherwise int.Parse throws.
        /// </summary>
        internal FilmCamera(AseCameraObject aseCamera, FilmScene filmScene)
        {
            this.filmScene = filmScene;

            id = int.Parse(aseCamera.nodeName.Remove(0, CameraPrefix.Length));
            name = CameraPrefix + id;

            if (aseCamera.nodeTM != null)
            {
                pos = aseCamera.nodeTM.tmPos;
                if (aseCamera.nodeTM.tmRotAxis.Length > 0)
                    orientation = new Quaternion(new Radian(aseCamera.nodeTM.tmRotAngle), aseCamera.nodeTM.tmRotAxis);
            }
            // A target camera ("TARGET" type) looks at its target node; a free camera uses its
            // own rotation.
            hasTarget = aseCamera.nodeTMTarget != null;
            if (hasTarget) targetPos = aseCamera.nodeTMTarget.tmPos;
            if (aseCamera.cameraSettings != null) fov = aseCamera.cameraSettings.cameraFOV;

            if (aseCamera.tmAnimation != null)
            {
                if (aseCamera.tmAnimation.controlPosTrack != null) posTrack = aseCamera.tmAnimation.controlPosTrack.controlPosSample;
                if (aseCamera.tmAnimation.controlRotTrack != null)
                {
                    // Each ASE rotation sample turns on from the one before, so they are summed
                    // up into absolute orientations here.
                    rotTrack = new SortedList<int, Quaternion>();
                    Quaternion sum = Quaternion.IDENTITY;
                    foreach (var sample in aseCamera.tmAnimation.controlRotTrack.controlRotSample)
                    {
                        Vector3 axis = new Vector3(sample.Value.x, sample.Value.y, sample.Value.z);
                        if (axis.Length > 0) sum = sum * new Quaternion(new Radian(sample.Value.w), axis);
                        rotTrack.Add(sample.Key, sum);
                    }
                }
            }
            if (aseCamera.tmAnimationTarget != null && aseCamera.tmAnimationTarget.controlPosTrack != null)
                targetTrack = aseCamera.tmAnimationTarget.controlPosTrack.controlPosSample;
        }

        public void Dispose()
        {
            camera = null;
            filmScene = null;
        }

        internal void init(Camera camera)
        {
            this.camera = camera;
        }

        /// <summary>
        /// Moves the scene's camera to where this camera is at the given tick. Max gives the
        /// horizontal field of view; Ogre wants the vertical one.
        /// </summary>
        internal void setCamera(int tick)
        {
            camera.Position = SamplePosition(posTrack, tick, pos);
            if (hasTarget)
                camera.LookAt(SamplePosition(targetTrack, tick, targetPos));
            else
                camera.Orientation = SampleRotation(tick) * MaxToOgreCamera;

            if (fov > 0)
                camera.FOVy = new Radian((float)(2 * System.Math.Atan(System.Math.Tan(fov / 2) / camera.AspectRatio)));
        }

        /// <summary>
        /// Time in ms from the given frame until this camera must not be used any more: the start
        /// of the next invalid range or the last frame. Zero inside an invalid range.
        /// </summary>
        internal int getCameraActiveTimeInMS(int frame)
        {
            int end = filmScene.getFrameLast();
            foreach (Pair<int, int> range in invalidFrames)
            {
                if (frame >= range.first && frame <= range.second) return 0;
                if (range.first > frame && range.first < end) end = range.first;
            }
            return filmScene.frameToTime(end) - filmScene.frameToTime(frame);
        }

        /// <summary>
        /// Reads this camera's line, "CAMERA1, minShowTime, maxShowTime, first-last, ...". Without
        /// a line the defaults stay.
        /// </summary>
        internal bool loadMeta(string filenameMeta)
        {
            if (!File.Exists(filenameMeta)) return false;

            using (StreamReader sr = File.OpenText(filenameMeta))
            {
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    if (!line.StartsWith(CameraPrefix)) continue;
                    string[] tokens = line.Split(',');
                    if (int.Parse(tokens[0].Trim().Remove(0, CameraPrefix.Length)) != id) continue;

                    minShowTime = int.Parse(tokens[1]);
                    maxShowTime = int.Parse(tokens[2]);
                    invalidFrames.Clear();
                    for (int i = 3; i < tokens.Length; i++)
                    {
                        string[] range = tokens[i].Split('-');
                        invalidFrames.Add(new Pair<int, int>(int.Parse(range[0]), int.Parse(range[1])));
                    }
                    return true;
                }
            }
            return false;
        }

        internal void saveMeta(StreamWriter sw)
        {
            sw.Write(CameraPrefix + id + ", " + minShowTime + ", " + maxShowTime);
            foreach (Pair<int, int> range in invalidFrames)
            {
                sw.Write(", " + range.first + "-" + range.second);
            }
            sw.WriteLine();
        }

        /// <summary>
        /// Linear between the two keys around the tick; before the first key or after the last
        /// one that key is held. Without a track the fixed value is returned.
        /// </summary>
        internal static Vector3 SamplePosition(SortedList<int, Vector3> track, int tick, Vector3 fixedValue)
        {
            if (track == null || track.Count == 0) return fixedValue;
            int next = NextKey(track.Keys, tick);
            if (next == 0) return track.Values[0];
            if (next == track.Count) return track.Values[track.Count - 1];
            float t = (float)(tick - track.Keys[next - 1]) / (track.Keys[next] - track.Keys[next - 1]);
            return track.Values[next - 1] + (track.Values[next] - track.Values[next - 1]) * t;
        }

        private Quaternion SampleRotation(int tick)
        {
            if (rotTrack == null || rotTrack.Count == 0) return orientation;
            int next = NextKey(rotTrack.Keys, tick);
            if (next == 0) return rotTrack.Values[0];
            if (next == rotTrack.Count) return rotTrack.Values[rotTrack.Count - 1];
            float t = (float)(tick - rotTrack.Keys[next - 1]) / (rotTrack.Keys[next] - rotTrack.Keys[next - 1]);
            return Quaternion.Slerp(t, rotTrack.Values[next - 1], rotTrack.Values[next], true);
        }

        // index of the first key after the tick
        private static int NextKey(IList<int> keys, int tick)
        {
            int i = 0;
            while (i < keys.Count && keys[i] <= tick) i++;
            return i;
        }
    }
}
