/*
 * Event data that carries the game object an event is about.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
    [Network(isNetworked = false)]
	public class GameObjectEventArgs : EventArgs
    {
        public GameObjectEventArgs(GameObject affectedGameObject)
        {
			this.AffectedGameObject = affectedGameObject;
        }
		public GameObject AffectedGameObject
		{
			get;
			private set;
		}
    }
}
