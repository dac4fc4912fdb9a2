/*
 * Plays the cut scene shown between game sessions: a film scene with a TV screen, an optional
 * comic story drawn on that screen, then a loading screen, and finally a fade into the running
 * game. Update advances a step machine held in currentStep. Most steps end when the shared
 * aniLinear animator raises EndOfAnimation, whose handler is swapped at each transition to pick
 * the next step. Two materials take turns on the screen sub-entity: the circle mask for fades and
 * the loading pictures, and the defect TV material for noise and comic pictures. Initialize must
 * be called before the mode is entered, because Enter reads the settings it stores.
 */
using System.Drawing;
using Seltalia.Crazytv.GameState;
using Seltalia.Util.Calculation.Animation;
using Mogre;
using Seltalia.Util.LogSystem;
using Rectangle=System.Drawing.Rectangle;
using Seltalia.MudTV.AseParser;
using Miyagi.Core;
using Seltalia.Crazytv.Client.Sequences;
using Seltalia.Crazytv.MadGui;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Seltalia.Audio;
using Seltalia.Util;

namespace Seltalia.Crazytv.Client
{
    public class ModeTvSequence : Mode
    {
        public const string DYNAMIC_TEXTURE_NAME = "sequence_texture";
        private const string LOAD_TEXTURE = "loading_screen_anim_";
        private const string FILM_FILE = "campaign_cut_scene.meta";
        private const string TV_SCREEN_NAME = "Gile[s]_tv_screen";
        private const int TEXT_BG_WIDTH = 800;
        private const int TEXT_BG_HEIGHT = 152;
        private const int TEXT_BG_BORDER = 30;
        private const string TEXT_BG_MATERIAL = "Sequence_Text_Background";
        private const string CIRCLE_MASK_MATERIAL = "circle_material";
        private const string NOISE_TEXTURE_PREFIX = "noise_";
        private const int NOISE_TEXTURE_COUNT = 5;
        private const long MIN_WAIT_TIME = 0;
        private const int MAX_LOADING_PICS = 8;

        /// <summary>
        /// Step the Update switch dispatches on; it is moved forward only by the animation end
        /// handlers, the sound end check, the PrepareLoad case and LoadGame.
        /// </summary>
        private TvSequenceStep currentStep;
        /// <summary>
        /// Null means a saved game is loaded by name instead of starting a game from settings.
        /// </summary>
        private GameSettings settings;
        private Film sequence;
        /// <summary>
        /// Milliseconds of film time fed to the film; it stops growing while freezeScene is set.
        /// </summary>
        private long totalTime;

        //GUI
        private SceneManager sceneManager;
        private Camera camera;

        /// <summary>
        /// Screen surface of the TV model in the film; its material name is switched between the
        /// mask and TV materials.
        /// </summary>
        private SubEntity screenPlane;
        private int nextMissionNumber;
        private string nextMissionName;
        private string saveGameName;
        /// <summary>
        /// Starts at the lowest value so that the first loading screen update is never throttled.
        /// </summary>
        private long lastLoadingScreenUpdateTicks = long.MinValue;
        /// <summary>
        /// Index of the current comic picture during the story, and of the current loading picture
        /// during loading.
        /// </summary>
        private int picCounter;
        private int frame;
        /// <summary>
        /// Set while a comic picture is shown, so the film stops advancing behind it.
        /// </summary>
        private bool freezeScene;

        private CircleMaskMaterial maskMaterial;
        private DefectTvMaterial tvMaterial;

        private Gui gui;
        private Miyagi.Controls.BaseTexturedControl textBackground;
        private Miyagi.Controls.Label text;

        //Animations
        private LinearSingleAnimator aniLinear;

        private AnimatableValueComposition aniScaleY;
        private AnimatableValueComposition aniPosY;
        private LinearSingleAnimator aniDuration;
        private LinearSingleAnimator aniMaxNoise;

