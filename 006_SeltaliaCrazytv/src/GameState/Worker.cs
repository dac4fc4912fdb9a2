using System;
using static Seltalia.MudTV.AseParser.Person;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.Rendering;
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{

    [Serializable]
    public class Worker : Guy
    {
        /// <summary>
        /// Number of point slots MiddleAttributePoints walks; it treats indices 0 to 5 of the
        /// points list as the attribute values cast from those integers.
        /// </summary>
        private const int ATTRIBUTE_COUNT = 6;
        /// <summary>
        /// Lower bound the indexer setter clamps to and the level DecreaseAttributePoints will not
        /// drop below, so writing 0 through the indexer stores 1.
        /// </summary>
        public const byte ATTRIBUTE_VALUE_MIN = 1;
        /// <summary>
        /// Upper bound the indexer setter clamps to and the level IncreaseAttributePoints stops
        /// raising at, so writing 7 through the indexer stores 5.
        /// </summary>
        public const byte ATTRIBUTE_VALUE_MAX = 5;
        public const short STRESS_VALUE_MAX = 1000;
        public const byte STRESS_VALUE_MIN = 0;

        /// <summary>
        /// Name of the material used for this worker's portrait; DisposePhotoMaterial treats null
        /// or empty as having no material to release.
        /// </summary>
        [NonSerialized]
        protected readonly NetworkVar<string> logoMaterial;
    
[NonSerialized]
        public Action<String> OnLogoChanged;

        protected readonly NetworkVar<bool> isAtAuction;

        /// <summary>
        /// Stored, unscaled price; BasePrice scales it while at auction, whereas Fee reads it
        /// directly.
        /// </summary>
        protected readonly NetworkVar<int> basePrice;

        protected readonly NetworkVar<bool> isWorking;

        protected readonly NetworkVar<GenderRole> genderRole;

        /// <summary>
        /// Invoked with the attribute and its new level after every level change in
        /// IncreaseAttributePoints or DecreaseAttributePoints, and cleared in Dispose.
        /// </summary>
        public Action<EmployeeAttribute, int> AttributeChanged;

        /// <summary>
        /// Levels per attribute; writes through the indexer are clamped to 1..5, and the ++ and --
        /// in the point methods stay in range because of their own level checks.
        /// </summary>
        protected readonly NetworkDictionary<EmployeeAttribute, byte> attributes;

        /// <summary>
        /// Experience toward the next level, one entry per attribute in enum order, created empty
        /// and filled with zeros by CommonInit.
        /// </summary>
        protected readonly NetworkList<int> netAttributePoints;

        /// <summary>
        /// Does not call CommonInit, so the updater registration, gender role and default attribute
        /// and point values set there are not applied by this constructor.
        /// </summary>
        public Worker(int objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// Obsolete: Only use this in Editor!
        /// </summary>
        public Worker(String id, String firstName, String lastName)
            : base(id, false, firstName, lastName, null, Point.Empty, PointF.Empty, 0)
        {
            CommonInit();
        }

        /// <summary>
        /// Telecontrolled Worker
        /// </summary>
        public Worker(String id, bool female, string firstName, string lastName, ElevatorStation station, Point cellPosition, PointF cellPrecisePosition, float yaw)
            : base(id, female, firstName, lastName, station, cellPosition, cellPrecisePosition, yaw)
        {
            CommonInit();
        }

        //first used by ApplicationManager,.
        public Worker(String id, bool female, ElevatorStation station, Point cellPosition, PointF cellPrecisePosition, float yaw, PersonInfo personInfo)
            : base(id, female, personInfo.firstName, personInfo.lastName, station, cellPosition, cellPrecisePosition, yaw)
        {
            // CommonInit must run before InitPersonInfo, because InitPersonInfo writes into the
            // points list that CommonInit fills and MiddleAttributePoints indexes it by position.
            CommonInit();
            InitPersonInfo(personInfo);
        }

        //first used by Persondata
        public Worker(String id, PersonInfo personInfo, ElevatorStation station, Point cellPosition, PointF cellPrecisePosition, float yaw)
            : base(id, (personInfo.clothes.first & Seltalia.MudTV.AseParser.PersonManager.Clothes.female) == Seltalia.MudTV.AseParser.PersonManager.Clothes.female, personInfo.firstName, personInfo.lastName, station, cellPosition, cellPrecisePosition, yaw)
        {
            // The gender passed to the base constructor is true when the female flag bit is set in
            // personInfo.clothes.first.
            CommonInit();
            InitPersonInfo(personInfo);
        }

        /// <summary>
        /// Copies the person data, writes each attribute through the clamping indexer (an attrEgo
        /// of 9 becomes 5), then derives points and price from the clamped levels, which is why
        /// MiddleAttributePoints and CalculatePrice come last.
        /// </summary>
        private void InitPersonInfo(PersonInfo personInfo)
        {
            this.personInfo.Set(personInfo);
            this[EmployeeAttribute.Charisma] = personInfo.attrCharisma;
            this[EmployeeAttribute.Creativity] = personInfo.attrCreativity;
            this[EmployeeAttribute.Ego] = personInfo.attrEgo;
            this[EmployeeAttribute.Humor] = personInfo.attrHumor;
            this[EmployeeAttribute.Intellect] = personInfo.attrIntellect;
            this[EmployeeAttribute.Respectability] = personInfo.attrRespectability;
            MiddleAttributePoints();
            CalculatePrice();
        }

        /// <summary>
        /// Sets defaults: an Unemployed gender role, registration with both updaters, and for every
        /// EmployeeAttribute value one zero entry in the points list plus level 1; the cast from
        /// the loop index assumes the enum values run 0, 1, 2 and so on.
        /// </summary>
        private void CommonInit()
        {
            GenderRole = new GenderRole(JobType.Unemployed);
            Game.Instance.Time.UpdaterSimulation.Add(this);
            Game.Instance.Time.UpdaterNextDayBegin.Add(this);
            netAttributePoints.Set(new List<int>());
            for (int i = 0; i < Enum.GetValues(typeof(EmployeeAttribute)).Length; i++)
            {
                netAttributePoints.Add(0);
                attributes[(EmployeeAttribute) i] = 1;
            }
        }

        /// <summary>
        /// On a disposing call, removes the worker from its station, drops AttributeChanged
        /// subscribers, clears the attribute dictionary and releases the portrait material; on a
        /// client it also leaves the photo studio, and only then is the base class disposed.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (Station != null)
                {
                    Station.RemoveEmployee(this);
                }
                AttributeChanged = null;
                attributes.Set(null);
                DisposePhotoMaterial();
                if (Game.Instance.IsClient)
                {
                    ClientMain.App.Scene.PortraitPhotoStudio.RemovePerson(this);
                }
            }
            base.Dispose(isDisposing);
        }

        public String LogoMaterial
        {
            get { return logoMaterial; }
            set { logoMaterial.Set(value); }
        }

        /// <summary>
        /// Removes the named material from both the Ogre MaterialManager and the portrait studio,
        /// then resets the name to empty so a second call returns at the guard.
        /// </summary>
        private void DisposePhotoMaterial()
        {
            if (String.IsNullOrEmpty(LogoMaterial))
            {
                return;
            }

            MaterialManager.Singleton.Remove(LogoMaterial);
            PortraitPhotoStudio.Remove(LogoMaterial);
            logoMaterial.Set(String.Empty);
        }


        public bool IsAtAuction
        {
            get { return isAtAuction; }
            set
            {
                isAtAuction.Set(value);
            }
        }

        /// <summary>
        /// When at auction, the stored price is multiplied by a factor interpolated between the
        /// auction min and max modifiers, with the weight taken from the object id through
        /// Random.Project and GetByteAsMultiplier, then rounded; otherwise the stored price is
        /// returned unchanged.
        /// </summary>
        public int BasePrice
        {
            get
            {
                if ((bool)this.isAtAuction)
                {
                    return (int)System.Math.Round((int)this.basePrice * Seltalia.Util.Calculation.MathHelper.Lerp(Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_employees_price_factor_min), Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_employees_price_factor_max), Seltalia.Util.Calculation.MathHelper.GetByteAsMultiplier(Seltalia.Util.Random.Project(this.ObjectId))));
                }
                else
                {
                    return this.basePrice;
                }
            }
            set
            {
                if (this.basePrice == value) return;
                this.basePrice.Set(value);
            }
        }

        /// <summary>
        /// Applies the research wage factor to BasePrice (auction scaling included) and rounds to
        /// the game's significant digits; for example, base 1000 with factor 1.1 gives 1100 before
        /// significant-digit rounding.
        /// </summary>
        public int ModifiedPrice
        {
            get 
            {
                //Research influence, +X% salary per employee
                int price = (int)System.Math.Round(BasePrice * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.employee_wage_factor));
                return Seltalia.Util.Calculation.MathHelper.Round(price, GameData.Instance.SignificantDigits);
            }
        }

        /// <summary>
        /// Same wage factor and rounding as ModifiedPrice, but starting from the stored base price,
        /// so auction scaling does not affect it.
        /// </summary>
        public int Fee
        {
            get
            {
                int fee = (int)System.Math.Round((int)this.basePrice*Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.employee_wage_factor));
                return Seltalia.Util.Calculation.MathHelper.Round(fee, GameData.Instance.SignificantDigits);
            }
        }

        public bool IsWorking
        {
            get { return isWorking; }
            set
            {
                // Returns early when the value is unchanged, so Set is only called on an actual
                // change.
                if (value == isWorking)
                {
                    return;
                }

                isWorking.Set(value);
            }
        }

        public GenderRole GenderRole
        {
            get { return genderRole; }
            set { genderRole.Set(value); }
        }

        /// <summary>
        /// Reads the workers_velocity modifier from the station's tech tree, so it needs Station to
        /// be non-null.
        /// </summary>
        public override float Speed
        {
            get { return this.Station.TechTree.modifyValue(TechData.Modifier.workers_velocity); }
        }

        /// <summary>
        /// An attribute missing from the dictionary reads as level 1; the setter clamps into 1..5
        /// with Min/Max before storing, so a value of 0 is stored as 1 and 6 as 5.
        /// </summary>
        public byte this[EmployeeAttribute attribute]
        {
            get { return !attributes.ContainsKey(attribute) ? (byte)1 : attributes[attribute]; }
            set { attributes[attribute] = (byte) System.Math.Min(ATTRIBUTE_VALUE_MAX, System.Math.Max(ATTRIBUTE_VALUE_MIN, value)); }
        }

        /// <summary>
        /// Private alias for the network points list, used by the point methods.
        /// </summary>
        NetworkList<int> attributePoints
        {
            get { return netAttributePoints; }
        }

        /// <summary>
        /// since every employee is created randomly, we need a start.
        /// </summary>
        public void MiddleAttributePoints()
        {
            for (int i = 0; i < ATTRIBUTE_COUNT; i++)
            {
                attributePoints[i] =  GetLevelUpPoints((EmployeeAttribute)i) / 2;
            }
        }

        public int GetAttributePoints(EmployeeAttribute attribute)
        {
            return attributePoints[(int) attribute];
        }

        /// <summary>
        /// Experience needed to leave the attribute's current level, looked up from AttributeData
        /// by the level read through the indexer.
        /// </summary>
        public int GetLevelUpPoints(EmployeeAttribute attribute)
        {
            return GameData.Instance.AttributeData.GetXp(this[attribute]);
        }

        /// <summary>
        /// Adds p to the attribute's points; when the sum reaches the threshold below max level,
        /// the level rises by one and points restart at 0, discarding any surplus. Example: level
        /// 2, threshold 10, points 8, p = 5 gives 13, so the level becomes 3 and points become 0.
        /// At max level, points accumulate until they reach the threshold, after which the early
        /// return ignores further gains.
        /// </summary>
        public void IncreaseAttributePoints(EmployeeAttribute employeeAttribute, int p)
        {
            if (this[employeeAttribute] == ATTRIBUTE_VALUE_MAX && attributePoints[(int)employeeAttribute] >= GetLevelUpPoints(employeeAttribute))
            {
                return;
            }
            int points = attributePoints[(int)employeeAttribute];
            points += p;

            if(points >= GetLevelUpPoints(employeeAttribute) && this[employeeAttribute] < ATTRIBUTE_VALUE_MAX)
            {
                attributes[employeeAttribute]++;
                points = 0;
                // update new price
                basePrice.Set((int)this.basePrice + GameData.Instance.AttributeData.GetFeeOfAttributeLevel(attributes[employeeAttribute]));
                if (AttributeChanged != null)
                {
                    AttributeChanged((EmployeeAttribute)employeeAttribute, attributes[employeeAttribute]);
                }

                // notify clients about fee change
                Game.Instance.SendMultipleAddressMessage((Station as Station).Players, new AttributeRaisedMessage(null, ObjectId));

                // A level gain in a room whose type id is "cubefarm" raises a training condition;
                // anywhere else it raises a rise condition via Condition_Rise_Fall with true.
                if (WorkRoom != null && WorkRoom.RoomTypeId == "cubefarm")
                {
                    GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(
                        (Station as Station), new GameEvents.Conditions.Condition_Train(
                            this, employeeAttribute, attributes[employeeAttribute])));
                }
                else
                {
                    GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Station as Station,
                    GameEvents.Conditions.Condition_Rise_Fall.CreateForSkill(this, attributes[employeeAttribute], employeeAttribute, true)));
                }
              }
            attributePoints[(int)employeeAttribute] = points;
        }

        /// <summary>
        /// Subtracts only when points are positive, so a worker at 0 points never loses a level.
        /// When the result goes below zero above level 1, the level drops and points are set just
        /// under the lower level's threshold; at level 1 they are reset to 0. Example: level 3,
        /// points 2, p = 5 gives -3, so the level-3 fee is removed, the level becomes 2 and points
        /// become threshold(2) - 1.
        /// </summary>
        public void DecreaseAttributePoints(EmployeeAttribute employeeAttribute, int p)
        {
            int points = attributePoints[(int)employeeAttribute];
            if (points > 0)
            {
                points -= p;
            }

            if(points < 0)
            {
                if (this[employeeAttribute] > 1)
                {
                    // update new price
                    basePrice.Set((int)this.basePrice - GameData.Instance.AttributeData.GetFeeOfAttributeLevel(attributes[employeeAttribute]));
                    attributes[employeeAttribute]--;
                    points = GetLevelUpPoints(employeeAttribute) - 1;
                    if (AttributeChanged != null)
                    {
                        AttributeChanged((EmployeeAttribute)employeeAttribute, attributes[employeeAttribute]);
                    }

                    // notify clients about fee change
                    Game.Instance.SendMultipleAddressMessage((Station as Station).Players, new AttributeRaisedMessage(null, ObjectId));
                    GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Station as Station,
                    GameEvents.Conditions.Condition_Rise_Fall.CreateForSkill(this, attributes[employeeAttribute], employeeAttribute, false)));
                }
                else
                {
                    points = 0;
                }
            }
            attributePoints[(int)employeeAttribute] = points;
        }

        /// <summary>
        /// Rebuilds the stored price from zero as the sum, over every attribute, of the total fee
        /// for its level at the configured on-air duration; it reads the dictionary directly, so
        /// every attribute must already have a level.
        /// </summary>
        public void CalculatePrice()
        {
            basePrice.Set(0);
            foreach (EmployeeAttribute attr in Enum.GetValues(typeof(EmployeeAttribute)))
            {
                basePrice.Set((int)this.basePrice + GameData.Instance.AttributeData.GetTotalFeeForAttribute(attributes[attr], GameSettings.Instance.OnAirDuration));
            }
        }

        /// <summary>
        /// Skips creation when the worker is already visible, so repeated calls do not build a
        /// second visualization.
        /// </summary>
        protected override void CreateVisualization(bool temp)
        {
            if(Visible)
            {
                return;
            }

            base.CreateVisualization(temp);

        }

        protected override void CreateVisualization()
        {
            CreateVisualization(false);
        }

        public override void On_NextDayBeginning()
        {
            base.On_NextDayBeginning();
        }

        public override void On_SimulationUpdate()
        {
            base.On_SimulationUpdate();

            JobType jobType = GenderRole.Job;
          }

        /// <summary>
        /// After base creation handling, registers every non-NPC worker with the client's portrait
        /// photo studio; NPCs are left out.
        /// </summary>
        public override void NetClass_ObjectCreated()
        {
            base.NetClass_ObjectCreated();
            if (GenderRole.Job == JobType.NPC)
            {
                return;
            }
            ClientMain.App.Scene.PortraitPhotoStudio.AddPerson(this);
        }

        /// <summary>
        /// Full name as first name, a space, then last name.
        /// </summary>
        public override String GetName()
        {
            return String.Format("{0} {1}", FirstName, LastName);
        }
    }

    /// <summary>
    /// Player subclass whose avatar, after the base SetAvatar, loads the shared default person
    /// file.
    /// </summary>
    [Serializable]
    class HumanPlayer : Player
    {
        public HumanPlayer(int objectId) : base(objectId)
        {
        }

        public HumanPlayer(Station station) : base(station)
        {
        }

        public override void SetAvatar(Avatar avatar)
        {
            base.SetAvatar(avatar);
            avatar.LoadPerson("shared/persons/default.person");
        }
    }
}
