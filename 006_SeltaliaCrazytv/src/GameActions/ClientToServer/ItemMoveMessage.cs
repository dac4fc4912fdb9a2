/*
 * Client-to-server request to move one item between two named drag-and-drop slots. The constructor
 * records the item's id and the source and target DragDropIds. On the receiving side, Handle
 * resolves each owner object, asks it for the named slot, removes the item from the source and
 * adds it to the target. AddToDestination applies the money and state side effects of moving items
 * into or out of the auction lists and of hiring an offered worker. If the target refuses the
 * item, it is put back into the source slot. Any exception is logged and not rethrown.
 */
using System;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Util;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ItemMoveMessage : Message
    {
        public const byte ID = 18;
        protected int itemId;
        protected DragDropId fromId;
        protected DragDropId toId;

        #region Properties

        public override byte MessageType
        {
            get { return ID; }
        }
        public int ItemId
        {
            get { return itemId; }
            private set { itemId = value; }
        }
        public DragDropId FromId
        {
            get { return fromId; }
            private set { fromId = value; }
        }
        public DragDropId ToId
        {
            get { return toId; }
            private set { toId = value; }
        }

        #endregion

        public ItemMoveMessage()
            : base()
        {
        }

        public ItemMoveMessage(int playerId, DragDropData data)
            : base()
        {
            // With no item in the drag data, itemId keeps its default of 0.
            GameObject item = data.Item;
            if (item != null)
            {
                this.itemId = item.ObjectId;
            }
            this.fromId = data.From;
            this.toId = data.To;
        }

        public override void Handle(Game gameState, Player player)
        {
            try
            {
                var station = player.Station;
                var avatar = player.Avatar;

                var item = gameState.GetObject(ItemId);

                // Both owners must implement INamedSlotContainer; otherwise the cast throws and
                // the catch below logs it.
                var fromBuilding = (INamedSlotContainer)gameState.GetObject(FromId.ownerId);
                var toBuilding = (INamedSlotContainer)gameState.GetObject(ToId.ownerId);

                var fromContainer = fromBuilding.GetSlot(FromId.dragDropName);
                var toContainer = toBuilding.GetSlot(ToId.dragDropName);

                // A worker put on a job or into training stays on the staff; only its slot takes it.
                bool keep = toContainer is WorkerSlot && fromContainer == station.Employees;
                // This short-circuits: when keep is true the source slot is not touched at all.
                bool removed = keep || this.RemoveFromDestination(fromContainer, item);
                if (!removed)
                {
                    // Only the requesting player is told that the item could not be taken out of
                    // its source slot.
                    gameState.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(player.ObjectId, new ShowFeedbackMessage("feedback_text_46"))); 
                    return;
                }

                bool added = this.AddToDestination(fromContainer, toContainer, item, player);

                // Rolls back the removal when the target refused the item. With keep set nothing
                // was removed, so nothing is put back.
                if (!added && !keep)
                {
                    fromContainer.AddGameObject(item);
                }

                added = true;
            }
            catch (Exception ex)
            {
                Seltalia.Util.LogSystem.Logging.Error(ex);
            }
        }

        /// <summary>
        /// Every side effect below runs only after the target has accepted the item. Moving an item
        /// from an inventory into an auction list credits its price and marks it as at auction.
        /// Moving it from an auction list into an inventory debits the price and clears the mark.
        /// </summary>
        protected bool AddToDestination(IGameObjectContainer from, IGameObjectContainer to, GameObject item, Player player)
        {
            if (to.AddGameObject(item))
            {
                if(from is Inventory && to.Equals(Game.Instance.AuctionManager.OfferedTelecasts))
                {
                    player.Station.IncreaseMoney(((item as Telecast).Price), MoneyIncreaseReason.Undefined);
                    (item as Telecast).IsAtAuction = true;
                }
                else if (from is Inventory && to.Equals(Game.Instance.AuctionManager.OfferedConcepts))
                {
                    player.Station.IncreaseMoney(((item as Concept).Price), MoneyIncreaseReason.Undefined);
                    (item as Concept).IsAtAuction = true;
                }
                if (to is Inventory && from.Equals(Game.Instance.AuctionManager.OfferedTelecasts))
                {
                    player.Station.DecreaseMoney(((item as Telecast).Price), MoneyDecreaseReason.BuyMedia);
                    (item as Telecast).IsAtAuction = false;
                    // The station's bought-telecast count is incremented before the event is
                    // raised, so the condition sees the new total; if the count was 2, the event
                    // carries 3.
                    GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(player.Station, new Condition_Buy(++player.Station.BoughtTelecastCount)));
                }
                else if (to is Inventory && from.Equals(Game.Instance.AuctionManager.OfferedConcepts))
                {
                    player.Station.DecreaseMoney(((item as Concept).Price), MoneyDecreaseReason.BuyMedia);
                    (item as Concept).IsAtAuction = false;
                }
                // Hiring moves a worker from the offered employees into the station's staff. It
                // charges the worker's ModifiedPrice, binds the worker to the station and makes it
                // visible.
                if(from.Equals(Game.Instance.AuctionManager.OfferedEmployees) && to.Equals(player.Station.Employees))
                {
                    var worker = (Worker)item;
                    player.Station.DecreaseMoney((item as Worker).ModifiedPrice, MoneyDecreaseReason.PersonellCosts);
                    worker.IsAtAuction = false;
                    worker.Station = player.Station;
                    worker.Visible = true;
                    player.Station.AddEmployee(worker);
                    // Brings the new hire in line with the rest of the staff: if they have already
                    // left for the day, its day is ended too; otherwise its day is started.
                    if (player.Station.EmployeesLeft)    // End day anyway 
                    {
                        player.Station.GuyEndDay(worker);
                    }
                    else     // Start day anyway
                    {
                        player.Station.GuyStartDay(worker);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Virtual, so derived messages can change how the item leaves its source. The result
        /// decides whether Handle goes on to add the item.
        /// </summary>
        protected virtual bool RemoveFromDestination(IGameObjectContainer from, GameObject item)
        {
            return from.RemoveGameObject(item);
        }
    }
}
