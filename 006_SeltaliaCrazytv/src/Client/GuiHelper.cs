using Miyagi.Core;
using Mogre;

namespace Seltalia.Crazytv.Client
{
    /// <summary>
    /// Shared GUI set-up: the material scheme files of the GUI and the switch of the GUI between the
    /// scenes of the modes.
    /// </summary>
    public class GuiHelper
    {
        /// <summary>
        /// Material scheme files loaded into the GUI manager at start.
        /// </summary>
        public static readonly string[] materialFiles = { "gui_materials.xml" };

        private static readonly GuiHelper instance = new GuiHelper();

        public static GuiHelper Instance
        {
            get { return instance; }
        }

        private GuiHelper()
        {
        }

        /// <summary>
        /// Renders the GUI in the given scene through the given camera.
        /// </summary>
        public void SwitchGui(SceneManager sceneManager, Camera camera)
        {
            GuiManager.Singleton.SceneManager = sceneManager;
            GuiManager.Singleton.Camera = camera;
        }
    }
}
