/*
 * Builds a tabbed options popup with graphics, sound and gameplay pages, and lets the player
 * preview settings held in ClientMain.AppData, then save or discard them. CreatePopup constructs
 * the popup and runs InitializePopup. InitializePopup snapshots the current volumes and texture
 * setting, builds the top tab bar, the content area and the bottom save bar, then builds the three
 * pages and shows the graphics page. The tab buttons set View, which swaps the page inside
 * main_panel through ChangeView. Volume and gamma sliders write to AppData at once, while the
 * resolution, anti-aliasing, texture and shadow controls push previews to the current scene. The
 * save button commits the pending graphics values and writes the config, and the close button
 * writes the snapshot values back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Seltalia.Util;
using Seltalia.Util.Configuration;
using Miyagi.Events;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// A Graphical Options Menu to control the Client Applications (user interface)
	/// </summary>
	public class OptionPopup : Popup
	{
        private static readonly int MIN_WIDTH = 400;
        /// <summary>
        /// The popup has a fixed size of 400 x 496; the constructor uses it as MinSize and turns
        /// resizing off.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, 496);

        /// <summary>
        /// Width 70 is both the wrap width for key texts and the width of each key label, which is
        /// centred in the 80 px key column at x = 80/2 - 70/2 = 5.
        /// </summary>
        private static readonly Size TEXTBOX_SIZE = new Size(70, 20);
        /// <summary>
        /// Width 150 also places the resolution frame, whose x is 150 + 5 = 155, beside the
        /// resolution caption.
        /// </summary>
        private static readonly Size GRAPHICSLABEL_SIZE = new Size(150, 20);
        /// <summary>
        /// Each row of the gameplay action list is 320 x 35, and the height 35 doubles as the
        /// list's ElementHeight.
        /// </summary>
        private static readonly Size GAMEPLAY_OPTION_SIZE = new Size(320, 35);

        private static readonly Padding GRAPHICSVIEW_PADDING = new Padding(10, 0, 20, 0);
        private static readonly Padding GAMEPLAYVIEW_PADDING = new Padding(0, 0, 0, 7);
        
        private const int MIN_HEIGHT = 496;

//################################
//RESouce Names
//################################
        #region Materialnames
		// Graphics/Sound/Gameplay
		private const string GRAPHICS_OFF_MATERIAL = "Options_Graphics_off";
		/// <summary>
		/// Each tab has an off/on material pair; ToggleTabButtons gives the on material to the
		/// active tab and the off material to the other two.
		/// </summary>
		private const string GRAPHICS_ON_MATERIAL = "Options_Graphics_on";

		private const string SOUND_OFF_MATERIAL = "Options_Sound_off";
		private const string SOUND_ON_MATERIAL = "Options_Sound_on";

		private const string GAMEPLAY_OFF_MATERIAL = "Options_Gameplay_off";
		private const string GAMEPLAY_ON_MATERIAL = "Options_Gameplay_on";

		#endregion

//################################
//Controls
//################################
		#region
		private TableLayoutPanel menubar_up;
		private Button graphics_button;
		private Button sound_button;
		private Button gameplay_button;
		/// <summary>
		/// Content area between the two menubars; ChangeView keeps at most one page attached to it
		/// at a time.
		/// </summary>
		private Panel main_panel;
		private TableLayoutPanel menubar_down;
		#endregion
		
        #region Graphic Panel
		private Panel graphics;
		public const int BUTTON_NUMBER = 4;
		
		//for resolution
        public const int RESOLUTION_ELEMENT_HEIGHT = 20;
        /// <summary>
        /// Video modes narrower than 1024 or shorter than 768 are dropped from the resolution list.
        /// </summary>
        private const int MIN_RESOLUTION_WIDHT = 1024;
        private const int MIN_RESOLUTION_HEIGHT = 768;
        private const int MAX_FSAA = 3;
		private Panel resolutionPanel;
        private Label curResolution;
        private ListPanel resList;
        /// <summary>
        /// Filled in the same loop as resPanels, so index i in this list and in resPanels refer to
        /// the same row; chooseResolution depends on that pairing.
        /// </summary>
        private List<Label> resolutionLabels;
		private SliderBar gammaSlider;
		private SliderBar antiAliasingSlider;
		/// <summary>
		/// Field holding the "Nx" readout next to the anti-aliasing slider, not the row caption
		/// that GraphicsView builds in a local of the same name.
		/// </summary>
		private Label fsaaLabel;
        private CheckBox chkFullscreen;
        private CheckBox chkHighTexture;
        private CheckBox chkShadow;
		#endregion
		
		#region Sound Panel
		private Panel sound;
		private SliderBar masterSlider;
        private SliderBar musicSlider;
        private SliderBar ambientSlider;
        private SliderBar effectSlider;        
        private SliderBar tvSlider;
        #endregion
		
		#region Gameplay Panel
		private Panel gameplay;
		private Label confirmationLabel;
		private CheckBox chkConfirmation;
		/// <summary>
		/// One label per action, in the same order as the description texts in GamePlayView, so
		/// keys[i] shows the key for description i.
		/// </summary>
		private Label[] keys;
		private string prevKeyValue;
		private TextBox prevKey;
		private ListPanel actionList;
		private Panel option;
		private Panel optionLeft;
		private Panel optionRight;
		#endregion
		
//################################
//Variables
//################################
		private BaseControl activeView = null;
		/// <summary>
		/// Gamma read at construction; the gamma slider writes AppData on every change, so closing
		/// restores this value and saving replaces it with the applied one.
		/// </summary>
		private float oldGamma;
		/// <summary>
		/// Pending texture setting, "hi" or "st", set by the texture checkbox; it reaches AppData
		/// only on save, where it is also compared to decide on the restart prompt.
		/// </summary>
		private string textureResolution;
		
		#region Values - used for abort
        /// <summary>
        /// Snapshots taken in InitializePopup; the volume sliders overwrite AppData on every move,
        /// so the close button writes these back.
        /// </summary>
        private float music;
        private float effect;
        private float master;
        private float tv;
        private float ambient;
		private string oldTextureResolution;
		#endregion
		
		private OptionsView view;
		public OptionsView View 
        {
            get { return view; }
			// Acts only when the requested view differs, so pressing the already active tab
			// neither rebuilds the page nor plays the menu sound.
			private set { 
            if (value != view) 
            {
                this.ChangeView(value);
                Seltalia.Crazytv.Client.AudioManager.PlayEffect("nextmenu");
                   }
            }
        }

        /// <summary>
        /// The constructor is private, so popups are made here; InitializePopup has to follow
        /// construction because the controls and pages are built there.
        /// </summary>
        public static OptionPopup CreatePopup(string name)
        {
            OptionPopup popup = new OptionPopup(name, "Popup_Menu", MIN_SIZE);
            popup.InitializePopup();
            return popup;
        }
        /// <summary>
        /// Background panels of the resolution rows, parallel to resolutionLabels.
        /// </summary>
        private List<Panel> resPanels = new List<Panel>();
        private List<Label> tbList = new List<Label>();

        private OptionPopup(string name, string material, Size size) : base(name, material, size)
        {
            this.MinSize = MIN_SIZE;
            this.ResizeMode = ResizeModes.None;
            // Read before InitializePopup runs, because GraphicsView uses oldGamma as the gamma
            // slider's start value.
            oldGamma = ClientMain.AppData.Graphic_gamma;
        }

        /// <summary>
        /// Order matters: GamePlayView names its action list after sound.Name, so SoundView must
        /// run first.
        /// </summary>
        private void InitViews()
        {
            this.graphics = GraphicsView();
			this.sound = SoundView();
            this.gameplay = GamePlayView();
			// Remove from GuiManager
			GuiMgr.OrphanControls.Remove(graphics);
			// From here on the three pages stay detached, and only ChangeView attaches one of them
			// to main_panel.
			GuiMgr.OrphanControls.Remove(sound);
			GuiMgr.OrphanControls.Remove(gameplay);
        }

		private Panel GraphicsView()
        {
			/**********************/
			// Graphics-Panel
			/**********************/
            Panel pan = new Panel(Name + "_Graphics")
			{
				Dock = DockStyle.Fill,
				Padding = GRAPHICSVIEW_PADDING
			};
			/**********************/
			// Graphics-Panel definition
			/**********************/
			Position position = new Position(0, 8);
			Label resolution_label = new Label(pan.Name + "reslabel", GRAPHICSLABEL_SIZE)
			                         {
				Position = position,
				TextSchemeName = "bigWhiteFont",
				Text = GuiManager.Singleton.Loc["screen_resolution"]
			                         };

            // The resolution row gets a tall step of 5 big-font plus 3 small-font heights; every
            // later row steps down 1.5 big-font heights (truncated to int) plus one small-font
            // height.
            position.Offset(0, 5 * Constants.BIGFONT_HEIGHT + 3 * Constants.SMALLFONT_HEIGHT);
            Label fullscreen_label = new Label(pan.Name + "fullscreen", GRAPHICSLABEL_SIZE)
            {
                Position = position,
                TextSchemeName = "bigWhiteFont",
                Text = GuiManager.Singleton.Loc["fullscreen"]
            };
            // Widens the caption to 150 + 48 = 198; the texture and shadow captions copy this
            // width, so their checkboxes, placed at Right + 3, line up in one column.
            fullscreen_label.Width += 48;
            position.Offset(0, (int)(1.5f * Constants.BIGFONT_HEIGHT) + Constants.SMALLFONT_HEIGHT);
            Label textureQuality_label = new Label(pan.Name + "texturelabel", GRAPHICSLABEL_SIZE)
            {
                Position = position,
                TextSchemeName = "bigWhiteFont",
                Text = GuiManager.Singleton.Loc["high_texture_quality"]
            };
            textureQuality_label.Width = fullscreen_label.Width;
            position.Offset(0, (int)(1.5f * Constants.BIGFONT_HEIGHT) + Constants.SMALLFONT_HEIGHT);
            Label shadow_label = new Label(pan.Name + "shadowlabel", GRAPHICSLABEL_SIZE)
            {
                Position = position,
                TextSchemeName = "bigWhiteFont",
                Text = GuiManager.Singleton.Loc["shadow"]
            };
            shadow_label.Width = textureQuality_label.Width;
            position.Offset(0, (int)(1.5f * Constants.BIGFONT_HEIGHT) + Constants.SMALLFONT_HEIGHT);
            // Local caption for the anti-aliasing row; the field of the same name is assigned
            // further down through this.fsaaLabel.
            Label fsaaLabel = new Label(pan.Name + "fsaaLabel", GRAPHICSLABEL_SIZE)
            {
                Position = position,
                TextSchemeName = "bigWhiteFont",
                Text = GuiManager.Singleton.Loc["anti_aliasing"]
            };
			
			position.Offset(0, (int)(1.5f * Constants.BIGFONT_HEIGHT) + Constants.SMALLFONT_HEIGHT);
			Label gamma_label = new Label(pan.Name + "gammalabel", GRAPHICSLABEL_SIZE)
			{
				Position = position,
				TextSchemeName = "bigWhiteFont",
				Text = GuiManager.Singleton.Loc["gamma"]
			};
			
            // Frame of 177 x (40 + 20 * 4) = 120; the list inside it starts at (10, 30) and is 85
            // tall, room for four rows of 20 with the current resolution shown above at y = 8.
            resolutionPanel = new Panel(pan.Name + "resolutionPanel", "Options_Popup_frame_wide", new Size(177,40 + RESOLUTION_ELEMENT_HEIGHT * 4))
            {
                Position = new Position(GRAPHICSLABEL_SIZE.Width + 5, resolution_label.Position.Y),
            };
            resList = new ListPanel(pan.Name + "_resolutionList")
            {
                ElementHeight = RESOLUTION_ELEMENT_HEIGHT,
                Size = new Size(160, RESOLUTION_ELEMENT_HEIGHT * 4 + 5),
                Position = new Position(10, 30),
            };
			
			// Possible values of the render system's "Video Mode" configuration option, one string
			// per mode.
			StringVector resolutions = Root.Singleton.RenderSystem.GetConfigOptions()["Video Mode"].possibleValues;
            resolutionLabels = new List<Label>();
            // Keeps only the text before '@', trimmed, so modes that differ only after it, such as
            // "1280 x 1024 @ 32-bit colour" and "1280 x 1024 @ 16-bit colour", collapse into one
            // "1280 x 1024" entry, which is then sorted with Utils.NaturalFilenameComparison.
            List<string> filterdResolutions = new List<string>((from name in resolutions select name.Split('@')[0].Trim()).Distinct());
            filterdResolutions.Sort(Utils.NaturalFilenameComparison);
			foreach (var element in filterdResolutions)
			{
			    // Splitting "1280 x 1024" on space and 'x' gives "1280", "", "", "1024", so the
			    // width is the first element and the height the last; Int32.Parse throws if a mode
			    // has any other shape.
			    string[] array = element.Split(' ', 'x');
                int x = Int32.Parse(array[0]), y = Int32.Parse(array[array.Length - 1]);
                // For example 800 x 600 is skipped, while 1024 x 768 passes both tests and is
                // listed.
                if (x < MIN_RESOLUTION_WIDHT || y < MIN_RESOLUTION_HEIGHT) continue;
				var label = new Label(element, new Size(resList.ElementWidth,resList.ElementHeight))
				{
					TextSchemeName="mediumWhiteFont",
					Text = element
				};
                resolutionLabels.Add(label);
			}
            // Shows the stored resolution in the same "W x H" layout as the list labels, so the
            // text comparison below can find the matching row and both parsing handlers can split
            // it on 'x'.
            curResolution = new Label(resolutionPanel.Name + "curResolution", new Size(resList.ElementWidth, resList.ElementHeight))
            {
                TextSchemeName = "bigWhiteFont",
                Text = string.Format("{0} x {1}", ClientMain.AppData.Graphic_Framebuffer_width, ClientMain.AppData.Graphic_Framebuffer_height),
                Position = new Position(10, 8),
            };
            // Subscribed only after the initial Text is set, so building the page does not push a
            // resolution to the scene.
            curResolution.TextChanged += curResolution_TextChanged;
            
            for (int i = 0; i < resolutionLabels.Count; i++)
            {
                // Each label is wrapped in a background panel whose material marks the selected
                // row.
                Panel background_panel = new Panel(resolutionPanel.Name+"curResolution"+i, string.Empty, resolutionLabels[i].Size);

                var resolutionLabel = resolutionLabels[i];
                // background_panel is declared inside the loop, so each lambda captures its own
                // row; only the grabbing mouse button selects it.
                resolutionLabel.MouseClick += (sender, e) => { if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton) chooseResolution(background_panel); };
                resPanels.Add(background_panel);
                background_panel.Controls.Add(resolutionLabel);
                resList.AddControl(background_panel);

                // Highlights the stored resolution; if that mode was filtered out or is not
                // offered, no row starts highlighted.
                if (curResolution.Text == resolutionLabel.Text)
                {
                    background_panel.MaterialSchemeName = "ItemPanel_Highlighted";
                }
            }
            resolutionPanel.Controls.Add(resList);
			resolutionPanel.Controls.Add(curResolution);

            // Its state is only read on save, where it is compared with and written to
            // AppData.Graphic_fullscreen.
            chkFullscreen = new CheckBox(pan.Name + "_chkFullscreen", "Confirm_Checkbox", Constants.CHECK_SIZE)
            {
                Position = new Position(fullscreen_label.Right + 3, fullscreen_label.Position.Y-Constants.SMALLFONT_HEIGHT),
                Checked = ClientMain.AppData.Graphic_fullscreen
            };
            chkFullscreen.CheckedChanged += new EventHandler(chkFullscreen_CheckedChanged);
			
			Panel gamma_panel = LayoutUtils.CreateIncreaseSliderBar(pan.Name + "_gamma", 128, out this.gammaSlider);
			gamma_panel.Position = new Position(gamma_label.Right + 3, gamma_label.Position.Y);
            // Converts the stored gamma to the slider scale, e.g. gamma 1.0 starts the slider at
            // 50.
            gammaSlider.Value = GammaToPercentage(oldGamma);
			// Attached after the start value is set, so initialising the slider writes nothing
			// back to AppData.
			gammaSlider.Changed += gammaSlider_ChangesFinished;
			
			Panel antiAliasing_panel = LayoutUtils.CreateSliderBar(pan.Name + "_fsaa", 128, 0, null, null, out this.antiAliasingSlider);
            antiAliasing_panel.Position = new Position(fsaaLabel.Right + 3, fsaaLabel.Position.Y);
			// Range 0 to 2 maps to anti-aliasing levels 0, 2 and 4 through GetFsaaFromSliderValue.
			antiAliasingSlider.Min = 0; antiAliasingSlider.Max = 2; 
            // Stored level 4 puts the slider at 2, level 2 at 1, level 0 at 0.
            antiAliasingSlider.Value = GetSliderValueFromFsaa(ClientMain.AppData.Graphic_Framebuffer_fsaa);
            antiAliasingSlider.Changed += antiAliasingSlider_ChangesFinished;
            // Readout docked on the right of the slider panel, starting from the stored level,
            // e.g. "4x".
            this.fsaaLabel = new Label(pan.Name + "_fsaa_label")
            {
                Size = new Size(24,Constants.BIGFONT_HEIGHT),
                Text = ClientMain.AppData.Graphic_Framebuffer_fsaa + "x",
                Dock = DockStyle.Right,
                TextSchemeName = "bigWhiteFont",
            };
            antiAliasing_panel.Controls.Add(this.fsaaLabel);


            chkHighTexture = new CheckBox(pan.Name + "_chkHighTexture", "Confirm_Checkbox", Constants.CHECK_SIZE)
            {
                Position = new Position(textureQuality_label.Right + 3, textureQuality_label.Position.Y - Constants.SMALLFONT_HEIGHT),
                Checked = ClientMain.AppData.Graphic_Texture_resolution == "hi"
            };
            chkHighTexture.CheckedChanged += new EventHandler(chkHighTexture_CheckedChanged);
            chkShadow = new CheckBox(pan.Name + "_chkShadow", "Confirm_Checkbox", Constants.CHECK_SIZE)
            {
                Position = new Position(shadow_label.Right + 3, shadow_label.Position.Y - Constants.SMALLFONT_HEIGHT),
                Checked = ClientMain.AppData.Graphic_shadow
            };
            chkShadow.CheckedChanged += new EventHandler(chkShadow_CheckedChanged);



			pan.Controls.Add(resolution_label);
			pan.Controls.Add(fullscreen_label);
			pan.Controls.Add(fsaaLabel);
			pan.Controls.Add(gamma_label);
			pan.Controls.Add(textureQuality_label);
            pan.Controls.Add(shadow_label);
			pan.Controls.Add(resolutionPanel);
            pan.Controls.Add(gamma_panel);
			pan.Controls.Add(antiAliasing_panel);
            pan.Controls.Add(chkFullscreen);
            pan.Controls.Add(chkHighTexture);
            pan.Controls.Add(chkShadow);

            return pan;
        }
        
        /// <summary>
        /// Parses the shown text for a live preview: "1920 x 1080" splits on 'x' into "1920 " and "
        /// 1080", which are trimmed and parsed to SetResolution(1920, 1080); AppData changes only
        /// on save.
        /// </summary>
        void curResolution_TextChanged(object sender, EventArgs e)
        {
            string[] rByX = curResolution.Text.Split('x');
            uint x = uint.Parse(rByX[0].Trim()), y = uint.Parse(rByX[1].Trim());
            if (ClientMain.App.Scene != null)
                ClientMain.App.Scene.SetResolution(x, y);
		 }
		private void chkFullscreen_CheckedChanged(object sender, EventArgs e)
        {
		}

		private void gammaSlider_ChangesFinished()
		{
			// Writes gamma to AppData at once; the close button restores oldGamma and the save
			// button keeps it.
			ClientMain.AppData.Graphic_gamma = PercentageToGamma(gammaSlider.Value);
		}

		private void antiAliasingSlider_ChangesFinished()
		{
			// Slider value 2 gives level 4 and the readout "4x"; the level is only previewed on
			// the scene here and reaches AppData on save.
			int fsaa = GetFsaaFromSliderValue(antiAliasingSlider.Value);
			this.fsaaLabel.Text = fsaa + "x";
			if (ClientMain.App.Scene != null)
				ClientMain.App.Scene.SetAntiAliasing(fsaa);
		}
		 
		private void chkHighTexture_CheckedChanged(object sender, EventArgs e)
		{
            // Keeps the pending value for the save comparison and previews it on the scene when
            // one exists.
            textureResolution = chkHighTexture.Checked ? "hi" : "st";
            if (ClientMain.App.Scene != null)
                ClientMain.App.Scene.SetTextureResolution(chkHighTexture.Checked ? "hi" : "st");
		}
		
		private void chkShadow_CheckedChanged(object sender, EventArgs e)
		{
            // Preview only; AppData.Graphic_shadow is compared and written on save from the
            // checkbox state.
            if (ClientMain.App.Scene != null)
                ClientMain.App.Scene.SetShadow(chkShadow.Checked);
		}

        private Panel SoundView()
        {
			/**********************/
			// Sound-Panel
			/**********************/
			Panel pan = new Panel(this.Name + "_Sound")
			{
				Dock = DockStyle.Fill,
				Padding = new Padding(10, 0, 7, 0)
			};
			/**********************/
			// Sound-Panel definition
			/**********************/
			string[] names = new string[] 
			{ 	GuiMgr.Loc["master_volume"],
			    GuiMgr.Loc["music_volume"],
				GuiMgr.Loc["ambient"],
				GuiMgr.Loc["sound_effect"],
                GuiMgr.Loc["tv_volume"]
            };
            // bars[i] belongs to names[i] whatever the loop direction, so the index assignments
            // below match each slider to its volume.
            SliderBar[] bars = new SliderBar[names.Length];
			// Walks the names from last to first, adding each row as a top-docked panel.
			for (int i = names.Length - 1; i >= 0; i--)
            {
                // Each row is 70 high; the name label fills the space left of the right-docked
                // slider.
                Panel option = new Panel(pan.Name + "_SoundOption" + i)
                {
                    Height = 70,
                    Dock = DockStyle.Top
                };
                Panel slider = LayoutUtils.CreateIncreaseSliderBar(option.Name, 128, out bars[i]);
                slider.Dock = DockStyle.Right;

                Label nameLable = new Label(option.Name + "_OptionName" + i)
				{
					Dock = DockStyle.Fill,
					TextSchemeName = "bigWhiteFont",
					TextElement = {Alignment = TextAlignment.WrapLeft},
					Text = names[i]
				};
                option.Controls.Add(nameLable);
                option.Controls.Add(slider);
                pan.Controls.Add(option);
            }
			masterSlider = bars[0];
			musicSlider = bars[1];
			ambientSlider = bars[2];
			effectSlider = bars[3];
			tvSlider = bars[4];
			
			//Sets percentage
			masterSlider.Value = (int)System.Math.Round(100 * ClientMain.AppData.Audio_Volume_master);
			// Stored volumes are fractions scaled to whole percents, e.g. 0.8 becomes 80.
			ambientSlider.Value = (int)System.Math.Round(100 * ClientMain.AppData.Audio_Volume_ambient);
			effectSlider.Value = (int)System.Math.Round(100 * ClientMain.AppData.Audio_Volume_effect);
			tvSlider.Value = (int)System.Math.Round(100 * ClientMain.AppData.Audio_Volume_tv);
			musicSlider.Value = (int)System.Math.Round(100 * ClientMain.AppData.Audio_Volume_music);
			                
			//sending values to AudioManager
			masterSlider.Changed += masterSlider_Changed;
			ambientSlider.Changed += ambientSlider_Changed;
			effectSlider.Changed += effectSlider_Changed;
			tvSlider.Changed += tvSlider_Changed;
			musicSlider.Changed += musicSlider_Changed;
			
			return pan;
		}

        private void musicSlider_Changed()
		{
			// A slider value of 80 writes 0.8 straight into AppData on every change; the close
			// button writes the snapshot back.
			ClientMain.AppData.Audio_Volume_music = musicSlider.Value / 100f;
        }
        
		private void effectSlider_Changed()
		{
			ClientMain.AppData.Audio_Volume_effect = effectSlider.Value / 100f;
        }
        
		private void tvSlider_Changed()
		{
			ClientMain.AppData.Audio_Volume_tv = (float)(tvSlider.Value / 100f);
        }
		
		private void ambientSlider_Changed()
		{
			ClientMain.AppData.Audio_Volume_ambient = (float)(ambientSlider.Value / 100f);
        }
		
		private void masterSlider_Changed()
		{
			ClientMain.AppData.Audio_Volume_master = (float)(masterSlider.Value / 100f);
        }

        private Panel GamePlayView()
        {
			/**********************/
			//Gameplay-Panel
			/**********************/
            TextScheme ts = GuiManager.Singleton.TextSchemes["smallWhiteFont"];

            // Standard container that holds the action list and the confirmation bar.
            Panel pan = LayoutUtils.CreateStandardContainer(Name + "_gamePlay", true);
            pan.Dock = DockStyle.Fill;
			/**********************/
			// Gameplay-Panel definition
			/**********************/
            actionList = new ListPanel(sound.Name + "_actionList")
            {
                ElementHeight = GAMEPLAY_OPTION_SIZE.Height,
                MaterialSchemeName = "ItemPanel",
                Dock = DockStyle.Fill,
                Padding = GAMEPLAYVIEW_PADDING
            };
            actionList.Border.Size = ItemPanel.BORDERSIZE;
			
            // The texts for the options
            string[] options = new string[]
			{
				GuiManager.Singleton.Loc["options_chat_desc"],
				GuiManager.Singleton.Loc["options_mainmenu_desc"],
				GuiManager.Singleton.Loc["options_move_desc"],
				GuiManager.Singleton.Loc["options_pan_down_desc"],
				GuiManager.Singleton.Loc["options_pan_left_desc"],
				GuiManager.Singleton.Loc["options_pan_right_desc"],
				GuiManager.Singleton.Loc["options_pan_up_desc"],
				GuiManager.Singleton.Loc["options_pause_desc"],
				GuiManager.Singleton.Loc["options_quicksave_desc"],
				GuiManager.Singleton.Loc["options_rotate_left_desc"],
				GuiManager.Singleton.Loc["options_rotate_right_desc"],
				GuiManager.Singleton.Loc["options_screenshot_desc"],
				GuiManager.Singleton.Loc["options_turn_desc"],
				GuiManager.Singleton.Loc["options_zoom_desc"],
				GuiManager.Singleton.Loc["options_zoom_in_desc"],
				GuiManager.Singleton.Loc["options_zoom_out_desc"]
			};
            
            // With keys
            keys = new Label[]
			{
                 new Label("options_chat_key") { Text = GuiManager.Singleton.Loc["options_chat_key"] },
				 new Label("options_mainmenu_key") { Text = GuiManager.Singleton.Loc["options_mainmenu_key"] },
				 new Label("options_move_key") { Text = GuiManager.Singleton.Loc["options_move_key"] },
				 new Label("options_pan_down_key") { Text = GuiManager.Singleton.Loc["options_pan_down_key"] },
				 new Label("options_pan_left_key") { Text = GuiManager.Singleton.Loc["options_pan_left_key"] },
				 new Label("options_pan_right_key") { Text = GuiManager.Singleton.Loc["options_pan_right_key"] },
				 new Label("options_pan_up_key") { Text = GuiManager.Singleton.Loc["options_pan_up_key"] },
				 new Label("options_pause_key") { Text = GuiManager.Singleton.Loc["options_pause_key"] },
				 new Label("options_quicksave_key") { Text = GuiManager.Singleton.Loc["options_quicksave_key"] },
				 new Label("options_rotate_left_key") { Text = GuiManager.Singleton.Loc["options_rotate_left_key"] },
				 new Label("options_rotate_right_key") { Text = GuiManager.Singleton.Loc["options_rotate_right_key"] },
				 new Label("options_screenshot_key") { Text = GuiManager.Singleton.Loc["options_screenshot_key"] },
				 new Label("options_turn_key") { Text = GuiManager.Singleton.Loc["options_turn_key"] },
				 new Label("options_zoom_key") { Text = GuiManager.Singleton.Loc["options_zoom_key"] },
				 new Label("options_zoom_in_key") { Text = GuiManager.Singleton.Loc["options_zoom_in_key"] },
				 new Label("options_zoom_out_key") { Text = GuiManager.Singleton.Loc["options_zoom_out_key"] }
            };
            foreach (var element in keys)
            {
                tbList.Add(element);
            }
            // Header row: the "action" title in a left container that fills the width, and the
            // "key" title in an 80 px right container.
            option = new Panel(pan.Name + "_optionTitle", string.Empty, GAMEPLAY_OPTION_SIZE);

            optionLeft = LayoutUtils.CreateStandardContainer(option.Name + "_left", true);
            // The header's left side has no material, while the action rows below use "ItemPanel".
            optionLeft.MaterialSchemeName = string.Empty;
            optionLeft.Dock = DockStyle.Fill;
            optionLeft.Padding = Padding.Zero;
            optionLeft.Margin = Padding.Zero;

			optionRight = LayoutUtils.CreateStandardContainer(option.Name + "_right", true);
            optionRight.Width = 80;
            optionRight.Height = optionLeft.Height;
            optionRight.Dock = DockStyle.Right;
            optionRight.Padding = Padding.Zero;
            optionRight.Margin = Padding.Zero;

            Label actionTitle = new Label(pan.Name + "_actionTitle", new Size(240, GAMEPLAY_OPTION_SIZE.Height))
            {
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.WrapMid },
                Text = GuiManager.Singleton.Loc["gameplay_action"]
            };
            optionLeft.Controls.Add(actionTitle);

            Label keyTitle = new Label(pan.Name + "_keyTitle", new Size(optionRight.Width,GAMEPLAY_OPTION_SIZE.Height))
            {
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.WrapMid },
                Text = GuiManager.Singleton.Loc["gameplay_key"]
            };
            optionRight.Controls.Add(keyTitle);

            option.Controls.Add(optionLeft);
            option.Controls.Add(optionRight);

            actionList.AddControl(option);

            #region Options

            // options[i] is paired with keys[i]; both arrays list the same sixteen actions in the
            // same order.
            for (int i = 0; i < options.Length; i++)
            {
                // The option, optionLeft and optionRight fields are reused for every row, so after
                // the loop they refer to the last row.
                option = new Panel(pan.Name + "_option" + i, string.Empty, GAMEPLAY_OPTION_SIZE);

                optionLeft = LayoutUtils.CreateStandardContainer(option.Name + "_left" + i, false);
                optionLeft.Dock = DockStyle.Fill;
                optionLeft.MaterialSchemeName = "ItemPanel";
                optionLeft.Padding = Padding.Zero;
                optionLeft.Margin = Padding.Zero;

                optionRight = LayoutUtils.CreateStandardContainer(option.Name + "_right" + i, true);
                optionRight.Width = 80;
                optionRight.Height = optionLeft.Height;
                optionRight.Dock = DockStyle.Right;
                optionRight.Padding = Padding.Zero;
                optionRight.Margin = Padding.Zero;
                if (i == 0)
                {
                    //Empty lable to fill the actionTitle
                       Label actionLabel = new Label(option.Name + "_emptyLabel" + i, new Size(240, GAMEPLAY_OPTION_SIZE.Height))
                       {
                           Text = string.Empty
                       }; 
                    actionList.AddControl(actionLabel);
                }
                Label label = new Label(option.Name + "_actionLabel" + i, new Size(240, GAMEPLAY_OPTION_SIZE.Height))
                {
                    TextSchemeName = "smallWhiteFont"
                };
                //parse the text into size
                int height;
                // ParseString wraps the description to 240 px in the small font; the row height
                // stays fixed at 35 whatever height it reports.
                label.Text = MeasuringUtils.ParseString(ts, options[i], label.Width, false, out height);
                label.TextElement.Alignment = TextAlignment.WrapLeft;
                optionLeft.Controls.Add(label);

                Label key = keys[i];
                // The key text is wrapped to 70 px, and the reported height becomes the label
                // height.
                keys[i].Text = MeasuringUtils.ParseString(ts, keys[i].Text, TEXTBOX_SIZE.Width, false, out height);
                keys[i].Size = new Size(TEXTBOX_SIZE.Width,height);
                // Centres the key label in the 80 px column: 80/2 - 70/2 = 5.
                keys[i].Position = new Position(optionRight.Width / 2 - TEXTBOX_SIZE.Width / 2, 0);
                keys[i].TextSchemeName = "smallWhiteFont";
                keys[i].TextElement.Alignment = TextAlignment.WrapMid;
                optionRight.Controls.Add(key);

                option.Controls.Add(optionLeft);
                option.Controls.Add(optionRight);
                actionList.AddControl(option);
            }
            #endregion
            // Bottom bar 40 px high, docked below the action list.
            Panel bottomPanel = new Panel(pan.Name + "_bottomPanel2", string.Empty, new Size(pan.Width,40)){Dock=DockStyle.Bottom};

            confirmationLabel = new Label(bottomPanel.Name + "_ConfirmationLabel")
            {
                Dock = DockStyle.Fill,
			    TextSchemeName = "bigWhiteFont",
			    TextElement = { Alignment = TextAlignment.Left },
				Text = GuiManager.Singleton.Loc["confirmation_prompt"]
            };

            // Starts from AppData.Misc_Confirm; the value is written on save and the checkbox is
            // reset to it on close.
            chkConfirmation = new CheckBox(bottomPanel.Name + "_chkConfirmation", "Confirm_Checkbox", Constants.CHECK_SIZE) { Dock = DockStyle.Right, 
                Checked = ClientMain.AppData.Misc_Confirm
            };
            chkConfirmation.CheckedChanged += new EventHandler(chkConfirmation_CheckedChanged);

            bottomPanel.Controls.Add(confirmationLabel);
            bottomPanel.Controls.Add(chkConfirmation);

            pan.Controls.Add(this.actionList);
            pan.Controls.Add(bottomPanel);

			
			return pan;
        }

        private void chkConfirmation_CheckedChanged(object sender, EventArgs e)
        {
		}
        private void chkMessages_CheckedChanged(object sender, EventArgs e)
        {
		}
        /// <summary>
        /// Snapshots the volumes and texture setting before any control exists, because the slider
        /// handlers overwrite AppData as soon as the user moves them.
        /// </summary>
        protected override void InitializePopup()
        {
			this.master = ClientMain.AppData.Audio_Volume_master;
			this.music = ClientMain.AppData.Audio_Volume_music;
			this.effect = ClientMain.AppData.Audio_Volume_effect;
			this.ambient = ClientMain.AppData.Audio_Volume_ambient;
			this.tv = ClientMain.AppData.Audio_Volume_tv;
			this.oldTextureResolution=this.textureResolution=ClientMain.AppData.Graphic_Texture_resolution;
			
            // Layout is suspended while the three bars are built and added, then recalculated
            // once.
            SuspendLayout();
            
            InitializeMenubarUp();
            InitializeMainPanel();
            InitializeMenubarDown();

	            //Add the Panels
	            Controls.Add(main_panel);
	            Controls.Add(menubar_up);
	            Controls.Add(menubar_down);
            ResumeLayout();
            
			// Runs after the menubars and main_panel exist, because ChangeView uses main_panel and
			// the tab buttons.
			this.InitViews();
			// Calls ChangeView directly rather than setting View, so opening the popup plays no
			// menu sound.
			this.ChangeView(OptionsView.Graphics);
			
       }

        private void InitializeMenubarUp()
        {
            // Three equal cells of 0.3 for the tabs and a narrow 0.1 cell for the close button,
            // adding up to 1.0.
            List<float> ratios = new List<float> { 0.3f, 0.3f, 0.3f, 0.1f };
            Panel[] panels;
            menubar_up = LayoutUtils.CreateTableMenubar(this.Name, DockStyle.Top, true, ratios, out panels);
            menubar_up.SuspendLayout();

            graphics_button = new Button("Graphics", GRAPHICS_OFF_MATERIAL, Constants.MENUBUTTON_WIDE_SIZE)
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left
            };
            graphics_button.MousePressed += new EventHandler<MouseEventArgs>(
			    delegate(object sender, MouseEventArgs args) 
                { 
                    // Only the grabbing mouse button switches the view; the View setter ignores
                    // the tab that is already active.
                    if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) View = OptionsView.Graphics;
                }
			);
            panels[0].Controls.Add(graphics_button);


			sound_button = new Button("Sound", SOUND_OFF_MATERIAL, Constants.MENUBUTTON_WIDE_SIZE)
			{
				Anchor=AnchorStyles.Top | AnchorStyles.Left
			};
			sound_button.MousePressed += new EventHandler<MouseEventArgs>(
			    delegate(object sender, MouseEventArgs args) 
                { 
                    if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) View = OptionsView.Sounds;
                }
			);
			panels[1].Controls.Add(sound_button);
			
			gameplay_button = new Button("Gameplay", GAMEPLAY_OFF_MATERIAL, Constants.MENUBUTTON_WIDE_SIZE)
			{
				Anchor=AnchorStyles.Top | AnchorStyles.Left
			};
			gameplay_button.MousePressed += new EventHandler<MouseEventArgs>(
			    delegate(object sender, MouseEventArgs args) 
                { 
                    if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) View = OptionsView.Gameplay;
                }
			);
			panels[2].Controls.Add(gameplay_button);
			
            // CreateCloseButton gets an empty callback; closing is done in
            // exit_button_MousePressed, which is attached to the same button.
            Button close = LayoutUtils.CreateCloseButton(this, delegate { });
            close.MousePressed += exit_button_MousePressed;
            panels[3].Controls.Add(close);
            
			menubar_up.ResumeLayout();
        }

        private void InitializeMainPanel()
        {
			main_panel = new Panel(Name + "_MainPanel")
			{
				Dock = DockStyle.Fill,
				Padding = new Padding(7, 7, 7, 7)
			};
            main_panel.SuspendLayout();

            main_panel.ResumeLayout();
        }

        private void InitializeMenubarDown()
        {
            // Cells of 0.85 and 0.15; the save button goes in the right cell and the left cell
            // stays empty.
            List<float> ratios = new List<float> { 0.85f, 0.15f };
            Panel[] panels;
            menubar_down = LayoutUtils.CreateTableMenubar(this.Name, DockStyle.Bottom, true, ratios, out panels);
			
            menubar_down.SuspendLayout();
            Button save = new Button(menubar_down.Name + "Save", "SaveButton", Constants.MENUBUTTON_SMALL_SIZE) { Anchor = AnchorStyles.Top | AnchorStyles.Left };
            save.MousePressed += new EventHandler<MouseEventArgs>(save_button_MousePressed);
            panels[1].Controls.Add(save);
            menubar_down.ResumeLayout();
        }

        private void exit_button_MousePressed(object sender, MouseEventArgs e)
        {
            // Other mouse buttons leave the popup open and keep the previewed values.
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;
            // Writes back every value that was changed in AppData before saving; resolution,
            // fullscreen, shadow and anti-aliasing reach AppData only on save, so they have
            // nothing to restore here.
            ClientMain.AppData.Graphic_gamma = oldGamma;
			ClientMain.AppData.Audio_Volume_master = master;
			ClientMain.AppData.Audio_Volume_music = music;
			ClientMain.AppData.Audio_Volume_effect = effect;
			ClientMain.AppData.Audio_Volume_ambient = ambient;
            ClientMain.AppData.Audio_Volume_tv = tv;
            ClientMain.AppData.Graphic_Texture_resolution = oldTextureResolution;
            // Resets the checkbox to the stored value before the popup is deleted.
            chkConfirmation.Checked=ClientMain.AppData.Misc_Confirm;
            Seltalia.Crazytv.Client.ModeGui.DeletePopupEx(this);
        }

        private void save_button_MousePressed(object sender, MouseEventArgs e)
        {
            if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
            {
				// Overhead to determine if restart prompt should be displayed.
                string[] rByX = curResolution.Text.Split('x');
                // Parses the shown resolution the same way as curResolution_TextChanged, e.g.
                // "1920 x 1080" becomes 1920 and 1080.
                uint x = uint.Parse(rByX[0].Trim()), y = uint.Parse(rByX[1].Trim());
                // Tuple equality compares the items, so a stored (1280, 1024) against (1920, 1080)
                // counts as a change.
                var newResolution = new Tuple<uint, uint>(x, y);

                // Any difference among these five values asks for a restart; gamma and the volumes
                // are not tested because they were applied live.
                var restartRequiredChange =
                       !ClientMain.AppData.Graphic_Framebuffer_resolution.Equals(newResolution)
                    || ClientMain.AppData.Graphic_Texture_resolution != textureResolution
                    || ClientMain.AppData.Graphic_shadow != chkShadow.Checked
                    || ClientMain.AppData.Graphic_fullscreen != chkFullscreen.Checked
                    || ClientMain.AppData.Graphic_Framebuffer_fsaa != GetFsaaFromSliderValue(this.antiAliasingSlider.Value);

				// Save 
                ClientMain.AppData.Graphic_Framebuffer_resolution = newResolution;
                ClientMain.AppData.Graphic_fullscreen = chkFullscreen.Checked;
                // Gamma is already in AppData from the slider, so only the restore value is
                // updated.
                oldGamma = ClientMain.AppData.Graphic_gamma;
                ClientMain.AppData.Graphic_shadow = chkShadow.Checked;
                ClientMain.AppData.Graphic_Texture_resolution = textureResolution;
                ClientMain.AppData.Graphic_Framebuffer_fsaa = GetFsaaFromSliderValue(this.antiAliasingSlider.Value);
				ClientMain.AppData.Misc_Confirm=chkConfirmation.Checked;

                // On a restart-relevant change, a feedback dialog is shown and its callback
                // deletes the popup; otherwise the popup is deleted at once.
                if (restartRequiredChange)
                {
                    FeedbackDialog.Show(this, Name + "_ChangesConfirmation", "confirmation_changes", () => Seltalia.Crazytv.Client.ModeGui.DeletePopupEx(this));
                }
                else
                {
                    Seltalia.Crazytv.Client.ModeGui.DeletePopupEx(this);
                }
                // The config is saved in both branches, right after the dialog is shown or the
                // popup is deleted.
                ClientMain.AppData.Config.Save();
            }
        }

        protected override void Dispose(bool disposing)
        {
			// Do normal dispose 
			base.Dispose(disposing);
        }

		/// <summary>
		/// Detaches the current page, updates the tab materials, picks the new page and attaches
		/// it; a value outside the three cases keeps the previous activeView, which is attached
		/// again.
		/// </summary>
		private void ChangeView(OptionsView newView)
        {
            main_panel.SuspendLayout();
			if (activeView != null)
				main_panel.Controls.Remove(activeView);
			ToggleTabButtons(newView);
			switch (newView)
			{
				case OptionsView.Graphics:
					activeView = graphics;
					break;
				case OptionsView.Sounds:
					activeView = sound;
					break;
				case OptionsView.Gameplay:
					activeView = gameplay;
					break;
			}
			if (activeView != null)
				main_panel.Controls.Add(activeView);
            // Sets the field directly, so the View setter's check and sound are bypassed.
            view = newView;
            main_panel.ResumeLayout();
		}
		
		/// <summary>
        /// Change the graphic of view button, that activated View has to be visible
        /// </summary>
		/// <param name="view">
        /// active view
        /// </param>		
        private void ToggleTabButtons(OptionsView view)
		{
			switch (view)
			{
				case OptionsView.Graphics:
					graphics_button.MaterialSchemeName = GRAPHICS_ON_MATERIAL;
			        sound_button.MaterialSchemeName = SOUND_OFF_MATERIAL;
					gameplay_button.MaterialSchemeName = GAMEPLAY_OFF_MATERIAL;
				    break;
				case OptionsView.Sounds:
					graphics_button.MaterialSchemeName = GRAPHICS_OFF_MATERIAL;
					sound_button.MaterialSchemeName = SOUND_ON_MATERIAL;
					gameplay_button.MaterialSchemeName = GAMEPLAY_OFF_MATERIAL;
					break;
				case OptionsView.Gameplay:
					graphics_button.MaterialSchemeName = GRAPHICS_OFF_MATERIAL;
					sound_button.MaterialSchemeName = SOUND_OFF_MATERIAL;
					gameplay_button.MaterialSchemeName = GAMEPLAY_ON_MATERIAL;
					break;
			}
		}

        private void SelectAction(TextBox test)
        {
            //fills back previous TextBox
            if (prevKey != null && prevKey.Text == string.Empty && prevKey != test)
            {
                prevKey.Text = prevKeyValue;
            }
            prevKey = test;
            prevKeyValue = test.Text;

            test.Text = string.Empty;
            test.MaterialSchemeName = "ItemPanel_Highlighted";

            foreach (Label element in keys)
            {
                TextBox next = (TextBox)element;
                if (next != test)
                {
                    next.MaterialSchemeName = string.Empty;
                }
            }
        }
        private void ResetAction(TextBox test)
        {
            foreach (Label element in keys)
            {
                TextBox next = (TextBox)element;
                next.MaterialSchemeName = string.Empty;
                if (next.Text == test.Text && next != test)
                {
                    next.Text = string.Empty;
                }
            }
            test.Focused = false;
        }
        
        #region Resolution
        /// <summary>
        /// Resets every row to "ItemPanel", highlights the chosen one and finds its label by the
        /// row's index in resPanels; setting curResolution.Text then fires
        /// curResolution_TextChanged for the scene preview.
        /// </summary>
        private void chooseResolution(Panel pan)
        {
            foreach (Panel element in resPanels)
            {
                element.MaterialSchemeName = "ItemPanel";
            }
            pan.MaterialSchemeName = "ItemPanel_Highlighted";

            this.curResolution.Text = resolutionLabels[resPanels.IndexOf(pan)].Text;
        }
        #endregion

        /// <summary>
        /// Maps higher gamma to a lower percentage: 0.5 gives 100, 1.0 gives 50, 1.5 gives 0; the
        /// int cast truncates, so 0.853 gives 100 - 35 = 65.
        /// </summary>
        private int GammaToPercentage(float gamma)
            {
            return 100 - (int)((gamma - 0.5f) * 100);
            }
        /// <summary>
        /// Inverse of GammaToPercentage: 50 gives 1.0 and 65 gives 0.85, so a gamma such as 0.853
        /// comes back rounded down to two decimals.
        /// </summary>
        private float PercentageToGamma(int perce)
            {
            return (100 - perce) / 100f + 0.5f;
            }
        /// <summary>
        /// Get the fsaa level for a value of the fsaa slider 
        /// </summary>
        /// <param name="value">slider value</param>
        /// <returns>int</returns>
        private int GetFsaaFromSliderValue(int value)
        {
            // Slider 0 means no anti-aliasing; otherwise the level is 2 to the power of the value,
            // so 1 gives 2 and 2 gives 4.
            if (value == 0) return 0;
            int fsaa = 1;
            for (int i = 1; i <= value; i++)
                fsaa *= 2;
            return fsaa;
        }

        /// <summary>
        /// Get the value to be displayed on the fsaa slider 
        /// </summary>
        /// <param name="value">fsaa level</param>
        /// <returns>int</returns>
        private int GetSliderValueFromFsaa(int value)
        {
            // The early return is needed because 0 % 2 is 0 on every pass, so the loop would never
            // end; other values count their factors of two, e.g. 4 gives 2, 2 gives 1, 8 gives 3,
            // and an odd value such as 3 gives 0.
            if (value == 0) return 0;
            int sliderVal = 0;
            while (value % 2 == 0)
            {
                ++sliderVal;
                value /= 2;
            }
            return sliderVal;
        }
	}
}
