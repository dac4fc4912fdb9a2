/*
 * Describes one level of one research technology: its price, build time, texts, level limits and
 * the modifier values it contributes. The internal constructor sets all values, and afterwards
 * only RequirementsDescription can be set from outside; each property reads and writes through a
 * networked variable. The tech tree reads ModifierList to build cumulated modifiers. Successor,
 * IsEnabled and EnoughMoneyForSuccessor look up the tech tree and money of the local client
 * player's station.
 */
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameActions.ServerToClient;

namespace Seltalia.Crazytv.GameState
{
    [System.Serializable]
    public class Tech : GameObject
    {
        protected readonly NetworkVar<int> price;
        protected readonly NetworkVar<int> buildTimeInMinutes;
        protected readonly NetworkVar<string> name;
        protected readonly NetworkVar<string> title;
        protected readonly NetworkVar<string> description;
        protected readonly NetworkVar<string> requirementsDescription;
        protected readonly NetworkVar<byte> level;
        protected readonly NetworkVar<TechData.TechType> techType;
        protected readonly NetworkList<NetworkPair<TechData.Modifier, float>> modifierList;
        protected readonly NetworkVar<string> iconMaterial;
        protected readonly NetworkVar<byte> maxLevel;

        public int Price
        {
            get { return price; }
            private set { this.price.Set(value); }
        }

        public int BuildTimeInMinutes
        {
            get { return buildTimeInMinutes; }
            private set { this.buildTimeInMinutes.Set(value); }
        }

        public string Name
        {
            get { return name; }
            private set { this.name.Set(value); }
        }

        public string Title
        {
            get { return title; }
            private set { this.title.Set(value); }
        }

        public string Description
        {
            get { return description; }
            private set { this.description.Set(value); }
        }

        public string RequirementsDescription
        {
            get { return requirementsDescription; }
            set { requirementsDescription.Set(value); }
        }

        public byte Level
        {
            get { return level; }
            private set { this.level.Set(value); }
        }

        public TechData.TechType TechType
        {
            get { return techType; }
            private set { this.techType.Set(value); }
        }

        public NetworkList<NetworkPair<TechData.Modifier, float>> ModifierList
        {
            get { return modifierList; }
        }

        public string IconMaterial
        {
            get { return iconMaterial; }
            private set { iconMaterial.Set(value); }
        }

        public byte MaxLevel
        {
            get { return maxLevel; }
            private set { this.maxLevel.Set(value); }
        }

        public Tech(int objectId) : base(objectId)
        {
        }

        internal Tech(string name, TechData.TechType techType, string title, string description,
                      string requirementsDescription, byte level, int price, int buildTimeInMinutes,
                      string iconMaterial, byte maxLevel)
        {
            Name = name;
            Title = title;
            TechType = techType;
            Description = description;
            RequirementsDescription = requirementsDescription;
            Level = level;
            Price = price;
            BuildTimeInMinutes = buildTimeInMinutes;
            // A null or empty icon name falls back to Blank_Icon.
            IconMaterial = string.IsNullOrEmpty(iconMaterial) ? "Blank_Icon" : iconMaterial;
            MaxLevel = maxLevel;
        }

        /// <summary>
        /// Duplicates are kept, but GetModifyValue only ever sees the first pair for a modifier.
        /// </summary>
        internal void addModifier(TechData.Modifier modifier, float value)
        {
            ModifierList.Add(new NetworkPair<TechData.Modifier, float>(modifier, value));
        }

        /// <summary>
        /// Returns the value of the first pair for the modifier, or 0 when this tech does not
        /// contribute to it.
        /// </summary>
        internal float GetModifyValue(TechData.Modifier modifier)
        {
            foreach (NetworkPair<TechData.Modifier, float> pair in ModifierList)
            {
                if (pair.first == modifier)
                {
                    return pair.second;
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Goes through the local client player's station, so the results depend on that player's
        /// current levels.
        /// </summary>
        private TechTree GetTechTree()
        {
            return ClientMain.App.Player.Station.TechTree;
        }

        /// <summary>
        /// Asks the tree for the tech one step past the level reached so far in this type, whatever
        /// this instance's own Level is.
        /// </summary>
        public Tech Successor()
        {
            return GetTechTree().getNextTech(TechType);
        }

        public bool HasSuccessor()
        {
            return (Successor() != null);
        }

        /// <summary>
        /// Builds a key such as research_studio_enabled from the name, and that key must exist in
        /// stringToModifier. The tech counts as enabled when the tree's cumulated value for it is
        /// above zero.
        /// </summary>
        public bool IsEnabled()
        {
            TechData.Modifier modifier =
                Game.Instance.TechData.stringToModifier["research_" + Name + "_enabled"];

            return GetTechTree().modifyValue(modifier) > 0;
        }

        /// <summary>
        /// Returns false when there is no successor. Otherwise money equal to the price is enough,
        /// so 500 against a price of 500 returns true.
        /// </summary>
        public bool EnoughMoneyForSuccessor()
        {
            Tech successor = Successor();
            if (successor == null)
                return false;
            return ClientMain.App.Player.Station.Money >= successor.Price;
        }
    }
}
