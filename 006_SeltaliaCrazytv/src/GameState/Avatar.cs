/*
 * Models the player-controlled character: it extends Guy with an owning player, an inventory and a
 * controllable flag. Setting Player rewires the tech-tree subscription and recomputes inventory
 * capacity. Speed and the briefcase and segway visuals also come from the station's tech-tree
 * modifiers. Floor-dependent lookups such as the path finder, the current room and visibility go
 * through the player's floor level rather than the station. The inventory is exposed as the only
 * named slot, and the local player's avatar gets a marker tinted in its station colour.
 */
using System;
using System.Drawing;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameState.Pathfinding;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.Threading;
using Mogre;
using Core = Mogre.Root;
using Math = System.Math;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Seltalia.Crazytv.GameState
{
	/// <summary>
	/// Represents a human player character in the game world
	/// </summary>
	[Serializable]
	public class Avatar : Guy, INamedSlotContainer
	{
		#region Progress
        protected readonly NetworkVar<Player> player = new NetworkVar<Player>();
	    public Player Player
	    {
            get { return player; }
	        set
	        {
                // Returning early for the same player avoids removing and re-adding the same
                // handler.
                if (value == Player)
                    return;
                // The old player's handler is removed first so its tech-tree changes stop altering
                // this avatar's inventory capacity.
                if (Player != null)
                {
                    Player.Station.TechTree.OnTechTreeChanged -= OnTechTreeChanged;
                }
                player.Set(value);
                inventory.Owner = player;
	            if (Player != null)
	            {
                    Player.Station.TechTree.OnTechTreeChanged += OnTechTreeChanged;
                    // Called at once so capacity matches the new player's tech tree without
                    // waiting for a change event.
                    OnTechTreeChanged();
	            }
	        }
	    }

		public void OnTechTreeChanged()
		{
			// Math.Round uses banker's rounding here, so a modified value of 2.5 gives capacity 2
			// and 3.5 gives 4.
			inventory.Capacity = (int)Math.Round(Player.Station.TechTree.modifyValue(TechData.Modifier.inventory));
		}

		protected readonly Inventory inventory;

		public Inventory Inventory
		{
			get { return inventory; }
		}

		protected readonly NetworkVar<bool> controllable = new NetworkVar<bool>();

		public bool Controllable
		{
			get { return controllable; }
			set
			{
				// Set is only called when the value actually differs.
				if (controllable != value)
				{
					controllable.Set(value);
				}
			}
		}
        #endregion

        #region Event Delegates and Events

        /// <summary>
		/// Event Delegate fired when name changed
		/// </summary>
		public event Action NameChanged;

        #endregion
		#region Constructors
		///<summary>
		///	Network-constructor
		///</summary>
		///<remarks>only for the network library, create new avatar using the 
		///constructor</remarks>
		public Avatar(int objectId) : base(objectId)
		{
			
		}

        public Avatar(string id, bool female, string firstName, string lastName, ElevatorStation station, Point cellPosition, PointF cellPrecisePosition, float yaw)
			: base(id, female, firstName, lastName, station, cellPosition, cellPrecisePosition, yaw)
		{
			// Names the inventory and gives it the default capacity, which is replaced by the
			// tech-tree value once a Player is assigned.
			inventory.Initialize(ObjectId);

			controllable.Set(true);
        }
        #endregion

        protected override void OnInitObjectClient()
		{
			base.OnInitObjectClient();
			// Only the local player's avatar gets a marker, which CreateVisualization then tints.
			if(Game.Instance.GetLocalPlayer() == Player)
			{
                Marker = true;
			}
		}

	    public override NetworkedPathFinder ActivePathFinder
	    {
            // Uses the floor at the player's floor level, not the avatar's station floor as Guy
            // does.
            get { return Game.Instance.Elevator.GetStation(Player.FloorLevel).Floor.Pathfinder; }
	    }

		public override float Speed
		{
			get
			{
                return Station.TechTree.modifyValue(TechData.Modifier.max_speed);
			}
		}

        #region INamedSlotContainer Members

        public bool ContainsSlot(string sName)
        {
            return GetSlot(sName) != null;
        }

        public IGameObjectContainer GetSlot(string sName)
        {
            // The inventory is the only slot, matched by case-sensitive string equality;
            // Inventory.Initialize names it "Inventory".
            if(sName == inventory.Name)
                return inventory;
            return null;
        }
        #endregion

        public Room GetCurrentRoom()
        {
            return Game.Instance.Elevator.GetStation(Player.FloorLevel).Floor.GetRoomAtCell(CellPosition);
        }

        protected override void CreateVisualization(bool temp)
        {
            base.CreateVisualization(temp);
            // The briefcase and segway are only switched on here when their modifier is positive;
            // this method never switches them off.
            if (Station.TechTree.modifyValue(TechData.Modifier.briefcase) > 0)
            {
                PersonVisuals.setBriefcase(true);
            }
            if (Station.TechTree.modifyValue(TechData.Modifier.segway) > 0)
            {
                PersonVisuals.setSegway(true);
            }
            if(marker)
            {
                ColourValue mark = GameData.Instance.StationsData.GetColor(Player.Station.StationIndex);
                // The station colour is drawn on the marker at 70% opacity.
                mark.a = 0.7f;
                ClientMain.App.Scene.SetEntityShaderParamFloat4(markerEntity, "uMaterialColour", mark);
            }
        }

        protected override void DestroyVisualization()
        {
			base.DestroyVisualization();			
        }
		internal void SetPersonInfo(MudTV.AseParser.Person.PersonInfo personInfo)
		{
		    // Female is true only when the female bit is set in the clothes flags.
		    female.Set((personInfo.clothes.first & Seltalia.MudTV.AseParser.PersonManager.Clothes.female) == Seltalia.MudTV.AseParser.PersonManager.Clothes.female);
			this.personInfo.Set(personInfo);
            // Names from the person info are used only when both first and last name are still
            // empty, so an existing name is kept.
            if(string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName))
                SetName(personInfo.firstName,personInfo.lastName);
            CreateCurrentPersonInGame(null);
		}

        public void SetName(string firstName, string lastName)
        {
            this.firstName.Set(firstName);
            this.lastName.Set(lastName);
            // Raised after both names are set, so handlers see the complete new name.
            if (NameChanged != null)
                NameChanged();
        }

        protected override bool ShouldBeVisibleCheck()
        {
            // Visible only when the owning player is on the same floor level as the local player.
            return Player.FloorLevel == Game.Instance.GetLocalPlayer().FloorLevel;
        }
    }
}
