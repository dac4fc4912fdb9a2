/*
 * Attendance-change condition: a Param_Change threshold plus an audience set and a flag that says
 * whether the threshold is a percentage. Percentages are stored as whole hundredths, so parsed
 * text 15% gives value 15. The float constructors likewise scale by 100 and truncate. Compare lets
 * the shared Param_Change crossing test run only once the percentage flag and audiences match.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;
    using System.IO;
    using GameSystem.Network.Serializers;

    [Serializable]
    public class Param_AttendanceChange : Param_Change
    {
        private Param_Audiences audiences;
        private bool isPercentage;

        /// <summary>
        /// Without a value the threshold is EMPTY_NUMBER, which makes the base test succeed
        /// whatever the game value is.
        /// </summary>
        public Param_AttendanceChange(bool allTogether) : this(false, EMPTY_NUMBER, allTogether)
        {
        }

        public Param_AttendanceChange(int value, bool allTogether) : this(false, value, allTogether)
        {
        }

        /// <summary>
        /// The fraction is multiplied by 100 and truncated toward zero, so 0.5f becomes 50.
        /// </summary>
        public Param_AttendanceChange(float value, bool allTogether) : this(true, (int)(value * 100f), allTogether)
        {
        }

        private Param_AttendanceChange(bool isPercentage, int value, bool allTogether)
            : base(ConditionParameterType.AttendanceChange, value)
        {
            // allTogether picks one of the two marker sets of Param_Audiences instead of listing
            // categories.
            this.audiences = new Param_Audiences(allTogether);
            this.isPercentage = isPercentage;
        }

        public Param_AttendanceChange(params AudienceCategory[] categories)
            : this(false, EMPTY_NUMBER, categories)
        {
        }

        public Param_AttendanceChange(int value, params AudienceCategory[] categories)
            : this(false, value, categories)
        {
        }

        public Param_AttendanceChange(float value, params AudienceCategory[] categories)
            : this(true, (int)(value * 100f), categories)
        {
        }

        private Param_AttendanceChange(bool isPercentage, int value, params AudienceCategory[] categories)
            : base(ConditionParameterType.AttendanceChange, value)
        {
            this.audiences = new Param_Audiences(categories);

            this.isPercentage = isPercentage;
        }

        public Param_AttendanceChange(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.AttendanceChange, parameterInfo, ref nextParameterIndex)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            if (parameterInfo[0] != "attendance")
                return false; // THIS SHOULD NEVER HAPPEN, IT IS JUST TO GET RID OF THE COMPILER WARNING

            index++;
            // A trailing percent sign marks the threshold as a percentage. The sign is trimmed
            // inside the caller's array itself, so the base integer parse can read the number.
            if (parameterInfo[index][parameterInfo[index].Length - 1] == '%')
            {
                isPercentage = true;
                parameterInfo[index] = parameterInfo[index].TrimEnd(new[] { '%' /* percent sign */ });
            }

            // The base parse moves index past the number only when the number parses.
            base.TryParse(parameterInfo, ref index);

            // Any tokens left are taken as the audience list; with none left the condition uses
            // the Param_Audiences(true) marker.
            if (index < parameterInfo.Length)
            {
                this.audiences = new Param_Audiences(parameterInfo, ref index);

            }
            else
                this.audiences = new Param_Audiences(true);

            return true; // value has to be set but is not secured
        }

        public override bool Compare(Param_Change data, bool greaterOrEqual, object compareObject)
        {
            var localparam = data as Param_AttendanceChange;
            // The short-circuit order matters: the base Compare rewrites the per-station last
            // value. Because it runs only after the flag and audiences match, non-matching events
            // leave that stored value alone.
            return this.isPercentage == localparam.isPercentage && this.audiences.CompareWithGame(localparam.audiences) && base.Compare(data, greaterOrEqual, compareObject);
        }

        protected override void Serialization(BinaryWriter outStream)
        {
            // Base value first, then flag, then audiences; Deserialization reads them back in this
            // order.
            base.Serialization(outStream);
            Factory<bool>.Get().SerializeComplete(this.isPercentage, outStream);
            Factory<Param_Audiences>.Get().SerializeComplete(this.audiences, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            base.Deserialization(inStream);
            this.isPercentage = Factory<bool>.Get().Deserialize(inStream);
            this.audiences = Factory<Param_Audiences>.Get().Deserialize(inStream);
        }
    }
}
