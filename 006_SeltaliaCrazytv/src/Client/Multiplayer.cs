using System;
using System.Collections.Generic;
using Seltalia.Network;
using Miyagi.Controls;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Player = Seltalia.Network.Player;
namespace Seltalia.Crazytv.Client {
	/// <summary>
	/// A Multiplayer controller, which handles all actions due to signing in a user and initializing a session for
	/// either an internet game.
	/// <seealso cref="Seltalia.Network.Network"/> 
	/// </summary>
	public class Multiplayer {
		/// <summary>Toggles between internet game</summary>
		private const bool INTERNET = true;
		
		/// <summary>Back reference to the menu mode</summary>
		private ModeMenu modeMenu;
		
		/// <summary>Network abstraction layer</summary>
		private Seltalia.Network.Network network = null;
		
		/// <summary>
		/// Set once the network API reports ready; after that, cancelling the init dialog no longer
		/// cancels game creation.
		/// </summary>
		private bool networkApiConnected;
		/// <summary>Wrapper for a dialog element that is showing info about what is going on in the multiplayer module.</summary>
		private MessageBoxDialog dialog;
		// Holds last known location in menu
		private BaseControl menu;
		/// <summary>
		/// Actions queued here run on the thread that calls Update, so handlers raised on the API
		/// thread can touch the GUI safely. Access is always under a lock on the list itself.
		/// </summary>
		private readonly LinkedList<Action> guiTransitionList;
		private bool gameCreationInitialized = false;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="modeMenu">Back reference to the creation for communication</param>
		public Multiplayer( ModeMenu modeMenu, BaseControl menu ) {
			this.modeMenu = modeMenu;
			network = new SteamNetwork();
			guiTransitionList = new LinkedList<Action>();
			Init( menu );
		}

		/// <summary>
		/// Shows the server list, registers the network event handlers and initializes the Steam network.
		/// </summary>
		/// <param name="menu"></param>
		private void Init( BaseControl menu ) {
			this.menu = menu;
			// Initialize everything for steam here
			modeMenu.ShowPopupInMenu(ServerPopup.CreatePopup("server list popup"), menu);
			ShowWaitDialog("multiplayer_init_network", cancelInit);
			network.PrintDebug += PrintDebug;
			network.NetworkApiReady += OnNetworkApiReady;
			network.ShouldAcceptPlayer += ShouldAcceptPlayer;
			network.PlayerAccepted += OnPlayerAccepted;
			network.PlayerDenied += OnPlayerDenied;
			network.PlayerKicked += OnPlayerKick;
			network.PlayerLeftPending += OnPlayerLeftPending;
			network.PlayerLeft += OnPlayerLeft;
			network.SessionCreated += OnSessionCreated;
			network.SessionJoined += OnSessionJoined;
			network.SessionRejected += OnSessionRejected;
			network.SessionListChanged += OnSessionListChanged;
			network.SessionJoinTimeout += OnSessionJoinTimeout;
			network.SessionLeft += OnSessionLeft;

			// On failure the handlers above stay registered and no sign-in happens; the dialog
			// shown lets the user back out through cancelInit.
			if ( !network.Init() ) {
				Logging.Error( "Steam could not be initialized" );
				// The cast holds because the constructor always assigns a SteamNetwork.
				switch ( ( ( SteamNetwork ) network ).InitResult ) {
					case SteamNetwork.SteamInitResult.STEAM_FILE_CORRELATION_ERROR:
					case SteamNetwork.SteamInitResult.STEAM_NOT_AVAILABLE:
					{
						ShowWaitDialog("steam_guide", cancelInit);
						return;
					}
					default:
					{
						ShowWaitDialog("multiplayer_init_network_failed", cancelInit);
						return;
					}
				}
			}
			else {
				network.SignIn();
			}
		}

		// Expose Properties of network to be less coupled.
		public bool IsServer {
			get { return network.IsServer; }
		}

