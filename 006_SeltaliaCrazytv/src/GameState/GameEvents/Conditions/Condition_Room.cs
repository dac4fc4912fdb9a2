/*
 * Abstract base for room conditions such as building or being in a room, comparing one room
 * parameter. Subclasses choose the condition type, and the game-side constructor also sets the
 * focus-room action.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public abstract class Condition_Room : Condition
	{
		protected Param_Room room;

		public Condition_Room( ConditionType type, string[] parameters )
			: base( type, parameters )
		{
		}

		public Condition_Room( ConditionType type, Room room )
			: base( type, new ConditionFullfillInfo( null, room, null, null, null, GameEventActionType.FocusRoom ) )
		{
			this.room = new Param_Room( room );
		}

		public Condition_Room( ConditionType type )
			: base( type, ConditionFullfillInfo.Empty )
		{
			// Uses the raw byte 255 instead of a room, with empty fulfill info.
			this.room = new Param_Room( (byte)255 );
		}

		protected override bool CheckCondition( Condition condition )
		{
			return room.CompareWithGame( ( condition as Condition_Room ).room );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;
			// The room is read from the first token onward, and parsing always reports success.
			room = new Param_Room( parameters, ref idx );

			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<Param_Room>.Get().SerializeComplete( room, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			room = Factory<Param_Room>.Get().Deserialize( inStream );
		}
	}
}
