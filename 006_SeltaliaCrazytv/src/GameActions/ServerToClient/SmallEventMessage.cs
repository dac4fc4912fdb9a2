/*
 * Carries a minor game event to clients: the name of its message row, the condition data that
 * triggered it, the in-game time, and the id of the station that caused it. Handle passes the
 * whole message object to the client event manager.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
	[Serializable]
	public class SmallEventMessage : MessageBody
	{
		public const byte ID = 15;

		public string MessageRowName;
		public ConditionFullfillInfo Info;
		public DayTimeData Time;
		public int ActivatorID;

		public override byte MessageType
		{
			get { return ID; }
		}

		public SmallEventMessage() { }

		public SmallEventMessage(string messageRowName, ConditionFullfillInfo info, DayTimeData time, Station activator)
		{
			this.MessageRowName = messageRowName;
			this.Info = info;
			this.Time = time;
			// Only the station's ObjectId is kept, so the activator crosses the network as an int
			// rather than as the station object.
			this.ActivatorID = activator.ObjectId;
		}
	
		public override void Handle(GameObject receiver)
		{
			GameEventManager.ClientInstance.ShowSmallEventMessage(this);
		}

		public override void Serialize(BinaryWriter outStream)
		{
			base.Serialize(outStream);
			Serializers.Factory<string>.Get().SerializeComplete(MessageRowName, outStream);
			Serializers.Factory<ConditionFullfillInfo>.Get().SerializeComplete(Info, outStream);
			Serializers.Factory<DayTimeData>.Get().SerializeComplete(Time, outStream);
			Serializers.Factory<int>.Get().SerializeComplete(ActivatorID, outStream);
		}

		public override void Deserialize(BinaryReader inStream)
		{
			// Fields are read in the order Serialize writes them: row name, condition info, time,
			// activator id; both methods must change together.
			base.Deserialize(inStream);
			MessageRowName = Serializers.Factory<string>.Get().Deserialize(inStream);
			Info = Serializers.Factory<ConditionFullfillInfo>.Get().Deserialize(inStream);
			Time = Serializers.Factory<DayTimeData>.Get().Deserialize(inStream);
			ActivatorID = Serializers.Factory<int>.Get().Deserialize(inStream);
		}
	}
}
