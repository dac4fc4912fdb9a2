using System;
using System.Collections.Generic;
using System.IO;
using Seltalia.Audio;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Util;
using Seltalia.Util.Configuration;
using Seltalia.Util.IO;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.Client {
	/// <summary>
	/// This class simply wraps the AudioManager.
	/// The class offers some comodity methods for easier access 
	/// to commonly used actions (playing stuff).
	/// </summary>
	public static class AudioManager {
		private const string AUDIO_BASE_PATH = "audio";

		private const string FILENAME = "filename";
		private const string VOLUME = "volume";
		private const string AUDIO_ID = "audio_id";

		private const string LOC_AUDIO_BASE_PATH = "localization";
		private const string LOC_SPEECH_PATH = AUDIO_BASE_PATH + "/speech";

		private static Table soundMapping;

		private static ISound music;
		private static string[] musicIds;

		private static int currentMusicId = 0;
		private static AudioDomain audioDomain;

		/// <summary>
		/// Accessor to check if anything with Audio went wrong.
		/// </summary>
		public static bool Initialized { get; private set; }

		/// <summary>
		/// Tries to initialize the AudioManager with some background music.
		/// In case some exception gets thrown audio is disabled.
		/// </summary>
		/// <param name="musicIds">The IDs of the music tracks. If there are more than one ID a random one is chosen.</param>
		public static void Initialize( params string[] musicIds ) {
			// Returns early when already initialized or when audio is disabled in settings,
			// leaving Initialized unchanged.
			if ( Initialized || ! ClientMain.AppData.Audio_enabled ) {
				return;
			}

			AudioManager.musicIds = musicIds;
			// Start at the last ID; UpdateMusic picks a random one anyway before playing.
			currentMusicId = musicIds.Length-1;

			try {
				// If the mapping table fails to load, audio stays uninitialized and every Play
				// method returns null.
				soundMapping = Table.LoadTable(Path.Combine(AUDIO_BASE_PATH, "audio.csv"));
			} catch ( Exception e ) {
				Logging.Error(e);
				return;
			}

			bool success = false;
			try {
				success = Seltalia.Audio.AudioManager.TryInitialize(ClientMain.MainForm.Handle, new VolumeController(), Path.Combine(
					AUDIO_BASE_PATH, "audio.csv"), 1);
			} catch ( Exception e ) {
				Logging.Error(e);
			}
			if ( success ) {
				// The music category is not registered here, though GetCategoryVolume answers for
				// it.
				Seltalia.Audio.AudioManager.RegisterCategory("effect");
				Seltalia.Audio.AudioManager.RegisterCategory("ambient");
				Seltalia.Audio.AudioManager.RegisterCategory("tv");
				audioDomain = Seltalia.Audio.AudioManager.CreateAudioDomain();
			}
			// Success alone is not enough; Initialized also needs a created audio domain.
			Initialized = audioDomain != null;
		}

		/// <summary>
		/// Stops audio and unloads all sounds.
		/// </summary>
		public static void Dispose() {
			Initialized = false;
			Seltalia.Audio.AudioManager.Deinitialize();
			audioDomain = null;
		}

		/// <summary>
		/// Plays the audio of a filmlet in the multiplayer tv station.
		/// </summary>
		/// <param name="tvId">The filmlet id</param>
		/// <returns>A handle for the sound, null if audio is disabled</returns>
		public static ISound PlayTvEx( string tvId ) {
			if ( !Initialized ) {
				return null;
			}
			try {
				return audioDomain.Play("filmlet_" + tvId, null, "tv");
			} catch ( Exception e ) {
				Logging.Error(e);
				return null;
			}
		}
		
		public static IList<string> GetVariantIds(string filmletId, byte characterId) {
			try {
				if (! Initialized) 
					return null;

				var list = new List<string>();
				// Keys have the form voice_<filmlet>_character<id>_<variant>; for filmlet "a1" and
				// character 3, the entry "voice_a1_character3_x" gives "x".
				var prefix = "voice_" + filmletId + "_character" + characterId + "_";

				foreach (var entry in soundMapping.GetColumnStringsEx(AUDIO_ID)) {
					if (entry.StartsWith(prefix))
						list.Add(entry.Substring(prefix.Length));
				}

				return list;

			}catch (Exception e) {
				Logging.Error("AudioManager::GetVariantIds fails for filmlet {0}, character {1}:\r\n{2}", filmletId, characterId, e);
				return null;
			}
		}

		/// <summary>
		/// Plays the voice of a character girl in the dialogue menu.
		/// </summary>
		/// <param name="filmletId">The id of the story answered to</param>
		/// <param name="characterId">the character speaking</param>
		/// <param name="variantId">The id of the chosen answer</param>
		/// <returns>A handle for the sound, null if audio is disabled</returns>
		public static ISound PlayVoice(string filmletId, byte characterId, string variantId) {
			if (! Initialized) {
				return null;
			}
			try {
				return audioDomain.Play("voice_" + filmletId + "_character" + characterId + "_" + variantId, null, "tv");
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Plays a looped game audio effect ( footsteps, television humm )
		/// </summary>
		/// <param name="effectId">The effect to play</param>
		/// <returns>A handle for the sound, null if audio is disabled</returns>
		public static ISound PlayLoopedEffectEx( string effectId ) {
			if ( !Initialized ) {
				return null;
			}
			try {
				// Passing true loops the sound; the caller owns the handle and must stop it.
				return audioDomain.Play("fx_" + effectId, true ,"effect");
			} catch ( Exception e ) {
				Logging.Error(e);
				return null;
			}
		}

		/// <summary>
		/// Plays a single game effect ( Satellite broken, channel change )
		/// </summary>
		/// <param name="effectId">The audio id of the effect to use</param>
		public static void PlayEffect( string effectId ) {
			if ( !Initialized ) {
				return;
			}
			try {
				ISound sound = audioDomain.Play("fx_" + effectId, "effect");
				// One-shot effects dispose themselves, so no handle is returned.
				if ( sound != null ) sound.DisposeOnFinished = true;
			} catch ( Exception e ) {
				Logging.Error(e);
			}
		}

		/// <summary>
		/// Plays and synche a single game effect to a single player.
		/// </summary>
		/// <param name="effectId">The audio id of the effect to use</param>
		/// <param name="player">The player to play the effect for</param>
		public static void PlayEffect( string effectId, Player player ) {
			PlayEffect(effectId, new System.Collections.ObjectModel.ReadOnlyCollection<Player>(new List<Player> {player}));
		}

		/// <summary>
		/// Plays and synchronizes a single game effect to all players of a specific station.
		/// </summary>
		/// <param name="effectId">The audio id of the effect to use</param>
		/// <param name="station">The station containing all the players to play and syncronize the effect to</param>
		public static void PlayEffect( string effectId, Station station ) {
			PlayEffect(effectId, station.Players);
		}

		/// <summary>
		/// Plays and synchronizes a single game effect to a list of players of a specific station.
		/// </summary> 
		/// <param name="effectId">The audio id of the effect to use</param>
		/// <param name="players">The list of player to play the effect for</param>
		public static void PlayEffect( string effectId, System.Collections.ObjectModel.ReadOnlyCollection<Player> players ) {
			// Sends a network message to the given players instead of playing locally; it works
			// even when local audio is off.
			PlaySoundEffectMessage message = new PlaySoundEffectMessage(effectId);
			Game.Instance.SendMultipleAddressMessage(players, message);
		}
		
		/// <summary>
		/// Plays a single game effect ( background music in offices, atmo sounds in city )
		/// </summary>
		/// <param name="atmoId">The audio id of the effect to use</param>
		public static ISound PlayAmbient( string atmoId, float volume ) {
			if (!Initialized) {
				return null;
			}
			try {
				ISound sound = audioDomain.Play("ambient_" + atmoId, null ,"ambient", volume);
				if (sound == null)
					return null;
				// Starts at a random point so repeated ambience does not always begin the same
				// way. The length is capped at int.MaxValue to fit the Random bound.
				sound.Position = Seltalia.Util.Random.Next(0,(int)Math.Min(int.MaxValue,sound.Length));
				sound.Play();
				return sound;
			} catch ( Exception e ) {
				Logging.Error(e);
			}
			return null;
		}

		/// <summary>
		/// Plays a single game effect ( background music in offices, atmo sounds in city )
		/// </summary>
		/// <param name="musicId">The audio id of the effect to use</param>
		private static ISound PlayMusic( string musicId ) {
			if ( !Initialized ) {
				return null;
			}
			try {
				return audioDomain.Play("music_" + musicId, false, "music", 1f);
			} catch ( Exception e ) {
				Logging.Error(e);
			}
			return null;
		}
		
		/// <summary>
		/// Plays an audio sound that is mapped to an id 
		/// </summary>
		/// <param name="audioId">The audio id of the sound to use</param>
		/// <returns>The handle of the sound or null if audio is disabled</returns>
		public static ISound PlayCutSceneAudio( string audioId ) {
			if ( !Initialized ) {
				return null;
			}
			try {
				// Path has the form localization/<language>/audio/speech/<audioId>.
				string fullName = Path.Combine(Path.Combine(LOC_AUDIO_BASE_PATH, ClientMain.AppData.Misc_language), 
					Path.Combine(LOC_SPEECH_PATH, audioId) );
				return audioDomain.PlayPath(audioId, 1u, "effect", 1f, false, 1f, fullName);
			} catch ( Exception e ) {
				Logging.Error(e);
			}
			return null;
		}
		
		/// <summary>
		/// Plays an audio sound that is mapped to an id 
		/// </summary>
		/// <param name="audioId">The audio id of the sound to use</param>
		/// <param name="looped">Bool if the sound should be looped</param>
		/// <returns>The handle of the sound or null if audio is disabled</returns>
		public static ISound PlayCutSceneIntroAudio( string audioId, bool looped) {
			if ( !Initialized ) {
				return null;
			}
			try {
				return audioDomain.Play(audioId, looped:looped, category:"effect");
			} catch ( Exception e ) {
				Logging.Error(e);
			}
			return null;
		}

		/// <summary>
		/// If this is false, the AudioManager will not play new sounds. It won't stop
		/// looped sounds that are already playing, but it will also not start new looped sounds.
		/// </summary>
		public static bool MusicCanStart { get; set; }

		/// <summary>
		/// Is supposed to be called every frame.
		/// </summary>
		public static void UpdateMusic() {
			if ( !Initialized || !MusicCanStart ) {
				return;
			}
			if ( audioDomain == null ) {
				return;
			}
			try {
				// A finished track is muted and paused before Dispose, with errors ignored, so it
				// cannot be heard again.
				if ( music != null ) {
					if ( music.Playing ) {
						return;
					}
					// Dispose the finished music sound	
					try {
						music.Volume = 0;
						music.Pause();
					} catch ( Exception ) { // Silently ignore 
					}
					music.Dispose();
					music = null;
				}
				// Picks at random each time, so the same track can play twice in a row. An empty
				// ID array would throw here, and the error is only logged.
				currentMusicId = Seltalia.Util.Random.Next(musicIds.Length);
				music = PlayMusic(musicIds[currentMusicId]);
			} catch ( Exception e ) {
				Logging.Error(e);
			}
		}

		private class VolumeController : IVolumeController {

			public VolumeController() {
				// Any volume change in the config makes the library recompute every category
				// volume.
				ClientMain.App.Config.AddDataChangedEventHandler("Audio.Volume.music", Seltalia.Audio.AudioManager.UpdateCategoryVolumes);
				ClientMain.App.Config.AddDataChangedEventHandler("Audio.Volume.effect", Seltalia.Audio.AudioManager.UpdateCategoryVolumes);
				ClientMain.App.Config.AddDataChangedEventHandler("Audio.Volume.tv", Seltalia.Audio.AudioManager.UpdateCategoryVolumes);
				ClientMain.App.Config.AddDataChangedEventHandler("Audio.Volume.ambient", Seltalia.Audio.AudioManager.UpdateCategoryVolumes);
				ClientMain.App.Config.AddDataChangedEventHandler("Audio.Volume.master", Seltalia.Audio.AudioManager.UpdateCategoryVolumes);
			}

			~VolumeController() {
				
			}
			public float GetMasterVolume() {
				return ClientMain.AppData.Audio_Volume_master;
			}

			public float GetCategoryVolume(string category) {
				switch ( category ) {
						case "music":
						return ClientMain.AppData.Audio_Volume_music;
						case "effect":
						return ClientMain.AppData.Audio_Volume_effect;
						case "tv":
						return ClientMain.AppData.Audio_Volume_tv;
						case "ambient":
						return ClientMain.AppData.Audio_Volume_ambient;
				}
				// Unknown categories play at full category volume.
				return 1;
			}
		}
	}
}