        private NoiseSingleAnimator aniNoise1;
        private NoiseSingleAnimator aniNoise2;
        private NoiseSingleAnimator aniNoise3;
        private NoiseSingleAnimator aniNoise4;
        private NoiseSingleAnimator aniNoise5;
        private NoiseSingleAnimator aniNoise6;

        //Audio
        private ISound introAudio;

        private ISound tvNoise;
        private ISound sequenceAudio;
        /// <summary>
        /// Set only while UpdateLoadingScreen renders a frame, so that resource loads triggered by
        /// that render return at once instead of rendering again.
        /// </summary>
        private bool hack;

        public ModeTvSequence(ModeProxy modeProxy) : base(modeProxy)
        {
            // Builds a private scene holding the film, its lights and camera, so the sequence
            // renders apart from the game scene.
            sceneManager = MogreHelper.CreateGenericSceneManager("SequenceSceneManger");

            sceneManager.CreateLight("lighting_light");
            sceneManager.CreateLight("shadow_light");

            camera = sceneManager.CreateCamera("SequenceCam");
            camera.AspectRatio = ClientMain.Ogre.FramebufferAspectRatio;
            camera.NearClipDistance = 0.1f;

            sequence = new Film(FILM_FILE, true, false);
            sequence.init(sceneManager, sceneManager.RootSceneNode, camera);

            // Sub-entity 3 of the film's first entity is used as the TV screen surface.
            screenPlane = sequence.GetSceneEntity(0).GetSubEntity((uint)3);

            maskMaterial = new CircleMaskMaterial();
            tvMaterial = new DefectTvMaterial();

            gui = GuiManager.Singleton.CreateGui("sequence_gui");
            gui.ZOrderTree = true;
            gui.ZOrder = 17;
            gui.Visible = true;

            textBackground = new Miyagi.Controls.BaseTexturedControl("sequence_text_background", TEXT_BG_MATERIAL, new Miyagi.Core.Size(TEXT_BG_WIDTH, TEXT_BG_HEIGHT));
            // Centres the 800-pixel box horizontally and places it at the bottom edge; at 1280x720
            // it sits at (240, 568).
            textBackground.Position = new Miyagi.Core.Position((int)(ClientMain.Ogre.FramebufferWidth - 800) / 2, (int)ClientMain.Ogre.FramebufferHeight - TEXT_BG_HEIGHT);

            this.text = new Miyagi.Controls.Label("sequence_text");
            // Inset by the border on every side, the label is 740 by 92 pixels.
            text.Size = new Miyagi.Core.Size(TEXT_BG_WIDTH - 2 * TEXT_BG_BORDER, TEXT_BG_HEIGHT - 2 * TEXT_BG_BORDER);
            text.Position = new Miyagi.Core.Position(TEXT_BG_BORDER, 0);
            text.TextSchemeName = "bigBlackFont";

            textBackground.Controls.Add(text);

            gui.Controls.Add(textBackground);
        }

        /// <summary>
        /// Releases the film, screen sub-entity, camera, scene manager and GUI; the scene manager
        /// is removed from the enumerator before its wrapper is disposed.
        /// </summary>
        public override void Dispose()
        {
            sequence.Dispose();
            sequence = null;

            screenPlane.Dispose();
            screenPlane = null;

            camera.Dispose();
            camera = null;
            SceneManagerEnumerator.Singleton.DestroySceneManager(sceneManager);
            sceneManager.Dispose();
            sceneManager = null;

            gui.Dispose();
            gui = null;

            settings = null;
        }

        /// <summary>
        /// Prepares the mode to load a saved game; clearing the settings sends LoadGame down the
        /// saved-game path.
        /// </summary>
        public void Initialize(string saveGameName)
        {
            this.saveGameName = saveGameName;
            settings = null;
        }

