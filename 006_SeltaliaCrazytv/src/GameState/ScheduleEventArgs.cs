/*
 * Event data that carries the time slot an event is about.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
	[Network(isNetworked = false)]
	public class ScheduleEventArgs : EventArgs
	{
		public ScheduleEventArgs(TimeData affectedSlot)
		{
			this.AffectedSlot = affectedSlot;
		}
		public TimeData AffectedSlot
		{
			get;
			private set;
		}
	}
}
