using System.Collections.Generic;
using Mogre;
using Seltalia.Crazytv.GameState;
using Seltalia.MogreUtil;
using Seltalia.MudTV.AseParser;
using Size = System.Drawing.Size;

namespace Seltalia.Crazytv.Rendering
{
    /// <summary>
    /// Takes the portrait photos of workers in a small scene of its own. A photo is a set of four
    /// materials named like the button states of the GUI skin: the base name and the base name
    /// plus ".MouseEnter", ".MousePressed" and ".Inactive" (lit brighter, darker and dimmed).
    /// Workers created before the game GUI exists wait until ShootAllPhotos; later ones are shot
    /// when they are added.
    /// </summary>
    public class PortraitPhotoStudio
    {
        private static readonly Size PHOTO_SIZE = new Size(64, 64);
        private static readonly string[] STATE_SUFFIXES = { string.Empty, ".MouseEnter", ".MousePressed", ".Inactive" };
        private static readonly ColourValue[] STATE_LIGHTS =
            {
                new ColourValue(0.6f, 0.6f, 0.6f), new ColourValue(0.85f, 0.85f, 0.85f),
                new ColourValue(0.4f, 0.4f, 0.4f), new ColourValue(0.25f, 0.25f, 0.25f)
            };
        private static readonly Vector3 CAMERA_POSITION = new Vector3(0f, 165f, 70f);
        private static readonly Vector3 CAMERA_TARGET = new Vector3(0f, 160f, 0f);

        private static int photoCounter;

        private readonly List<Worker> waiting = new List<Worker>();
        private bool shootAtOnce;

        private SceneManager sceneManager;
        private Camera camera;
        private SceneNode modelNode;

        public void AddPerson(Worker worker)
        {
            if (!waiting.Contains(worker))
                waiting.Add(worker);
            if (shootAtOnce)
                ShootAllPhotos();
        }

        public void RemovePerson(Worker worker)
        {
            waiting.Remove(worker);
        }

        /// <summary>
        /// Shoots every waiting worker; from now on workers are shot as they are added.
        /// </summary>
        public void ShootAllPhotos()
        {
            shootAtOnce = true;
            foreach (Worker worker in waiting.ToArray())
            {
                waiting.Remove(worker);
                if (worker.GenderRole.Job == JobType.NPC)
                    continue;
                Person model = worker.CreateCurrentPersonInGame(null);
                SetLogo(worker, CreateButtonPhotos(model));
                model.Dispose();
            }
        }

        /// <summary>
        /// Photographs a copy of the person (the person itself stays where it is) and returns the
        /// base material name of the photo set. A waiting worker whose visuals these are gets the
        /// photo as its logo.
        /// </summary>
        public string CreateButtonPhotos(Person person)
        {
            EnsureStudio();
            string baseName = "PortraitPhoto_" + (++photoCounter);
            Person model = person.Clone(baseName);
            model.init(sceneManager, modelNode);
            for (int i = 0; i < STATE_SUFFIXES.Length; i++)
            {
                string name = baseName + STATE_SUFFIXES[i];
                sceneManager.AmbientLight = STATE_LIGHTS[i];
                MogreHelper.TakeSnapshot(name, camera, PHOTO_SIZE);
                MaterialPtr material = MaterialManager.Singleton.Create(name, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME);
                Pass pass = material.GetTechnique(0).GetPass(0);
                pass.LightingEnabled = false;
                pass.CreateTextureUnitState(name);
                material.Dispose();
            }
            model.Dispose();

            Worker owner = waiting.Find(w => w.PersonVisuals == person);
            if (owner != null)
            {
                waiting.Remove(owner);
                SetLogo(owner, baseName);
            }
            return baseName;
        }

        /// <summary>
        /// Removes the materials and textures of the photo set with this base name.
        /// </summary>
        public static void Remove(string baseName)
        {
            if (string.IsNullOrEmpty(baseName)) return;
            foreach (string suffix in STATE_SUFFIXES)
            {
                MaterialManager.Singleton.Remove(baseName + suffix);
                TextureManager.Singleton.Remove(baseName + suffix);
            }
        }

        private static void SetLogo(Worker worker, string material)
        {
            worker.LogoMaterial = material;
            if (worker.OnLogoChanged != null)
                worker.OnLogoChanged(material);
        }

        private void EnsureStudio()
        {
            if (sceneManager != null) return;
            sceneManager = MogreHelper.CreateGenericSceneManager("PortraitPhotoStudio");
            Light light = sceneManager.CreateLight("PortraitPhotoStudio_light");
            light.Position = new Vector3(50f, 250f, 150f);
            camera = sceneManager.CreateCamera("PortraitPhotoStudio_camera");
            camera.NearClipDistance = 1f;
            camera.AspectRatio = (float) PHOTO_SIZE.Width / PHOTO_SIZE.Height;
            camera.Position = CAMERA_POSITION;
            camera.LookAt(CAMERA_TARGET);
            modelNode = sceneManager.RootSceneNode.CreateChildSceneNode("PortraitPhotoStudio_model");
        }
    }
}
