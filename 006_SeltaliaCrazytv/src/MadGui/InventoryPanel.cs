/*
 * Shows an inventory as a vertical list in which item panels come first and empty placeholder
 * ItemPanels fill the rest, up to the capacity. Assigning Elements binds the collection through
 * CollectionUtils.SetCollection, whose callbacks AddElement and RemoveElement swap a placeholder
 * for an item panel and back while the capacity display counts the items. The same setter enables
 * dropping the listed types onto the panel, with CreateConfirmationDialog choosing the dialog for
 * each drop. Dropping a Sabotage raises the static SabotageDropped event. Capacity changes arrive
 * through InventoryCapacityChanged, which adds or removes placeholders.
 */
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using System;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameSystem.Types;

using Object = System.Object;

namespace Seltalia.Crazytv.MadGui {
    public class InventoryPanel : Panel {
        private ListPanel listPanel;
        /// <summary>
        /// Number of placeholder panels currently at the end of the list; the item count is the
        /// control count minus this.
        /// </summary>
        private int emptyElements;
        private int maxElements; 
             
        private Panel capacity_display_panel;
        private CapacityDisplay capacity_display;
        [GameSystem.Network.Network(isNetworked=false)]
        private GameObjectList<GameObject> elements;
        [NonSerialized]
        public static Action sabotageDropped;

        public InventoryPanel(string name, string material, int inventoryElements) : base(name, material) {
	        SuspendLayout();

            capacity_display_panel = LayoutUtils.CreateCapacityDisplayPanel(Name, out capacity_display);
            

            listPanel = LayoutUtils.CreateListContainer(Name, 68, true);
            
            capacity_display.ShowsTime = false;
            capacity_display.Max = inventoryElements;
            capacity_display.Value = 0;
            
            maxElements = inventoryElements;
            emptyElements = inventoryElements;
            
            // The list starts with one placeholder for each slot and no items.
            for (int i = 0; i < inventoryElements; i++) {
            	ItemPanel panel = new ItemPanel(Name + "_emptyPanel_"+i);
            	listPanel.AddControl(panel);
            }

            Controls.Add(listPanel);
            Controls.Add(capacity_display_panel);

            ResumeLayout();
            // FrameUpdate is queued for the next frame; here it does nothing, so subclasses supply
            // the per-frame work.
            GameState.LocalUpdater.Updater.AddNextFrame(this, FrameUpdate);
            
            OverlayUtils.SetDescriptionOverlay(capacity_display, "overlay_pda_available");
            
        }

        public GameObjectList<GameObject> Elements {
            get { return elements; }
            set {
                CollectionUtils.SetCollection(ref elements, value, AddElement, RemoveElement);
                // Existing drop settings are cleared first so that assigning a new collection does
                // not leave the old drop binding in place.
                DragDropData.ClearDrop(this);
                DragDropData.EnableDropAtConfirmation(this, elements.CollectionId, value, CreateConfirmationDialog, typeof(Concept), typeof(Telecast), typeof(AdvertisingOffer), typeof(AdvertisingContract), typeof(Sabotage), typeof(ScheduledTelecast));
            }
        }

        public Inventory Inventory {
            // Null when the bound collection is not an Inventory; FillList reads Capacity through
            // this.
            get { return elements as Inventory; }
        }

