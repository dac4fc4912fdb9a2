using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Miyagi.Core;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.Client.Modes;
using Seltalia.Crazytv.Client.VideoPlayer;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.SaveLoad;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.Server;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Application;
using Seltalia.MudTV.AseParser;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;
using AudioManager = Seltalia.Crazytv.Client.AudioManager;

namespace Seltalia.Crazytv
{
    /// <summary>
    /// The game application: sets up audio, GUI and modes on start, and runs one game at a time as a
    /// client of a local or network server.
    /// </summary>
    public class ClientApp : MainApplication<CrazyTvAppData, CrazyTvModeProxy, Loc>
    {
        private const string DEFAULT_COMPOSITOR = "Gamma";
        private const string PARTICLE_SCRIPT_DIRECTORY = "particles";
        private static readonly string[] MUSIC_IDS = { "1", "2", "3" };
        private static readonly string[] INTRO_CLIPS = { Path.Combine("video", "intro.avi") };
        /// <summary>
        /// How long a client waits for the server's first full game state before it gives up.
        /// </summary>
        private const int INITIALIZATION_TIMEOUT = 60000;

        /// <summary>Game state of this client; Game sets it when created on the client thread.</summary>
        public Game gameState;
        /// <summary>Id under which the server knows this client.</summary>
        public ulong clientId;

        private PacketStreamReceiver fromServer;
        private PacketStreamOut toServer;
        private bool clientInitialized;

        public ClientApp(string[] args)
            : base(args)
        {
            logFilename = "log.txt";
        }

        public Multiplayer Multiplayer { get; set; }
        public Server.Server Server { get; private set; }
        public Scene Scene { get; private set; }
        public SaveGameManager SaveGameManager { get; private set; }

        /// <summary>
        /// The local player of the running game, or null while no game runs.
        /// </summary>
        public GameState.Player Player
        {
            get { return gameState != null ? gameState.GetLocalPlayer() : null; }
        }

        #region Start and end of the application

        protected override CrazyTvAppData CreateApplicationData()
        {
            return new CrazyTvAppData();
        }

        protected override Loc CreateLocalization(string languageId)
        {
            return new Loc(languageId);
        }

        protected override bool OnConfigurationLoaded()
        {
            if (!base.OnConfigurationLoaded())
            {
                return false;
            }
            if (AppData.Video_enabled)
            {
                PlayIntroVideo();
            }
            // The game data is read through the settings of a default game until a game is set
            // up; the full data needs a game's tech data, so the menu gets the simple version.
            new GameSettings("default", GameSettings.DifficultyEnum.Medium);
            GameData.CreateInstance(true);
            return true;
        }

        private static void PlayIntroVideo()
        {
            try
            {
                using (VideoForm videoForm = new VideoForm())
                {
                    videoForm.Show();
                    videoForm.InitializeClips(INTRO_CLIPS);
                    while (videoForm.Running)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    videoForm.Close();
                }
            }
            catch (Exception e)
            {
                Logging.Warn(e, "Intro video could not be played");
            }
        }

        protected override void OnMainFormInitialized()
        {
            try
            {
                MainForm.Icon = new Icon(typeof(ExtensionMethods), "Game.ico");
            }
            catch (Exception ex)
            {
                Logging.Warn(ex, "Could not set window icon");
            }
            base.OnMainFormInitialized();
        }

