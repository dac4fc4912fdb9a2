/*
 * Builds and applies the game-state stream that goes from the server to the clients. A full
 * initialization writes every object's type id and object id, then each object's complete state,
 * then an end marker. An update writes the new objects, then the changed objects queued through
 * NotifyDirty, the end marker, and finally the ids of removed objects. On the client, all objects
 * are created before any state is read, then NetClass_ObjectCreated runs, then the pending events
 * and post-deserialize actions, and removals come last. Writer and reader must keep these sections
 * in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Seltalia.Crazytv.GameActions;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.Server;
using Seltalia.Util;

namespace Seltalia.Crazytv.GameSystem.Network
{
    public static class GameUpdateStreamer
    {
        /// <summary>
        /// The readers treat -1 in the object-id position as the end of the state section, so no
        /// streamed object may have that id.
        /// </summary>
        const int MARKER_ENDOFGAMEOBJECTS = -1;

        /// <summary>
        /// Looked up once in the static constructor and reused for every stream.
        /// </summary>
        static ISerializer<short> serializerTypeId;
        static ISerializer<int> serializerObjectId;
        static ISerializer<int> serializerObjectCount;
        static ISerializer<byte> serializerNetworkId;
        static GameUpdateStreamer()
        {
            serializerTypeId = Factory<short>.Get();
            serializerObjectId = Factory<int>.Get();
            serializerObjectCount = Factory<int>.Get();
            serializerNetworkId = Factory<byte>.Get();
        }


        /// <summary>
        /// Filled by NotifyDirty with no duplicate check and drained by WriteClientUpdate, which
        /// decides through _NeedsUpdate whether each entry is streamed.
        /// </summary>
        static Queue<GameObject> dirtyGameObjects = new Queue<GameObject>(MAX_GAMEOBJECTS);

        public static Queue<Action> ClientPostDeserializeEvents { get { return clientPostDeserializeEvents; } }
        /// <summary>
        /// These actions run once, in queue order, after each applied update; Reset clears them,
        /// and ApplyClientInitialization does not run them.
        /// </summary>
        static Queue<Action> clientPostDeserializeEvents = new Queue<Action>(MAX_GAMEOBJECTS);
        
        /// <summary>
        /// Classes whose events are held back until all objects exist;
        /// Client_CallNetClassesWithPendingEvents drains this queue after an initialization or
        /// update has been applied.
        /// </summary>
        static Queue<NetworkedClass> client_NetClassesForPendingEvents = new Queue<NetworkedClass>();

        public static void Reset()
        {
            dirtyGameObjects.Clear();
            ClientPostDeserializeEvents.Clear();
        }

        // Client first init
        public static void WriteClientInitialization(Game serverState, BinaryWriter outStream)
        {
            // All type and id pairs come before any state, so ApplyClientInitialization can create
            // every object before it reads any object's state.
            serializerObjectCount.SerializeComplete(serverState.AllObjects.Count, outStream);
            foreach (GameObject go in serverState.AllObjects)
            {
                serializerTypeId.SerializeComplete(NetworkTypeIdentification.GetIdOfType(go.GetType()), outStream);
                serializerObjectId.SerializeComplete(go.ObjectId, outStream);
            }
            foreach (GameObject go in serverState.AllObjects)
            {
                // ApplyClientInitialization reads an object id before each state block and passes
                // the rest to NetClass_ApplyChanges, so each complete stream must begin with the
                // object's id.
                go.NetClass_StreamComplete(outStream);
            }
            serializerObjectId.SerializeComplete(MARKER_ENDOFGAMEOBJECTS, outStream); // Debugging marker
        }
        
        public static void Client_AddNetClassForPendingEvents(NetworkedClass netClass)
        {
            client_NetClassesForPendingEvents.Enqueue(netClass);
        }

        // Call after all netclasses have been created and filled (so that events that are sent to the new clients are valid again)
        private static void Client_CallNetClassesWithPendingEvents()
        {
            while (client_NetClassesForPendingEvents.Count > 0)
            {
                NetworkedClass netClass = client_NetClassesForPendingEvents.Dequeue();

                netClass.NetClass_RaisePendingEvents();
            }
        }

        public static void ApplyClientInitialization(BinaryReader inStream)
        {
            int count = serializerObjectCount.Deserialize(inStream);
            while (count-- > 0)
            {
                short typeId = serializerTypeId.Deserialize(inStream);
                int objectId = serializerObjectId.Deserialize(inStream);
                NetworkTypeHelpers.CreateObject(typeId, objectId); // objects should register themselve automatically
            }

            // State is read into the global client game, not into a passed-in instance as in
            // ApplyClientUpdate.
            Game clientState = ClientMain.App.gameState;
            int marker = serializerObjectId.Deserialize(inStream);
            while (marker != MARKER_ENDOFGAMEOBJECTS)
            {
                // The GetObject result is used without a null check, so every id in this section
                // must belong to an object that already exists on the client.
                clientState.GetObject(marker).NetClass_ApplyChanges(inStream);
                marker = serializerObjectId.Deserialize(inStream);
            }
            // Runs for every known object, and only after the whole state section has been read.
            foreach (GameObject go in clientState.AllObjects)
            {
                go.NetClass_ObjectCreated();
            }

            // Execute pending events
            Client_CallNetClassesWithPendingEvents();
        }


        /// <summary>
        /// Only the initial capacity of the two queues; they still grow beyond it.
        /// </summary>
        const int MAX_GAMEOBJECTS = 65536;
        

        // During update
        public static void NotifyDirty(GameObject go)
        {
            // Server side: called when an object changes, so the next WriteClientUpdate considers
            // it.
            dirtyGameObjects.Enqueue(go);
        }

        public static void WriteClientUpdate(Game serverState, BinaryWriter outStream)
        {
            // Creation records for this update; the state of a new object is written only if it
            // also went through the dirty queue.
            serializerObjectCount.SerializeComplete(serverState.NewGameObjects.Count, outStream);
            foreach (GameObject go in serverState.NewGameObjects)
            {
                serializerTypeId.SerializeComplete(NetworkTypeIdentification.GetIdOfType(go.GetType()), outStream);
                serializerObjectId.SerializeComplete(go.ObjectId, outStream);
            }

            int count = 0;
            while (dirtyGameObjects.Count > 0)
            {
                GameObject go = dirtyGameObjects.Dequeue();
                // Entries whose _NeedsUpdate flag is clear are dropped from the queue without
                // writing anything.
                if (go._NeedsUpdate && serverState.GetObject(go.ObjectId) != null) // Only stream the Object if it was not deleted
                {
                    go.NetClass_StreamChanges(outStream);
                    count++;
                }
            }
            serializerObjectId.SerializeComplete(MARKER_ENDOFGAMEOBJECTS, outStream); // Debugging marker

            // only done when we dispose an object
            serializerObjectCount.SerializeComplete(serverState.RemovedGameObjects.Count, outStream);
            // Removed ids go last, so the client applies all state, creation callbacks and events
            // before it disposes anything.
            foreach (int ID in serverState.RemovedGameObjects)
            {
                serializerObjectId.SerializeComplete(ID, outStream);
            }
        }

        public static void ApplyClientUpdate(Game clientState, BinaryReader inStream)
        {
            // Collected so that only this update's new objects receive NetClass_ObjectCreated.
            List<GameObject> newObjects = new List<GameObject>();

            int objectCount = serializerObjectCount.Deserialize(inStream);
            while (objectCount-- > 0)
            {
                // new objects
                short typeId = serializerTypeId.Deserialize(inStream);
                int objectId = serializerObjectId.Deserialize(inStream);
                newObjects.Add((GameObject)NetworkTypeHelpers.CreateObject(typeId, objectId));
            }

            int marker = serializerObjectId.Deserialize(inStream);
            while (marker != MARKER_ENDOFGAMEOBJECTS)
            {
                clientState.GetObject(marker).NetClass_ApplyChanges(inStream);
                marker = serializerObjectId.Deserialize(inStream);
            }

            foreach (GameObject go in newObjects)
            {
                go.NetClass_ObjectCreated();
            }

            // Pending events run after the creation callbacks and before the post-deserialize
            // actions.
            Client_CallNetClassesWithPendingEvents();

            // The loop checks Count again on each pass, so actions queued by earlier actions also
            // run in this pass.
            while (ClientPostDeserializeEvents.Count > 0)
            {
                ClientPostDeserializeEvents.Dequeue()();
            }

            int removedCount = serializerObjectCount.Deserialize(inStream);
            while (removedCount-- > 0)
            {
                int id = serializerObjectId.Deserialize(inStream);
                GameObject obj = clientState.GetObject(id);
                // Ids that are unknown on the client are skipped.
                if (obj != null) clientState.GetObject(id).Dispose();
            }
        }
    }
}
