/*
 * Shows the advertising offers of a collection as a sorted, scrollable list of draggable panels in
 * a vertically resizable popup. Setting AdOffers hands SortOffers and RemoveOffer to
 * CollectionUtils.SetCollection as the add and remove callbacks, and Dispose passes null the same
 * way. Each add rebuilds the whole list ordered by the advertising company's ObjectId. Each
 * entry's icon is greyed out with a reason key when IsActive rejects the offer.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class AdAgencyPopup : Popup, IRoomPopup
    {
        private static readonly Size MIN_SIZE = new Size(368, 480);
        private const int MIN_WIDTH = 368;
        private const int MIN_HEIGHT = 480;

        private Miyagi.Controls.Panel menubar_up;
        private ListPanel centerPanel;
        private Miyagi.Controls.Panel menubar_down;

        /// <summary>
        /// Mirror of the displayed offers, kept in company order; SortOffers appends to it and
        /// RemoveOffer removes from it.
        /// </summary>
        private List<AdvertisingOffer> sortedOffers;
        private GameObjectList<AdvertisingOffer> adOffers;

        /// <summary>
        /// The constructor is private, so this factory is the way to build the popup and ensures
        /// InitializePopup runs. centerPanel is created there, and SortOffers needs it.
        /// </summary>
        public static AdAgencyPopup CreatePopup(string name)
        {
            AdAgencyPopup adAgencyPopup = new AdAgencyPopup(name, MAIN_MATERIAL, MIN_SIZE);
            adAgencyPopup.InitializePopup();
            return adAgencyPopup;
        }

        private AdAgencyPopup(string name, string material, Size size)
            : base(name, material, size)
        {
            base.MinSize = MIN_SIZE;
            base.ResizeMode = ResizeModes.Vertical;

            sortedOffers = new List<AdvertisingOffer>();
        }

        public PopupType PopupType
        {
            get
            {
                return PopupType.AdAgency;
            }
        }

        public GameObjectList<AdvertisingOffer> AdOffers
        {
            get
            {
                return adOffers;
            }
            set
            {
                CollectionUtils.SetCollection(ref adOffers, value, SortOffers, RemoveOffer);
            }
        }

        /// <summary>
        /// Layout is suspended while the menubars and the list container are built and added, then
        /// resumed once.
        /// </summary>
        protected override void InitializePopup()
        {
            base.SuspendLayout();

            menubar_up = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
            Miyagi.Controls.Button closeButton = LayoutUtils.CreateCloseButton(this);
            menubar_up.Controls.Add(closeButton);

            centerPanel = LayoutUtils.CreateListContainer(Name, 68, true);

            menubar_down = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, true);

            Controls.Add(centerPanel);
            Controls.Add(menubar_up);
            Controls.Add(menubar_down);

            base.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            CollectionUtils.SetCollection(ref adOffers, null, SortOffers, RemoveOffer);
            base.Dispose(disposing);
        }

        private void SortOffers(AdvertisingOffer offer)
        {
            // The scroll position is saved because clearing and refilling the panel would
            // otherwise lose it; it is restored after ResumeLayout.
            int sliderPosition = centerPanel.Slider.Value;
            centerPanel.SuspendLayout();
            centerPanel.Clear(true);
            sortedOffers.Add(offer);
            // Offers are ordered by the advertising company's ObjectId. Example: offers from
            // companies 7, 2 and 5 are shown as 2, 5, 7.
            sortedOffers.Sort((AdvertisingOffer offer1, AdvertisingOffer offer2) =>
            {
                return offer1.Advertisement.AdvertisingCompany.ObjectId.CompareTo(offer2.Advertisement.AdvertisingCompany.ObjectId);
            });
            foreach (AdvertisingOffer nextOffer in sortedOffers)
            {
                AddOffer(nextOffer);
            }
            centerPanel.ResumeLayout();
            centerPanel.Slider.Value = sliderPosition;
        }

        private void AddOffer(AdvertisingOffer offer)
        {
            // The panel name is Name plus the offer's ObjectId, which RemoveOffer uses to find the
            // same panel again.
            AdOfferPanel agency = new AdOfferPanel(Name + offer.ObjectId);
            agency.AdvertisingOffer = offer;
            // The handler is subscribed before Active is set below, so the first assignment can
            // already reach it.
            agency.Icon.ActiveChanged += (object sender, EventArgs e) =>
            {
                LayoutUtils.ModifyActive(agency.Icon.Active, agency.Icon);
            };
            string reasonKey;
            agency.Icon.Active = IsActive(offer, out reasonKey);
            agency.InactiveReasonKey = reasonKey;
            // AdOffers must be non-null here, because its CollectionId tags the drag data.
            DragDropData.EnableDrag(agency.Icon, offer, AdOffers.CollectionId, DragDropEffects.Move);
            centerPanel.AddControl(agency);
        }

        private void RemoveOffer(AdvertisingOffer offer)
        {
            CollectionUtils.RemoveFromPanel(Name + offer.ObjectId, centerPanel);
            sortedOffers.Remove(offer);
        }

        /// <summary>
        /// Checks run in order, so an offer that the station does not accept reports that reason
        /// even if it is also already owned. An accepted offer returns true with an empty key.
        /// </summary>
        private bool IsActive(AdvertisingOffer offer, out string rejectionReasonKey)
        {
            rejectionReasonKey = string.Empty;

            if (!offer.AcceptedByStation())
            {
                rejectionReasonKey = "feedback_text_36";
                return false;
            }
            if (offer.AlreadyInArchive() || offer.AlreadyInInventory())
            {
                rejectionReasonKey = "feedback_text_37";
                return false;
            }

            return true;
        }
    }
}