        protected override void Dispose(bool disposing) {
            // The collection is replaced with null through the same helper the setter uses, with
            // the same add and remove callbacks.
            CollectionUtils.SetCollection(ref elements, null, AddElement, RemoveElement);
            OverlayToolTip.RemoveOverlays(capacity_display);
            DragDropData.ClearDrop(this);
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Adds placeholder panels for capacity beyond the old maximum. Taking 4 up to 6 adds two
        /// empty panels. A smaller capacity adds none and removes empty panels, up to the
        /// difference.
        /// </summary>
        internal void InventoryCapacityChanged(byte capacity) {
        	int capacity_diff = capacity - maxElements;
            for(int i = emptyElements; i < (emptyElements+capacity_diff); i++) {
            	ItemPanel panel = new ItemPanel(Name + "_emptyPanel_"+i);
            	listPanel.AddControl(panel);
            }
            // Shrinking from 6 to 4 with 3 placeholders removes two and leaves 1; with only 1
            // placeholder, one is removed and capacity_diff stops at -1.
            for (; capacity_diff < 0 && emptyElements > 0; capacity_diff++) {
                listPanel.RemoveLast(true);
                emptyElements--;
            }
            // Only growth adds to the count here; after shrinking, the removals were already
            // counted in the loop.
            emptyElements += Math.Max(capacity_diff, 0);
            maxElements = capacity;
            capacity_display.Max = maxElements;
        }

        /// <summary>
        /// A null panel means CreateNew found an existing panel for this element, so the count is
        /// left unchanged.
        /// </summary>
        private void AddElement(GameObject element) {
            var itemPanel = CreateNew(element);
            if (itemPanel == null) return;
            DragDropData.EnableDrag(itemPanel.Icon, element, elements.CollectionId, DragDropEffects.Move);
            FillList(itemPanel);
            capacity_display.Value += 1;
        }

        public static event Action SabotageDropped {
            add { sabotageDropped += value; }
            remove { sabotageDropped -= value; }
        }
        
        private void FillList(ItemPanel panel) {
            // Items are the controls that are not placeholders; adding when they already reach
            // Inventory.Capacity throws.
            if ((listPanel.Controls.Count-emptyElements) >= Inventory.Capacity) {
                throw new ArgumentOutOfRangeException("Count", "The list is full");
            }

            SuspendLayout();
            
            // The new item takes one placeholder's place, so the last placeholder is removed and
            // disposed.
            listPanel.RemoveLast(true);

            emptyElements--;

            var emptyPanels = new List<ItemPanel>(emptyElements);
            // The remaining placeholders are lifted off without disposal, with Insert(0) keeping
            // their order. With 2 items and 3 placeholders, one is dropped and two are lifted, the
            // item is added, and the two return, giving 3 items and 2 placeholders.
            for (var i = 0; i < emptyElements; i++) {
                emptyPanels.Insert(0, (ItemPanel) listPanel.GetLast());
                listPanel.RemoveLast(false);
            }

            listPanel.AddControl(panel);
            emptyPanels.ForEach(delegate(ItemPanel remainingPanel) { listPanel.AddControl(remainingPanel); });
            
            ResumeLayout();
        }
        
        /// <summary>
        /// The item panel is found by the name CreateNew gave it, Name plus ObjectId, and a
        /// placeholder is appended in its place.
        /// </summary>
        private void RemoveElement(GameObject element) {
            CollectionUtils.RemoveFromPanel(Name + element.ObjectId , listPanel);
            
            var panel = new ItemPanel(Name + "_emptyPanel_" + emptyElements);
            emptyElements++;
            listPanel.AddControl(panel);
            
            capacity_display.Value -= 1;
        }

        /// <summary>
        /// Each branch returns null when a panel with this element's name already exists, which
        /// keeps one panel per object.
        /// </summary>
        private ItemPanel CreateNew(GameObject element) {
            if (element is Concept) {
                var concept = element as Concept;
                string conceptPanelName = Name + concept.ObjectId;
                if (listPanel.Controls[conceptPanelName] != null) return null;
                return new ConceptPanel(Name + concept.ObjectId, false) { Concept = concept };
            }
            if (element is Telecast) {
                var telecast = element as Telecast;
                string itemPanelName = Name + telecast.ObjectId;
                if (listPanel.Controls[itemPanelName] != null) return null;
                return new ProgramPanel(Name + telecast.ObjectId, false) { Program = telecast };
            }
            if (element is AdvertisingContract) {
                var ac = element as AdvertisingContract;
                string itemPanelName = Name + ac.ObjectId;
                if (listPanel.Controls[itemPanelName] != null) return null;
                return new AdContractPanel(itemPanelName) { AdvertisingContract = ac };
            }
            if (element is Sabotage) {
                // The event fires before the duplicate check, so it is raised even when null is
                // returned.
                if (sabotageDropped != null) {
                    sabotageDropped();
                }
                
                var sabotage = element as Sabotage;
                string itemPanelName = Name + sabotage.ObjectId;
                if (listPanel.Controls[itemPanelName] != null) return null;
                return new SabotagePanel(itemPanelName) { Sabotage = sabotage, Clickable = true};
            }
            // Any element that is not a Concept, Telecast, AdvertisingContract or Sabotage throws.
            throw new ArgumentException("element", "The added element is not an allowed type");
        }
        
        public ConfirmationDialog CreateConfirmationDialog(DragDropData data) {
            // A Sabotage always gets a purchase dialog, whatever its source.
            if (data.Item is Sabotage) {
               return new SabotageDialog(
                   (data.Item as Sabotage).ObjectId + "_Dialog",
                   data.Item as Sabotage, 
                   true, 
                   GuiMgr.Loc["confirmation_sabotage_buy"]
               );
            } 
            
            // Any other drop with no source builds no dialog.
            if (data.From == null) {
                return null;
            }
            
            // Concepts and telecasts dragged from the auction's offered collections get a buy
            // dialog; other types from there get none.
            if (data.From.dragDropName == Game.Instance.AuctionManager.OfferedTelecasts.CollectionId.dragDropName
            || data.From.dragDropName == Game.Instance.AuctionManager.OfferedConcepts.CollectionId.dragDropName) {
                if (data.Item is Concept) {
                    return new ConceptDialog(
                            (data.Item as Concept).ObjectId + "_Dialog", 
                            data.Item as Concept, 
                            true
                    );
                } else if (data.Item is Telecast) {
                    return new ProgramDialog(
                            (data.Item as Telecast).ObjectId + "_Dialog", 
                            data.Item as Telecast, 
                            true
                    );
                }else {
                    return null;
                }
            }

            // A drop from a production still in progress asks to confirm the interruption.
            if (DragDropData.IsUnfinishedProduction(data.From)) {
                return ConfirmationDialog.Get(data.Item.ObjectId + "_ProductionInterruptedCOnfirmation", "confirmation_production_interrupted"); 
            }
            return null;
        }


        public virtual void FrameUpdate() {
            
        }

        /// <summary>
        /// Sealed so subclasses cannot change Update; FrameUpdate is the overridable per-frame
        /// hook.
        /// </summary>
        protected sealed override void Update() {
            base.Update();
        }
    }
}
