/*
 * Wraps an Advertisement offered for signing, from which a contract is built, and provides checks
 * against the local player's station and avatar.
 */
using System;
using System.Linq;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class AdvertisingOffer : GameObject
    {
        #region Network Variables

        protected readonly NetworkVar<Advertisement> advertisement;
            // to generate the contract out of it

        #endregion

        #region Constructors

        public AdvertisingOffer()
        {
        }

        public AdvertisingOffer(int objectId)
            : base(objectId)
        {
        }

        #endregion

        #region Properties

        public Advertisement Advertisement
        {
            get { return advertisement; }
            set { this.advertisement.Set(value); }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// True only when the local player's station is not public.
        /// </summary>
        public bool AcceptedByStation()
        {
            return !ClientMain.App.Player.Station.IsPublic;
        }

        
        /// <summary>
        /// Matches by the advertising company's ObjectId, so any archived contract from the same
        /// company counts, not only one for this advertisement.
        /// </summary>
        public bool AlreadyInArchive()
        {
            GameObjectList<AdvertisingContract> archive = ClientMain.App.Player.Station.ArchiveAdvertisingContracts;

            return archive.Any(ac => ac.Advertisement.AdvertisingCompany.ObjectId == this.Advertisement.AdvertisingCompany.ObjectId);
        }

        public bool AlreadyInInventory()
        {
            Inventory inventory = ClientMain.App.Player.Avatar.Inventory;

            // Only AdvertisingContract items are compared, again by company ObjectId.
            return inventory.Any(go => go is AdvertisingContract && ((AdvertisingContract)go).Advertisement.AdvertisingCompany.ObjectId == this.Advertisement.AdvertisingCompany.ObjectId);
        }

        #endregion
    }
}
