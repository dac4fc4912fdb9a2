/*
 * Distributes a shared pool of viewers among TV channels for the current schedule slot, and
 * estimates viewer counts for single telecasts. Calculate refills watcherPool and first assigns
 * lead-in and series fanbase viewers. It then walks every tech level, quality level and audience
 * category: GetMaxWeight sums the weight of the competing channels, and FinishAllOverCalculation
 * gives each channel its proportional part of the pool. When weights are used, audience shares are
 * computed last from the resulting counts. InitFactors must run first, since the static factor
 * tables start as zeros.
 */
using System;
using System.Collections.Generic;

using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;
 

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class AudienceCountCalculator
	{
		/// <summary>
		/// Set only when Initialize gets registerUpdates true, which makes Calculate run on each
		/// simulation update.
		/// </summary>
		[Network(isNetworked = false)]
		private UpdateRegisterObject updater;
		private WatchData watcherPool;
		/// <summary>
		/// One WatchData per registered channel, cleared in place at each calculation.
		/// </summary>
		protected readonly Dictionary<Channel, WatchData> currentResult = new Dictionary<Channel, WatchData>();
		private int lastSlot = -1;
		protected readonly Dictionary<Channel, ScheduledTelecast> cachedTelecasts = new Dictionary<Channel, ScheduledTelecast>();
		public Dictionary<Channel, WatchData> CurrentResult
		{
			get { return currentResult; }
		}

		private static float[] qualityFactors = new[] { 0f, 0f, 0f, 0f, 0f, 0f };
		private static float[] accumulatedFactors = new[] { 0f, 0f, 0f, 0f, 0f, 0f };

		/// <summary>
		/// qualityFactors[i] = ((i+1)^e - i^e) / 6^e telescopes, so accumulatedFactors[i] equals
		/// ((i+1)/6)^e and reaches 1 at index 5. With e = 2 the quality factors are 1/36, 3/36,
		/// ..., 11/36.
		/// </summary>
		public static void InitFactors()
		{
			float factorResult = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.audience_calculation_exponent);
			for (int i = 0; i < 6; i++)
			{
				// stupid unintuitive formular but it's balanced
				qualityFactors[i] = (float) ((Math.Pow(i + 1, factorResult) - Math.Pow(i, factorResult)) / Math.Pow(6, factorResult));
				accumulatedFactors[i] = qualityFactors[i];
				if (i > 0)
					accumulatedFactors[i] += accumulatedFactors[i - 1];
			}
		}

		/// <summary>
		/// Must run before Calculate, which uses watcherPool without a null check. With
		/// registerUpdates false, calculations run only when called directly.
		/// </summary>
		public void Initialize(bool registerUpdates)
		{
			watcherPool = new WatchData();

			if (registerUpdates)
			{
				updater = new UpdateRegisterObject(this);
				Game.Instance.Time.UpdaterSimulation.Add(updater);
			}
		}

		public void RegisterChannel(Channel chan)
		{
			if (!currentResult.ContainsKey(chan))
				currentResult.Add(chan, new WatchData());
		}

		public void UnregisterChannel(Channel chan)
		{
			if (currentResult.ContainsKey(chan))
				currentResult.Remove(chan);
		}

		/// <summary>
		/// Does nothing from end_hour on. Lead-in viewers, and fanbase viewers of series with more
		/// than one episode, are grabbed from the fresh pool before the weighted pass.
		/// </summary>
		public void Calculate(DayTimeData currentTime)
		{
			if (currentTime.Time.Hour >= Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.end_hour))
				return;

			Game.Instance.DailyEvents.ResetWatcherPool(watcherPool);
			foreach (WatchData wd in currentResult.Values)
			{
				wd.Clear();
			}
			foreach (Channel chan in currentResult.Keys)
			{
				if (chan.LeadIn != null && chan.LeadIn.GetCount() > 0)
				{
					currentResult[chan].Add(watcherPool.GrabPeople(chan.LeadIn));
				}

				if (chan.CurrentProgram != null && chan.CurrentProgram.Telecast != null &&
					chan.CurrentProgram.Telecast.TopLevelCategory == TelecastType.Series && ((Series)chan.CurrentProgram.Telecast).EpisodeCount > 1)
				{
					currentResult[chan].Add(watcherPool.GrabPeople(((Series)chan.CurrentProgram.Telecast).Fanbase));
				}
			}
			Calculate(currentTime, FinishAllOverCalculation);
		}

		/// <summary>
		/// Writes into channelWatchers while clearing currentResult. maxWeightAtTime is true, so
		/// when ignoreMaxWeight is false the competitors come from each channel's schedule at time
		/// rather than from the slot cache.
		/// </summary>
		public void Calculate(DayTimeData time, Telecast telecastToAir, Dictionary<Channel, WatchData> channelWatchers, bool ignoreMaxWeight)
		{
			foreach (WatchData wd in currentResult.Values)
			{
				wd.Clear();
			}
			Game.Instance.DailyEvents.ResetWatcherPool(watcherPool, false);
			Calculate(time, telecastToAir, channelWatchers, FinishAllOverCalculation, ignoreMaxWeight, true);
		}

		internal void Calculate(DayTimeData time, FinishAudienceCalulation completationMethod)
		{
			CacheTelecasts();

			Calculate(time, null, currentResult, completationMethod, false, false);
		}

		/// <summary>
		/// Nothing happens before on_air_start. Tiers run from the highest tech and quality levels
		/// down, so higher tiers are served first. completationMethod receives the pool count times
		/// the quality factor times the time-of-day consumption percentage.
		/// </summary>
		internal void Calculate(DayTimeData time, Telecast telecastToAir, Dictionary<Channel, WatchData> result, FinishAudienceCalulation completationMethod, bool ignoreMaxWeight, bool maxWeightAtTime)
		{
			if (time.Time.Hour < Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.on_air_start))
				return;

			List<Channel> qualifiedChannels = new List<Channel>();

			if (ignoreMaxWeight)
			{
				foreach (var channel in result)
					qualifiedChannels.Add(channel.Key);
			}

			float maxWeight;
			for (int techLevel = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.maximum_tech_level); techLevel >= 0; techLevel--)
				for (int qualityLevel = 6; qualityLevel > 0; qualityLevel--)
				{
					float factor = qualityFactors[qualityLevel - 1];
					foreach (AudienceCategory audience in Enum<AudienceCategory>.GetValues())
					{
						if (ignoreMaxWeight)
						{
							// With ignoreMaxWeight, every channel in result is qualified and the
							// weight is 1 only when the telecast's Novelty is at least this quality
							// level, else the level is skipped.
							maxWeight = telecastToAir != null && telecastToAir.Rating.Novelty >= qualityLevel ? 1 : 0;
						}
						else
						{
							qualifiedChannels.Clear();
							maxWeight = GetMaxWeight(techLevel, qualityLevel, audience, ref time, qualifiedChannels, maxWeightAtTime);
						}

						// Zero means no channel qualifies, which also keeps
						// FinishAllOverCalculation from dividing by zero.
						if (maxWeight == 0)
							continue;

						float countedPeople = watcherPool.GetCountOf(techLevel, audience) * factor;
						if (countedPeople == 0)
							continue;

						float percent = GameData.Instance.TimeConsumeData.GetConsumationPercentage(audience, time.Time);
						completationMethod(telecastToAir, countedPeople * percent, maxWeight, techLevel, qualityLevel, audience, qualifiedChannels, result);
					}
				}

			// qualifiedChannels now holds the list from the last GetMaxWeight call (tech level 0,
			// quality 1, last audience). Each of those channels gets its count over their total,
			// so counts 30 and 10 give shares 0.75 and 0.25.
			if (!ignoreMaxWeight)
			{
				foreach (AudienceCategory audience in Enum<AudienceCategory>.GetValues())
				{
					float count = 0;
					foreach (Channel chan in qualifiedChannels)
					{
						count += result[chan].GetCountOf(audience);
					}

					foreach (Channel chan in qualifiedChannels)
					{
						result[chan].AddShare(audience, result[chan].GetCountOf(audience) / count);
					}
				}
			}
		}

		/// <summary>
		/// A channel gets factor * genreInterest * rating / maxWeight, truncated, where rating is
		/// (qualityLevel * converted image)^exponent; for example, 200 people, interest 0.5 and a
		/// rating of 4 out of 8 give 50. Without a telecast, each channel's current program sets
		/// the interest, and it is 0 when the channel has none. What GrabPeople returns is what
		/// gets added to the result.
		/// </summary>
		private void FinishAllOverCalculation(Telecast telecast, float factor, float maxWeight, int techLevel, int qualityLevel, AudienceCategory audience, List<Channel> qualifiedChannels, Dictionary<Channel, WatchData> result)
		{
			float exponent = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.audience_calculation_exponent);

			foreach (Channel chan in qualifiedChannels)
			{
				// do this check here to avoid double conversion since we're working in a double loop already
				if (chan.Station.TechTree.modifyValue(TechData.Modifier.maximum_tech_level) < techLevel)
					continue;

				float genreInterest;
				if (telecast == null)
					genreInterest = chan.CurrentProgram == null ? 0 : GameData.Instance.GenreData.GetInterest(audience, chan.CurrentProgram.Telecast);
				else
					genreInterest = GameData.Instance.GenreData.GetInterest(audience, telecast);

				float rating = (float)System.Math.Pow(qualityLevel * ConvertImage(chan.Station.Image[audience]), exponent);
				int countToAssign = (int)(factor * genreInterest * (rating / maxWeight));

				if (!result.ContainsKey(chan))
					result.Add(chan, new WatchData());

				result[chan].Add(techLevel, audience, watcherPool.GrabPeople(techLevel, audience, countToAssign));
			}
		}

		/// <summary>
		/// Sums (Novelty * converted image)^exponent over all channels of all stations whose
		/// telecast's Novelty reaches quality and whose station's rounded maximum_tech_level
		/// reaches techLevel, appending each such channel to channels.
		/// </summary>
		private float GetMaxWeight(int techLevel, int quality, AudienceCategory audience, ref DayTimeData time, List<Channel> channels, bool maxWeightAtTime)
		{
			float exponent = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.audience_calculation_exponent);
			float maxWeight = 0;

			foreach (Station station in Game.Instance.Stations)
				foreach (Channel channel in station.Channels)
				{
					ScheduledTelecast telecast;
					// Minutes round down to the half hour, so 14:45 reads the 14:30 telecast.
					if (maxWeightAtTime)
					{
						telecast = channel.ScheduleOf(time.Day).GetTelecast(
							new TimeData(time.Time.Hour, time.Time.Minute < 30 ? 0 : 30));
					}
					else
					{
						telecast = cachedTelecasts.ContainsKey(channel) ? cachedTelecasts[channel] : null;
					}

					if (telecast == null)
						continue;

					if (telecast.Telecast == null)
						continue;

					if (telecast.Telecast.Rating.Novelty < quality)
						continue;

					// fittet die Technik?
					if ((int)System.Math.Round(station.TechTree.modifyValue(TechData.Modifier.maximum_tech_level)) < techLevel)
						continue;

					float val = (float)System.Math.Pow(telecast.Telecast.Rating.Novelty * ConvertImage(station.Image[audience]), exponent);
					maxWeight += val;
					channels.Add(channel);
				}

			return maxWeight;
		}

		/// <summary>
		/// Slot -1 keeps the old cache. A new slot empties it, while within the same slot only
		/// channels lacking a non-null cached telecast are looked up again.
		/// </summary>
		private void CacheTelecasts()
		{
			int slot = Schedule.SlotStepper.SetPosition(Game.Instance.Time.GetCurrentTimeData()).Step;
			if (slot == -1)
				return;

			bool newSlot = slot != lastSlot;
			lastSlot = slot;
			if (newSlot)
				cachedTelecasts.Clear();

			foreach (Channel chan in currentResult.Keys)
			{
				if (chan == null)
				{
					Seltalia.Util.LogSystem.Logging.Warn("AudienceCountCalculator::CacheTelecasts: c was null");
					continue;
				}

				if (cachedTelecasts.ContainsKey(chan) && cachedTelecasts[chan] != null && !newSlot)
					continue;

				Schedule schedule = chan.ScheduleOf(Game.Instance.Time.WorkDay);
				if (schedule == null)
				{
					Seltalia.Util.LogSystem.Logging.Warn("AudienceCountCalculator::CacheTelecasts: schedule was null");
					continue;
				}

				ScheduledTelecast telecast = schedule.GetTelecast(slot);

				if (cachedTelecasts.ContainsKey(chan))
					cachedTelecasts[chan] = telecast;
				else
					cachedTelecasts.Add(chan, telecast);
			}
		}

		/// <summary>
		/// Maps min_image to 1; with min_image -2, image 0 becomes 3.
		/// </summary>
		private static int ConvertImage(int image)
		{
			return image + 1 - Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.min_image);
		}

		public static int GetWatcherCount(Telecast telecast, int techLevel, ref TimeData time, bool takeCareOfDailyEvents)
		{
			int result = 0;
			foreach (AudienceCategory audience in Enum<AudienceCategory>.GetValues())
			{
				result += GetWatcherCount(telecast, techLevel, ref time, audience, takeCareOfDailyEvents);
			}

			return result;
		}

		/// <summary>
		/// Estimates without the pool: max watchers times accumulatedFactors[Novelty - 1], which is
		/// (n/6)^e for Novelty n, times genre interest and consumption percentage, truncated.
		/// Novelty 0 gives 0, and Novelty above 6 would index past the table.
		/// </summary>
		public static int GetWatcherCount(Telecast telecast, int techLevel, ref TimeData time, AudienceCategory audience, bool takeCareOfDailyEvents)
		{
			if (telecast.Rating.Novelty == 0)
				return 0;

			float percent = takeCareOfDailyEvents ?
				GameData.Instance.TimeConsumeData.GetConsumationPercentage(audience, ref time, Game.Instance.DailyEvents.TodaysEvent) :
				GameData.Instance.TimeConsumeData.GetConsumationPercentage(audience, ref time);

			return (int)(DailyEventManager.GetMaxWatcherCount(techLevel, audience) * accumulatedFactors[telecast.Rating.Novelty - 1] * GameData.Instance.GenreData.GetInterest(audience, telecast) * percent);
		}

		/// <summary>
		/// Sits in the simulation updater, which Time raises together with the minute updater, and
		/// recalculates its parent at that point. Only the constructor that takes a parent sets
		/// parent.
		/// </summary>
		[Network(isNetworked = false)]
		[Serializable]
		private class UpdateRegisterObject : GameObject
		{
			private readonly AudienceCountCalculator parent;
			protected UpdateRegisterObject()
			{
			}
			public UpdateRegisterObject(int id) : base(id)
			{
			}
			internal UpdateRegisterObject(AudienceCountCalculator parent)
			{
				this.parent = parent;
			}

			public override void On_SimulationUpdate()
			{
				parent.Calculate(Game.Instance.Time.GetCurrentDayTimeData());
				base.On_SimulationUpdate();
			}

			public static UpdateRegisterObject _CreateDefaultNetworked(byte propertyIdx)
			{
				return new UpdateRegisterObject { networkId = propertyIdx };
			}
		}
	}
}