		public Player LocalPlayer {
			get { return network.LocalPlayer; }
		}

		public GameMode HostGamemode {
			get { return network.HostSession.GameMode; }
		}
		
		public Player GetPlayerByUniqueID(ulong uniqueID) {
			return network.GetPlayerByUniqueID(uniqueID);
		}

		/// <summary>Method called, when Game Creation begins ( User clicks Game Creation Button )
		/// Clears creation and handles unload</summary>
		public void Starting() {
			// From here on modeMenu is null, so any handler that still dereferences it after
			// Starting will throw.
			modeMenu = null;
			network.Starting();
		}

		/// <summary>
		/// Method called, when a real Start is initiated.
		/// <seealso cref="Multiplayer.Starting"/>
		/// </summary>
		public void Started() {
			network.Started();
		}

		public void SessionUpdate(GameMode gameMode) {
			network.SessionUpdate(gameMode);
		}

		public void ForEachPlayer(Action<Player> action) {
			// Locks the same list instance as network.AllPlayers by way of the application's
			// Multiplayer, so callers iterate while other lockers on that list wait.
			lock ( ClientMain.App.Multiplayer.network.AllPlayers ) {
				network.AllPlayers.ForEach(action);
			}
		}

		/// <summary>
		/// Cleanup. Frees resources. 
		/// Should be called upon returning to Start-Menu to avoid duplicate handlers.
		/// </summary>
		public void Dispose() {
			RemoveDialog();
			lock ( guiTransitionList ) {
				guiTransitionList.Clear();
			}
			// Guarded because Dispose may run twice; the second call finds network already null
			// and only clears dialogs and the queue.
			if ( network != null ) {
				lock ( network ) {
					network.Dispose();
					network = null;
				}
			}
		}

		/// <summary>
		/// Update
		/// </summary>
		public void Update() {
			// Network events raised inside network.Update may queue transitions, which then run in
			// the same call below.
			if ( network != null ) {
				lock ( network ) {
					network.Update();
				}
			}
			lock ( guiTransitionList ) {
				// Each transition is removed before it runs, so one that queues another is picked
				// up in the same loop. They run while the lock is held, so AddTransition from
				// another thread waits until the whole queue is drained.
				while ( guiTransitionList.Count > 0 ) {
					Action transition = guiTransitionList.First.Value;
					guiTransitionList.RemoveFirst();
					transition();
				}
			}
		}

		/// <summary>
		/// Handler for the host game button event ( general multiplayer menu ).
		/// Creates a Session with all the information provided through the host game GUI.
		/// </summary>
		public void hostGame() {
			CheckServerConnection();
			ShowWaitDialog("multiplayer_creating_server", cancelHostGame);
			// The last two arguments are 8 and false, a fixed game mode regardless of what the
			// host GUI holds.
			network.SessionCreate(true, new GameMode("mudtv", "Name of server", "Description of server", "Name of map", 
				"Mode", 8, false));
		}

		/// <summary>
		/// Joins a specific game/session, if it is possible at this time.
		/// </summary>
		/// <param name="session">The session to join</param>
		public void joinGame( Session session ) {
			ShowWaitDialog("multiplayer_joining_server", cancelJoinGame);
			network.SessionJoin(session, Seltalia.Network.Network.defaultTimeout);
		}

		/// <summary>
		/// Forces the application to refresh the serverlist tab within multiplayer
		/// </summary>
		public void refreshServerList() {
			// An empty filter with zero and false is passed for every session search.
			network.SessionSearch(true, new GameModeFilter("", "", "", "", "", 0, false));
		}

