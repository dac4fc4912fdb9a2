/*
 * Models a proposed TV production built around one Telecast, with a role list, an auction flag and
 * a price, all held in network variables. The Telecast constructor runs DefinceConcept, which
 * clears the auction flag, stores the telecast and fills GenderRoles from role counts looked up by
 * genre. Duration, TelecastName, LogoMaterial, Rating and TargetAudiences pass through to the
 * stored telecast. Price is recomputed from rating and category on every read. Two concepts are
 * equal when their ObjectId matches or their telecasts compare equal.
 */
using System;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class Concept:GameObject, IEquatable<Concept>
	{
		protected readonly Crazytv.GameSystem.Network.NetworkVar<Telecast> telecast;
		protected readonly Crazytv.GameSystem.Types.NetworkList<GenderRole> genderRoles;
		private bool isNamed;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<bool> isAtAuction;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<int> price;

		/// <summary>
		/// Reads the NetworkVar, which converts to the Telecast it holds.
		/// </summary>
		public Telecast Telecast { get { return telecast; } }

		public Crazytv.GameSystem.Types.NetworkList<GenderRole> GenderRoles { get { return genderRoles; } }

		public Concept(int objectId) : base(objectId)
		{}
		public Concept(Telecast telecast)
		{
			DefinceConcept(telecast);
		}

		public int Duration
		{
			get { return this.Telecast.Duration; }
			set { this.Telecast.Duration = value; }
		}
		public TelecastName TelecastName
		{
			get { return this.Telecast.TelecastName; }
			set { this.Telecast.TelecastName = value; }
		}
		public bool IsNamed
		{
			get { return isNamed; }
			private set { isNamed = value; }
		}

		public string LogoMaterial
		{
			// The getter prefixes the telecast's material, so a telecast logo "X" reads back as
			// "Concept_X". The setter stores the value without the prefix.
			get { return string.Format("{0}_{1}", "Concept", this.Telecast.LogoMaterial); }
			set { this.Telecast.LogoMaterial = value; }
		}

		public Rating Rating { get { return this.Telecast.Rating; } }

		public bool IsAtAuction
		{
			get
			{
				return isAtAuction;
			}
			set
			{
				isAtAuction.Set(value);
			}
		}

		public int Price
		{
			get
			{
				// Each read overwrites the stored price with the base price for the current rating
				// and top-level category, so a value written through the setter is replaced on the
				// next read.
				price.Set(GameData.Instance.PriceData.GetConceptPrice(this.Rating.Value, this.Telecast.TopLevelCategory));
				if (IsAtAuction)
				{
					// At auction, the base price is scaled by a factor between the tech modifiers
					// auction_price_factor_min and auction_price_factor_max. The blend weight is
					// derived from ObjectId, not from the price.
					int correctedPrice = (int)Math.Round(price * (MathHelper.Lerp(Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_price_factor_min),
						Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_price_factor_max),
						MathHelper.GetByteAsMultiplier(Seltalia.Util.Random.Project(ObjectId)))));
					return MathHelper.Round(correctedPrice, GameData.Instance.SignificantDigits);
				}
				else
					return MathHelper.Round(price, GameData.Instance.SignificantDigits);
			}
			set
			{
				// Skips the network write when the value is unchanged.
				if (price == value)
					return;
				price.Set(value);
			}
		}

		public Crazytv.GameSystem.Types.NetworkList<AudienceCategory> TargetAudiences
		{
			get
			{
				return Telecast.TargetAudiences;
			}
			set
			{
				Telecast.TargetAudiences = value;
			}
		}

		private void DefinceConcept(Telecast telecast)
		{
			isAtAuction.Set(false);
			this.telecast.Set(telecast);

			// The telecast is cast to Movie, Series or Show by its top-level category to reach its
			// genre. Any other category leaves GenderRoles as it was.
			switch (telecast.TopLevelCategory)
			{
				case TelecastType.Movie:
					int directors, maleActors, femaleActors, extraActors;
					GameData.Instance.GenreData.GetMovieRoleCount((telecast as Movie).Genre, out directors, out maleActors, out femaleActors, out extraActors);
					AddRolesForMovieOrSeries(directors, maleActors, femaleActors, extraActors);
					break;
				case TelecastType.Series:
					int directors1, maleActors1, femaleActors1, extraActors1;
					GameData.Instance.GenreData.GetSeriesRoleCount((telecast as Series).Genre, out directors1, out maleActors1, out femaleActors1, out extraActors1);
					AddRolesForMovieOrSeries(directors1, maleActors1, femaleActors1, extraActors1);
					break;
				case TelecastType.Show:
					int directors2, showHosts;
					GameData.Instance.GenreData.GetShowRoleCount((telecast as Show).Genre, out directors2, out showHosts);
					GenderRoles.Clear();
					for (int i = 0; i < directors2; i++)
					{
						GenderRoles.Add(new GenderRole(JobType.Director));
					}
					for (int i = 0; i < showHosts; i++)
					{
						GenderRoles.Add(new GenderRole(JobType.Showhost));
					}
					break;
			}
		}

		/// <summary>
		/// Appends roles in a fixed order: directors, male actors, female actors, then actors with
		/// no sex given. Each count is turned into a running end index. For example, counts 1, 2,
		/// 2, 3 give ends 3, 5 and 8, so the list gets 1 director, 2 male, 2 female and 3 other
		/// actors, 8 roles in all.
		/// </summary>
		private void AddRolesForMovieOrSeries(int directors, int maleActors, int femaleActors, int extraActors)
		{
			GenderRoles.Clear();
			for (int i = 0; i < directors; i++)
			{
				GenderRoles.Add(new GenderRole(JobType.Director));
			}
			maleActors += directors;
			for (int i = directors; i < maleActors; i++)
			{
				GenderRoles.Add(new GenderRole(JobType.Actor, Sex.Male));
			}
			femaleActors += maleActors;
			for (int i = maleActors; i < femaleActors; i++)
			{
				GenderRoles.Add(new GenderRole(JobType.Actor, Sex.Female));
			}
			extraActors += femaleActors;
			for (int i = femaleActors; i < extraActors; i++)
			{
				GenderRoles.Add(new GenderRole(JobType.Actor));
			}
		}

		#region Equals & Getters and Setters
		public override bool Equals(object obj)
		{
			if (!(obj is Concept))
				return false;
			return Equals(obj as Concept);
		}
		public override int GetHashCode()
		{
			// The hash depends only on the telecast, not on ObjectId.
			return this.Telecast.GetHashCode();
		}
		public bool Equals(Concept other)
		{
			// A null argument is never equal. A matching ObjectId is enough even if the telecasts
			// differ.
			if (ReferenceEquals(other, null))
				return false;
			else if (other.ObjectId == ObjectId)
				return true;
			else if (other.Telecast == this.Telecast)
				return true;
			else
				return false;
		}
		public static bool operator ==(Concept concept1, Concept concept2)
		{
			// Two nulls are equal. A null on the left with a non-null on the right is not.
			if (ReferenceEquals(concept1, null))
				return ReferenceEquals(concept2, null);

			return concept1.Equals(concept2);
		}
		public static bool operator !=(Concept concept1, Concept concept2)
		{
			return (!(concept1 == concept2));
		}
		public override string ToString()
		{
			// Falls back to the base text when no telecast has been stored.
			if (this.Telecast != null)
				return this.Telecast.ToString();
			return base.ToString();
		}
		#endregion
	}
}
