/*
 * Drives one animated film scene loaded from an ASE export and its companion text meta file, in
 * either studio or mini-TV mode. The constructor derives the meta file name, then LoadAse reads
 * timing, cameras, characters and effects and LoadMeta adds room meshes, takes, light overrides
 * and per-item settings; init must run afterwards to create Ogre entities and attach everything to
 * the given scene manager and node. Each frame update turns game time into a position inside the
 * looping frame range, may jump to a random take, fires effect groups on tick edges, advances
 * characters and objects and, outside studio mode, picks and moves the active camera. SaveMeta
 * writes the same meta format back, Dispose tears down what init created, and the disposed flag
 * makes later updates do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Mogre;
using System.Windows.Forms;
using Seltalia.Util;
using Seltalia.Util.Calculation;
using Seltalia.Util.LogSystem;
using System.Runtime.CompilerServices;
using Seltalia.MogreUtil;
using Math = System.Math;

namespace Seltalia.MudTV.AseParser
{
	/// <summary>
	/// Binary serialization through save covers every field not marked NonSerialized, so the
	/// element types held in its lists must be serializable as well or BinaryFormatter throws.
	/// </summary>
	[Serializable]
	public class FilmScene : IDisposable
	{
		/// <summary>
		/// Names of the two lights that overrideLights and AlignLightWithCamera look up in the
		/// scene manager.
		/// </summary>
		const string LIGHT_LIGHTNING = "lighting_light";
		const string LIGHT_SHADOWING = "shadow_light";
		
		private System.Random randomNumber = new System.Random();
        public const bool DISABLEEFFECTS = false;

		/// <summary>
		/// Result of FilmEffect.isActiveEdge for a tick: RaisingEdge makes updateEffects start the
		/// effect's group and FallingEdge makes it stop the group.
		/// </summary>
		internal enum EdgeChange : int
		{
			NoChange = 0,
			RaisingEdge = 1,
			FallingEdge = -1,
		}

		#region Attributes
		[field: NonSerialized()]
		SceneManager sceneManager;
		[NonSerialized()]
		Entity[] sceneEntities;
		[NonSerialized()]
		internal SceneNode sceneNode;
		Boolean _isActive = true;
		/// <summary>
		/// The setter touches sceneNode, so it may only be assigned after init has stored the node.
		/// </summary>
		internal Boolean isActive
		{
			get 
			{
				return _isActive; 
			}
			set 
			{
				_isActive = value; 
				sceneNode.SetVisible(isActive); 
				// Switching to active stops every effect, so effects start again only on the next
				// rising edge that updateEffects sees.
				if (_isActive)
				{
					//stop effects
					foreach (FilmEffect e in effectList.Values)
					{
						e.stop();
					}
				}
			}
		}
		internal bool studio;
		Boolean disposed;

		// assets
		internal string filenameAse;
		string filenameMeta;
		string roomname;
		String[] mesh_minitv;
		String[] mesh_studio;
		String[] mesh_room;

		internal string name;
		/// <summary>
		/// Each take is a pair of (first frame, last frame); activeTake indexes this list and
		/// nextTake wraps around its count.
		/// </summary>
		internal List<Pair<Int32, Int32>> takeList = new List<Pair<Int32, Int32>>();
		internal int frameFirst;
		int frameLast;

		int frameSpeed;
		internal int ticksPerFrame;
		internal int frameInLoop;
		internal int tick;

		/// <summary>
		/// Set by LoadAse as frameLast * 1000 / frameSpeed + 1, e.g. frameLast 300 at 30 frames per
		/// second gives 10001 ms.
		/// </summary>
		internal int timeGameLoopPeriod;	// time in ms between first and last frame
		internal long timeGame;
		/// <summary>
		/// Starts far in the past so that the first update sees a timeInLoop larger than the loop
		/// period and restarts the loop at frameFirst.
		/// </summary>
		long timeGameLoopLastStarted = -1000000;
		internal int timeInLoop;
		internal float gameTimeLoopPercent;
		internal long nextCameraSwitch;
		internal bool moveCamera = true;
		/// <summary>
		/// A key into cameraList, which is keyed by camera id, rather than a position in it.
		/// </summary>
		Int32 activeCamera = 0;
		internal bool autoswitchCamera = true;

		long nextTakeSwitch;
		Int32 activeTake = 0;
		internal bool autoswitchTake = false;
		internal bool objectVisibility = true;

		/// <summary>
		/// Characters are keyed by their id; effects are keyed by 1000 * groupID + effectIndex, so
		/// the sorted order keeps each group together with its index-0 mark first.
		/// </summary>
		internal SortedList<Int32, FilmCharacter> characterList = new SortedList<Int32, FilmCharacter>();
		SortedList<Int32, FilmCamera> cameraList = new SortedList<Int32, FilmCamera>();
		SortedList<Int32, FilmEffect> effectList = new SortedList<Int32, FilmEffect>();
		List<FilmObject> objectList = new List<FilmObject>();
		/// <summary>
		/// Optional light overrides read from the meta file; a null value leaves the corresponding
		/// light setting untouched in overrideLights and is not written by SaveMeta.
		/// </summary>
		public Vector3? lightDirection = null;
		public ColourValue? lightAmbientColor = null;
		public ColourValue? lightDiffuseColor = null;
		public ColourValue? lightSpecularColour = null;
		public Vector3? shadowLightDirection = null;
		public ColourValue? shadowLightDiffuseColor = null;
		public ColourValue? shadowLightSpecularColour = null;
		/// <summary>
		/// Static and shared by all scenes, so every entity created in init gets a name that no
		/// other scene instance has used.
		/// </summary>
		static Int64 uniqueFilmSceneCounter;
		#endregion

		#region Init/Deconstruction

		internal FilmScene(string filenameAse, Boolean autoLoad, Boolean studio)
		{
			this.studio = studio;
			this.filenameAse = filenameAse;
			// Replaces the last three characters of the ASE path with "meta", e.g. "intro.ase"
			// becomes "intro.meta".
			this.filenameMeta = filenameAse.Remove(filenameAse.Length - 3) + "meta";
			
			name = filenameAse + "_" + (studio ? "studio" : "minitv") + "_";

			// A single default take starting at frame 10; LoadMeta clears the list and refills it
			// whenever a meta file exists.
			takeList.Add(new Pair<int, int>(10, frameLast));

			// With autoLoad the meta file is created when missing; without it the caller has to
			// call LoadAse and LoadMeta itself before init.
			if (autoLoad)
			{
				LoadAse();
				LoadMeta(true);
			}
		}

		public void Dispose()
		{
            // sceneEntities stays null when init never ran or found no room meshes, and in that
            // case no child item is disposed here.
            if (sceneEntities != null) // survived the not-initialized crash
            {
                // Objects, effects, characters and cameras are released first and their
                // collections cleared before the room entities are detached and destroyed.
                foreach (FilmObject o in objectList)
                    o.Dispose();

                objectList.Clear();

                foreach (FilmEffect effect in effectList.Values)
                    effect.Dispose();

                effectList.Clear();


                foreach (FilmCharacter c in characterList.Values)
                    c.Dispose();

                characterList.Clear();


                foreach (FilmCamera c in cameraList.Values)
                    c.Dispose();

                cameraList.Clear();

                try
                {
                    sceneNode.DetachAllObjects();
                }
                catch { }
                // Each entity is disposed and its slot cleared even when DestroyEntity throws,
                // because that exception is swallowed.
                for (int i = 0; i < sceneEntities.Length; i++)
                {
                    try
                    {
                        sceneManager.DestroyEntity(sceneEntities[i]);
                    }
                    catch { }
                    sceneEntities[i].Dispose();
                    sceneEntities[i] = null;
                }
                sceneEntities = null;
                // In mini-TV mode everything still held by the scene manager is destroyed, not
                // only what this scene created.
                if (!studio)
                {
                    sceneManager.DestroyAllAnimations();
                    sceneManager.DestroyAllAnimationStates();
                    sceneManager.DestroyAllBillboardChains();
                    sceneManager.DestroyAllBillboardSets();
                    sceneManager.DestroyAllEntities();
                    sceneManager.DestroyAllInstancedGeometry();
                    sceneManager.DestroyAllManualObjects();
                    sceneManager.DestroyAllParticleSystems();
                    sceneManager.DestroyAllRibbonTrails();
                    sceneManager.DestroyAllStaticGeometry();
                }
            }

			// run garbage-collection to prevent OGRE mthread memory curruption error
			System.GC.Collect();


			// Once set, update returns at once, so a disposed scene no longer touches the
			// destroyed Ogre objects.
			disposed = true;
		}

		#endregion

		/// <summary>
		/// Integer milliseconds for a frame number: frame 45 at 30 frames per second gives 45 *
		/// 1000 / 30 = 1500; a frameSpeed of zero makes this throw.
		/// </summary>
		internal Int32 frameToTime(int frame)
		{
			return ((frame * 1000) / frameSpeed);
		}

		/// <summary>
		/// Inverse of frameToTime, truncating toward zero: 1500 ms at 30 frames per second gives
		/// frame 45 and 1510 ms still gives 45.
		/// </summary>
		internal int timeToFrame(Int64 time)
		{
			return (Int32)(time * frameSpeed / 1000);
		}

		/// <summary>
		/// Moves the loop start back so that the next update computes the same timeInLoop, and
		/// recomputes tick right away for code that reads it before then.
		/// </summary>
		internal void jumpToFrame(int frame)
		{
			timeInLoop = frameToTime(frame);
			timeGameLoopLastStarted = timeGame - timeInLoop;
			tick = timeInLoop * frameSpeed * ticksPerFrame / 1000;
		}
		/// <summary>
		/// Sets the timeInLoopMS at the current timeGame. This resets the loop and must be precise if used for video recording
		/// </summary>
		/// <param name="timeInLoopMS"></param>
		internal void jumpToTimeInLoop(int timeInLoopMS)
		{
			jumpToTimeInLoop(timeInLoopMS, timeGame);
		}
		/// <summary>
		/// Sets the timeInLoopMS at the wanted timeGameMS. This resets the loop and must be precise if used for video recording
		/// </summary>
		/// <param name="timeInLoopMS"></param>
		/// <param name="timeGameMS"></param>
		internal void jumpToTimeInLoop(int timeInLoopMS, Int64 timeGameMS)
		{
			// Same rebasing as jumpToFrame but with an explicit game time, so the caller controls
			// exactly which game time maps to which loop position.
			timeInLoop = timeInLoopMS;
			timeGame = timeGameMS;
			timeGameLoopLastStarted = timeGame - timeInLoop;
			tick = timeInLoop * frameSpeed * ticksPerFrame / 1000;
		}

		/// <summary>
		/// Must run after LoadAse and LoadMeta, since it builds entities from mesh_room and
		/// initializes the items those loaders created.
		/// </summary>
		internal void init(SceneManager sceneManager, SceneNode sceneNode, Camera camera)
		{
			this.sceneManager = sceneManager;
			this.sceneNode = sceneNode;

            if (mesh_room != null)
            {
                // init scene
                sceneEntities = new Entity[mesh_room.Length];
                for (int i = 0; i < mesh_room.Length; i++)
                {
                    // The counter is post-incremented, so every entity name is unique across all
                    // FilmScene instances sharing the scene manager.
                    sceneEntities[i] = sceneManager.CreateEntity("filmScene_" + uniqueFilmSceneCounter++, mesh_room[i]);
                    sceneEntities[i].CastShadows = false;

                    sceneNode.AttachObject(sceneEntities[i]);
                }
            }
            else
            {
                // Without room meshes sceneEntities stays null, which makes Dispose skip its whole
                // cleanup and makes the visibility methods fail.
                System.Windows.Forms.MessageBox.Show("You need to specify \"studio_mesh\" and \"minitv_mesh\" in meta file.");
            }
		    SetCamera(camera);


			foreach (FilmCharacter character in characterList.Values)
				character.init(sceneManager);


			foreach (var effect in effectList.Values)
			{
				effect.init(sceneManager);
			}

			foreach (var o in objectList)
				o.init(sceneManager);

			// Light overrides are applied last, once everything else in the scene has been set up.
			overrideLights();
		}

		internal void SetCamera(Camera camera)
		{
			// Only mini-TV mode hands the render camera to the film cameras; in studio mode the
			// camera is left alone.
			if (!studio)
			{
				foreach (FilmCamera cam in cameraList.Values)
				{
					cam.init(camera);
				}
			}
		}

		/// <summary>
		/// Each non-null override is copied to the light named LIGHT_LIGHTNING, or to the scene
		/// manager's ambient light, or to the light named LIGHT_SHADOWING; studio mode keeps the
		/// existing lighting.
		/// </summary>
		public void overrideLights()
		{
			if (studio)
				return;

			Light light = sceneManager.GetLight(LIGHT_LIGHTNING);

			if (lightDirection != null)
				light.Direction = lightDirection.Value;

			if (lightDiffuseColor != null)
				light.DiffuseColour = lightDiffuseColor.Value;

			if (lightSpecularColour != null)
				light.SpecularColour = lightSpecularColour.Value;

			if (lightAmbientColor != null)
				sceneManager.AmbientLight = lightAmbientColor.Value;

			light = sceneManager.GetLight(LIGHT_SHADOWING);
			if (shadowLightDirection != null)
				light.Direction = shadowLightDirection.Value;
			if (shadowLightDiffuseColor != null)
				light.DiffuseColour = shadowLightDiffuseColor.Value;
			if (shadowLightSpecularColour != null)
				light.SpecularColour = shadowLightSpecularColour.Value;

		}

		#region Dynamic

		/// <summary>
		/// Converts the game clock into loop position, tick and frame, then drives takes, effects,
		/// characters, objects and the camera in that order.
		/// </summary>
		internal void update(Int64 timeGame)
		{
			if (disposed) return;

			this.timeGame = timeGame;
			// Elapsed time since the current loop pass began; the cast to int assumes a pass
			// shorter than int.MaxValue milliseconds.
			timeInLoop = (int)(timeGame - timeGameLoopLastStarted);

			// Past the end of the loop playback restarts at frameFirst rather than at zero, e.g.
			// frameFirst 15 at 30 frames per second resumes 500 ms into the loop.
			if (timeInLoop > timeGameLoopPeriod)
			{
				timeGameLoopLastStarted = timeGame - frameToTime(frameFirst);
				timeInLoop = frameToTime(frameFirst);
			}

			// Tick in ASE units: 1500 ms at 30 frames per second and 160 ticks per frame gives
			// 1500 * 30 * 160 / 1000 = 7200.
			tick = timeInLoop * frameSpeed * ticksPerFrame / 1000;
			gameTimeLoopPercent = (timeGame - timeGameLoopLastStarted) / (float)timeGameLoopPeriod;

			frameInLoop = timeToFrame(timeInLoop);
			// Clamped so that characters and cameras never see a frame outside the range from
			// LoadAse.
			frameInLoop = MathHelper.MinMax<int>(frameFirst, frameInLoop, frameLast);

			// Time and position keep advancing while inactive, but nothing is animated or
			// switched.
			if (!isActive)
				return;

			if (autoswitchTake)
			{
				if (timeGame > nextTakeSwitch)
				{
					//get another take
					SortedList<int, Pair<int, int> > validTakes = new SortedList<int, Pair<int, int>>();
					// Only takes other than the current one are candidates, keyed by their index
					// in takeList.
					for (Int32 i = 0; i < takeList.Count; i++)
					{
						if (i != activeTake)
							validTakes.Add(i, takeList[i]);
					}

					if (validTakes.Count == 0)
					{
						// With one take or none there is nothing to switch to, so automatic take
						// switching turns itself off.
						autoswitchTake = false;
					}
					else
					{
						activeTake = validTakes.Keys[randomNumber.Next(validTakes.Count)];
						jumpToFrame(takeList[activeTake].first);
						// jumpToFrame has just moved the loop start, so this equals timeGame plus
						// the length of the take, e.g. take 30 to 90 at 30 frames per second
						// switches again 2000 ms later.
						nextTakeSwitch = timeGameLoopLastStarted + frameToTime(takeList[activeTake].second);
						// A switch time far in the past forces updateCamera to choose a new camera
						// on this same update.
						nextCameraSwitch = -1000000;
					}
				}
			}

			updateEffects();

			foreach (FilmCharacter character in characterList.Values)
				character.update(timeInLoop);

			foreach (var o in objectList)
				o.update(timeInLoop);


			if (!studio)
				updateCamera(false, false);
		}

		private void updateEffects() {
			foreach (var mark in effectList.Values)
			{
				// Only the index-0 mark of each group is polled for edges; startEffect and
				// stopEffect then act on every effect sharing its groupID.
				if (mark.effectIndex == 0)                                         // fist mark of group marks must control whole group
				{
                    // The mark's visibility flags decide whether the group runs in the current
                    // mode at all.
                    if (studio && mark.showInStudio || !studio && mark.showInTV)
                    {
                        EdgeChange edge = mark.isActiveEdge(tick);
                        if (edge == EdgeChange.RaisingEdge)
                        {
                            startEffect(mark);
                        }
                        else if (edge == EdgeChange.FallingEdge)
                        {
                            stopEffect(mark);
                        }
                    }
				}
			}
		}

		/// <summary>
		/// forceMove moves the camera even when moveCamera is off; allowSameCamera lets the current
		/// camera be chosen again when no other one qualifies.
		/// </summary>
		internal void updateCamera(bool forceMove, bool allowSameCamera)
		{
			if (studio)
				return;

			if (autoswitchCamera)
			{
				if (timeGame >= nextCameraSwitch)
				{
					//get another camera
					List<FilmCamera> validCameras = new List<FilmCamera>();
					// A camera qualifies only if it can stay active from the current frame for at
					// least its minShowTime.
					foreach (FilmCamera cam in cameraList.Values)
					{
						if (allowSameCamera || cam.id != activeCamera)
						{
							if (cam.getCameraActiveTimeInMS(frameInLoop) >= cam.minShowTime)
								validCameras.Add(cam);
						}
					}

					if (validCameras.Count == 0)
					{
						// When no other camera qualifies, the choice is retried once with the
						// current camera allowed; the retry cannot recurse again because
						// allowSameCamera is then true.
						if (!allowSameCamera)
						{
							updateCamera(forceMove, true);
							return;
						}
						
						// When no camera qualifies at all, the next check is scheduled from the
						// time of the following frame in the loop.
						nextCameraSwitch = frameToTime(frameInLoop + 1);
					}
					else
					{
							activeCamera = validCameras[randomNumber.Next(validCameras.Count)].id;
							cameraList[activeCamera].getCameraActiveTimeInMS(frameInLoop);
							// The show time is drawn from minShowTime up to, but excluding, the
							// smaller of the remaining active time and maxShowTime, e.g. 300, 5000
							// and 9000 give a value in [300, 5000).
							nextCameraSwitch = timeGame + randomNumber.Next(cameraList[activeCamera].minShowTime, Math.Min(cameraList[activeCamera].getCameraActiveTimeInMS(frameInLoop), cameraList[activeCamera].maxShowTime));
					}

				}
			}
			if (moveCamera || forceMove)
			{
				// With no cameras at all, the message is shown and moveCamera is cleared so later
				// updates stop trying to move.
				if (cameraList.Count == 0)
				{
					System.Windows.Forms.MessageBox.Show("No cameras in list!");
					moveCamera = false; 
					forceMove = false;
					return;
				}
				cameraList[activeCamera].setCamera(tick);
				// Scenes whose ASE path contains "campaign_cut_scene" keep their light where it
				// is; all others get the light moved with the camera.
				if (!filenameAse.ToLower().Contains("campaign_cut_scene"))
					AlignLightWithCamera(cameraList[activeCamera].camera, new Vector3(40, 150, 0),150);
			}
		}

		private void AlignLightWithCamera(Camera camera, Vector3 offset, Single focusDistance)
		{
			Light light = sceneManager.GetLight(LIGHT_LIGHTNING);

			if (light != null)
			{
				// The light sits at the camera position plus the offset and points at a spot
				// focusDistance units ahead along the camera's view direction.
				Vector3 focus = camera.Position + camera.Direction * focusDistance;
				light.Position = camera.Position + offset;
				light.Direction = focus - light.Position;
			}
		}

		/// <summary>
		/// Linear search by name over the objects from the meta file; returns the first match, or
		/// null if none matches.
		/// </summary>
		internal Mogre.Entity getEntityByName(string name)
		{
			foreach (FilmObject o in objectList)
			{
				if (o.name == name)
				{
					return o.entity;
				}
			}
			return null;
		}

		#endregion

		#region Actions

		public void  setRandomPeople()
		{
			foreach (FilmCharacter character in characterList.Values)
				character.setRandomPerson();
		}
		public void  setRandomPeopleMatchingOnly()
		{
			foreach (FilmCharacter character in characterList.Values)
				character.setRandomPersonMatchingOnly();
		}

		internal void nextCamera()
		{
			// Treats the camera key as a position, so cycling covers every camera only when the
			// ids run from 0 to count - 1; an empty camera list makes the modulo throw.
			activeCamera = (Int32)((activeCamera + 1) % cameraList.Count);
			// The camera is moved immediately even if moveCamera is off; with automatic switching
			// on and its switch time reached, updateCamera may still replace the camera just
			// picked.
			updateCamera(true, false);
		}

		internal void nextTake()
		{
			// Cycles through takes in list order and, like automatic switching, schedules the next
			// switch for the end of the new take.
			activeTake = (Int32)((activeTake + 1) % takeList.Count);
			jumpToFrame(takeList[activeTake].first);
			nextTakeSwitch = timeGameLoopLastStarted + frameToTime(takeList[activeTake].second);
		}

		internal bool toggleSceneVisibility()
		{
			// Every room entity is flipped on its own, and the state of the first entity is
			// reported as the scene's state; needs at least one entity from init.
			for (int i = 0; i < sceneEntities.Length; i++)
			{
                sceneEntities[i].Visible = !sceneEntities[i].Visible;
			}
			return sceneEntities[0].Visible;
		}
        internal void setSceneVisibility(bool sceneVisibility)
        {
            for (int i = 0; i < sceneEntities.Length; i++)
            {
                sceneEntities[i].Visible = sceneVisibility;
            }
        }

        public bool toggleObjectVisibility()
        {
            setObjectVisibility(!objectVisibility, true);
            return objectVisibility;
        }

        public void setObjectVisibility(bool visibility, bool cascadeToCharacters)
        {
			objectVisibility = visibility;
			// Character nodes are hidden together with their child nodes, while object nodes use
			// the single-argument call.
			if (cascadeToCharacters)
			{
				foreach (var character in characterList.Values)
					if (character.node != null)
						character.node.SetVisible(visibility, true);
			}
			foreach (FilmObject o in objectList)
				if (o.node != null)
					o.node.SetVisible(visibility);
			// Hiding stops all effects; showing does not restart them, which is left to the next
			// rising edge in updateEffects.
			if (!visibility)
			{
				foreach(FilmEffect fx in effectList.Values)
					fx.stop();
			}
		}

		public void setCharacterVisibility(Int32 characterNumber, Boolean visibility)
		{
			if (characterList[characterNumber].node != null)
				characterList[characterNumber].node.SetVisible(visibility);
		}

		/// <summary>
		/// Linear scan over all effects, returned in the key order of effectList.
		/// </summary>
		private  List<FilmEffect> getAllEffectsByGroupID(int groupID)
		{
			List<FilmEffect> effects = new List<FilmEffect>();
			foreach (FilmEffect effect in effectList.Values)
			{
				if (effect.groupID == groupID)
					effects.Add(effect);
			}
			return effects;


		}

		private void startEffect(FilmEffect effect)
		{
            try
            {
                List<FilmEffect> effects = getAllEffectsByGroupID(effect.groupID);

                // The upper bound of Random.Next is exclusive, so adding one makes maxActive
                // reachable: minActive 1 and maxActive 4 yields 1 to 4.
                int max = randomNumber.Next(effect.minActive, effect.maxActive + 1);

                // When the drawn count covers the whole group, every member starts; e.g. a group
                // of 3 starts all three for a draw of 3 or 4.
                if (max >= effects.Count)
                {
                    foreach (var item in effects)
                    {
						item.start();
                    }
                }
                else
                {
                    // Otherwise distinct members are picked at random, each removed after starting
                    // so that none starts twice; a draw of 2 in a group of 3 starts two of them.
                    while (max > 0 && effects.Count > 0)
                    {
						FilmEffect chosen = effects[randomNumber.Next(effects.Count)];
                        chosen.start();
						effects.Remove(chosen);
                        max--;
                    }

                }
            }
            catch (Exception e)
            { Logging.Error(e); }
		}

		/// <summary>
		/// Stops every effect in the group regardless of how many startEffect actually started.
		/// </summary>
		private void stopEffect(FilmEffect effect)
		{
			foreach (FilmEffect e in effectList.Values)
			{
				if (effect.groupID == e.groupID)
					e.stop();
			}
		}

		
		#endregion

		#region Get

		internal string getFrameInfo()
		{
			// The frame shown here uses integer division of tick, while getFrame rounds and
			// clamps.
			return "Frame: " + tick / ticksPerFrame + ", tick: " + (Int32)tick + ", time in ms: " + timeInLoop + ", progress: " + 100 * gameTimeLoopPercent + "%";
		}

		internal Int32 getFrame()
		{
			// Rounds to the nearest frame, e.g. tick 7250 with 160 ticks per frame gives 45.3125,
			// which rounds to 45, then clamps to the loaded range.
			int frame = (Int32)Math.Round((float)tick / ticksPerFrame);
			return MathHelper.MinMax<int>(frameFirst, frame, frameLast);
		}

		internal Int32 getFrameFirst()
		{
			return frameFirst;
		}

		internal Int32 getFrameLast()
		{
			return frameLast;
		}

		internal Int32 getTimeInLoop()
		{
			return timeInLoop;
		}

		internal Int32 getCharacterCount()
		{
			return characterList.Count;
		}

		internal Person getCharacter(Int32 characterNumber)
		{
			return characterList[characterNumber].person;
		}

		/// <summary>
		/// Copies appearance and name from person onto the character's existing person; a null
		/// person only marks the slot as not set.
		/// </summary>
		public void setCharacter(Int32 characterNumber, Person person, Boolean force)
		{
			if (person == null)
			{
				characterList[characterNumber].wasSet = false;
				return;
			}

			// set gender
			if (force)
			{
				// force takes the gender from the male flag in the person's clothes; without force
				// the character keeps its own gender.
				characterList[characterNumber]._person.setGender((person.clothes.first & PersonManager.Clothes.male) == PersonManager.Clothes.male);
			}
			
			characterList[characterNumber].wasSet  = true;

			// The character's person is disposed before it is refilled with the new values.
			characterList[characterNumber]._person.Dispose();
			
			characterList[characterNumber]._person.setFirstName(person.FirstName);
			characterList[characterNumber]._person.setLastName(person.LastName);

			characterList[characterNumber]._person.setBodyMesh(person.meshBody);
			characterList[characterNumber]._person.setHeadMesh(person.meshHead);
			characterList[characterNumber]._person.setNoseScale(person.noseScale);
			characterList[characterNumber]._person.setTorsos(person.textureTorsos);
			characterList[characterNumber]._person.setHands(person.textureHands);
			characterList[characterNumber]._person.setLegs(person.textureLegs);
			characterList[characterNumber]._person.setFeet(person.textureFeet);

			characterList[characterNumber]._person.setSkinColorRaw(person.skinColorRaw);
			characterList[characterNumber]._person.setSkinColorFine(person.skinColorFine);

			characterList[characterNumber]._person.setHairType(person.hairType);
			characterList[characterNumber]._person.setHairColorRaw(person.hairColorRaw);
			characterList[characterNumber]._person.setHairColorFine(person.hairColorFine);

			characterList[characterNumber]._person.setEyesType(person.eyesType);
			characterList[characterNumber]._person.setMouthType(person.mouthType);

			characterList[characterNumber]._person.setAccessoires(person.accessoiresList);
			// Before init there is no scene manager, so the character is rebuilt only once init
			// has run.
			if (sceneManager != null)
			{
			    characterList[characterNumber].init();
			}


		    // Without force, clothes are re-rolled to fit the character's rules while keeping what
		    // it already wears where possible.
		    if (!force)
		    {
		        characterList[characterNumber]._person.setRandomClothesMatchingOnlyPreserveAlreadyDressedIfPossible();
		    }


        }

        public bool CharacterWasSet(Int32 characterNumber)
	    {
	        return characterList[characterNumber].wasSet;
	    }

		/// <summary>
		/// Same copy as the Person overload but from the stored info record; the existing person is
		/// not disposed first and wasSet is set only after all steps.
		/// </summary>
		public void setCharacter(Int32 characterNumber, Person.PersonInfo personInfo, Boolean force)
		{
			// set gender
			if (force)
			{
				characterList[characterNumber]._person.setGender((personInfo.clothes.first & PersonManager.Clothes.male) == PersonManager.Clothes.male);
			}

			characterList[characterNumber]._person.setFirstName(personInfo.firstName);
			characterList[characterNumber]._person.setLastName(personInfo.lastName);

			characterList[characterNumber]._person.setBodyMesh(personInfo.bodyMesh);
			characterList[characterNumber]._person.setHeadMesh(personInfo.headMesh);
			characterList[characterNumber]._person.setNoseScale(personInfo.noseScale);
			characterList[characterNumber]._person.setTorsos(personInfo.textureTorsos);
			characterList[characterNumber]._person.setHands(personInfo.textureHands);
			characterList[characterNumber]._person.setLegs(personInfo.textureLegs);
			characterList[characterNumber]._person.setFeet(personInfo.textureFeet);

			characterList[characterNumber]._person.setSkinColorRaw(personInfo.skinColorRaw);
			characterList[characterNumber]._person.setSkinColorFine(personInfo.skinColorFine);

			characterList[characterNumber]._person.setHairType(personInfo.hairType);
			characterList[characterNumber]._person.setHairColorRaw(personInfo.hairColorRaw);
			characterList[characterNumber]._person.setHairColorFine(personInfo.hairColorFine);

			characterList[characterNumber]._person.setEyesType(personInfo.eyesType);
			characterList[characterNumber]._person.setMouthType(personInfo.mouthType);

			characterList[characterNumber]._person.setAccessoires(personInfo.accessoiresList);
			if (sceneManager != null)
			{
				characterList[characterNumber].init();
			}

			if (!force)
			{
				characterList[characterNumber]._person.setRandomClothesMatchingOnlyPreserveAlreadyDressedIfPossible();
			}

			characterList[characterNumber].wasSet = true;
		}

		#endregion

		#region File-IO

		internal void LoadAse()
		{
			// Timing and helper objects are copied out of the parsed ASE file, and its lists are
			// cleared once they have been read.
			AseFile ase = new AseFile(filenameAse);
			roomname = ase.scene.filenameScene;

			this.frameFirst = ase.scene.frameFirst;
			this.frameLast = ase.scene.frameLast;
			this.frameSpeed = ase.scene.frameSpeed;
			this.ticksPerFrame = ase.scene.ticksPerFrame;
			// One millisecond is added so that timeInLoop can reach the time of frameLast exactly
			// before update restarts the loop.
			this.timeGameLoopPeriod = frameLast * 1000 / frameSpeed + 1;
			ase.scene = null;

			foreach (AseCameraObject aseCamera in ase.aseCameraObjectList)
			{
				FilmCamera  filmCamera = new FilmCamera(aseCamera, this);
				// Cameras are keyed by their id; a duplicate id makes SortedList.Add throw.
				cameraList.Add(filmCamera.id, filmCamera);
			}
			ase.aseCameraObjectList.Clear();

			foreach (AseHelperObject aseHelperObject in ase.aseHelperObjectList)
			{
				// Helper nodes are sorted by name prefix; BIP and DUMMY helpers, and helpers with
				// any other prefix, create nothing.
				if (aseHelperObject.nodeName.StartsWith("CHARACTER"))
				{
					FilmCharacter character = new FilmCharacter(this, aseHelperObject);
					characterList.Add(character.id, character);
					continue;
				}
				if (aseHelperObject.nodeName.StartsWith("EFFECT"))
				{
					FilmEffect effect = new FilmEffect(this, aseHelperObject);
                    // Group 2 with index 1 gives key 2001, so indexes up to 999 keep keys unique
                    // within a group, and a duplicate key makes Add throw.
                    int key = 1000 * effect.groupID + effect.effectIndex;
					effectList.Add(key, effect);
					continue;
				}
				if (aseHelperObject.nodeName.StartsWith("BIP"))
				{
					continue;
				}
				if (aseHelperObject.nodeName.StartsWith("DUMMY"))
				{
					continue;
				}
			}
			ase.aseHelperObjectList.Clear();
		}

		internal void LoadMeta()
		{
			LoadMeta(false);
		}
		internal void LoadMeta(Boolean createIfNotFound)
		{
			// With no meta file nothing is loaded; when asked, a new one is written from the
			// current state, and since the file is missing no backup is made.
			if (!File.Exists(filenameMeta))
			{
				if (createIfNotFound)
					SaveMeta(true);
				return;
			}
			using (StreamReader sr = File.OpenText(filenameMeta))
			{
				// Takes come only from the file once it exists, so the default take from the
				// constructor is dropped.
				takeList.Clear();
				List<string> takeKeys = new List<string>();
				string s = "";
				while ((s = sr.ReadLine()) != null)
				{
					if (s.StartsWith("studio_mesh"))
					{
						// The key is the first comma-separated word and every following word is a
						// trimmed mesh name.
						string[] words = s.Split(',');
						mesh_studio = new string[words.Length - 1];
						for (int i = 1; i < words.Length; i++)
						{
							mesh_studio[i - 1] = words[i].Trim();
						}
						// Only the mesh list matching this scene's mode becomes the room that init
						// loads.
						if (studio)
						{
							mesh_room = mesh_studio;
						}
						continue;
					}

					if (s.StartsWith("minitv_mesh"))
					{
						string[] words = s.Split(',');
						mesh_minitv = new string[words.Length - 1];
						for (int i = 1; i < words.Length; i++)
						{
							mesh_minitv[i - 1] = words[i].Trim();
						}
						if (!studio)
						{
							mesh_room = mesh_minitv;
						}
						continue;
					}

					if (s.StartsWith("take"))
					{
						string[] words = s.Split(',');
						// Only the first line for each take key is read.
						if (takeKeys.Contains(words[0].Trim()))
							continue;
						takeKeys.Add(words[0].Trim());
						// Int32.Parse with default styles accepts the spaces around each number; a
						// line with fewer than three fields throws.
						Pair<Int32, Int32> newTake = new Pair<Int32, int>(Int32.Parse(words[1]), Int32.Parse(words[2]));
						takeList.Add(newTake);
						continue;
					}

					if (s.StartsWith("lightDirection"))
					{
						string[] words = s.Split(',');
						// Single.Parse uses the invariant culture, matching how SaveMeta formats the
						// same values.
						lightDirection = new Vector3(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}
					if (s.StartsWith("lightDiffuseColor"))
					{
						string[] words = s.Split(',');
						lightDiffuseColor = new ColourValue(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}
					if (s.StartsWith("lightSpecularColour"))
					{
						string[] words = s.Split(',');
						lightSpecularColour = new ColourValue(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}
					if (s.StartsWith("lightAmbientColor"))
					{
						string[] words = s.Split(',');
						lightAmbientColor = new ColourValue(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}

					if (s.StartsWith("shadowLightDirection"))
					{
						string[] words = s.Split(',');
						shadowLightDirection = new Vector3(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}
					if (s.StartsWith("shadowLightDiffuseColor"))
					{
						string[] words = s.Split(',');
						shadowLightDiffuseColor = new ColourValue(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}
					if (s.StartsWith("shadowLightSpecularColour"))
					{
						string[] words = s.Split(',');
						shadowLightSpecularColour = new ColourValue(Single.Parse(words[1].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[2].Trim(), CultureInfo.InvariantCulture), Single.Parse(words[3].Trim(), CultureInfo.InvariantCulture));
						continue;
					}

				}
			}

			// Every effect must find its settings in the meta file or loading fails with an
			// exception naming both files.
			foreach (var effect in effectList.Values)
			{
				if(!effect.loadMeta(filenameMeta))
					throw new Exception("Could not initialize effects from meta file; Some effects in the ASE" +
                                        " might not have a match in the meta file?" + " filenameASE: " + filenameAse +
                                        ", filenameMeta: "+filenameMeta);
			}
			foreach (var item in cameraList.Values)
			{
				item.loadMeta(filenameMeta);
			}

			foreach (var item in characterList.Values)
			{
				item.loadMeta(filenameMeta);
			}
			// Objects are rebuilt from the meta file, so any earlier object list is replaced
			// rather than merged.
			objectList = FilmObject.createFromMetafile(this, filenameMeta);
		}

		internal void SaveMeta(Boolean backupExistingFile)
		{
			// An existing file is first copied to a name with a timestamp to the second; File.Copy
			// throws if that backup name already exists.
			if (backupExistingFile && File.Exists(filenameMeta))
			{
				string filename = filenameMeta + ".backup." + DateTime.Now.ToString("yyyy.MM.dd.hh.mm.ss");
				File.Copy(filenameMeta, filename);
			}

			using (StreamWriter sw = File.CreateText(filenameMeta))
			{
				// Fixed comment block documenting the line formats; LoadMeta and the item loaders
				// skip these lines because they do not start with a known key.
				sw.WriteLine("# Lines not starting with \"EFFECT\", \"CHARACTER\" or \"CAMERA\" will be ignored");
				sw.WriteLine("# each line has the format: key, value, value, value, ...");
				sw.WriteLine("# use a ',' to seperate the key/values");
				sw.WriteLine("# don't put quotes around strings");
				sw.WriteLine("# strings may contain any spaces");
				sw.WriteLine("# if there are multiple lines for one key, only the first line will be read");
				sw.WriteLine();
				sw.WriteLine("# EFFECT_name_uniqueGroupID_ID,   particleName,                   parent,     minActiveParticles,    maxActiveParticles,    visibleModifier");
				sw.WriteLine("# EFFECT_impact_00_00,            awesomeparticlesystem,          null,       1,                      4,                    studio_only");
				sw.WriteLine("# EFFECT_impact_00_01,            minorparticlesystem,            CHARACTER0");
				sw.WriteLine("# EFFECT_impact_00_02,            minorparticlesystem,            null");
				sw.WriteLine("# EFFECT_impact_01_00,            awesomeparticlesystem,          null,       3,                      3,                    tv_only");
				sw.WriteLine("# EFFECT_impact_02_00,            awesomeparticlesystem,          null,       2,                      3,                    studio_and_tv");
				sw.WriteLine();
				sw.WriteLine("# CAMERA000,    minShowTime_in_ms,    maxShowTime_in_ms,    invalidFrameFirst-invalidFrameLast,     invalidFrameFirst-invalidFrameLast, ...");
				sw.WriteLine("# CAMERA1,      300,                  9000,                 10-30,                                  180-210");
				sw.WriteLine("# CAMERA03,     2000,                 10000,                60-179");
				sw.WriteLine();
				sw.WriteLine("# CHARACTER000, meshFile,         skeletonFile,           requiredClothes, notAllowedClothes, notAllowedClothes, ...                ");
				sw.WriteLine("# disallowed clothes start with \"no_\"");
				sw.WriteLine("# CHARACTER1    male01_body.mesh, male01.mesh.skeleton,   male, movie_action, no_masseur");
				sw.WriteLine();
				sw.WriteLine("# OBJECT_name_uniqueID,   OBJECTMeshFile");
				sw.WriteLine("# OBJECT_pumpgun_00,      go_pumpgun.mesh");
				sw.WriteLine("# OBJECT_38gun_01,        go_38gun01.mesh");
				sw.WriteLine();
				sw.WriteLine("# in miniTV mode you can override the following light parameters:");
				sw.WriteLine("# lightDirection, 1.0, -1.0, 0.0");
				sw.WriteLine("# lightAmbientColor, 0.0, 0.0, 0.0");
				sw.WriteLine("# lightDiffuseColor, 1.0, 1.0, 1.0");
				sw.WriteLine("# lightSpecularColour, 1.0, 1.0, 1.0");
				sw.WriteLine("# shadowLightDirection, 0.0, -1.0, 0.0");
				sw.WriteLine("# shadowLightDiffuseColor, 1.0, 0.0, 0.0");
				sw.WriteLine("# shadowLightSpecularColour, 1.0, 0.0, 0.0");	
				sw.WriteLine("# if you don't specify them, we will use the default values...");

				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine("# *.mesh file of the room");
				string line = "";
				// Each mesh name is written after ", ", producing "studio_mesh, a.mesh, b.mesh",
				// which LoadMeta splits back by commas; a null list writes the bare key.
				for (int i = 0; mesh_studio != null && i < mesh_studio.Length; i++)
					line = line + ", " + mesh_studio[i];
				sw.WriteLine("studio_mesh" + line);
				line = "";
				for (int i = 0; mesh_minitv != null && i < mesh_minitv.Length; i++)
					line = line + ", " + mesh_minitv[i];
				sw.WriteLine("minitv_mesh" + line);

				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine("# take00, frameStart, frameStop");
				sw.WriteLine();
				for (int i = 0; i < takeList.Count; i++)
				{
					// Takes are numbered by list position, so take keys in the saved file always
					// run take0, take1 and so on.
					sw.WriteLine("take" + i + ", " + takeList[i].first + ", " + takeList[i].second);
				}
				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine("# override lights:");
				sw.WriteLine();
				// Values are written with the invariant culture, so the decimal point always
				// matches what LoadMeta parses.
				if (lightDirection != null)
					sw.WriteLine("lightDirection, " + lightDirection.Value.x.ToString(CultureInfo.InvariantCulture) + ", " + lightDirection.Value.y.ToString(CultureInfo.InvariantCulture) + ", " + lightDirection.Value.z.ToString(CultureInfo.InvariantCulture) );

				if (lightDiffuseColor != null)
					sw.WriteLine("lightDiffuseColor, " + lightDiffuseColor.Value.r.ToString(CultureInfo.InvariantCulture) + ", " + lightDiffuseColor.Value.g.ToString(CultureInfo.InvariantCulture) + ", " + lightDiffuseColor.Value.b.ToString(CultureInfo.InvariantCulture));
				if (lightSpecularColour != null)
					sw.WriteLine("lightSpecularColour, " + lightSpecularColour.Value.r.ToString(CultureInfo.InvariantCulture) + ", " + lightSpecularColour.Value.g.ToString(CultureInfo.InvariantCulture) + ", " + lightSpecularColour.Value.b.ToString(CultureInfo.InvariantCulture));
				if (lightAmbientColor != null)
					sw.WriteLine("lightAmbientColor, " + lightAmbientColor.Value.r.ToString(CultureInfo.InvariantCulture) + ", " + lightAmbientColor.Value.g.ToString(CultureInfo.InvariantCulture) + ", " + lightAmbientColor.Value.b.ToString(CultureInfo.InvariantCulture));

				if (shadowLightDirection != null)
					sw.WriteLine("shadowLightDirection, " + shadowLightDirection.Value.x.ToString(CultureInfo.InvariantCulture) + ", " + shadowLightDirection.Value.y.ToString(CultureInfo.InvariantCulture) + ", " + shadowLightDirection.Value.z.ToString(CultureInfo.InvariantCulture));

				if (shadowLightDiffuseColor != null)
					sw.WriteLine("shadowLightDiffuseColor, " + shadowLightDiffuseColor.Value.r.ToString(CultureInfo.InvariantCulture) + ", " + shadowLightDiffuseColor.Value.g.ToString(CultureInfo.InvariantCulture) + ", " + shadowLightDiffuseColor.Value.b.ToString(CultureInfo.InvariantCulture));
				if (shadowLightSpecularColour != null)
					sw.WriteLine("shadowLightSpecularColour, " + shadowLightSpecularColour.Value.r.ToString(CultureInfo.InvariantCulture) + ", " + shadowLightSpecularColour.Value.g.ToString(CultureInfo.InvariantCulture) + ", " + shadowLightSpecularColour.Value.b.ToString(CultureInfo.InvariantCulture));

				sw.WriteLine();
				sw.WriteLine();
				Int32 number = 0;
				// The takes are written a second time under the same keys, and LoadMeta keeps only
				// the first line it reads for each key.
				foreach (Pair<Int32, Int32> curr in takeList)
				{
					sw.WriteLine("take" + number + ", " + curr.first + ", " + curr.second);
					number++;
				}
				sw.WriteLine();
				sw.WriteLine();
				
				#region EFFECT            
				sw.WriteLine("# EFFECT_name_uniqueGroupID_ID, particleName, parent, minActiveParticles, maxActiveParticles, visibleModifier");
				sw.WriteLine();
				// Each item writes its own line through its saveMeta method, in key order for
				// effects, cameras and characters.
				foreach (var item in effectList.Values)
				{
					item.saveMeta(sw);
				}
				sw.WriteLine();
				sw.WriteLine();
				#endregion

				sw.WriteLine();
				#region CAMERA
				sw.WriteLine("# CAMERA000, minShowTime_in_ms, maxShowTime_in_ms, inactiveFrameFirst-inactiveFrameLast, inactiveFrameFirst-inactiveFrameLast, ...");
				sw.WriteLine();
				foreach (var item in cameraList.Values)
				{
					item.saveMeta(sw);
				}
				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine();
				#endregion

				#region CHARACTER
				sw.WriteLine("# CHARACTER000, meshFile, skeletonFile, requiredClothes, notAllowedClothes, notAllowedClothes, ...");
				sw.WriteLine();
				foreach (FilmCharacter character in characterList.Values)
				{
					character.saveMeta(sw);
				}
				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine();
				#endregion

				#region OBJECT
				sw.WriteLine("# OBJECT_name_uniqueID, objectMeshFile");
				sw.WriteLine();
				foreach (var item in objectList)
				{
					item.saveMeta(sw);
				}
				sw.WriteLine();
				sw.WriteLine();
				#endregion
				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine();
				sw.WriteLine();
			}
		}

        public void save(String filename)
        {
            // FileMode.Create overwrites an existing file; fields marked NonSerialized, such as
            // the Ogre handles, are left out of the stream.
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(fs, this);
            }
        }

        static public Person load(String filename)
        {
            return null;
        }

		#endregion

		/// <summary>
		/// Returns null for an index past the end; a negative index or a scene with no entities
		/// from init makes this throw.
		/// </summary>
		internal Entity GetSceneEntity(int index)
		{
			if (index >= sceneEntities.Length)
				return null;
			return sceneEntities[index];
		}
	}
}
