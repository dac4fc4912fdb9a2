/*
 * Moves everything the player's avatar carries, except sabotages, into the station's archives.
 * Concepts, telecasts and advertising contracts each go to their own archive collection.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class MoveInventoryToArchiveMessage : Message
    {
        public const byte ID = 19;

        public override byte MessageType
        {
            get { return MoveInventoryToArchiveMessage.ID; }
        }

        public MoveInventoryToArchiveMessage()
        {
        }

        public override void Handle(Game gameState, Player player)
        {
            try
            {
                Inventory inventory = player.Avatar.Inventory;
                Station station = player.Station;

                // Walks backwards so that removing the current entry does not shift the indices
                // still to be visited.
                for (int i = inventory.Count - 1; i >= 0; i--)
                {
                    GameObject obj = inventory[i];
                    if (obj is Sabotage) continue;
                    // Advertising contracts are moved even when the archive is full. Concepts and
                    // telecasts stay in the inventory once ArchiveIsFull returns true.
                    if (obj is AdvertisingContract || !station.ArchiveIsFull())
                    {
                        inventory.RemoveGameObject(obj);
                        if (obj is Concept)
                        {
                            station.ArchiveConcepts.AddGameObject(obj);
                        }
                        else if (obj is Telecast)
                        {
                            station.ArchiveTelecasts.AddGameObject(obj);
                        }
                        else if (obj is AdvertisingContract)
                        {
                            station.ArchiveAdvertisingContracts.AddGameObject(obj);
                        }
                        else
                        {
                            // Any other type throws; the catch below logs it, and the remaining
                            // entries are not visited.
                            throw new ArgumentException("Argument was not something you can save in the inventory");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Error(e);
            }
        }
    }
}
