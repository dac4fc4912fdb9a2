/*
 * Runs studio productions and turns the working staff into characters on an animated film set. On
 * the server, a Film built from the concept's filmlet metadata is used to pick, for each starting
 * worker, a free character slot whose clothes fit the worker's job. The networked characterMap
 * holds the slot-to-worker pairs, and every bind or unbind is broadcast to the station. On the
 * client, a second Film is rendered under a child scene node in place of the room geometry and is
 * advanced each render frame while the scene is active. StartNewProduction must run before any
 * worker is bound, because it creates the Film that ServerBindWorker searches.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.Client;
using Mogre;

using Seltalia.MudTV.AseParser;

using Seltalia.Util.LogSystem;
using Seltalia.Util.Threading;

using File = System.IO.File;
using Path = System.IO.Path;
using SceneManager = Mogre.SceneManager;
using SystemPath = System.IO.Path;
namespace Seltalia.Crazytv.GameState {
    using System.Collections.Generic;

    [Serializable]
    public class StudioRoom : ProductionRoom {
        /// <summary>
        /// Server-side film description used to choose character slots and to produce the final
        /// film info.
        /// </summary>
        private Film filmInfo;

        private Film filmScene;

        /// <summary>
        /// Keeps the last worker bound to each slot during the current production; unbinding
        /// removes no entries, so FinalFilmInfo still includes workers who have left.
        /// </summary>
        protected Dictionary<int, Worker> lastBinding;

        /// <summary>
        /// Networked slot-to-worker map of the workers currently in the scene; CreateFilmScene
        /// reads it when building the set.
        /// </summary>
        protected readonly NetworkDictionary<int, Worker> characterMap;

        [NonSerialized]
        private SceneNode child;

        public StudioProduction CurrentProduction {
            get {
                return (StudioProduction)this.Production;
            }
            private set {
                this.production.Set(value);
            }
        }

        /// <summary>
        /// Example: if slot 0 was last held by one worker and slot 2 by another, both characters
        /// are written into filmInfo before its info is read.
        /// </summary>
        public Film.FilmInfo FinalFilmInfo {
            get {
                foreach (var characterInfo in this.lastBinding) {
                    this.filmInfo.setCharacter(characterInfo.Key, characterInfo.Value.PersonInfo, true);
                }
                return this.filmInfo.getFilmInfo();
            }
        }

        public StudioRoom(int objectId) : base(objectId) {}

        public StudioRoom(Station station, System.Drawing.Point position,
                          Orientation orientation) : base(station, "studio", position, orientation) {}

        protected override void Dispose(bool isDisposing) {
            if(isDisposing) {
                TearDownSet(false);
            }
            base.Dispose(isDisposing);
        }

        public void StartNewProduction(StudioProduction production) {
            if (CurrentProduction != null) {
                throw new Exception("the current production must be finished until a new production can be stated");
            }
            // Order matters: the step must be stored before NewProductionStarted and
            // ServerCreateFilmInfo read Production.
            this.lastBinding = new Dictionary<int, Worker>();
            this.CurrentProduction = production;
            NewProductionStarted();
            ServerCreateFilmInfo();
        }

        protected override void OnProductionStarted() {
            base.OnProductionStarted();
            // Only the client builds the visible set here; the server works with filmInfo.
            if (ThreadManager.IsClient) {
                CreateFilmScene();
            }
        }

        public override void ProductionFinished() {
            if (CurrentProduction != null) {
                // Runs from TerminateProduction while the step is still set, so the pause handler
                // can still be removed from it.
                this.CurrentProduction.PlayPauseSwitched -= OnPausePlaySwitch;
            }

            if (Game.Instance.IsClient) {
                TearDownSet(true);
            }

            base.ProductionFinished();
        }

        public void ServerCreateFilmInfo() {
            this.CurrentProduction.PlayPauseSwitched += OnPausePlaySwitch;
            var production = (StudioProduction)this.Production;

            string meta = GameData.Instance.GenreData.GetFilmletMeta(production.Concept.Telecast);
            // Unlike filmScene, this Film is not attached to a scene node.
            this.filmInfo = new Film(meta, true, true);
        }

        public void CreateFilmScene() {
            this.CurrentProduction.PlayPauseSwitched += OnPausePlaySwitch;

            if (!Visible)
                return;
            // Removes any previous set silently first, so a rebuild does not stack scenes.
            TearDownSet(false);

            var production = (StudioProduction)this.Production;

            string meta = GameData.Instance.GenreData.GetFilmletMeta(production.Concept.Telecast);
            this.filmScene = new Film(meta, true, true);
            this.geometry.Visible = false;
            TriggerParticle("studioProduction");
            this.filmScene.setObjectVisibility(true);

            AudioManager.PlayEffect("setbuildup");

            this.child = this.node.CreateChildSceneNode();
            // Workers already in the network map are placed into their slots before the film is
            // initialised under the child node.
            foreach (var characterInfo in this.characterMap) {
                BindWorkerToScene(characterInfo.Value, characterInfo.Key);
            }

            this.filmScene.init(ClientMain.App.Scene.SceneManager, this.child, null);

            // Registering for render updates lets On_RenderUpdate advance the film; TearDownSet
            // unregisters the room.
            Game.Instance.Time.UpdaterRenderFrame.Add(this);

            UpdateWorkerVisibility();
        }

        public unsafe void TearDownSet(bool playAudio) {
            Game.Instance.Time.UpdaterRenderFrame.Remove(this);

            if (this.filmScene != null)
                this.filmScene.Dispose();
            this.filmScene = null;

            if (this.node != null) {
                if (this.child != null) {
                    try {
                        // Problems with the native scene nodes are logged rather than thrown, and
                        // the child is destroyed only when both pointers are valid.
                        if(this.node.NativePtr == IntPtr.Zero) {
                            Logging.Error("StudioRoom node NativePtr was zero");
                        } else if(this.child.NativePtr == IntPtr.Zero) {
                            Logging.Error("StudioRoom child NativePtr was zero");
                        } else {
                            if(this.child.Parent != this.node) {
                                Logging.Error("StudioRoom node not parent of child!");
                            } else {
                                node.RemoveChild(this.child);
                            }
                            ClientMain.App.Scene.SceneManager.DestroySceneNode(this.child);
                            this.child.Dispose();
                            this.child = null;
                        }
                    } catch (Exception e) {
                        Logging.Error(e);
                    }
                }
                // Restores the room's own node and geometry that CreateFilmScene hid.
                this.node.SetVisible(true, true);
                this.geometry.Visible = true;
                StopParticle("studioProduction");
                if (playAudio)
                    AudioManager.PlayEffect("setbreak");
            }
        }

        /// <summary>
        /// Server-side hooks from ProductionRoom: starting work binds the worker to a character
        /// slot, and suspending or quitting work unbinds it.
        /// </summary>
        protected override void OnStartWork(Worker worker) {
            ServerBindWorker(worker);
            base.OnStartWork(worker);
        }

        protected override void OnQuitWork(ProductionStep production, Worker worker) {
            ServerUnbindWorker(worker);
            base.OnQuitWork(production,worker);
        }

        protected override void OnSuspendWork(Worker worker) {
            ServerUnbindWorker(worker);
            base.OnSuspendWork(worker);
        }

        private bool RequiredCharactersBound() {
            if (this.filmScene == null && this.filmInfo == null) {
                return false;
            }
            // Example: roles Director, Actor_Male and Actor_Female need exactly two mapped slots;
            // with one or three, the scene stays inactive.
            int nonDirectorNeeded = 0;
            foreach (var role in this.CurrentProduction.Concept.GenderRoles) {
                if (role.Job == JobType.Director) {
                    continue;
                }
                nonDirectorNeeded++;
            }

            if (nonDirectorNeeded == this.characterMap.Count) // Director does not specify a character
            {
                return true;
            }

            return false;
        }

        private Concept CurrentConcept {
            get {
                return this.CurrentProduction == null ? null : this.CurrentProduction.Concept;
            }
        }

        public void BindWorkerToScene(Worker worker, int slot) {
            // Client-side; does nothing until a film scene exists, and CreateFilmScene then
            // replays all mapped slots.
            if(this.filmScene == null) {
                return;
            }
            this.filmScene.setCharacter(slot, worker.PersonInfo, true);
            UpdateWorkerVisibility();
        }

        public void UnbindWorkerFromScene(int slot) {
            if (this.filmScene == null) {
                return;
            }
            this.filmScene.setCharacter(slot, null, false);
            UpdateWorkerVisibility();
        }

        public void ServerBindWorker(Worker worker) {
            if (worker == null) {
                return;
            }
            var production = (StudioProduction) this.Production;
            // The worker's role from the production decides which clothes flag a slot must carry.
            var jobType = production.GetGenderRoleOf(worker).Job;

            for (int i = 0; i < this.filmInfo.getCharacterCount(); i++) // Suche nach freier Character-Map im Concept
            {
                if (this.characterMap.ContainsKey(i)) {
                    continue;
                }

                // A slot fits an Actor_Male, Actor_Female or Showhost when its first clothes value
                // contains the matching flag. A job type whose numeric value is 0 fits any slot,
                // and every other job fits none, so those workers stay unbound.
                if (!((jobType == JobType.Actor_Male && (this.filmInfo.getCharacter(i).clothes.first & PersonManager.Clothes.male) == PersonManager.Clothes.male) ||
                      (jobType == JobType.Actor_Female && (this.filmInfo.getCharacter(i).clothes.first & PersonManager.Clothes.female) == PersonManager.Clothes.female) ||
                      (jobType == JobType.Showhost && (this.filmInfo.getCharacter(i).clothes.first & PersonManager.Clothes.show_host) == PersonManager.Clothes.show_host) ||
                      jobType == 0)) {

                    continue;
                }

                // Example: with slot 0 already mapped and slot 1 carrying the male flag, an
                // Actor_Male takes slot 1 and the loop stops.
                this.characterMap[i] = worker;

                Game.Instance.SendMultipleAddressMessage(this.Station, 
                    new BindStudioWorkerMessage(this, worker, i, true));

                UpdateWorkerVisibility();

                this.lastBinding[i] = worker;
                break;
            }
        }

        public void ServerUnbindWorker(Worker worker) {
            if (worker == null) {
                return;
            }
            // Only the first slot holding the worker is freed, and the loop stops right after the
            // removal, so the key enumeration does not continue over a changed dictionary.
            foreach (int slot in this.characterMap.Keys) {
                if (this.characterMap[slot] == worker) {
                    // The worker's own figure is shown again once it leaves its character.
                    worker.Visible = true;
                    this.characterMap.Remove(slot);
                    Game.Instance.SendMultipleAddressMessage(this.Station,
                        new BindStudioWorkerMessage(this, worker, slot, false));
                    UpdateWorkerVisibility();
                    break;
                }
            }
        }

        protected override void CreateVisualization() {
            base.CreateVisualization();
            // Rebuilds the set when the visualization is recreated while a concept is in
            // production.
            if (this.Production != null && ((StudioProduction) this.Production).Concept != null) {
                CreateFilmScene();
            }
        }

        protected override void DestroyVisualization() {
            TearDownSet(false);
            this.StopParticle("studioProduction");
            base.DestroyVisualization();
        }

        private bool IsWorkerInScene(Worker worker) {
            if (!this.characterMap.ContainsValue(worker)) {
                return false;
            }

            if(!SceneIsActive) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checks run in order: a film must exist, employees must not have left, a production
        /// must exist, and that production must be running with every required slot mapped.
        /// </summary>
        private bool SceneIsActive {
            get {
                if (this.filmInfo == null && this.filmScene == null) {
                    return false;
                }

                if (Station.EmployeesLeft) {
                    return false;
                }

                if (this.CurrentProduction == null) {
                    return false;
                }

                return !this.CurrentProduction.IsPaused && RequiredCharactersBound();
            }
        }

        private void UpdateWorkerVisibility() {
            if(ThreadManager.IsClient) {
                ClientUpdateWorkerVisibility();
            } else {
                ServerUpdateWorkerVisibility();
            }
        }

        private void ClientUpdateWorkerVisibility() {
            if (filmScene == null) {
                return;
            }
            for(int i = 0; i < filmScene.getCharacterCount(); i++) {
                filmScene.setCharacterVisibility(i, SceneIsActive);
            }
        }

        private void ServerUpdateWorkerVisibility() {
            foreach(var pair in this.characterMap) {
                Worker worker = pair.Value;
                bool inScene = IsWorkerInScene(worker);
                if(ThreadManager.IsServer) {
                    // A mapped worker's own figure stays visible only while it is not part of an
                    // active scene.
                    worker.Visible = !inScene || !SceneIsActive;
                }
            }
        }

        private void OnPausePlaySwitch(bool status) {
            UpdateWorkerVisibility();
            // Only a client with a built set asks the game mode to refresh this room's ambient.
            if (ThreadManager.IsServer || filmScene == null) return;
            ClientMain.ModeGame.ChangeRoomsAmbient(this);
        }

        public override void On_RenderUpdate() {
            base.On_RenderUpdate();

            if(SceneIsActive && CurrentProduction != null && !CurrentProduction.IsPaused) {
                // Advances the film to the current game time on each render frame while the scene
                // is active.
                filmScene.update(Game.Instance.Time.GameTime);
            }
        }

        public override PopupType GetPopupType() {
            return PopupType.Studio;
        }

        public override string GetAmbientId() {
            // Priority order: the active sabotage's name first, then the film file name without
            // extension while producing (for example a/b.ext gives b), and otherwise the room type
            // id.
            if (ActiveSabotage != null) {
                return ActiveSabotage.Name;
            }
            if (CurrentProduction != null && !CurrentProduction.IsPaused) {
                return Path.GetFileNameWithoutExtension(filmScene.FilenameFilmEx);
            }
            return RoomTypeId;
        }
    }
}
