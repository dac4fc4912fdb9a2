using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// A company that places advertisements. The companies of a game are kept in
    /// Game.AdvertisingCompanies and found by their name id, which is also their localization id.
    /// </summary>
    [Serializable]
    public class AdvertisingCompany : GameObject
    {
        #region Network Variables

        protected readonly NetworkVar<string> id;

        /// <summary>
        /// The logo materials are this name plus a suffix.
        /// </summary>
        protected readonly NetworkVar<string> logoMaterialBase;

        #endregion

        #region Constructors

        public AdvertisingCompany(int objectId)
            : base(objectId)
        {
        }

        protected AdvertisingCompany(string id, string logoMaterialBase)
        {
            this.id.Set(id);
            this.logoMaterialBase.Set(logoMaterialBase);
        }

        #endregion

        #region Properties

        public string Id
        {
            get { return id; }
        }

        public string PlainLogoMaterial
        {
            get { return logoMaterialBase + "_plain"; }
        }

        public string ButtonLogoMaterial
        {
            get { return logoMaterialBase + "_button"; }
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Creates a company and adds it to the game's companies.
        /// </summary>
        public static void Add(string id, string logoMaterialBase)
        {
            Game.Instance.AdvertisingCompanies.Add(new AdvertisingCompany(id, logoMaterialBase));
        }

        public static bool TryGetInstance(string id, out AdvertisingCompany company)
        {
            foreach (AdvertisingCompany c in Game.Instance.AdvertisingCompanies)
            {
                if (c.Id == id)
                {
                    company = c;
                    return true;
                }
            }
            company = null;
            return false;
        }

        public static AdvertisingCompany GetInstance(string id)
        {
            AdvertisingCompany company;
            if (!TryGetInstance(id, out company))
                throw new KeyNotFoundException("No advertising company with the id " + id);
            return company;
        }

        #endregion
    }
}
