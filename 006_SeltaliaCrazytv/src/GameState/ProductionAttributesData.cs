/*
 * Loads production_attributes.csv and builds one JobRoleData per job role, naming which employee
 * attribute drives quality, speed-up and speed-down for that role. Six roles read their three
 * attributes from the table, where each cell holds the name of an EmployeeAttribute member. The
 * unemployed, kitchen, wellness and fire-alarm roles get Creativity for all three slots without
 * reading the table. GetJobRoleData maps a JobType to the matching record built in the
 * constructor, and the properties cannot be reassigned from outside.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;
namespace Seltalia.Crazytv.GameState {
    [Network(isNetworked = false)]
    public class ProductionAttributesData {

        #region Fields

        private const string FILENAME_OF_ATTRIBUTE_TABLE = "production_attributes.csv";
        private const string QUALITY = "Quality Attribute";
        private const string SPEED_UP = "Speed Up Attribute";
        private const string SPEED_DOWN = "Speed Down Attribute";

        private const string UNEMPLOYED = "Unemployed";
        private const string WRITER = "Writer", SHOWMASTER = "Showmaster", ACTOR = "Actor", DIRECTOR = "Director", NEWSCASTER = "Newscaster", POST_PRODUCER = "PostProducer";
        private const string KITCHEN = "inKitchen";
        private const string WELLNESS = "inWellness";
        private const string FIREALARM = "FireAlarm";
        #endregion

        public JobRoleData UnemployedAttributes { get; private set; }
        public JobRoleData WriterAttributes { get; private set; }
        public JobRoleData ShowmasterAttributes { get; private set; }
        public JobRoleData ActorAttributes { get; private set; }
        public JobRoleData DirectorAttributes { get; private set; }
        public JobRoleData NewscasterAttributes { get; private set; }
        public JobRoleData PostProductionAttributes { get; private set; }
        public JobRoleData InKitchenAttributes { get; private set; }
        public JobRoleData InWellnessAttributes { get; private set; }
        public JobRoleData FireAlarmAttributes { get; private set; }

        public ProductionAttributesData() {
            // Cells are addressed by column (the attribute kind) and row (the role name); a cell
            // whose text is not an EmployeeAttribute name makes GetAttributeFrom throw, and
            // construction fails.
            Table table = GameSettings.Instance.LoadDataTable(FILENAME_OF_ATTRIBUTE_TABLE);

            WriterAttributes = new JobRoleData(JobType.Writer,
                GetAttributeFrom(table.GetString(QUALITY, WRITER)),
                GetAttributeFrom(table.GetString(SPEED_UP, WRITER)),
                GetAttributeFrom(table.GetString(SPEED_DOWN, WRITER)));

            // The Showmaster row of the table fills the Showhost job type.
            ShowmasterAttributes = new JobRoleData(JobType.Showhost,
                GetAttributeFrom(table.GetString(QUALITY, SHOWMASTER)),
                GetAttributeFrom(table.GetString(SPEED_UP, SHOWMASTER)),
                GetAttributeFrom(table.GetString(SPEED_DOWN, SHOWMASTER)));

            ActorAttributes = new JobRoleData(JobType.Actor, GetAttributeFrom(table.GetString(QUALITY, ACTOR)),
                GetAttributeFrom(table.GetString(SPEED_UP, ACTOR)),
                GetAttributeFrom(table.GetString(SPEED_DOWN, ACTOR)));

            DirectorAttributes = new JobRoleData(JobType.Director,
                GetAttributeFrom(table.GetString(QUALITY, DIRECTOR)),
                GetAttributeFrom(table.GetString(SPEED_UP, DIRECTOR)),
                GetAttributeFrom(table.GetString(SPEED_DOWN, DIRECTOR)));

            NewscasterAttributes = new JobRoleData(JobType.Newscaster,
                GetAttributeFrom(table.GetString(QUALITY, NEWSCASTER)),
                GetAttributeFrom(table.GetString(SPEED_UP, NEWSCASTER)),
                GetAttributeFrom(table.GetString(SPEED_DOWN, NEWSCASTER)));

            PostProductionAttributes = new JobRoleData(JobType.PostProducer,
                GetAttributeFrom(table.GetString(QUALITY, POST_PRODUCER)),
                GetAttributeFrom(table.GetString(SPEED_UP, POST_PRODUCER)),
                GetAttributeFrom(table.GetString(SPEED_DOWN, POST_PRODUCER)));

            // These four roles are not read from the table; Creativity fills the quality, speed-up
            // and speed-down slots alike.
            UnemployedAttributes = new JobRoleData(JobType.Unemployed,
                EmployeeAttribute.Creativity,  EmployeeAttribute.Creativity, EmployeeAttribute.Creativity);

            InKitchenAttributes = new JobRoleData(JobType.inKitchen,
                EmployeeAttribute.Creativity, EmployeeAttribute.Creativity, EmployeeAttribute.Creativity);

            InWellnessAttributes = new JobRoleData(JobType.inWellness,
                EmployeeAttribute.Creativity, EmployeeAttribute.Creativity, EmployeeAttribute.Creativity);

            FireAlarmAttributes = new JobRoleData(JobType.FireAlarm,
          EmployeeAttribute.Creativity, EmployeeAttribute.Creativity, EmployeeAttribute.Creativity);
        }

        /// <summary>
        /// Linear scan comparing each member's name with the cell text. The match is exact and
        /// case-sensitive, so a cell with extra spaces or different casing reaches the throw.
        /// </summary>
        private static EmployeeAttribute GetAttributeFrom(string attributeName) {
            foreach (EmployeeAttribute attribute in Enum.GetValues(typeof(EmployeeAttribute))) {
                if (attribute.ToString() == attributeName)
                    return attribute;
            }

            throw new Exception("the attributeName doesn't fit to any EmployeeAttribute.");
        }


        /// <summary>
        /// All three actor job types share the single ActorAttributes record; a JobType not listed
        /// here returns null, so callers must check the result.
        /// </summary>
        public JobRoleData GetJobRoleData(JobType job) {
            switch (job) {
                case JobType.Unemployed:
                    return UnemployedAttributes;
                case JobType.Director:
                    return DirectorAttributes;
                case JobType.Actor:
                case JobType.Actor_Male:
                case JobType.Actor_Female:
                    return ActorAttributes;
                case JobType.PostProducer:
                    return PostProductionAttributes;
                case JobType.Newscaster:
                    return NewscasterAttributes;
                case JobType.Showhost:
                    return ShowmasterAttributes;
                case JobType.Writer:
                    return WriterAttributes;
                case JobType.inKitchen:
                    return InKitchenAttributes;
                case JobType.inWellness:
                    return InWellnessAttributes;
                case JobType.FireAlarm:
                    return FireAlarmAttributes;
                default:
                    return null;
            }
        }

    }


    /// <summary>
    /// Holds which attribute counts for quality, speeding up and slowing down in one job role; the
    /// setters are private, so only the constructor assigns the values.
    /// </summary>
    [Serializable]
    public class JobRoleData {
        public JobRoleData(JobType jobType, EmployeeAttribute quality, EmployeeAttribute speedUp, EmployeeAttribute speedDown) {
            JobType = jobType;
            QualityAttribute = quality;
            SpeedUpAttribute = speedUp;
            SpeedDownAttribute = speedDown;
        }

        public JobType JobType { get; private set; }

        public EmployeeAttribute QualityAttribute { get; private set; }

        public EmployeeAttribute SpeedUpAttribute { get; private set; }

        public EmployeeAttribute SpeedDownAttribute { get; private set; }
    }


}
