/*
 * Names one drag-and-drop slot by its owner's object id and the slot's name, which ItemMoveMessage
 * resolves through GetSlot.
 */
using System;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class DragDropId
    {
        public int ownerId;
        public string dragDropName;

        public DragDropId(int ownerId, string dragDropName)
        {
            this.ownerId = ownerId;
            this.dragDropName = dragDropName;
        }

        public DragDropId()
        {
        }
    }
}
