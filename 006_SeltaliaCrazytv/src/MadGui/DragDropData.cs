/*
 * Lets Miyagi controls drag game objects and receive drops, and turns a finished drop into a move
 * or copy network message instead of moving anything locally. EnableDrag hooks MousePressed on a
 * source to start DoDragDrop with a new DragDropData, and a callback sends the resulting effects
 * to success, failure or delete actions. The Enable* drop methods hook DragEnter, DragLeave,
 * DragDrop and MouseReleased on a target. Static registries keep each generated handler so
 * ClearDrag and ClearDrop can detach it, and a static rejection reason is shared between Enter,
 * Leave and the release handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Controls;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// Class for drag and drop functionality on Networked objects.
	/// Items given to this object are never directly moved, simply this object sends a network message to move the object in the game.
	/// </summary>
	[Network(isNetworked = false)]
	public class DragDropData
	{
		public DragDropData(DragDropId from, GameObject item, BaseControl origin)
		{
			From = from;
			Item = item;
			Origin = origin;
		}

		// the item being transferred
		public GameObject Item { get; private set; }
		// the origin of the drag
		public DragDropId From { get; private set; }
		// the control that started the drag
		public BaseControl Origin { get; private set; }
		// the target of the drag, it will be filled in if there is any
		public DragDropId To { get; set; }

		/// <summary>
		/// Gives visual feedback on a failed drag feasibility check or where a check was originally done
		/// </summary>
		static Form ownerControl = null;
		/// <summary>
		/// Filled through the out parameter of IPreCheck.IsAllowed in Enter, shown by
		/// CheckFeedbackCondition on mouse release, and reset to empty by Leave and after each
		/// release.
		/// </summary>
		static string reason;
		/// <summary>
		/// One press handler per drag source; EnableDrag clears an existing entry first, so
		/// enabling a source again replaces its handler instead of stacking a second one.
		/// </summary>
		private static Dictionary<BaseControl, EventHandler<MouseEventArgs>> dragRegistry = new Dictionary<BaseControl, EventHandler<MouseEventArgs>>();
		private static Dictionary<BaseControl, EventHandler<MouseEventArgs>> dropRegistry = new Dictionary<BaseControl, EventHandler<MouseEventArgs>>();
		/// <summary>
		/// Maps each drop target to the DragEnter, DragLeave and DragDrop handlers that an Enable*
		/// method attached, so ClearDrop can detach them too.
		/// </summary>
		private static Dictionary<BaseControl, EventHandler<DragEventArgs>> enterRegistry = new Dictionary<BaseControl, EventHandler<DragEventArgs>>();
		private static Dictionary<BaseControl, EventHandler<DragEventArgs>> leaveRegistry = new Dictionary<BaseControl, EventHandler<DragEventArgs>>();
		private static Dictionary<BaseControl, EventHandler<DragEventArgs>> dragDropRegistry = new Dictionary<BaseControl, EventHandler<DragEventArgs>>();
		
		/// <summary>
		/// Runs on mouse release over a registered drop target. A dialog appears only if the last
		/// Enter was vetoed with a non-empty reason, keyed as owner name + "_" + reason. Both
		/// fields are then cleared so the same rejection is not shown again on the next release.
		/// </summary>
		private static void CheckFeedbackCondition(object sender, MouseEventArgs e)
		{
			
			if (ownerControl != null && !string.IsNullOrEmpty(reason))
				FeedbackDialog.Show(ownerControl, ownerControl.Name + "_" + reason, reason);
			ownerControl = null;
			reason = string.Empty;
		}

		/// <summary>
		/// The payload is always the DragDropData built in EnableDrag, so the cast holds for drags
		/// started here; process callbacks receive the bare game object.
		/// </summary>
		private static object GetSentData(DragEventArgs e)
		{
			DragDropData data = (DragDropData)e.Data;
			return data.Item;
		}

		/// <summary>
		/// A simple implementation that checks for the presence of certain draggable types
		/// </summary>
		private static void Enter(DragEventArgs e, DragDropEffects targetEffects, params System.Type[] requiredTypes)
		{
			// Same checks as the internal Enter, but with no IPreCheck veto.
			Enter(e, targetEffects, null, requiredTypes);
		}

		/// <summary>
		/// Writes the target id into the shared payload before dispatching, so the message and
		/// IsWorkerAssignment both see a filled To.
		/// </summary>
		private static void DropAtTarget(DragDropId toId, DragEventArgs e)
		{
			DragDropData data = (DragDropData)e.Data;
			data.To = toId;
			
			// Sometimes we have objects without a control. Make sure those controls are active. If they are not, dont send the drop signal
			if (!data.Origin.Active)
				return;

			Message message;
			// The source's allowed effects decide the message. For example, EnableDrag with Copy
			// yields Scroll|Copy here, so an ItemCopyMessage is sent; any set containing Move
			// sends ItemMoveMessage.
			if ((e.AllowedEffects & DragDropEffects.Move) == DragDropEffects.Move)
			{
				message = new ItemMoveMessage(Game.Instance.GetLocalPlayer().ObjectId, data);
			} else
			{
				message = new ItemCopyMessage(Game.Instance.GetLocalPlayer().ObjectId, data);
			}

			Dispatcher.Dispatch(message);

			// A drag out of a production "result" slot closes the current popup, which is cast to
			// ProductionPopup.
			if (data.From != null && IsProduction(data.From.dragDropName))
			{
				ProductionPopup popup = (ProductionPopup)ClientMain.ModeGame.CurrentPopup;
				popup.DisposeComplete(null);
			}

			// Done after dispatch: an employee dropped on a ProductionStep or CubefarmRoom leaves
			// the PDA's free-worker list.
			if (IsWorkerAssignment(data))
			{
				PDA pda = ClientMain.ModeGame.Pda;
				pda.RemoveFreeWorker((Worker)data.Item);
			}
			Client.AudioManager.PlayEffect("drop");
		}

		/// <summary>
		/// Keeps an owner that is already set, otherwise uses the source's top-level form. The
		/// function is handed to ShowDialog bound to source, so the dialog decides whether and when
		/// it runs.
		/// </summary>
		private static void AskConfirmation(BaseControl source, ConfirmationDialog dialog, Action<BaseControl> function)
		{
			if (dialog.Owner == null)
				dialog.Owner = source.TopLevelControl as Form;
			ConfirmationDialog.ShowDialog(dialog, new Action(delegate
			{
				function(source);
			}));
		}

		private static Action<DragDropEffects> CreateCallback(BaseControl source, Action<BaseControl> success, Action<BaseControl> failure, Action<BaseControl> delete)
		{
			return new Action<DragDropEffects>(effects => DropFinished(source, effects, success, failure, delete));
		}

		/// <summary>
		/// None runs failure. Any result that contains the Delete flag runs delete, even when other
		/// flags are set: Move|Delete calls delete, not success. Every other result runs success.
		/// Null actions are skipped.
		/// </summary>
		private static void DropFinished(BaseControl source, DragDropEffects effects, Action<BaseControl> success, Action<BaseControl> failure, Action<BaseControl> delete)
		{
			if (effects == DragDropEffects.None)
			{
				if (failure != null) failure(source);
			} else
			{
				if ((effects & DragDropEffects.Delete) == DragDropEffects.Delete)
				{
					if (delete != null) delete(source);
				} else
				{
					if (success != null) success(source);
				}
			}
		}

		#region public methods
		/// <summary>
		/// Unwraps the payload into a fresh DragEventArgs so DragPanelFactory tests the game
		/// object's type rather than the wrapper. Its verdict is copied back, and only then may the
		/// checker veto it. A veto with a reason records the checker's owner form for
		/// CheckFeedbackCondition. The cursor ends as ForbiddenMove or Move to match the final
		/// effects.
		/// </summary>
		internal static void Enter(DragEventArgs e, DragDropEffects targetEffects, IPreCheck checker, params System.Type[] requiredTypes)
		{
			DragDropData data = (DragDropData)e.Data;
			if (data == null)
				return;

			DragEventArgs my = new DragEventArgs(data.Item, e.AllowedEffects);
			DragPanelFactory.DragEnter(my, targetEffects, requiredTypes);
			e.Effects = my.Effects;

			if (e.Effects != DragDropEffects.None)
			{
				if (checker != null && !checker.IsAllowed(data.Item, out reason))
				{
					e.Effects = DragDropEffects.None;
					if (!string.IsNullOrEmpty(reason))
						ownerControl = checker.OwnerControl;
				}
			}

			if (e.Effects == DragDropEffects.None)
			{
				GuiManager.Singleton.Cursor.ActiveCursor = CursorType.ForbiddenMove;
			}
			else
			{
				GuiManager.Singleton.Cursor.ActiveCursor = CursorType.Move;
			}
		}
		/// <summary>
		/// Clears any pending rejection so leaving a target shows no feedback on a later release.
		/// </summary>
		internal static void Leave(DragEventArgs e)
		{
			e.Effects = DragDropEffects.None;
			DragPanelFactory.DragLeave_RestoreCursor();
			ownerControl = null;
			reason = string.Empty;
		}
		/// <summary>
		/// Uses Add, so registering a target twice throws until ClearDrop removes it.
		/// </summary>
		internal static void RegisterDrop(BaseControl target)
		{
			target.MouseReleased += CheckFeedbackCondition;
			dropRegistry.Add(target, CheckFeedbackCondition);
		}

		/// <summary>
		/// Hands the dropped game object to the process callback and sends no network message.
		/// Every Enable* method adds handlers without removing old ones, so a target is cleared
		/// with ClearDrop before it is enabled again; without that the second RegisterDrop throws.
		/// </summary>
		public static void EnableDrop(BaseControl target, Action<object> process, IPreCheck checker, params System.Type[] requiredTypes)
		{
			RegisterDrop(target);
			target.AllowDrop = true;
			target.DragEnter += enterRegistry[target] = new EventHandler<DragEventArgs>
				(
					(object sender, DragEventArgs e) =>
					{
						Enter(e, DragDropEffects.All, checker, requiredTypes);
					}
				);

			target.DragLeave += leaveRegistry[target] = new EventHandler<DragEventArgs>
			(
				(object sender, DragEventArgs e) =>
				{
					Leave(e);
				}
			);

			target.DragDrop += dragDropRegistry[target] = new EventHandler<DragEventArgs>
			(
				(object sender, DragEventArgs e) =>
				{
					process(GetSentData(e));
				}
			);
		}

		/// <summary>
		/// Same wiring as EnableDrop, but a drop goes to DropAtTarget, which sends the move or copy
		/// message to the server.
		/// </summary>
		public static void EnableDropAt(BaseControl target, DragDropId ToId, IPreCheck checker, params System.Type[] requiredTypes)
		{
			RegisterDrop(target);
			target.AllowDrop = true;
			target.DragEnter += enterRegistry[target] = new EventHandler<DragEventArgs>
				(
					(object sender, DragEventArgs e) =>
					{
						Enter(e, DragDropEffects.All, checker, requiredTypes);
					}
				);

			target.DragLeave += leaveRegistry[target] = new EventHandler<DragEventArgs>
			(
				(object sender, DragEventArgs e) =>
				{
					Leave(e);
				}
			);


			target.DragDrop += dragDropRegistry[target] = new EventHandler<DragEventArgs>
			(
				(object sender, DragEventArgs e) =>
				{
					DropAtTarget(ToId, e);
				}
			);

		}

		/// <summary>
		/// getDialog is asked on each drop; a null dialog drops at once, and a non-null one delays
		/// the drop until the dialog runs its action.
		/// </summary>
		public static void EnableDropAtConfirmation(BaseControl target, DragDropId ToId, IPreCheck checker, Func<DragDropData, ConfirmationDialog> getDialog, params System.Type[] requiredTypes)
		{
			RegisterDrop(target);
			target.AllowDrop = true;
			target.DragEnter += enterRegistry[target] = new EventHandler<DragEventArgs>
				(
					(object sender, DragEventArgs e) =>
					{
						Enter(e, DragDropEffects.All, checker, requiredTypes);
					}
				);

			target.DragLeave += leaveRegistry[target] = new EventHandler<DragEventArgs>
			(
				(object sender, DragEventArgs e) =>
				{
					Leave(e);
				}
			);


			target.DragDrop += dragDropRegistry[target] = new EventHandler<DragEventArgs>
			(
				(object sender, DragEventArgs e) =>
				{
					ConfirmationDialog dialog = getDialog((DragDropData)e.Data);
					if (dialog != null)
					{
						// Set here to the drag origin's form, so the null-owner fallback in
						// AskConfirmation never applies on this path.
						dialog.Owner = ((DragDropData)e.Data).Origin.TopLevelControl as Form;
						// The lambda captures e, so the payload with its target id is still used
						// when the confirmation runs later.
						AskConfirmation(target, dialog, (control) => DropAtTarget(ToId, e));
					}
					else
					{
						DropAtTarget(ToId, e);
					}
				}
			);
		}

		public static void ClearDrop(params BaseControl[] targets)
		{
			foreach (BaseControl target in targets)
				ClearDrop(target);
		}

		/// <summary>
		/// Null is ignored. Undoes AllowDrop, the release handler and the DragEnter, DragLeave and
		/// DragDrop handlers that an Enable* method attached; handlers added elsewhere stay.
		/// </summary>
		public static void ClearDrop(BaseControl target)
		{
			if (target == null) return;
			// Done even for targets that were never registered; all the removals below tolerate
			// missing keys.
			target.AllowDrop = false;
			EventHandler<MouseEventArgs> generated;
			if (dropRegistry.TryGetValue(target, out generated))
			{
				dropRegistry.Remove(target);
				target.MouseReleased -= generated;
			}
			EventHandler<DragEventArgs> handler;
			if (enterRegistry.TryGetValue(target, out handler)) target.DragEnter -= handler;
			if (leaveRegistry.TryGetValue(target, out handler)) target.DragLeave -= handler;
			if (dragDropRegistry.TryGetValue(target, out handler)) target.DragDrop -= handler;
			enterRegistry.Remove(target);
			leaveRegistry.Remove(target);
			dragDropRegistry.Remove(target);
		}
		/// <summary>
		/// Drag with no success, failure or delete callbacks and no confirmation.
		/// </summary>
		public static void EnableDrag(BaseControl source, GameObject data, DragDropId fromId, DragDropEffects allowedEffects)
		{
			EnableDrag(source, data, fromId, allowedEffects, null, null, null, false, null);
		}

		/// <summary>
		/// The delete action always runs behind a confirmation dialog in this overload.
		/// </summary>
		public static void EnableDrag(BaseControl source, GameObject data, DragDropId fromId, DragDropEffects allowedEffects, Action<BaseControl> delete)
		{
			EnableDrag(source, data, fromId, allowedEffects, null, null, delete, true, null);
		}

		public static void EnableDrag(BaseControl source, GameObject data, DragDropId fromId, DragDropEffects allowedEffects, Action<BaseControl> success, Action<BaseControl> failure, Action<BaseControl> delete, bool confirmDelete, Func<bool> allowDrag = null)
		{
			if (dragRegistry.ContainsKey(source))
				ClearDrag(source);

			// Scroll is always allowed, and Delete is added only when there is a delete action.
			// For example, Move plus a delete action gives Scroll|Move|Delete.
			DragDropEffects totalEffects = DragDropEffects.Scroll | allowedEffects;
			if (delete != null) totalEffects |= DragDropEffects.Delete;

			// With confirmDelete, delete is wrapped so it runs through the dialog named
			// control.Name + "_Dialog" instead of at once.
			Action<DragDropEffects> callback = CreateCallback(source, success, failure, confirmDelete ? control => AskConfirmation(control, ConfirmationDialog.Get(control.Name + "_Dialog"), delete) : delete);
			EventHandler<MouseEventArgs> genEvent = (sender, e) =>
			{
				// Starts only on the GUI's grabbing button over an active source; allowDrag is
				// checked on every press.
				if (source.Active && e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
				{
					// if the given function tells us we cant drag, dont drag
					if (allowDrag != null && !allowDrag())
						return;

					// Each press builds a new payload, so To set by an earlier drop never carries
					// over.
					source.DoDragDrop(new DragDropData(fromId, data, source), totalEffects, callback);
					Client.AudioManager.PlayEffect("drag");
				}
			};
			dragRegistry.Add(source, genEvent);
			source.MousePressed += genEvent;
		}

		/// <summary>
		/// Null and unregistered sources are ignored.
		/// </summary>
		public static void ClearDrag(BaseControl source)
		{
			if (source == null) return;
			EventHandler<MouseEventArgs> generated;
			if (dragRegistry.TryGetValue(source, out generated))
			{
				dragRegistry.Remove(source);
				source.MousePressed -= generated;
			}
		}
		#endregion

		public static bool IsUnfinishedProduction(DragDropId from)
		{
			// Assumes the owner object is a ProductionStep; true only for a "result" slot whose
			// step still has at least one worker.
			return IsProduction(from.dragDropName) && ((ProductionStep)Game.Instance.GetObject(from.ownerId)).WorkerCount > 0;
		}

		public static bool IsProduction(string dragDropName)
		{
			return dragDropName == "result";
		}

		public static bool IsWorkerAssignment(DragDropData data)
		{
			// To must be set, as DropAtTarget does before calling this; From must be the
			// "Employees" list.
			if (data.From != null && data.From.dragDropName == "Employees")
			{
				GameObject o = Game.Instance.GetObject(data.To.ownerId);
				if (o is ProductionStep || o is CubefarmRoom) return true;
			}
			return false;
		}

		/// <summary>
		/// Calls to this method are compiled out unless DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		public static void CheckHangingControls()
		{
		}
	}
}
