/*
 * Holds the items a player's avatar carries, up to Capacity entries. Every Add and Insert passes
 * through _Preprocess, which calls IsAllowed. It then turns an advertising offer into a new
 * contract, or clones and buys a sabotage, before the item is stored. IsAllowed checks capacity,
 * item value, the sabotage room and timer, archive membership while the executive popup is open on
 * the client, and finally the accepted item types. Owner and Capacity are set from outside, by
 * Avatar.
 */
using System;
using System.Linq;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util;
using Seltalia.Util.Threading;
using Math=System.Math;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class Inventory : GameObjectList<GameObject>
    {
        protected readonly NetworkVar<Player> owner = new NetworkVar<Player>();

        public Player Owner
        {
            get { return owner; }
            set { owner.Set(value); }
        }

        protected readonly NetworkVar<int> capacity = new NetworkVar<int>();

        public int Capacity
        {
            get { return capacity; }
            set { capacity.Set(value); }
        }

        protected Inventory()
        {
        }

        public void Initialize(int parentId)
        {
            Initialize("Inventory", parentId);
            // The default capacity comes from the tech data's default inventory modifier, rounded
            // with banker's rounding (2.5 becomes 2).
            Capacity = (int)Math.Round(Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.inventory));
        }

        public int GetTelecastCount()
        {
            int count = 0;
            foreach (GameObject giObj in this)
            {
                // The is test also counts types derived from Telecast.
                if (giObj is Telecast)
                    count++;
            }
            return count;
        }

        public override bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            // Rejections of a zero-rated telecast, a sabotage or a type outside the accepted list
            // leave the key empty.
            rejectionMotiveKey = string.Empty;
            // make sure there is a slot in inventory
            if (Count >= Capacity)
            {
                // With capacity 5, a fifth item is still accepted and a sixth is rejected;
                // capacity 0 rejects everything.
                rejectionMotiveKey = "feedback_text_35";
                return false;
            }
            // do not accept telecast of no value
            if (item is Telecast)
            {
                if(((Telecast) item).Rating.Value == 0)
                {
                    return false;
                }
            }
            if(item is Concept)
            {
                if (((Concept)item).Rating.Value == 0)
                {
                    rejectionMotiveKey = "feedback_text_17";
                    return false;
                }
            }
            if(item is Sabotage)
            {
                // A sabotage can only be taken while the owner's avatar stands in a research room
                // whose buy timer is 0.
                ResearchRoom room = Owner.Station.Floor.GetRoomAtCell(Owner.Avatar.CellPosition) as ResearchRoom;
                if (room == null)
                {
                    return false;
                }
                if(room.SabotageBuyTimer != 0)
                {
                    return false;
                }
            }
            // The archive check runs only on the client and only while the executive popup is
            // open; a scheduled telecast always counts as archived there.
            if (ThreadManager.IsClient)
            {
                if (ClientMain.ModeGame.CurrentPopup is ExecutivePopup)
                {
                    Station station = (Station)ClientMain.App.Player.Avatar.Station;
                    bool isInArchive = item is ScheduledTelecast || (item is Telecast && station.ArchiveTelecasts.Contains((Telecast)item)) ||
                                       (item is AdvertisingContract && station.ArchiveAdvertisingContracts.Contains((AdvertisingContract)item));
                    if (isInArchive)
                    {
                        rejectionMotiveKey = "feedback_text_42";
                        return false;
                    }
                }
            }
            // An item that passed every check is still rejected unless it is one of these six
            // types.
            return item is AdvertisingContract || item is AdvertisingOffer || item is News || item is Concept || item is Telecast || item is Sabotage;
        }

        public override void Add(GameObject item)
        {
            if ((item = _Preprocess(item)) != null)
                base.Add(item);
        }

        public override void Insert(int index, GameObject item)
        {
            if ((item = _Preprocess(item)) != null)
                base.Insert(index, item);
        }

        GameObject _Preprocess(GameObject item)
        {
            string info;
            // Returning null makes Add and Insert drop the item without storing anything.
            if(!IsAllowed(item, out info))
            {
                return null;
            }

            if (item is AdvertisingOffer)
            {
                AdvertisingOffer offer = (AdvertisingOffer)item;
                // The offer itself is not stored; a new contract built for the owner takes its
                // place.
                AdvertisingContract contract = new AdvertisingContract(owner, offer);
                return contract;
            }
            else if (item is Sabotage)
            {
                // The stored sabotage is the clone, not the object passed in.
                item = (item as Sabotage).Clone();
                Sabotage sabotage = (item as Sabotage);
                // IsAllowed has just required this cell to be a research room, so room is set
                // here.
                ResearchRoom room = Owner.Station.Floor.GetRoomAtCell(Owner.Avatar.CellPosition) as ResearchRoom;
                sabotage.BuyUnit(Owner);
                // The timer is reset after the purchase; IsAllowed rejects further sabotage while
                // the timer is non-zero.
                room.ResetSabotageTimer();
            }
            return item;
        }

        public static Inventory _CreateDefaultNetworked(byte propertyIdx)
        {
            // Empty inventory for network creation; Initialize is not called, so it has no name or
            // default capacity yet.
            return new Inventory { networkId = propertyIdx };
        }

        internal int CountOfAdvertisements()
        {
            int advertisementCount = 0;
            foreach (GameObject item in this)
            {
                if (item is AdvertisingContract)
                {
                    advertisementCount++;
                }
            }
            return advertisementCount;
        }
    }
}
