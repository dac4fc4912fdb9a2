using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.IO;

namespace Seltalia.Crazytv.GameState
{
	/// <summary>
	/// Watcher counts are kept as one flat array with nine audience slots per tech level.
	/// </summary>
	[Serializable]
	public class WatchData : ICloneable, ISelfSerializing<WatchData>
	{
		/// <summary>
		/// Must run before any WatchData is created, because each new instance sizes its array from
		/// MAX_TECHLEVEL_COUNT at construction time.
		/// </summary>
		public static void Init()
		{  // max tech_level bestimmen
			MAX_TECHLEVEL_COUNT = (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.maximum_tech_level) + 1;
		}
		private static int MAX_TECHLEVEL_COUNT = 11;
		/// <summary>
		/// One share per audience category; NaN marks a category without a share.
		/// </summary>
		private float[] share = new float[9];

		private Int32[] watchers = new Int32[MAX_TECHLEVEL_COUNT * 9];
		public int this[int techLevel, AudienceCategory audience]
		{
			get
			{
				// Row-major index, e.g. tech level 2 with audience 4 maps to 2 * 9 + 4 = 22.
				int index = techLevel * 9 + (int)audience;
				return watchers[index];
			}
			set
			{
				int index = techLevel * 9 + (int)audience;
				watchers[index] = value;
			}
		}

		public WatchData()
		{
		}
		/// <summary>Gets the number of all watchers.</summary>
		public long GetCount()
		{
			long ret = 0;

			for (int j = 0; j < MAX_TECHLEVEL_COUNT; j++)
			{
				foreach (AudienceCategory ac in Seltalia.Util.Enum<AudienceCategory>.GetValues())
				{
					ret += this[j, ac];
				}
			}
			return ret;
		}

		/// <summary>Gets the number of the specified audience.</summary>
		/// <param name="audience">The audience ID.</param>
		public long GetCountOf(AudienceCategory audience)
		{
			long ret = 0;
			for (int i = 0; i < MAX_TECHLEVEL_COUNT; i++)
			{
				ret += this[i, audience];
			}
			return ret;
		}

		/// <summary>Gets the number of watchers of the specified tech level.</summary>
		/// <param name="techLevel">The tech level.</param>
		public long GetCountOf(int techLevel)
		{
			long ret = 0;

			foreach (AudienceCategory ac in Seltalia.Util.Enum<AudienceCategory>.GetValues())
			{
				ret += this[techLevel, ac];
			}
			return ret;
		}

		public int GetCountOf(int techLevel, AudienceCategory audience)
		{
			return this[techLevel, audience];
		}
		/// <summary>Gets the matching count for an advertisement.</summary>
		/// <param name="advertisement">The advertisement.</param>
		public long GetCountOf(Advertisement advertisement)
		{
			if (advertisement == null)
			{
				return 0;
			}

			long ret = 0;
			foreach (AudienceCategory audience in advertisement.TargetAudiences)
			{
				ret += GetCountOf(audience);
			}
			return ret;
		}
		/// <summary>Scale the amount of the selected audience. This function is used for additional script events like 'all viewers of sector x want to change the channel'
		/// the function changes all audiences which target group is 'sectorx'.</summary>
		/// <param name="audience">The audience ID.</param>
		/// <param name="factor">The factor with which the amount of the selected audience should be scaled.</param>
		public void ScaleAmountOfPeople(AudienceCategory audience, float factor)
		{
			for (int i = 0; i < MAX_TECHLEVEL_COUNT; i++)
			{
				// The cast truncates toward zero, e.g. 0.5 * 7 gives 3.
				this[i, audience] = (int)(factor * this[i, audience]);            // float in int casten
			}
		}

