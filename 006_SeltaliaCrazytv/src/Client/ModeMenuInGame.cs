/*
 * Runs the in-game menu shown over a running game. On Enter it builds a camera that wanders
 * between random rooms on the player's floor, a half-transparent backdrop, and a centered 1024x768
 * panel holding a logo and a column of clickable labels; it also pauses the local server in
 * single-player games. Each label runs an action: return to ModeGame, open a load, save or options
 * popup through ShowPopupInMenu, or ask for confirmation before going back to the main menu.
 * Update advances the camera, animates the labels and updates the GUI each frame. Leave undoes
 * Enter's work, disposing the GUI and unpausing the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mogre;
using Miyagi.Core;
using Seltalia.Crazytv.MadGui;
using Miyagi.Controls;
using Seltalia.Pathfinding;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.MadGui.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.MogreUtil.Application;

namespace Seltalia.Crazytv.Client
{
	/// <summary>
	/// The ingame menu
	/// </summary>
	public class ModeMenuInGame : ModeGui
	{
		public const float DIST = 200.0f;
		public const float DIST_SQUARE = DIST * DIST;

		/// <summary>
		/// Lowest y that HeightCorrection lets a point keep.
		/// </summary>
		public const float MIN_HEIGHT = 100.0f;

		public const float PARAMETER_SPEED = 0.25f;

		private Panel panel;

		private ModeProxy modeProxy;

		/// <summary>
		/// Created anew on each Enter and given PointSupplier as its source of points.
		/// </summary>
		private CameraInterpolated cameraSpline;

		/// <summary>
		/// Milliseconds accumulated since the last timed camera switch; reset to 0 on each switch.
		/// </summary>
		private long totalTime;

		/// <summary>
		/// Labels whose UpdateFun runs every frame in Update; emptied in Leave so the next Enter
		/// starts fresh.
		/// </summary>
		private List<FunLabel> updatingControl = new List<FunLabel>();

		public ModeMenuInGame(ModeProxy modeProxy)
			: base(modeProxy)
		{
			this.modeProxy = modeProxy;
		}

        protected override void Enter()
        {
            cameraSpline = new CameraInterpolated(ClientMain.Ogre, ClientMain.App.Scene.SceneManager, PointSupplier);
            cameraSpline.Activate();

            ClientMain.App.EnsureDefaultCompositor();

            // The GUI is created here and must exist before the base Enter at the end, which makes
            // it the default GUI and shows it.
            MyGui = GuiManager.Singleton.CreateGui("Menu GUI");
            MyGui.ZOrderTree = true;
            MyGui.ZOrder = 17;

            GuiHelper.Instance.SwitchGui(ClientMain.App.Scene.SceneManager, cameraSpline.Camera);

            if (Game.Instance.IsSinglePlayerGame)
            {
                // Bots (and so on) shouldn't update while in the menu
                ClientMain.App.Server.Paused = true;
            }

            // Full-screen, disabled form at half opacity; it also serves as the owner of the
            // back-to-menu confirmation dialog.
            Form menuBackdrop = new Form("menu main backdrop")
            {
                Size = new Size(GuiManager.Singleton.ScreenResolutionX, GuiManager.Singleton.ScreenResolutionY),
                Enabled = false,
                Texture =
                {
                    FileName = "gui_backdrop.dds"
                },
                Opacity = 0.5f
            };

            MyGui.Controls.Add(menuBackdrop);

            panel = new Panel("menu main panel");
            panel.Size = new Size(1024, 768);
            // Centers the fixed 1024x768 panel; at 1920x1080, for example, it sits at (448, 156),
            // and on a smaller screen the offsets go negative.
            panel.Position = new Position(
                (GuiManager.Singleton.ScreenResolutionX - 1024) / 2,
                (GuiManager.Singleton.ScreenResolutionY - 768) / 2);
            MyGui.Controls.Add(panel);

            BaseTexturedControl logo = new BaseTexturedControl("menu main logo");
            logo.Size = new Size(512, 256);
            // Places the logo (1024 - 512) / 2 = 256 pixels from the panel's left edge, 7 pixels
            // from the top.
            logo.Position = new Position((panel.Width - logo.Width) / 2, 7);
            logo.Texture.FileName = "gui_mainmenu_logo.dds";
            panel.Controls.Add(logo);

            // Indices stay consecutive, so the rows leave no gap: single-player gives continue 0,
            // load 1, save 2, options 3, back 4; multiplayer gives continue 0, options 1, back 2.
            int index = 0;
            AddMenuItem("menu_main_continue", ReturnToModeGame, index++);

            if (!GameSettings.Instance.IsMultiplayer)
            {
                AddMenuItem("menu_main_load", ShowLoadPopup, index++);
                AddMenuItem("menu_main_save", ShowSavePopup, index++);
            }

            AddMenuItem("menu_main_options", ShowOptionsPopup, index++);

            AddMenuItem("menu_main_back_to_menu", () => ShowCloseDialog(menuBackdrop, panel, ClientMain.App.BackToMainMenu, "confirmation_to_main_menu"), index++);

            base.Enter();
        }

		/// <summary>
		/// Lifts a point to MIN_HEIGHT if it is lower and keeps x and z: (5, 40, 7) becomes (5,
		/// 100, 7), while (5, 120, 7) comes back unchanged.
		/// </summary>
		private Vector3 HeightCorrection(Vector3 input)
		{
			if (input.y >= MIN_HEIGHT)
			{
				return input;
			}
			else
			{
				return new Vector3(input.x, MIN_HEIGHT, input.z);
			}
		}

		protected override void Leave()
		{
			// Running the base Leave first deletes the popup and hides the GUI while MyGui is
			// still set, so the DeletePopup call that follows finds no current popup.
			base.Leave();

			DeletePopup();

			// The GUI is disposed rather than kept, so the next Enter builds a new one.
			GuiManager.Singleton.DisposeGui(MyGui.Name);
			MyGui = null;

			panel = null;
			updatingControl.Clear();
            // Unpauses only for single-player games; a null Game.Instance skips the unpause.
            if (Game.Instance != null && Game.Instance.IsSinglePlayerGame)
            {
                ClientMain.App.Server.Paused = false;
            }
		}

		private void AddMenuItem(string captionId, Action action, int index)
		{
            // The index keeps each label's control name distinct.
            FunLabel label = new FunLabel("menu main item " + index);
            label.TextSchemeName = "MadLogo";
            label.Text = ClientMain.AppData.Loc[captionId];
            label.TextElement.Alignment = Miyagi.Core.TextAlignment.MiddleCenter;
            label.Anchor = AnchorStyles.Left;
            label.TextElement.TextScheme = GuiManager.Singleton.TextSchemes["MadLogo"];
            // Width is the measured text width, and height is the character height plus 20 pixels.
            label.Size = new Size(label.TextElement.TextScheme.MeasureString(label.Text).Width, label.TextElement.TextScheme.CharHeight + 20);
            // Rows start 280 pixels down the panel and are spaced 1.4 character heights apart:
            // with CharHeight 40, index 2 lands at 280 + 40 * 1.4 * 2 = 392.
            label.Top = (int)(280 + label.TextElement.TextScheme.CharHeight * 1.4f * index);

			RegisterLabelEvents(label, action);
			panel.Controls.Add(label);
			updatingControl.Add(label);
		}

        private void RegisterLabelEvents(FunLabel label, Action action)
		{
            label.MouseClick += delegate(object s, Miyagi.Events.MouseEventArgs e)
            {
                // Only the mouse button the input manager grabs with runs the action; other
                // buttons are ignored.
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    AudioManager.PlayEffect("click_1");
                    action();
                }
            };
		}

		private void ReturnToModeGame()
		{
			modeProxy.SetMode<ModeGame>(false, true);
			modeProxy.GetMode<ModeGame>().Activate(true);
		    AudioManager.PlayEffect("close_mainmenue");
		}

		private void ShowCreateGameDialog()
		{
			ShowPopup(GameCreationPopup.CreatePopup("menu main popup", false));
		}

        private void ShowLoadPopup()
        {
            // All popups here share the name menu main popup; ShowPopup deletes the previous one
            // first, so only one such control exists at a time.
            ShowPopupInMenu(LoadSavePopup.CreatePopup("menu main popup", false), panel);
        }

        private void ShowSavePopup()
        {
            ShowPopupInMenu(LoadSavePopup.CreatePopup("menu main popup", true), panel);
        }

        private void ShowOptionsPopup()
        {
            ShowPopupInMenu(OptionPopup.CreatePopup("menu main popup"), panel);
        }
        
		public override void Update(long time)
		{
			// A client without a local server polls the multiplayer connection here.
			if (ClientMain.App.Multiplayer != null && ClientMain.App.Server == null)
			{
				ClientMain.App.Multiplayer.Update();
			}

			totalTime += time;
		    // A positive switch interval, in seconds, moves the camera in jumps; zero or less
		    // advances it smoothly with the frame time.
		    if (ClientMain.AppData.Misc_Menu_Background_cameraSwitchInterval > 0)
		    {
		        // Jumps once the accumulated milliseconds divided by the interval in milliseconds
		        // exceed 1, then restarts the count and advances the camera by one whole interval.
		        if (totalTime/(ClientMain.AppData.Misc_Menu_Background_cameraSwitchInterval*1000) > 1)
		        {
		            totalTime = 0;
		            cameraSpline.Advance(ClientMain.AppData.Misc_Menu_Background_cameraSwitchInterval);
		        }
		    }
		    else
		    {
		        // Converts elapsed milliseconds to seconds; 16 ms, for example, advances the
		        // camera by 0.016.
		        cameraSpline.Advance(time/1000f);
		    }

			foreach (var label in updatingControl)
			{
				label.UpdateFun();
			}

			GuiManager.Singleton.Update(false);
		}

		/// <summary>
		/// Supplies the camera's next route: a random point inside a random room on the avatar's
		/// floor, reached by a path from the start position with its y set to 0.
		/// </summary>
		private IEnumerable<Vector3> PointSupplier(Vector3 startPosition)
		{
			Guy avatar = ClientMain.App.Player.Avatar;
			Room randomRoom = Seltalia.Util.Random.NextItem(avatar.Station.Floor.Rooms);
			Vector3 roomStart = Scene.CalculateWorldPosition(randomRoom);
			// The offset stays within half of (width - 0.35) * 60 in each direction; width 4, for
			// example, gives up to 109.5 either way on x, and the next line does the same with
			// Height on z.
			roomStart.x += (float)((Seltalia.Util.Random.NextDouble() - 0.5) * (randomRoom.Width - 0.35f) * 60.0);
			roomStart.z += (float)((Seltalia.Util.Random.NextDouble() - 0.5) * (randomRoom.Height - 0.35f) * 60.0);

			using (PathObject path = ClientMain.App.Player.Avatar.ActivePathFinder.GetInternalPathfinder().GetPath(0, new Vector3(startPosition.x, 0, startPosition.z), roomStart, 50, true))
			{
				if (path != null && path.Waypoints.Count > 0)
				{
					// The positions are copied into a list before the path object is
					// disposed.
					return path.Waypoints.Select(w => w.Position).ToList();
				}
				else
				{
					// Without a usable path the camera gets only the target point.
					return new Vector3[] { roomStart };
				}
			}
		}

		//
		// ----- Input Bindings -----
		//
		#region Input Bindings
		public override void MouseDown(System.Windows.Forms.MouseEventArgs ev)
		{
			GuiManager.Singleton.InputManager.InjectMousePressed(InputSystem.ToMouseButton(ev.Button));
		}

		public override void MouseUp(System.Windows.Forms.MouseEventArgs ev)
		{
			GuiManager.Singleton.InputManager.InjectMouseReleased(InputSystem.ToMouseButton(ev.Button));
		}

		public override void MouseMove(System.Windows.Forms.MouseEventArgs ev, int dX, int dY)
		{
			// The third argument is true while the left or right button is held.
			GuiManager.Singleton.InputManager.InjectMouseMoved(ev.X, ev.Y, ev.Button == System.Windows.Forms.MouseButtons.Left || ev.Button == System.Windows.Forms.MouseButtons.Right);
		}

		public override void MouseWheel(System.Windows.Forms.MouseEventArgs ev)
		{
			GuiManager.Singleton.InputManager.InjectMouseWheelMoved(ev.Delta);
		}

		public override void KeyDown(System.Windows.Forms.KeyEventArgs ev)
		{
			// Offer the event to MyGUI first
			Miyagi.Events.KeyEvent mEv = InputSystem.ToKeyEvent(ev);
			GuiManager.Singleton.InputManager.InjectKeyPressed(mEv);

			// Escape leaves the menu only when the GUI did not consume the key.
			if (mEv.Handled)
			{
				return;
			}

			// Buildin action bindings override hotkeyEvents
			switch (ev.KeyCode)
			{
				case System.Windows.Forms.Keys.Escape:
					ReturnToModeGame();
					break;
			}
		}

		public override void KeyUp(System.Windows.Forms.KeyEventArgs ev)
		{
			GuiManager.Singleton.InputManager.InjectKeyReleased(InputSystem.ToKeyEvent(ev));
        }
        #endregion Input Bindings

        public override void Dispose()
        {
        }
    }
}
