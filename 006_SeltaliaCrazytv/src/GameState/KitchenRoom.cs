/*
 * A room of kind "kitchen" that tells GUI listeners to refresh after each simulation update. A new
 * subscriber is called immediately on subscribing, so it can draw the current state at once.
 */
using System;
using System.Drawing;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
	[Serializable()]
	public class KitchenRoom:Room
	{
		[NonSerialized]
		private Action guiUpdateRequired;
		public event Action GuiUpdateRequired
		{
			add
			{
				this.guiUpdateRequired += value;
				this.OnGuiUpdateRequired();
			}
			remove
			{
				this.guiUpdateRequired -= value;
			}
		}
		public KitchenRoom(int objectId) : base(objectId) {}
		/// <summary>
		/// The station must be an ElevatorStation, or the cast throws.
		/// </summary>
		public KitchenRoom(Station station, Point position, Orientation orientation) : base((ElevatorStation)station, "kitchen", position, orientation)
		{
		}
		
		public override void On_SimulationUpdate()
		{
			base.On_SimulationUpdate();
			this.OnGuiUpdateRequired();
		}
		
		private void OnGuiUpdateRequired()
		{
			if (this.guiUpdateRequired != null) {
				this.guiUpdateRequired();
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing) {
				// Drops all GUI handlers so the disposed room no longer calls them.
				this.guiUpdateRequired = null;
			}
			base.Dispose(isDisposing);
		}

	}
}