		/// <summary>Grabs the specified amount of people from this watchdata set.</summary>
		/// <param name="audience">The audience ID.</param>
		/// <param name="amountOfPeople">The amount people.</param>
		public int GrabPeople(int techLevel, AudienceCategory audience, int amountOfPeople)
		{
			// Throws before changing anything, so a failed grab leaves the count intact.
			if (this[techLevel, audience] < amountOfPeople)
			{
				throw new ArgumentException("too many people to grab.");
			}

			this[techLevel, audience] -= amountOfPeople;
			return amountOfPeople;
		}

		/// <summary>Grabs the specified amount of people from this watchdata set (given by a watch data).</summary>
		public WatchData GrabPeople(WatchData people)
		{
			for (int i = 0; i < MAX_TECHLEVEL_COUNT; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					// Subtracts cell by cell; any cell that would go negative is set to 0.
					this[i, (AudienceCategory)j] = this[i, (AudienceCategory)j] - people[i, (AudienceCategory)j];

					// guards against rounding errors
					if (this[i, (AudienceCategory)j] < 0)
					{
						this[i, (AudienceCategory)j] = 0;
					}
				}
			}

			// Returns a copy of the requested amounts, not the amounts actually removed after
			// clamping.
			return (WatchData)people.Clone();
		}

		/// <summary>
		/// Adds the given amount of people.
		/// </summary>
		/// <param name="techLevel">The tech level.</param>
		/// <param name="audience">The audience id.</param>
		/// <param name="amountOfPeople">The amount of people.</param>
		public void Add(int techLevel, AudienceCategory audience, int amountOfPeople)
		{
			this[techLevel, audience] = this[techLevel, audience] + amountOfPeople;
		}

		/// <summary>
		/// Adds the given watch data.
		/// </summary>
		/// <param name="people">The people.</param>
		public void Add(WatchData people)
		{
			for (int i = 0; i < MAX_TECHLEVEL_COUNT; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					this[i, (AudienceCategory)j] = this[i, (AudienceCategory)j] + people[i, (AudienceCategory)j];
				}
			}
		}

		internal void AddShare(AudienceCategory ac, float percentage)
		{
			// Overwrites rather than accumulates the share for the category.
			share[(int)ac] = percentage;
		}

		public float GetShare(AudienceCategory ac)
		{
			if (!float.IsNaN(share[(int)ac]))
			{
				return share[(int)ac];
			}
			else
			{
				return 0;
			}
		}

		public float GetShare()
		{
			float value = 0;
			// NaN entries are excluded from both the sum and the divisor, e.g. shares 0.2 and 0.4
			// with seven NaN give 0.3. If all nine are NaN the result is 0/0, which is NaN.
			int sharesCount = share.Length;

			for (int i = 0; i < share.Length; ++i)
			{
				if (float.IsNaN(share[i]))
				{
					sharesCount--;
				}
				else
				{
					value += share[i];
				}
			}

			value /= sharesCount;

			return value;
		}
		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < MAX_TECHLEVEL_COUNT; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					this[i, (AudienceCategory)j] = 0;
				}
			}

			for (int i = 0; i < 9; ++i)
			{
				share[i] = 0.0f;
			}
		}

		/// <summary>
		/// Copies watcher counts only; the clone's shares keep their default of zero.
		/// </summary>
		public object Clone()
		{
			WatchData wData = new WatchData();
			for (int i = 0; i < MAX_TECHLEVEL_COUNT; ++i)
			{
				for (int j = 0; j < 9; j++)
				{
					wData[i, (AudienceCategory)j] = this[i, (AudienceCategory)j];
				}
			}

			return wData;
		}

		public override string ToString()
		{
			return String.Format("WatchData: {0}", GetCount());
		}

		public void Serialize(BinaryWriter outStream)
		{
			// Watchers are written before shares; Deserialize reads them in the same order.
			Factory<Int32[]>.Get().SerializeComplete(watchers, outStream);
			Factory<float[]>.Get().SerializeComplete(share, outStream);
		}

		public void Deserialize(BinaryReader inStream)
		{
			watchers = Factory<Int32[]>.Get().Deserialize(inStream);
			share = Factory<float[]>.Get().Deserialize(inStream);
		}
	}
}
