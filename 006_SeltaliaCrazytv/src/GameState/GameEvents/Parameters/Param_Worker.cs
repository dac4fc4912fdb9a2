/*
 * Employee condition over six attributes, one byte each, packed in a PackedBytes64. A condition
 * byte holds an operator code, which is a multiple of MOD, plus a digit. The game-side byte is the
 * worker's raw attribute value. Compare checks the last decimal digit of that value against the
 * condition's digit. A position holding 255 has no requirement.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;
    using System.IO;
    using GameSystem.Network;
    using GameSystem.Network.Serializers;
    using Seltalia.Util.Collections;
    using Seltalia.Util.LogSystem;

    [Serializable]
    public class Param_Worker : ConditionParameterCollection
    {
        /// <summary>
        /// A condition byte is command plus number, with number from 0 to 9: &gt;= 5 is stored as
        /// 20 + 5 = 25, and Compare splits 25 back into 20 and 5 using % MOD.
        /// </summary>
        private const byte MOD = 10;
        private const byte EQUAL = 0;
        private const byte GREATER = 10;
        private const byte GREATER_OR_EQUAL = 20;
        private const byte SMALLER = 30;
        private const byte SMALLER_OR_EQUAL = 40;
        private const byte NOT_EQUAL = 50;
        private const int ATTRIBUTE_COUNT = 6;

        private PackedBytes64 skillOptions;

        /// <summary>
        /// Values go in the order Creativity, Intellect, Ego, Charisma, Humor, Respectability;
        /// positions 6 and 7 hold 255 and are never compared.
        /// </summary>
        public Param_Worker(Worker worker)
            : base(ConditionParameterType.Employee)
        {
            //fill bytes
            this.skillOptions = new PackedBytes64(worker[EmployeeAttribute.Creativity],
                worker[EmployeeAttribute.Intellect],
                worker[EmployeeAttribute.Ego],
                worker[EmployeeAttribute.Charisma],
                worker[EmployeeAttribute.Humor],
                worker[EmployeeAttribute.Respectability],
                255,
                255);
        }

        public Param_Worker(string[] parameterInfo, ref int index)
            : base(ConditionParameterType.Employee, parameterInfo, ref index)
        {
        }

        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            byte[] first = this.skillOptions.GetBytes();
            byte[] second = (inGameData as Param_Worker).skillOptions.GetBytes();

            for (int i = 0; i < ATTRIBUTE_COUNT; ++i)
            {
                // 255 means this attribute has no requirement.
                if (first[i] == 255)
                    continue;
                {
                    var signature = (byte)(first[i] % MOD);
                    var command = (byte)(first[i] - signature);
                    switch (command)
                    {
                        case GREATER_OR_EQUAL:
                            // Only the last digit of the game value is used, so a game value of 47
                            // tested with >= 5 compares 7 with 5 and passes.
                            if (second[i] % MOD >= signature)
                                continue;
                            return false;
                        case GREATER:
                            if (second[i] % MOD > signature)
                                continue;
                            return false;
                        case EQUAL:
                            if (second[i] % MOD == signature)
                                continue;
                            return false;
                        case SMALLER:
                            if (second[i] % MOD < signature)
                                continue;
                            return false;
                        case SMALLER_OR_EQUAL:
                            if (second[i] % MOD <= signature)
                                continue;
                            return false;
                        case NOT_EQUAL:
                            if (second[i] % MOD != signature)
                                continue;
                            return false;
                        default:
                            // An unknown command is logged and the loop moves on, so it does not
                            // fail the match.
                            Logging.Error("broken value!");
                            break;
                    }
                }
            }

            return true;
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // All eight positions start at 255, meaning no requirement.
            byte[] attributes = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255 };

            while (index < parameterInfo.Length)
            {
                byte attribute;
                // Parsing stops at the first token that is not an employee attribute and leaves it
                // for the caller. The parsed attribute byte is also the array position written
                // below.
                if (!ConditionParser.TryParseEmployeeAttribute(parameterInfo[index], out attribute))
                    break;
                ++index;

                byte command;
                switch (index < parameterInfo.Length ? parameterInfo[index] : null)
                {
                    case ">=":
                        command = GREATER_OR_EQUAL;
                        break;
                    case ">":
                        command = GREATER;
                        break;
                    case "==":
                        command = EQUAL;
                        break;
                    case "<":
                        command = SMALLER;
                        break;
                    case "<=":
                        command = SMALLER_OR_EQUAL;
                        break;
                    case "!=":
                        command = NOT_EQUAL;
                        break;
                    default:
                        // With no operator, EQUAL is used and index steps back, so the next
                        // increment lands on this same token and reads it as the number: an
                        // attribute followed by 3 becomes EQUAL 3.
                        command = 0;
                        --index;
                        break;
                }
                ++index;

                byte number;
                // A missing or non-byte number is not consumed. The entry becomes NOT_EQUAL 9,
                // stored as 59, which passes whenever the game digit is not 9.
                if (index >= parameterInfo.Length || !byte.TryParse(parameterInfo[index], out number))
                {
                    --index;
                    command = NOT_EQUAL;
                    number = MOD - 1;
                }

                attributes[attribute] = (byte)(command + number);

                // When the number failed, this lands back on the unread token, so the next loop
                // pass tests it as an attribute.
                ++index;
            }
            this.skillOptions = new PackedBytes64(attributes);
            return true;
        }

        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<PackedBytes64>.Get().SerializeComplete(this.skillOptions, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            this.skillOptions = Factory<PackedBytes64>.Get().Deserialize(inStream);
        }
    }
}
