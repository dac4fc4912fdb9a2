/*
 * Places a station's Sammy awards as particle effects across its executive rooms; Handle calls the
 * static RedistributeSammies, which can also be called directly.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
	[Serializable]
	public class RedistributeSammiesToExecutiveMessage : MessageBody
	{
		public const byte ID = 19;

		[Network(isNetworked=false)]
		public Station station;

		public override byte MessageType
		{
			get { return ID; }
		}

		public RedistributeSammiesToExecutiveMessage(Station station)
		{
			this.station = station;
		}

		public RedistributeSammiesToExecutiveMessage()
		{
		}

		public override void Handle(GameObject receiver)
		{
			RedistributeSammies(station);
		}

		public static void RedistributeSammies(Station station)
		{
			var executives = station.Floor.GetRoomsOfType("executive");
			// Returning early when there are no executive rooms also keeps the modulo below from
			// dividing by zero.
			if (executives.Count == 0)
			{
				return;
			}
			var sammies = station.Stats.SammyTypes;

			// Awards are dealt round-robin: award i goes to room i % count in slot i / count, so
			// with 5 awards and 2 rooms, room 0 gets slots 00, 01, 02 and room 1 gets 00, 01. Slot
			// i is cleared in iteration i and is first assigned in iteration i * count or later,
			// so clearing never removes an award placed earlier in the same pass.
			for (int i = 0; i < sammies.Count; i++)
			{
				// Clear AotW from all executive rooms.
				foreach (var exec in executives)
				{
					exec.StopParticle("sammy_" + i.ToString("D2"));
				}

				// Assign AotW to room.
				string animation = "sammyA_go_sammy_";
				switch (sammies[i])
				{
					case TelecastType.Movie: animation += "movie"; break;
					default: animation += "series"; break;
					case TelecastType.Show: animation += "show"; break;
				}
				animation += ".mesh";
				executives[i % executives.Count].TriggerParticle("sammy_" + (i / executives.Count).ToString("D2"), animation);
			}
		}
		
		public override void Serialize(BinaryWriter outStream)
		{
			base.Serialize(outStream);
			Serializers.Factory<Station>.Get().SerializeComplete(station, outStream);
		}

		public override void Deserialize(BinaryReader inStream)
		{
			base.Deserialize(inStream);
			station = Serializers.Factory<Station>.Get().Deserialize(inStream);
		}
	}
}
