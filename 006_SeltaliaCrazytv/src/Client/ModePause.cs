/*
 * Pause screen mode. Entering makes a fresh manual camera from the current camera settings and
 * draws a half-opaque full-screen backdrop with a centred 1024x768 panel holding the localised
 * pause title. It then points the GUI at that camera, pauses the local server in single-player
 * games and turns on the game mode's GUI renderer. Leaving undoes these in reverse order. While
 * paused, Escape opens the in-game menu and P or Pause resumes play.
 */
using System.Windows.Forms;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui.Controls;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Form = Miyagi.Controls.Form;
using Label = Miyagi.Controls.Label;
using Panel = Miyagi.Controls.Panel;
using AnchorStyles = Miyagi.Core.AnchorStyles;

namespace Seltalia.Crazytv.Client
{
    public class ModePause : ModeGui
    {
        Panel panel;
        ModeProxy modeProxy;
        CameraManual cameraManual;

        public ModePause(ModeProxy modeProxy)
            : base(modeProxy)
        {
            this.modeProxy = modeProxy;
        }

        protected override void Enter()
        {

            // Leave does not release the camera, so one left from an earlier pause is disposed
            // here before a new one replaces it.
            if (cameraManual != null) { cameraManual.Dispose(); cameraManual = null; }


            cameraManual = new CameraManual(ClientMain.Ogre, ClientMain.App.Scene.SceneManager);
            ClientMain.Ogre.SetToCurrentCameraSettings(cameraManual);
            cameraManual.Activate();


            ClientMain.App.EnsureDefaultCompositor();


            MyGui = GuiManager.Singleton.CreateGui("Pause GUI");
            MyGui.ZOrderTree = true;
            MyGui.ZOrder = 17;


            Form backdrop = new Form("pause backdrop");
            backdrop.Size = new Size(GuiManager.Singleton.ScreenResolutionX, GuiManager.Singleton.ScreenResolutionY);
            backdrop.Enabled = false;
            backdrop.Texture.FileName = "gui_backdrop.dds";
            backdrop.Opacity = 0.5f;
            MyGui.Controls.Add(backdrop);


            panel = new Panel("pause panel");
            panel.Size = new Size(1024, 768);
            // Centres the panel, e.g. on 1920x1080 it sits at (448, 156); below 1024x768 the
            // offsets go negative.
            panel.Position = new Position((GuiManager.Singleton.ScreenResolutionX - 1024) / 2, (GuiManager.Singleton.ScreenResolutionY - 768) / 2);
            MyGui.Controls.Add(panel);


            Label label = new FunLabel("pause label");
            label.TextSchemeName = "hugeWhiteFont";
            label.Text = ClientMain.AppData.Loc["pause"];
            label.TextElement.Alignment = TextAlignment.MiddleCenter;

            label.TextElement.TextScheme = GuiManager.Singleton.TextSchemes["hugeWhiteFont"];
            // Width fits the measured title text; height is one character line plus 20 pixels.
            label.Size = new Size(label.TextElement.TextScheme.MeasureString(label.Text).Width, label.TextElement.TextScheme.CharHeight + 20);

            label.Anchor = AnchorStyles.Top;
            this.panel.Controls.Add(label);






            GuiHelper.Instance.SwitchGui(ClientMain.App.Scene.SceneManager, cameraManual.Camera);

            // Only single-player games stop the server; otherwise the world keeps running behind
            // this screen.
            if (Game.Instance.IsSinglePlayerGame)
                ClientMain.App.Server.Paused = true;


            base.Enter();

            // Runs after base.Enter, and Leave disables the renderer before base.Leave, keeping
            // the two paths mirrored.
            ModeProxy.GetMode<ModeGame>().EnableGuiRenderer();
        }



        protected override void Leave()
        {
            ModeProxy.GetMode<ModeGame>().DisableGuiRenderer();

            base.Leave();

            GuiManager.Singleton.DisposeGui(MyGui.Name);
            MyGui = null;
            panel = null;

            // Game.Instance is checked because the game may already be gone when this mode is
            // left.
            if (Game.Instance != null && Game.Instance.IsSinglePlayerGame)
                ClientMain.App.Server.Paused = false;
        }


        void ToModeGame()
        {
            // Returns to the game mode, then activates it so play continues.
            this.modeProxy.SetMode<ModeGame>(false, true);
            this.modeProxy.GetMode<ModeGame>().Activate(true);
        }


        void ToModeMenu()
        {
            this.modeProxy.SetMode<ModeMenuInGame>();
        }


        public override void Update(long time)
        {
            GuiManager.Singleton.Update(false);
        }


        public override void MouseMove(MouseEventArgs ev, int dX, int dY)
        {
            // Any left or right button counts as pressed for the GUI.
            GuiManager.Singleton.InputManager.InjectMouseMoved(ev.X, ev.Y, ev.Button == MouseButtons.Left || ev.Button == MouseButtons.Right);
        }



        public override void KeyDown(KeyEventArgs ev)
        {
            switch (ev.KeyCode)
            {
                case Keys.Escape:
                    ToModeMenu();
                    ev.Handled = true;
                    break;
                case Keys.P:
                case Keys.Pause:
                    ToModeGame();
                    ev.Handled = true;
                    break;
            }
        }

        public override void Dispose()
        {
        }
    }
}
