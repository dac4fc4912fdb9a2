/*
 * Base for game processes that run during simulation updates and can be paused. The pause state is
 * a network variable. Setting it raises PlayPauseSwitched, and on the server it also raises
 * GuiUpdateRequired. GUI listeners are also notified on every simulation update.
 */
using System;
using System.Runtime.CompilerServices;

namespace Seltalia.Crazytv.GameState
{
	/// <summary>
	/// Base of different processes, which only take place while it is "Playing".
	/// </summary>
	[Serializable]
	public abstract class PausableProcess : GameObject
	{
		protected readonly Seltalia.Crazytv.GameSystem.Network.NetworkVar<Boolean> isPaused;

		/// <summary>
		/// Add and remove on this event are synchronized. Handlers receive the paused state.
		/// </summary>
		private Action<bool> playPauseSwitched;
		/// <summary>
		/// Handlers are neither serialized nor networked, so they must be re-subscribed on each
		/// side.
		/// </summary>
		[NonSerialized]
		[Crazytv.GameSystem.Network.Network(isNetworked=false)]
		private Action guiUpdateRequired;

		public PausableProcess(int objectId) : base(objectId)
		{}
		
		protected readonly Crazytv.GameSystem.Network.NetworkVar<Room> room;
		public bool IsPaused
		{
			get
			{
				return this.isPaused;
			}
			set
			{
				isPaused.Set(value);
				// Listeners get the value read back from IsPaused after the set.
				this.OnPlayPauseChanged(isPaused);

				if (!Game.Instance.IsClient)
					OnGuiUpdateRequired();
			}
		}
		public event Action<bool> PlayPauseSwitched
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				playPauseSwitched += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				playPauseSwitched -= value;
			}
		}
		public event Action GuiUpdateRequired
		{
			add
			{
				this.guiUpdateRequired += value;
				// A new subscriber is called at once, so it gets the current state without waiting
				// for the next update.
				this.OnGuiUpdateRequired();
			}
			remove
			{
				this.guiUpdateRequired -= value;
			}
		}
		public Room Room
		{
			get { return this.room; }
			set { this.room.Set(value); }
		}
		/// <summary>
		/// Only this constructor registers the process with the simulation updater. Objects built
		/// with the objectId constructor are not added here.
		/// </summary>
		protected PausableProcess()
		{
			Game.Instance.Time.UpdaterSimulation.Add(this);
		}
		protected void OnGuiUpdateRequired()
		{
			if (guiUpdateRequired != null)
				guiUpdateRequired();
		}
		protected void OnPlayPauseChanged(bool status)
		{
			if (playPauseSwitched != null)
				this.playPauseSwitched(IsPaused);
		}

		protected override void NetClass_Deserialize(System.IO.BinaryReader inStream)
		{
			base.NetClass_Deserialize(inStream);
		}
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing) {
				guiUpdateRequired = null;
			}
			base.Dispose(isDisposing);
		}
		/// <summary>
		/// By default switching to play is always allowed. Subclasses can override this to refuse.
		/// </summary>
		public virtual bool CheckForSwitchToPlayPossible()
		{
			return true;
		}

		public override void On_SimulationUpdate()
		{
			OnGuiUpdateRequired();
			base.On_SimulationUpdate();
		}
	}
}
