/*
 * One-byte condition picked from a fixed vocabulary of tags. TryParse maps each known token to one
 * of the byte constants below, and the byte constructor lets game code build the same value
 * directly from those constants. The parsed side and the game side meet only through these
 * numbers. Adding a tag therefore needs both a constant and a case in TryParse.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;

    [Serializable]
    public class Param_Custom : ConditionParameterOneValue
    {
        /// <summary>
        /// Outcome tags; tokens are lowercased before matching, so success.Complete parses the same
        /// as success.complete.
        /// </summary>
        public const byte SUCCESS_COMPLETE = 0x1;
        public const byte SUCCESS_PART = 0x2;
        public const byte FAIL_COMPLETE = 0x3;
        public const byte FAIL_PART = 0x4;

        /// <summary>
        /// Target tags parsed from target.inventory and target.archive.
        /// </summary>
        public const byte TARGET_INVENTORY = 0x5;
        public const byte TARGET_ARCHIVE = 0x6;

        /// <summary>
        /// No token maps to the unassigned values between these groups, such as 0x7 to 0xA.
        /// </summary>
        public const byte EVENT_BAN_IGNORED = 0xB;
        public const byte EVENT_AWARD_WON = 0xC;

        public const byte MONEY = 0xF;
        public const byte WORKER = 0x10;

        /// <summary>
        /// PDA tab tags; note that the token for statistics is tab.stats.
        /// </summary>
        public const byte PDA_TAB_EMPLOYEES = 0x15;
        public const byte PDA_TAB_INVENTORY = 0x16;
        public const byte PDA_TAB_STATISTICS = 0x17;
        public const byte PDA_TAB_BUILD = 0x18;

        /// <summary>
        /// Sabotage tags parsed from the bare tokens timer, done and defused.
        /// </summary>
        public const byte SABOTAGE_TIMER = 0x1F;
        public const byte SABOTAGE_DONE = 0x20;
        public const byte SABOTAGE_DEFUSED = 0x21;

        public const byte ATTENDANCE = 0x23;

        public const byte GAME_OVER = 0x6F;

        /// <summary>
        /// Exposes the inherited byte read-only to game code.
        /// </summary>
        public byte Value
        {
            get
            {
                return this.value;
            }
        }

        public Param_Custom(byte type)
            : base(ConditionParameterType.Custom, type)
        {
        }

        public Param_Custom(string[] parameterInfo, ref int index) : base(ConditionParameterType.Custom, parameterInfo, ref index)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // An unknown token returns false without consuming it; index moves on only after a
            // match.
            switch (parameterInfo[index].ToLower())
            {
                case "success.complete":
                    this.value = SUCCESS_COMPLETE;
                    break;
                case "success.part":
                    this.value = SUCCESS_PART;
                    break;
                case "fail.complete":
                    this.value = FAIL_COMPLETE;
                    break;
                case "fail.part":
                    this.value = FAIL_PART;
                    break;

                case "target.inventory":
                    this.value = TARGET_INVENTORY;
                    break;
                case "target.archive":
                    this.value = TARGET_ARCHIVE;
                    break;

                case "ban_ignored":
                    this.value = EVENT_BAN_IGNORED;
                    break;
                case "award_won":
                    this.value = EVENT_AWARD_WON;
                    break;

                case "money":
                    this.value = MONEY;
                    break;
                case "worker":
                    this.value = WORKER;
                    break;

                case "tab.employees":
                    this.value = PDA_TAB_EMPLOYEES;
                    break;
                case "tab.inventory":
                    this.value = PDA_TAB_INVENTORY;
                    break;
                case "tab.stats":
                    this.value = PDA_TAB_STATISTICS;
                    break;
                case "tab.build":
                    this.value = PDA_TAB_BUILD;
                    break;

                case "timer":
                    this.value = SABOTAGE_TIMER;
                    break;
                case "done":
                    this.value = SABOTAGE_DONE;
                    break;
                case "defused":
                    this.value = SABOTAGE_DEFUSED;
                    break;

                case "attendance":
                    this.value = ATTENDANCE;
                    break;

                case "game_over":
                    this.value = GAME_OVER;
                    break;
                default:
                    return false;
            }
            index++;
            return true;
        }
    }
}
