/*
 * Condition over a changing value (money, audience, image or a worker skill) described by a
 * Param_Change. Instances come either from the static factories, which pair a change parameter
 * with matching fulfil info and a UI action, or from string parameters via TryParse. Evaluation
 * compares the two conditions' change parameters in the direction chosen by subclasses. Only the
 * change parameter is serialized after the base type.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;


namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable]
    public class Condition_Rise_Fall : Condition
    {
        #region Propeties

        /// <summary>
        /// Set by a factory initializer or by TryParse; both CheckCondition and Serializing read
        /// it.
        /// </summary>
        protected Param_Change changeType;
        public Param_Change Change { get { return this.changeType; } }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Skips TryParse; the factories fill changeType and Info through object initializers.
        /// </summary>
        protected Condition_Rise_Fall(ConditionType type)
            : base(type, ConditionFullfillInfo.Empty)
        {

        }

        protected Condition_Rise_Fall(ConditionType type, string[] parameters)
            : base(type, parameters)
        {

        }

        public static Condition_Rise_Fall CreateForMoney(int money)
        {
            return new Condition_Rise_Fall(ConditionType.Rise_Fall)
            {
                changeType = new Param_MoneyChange(money),
                Info = new ConditionFullfillInfo(money, null, null, null, null, GameEventActionType.ShowMoneyStats)
            };
        }
        public static Condition_Rise_Fall CreateForImage(AudienceCategory audience, int image)
        {
            return new Condition_Rise_Fall(ConditionType.Rise_Fall)
            {
                changeType = new Param_ImageChange(audience, image),
                Info = new ConditionFullfillInfo(image, null, null, null, null, GameEventActionType.ShowDayStats)
            };
        }
        public static Condition_Rise_Fall CreateForAudienceValue(int amount, bool allAudiencesNotAny)
        {
            return new Condition_Rise_Fall(ConditionType.Rise_Fall)
            {
                changeType = new Param_AttendanceChange(amount, allAudiencesNotAny),
                Info = new ConditionFullfillInfo(amount, null, null, null, null, GameEventActionType.ShowWatchStats)
            };
        }
        /// <summary>
        /// Info keeps the percentage times 100, truncated (0.5 gives 50), while the change
        /// parameter receives the raw fraction.
        /// </summary>
        public static Condition_Rise_Fall CreateForAudiencePercentage(float percentage, bool allAudiencesNotAny)
        {
            return new Condition_Rise_Fall(ConditionType.Rise_Fall)
            {
                changeType = new Param_AttendanceChange(percentage, allAudiencesNotAny),
                Info = new ConditionFullfillInfo((int)(percentage * 100), null, null, null, null, GameEventActionType.ShowWatchStats)
            };
        }

        public static Condition_Rise_Fall CreateForAudienceValue(int amount, params AudienceCategory[] audiences)
        {
            return new Condition_Rise_Fall(ConditionType.Rise_Fall)
            {
                changeType = new Param_AttendanceChange(amount, audiences),
                Info = new ConditionFullfillInfo(amount, null, null, null, null, GameEventActionType.ShowWatchStats)
            };
        }
        public static Condition_Rise_Fall CreateForAudiencePercentage(float percentage, params AudienceCategory[] audiences)
        {
            return new Condition_Rise_Fall(ConditionType.Rise_Fall)
            {
                changeType = new Param_AttendanceChange(percentage, audiences),
                Info = new ConditionFullfillInfo((int)(percentage * 100), null, null, null, null, GameEventActionType.ShowWatchStats)
            };
        }

        /// <summary>
        /// The rise flag only chooses between Rise_Skill and Fall_Skill. The worker goes into Info,
        /// where a later skill comparison reads it.
        /// </summary>
        public static Condition_Rise_Fall CreateForSkill(Worker worker, int amount, EmployeeAttribute attribute, bool rise)
        {
            return new Condition_Rise_Fall(rise ? ConditionType.Rise_Skill : ConditionType.Fall_Skill)
            {
                changeType = new Param_SkillChange(attribute, amount),
                Info = new ConditionFullfillInfo(amount, null, null, null, worker, GameEventActionType.FocusWorker)
            };
        }


        #endregion
        
        #region State

        /// <summary>
        /// The compared condition must be a Condition_Rise_Fall with a change parameter, because
        /// the cast result is dereferenced directly. Differing change types return false. Skill
        /// changes pass the compared condition's Info.Worker to Compare; all other types pass null.
        /// </summary>
        protected bool CheckCondition(Condition condition, bool rise)
        {
            Condition_Rise_Fall rise_Fall = condition as Condition_Rise_Fall;
            if (this.changeType.Type != rise_Fall.changeType.Type)
                return false;

            switch (changeType.Type)
            {
                case ConditionParameterType.SkillChange:
                    return changeType.Compare(rise_Fall.changeType, rise, rise_Fall.Info.Worker);
                default :
                    return changeType.Compare(rise_Fall.changeType, rise, null);
            }
        }

        /// <summary>
        /// The first parameter selects the change type, and counter is passed by reference so each
        /// parameter constructor consumes its own entries. Any first word other than money,
        /// attendance or image is read as a skill change. The condition type is then reset by
        /// runtime class: Condition_Train gives Train, any Condition_Rise (including DayRise) gives
        /// Rise_Skill, and everything else gives Fall_Skill. Always returns true.
        /// </summary>
        protected override bool TryParse(string[] parameters)
        {
            int counter = 0;

            // normale rise-/fall-unterteilungen
            if (parameters[counter] == "money")
                changeType = new Param_MoneyChange(parameters, ref counter);
            else if (parameters[counter] == "attendance")
                changeType = new Param_AttendanceChange(parameters, ref counter);
            else if (parameters[counter] == "image")
                changeType = new Param_ImageChange(parameters, ref counter);

            // Erweitertes ist Skillbasierend!
            else
            {
                changeType = new Param_SkillChange(parameters, ref counter);
                ConditionType = this is Condition_Train ? ConditionType.Train : this is Condition_Rise ? ConditionType.Rise_Skill : ConditionType.Fall_Skill;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Only changeType is written; neither Info nor the fulfilled flag is part of the payload.
        /// </summary>
        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<Param_Change>.Get().SerializeComplete(changeType, outStream);
        }
        protected override void Deserializing(BinaryReader inStream)
        {
            changeType = Factory<Param_Change>.Get().Deserialize(inStream);
        }

        /// <summary>
        /// Throws NotSupportedException, so CallEvent works only on subclasses that override this
        /// method.
        /// </summary>
        protected override bool CheckCondition(Condition condition)
        {
            throw new NotSupportedException(); // gibt es nicht mehr
        }
    }
}