        /// <summary>
        /// Audio, GUI, game data and the scene are set up here, once the shared resources are
        /// loaded, then all modes are made and the main menu is shown.
        /// </summary>
        protected override CrazyTvModeProxy CreateModeProxy()
        {
            AudioManager.Initialize(MUSIC_IDS);

            GuiManager guiManager = GuiManager.Singleton;
            guiManager.Initialize(true);
            guiManager.ScreenResolutionX = (int)Ogre.FramebufferWidth;
            guiManager.ScreenResolutionY = (int)Ogre.FramebufferHeight;
            guiManager.Cursor = new MadGuiCursor(MainForm);
            guiManager.Loc = Loc;
            guiManager.DoScissorTest = false;
            foreach (string filename in GuiHelper.materialFiles)
            {
                guiManager.CreateMaterialSchemesFromFile(filename);
            }
            MadGui.Constants.Init();
            NetworkTypeIdentification.InitializeFromAssembly(typeof(Game).Assembly);
            guiManager.DefaultTextScheme = guiManager.TextSchemes["mediumWhiteFont"];

            new PersonManager(Path.Combine("shared", "meshes"), Path.Combine("shared", "textures"), string.Empty, ".dds", Loc);
            SaveGameManager = new SaveGameManager();
            Scene = new Scene();

            CrazyTvModeProxy modeProxy = new CrazyTvModeProxy(GlobalFrameUpdate);
            ModeGame modeGame = new ModeGame(modeProxy);
            ModeEdit modeEdit = new ModeEdit(modeProxy);
            modeGame.InitScene(Scene);
            modeEdit.InitScene(Scene);
            modeProxy.AddMode(new ModeMenu(modeProxy));
            modeProxy.AddMode(modeGame);
            modeProxy.AddMode(modeEdit);
            modeProxy.AddMode(new ModeMenuInGame(modeProxy));
            modeProxy.AddMode(new ModePause(modeProxy));
            string particleScriptDirectory = Path.Combine(AppData.FullUserApplicationDataPath, PARTICLE_SCRIPT_DIRECTORY);
            Directory.CreateDirectory(particleScriptDirectory);
            modeProxy.AddMode(new ModeParticleEditor(modeProxy, Ogre, particleScriptDirectory));
            return modeProxy;
        }

        /// <summary>
        /// The main menu is entered once the mode proxy is known to the application, so the menu can
        /// reach every mode through it.
        /// </summary>
        protected override void OnModeProxyCreated()
        {
            base.OnModeProxyCreated();
            ModeProxy.SetMode<ModeMenu>();
        }

        /// <summary>
        /// Called every frame after the current mode: keeps the music going.
        /// </summary>
        private static void GlobalFrameUpdate(long time)
        {
            AudioManager.UpdateMusic();
        }

        /// <summary>
        /// A crash in the game loop offers the crash report form, with a screenshot of the last
        /// frame.
        /// </summary>
        protected override void OnGameLoopException(Exception e)
        {
            base.OnGameLoopException(e);
            byte[] screenshot = null;
            try
            {
                screenshot = BugReportRequest.EncodeScreenshot(Ogre.GetScreenShot());
            }
            catch (Exception ex)
            {
                Logging.Warn(ex, "No screenshot for the bug report");
            }
            using (var report = new BugReport(screenshot))
            {
                report.LongDesc = e.ToString();
                report.ShowDialog();
            }
        }

        protected override void OnDeinitializing()
        {
            if (gameState != null) LeaveGame(); else EndGame();
            if (Multiplayer != null)
            {
                Multiplayer.Dispose();
                Multiplayer = null;
            }
            base.OnDeinitializing();
        }

        /// <summary>
        /// The scene goes after the modes, whose cameras live in it.
        /// </summary>
        protected override void OnUnloadingResourceGroups()
        {
            if (Scene != null)
            {
                Scene.Dispose();
                Scene = null;
            }
            base.OnUnloadingResourceGroups();
        }

        protected override void OnClosing()
        {
            AudioManager.Dispose();
            base.OnClosing();
        }

        /// <summary>
        /// Sets the default post-processing (gamma correction from the options) on the main
        /// viewport, unless it is already there.
        /// </summary>
        public void EnsureDefaultCompositor()
        {
            if (Ogre.CompositorName == DEFAULT_COMPOSITOR)
            {
                return;
            }
            try
            {
                Ogre.SetCompositor(DEFAULT_COMPOSITOR, SetGamma, SetGamma);
            }
            catch (Exception e)
            {
                Logging.Warn("Compositor {0} not available: {1}", DEFAULT_COMPOSITOR, e);
            }
        }

        private void SetGamma(uint passId, Mogre.MaterialPtr material)
        {
            Mogre.Technique technique = material.GetBestTechnique();
            if (technique == null || technique.NumPasses == 0 || !technique.GetPass(0).HasFragmentProgram)
            {
                return;
            }
            technique.GetPass(0).GetFragmentProgramParameters().SetNamedConstant("gamma", AppData.Graphic_gamma);
        }

