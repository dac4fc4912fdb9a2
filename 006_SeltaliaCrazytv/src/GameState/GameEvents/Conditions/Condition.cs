/*
 * Base class for game-event conditions. A condition holds a fulfilled flag, a type and fulfil
 * info, and CallEvent compares it against another condition through the subclass's CheckCondition,
 * raising StatusChanged whenever the flag flips. Subclasses supply three things: parsing from
 * string parameters, the comparison itself, and the payload written after the type during binary
 * serialization. Reset clears the flag, so the next matching call counts as a fresh transition.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.Runtime.CompilerServices;


namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable]
    public abstract class Condition : ISelfSerializing<Condition>
    {

        #region Properties

        bool isFullfilled;
        public bool IsFullfilled { get { return isFullfilled; } private set { isFullfilled = value; } }


        ConditionType conditionType;
        public ConditionType ConditionType { get { return conditionType; } protected set { conditionType = value; } }


        /// <summary>
        /// Backing delegate for StatusChanged. The add and remove accessors are marked
        /// Synchronized, so they lock on this instance while combining delegates.
        /// </summary>
        Action<Condition, bool> fw;
        public event Action<Condition, bool> StatusChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                fw += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                fw -= value;
            }
        }


        ConditionFullfillInfo info;
        public ConditionFullfillInfo Info { get { return info; } protected set { info = value; } }
        #endregion

        #region Konstruktoren

        /// <summary>
        /// TryParse is abstract and runs here, inside the base constructor, so the override
        /// executes before any derived constructor body.
        /// </summary>
        public Condition(ConditionType type, string[] parameters)
        {
            this.ConditionType = type;
            TryParse(parameters);
        }
        public Condition(ConditionType type, ConditionFullfillInfo info)
        {
            this.ConditionType = type;
            this.Info = info;
        }
        #endregion

        #region EventCall

        /// <summary>
        /// Returns true only on a change to fulfilled; a change to unfulfilled and no change at all
        /// both return false. Example: the flag is false and CheckCondition gives true, so Info is
        /// copied from the compared condition, the flag is set, the event is raised and true is
        /// returned. A second call with the same match returns false and raises no event.
        /// </summary>
        public bool CallEvent(ConditionArgs args)
        {
            bool val = CheckCondition(args.ConditionCompareObject);
            if (IsFullfilled != val)
            {
                if (val)
                    this.Info = args.ConditionCompareObject.Info;

                this.IsFullfilled = val;
                OnStatusChanged();
                return val;
            }
            return false;
        }

        protected abstract bool CheckCondition(Condition condition);

        protected abstract bool TryParse(string[] parameters);

        #endregion

        #region Event-weitergabe

        protected void OnStatusChanged()
        {
            if (fw != null)
                fw(this, this.IsFullfilled);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the type first and then the subclass payload. Deserialize reads in that same
        /// order, so both must be kept in step.
        /// </summary>
        public void Serialize(BinaryWriter outStream)
        {
            Factory<ConditionType>.Get().SerializeComplete(this.ConditionType, outStream);
            Serializing(outStream);
        }

        protected abstract void Serializing(BinaryWriter outStream);

        public void Deserialize(BinaryReader inStream)
        {
            this.ConditionType = Factory<ConditionType>.Get().Deserialize(inStream);
            Deserializing(inStream);
        }

        protected abstract void Deserializing(BinaryReader inStream);

        #endregion

        /// <summary>
        /// Zurücksetzen der Werte.
        /// </summary>
        internal void Reset()
        {
            // Clears the flag without raising StatusChanged.
            IsFullfilled = false;
        }
    }
}
