/*
 * Client-to-server message carrying only an object id. On the receiving side, Handle looks the
 * object up in the game state and adds it to the sending player's avatar inventory.
 */
using System;

using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    // deprecated, use ItemCopyMessage instead. is used to fill up the inventory at the beginning
    [Serializable]
    public class AddToInventoryMessage : Message
    {
        public const byte ID = 2;

        protected int itemId;

        public override byte MessageType
        {
            get { return ID; }
        }

        public AddToInventoryMessage() : base()
        {
        }

        /// <summary>
        /// Only the id is stored, so the receiver resolves the object from its own game state.
        /// </summary>
        public AddToInventoryMessage(GameObject item)
            : base()
        {
            this.itemId = item.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            player.Avatar.Inventory.Add(gameState.GetObject(itemId));
        }
    }
}