        /// <summary>
        /// Picks a random first and last name from the localization; combinations listed under
        /// "name_blacklist_*" are drawn again.
        /// </summary>
        public static void GetNonBlackListedName(Localization loc, string language, string firstNamePattern, string lastNamePattern, out string firstName, out string lastName)
        {
            var blackList = new HashSet<string>();
            foreach (string key in loc.GetAllKeys("name_blacklist_" + language + @"_\d+"))
            {
                blackList.Add(loc[key].Trim().ToLowerInvariant());
            }
            int tries = 0;
            do
            {
                firstName = loc.GetRandom(firstNamePattern);
                lastName = loc.GetRandom(lastNamePattern);
            }
            while (blackList.Contains((firstName + " " + lastName).ToLowerInvariant()) && ++tries < 100);
        }

        #endregion

        #region Starting and ending games

        /// <summary>
        /// Starts a single player game (custom, campaign or tutorial): the TV sequence plays and
        /// then loads the game.
        /// </summary>
        public void StartSingleplayerGame(GameSettings settings)
        {
            GameSettings.SetInstance(settings);
            // The TV sequence moves campaign settings on to the mission after theirs (the campaign
            // menu hands in the one before the chosen mission); a tutorial chosen in the menu
            // starts as it is.
            if (settings.IsTutorial)
            {
                RoomData.InitAllWalkableMeshes();
                CreateSinglePlayerGame(settings);
                ModeProxy.SetMode<ModeGame>();
                return;
            }
            ShowTvSequence(settings);
        }

        private void ShowTvSequence(GameSettings settings)
        {
            if (!ModeProxy.Exists<ModeTvSequence>())
            {
                ModeProxy.AddMode(new ModeTvSequence(ModeProxy));
            }
            ModeProxy.GetMode<ModeTvSequence>().Initialize(settings);
            ModeProxy.SetMode<ModeTvSequence>();
        }

        /// <summary>
        /// Creates the game on a local server and joins it as its only client.
        /// </summary>
        public void CreateSinglePlayerGame(GameSettings settings)
        {
            EndGame();
            GameSettings.SetInstance(settings);
            LocalServer server = new LocalServer();
            Server = server;
            server.CreateGame(settings);
            ConnectLocal(server);
        }

        /// <summary>
        /// Leaves the running game, its GUI too, and loads a saved game into a local server and joins it.
        /// </summary>
        public void LoadGame(string saveGameName)
        {
            LeaveGame();
            LocalServer server = new LocalServer();
            Server = server;
            server.LoadGame(saveGameName);
            ConnectLocal(server);
        }

        private void ConnectLocal(Server.Server server)
        {
            clientId = server.AddPlayer();
            fromServer = server.GetClientInStream(clientId);
            toServer = null;
            WaitForGameState();
        }

        /// <summary>
        /// The host's side of a network game: the game is created for the players of the lobby.
        /// </summary>
        public void StartMultiplayerServer(GameSettings settings)
        {
            EndGame();
            GameSettings.SetInstance(settings);
            NetworkServer server = new NetworkServer();
            Server = server;
            server.CreateNewGame(settings);
        }

        /// <summary>
        /// Joins the network game (the host's own one too) through the local network player.
        /// </summary>
        public void StartMultiplayerClient()
        {
            if (Server == null)
            {
                ModeMenu modeMenu = ModeProxy.GetMode<ModeMenu>();
                GameSettings.SetInstance(modeMenu.gameSettings);
            }
            Seltalia.Network.Player localPlayer = Multiplayer.LocalPlayer;
            clientId = localPlayer.UniqueId;
            fromServer = new PacketStreamReceiverNetwork(localPlayer, false);
            toServer = new PacketStreamOutNetwork(localPlayer, false);
            WaitForGameState();
            Multiplayer.Started();
        }

        /// <summary>
        /// Blocks until the server's first full game state has arrived and is applied.
        /// </summary>
        private void WaitForGameState()
        {
            clientInitialized = false;
            int waited = 0;
            while (!clientInitialized)
            {
                if (Multiplayer != null && Server == null)
                {
                    Multiplayer.Update();
                }
                ApplyPendingNetworkUpdates();
                if (clientInitialized)
                {
                    break;
                }
                if (waited > INITIALIZATION_TIMEOUT)
                {
                    throw new TimeoutException("No game state received from the server");
                }
                Thread.Sleep(10);
                waited += 10;
            }
            Scene.CurrentStation = gameState.Elevator.GetStation(Player.FloorLevel);
            // The game mode is entered with the game state; the TV sequence switches back to itself
            // without leaving it and hands over to it when its fade-in ends.
            ModeProxy.SetMode<ModeGame>();
        }

