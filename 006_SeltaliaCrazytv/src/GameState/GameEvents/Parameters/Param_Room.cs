/*
 * Room condition holding one byte: the room type's index in the game's sorted list of room type
 * ids.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;

    [Serializable]
    public class Param_Room : ConditionParameterOneValue
    {
        public Param_Room(Room room)
            : base(ConditionParameterType.Room)
        {
            // Reception rooms are looked up as elevator, so both give the same byte. An id missing
            // from the list makes IndexOf return -1, which the byte cast turns into 255 in the
            // default unchecked context.
            var localName = (room.RoomTypeId == "reception") ? "elevator" : room.RoomTypeId;
            this.value = (byte)(GameData.Instance.RoomData.GetRoomTypeIdsSorted().IndexOf(localName));
        }

        public Param_Room(byte val) : base(ConditionParameterType.Room)
        {
            this.value = val;
        }

        public Param_Room(string[] parameterInfo, ref int index)
            : base(ConditionParameterType.Room, parameterInfo, ref index)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // The token is consumed only when it parses as a room; otherwise index is stepped back
            // for the caller.
            if (ConditionParser.TryParseRoom(parameterInfo[index++], out this.value))
                return true;
            --index;
            return false;
        }
    }
}
