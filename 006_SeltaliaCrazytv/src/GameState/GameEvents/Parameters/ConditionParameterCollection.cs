/*
 * Abstract base for the typed parameters that conditions compare. Each instance carries a
 * ConditionParameterType, and subclasses supply parsing, value comparison and the payload of their
 * binary form.
 */
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;

namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    [Serializable()]
    public abstract class ConditionParameterCollection : ISelfSerializing<ConditionParameterCollection>
    {
        ConditionParameterType type;

        protected abstract bool Compare(ConditionParameterCollection inGameData);

        protected abstract bool TryParse(String[] parameterInfo, ref int index);
        
        protected abstract void Serialization(BinaryWriter outStream);
        protected abstract void Deserialization(BinaryReader inStream);

        public ConditionParameterType Type
        {
            get { return type; }
            private set { type = value; }
        }

        public ConditionParameterCollection(ConditionParameterType type)
        {
            Type = type;
        }
        /// <summary>
        /// TryParse is called from this base constructor, so it runs before any derived constructor
        /// body, and its bool result is not passed back to the caller. index advances by whatever
        /// the subclass consumes.
        /// </summary>
        public ConditionParameterCollection(ConditionParameterType type, String[] parameterInfo, ref int index)
        {
            Type = type;
            TryParse(parameterInfo, ref index);
        } 
        
        /// <summary>
        /// Parameters of different types never match. Only pairs of the same type reach the
        /// subclass Compare.
        /// </summary>
        public bool CompareWithGame(ConditionParameterCollection inGameData)
        {
            if (Type != inGameData.Type)
            {
                return false;
            }
            return Compare(inGameData);
        }

        /// <summary>
        /// The type is written first and read first, so Deserialize restores it before the subclass
        /// reads its payload.
        /// </summary>
        public void Serialize(BinaryWriter outStream)
        {
            Factory<ConditionParameterType>.Get().SerializeComplete(Type, outStream);
            Serialization(outStream);
        }

        public void Deserialize(BinaryReader inStream)
        {
            Type = Factory<ConditionParameterType>.Get().Deserialize(inStream);
            Deserialization(inStream);
        }
    }
}