		public void ShowWaitDialog( string key, Action cancelAction ) {
			// Built and shown later on the main thread; any current dialog is removed first so
			// only one wait dialog exists at a time.
			Action action = () => {
				RemoveDialog();
				dialog = new MessageBoxDialog(modeMenu.CurrentPopup.Name + "_waitDialog", key, false, true) {
					Owner = (Form)modeMenu.CurrentPopup
				};
				dialog.DialogResultChanged += ( sender, e ) => { 
					// The cancel action runs only when the dialog result is OK and an action was
					// given.
					if ( ( sender as MessageBoxDialog).DialogResult == DialogResult.OK && cancelAction != null ) {
						cancelAction();
					}
					if ( dialog != null ) {
						dialog.Dispose();
					}
					dialog = null;
				};
				dialog.ShowDialog();
			};
			AddTransition(action);
		}
		
		public void GameCreationIsInitialized(){
			// The dialog is removed only on the first call; later calls do nothing until a new
			// Multiplayer is created.
			if(!gameCreationInitialized){
				gameCreationInitialized = true;
				RemoveDialog();
			}
		}

		/// <summary>
		/// Adds an event to the queue witing to be executed by the main thread.
		/// </summary>
		/// <param name="transition">The queued event</param>
		private void AddTransition( Action transition ) {
			lock ( guiTransitionList ) {
				guiTransitionList.AddLast(transition);
			}
		}

		/// <summary>
		/// Removes the possibly active dialog
		/// </summary>
		private void RemoveDialog() {
			if ( dialog != null ) {
				dialog.Close();
				// Checked again because Close can raise DialogResultChanged, whose handler
				// disposes the dialog and sets the field to null.
				if ( dialog != null ) {
					( ( BaseControl ) dialog ).Dispose();
					dialog = null;
				}
			}
		}

		/// <summary>
		/// Called when a initialization of the multiplayer module is aborted.
		/// Stops the network initialization and check if the application is still running.
		/// If not it closes itself again.
		/// </summary>
		private void cancelInit() {
			// Once the API is connected, cancelling only closes the dialog and keeps the menu
			// open.
			if ( networkApiConnected ) {
				return;
			}
			modeMenu.CancelGameCreation();
		}

		/// <summary>
		/// Aborts the hosting process of a new multiplayer match.
		/// If the match has not yet began it closes itself again to the main screen.
		/// </summary>
		private void cancelHostGame() {
			// Once the room exists, cancelling the wait dialog leaves the hosted game in place.
			if ( network.CurrentState == Seltalia.Network.Network.State.ROOM_CREATED ) {
				return;		
			}
			modeMenu.CancelGameCreation(true);
		}

		/// <summary>
		/// Aborts the joining process for a multiplayer match.
		/// If the match has not yet began it closes itself again to the main screen.
		/// </summary>
		private void cancelJoinGame() {
			if ( network.CurrentState == Seltalia.Network.Network.State.ROOM_CREATED ) {
				return;
			}
			modeMenu.CancelGameCreation(true);
		}

		private void CheckServerConnection() {
		}