        /// <summary>
        /// Stores the settings of the session just ended. For a mission or tutorial that has a
        /// following mission, it builds new settings for that mission, keeping the first player and
        /// the goal, and installs them as the global instance. It also sets the avatars: the first
        /// player always gets "Mat", and for "mission_7" players 1 to 6 get fixed avatars as well.
        /// In every other case the given settings are kept unchanged.
        /// </summary>
        public void Initialize(GameSettings gameSettings)
        {
            settings = gameSettings;
            if (gameSettings != null && gameSettings.TryGetNextMissionName(out nextMissionName, out nextMissionNumber))
            {
                if (settings.IsMission || settings.IsTutorial) //is campaign
                {
                    settings = new GameSettings(nextMissionName, settings.Difficulty);
                    settings.Players[0] = gameSettings.Players[0];
                    settings.GoalOfGame = gameSettings.GoalOfGame;
                    GameSettings.SetInstance(settings);
                    settings.Players[0].SetAvatar("Mat");
                    if (settings.Mission == "mission_7")
                    {
                        settings.Players[1].SetAvatar("Fat");
                        settings.Players[2].SetAvatar("Ted");
                        settings.Players[3].SetAvatar("Brad");
                        settings.Players[4].SetAvatar("Fred");
                        settings.Players[5].SetAvatar("Kat");
                        settings.Players[6].SetAvatar("Ned");
                    }
                }
            }
        }

        /// <summary>
        /// Starts every run from the GameFadeOut step, so that step and picCounter are reset on
        /// each entry.
        /// </summary>
        protected override void Enter()
        {
            GuiHelper.Instance.SwitchGui(sceneManager, camera);
            GuiManager.Singleton.DefaultGui = gui;
            gui.Visible = true;
            textBackground.Visible = false;

            ClientMain.Ogre.Viewport.Camera = camera;
            ClientMain.App.EnsureDefaultCompositor();

            currentStep = TvSequenceStep.GameFadeOut;
            // The mask radius shrinks from 1 to 0 over 1500 ms, closing a circle over the last
            // game image.
            aniLinear = new LinearSingleAnimator(1, 0, 1500);
            aniLinear.EndOfAnimation += GameFadeOut_EndOfAnimation;

            screenPlane.MaterialName = maskMaterial.MaterialName;
            // A snapshot texture exists only after a game has been loaded by an earlier run;
            // without one, a plain white texture is masked instead.
            using (TexturePtr screenPlaneTexture = MogreHelper.GetTexturePtrByName(DYNAMIC_TEXTURE_NAME))
            {
                if (screenPlaneTexture != null)
                {
                    maskMaterial.TextureName = DYNAMIC_TEXTURE_NAME;
                }
                else
                {
                    maskMaterial.TextureName = "white4x4.dds";
                }
            }
            maskMaterial.CutColor = ColourValue.Black;
            // The screen is treated as 4:3.
            maskMaterial.AspectRatio = 1.3333334f;
            tvMaterial.TvTexture = string.Empty;
            picCounter = 0;
            camera.AspectRatio = ClientMain.Ogre.FramebufferAspectRatio;
            
            base.Enter();

            // Only missions show the comic story; anything else, including a saved game, goes
            // straight to the loading screen.
            if (settings == null || !settings.IsMission)
            {
                LoadImmediately();
            }
            else
            {
                // Music is turned down while the cut scene audio plays; ClearAudio sets the
                // modifier back to 1.
                ClientMain.AppData.Audio_Volume_music_modifier = 0.2f;
                introAudio = AudioManager.PlayCutSceneIntroAudio("campaign_cutscene_sound", false);
            }
        }

        protected override void Leave()
        {
            gui.Visible = false;
            base.Leave();
        }