        /// <summary>
        /// Applies all packets the server sent since the last call: first the full game state, then
        /// the updates of each server frame.
        /// </summary>
        public void ApplyPendingNetworkUpdates()
        {
            if (fromServer == null)
            {
                return;
            }
            if (gameState != null)
            {
                GameState.Time.NotifyNetworkUpdateStart();
            }
            PacketStreamReceiver.InPacket? packet;
            // A local server's thread adds to this queue while it is read here, so each read is locked.
            while ((packet = ReadLocked(fromServer)) != null)
            {
                if (!clientInitialized)
                {
                    GameUpdateStreamer.ApplyClientInitialization(packet.Value.GetAsStream(true));
                    clientInitialized = true;
                    Dispatcher.Dispatch(new ClientReadyToGoMessage(clientId));
                }
                else
                {
                    GameUpdateStreamer.ApplyClientUpdate(gameState, packet.Value.GetAsStream(false));
                }
            }
        }

        private static PacketStreamReceiver.InPacket? ReadLocked(PacketStreamReceiver receiver)
        {
            lock (receiver)
                return receiver.ReadNextPackage();
        }

        /// <summary>
        /// Sends a serialized message to the server.
        /// </summary>
        public void SendToServer(byte[] buffer)
        {
            if (toServer != null)
            {
                toServer.WritePacket(buffer);
            }
            else if (Server != null)
            {
                // The server thread reads this queue.
                lock (Server.serverFromAllClients)
                    Server.serverFromAllClients.AddNewPacket(clientId, buffer);
            }
        }

        /// <summary>
        /// The server moved the local avatar to another floor: the scene shows that floor's station.
        /// </summary>
        public void NotifyFloorChanged(byte floorLevel)
        {
            if (Scene != null && gameState != null)
            {
                Scene.CurrentStation = gameState.Elevator.GetStation(floorLevel);
            }
        }

        /// <summary>
        /// Leaves a running game for the main menu (from the in-game menu or after a disconnect).
        /// </summary>
        public void BackToMainMenu()
        {
            if (Server != null || fromServer != null)
            {
                try
                {
                    Dispatcher.Dispatch(new ExitGameMessage(false));
                }
                catch (Exception e)
                {
                    Logging.Warn(e);
                }
            }
            QuitToMainMenu();
        }

        /// <summary>
        /// Ends the game and shows the main menu.
        /// </summary>
        public void QuitToMainMenu()
        {
            LeaveGame();
            if (Multiplayer != null)
            {
                Multiplayer.Dispose();
                Multiplayer = null;
            }
            ModeProxy.SetMode<ModeMenu>();
        }

        /// <summary>
        /// Ends the game and plays the TV sequence to the mission after it.
        /// </summary>
        public void QuitToMissionSequence(GameSettings settings)
        {
            MogreHelper.TakeSnapshot(ModeTvSequence.DYNAMIC_TEXTURE_NAME, Ogre.Camera, new System.Drawing.Size((int)Ogre.FramebufferWidth, (int)Ogre.FramebufferHeight));
            LeaveGame();
            ShowTvSequence(settings);
        }

        private void LeaveGame()
        {
            ModeGame modeGame = ClientMain.ModeGame;
            if (modeGame != null)
            {
                modeGame.QuitGame();
                modeGame.DisposeGui();
            }
            EndGame();
        }

        /// <summary>
        /// Stops the server and drops the client's game state and its timed calls (day end and others).
        /// </summary>
        private void EndGame()
        {
            if (Server != null)
            {
                Server.Exit();
                Server.Dispose();
                Server = null;
            }
            fromServer = null;
            toServer = null;
            clientInitialized = false;
            if (Scene != null)
            {
                Scene.Clear();
            }
            if (gameState != null)
            {
                // Its objects reach the game through Game.Instance while they are disposed.
                gameState.Dispose();
                gameState = null;
            }
            GameState.LocalUpdater.Updater.ClearLocal();
            GameUpdateStreamer.Reset();
        }

        #endregion
    }
}
