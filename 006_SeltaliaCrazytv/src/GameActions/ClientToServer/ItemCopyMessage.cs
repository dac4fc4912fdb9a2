/*
 * Handles a client request to copy an item into a named slot of a game object, reusing the move
 * message's data but leaving the source untouched. Handle drops the request if it involves another
 * player's station or avatar, then adds the item to the target slot.
 */
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameState;
using System;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ItemCopyMessage : ItemMoveMessage
    {
        /// <summary>
        /// The new keyword hides the base message's ID, so MessageType reports this message's own
        /// type value.
        /// </summary>
        public new const byte ID = 17;

        public override byte MessageType
        {
            get { return ID; }
        }

        public ItemCopyMessage()
            : base() { }

        public ItemCopyMessage(int inPlayerId, DragDropData oData)
            : base(inPlayerId, oData) { }

        public override void Handle(Game gameState, Player player)
        {
            // A copy into the slot it came from (same slot name, same owner) is dropped; a null
            // FromId skips this check.
            if ((this.FromId != null) && (this.FromId.dragDropName == this.ToId.dragDropName) && (this.FromId.ownerId == this.ToId.ownerId))
                return;

            var station = player.Station;
            var avatar = player.Avatar;

            GameObject item = gameState.GetObject(this.ItemId);
            var toBuilding = (INamedSlotContainer)gameState.GetObject(ToId.ownerId);
            var fromBuilding = this.FromId == null ? null : gameState.GetObject(FromId.ownerId);
            // No copy comes from or goes into another player's station or avatar, and one from the
            // player's own must name an item that its slot holds.
            if (IsOtherPlayers(toBuilding, station, avatar) || IsOtherPlayers(fromBuilding, station, avatar)
                || ((fromBuilding is Station || fromBuilding is Avatar) && !((INamedSlotContainer)fromBuilding).GetSlot(FromId.dragDropName).ToObjectIdCollection().Contains(this.ItemId)))
                return;
            var toContainer = toBuilding.GetSlot(ToId.dragDropName);
            bool added = this.AddToDestination(toContainer, item);
        }

        private static bool IsOtherPlayers(object owner, Station station, Avatar avatar)
        {
            // True only for a station or avatar other than the sending player's; any other owner,
            // or null, gives false.
            return (owner is Station && owner != station) || (owner is Avatar && owner != avatar);
        }

        protected bool AddToDestination(IGameObjectContainer to, GameObject item)
        {
            return to.AddGameObject(item);
        }

        protected override bool RemoveFromDestination(IGameObjectContainer from, GameObject item)
        {
            // Do not remove, as item was copied (taken from an infinite source)
            return true;
        }
    }
}