		/// <summary>
		/// Finds an open slot in the multiplayer creation
		/// </summary>
		/// <returns>The index of an open slot within the @ GameSetings </returns>
		private int FindOpenSlot() {
			// Returns the first slot of type none, or -1 when every slot is taken.
			for ( int i = 0; i < modeMenu.hostGameSettings.PlayerSlots.Length; i++ ) {
				if ( modeMenu.hostGameSettings.PlayerSlots[i].PlayerSlotType == GameSettings.PlayerSlotType.none ) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// MP-friendly method, filling a specific slot in the GameSettings.
		/// </summary>
		/// <param name="slotIndex">The slot to be filled</param>
		/// <param name="player">The player to be assigned to the slot</param>
		private void FillSlot( int slotIndex, Player player ) {
			modeMenu.hostGameSettings.PlayerSlots[slotIndex].PlayerSlotType = GameSettings.PlayerSlotType.human;
			modeMenu.hostGameSettings.PlayerSlots[slotIndex].PlayerName = player.getNameFromAPI();
			modeMenu.hostGameSettings.PlayerSlots[slotIndex].UniquePlayerID = player.UniqueId;
			modeMenu.hostGameSettings.PlayerSlots[slotIndex].StationLogo = "Blank_Icon";
			// With a password set, only slot 0 counts as already verified; for example, a joiner
			// in slot 2 starts with passwordCorrect false.
			modeMenu.hostGameSettings.PlayerSlots[slotIndex].passwordCorrect = modeMenu.hostGameSettings.PasswordProtected ? slotIndex == 0 : true;
			modeMenu.SetLogoAndName();
			modeMenu.broadcastSettings(modeMenu.hostGameSettings);
		}

		private void VacateSlot( Player player ) {
			// A player without a slot only refreshes the server info, and nothing is broadcast.
			int slotIndex = modeMenu.hostGameSettings.GetAssignedSlot(player.UniqueId);
			if ( slotIndex != -1 ) {
				modeMenu.hostGameSettings.PlayerSlots[slotIndex].Empty();
				modeMenu.broadcastSettings(modeMenu.hostGameSettings);
			}
			modeMenu.setServerInfo();
		}

		/// <summary>
		/// Removes a player from a running game.
		/// SERVER SIDE
		/// </summary>
		/// <param name="playerLeft"></param>
		private void RemovePlayerFromRunningGame( Player playerLeft ) {
			SendStatusMessage("player_left", playerLeft);
			( ( Crazytv.Server.NetworkServer ) ClientMain.App.Server ).RemovePlayer( playerLeft );
			// The players left behind pause until the lost one rejoins (DisconnectedMessage).
			foreach ( Station station in ClientMain.App.gameState.Stations ) {
				foreach ( Crazytv.GameState.Player gamePlayer in station.Players ) {
					Game.Instance.ServerToClientMessageDispatcher.Dispatch(new GameActions.ServerToClient.MessageHeader(gamePlayer.ObjectId, new GameActions.ServerToClient.DisconnectedMessage()));
				}
			}
		}

		private void SendStatusMessage( string key, Player player ) {
			// The localized text must hold a {0} placeholder, which receives the player's name.
			string statusMessage = string.Format(ClientMain.App.Loc[key], player.getNameFromAPI());
			foreach ( Station station in ClientMain.App.gameState.Stations ) {
				foreach ( Crazytv.GameState.Player gamePlayer in station.Players ) {
					Game.Instance.ServerToClientMessageDispatcher.Dispatch(new GameActions.ServerToClient.MessageHeader(gamePlayer.ObjectId,
						new GameActions.ServerToClient.StatusMessage(statusMessage)));
				}
			}
		}

		/// <summary>
		/// DEBUG
		/// </summary>
		/// <param name="msg"></param>
		private void PrintDebug(string msg) {
		}

		/// <summary>
		/// This is called from the API thread, and
		/// therefore does not always happen in the same thread as Update.
		/// </summary>
		private void OnNetworkApiReady() {
			networkApiConnected = true;
			// Runs on the API thread, so the dialog is removed through the queue and not directly.
			AddTransition(RemoveDialog);
			refreshServerList();
		}

		/// <summary>
		/// Event handler for the change of available lobbies within the serverbrowser.
		/// Updates the display within the serverbrowser popup
		/// </summary>
		/// <param name="sessionList">The new list of current available lobbies</param>
		private void OnSessionListChanged( List<Session> sessionList ) {
			// Only the server popup shows sessions; events that arrive in any other popup or after
			// Starting are dropped.
			if ( modeMenu != null && modeMenu.CurrentPopup is ServerPopup ) {
				( (ServerPopup)modeMenu.CurrentPopup ).RefreshSessions(ClientMain.App.Multiplayer.network.Sessions);
			}
		}

		private void OnSessionCreated( Session session ) {

		}

		/// <summary>
		/// Event handler on joining a session/lobby as a user client.
		/// </summary>
		/// <param name="session">The session joined</param>
		/// <param name="player">Representation of self (authenticated user)user/p</param>
		/// <param name="reason">The acceptance status</param>
		private void OnSessionJoined( Session session, Player player, AcceptStatus reason ) {
			Action action = () => {
				RemoveDialog();
				if ( reason == AcceptStatus.OK ) {
					Popup gameCreationPopup = GameCreationPopup.CreatePopup("menu main popup", true);
					modeMenu.ShowPopupInMenu(gameCreationPopup, menu);
				}
			};
			AddTransition(action);
			// The popup change is deferred, but the branches below run at once on the calling
			// thread.
			if ( ClientMain.App.Multiplayer.network.IsServer ) {
				modeMenu.setServerInfo();
			}else {
				// A rejoining client skips the password step and rejoins the running game.
				if ( reason == AcceptStatus.REJOINED ) {
					modeMenu.OnRejoinAllowed();
				}
				else {
					ShowWaitDialog("mode_waiting", () => modeMenu.CancelGameCreation(true));
					modeMenu.sendPasswordToServer(modeMenu.gameSettings.Password);
				}
			}
		}

		/// <summary>
		/// Event handler on timeout
		/// </summary>
		private void OnSessionJoinTimeout() {
			ShowWaitDialog("multiplayer_init_timeout", cancelJoinGame);
		}

		/// <summary>
		/// evnet handler on rejecting a user to joinging a specific server ( usually password )
		/// </summary>
		/// <param name="session">The session the user tried to join</param>
		/// <param name="player">Reference to the user calling</param>
		/// <param name="reason">The reason for the rejection</param>
		private void OnSessionRejected( Session session, Player player, AcceptStatus reason ) {
			// Reasons other than GAME_STARTED and GAME_FULL show no dialog, so the joining wait
			// dialog stays open.
			switch ( reason ) {
				case AcceptStatus.GAME_STARTED: {
						ShowWaitDialog("feedback_text_43", () => modeMenu.CancelGameCreation(true));
						break;
					}
				case AcceptStatus.GAME_FULL: {
						ShowWaitDialog("feedback_text_45", () => modeMenu.CancelGameCreation(true));
						break;
					}
			}
		}

		private void OnSessionLeft( bool error ) {
			ClientPlayerLeft(error);
		}

		private void ClientPlayerLeft( bool error ) {
			// Outside the running game the lobby dialog returns to the menu; inside it, the
			// disconnect dialog goes back to the main menu.
			if ( !ClientMain.ModeProxy.Exists<ModeGame>() ) {
				ShowWaitDialog("disconnect_playerleft_player", () => modeMenu.CancelGameCreation(true));
			}else{
				AddTransition(ShowDisconnectedDialog);	
			}
		}

		/// <summary>
		/// Checks if the user representation can join the current running game.
		/// Validates if a user should be allowed to enter the lobby @ waiting for enough players.
		/// </summary>
		/// <param name="playerToCheck">The user identification to check</param>
		/// <returns>Validation result as an enum</returns>
		private AcceptStatus ShouldAcceptPlayer( Player playerToCheck ) {
			// Order matters: the checks for a started or paused game come before the slot check,
			// so only lost players get back in while paused.
			if ( network.CurrentState == Seltalia.Network.Network.State.DENYING_CONNECTIONS ) {
				return AcceptStatus.GAME_STARTED;
			}
			if ( network.CurrentState == Seltalia.Network.Network.State.SERVER_PAUSED ) {
				if ( ( ( Crazytv.Server.NetworkServer ) ClientMain.App.Server ).IsLostPlayer(playerToCheck.UniqueId) ) {
					return AcceptStatus.REJOINED;
				}
				return AcceptStatus.GAME_STARTED;
			}
			if ( network.CurrentState != Seltalia.Network.Network.State.ROOM_CREATED ) {
				return AcceptStatus.NOT_ACCEPTED;
			}
			// Checked here so that OnPlayerAccepted finds a free slot for an accepted
			// non-rejoining player.
			if ( FindOpenSlot() < 0 ) {
				return AcceptStatus.GAME_FULL;
			}
			return AcceptStatus.OK;
		}

		/// <summary>
		/// Handler for event called after a player was accepted to
		///  join the serer ( and signals the acceptance )
		/// </summary>
		/// <param name="playerAccepted"></param>
		/// <param name="reason"></param>
		private void OnPlayerAccepted( Player playerAccepted, AcceptStatus reason, List<Player> allPlayers ) {
			if ( reason == AcceptStatus.REJOINED ) {
				// The status message goes out only when the server confirms the rejoin.
				if ( ( ( Crazytv.Server.NetworkServer ) ClientMain.App.Server ).RejoinPlayer(playerAccepted) ) {
					SendStatusMessage("player_rejoined", playerAccepted);
				}
			}else {
				// Relies on ShouldAcceptPlayer having found a slot; a -1 here would make FillSlot
				// index out of range.
				int slotIndex = FindOpenSlot();
				FillSlot(slotIndex, playerAccepted);
			}
		}

		private void OnPlayerDenied( Player playerDenied, AcceptStatus reason, List<Player> allPlayers ) {
			
		}

		private void OnPlayerKick( Player playerKick, List<Player> allPlayers ) {
			
		}

		private void OnPlayerLeftPending( Player playerLeftPending, List<Player> allPlayers, bool error ) {
			
		}

		private void OnPlayerLeft( Player playerLeft, List<Player> allPlayers, bool error ) {
			ServerPlayerLeft(playerLeft, error);
		}

		private void ServerPlayerLeft( Player playerLeft, bool error ) {
			// With a running server the player is removed from the game, but only on a clean
			// leave; without one, the player is still in the lobby and only the slot is freed.
			if ( ClientMain.App.Server != null ) {
				if ( !error ) {
					RemovePlayerFromRunningGame(playerLeft);
				}
			}else {
				// Free his slot for other players
				VacateSlot(playerLeft);
			}
		}

		private static void ShowSafeDialog( string key, Action action ) {
			GuiManager.Singleton.CleanupState();
			// In game, the PDA owns the dialog if present, otherwise the current popup; with no
			// owner the action runs at once without asking.
			Form owner = ClientMain.App.ModeProxy.CurrentMode is ModeGame ? 
				( ClientMain.ModeGame.Pda == null ? ClientMain.ModeGame.CurrentPopup : ClientMain.ModeGame.Pda ) : null;
			if ( owner == null ) {
				// In game without a form to own the dialog (no PDA yet), the disconnect popup
				// tells the player instead.
				if ( ClientMain.App.ModeProxy.CurrentMode is ModeGame ) {
					ClientMain.ModeGame.ShowPopup(DisconnectedPopup.CreatePopup("disconnected popup", key == "disconnect_connection_lost"));
					return;
				}
				action();
				return;
			}
			FeedbackDialog.Show(owner, "Disconnect", key, action);
		}


		public static void ShowDisconnectedDialog() {
			ShowSafeDialog("disconnect_connection_lost", ClientMain.App.BackToMainMenu);
		}
		
		public static void ShowPlayerLeftForServer() {
			Action action = () => {
				// Unpauses the server before telling clients to resume the game.
				ClientMain.App.Server.Paused = false;
				Dispatcher.Dispatch(new ResumeDisconnectedGameMessage());
			};
			ShowSafeDialog("disconnect_playerleft_server", action);
		}

		public static void ShowPlayerLeftForPlayer() {
			ShowSafeDialog("disconnect_playerleft_player", ClientMain.App.BackToMainMenu);
		}

		public static void ShowWaitingForStart() {
			ShowSafeDialog("mode_waiting", ClientMain.App.BackToMainMenu);
		}
	}
}
