using System;
using System.IO;
using System.Collections.Generic;

using Mogre;

namespace Seltalia.MudTV.AseParser
{
    /// <summary>
    /// A particle effect placed by an ASE helper named EFFECT_name_group_index, e.g.
    /// EFFECT_IMPACT_02_01 is index 1 of group 2. The meta file names its particle system, the node
    /// it hangs on, how many of its group run at once and where it shows. The helper's scale track
    /// switches it: scaled below half size it is off; without a scale track it is always on.
    /// </summary>
    [Serializable]
    internal class FilmEffect : IDisposable
    {
        internal const string EffectPrefix = "EFFECT";

        private FilmScene filmScene;

        [NonSerialized]
        private SceneManager sceneManager;
        [NonSerialized]
        private SceneNode node;
        [NonSerialized]
        private ParticleSystem particleSystem;

        internal string name;
        internal int groupID;
        internal int effectIndex;

        private string particleName;
        private string parent = "null";
        internal int minActive = 1;
        internal int maxActive = 1;
        internal bool showInStudio = true;
        internal bool showInTV = true;

        private Vector3 pos;
        private SortedList<int, Vector3> posTrack;
        private SortedList<int, float[]> scaleTrack;
        private bool wasActive;

        static long uniqueEffectCounter;

        /// <summary>
        /// Group and index are the last two '_' parts of the node name; other names make
        /// int.Parse throw.
        /// </summary>
        internal FilmEffect(FilmScene filmScene, AseHelperObject aseHelperObject)
        {
            this.filmScene = filmScene;

            name = aseHelperObject.nodeName;
            string[] parts = name.Split('_');
            groupID = int.Parse(parts[parts.Length - 2]);
            effectIndex = int.Parse(parts[parts.Length - 1]);

            if (aseHelperObject.nodeTM != null) pos = aseHelperObject.nodeTM.tmPos;
            if (aseHelperObject.tmAnimation != null)
            {
                if (aseHelperObject.tmAnimation.controlPosTrack != null) posTrack = aseHelperObject.tmAnimation.controlPosTrack.controlPosSample;
                if (aseHelperObject.tmAnimation.controlScaleTrack != null) scaleTrack = aseHelperObject.tmAnimation.controlScaleTrack.controlScaleSample;
            }
        }

        public void Dispose()
        {
            if (particleSystem != null)
            {
                try { node.DetachAllObjects(); }
                catch { }
                sceneManager.DestroyParticleSystem(particleSystem);
                sceneManager.DestroySceneNode(node);
            }
            particleSystem = null;
            node = null;
            sceneManager = null;
            filmScene = null;
        }

        /// <summary>
        /// Creates the particle system hidden, on a child of the named character's node, or of the
        /// scene's node when the parent is "null" or unknown. Characters must be initialised
        /// first.
        /// </summary>
        internal void init(SceneManager sceneManager)
        {
            this.sceneManager = sceneManager;
            if (string.IsNullOrEmpty(particleName)) return;

            SceneNode parentNode = filmScene.sceneNode;
            foreach (FilmCharacter character in filmScene.characterList.Values)
            {
                if (character.name == parent.ToUpper() && character.node != null) parentNode = character.node;
            }
            node = parentNode.CreateChildSceneNode(pos);
            particleSystem = sceneManager.CreateParticleSystem("filmeffect_" + uniqueEffectCounter++, particleName);
            particleSystem.Visible = false;
            node.AttachObject(particleSystem);
            wasActive = false;
        }

        /// <summary>
        /// Compares the on/off state at this tick with the state at the last call.
        /// </summary>
        internal FilmScene.EdgeChange isActiveEdge(int tick)
        {
            bool active = true;
            if (scaleTrack != null && scaleTrack.Count > 0)
            {
                // The last key at or before the tick holds; before the first key the first holds.
                float[] scale = scaleTrack.Values[0];
                for (int i = 0; i < scaleTrack.Count && scaleTrack.Keys[i] <= tick; i++) scale = scaleTrack.Values[i];
                active = scale[0] >= 0.5f;
            }
            FilmScene.EdgeChange edge = FilmScene.EdgeChange.NoChange;
            if (active && !wasActive) edge = FilmScene.EdgeChange.RaisingEdge;
            else if (!active && wasActive) edge = FilmScene.EdgeChange.FallingEdge;
            wasActive = active;
            return edge;
        }

        internal void start()
        {
            if (particleSystem == null) return;
            node.Position = FilmCamera.SamplePosition(posTrack, filmScene.tick, pos);
            particleSystem.Visible = true;
        }

        /// <summary>
        /// Also forgets the on state, so an effect still switched on starts again at the next
        /// update.
        /// </summary>
        internal void stop()
        {
            if (particleSystem != null) particleSystem.Visible = false;
            wasActive = false;
        }

        /// <summary>
        /// Reads this effect's line, "EFFECT_name_group_index, particleName, parent,
        /// minActive, maxActive, studio_only|tv_only|studio_and_tv"; names compare without case,
        /// since ASE names are upper-cased. False when there is no such line.
        /// </summary>
        internal bool loadMeta(string filenameMeta)
        {
            if (!File.Exists(filenameMeta)) return false;

            using (StreamReader sr = File.OpenText(filenameMeta))
            {
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    if (!line.StartsWith(EffectPrefix, StringComparison.OrdinalIgnoreCase)) continue;
                    string[] tokens = line.Split(',');
                    if (tokens[0].Trim().ToUpper() != name) continue;

                    particleName = tokens[1].Trim();
                    if (tokens.Length > 2) parent = tokens[2].Trim();
                    if (tokens.Length > 4)
                    {
                        minActive = int.Parse(tokens[3]);
                        maxActive = int.Parse(tokens[4]);
                    }
                    if (tokens.Length > 5)
                    {
                        string visible = tokens[5].Trim();
                        showInStudio = visible != "tv_only";
                        showInTV = visible != "studio_only";
                    }
                    return true;
                }
            }
            return false;
        }

        internal void saveMeta(StreamWriter sw)
        {
            string visible = showInStudio && showInTV ? "studio_and_tv" : (showInStudio ? "studio_only" : "tv_only");
            sw.WriteLine(name + ", " + particleName + ", " + parent + ", " + minActive + ", " + maxActive + ", " + visible);
        }
    }
}
