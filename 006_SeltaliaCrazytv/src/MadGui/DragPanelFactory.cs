using System;
using Miyagi.Core;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Type check and cursor handling for drag targets. The event args carry the bare dragged item.
    /// </summary>
    public static class DragPanelFactory
    {
        /// <summary>
        /// The target accepts the item when it is an instance of one of the required types (any
        /// item when none are given); the effects are then those both sides allow, else None.
        /// </summary>
        public static void DragEnter(DragEventArgs e, DragDropEffects targetEffects, params Type[] requiredTypes)
        {
            bool accepted = e.Data != null && (requiredTypes == null || requiredTypes.Length == 0);
            if (e.Data != null && !accepted)
            {
                foreach (Type type in requiredTypes)
                {
                    if (type.IsInstanceOfType(e.Data))
                    {
                        accepted = true;
                        break;
                    }
                }
            }
            e.Effects = accepted ? e.AllowedEffects & targetEffects : DragDropEffects.None;
        }

        /// <summary>
        /// Back to the cursor of a drag that is over no target (as DragDropData.Enter sets for an
        /// accepted target).
        /// </summary>
        public static void DragLeave_RestoreCursor()
        {
            GuiManager.Singleton.Cursor.ActiveCursor = CursorType.Move;
        }
    }
}
