/*
 * Holds one station's research progress and the modifier values that progress produces. The state
 * is indexed by enum value: a level for each tech type and, for each modifier, a chain of
 * contributing techs and a cumulated value. Any level change, a Refresh call or a reload of the
 * tech definitions runs OnReloaded. It rebuilds every chain and value from the defaults, raises
 * OnTechTreeChanged and sends a change message to each player of the station.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class TechTree : GameObject
	{
		protected readonly NetworkVar<Station> station;
		protected readonly NetworkList<byte> techLevel;
		protected readonly NetworkList<bool> researchVisibility;
		/// <summary>
		/// Indexed by the modifier as a byte; each entry lists the active techs contributing to
		/// that modifier, with their values.
		/// </summary>
		protected readonly NetworkList<NetworkList<NetworkPair<Tech, float>>> modifierChains;

		protected readonly NetworkList<float> comulatedModifiers;

		public Action OnTechTreeChanged;
	   
		public Station Station
		{
			get { return station; }
			set { station.Set(value); }
		}

		public TechTree(int objectId) : base(objectId)
		{
		}

		public TechTree(Station station)
		{
			this.station.Set(station);

			// Adds one slot per enum value, so casting a type or modifier to byte indexes these
			// lists; this holds only while the enum values run from 0 without gaps.
			for (int i = 0; i < Enum.GetValues(typeof(TechData.TechType)).Length; i++)
			{
				techLevel.Add(0);
				researchVisibility.Add(false);
			}

			for (int i = 0; i < Enum.GetValues(typeof(TechData.Modifier)).Length; i++)
			{
				modifierChains.Add(new NetworkList<NetworkPair<Tech, float>>());
				comulatedModifiers.Add(Game.Instance.TechData.getModifierDefaultValue((TechData.Modifier) (byte) i));
			}

			// Links recomputation to reloads of the tech definitions.
			Game.Instance.TechData.OnReloaded += OnReloaded;
		}

		public float modifyValue(TechData.Modifier modifier)
		{
			return comulatedModifiers[(byte) modifier];
		}

		/// <summary>
		/// Applies the cumulated value to a base value according to the modifier's concatenation.
		/// With mul and a cumulated 1.2, 100 becomes 120; with add and 5, 100 becomes 105. Set
		/// ignores the base, and ignore or any other kind returns the base unchanged.
		/// </summary>
		public float modifyValue(TechData.Modifier modifier, float value)
		{
			switch (Game.Instance.TechData.getModifierConcatenation(modifier))
			{
				case TechData.ModifierConcatenation.add:
					return value + modifyValue(modifier);

				case TechData.ModifierConcatenation.mul:
					return value*modifyValue(modifier);

				case TechData.ModifierConcatenation.set:
					return modifyValue(modifier);

				case TechData.ModifierConcatenation.ignore:
					return value;
			}

			return value;
		}

		public NetworkList<NetworkPair<Tech, float>> getModifierChain(TechData.Modifier modifier)
		{
			return modifierChains[(byte) modifier];
		}

		private void OnReloaded()
		{
			for (int i = 0; i < modifierChains.Count; i++)
			{
				modifierChains[i].Clear();
				comulatedModifiers[i] = Game.Instance.TechData.getModifierDefaultValue((TechData.Modifier) (byte) i);
			}

			// Techs are applied in type order on top of the defaults. For set, the highest type
			// index wins; add and mul give the same result in any order: a default of 1 with mul
			// values 1.1 and 1.2 gives 1.32.
			for (int i = 0; i < techLevel.Count; i++)
			{
				// A level of 0 contributes nothing.
				if (techLevel[i] != 0)
				{
					Tech activeTech = Game.Instance.TechData.techTree[i][techLevel[i]];
					foreach (NetworkPair<TechData.Modifier, float> pair in activeTech.ModifierList)
					{
						modifierChains[(byte) pair.first].Add(new NetworkPair<Tech, float>(activeTech, pair.second));

						TechData.ModifierConcatenation concatenation =
							Game.Instance.TechData.getModifierConcatenation(pair.first);
						switch (concatenation)
						{
							case TechData.ModifierConcatenation.add:
								comulatedModifiers[(byte) pair.first] += pair.second;
								break;

							case TechData.ModifierConcatenation.mul:
								comulatedModifiers[(byte) pair.first] *= pair.second;
								break;

							case TechData.ModifierConcatenation.set:
								comulatedModifiers[(byte) pair.first] = pair.second;
								break;

							case TechData.ModifierConcatenation.constant:
								break;

							case TechData.ModifierConcatenation.ignore:
								break;
						}
					}
				}
			}

			if (OnTechTreeChanged != null)
			{
			   OnTechTreeChanged(); 
			}

			// Without a station the change is only logged and not sent.
			if (this.Station != null)
			{
				foreach (Player player in this.Station.Players)
				{
					Game.Instance.ServerToClientMessageDispatcher.Dispatch(
						new MessageHeader(player.ObjectId, new TechTreeChangedMessage(this)));
				}
			}
			else
			{
				Logging.Warn("No station for the tech to reload!");
			}
		}

		public void setTechLevel(TechData.TechType techType, byte level)
		{
			// Any level, lower ones included, is written directly and triggers a full
			// recomputation.
			techLevel[(byte) techType] = level;
			OnReloaded();
		}

		public byte getTechLevel(TechData.TechType techType)
		{
			return techLevel[(byte) techType];
		}

		// more or less a forced technology level increment (no premisses, no cost, ...)
		public void increaseTechLevel(TechData.TechType techType)
		{
			// Does nothing when no next tech exists for the current level.
			if (getNextTech(techType) != null)
			{
				setTechLevel(techType, (byte) (techLevel[(byte) techType] + 1));
			   

				// dirty hack for renting additional channels
				TechData.TechType type = techType;
				if (type == TechData.TechType.new_channel)
				{
					Station.CreateSecondChannel();
				}

				// The research event carries the new level, read after the increment.
				GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Station,
																				new Condition_Research(null, techType,
																									   techLevel[(byte)
																												 techType])));
			}
		}

		public Tech getTech(TechData.TechType techType)
		{
			byte level = getTechLevel(techType);
			return Game.Instance.TechData.getTech(techType, level);
		}

		public Tech getTechAtLevel(TechData.TechType techType, byte level)
		{
			return Game.Instance.TechData.getTech(techType, level);
		}

		public Tech getNextTech(TechData.TechType techType)
		{
			// The successor of the tech at the current level, as given by the tech data.
			return Game.Instance.TechData.getNextTech(getTech(techType));
		}

	  

		/// <summary>
		/// Public trigger for the same full recomputation and broadcast.
		/// </summary>
		public void Refresh()
		{
			OnReloaded();
		}
	}
}
