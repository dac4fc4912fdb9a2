/*
 * Keeps a networked list of game objects, each with its own client and server flag. When
 * RaiseUpdatesNow is called, it applies a single action to every entry whose flag matches the side
 * that is running. The action must be set through CommonInit before RaiseUpdatesNow reaches a
 * matching entry. Add takes either explicit flags or the defaults given to the constructor, and
 * skips an object that is already listed. Remove and Contains find entries by ObjectId.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// UpdateManager manages the event handling of a special list of game objects.
    /// Invokes a specific action (event) on objects, which are partly controlled.
    /// 
    /// Purpose: To disconnect specific events from the hierarchical game object updates.
    /// Note: Command insert necessary objects by yourself.
    /// </summary>
    [Serializable]
    public class UpdateManager : GameObject
    {
        /// <summary>
        /// Wraps one game object with the two flags that decide on which side the action runs for
        /// it.
        /// </summary>
        [Serializable]
        protected class UpdateObject : NetworkedClass, IEquatable<UpdateObject>
        {
            public readonly NetworkVar<GameObject> gameObject;
            public readonly NetworkVar<bool> onClient;
            public readonly NetworkVar<bool> onServer;

            public UpdateObject() { }

            public UpdateObject(GameObject gameObject, bool onClient, bool onServer)
            {
                this.gameObject.Set(gameObject);
                this.onClient.Set(onClient);
                this.onServer.Set(onServer);
            }

            /// <summary>
            /// Two wrappers are equal when their objects share an ObjectId. The result is false if
            /// either wrapped object is null.
            /// </summary>
            public bool Equals(UpdateObject other)
            {
                if (other == null || other.gameObject == null)
                    return false;
                GameObject go = gameObject;
                GameObject otherGO = other.gameObject;
                if (go == null || otherGO == null)
                    return false;

                return go.ObjectId == otherGO.ObjectId;
            }

            public override string ToString()
            {
                return "UpdateObject -> " + ((GameObject)gameObject).ToString();
            }
        }

        protected readonly NetworkList<UpdateObject> updatables;
		protected readonly NetworkVar<bool> defaultOnClient;
		protected readonly NetworkVar<bool> defaultOnServer;
		protected Action<GameObject> foreachAction;

        public UpdateManager(int objectId)
		    : base(objectId)
		{}

		public UpdateManager(bool defaultOnClient, bool defaultOnServer)
		{
            this.defaultOnClient.Set(defaultOnClient);
            this.defaultOnServer.Set(defaultOnServer);
        }

        public void CommonInit(Action<GameObject> action)
        {
            this.foreachAction = action;
        }

		public void RaiseUpdatesNow()
		{
			// Chooses per entry by side. For example, an entry with onClient true and onServer
			// false is acted on only when ThreadManager reports the client.
			updatables.ForEach(go => Action(go, ThreadManager.IsClient));
		}

		private void Action(UpdateObject entry, bool isClient)
		{
			if (isClient && entry.onClient)
			{
				foreachAction(entry.gameObject);
			}
			else if (!isClient && entry.onServer)
			{
				foreachAction(entry.gameObject);
			}
		}

		public void Add(GameObject updatable)
		{
            // Uses the defaults given to the flag-taking constructor.
            this.Add(updatable, defaultOnClient, defaultOnServer);
		}

		public void Add(GameObject updatable, bool onClient, bool onServer)
		{
            UpdateObject updater = new UpdateObject(updatable, onClient, onServer);

		    // Adds only when no equal wrapper is present, so adding the same object again does not
		    // create a second entry, even with different flags.
		    if (!updatables.Contains(updater))
		    {
                updatables.Add(updater);
		    }
        }

		public void Remove(GameObject updatable)
		{
			// Removing an object that is not listed does nothing.
			int index = Find(updatable.ObjectId);

			if (index >= 0)
			{
				updatables.RemoveAt(index);
			}
		}

        public bool Contains(GameObject updatable)
        {
            return Find(updatable.ObjectId) != -1;
        }

        /// <summary>
        /// Finds a GameObject within this UpdateManager. If not found, -1 is returned.
        /// </summary>
        private int Find(int objectID)
        {
            for (int i = 0; i < updatables.Count; i++)
			{
                // Compares the wrapped objects' ObjectIds in list order and returns the first
                // matching index.
                if (((GameObject)updatables[i].gameObject).ObjectId == objectID) return i;
			}

            return -1;
        }

        /// <summary>
        /// Clears all listed entries.
        /// </summary>
        public void Clear()
        {
            updatables.Clear();
        }
	}
}
