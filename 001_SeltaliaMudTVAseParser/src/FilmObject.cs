/*
 * Represents one mesh placed in a film scene, built from a line of metadata and rendered through
 * Mogre. createFromMetafile makes one instance per line that starts with the object prefix. init
 * must then be called with a SceneManager: it loads the mesh, creates the entity and attaches it
 * under the film scene's node. After that, update drives the looping animation, and Dispose tears
 * down the scene objects. saveMeta writes back the line format that the constructor reads.
 */
using System;
using System.Collections.Generic;
using Mogre;
using System.Xml.Serialization;
using System.IO;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    [Serializable]
    class FilmObject : IDisposable
    {
        internal const string ObjectPrefix = "OBJECT";

        FilmScene filmScene;

        [NonSerialized]
        SceneManager sceneManager;
        [NonSerialized]
        internal SceneNode node;
        [NonSerialized]
        internal Entity entity;
        [NonSerialized]
        AnimationState animationState;

        internal string name;
        private int id;

        /// <summary>
        /// The counter is shared by all instances, so each entity created in init gets a distinct
        /// name within the scene manager.
        /// </summary>
        static long uniqueObjectCounter = 0;


        string filenameMesh = "go_38gun01.mesh";

        internal FilmObject(FilmScene filmScene, string metaLine)
        {
            this.filmScene = filmScene;

            // A meta line such as "OBJECT_x_12, gun.mesh" gives the name "OBJECT_x_12" and the
            // mesh "gun.mesh". The id is the third underscore-separated part of the name, here 12.
            // A name with fewer than three parts throws.
            string[] items = metaLine.Split(',');
            filenameMesh = items[1].Trim();
            name = items[0];
            items = name.Split('_');
            id = int.Parse(items[2].Trim());
        }

        public void Dispose()
        {
            if (node != null)
            {
                if (animationState != null)
                {
                    animationState.Dispose();
                }
                try { node.DetachAllObjects(); }
                catch { }
                node.Dispose();
                try { sceneManager.DestroyEntity(entity); }
                catch { }
                entity.Dispose();
            }
            node = null;
            entity = null;
            animationState = null;
            sceneManager = null;
            filmScene = null;
        }

        internal void init(SceneManager sceneManager)
        {
            this.sceneManager = sceneManager;
            using (var mesh = MeshManager.Singleton.Load(filenameMesh, "shared"))
            {
                // A mesh that names any skeleton is pointed at the skeleton file named after the
                // mesh, for example "gun.mesh.skeleton".
                if (mesh.SkeletonName != "")
                {
                    mesh.SkeletonName = filenameMesh + ".skeleton";
                }
            }
            entity = sceneManager.CreateEntity("filmobject_" + (uniqueObjectCounter++), filenameMesh);
            using (var mesh = entity.GetMesh())
            {
                // The very large bounds stop the entity from being culled when its animated
                // vertices move beyond the mesh's own box.
                mesh._setBounds(new AxisAlignedBox(-100000, -100000, -100000, 100000, 100000, 100000));
            }

            try
            {
                if (entity.HasSkeleton && entity.Skeleton.HasAnimation("animation"))
                {
                    animationState = entity.GetAnimationState("animation");
                    animationState.Enabled = true;
                    animationState.Loop = true;
                }
                entity.CastShadows = true;
            }
            catch (Exception)
            {
            }
            // init must run after the film scene's node exists, because the new node is created as
            // its child.
            node = filmScene.sceneNode.CreateChildSceneNode();

            node.AttachObject(entity);
        }

        internal void update(int timeInLoop)
        {
            if (animationState == null)
            {
                return;
            }
            // The time comes in milliseconds and is turned into seconds, so 1500 becomes 1.5.
            // Because Loop is set in init, positions past the animation's length wrap around.
            animationState.TimePosition = (float)timeInLoop/1000.0f;
        }
        internal static List<FilmObject> createFromMetafile(FilmScene film, string filenameMeta)
        {
            List<FilmObject> objectList = new List<FilmObject>();
            // A missing metafile gives an empty list, not an error.
            if (!File.Exists(filenameMeta))
            {
                return objectList;
            }
            using (StreamReader sr = File.OpenText(filenameMeta))
            {
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith(FilmObject.ObjectPrefix))
                    {
                        objectList.Add(new FilmObject(film, line));
                    }
                }
            }
            return objectList;
        }

        internal void saveMeta(StreamWriter sw)
        {
            // The ", " separator matches the format the constructor parses, where the mesh name is
            // trimmed after splitting on the comma.
            sw.WriteLine(name + ", " + filenameMesh);
        }
    }
}
