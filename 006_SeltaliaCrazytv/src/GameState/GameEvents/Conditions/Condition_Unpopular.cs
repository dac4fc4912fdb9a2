/*
 * Matches unpopular-telecast events by comparing a Param_Telecast from the table pattern with one
 * built from the live Telecast. The event constructor also records the telecast in its
 * ConditionFullfillInfo with no follow-up action. Parsing hands every parameter to Param_Telecast
 * from index 0 and always succeeds.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    public class Condition_Unpopular : Condition
    {
        Param_Telecast telecast;

        public Condition_Unpopular(Telecast telecast)
            : base(ConditionType.Unpopular, new ConditionFullfillInfo(null, null, telecast, null, null, GameEventActionType.undefined))
        {
            this.telecast = new Param_Telecast(telecast, false);
        }
        public Condition_Unpopular(String[] parameters)
            : base(ConditionType.Unpopular, parameters)
        {

        }

        protected override bool CheckCondition(Condition condition)
        {
            return telecast.CompareWithGame((condition as Condition_Unpopular).telecast);
        }

        protected override bool TryParse(string[] parameters)
        {
            int index = 0;
            telecast = new Param_Telecast(parameters, ref index);
            return true;
        }


        /// <summary>
        /// The telecast parameter serializes itself directly rather than through the serializer
        /// factory. Deserializing reads into the existing instance, so the field must already be
        /// set.
        /// </summary>
        protected override void Serializing(BinaryWriter outStream)
        {
            telecast.Serialize(outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            telecast.Deserialize(inStream);
        }
    }
}