        /// <summary>
        /// Called each frame with the elapsed milliseconds. It advances the film unless it is
        /// frozen, then runs the work of the current step, mostly by feeding animator values into
        /// the two materials.
        /// </summary>
        public override void Update(long time)
        {
            if (!freezeScene)
            {
                totalTime += time;
                sequence.update(totalTime);
            }

            gui.Update();
            switch (currentStep)
            {
                case TvSequenceStep.GameFadeOut:
                    aniLinear.Update(time);
                    maskMaterial.Radius = aniLinear;
                    break;
                case TvSequenceStep.NoiseComing:
                    aniLinear.Update(time);
                    tvMaterial.NoiseAmount = aniLinear;
                    // Picks one of the five noise textures at random each frame so that the static
                    // flickers.
                    tvMaterial.NoiseTexture = NOISE_TEXTURE_PREFIX + Random.Next(NOISE_TEXTURE_COUNT) + ".dds";
                    break;
                // Each colour channel gets its own offset and scale built from the shared position
                // and scale animations plus three different noise animators. This makes the
                // channels drift apart like a bad TV signal, and the drift shrinks as aniMaxNoise
                // falls from 0.2 to 0.002.
                case TvSequenceStep.DefectPicture:
                    tvMaterial.NoiseTexture = NOISE_TEXTURE_PREFIX + Random.Next(NOISE_TEXTURE_COUNT) + ".dds";
                    tvMaterial.NoiseAmount = aniLinear;

                    aniDuration.Update(time);
                    aniLinear.Update(time);
                    // aniDuration grows from 1000 to 3000 ms, so each frame the roll and squash
                    // animations are slowed down before they are updated.
                    UpdateDuration(aniPosY, (long)aniDuration);
                    UpdateDuration(aniScaleY, (long)aniDuration);
                    aniPosY.Update(time);
                    aniScaleY.Update(time);
                    aniMaxNoise.Update(time);

                    aniNoise1.MaxNoise = aniMaxNoise;
                    aniNoise1.Update(time);
                    aniNoise2.MaxNoise = aniMaxNoise;
                    aniNoise2.Update(time);
                    aniNoise3.MaxNoise = aniMaxNoise;
                    aniNoise3.Update(time);
                    aniNoise4.MaxNoise = aniMaxNoise;
                    aniNoise4.Update(time);
                    aniNoise5.MaxNoise = aniMaxNoise;
                    aniNoise5.Update(time);
                    aniNoise6.MaxNoise = aniMaxNoise;
                    aniNoise6.Update(time);

                    tvMaterial.SetRedTransform(aniNoise6, aniPosY + aniNoise1, 1 + aniNoise4, aniScaleY + aniNoise2);
                    tvMaterial.SetGreenTransform(aniNoise5, aniPosY + aniNoise3, 1 + aniNoise2, aniScaleY + aniNoise4);
                    tvMaterial.SetBlueTransform(aniNoise3, aniPosY + aniNoise5, 1 + aniNoise1, aniScaleY + aniNoise6);
                    break;
                case TvSequenceStep.ShowPicture:
                    tvMaterial.SetBlueTransform(0, 0, 1, 1);
                    tvMaterial.SetGreenTransform(0, 0, 1, 1);
                    tvMaterial.SetRedTransform(0, 0, 1, 1);
                    // A position above zero shows the sound has actually started, so a sound that
                    // has not begun yet is not taken as finished.
                    if (sequenceAudio != null && sequenceAudio.Position > 0 && !sequenceAudio.Playing)
                    {
                        ShowPicture_EndOfSound();
                    }
                    break;
                case TvSequenceStep.BlendPicture:
                    aniLinear.Update(time);
                    tvMaterial.NoiseAmount = aniLinear;
                    break;
                case TvSequenceStep.FadeOutPicture:
                    aniLinear.Update(time);
                    maskMaterial.Radius = aniLinear;
                    break;
                // LoadGame runs only on the next Update call, one update after PrepareLoad set the
                // loading picture and the tip text.
                case TvSequenceStep.PrepareLoad:
                    maskMaterial.Radius = 1;
                    currentStep = TvSequenceStep.LoadGame;
                    break;
                case TvSequenceStep.LoadGame:
                    LoadGame();
                    break;
                case TvSequenceStep.GameFadeIn:
                    aniLinear.Update(time);
                    maskMaterial.Radius = aniLinear;
                    break;
                // Any step value without a case here throws.
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Sets the same duration on every single animator inside a composition, so all its parts
        /// run on the same cycle length.
        /// </summary>
        private void UpdateDuration(AnimatableValueComposition animation, long newValue)
        {
            foreach (SingleAnimator singleAnimator in animation.SingleUpdaterIterator())
            {
                singleAnimator.Duration = newValue;
            }
        }

        /// <summary>
        /// Swaps the mask for the TV material and fades its noise in from 0 to 1 over 500 ms.
        /// </summary>
        void GameFadeOut_EndOfAnimation(object sender, System.EventArgs e)
        {
            currentStep = TvSequenceStep.NoiseComing;
            screenPlane.MaterialName = tvMaterial.MaterialName;

            aniLinear.EndOfAnimation -= GameFadeOut_EndOfAnimation;
            aniLinear.EndOfAnimation += NoiseComing_EndOfAnimation;
            aniLinear.Start = 0;
            aniLinear.End = 1;
            aniLinear.Duration = 500;
            aniLinear.Reset();
            aniLinear.Play();
        }

        /// <summary>
        /// Shows the first comic picture on the TV and starts the distorted picture phase: noise
        /// falls from 0.9 to 0 over 3000 ms while the vertical roll, squash and per-channel jitter
        /// animations run. The end of aniDuration, not of aniLinear, leads to ShowPicture, which is
        /// why the aniLinear handler is only removed here.
        /// </summary>
        private void NoiseComing_EndOfAnimation(object sender, System.EventArgs e)
        {
            currentStep = TvSequenceStep.DefectPicture;
            tvMaterial.TvTexture = GetPicName(nextMissionNumber, picCounter);
            aniLinear.EndOfAnimation -= NoiseComing_EndOfAnimation;

            aniLinear.Start = 0.9f;
            aniLinear.End = 0;
            aniLinear.Duration = 3000;
            aniLinear.Reset();
            aniLinear.Play();

            aniDuration = new LinearSingleAnimator(1000, 3000, 3000);
            aniDuration.EndOfAnimation += DefectPicture_EndOfAnimation;

            // Vertical position runs from 20 to 0 in one second, with small noise added to it.
            aniPosY = new AnimatableValueComposition(new LinearSingleAnimator(20, 0, 1000));
            aniPosY.Add(new NoiseSingleAnimator(0.01f, 0.15f, 1000, AnimationRepeatLogic.Flip), ValueCombinationMode.Slowest);
            aniScaleY = new AnimatableValueComposition(new SinusSingleAnimator(0, (float)System.Math.PI / 2, 1, 1000));

            aniNoise1 = new NoiseSingleAnimator(0.001f, 0.05f, 3541, AnimationRepeatLogic.Flip);
            aniNoise2 = new NoiseSingleAnimator(0.001f, 0.05f, 543, AnimationRepeatLogic.Flip);
            aniNoise3 = new NoiseSingleAnimator(0.001f, 0.05f, 8974, AnimationRepeatLogic.Flip);
            aniNoise4 = new NoiseSingleAnimator(0.001f, 0.05f, 8437, AnimationRepeatLogic.Flip);
            aniNoise5 = new NoiseSingleAnimator(0.001f, 0.05f, 4572, AnimationRepeatLogic.Flip);
            aniNoise6 = new NoiseSingleAnimator(0.001f, 0.05f, 637, AnimationRepeatLogic.Flip);

            aniMaxNoise = new LinearSingleAnimator(0.2f, 0.002f, aniDuration.Duration);
            tvNoise = AudioManager.PlayCutSceneIntroAudio("tv_static", true);
        }

        /// <summary>
        /// Stops the static and shows the current picture steadily. The film is frozen, the
        /// picture's text is shown and its narration starts; the end of that sound or a mouse click
        /// moves the story on.
        /// </summary>
        private void DefectPicture_EndOfAnimation(object sender, System.EventArgs e)
        {
            if (tvNoise != null)
            {
                tvNoise.Dispose();
                tvNoise = null;
            }

            currentStep = TvSequenceStep.ShowPicture;
            freezeScene = true;
            SetText(nextMissionNumber, picCounter);
            string sound = GetLocName(nextMissionNumber, picCounter);
            sequenceAudio = AudioManager.PlayCutSceneAudio(sound);
        }

        /// <summary>
        /// Moves to the next comic picture if a resource named for it exists in the "shared" group;
        /// otherwise the story ends and the screen fades out. For the next picture, its image is
        /// used as the noise texture and blended in over 750 ms, so it appears over the current
        /// one.
        /// </summary>
        private void ShowPicture_EndOfSound() //Comic story
        {
            if (sequenceAudio != null)
            {
                sequenceAudio.Dispose();
                sequenceAudio = null;
            }
            picCounter++;
            string picName = GetPicName(nextMissionNumber, picCounter);
            if (!ResourceGroupManager.Singleton.ResourceExists("shared", picName))
            {
                textBackground.Visible = false;
                text.Text = string.Empty;

                FadeOutComic();
            }
            else
            {
                SetText(nextMissionNumber, picCounter);
                currentStep = TvSequenceStep.BlendPicture;
                frame = sequence.getFrame();
                aniLinear.Start = 0;
                aniLinear.End = 1;
                aniLinear.Duration = 750;
                aniLinear.Reset();
                aniLinear.Play();
                aniLinear.EndOfAnimation += BlendPicture_EndOfAnimation;
                tvMaterial.NoiseTexture = picName;
            }
        }

        /// <summary>
        /// Reuses the ShowPicture setup for the new picture, then makes it the TV texture and
        /// clears the noise that carried the blend.
        /// </summary>
        private void BlendPicture_EndOfAnimation(object sender, System.EventArgs e)
        {
            aniLinear.EndOfAnimation -= BlendPicture_EndOfAnimation;
            DefectPicture_EndOfAnimation(sender, e);
            tvMaterial.TvTexture = GetPicName(nextMissionNumber, picCounter);
            tvMaterial.NoiseAmount = 0;
        }

        /// <summary>
        /// picCounter was advanced past the last picture that exists, so the pre-decrement goes
        /// back to the picture on screen. For example, with pictures 0 to 2, the lookup failed at 3
        /// and the fade uses picture 2. That picture is then closed by the mask, with the radius
        /// going from 1 to 0 over 1600 ms.
        /// </summary>
        private void FadeOutComic()
        {
            currentStep = TvSequenceStep.FadeOutPicture;
            maskMaterial.TextureName = GetPicName(nextMissionNumber, --picCounter);
            maskMaterial.Radius = 1;
            screenPlane.MaterialName = maskMaterial.MaterialName;

            aniLinear.Start = 1;
            aniLinear.End = 0;
            aniLinear.Duration = 1600;
            aniLinear.Reset();
            aniLinear.Play();
            aniLinear.EndOfAnimation += PrepareLoad;
            freezeScene = false;
        }

        /// <summary>
        /// Serves both as the end handler of the comic fade-out and, through LoadImmediately, as
        /// the skip path. It stops all audio, shows a random tip and puts the first loading picture
        /// on the mask at full radius.
        /// </summary>
        private void PrepareLoad(object sender, System.EventArgs e)
        {
            ClearAudio();

            currentStep = TvSequenceStep.PrepareLoad;
            bool isMultiplayer = settings != null && settings.IsMultiplayer;
            bool isMission = settings != null && (settings.IsMission || settings.IsTutorial);
            // Read as a regular expression, for a single-player mission named mission_3 the key is
            // tipoftheday(_singleplayer|_mission_3|)_\d+, so it accepts generic, mode-specific and
            // mission-specific tip keys.
            SetText(ClientMain.App.Loc.GetRandom("tipoftheday(" + (isMultiplayer ? "_multiplayer|" : "_singleplayer|") + (isMission? "_" + nextMissionName + "|":"") + ")_\\d+"));
            picCounter = 0;
            sequence.jumpToFrame(175);
            screenPlane.MaterialName = maskMaterial.MaterialName;
            maskMaterial.TextureName = LOAD_TEXTURE + picCounter + ".dds";
            maskMaterial.Radius = 1;
            aniLinear.EndOfAnimation -= PrepareLoad;
        }

        /// <summary>
        /// Loads the game synchronously, with the loading screen kept alive by the resource load
        /// event. It then takes a snapshot of the game camera into the dynamic texture and opens
        /// the mask over it from radius 0 to 1 in 2850 ms, after which StartGame hands over to the
        /// game.
        /// </summary>
        private void LoadGame()
        {
            Logging.Info("Register UpdateLoadingScreen");
            ResourceGroupManager.Singleton.ResourceLoadEnded += UpdateLoadingScreen;
            RoomData.InitAllWalkableMeshes();
            textBackground.Visible = false;
            text.Text = string.Empty;
            if (settings == null)
            {
                ClientMain.App.LoadGame(saveGameName);
            }
            else
            {
                // A finished campaign has no next mission name, so the game returns to the main
                // menu instead of loading.
                if (settings.IsMission && string.IsNullOrEmpty(nextMissionName))
                {
                    ClientMain.App.QuitToMainMenu();
                    return;
                }
                if (settings.IsMultiplayer)
                {
                    if (ClientMain.App.Multiplayer.IsServer)
                    {
                        // The host starts the server with the menu's host settings and then also
                        // joins as a client.
                        ClientMain.App.StartMultiplayerServer(ModeProxy.GetMode<ModeMenu>().hostGameSettings);
                    }
                    ClientMain.App.StartMultiplayerClient();
                }
                else
                {
                    ClientMain.App.CreateSinglePlayerGame(settings);
                }
            }
            Logging.Info("Unregister UpdateLoadingScreen");
            ResourceGroupManager.Singleton.ResourceLoadEnded -= UpdateLoadingScreen;
            if (!ModeProxy.Exists<ModeGame>())
            {
                Logging.Error("ModeGame not found after loading screen. A new instance is going to be created.");
                ModeProxy.AddMode(new ModeGame(ModeProxy));
            }
            // The game is updated once and the sequence camera is made active again before the
            // snapshot is taken, so the fade-in shows the game's first image while the sequence
            // keeps rendering.
            ModeProxy.GetMode<ModeGame>().Update(0);
            ModeProxy.SetMode<ModeTvSequence>(false);
            ClientMain.Ogre.Viewport.Camera = camera;
            ClientMain.App.EnsureDefaultCompositor();
            MogreHelper.TakeSnapshot(DYNAMIC_TEXTURE_NAME, ModeProxy.GetMode<ModeGame>().Camera,
                    new System.Drawing.Size((int)ClientMain.Ogre.FramebufferWidth, (int)ClientMain.Ogre.FramebufferHeight));
            currentStep = TvSequenceStep.GameFadeIn;
            maskMaterial.TextureName = DYNAMIC_TEXTURE_NAME;
            maskMaterial.Radius = 0;
            aniLinear.Start = 0;
            aniLinear.End = 1;
            aniLinear.Duration = 2850;
            aniLinear.EndOfAnimation += StartGame;
            aniLinear.Reset();
            aniLinear.Play();

            System.GC.Collect();
        }

        /// <summary>
        /// Called after each resource load while loading, it rotates the loading pictures at most
        /// every 250 ms and renders a frame by hand. The main loop cannot render during the load,
        /// so without this the screen would stand still.
        /// </summary>
        private void UpdateLoadingScreen()
        {
            if (hack)
            {
                return;
            }
            if (currentStep != TvSequenceStep.LoadGame)
            {
                return;
            }

            // Throttle: with the last update at 10000 ms, a call at 10100 returns, while a call at
            // 10300 updates. A tick count lower than the last one, as after TickCount wraps to
            // negative, also updates.
            long currentTicks = System.Environment.TickCount;
            if (currentTicks < lastLoadingScreenUpdateTicks + 250
                && currentTicks >= lastLoadingScreenUpdateTicks)
            {
                return;
            }
            lastLoadingScreenUpdateTicks = currentTicks;

            // Cycles through pictures 0 to 7; after 7 it goes back to 0.
            picCounter = (picCounter + 1) % MAX_LOADING_PICS;
            maskMaterial.TextureName = LOAD_TEXTURE + picCounter + ".dds";
            hack = true;
            // Renders only while the sequence camera is active, so no frame is rendered through
            // the game camera.
            if (ClientMain.Ogre.Viewport.Camera == camera)
            {
                Root.Singleton.RenderOneFrame();
            }
            hack = false;
        }

        /// <summary>
        /// Runs when the fade-in ends and passes the viewport to the game's camera.
        /// </summary>
        private void StartGame(object sender, System.EventArgs e)
        {
            ModeProxy.SetMode<ModeGame>(false);
            ClientMain.Ogre.Viewport.Camera = ClientMain.ModeProxy.GetMode<ModeGame>().Camera;
            ClientMain.App.EnsureDefaultCompositor();
        }

        private void SetText(int missionNumber, int counter)
        {
            // Looks up the text of the current picture under the same key that names its narration
            // sound.
            SetText(ClientMain.AppData.Loc.Get(GetLocName(nextMissionNumber, picCounter)));
        }

        /// <summary>
        /// Wraps the text to the label width with the label's font scheme, resets the label height
        /// and shows the text box.
        /// </summary>
        private void SetText(string txt)
        {
            int needed;
            text.Text = MeasuringUtils.ParseDescriptionString(text.TextSchemeName, txt, text.Width, out needed);
            text.Height = TEXT_BG_HEIGHT - 2 * TEXT_BG_BORDER;
            textBackground.Visible = true;
        }

        /// <summary>
        /// For mission 3 and picture 0 this gives "mission_3_pic_0.png".
        /// </summary>
        private static string GetPicName(int missionNumber, int counter)
        {
            return string.Format("mission_{0}_pic_{1}.png", missionNumber, counter);
        }

        /// <summary>
        /// Same as the picture name without the extension; used both as the localisation key and as
        /// the narration sound name.
        /// </summary>
        private static string GetLocName(int missionNumber, int counter)
        {
            return string.Format("mission_{0}_pic_{1}", missionNumber, counter);
        }

        /// <summary>
        /// A click while a picture is shown skips the rest of its narration.
        /// </summary>
        public override void MouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (currentStep == TvSequenceStep.ShowPicture)
            {
                ShowPicture_EndOfSound();
            }
            base.MouseClick(e);
        }

        public override void KeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Escape skips to loading only for steps whose enum value is below 6.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape && (int)currentStep < 6)
            {
                LoadImmediately();
            }
            base.KeyDown(e);
        }

        /// <summary>Skips the sequence and prepares loading</summary>
        private void LoadImmediately()
        {
            PrepareLoad(this, new System.EventArgs());
            // The film is unfrozen in case the skip happened while a picture was shown.
            freezeScene = false;
        }

        /// <summary>Clears audio related objects</summary>
        private void ClearAudio()
        {
            // Restores the music volume lowered in Enter and disposes every cut scene sound that
            // is still held.
            ClientMain.AppData.Audio_Volume_music_modifier = 1.0f;
            if (sequenceAudio != null)
            {
                sequenceAudio.Dispose();
                sequenceAudio = null;
            }
            if (introAudio != null)
            {
                introAudio.Dispose();
                introAudio = null;
            }
            if (tvNoise != null)
            {
                tvNoise.Dispose();
                tvNoise = null;
            }
        }
    }
}
