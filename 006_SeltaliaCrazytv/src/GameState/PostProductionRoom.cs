/*
 * A production room for post-production that holds one PostProduction at a time. CurrentProduction
 * casts the shared production field to PostProduction, and StartNewProduction refuses to start
 * while one is set.
 */
using System;
using Seltalia.Crazytv.MadGui;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class PostProductionRoom : ProductionRoom
	{
		public new PostProduction CurrentProduction
		{
			get { return (PostProduction)base.Production; }
			private set { production.Set(value); }
		}

		public PostProductionRoom(int objectId) : base(objectId)
		{
		}

		public PostProductionRoom(Station station, System.Drawing.Point position, Orientation orientation)
			: base(station, "postproduction", position, orientation)
		{
		}

		/// <summary>
		/// Throws while a production is set; otherwise it stores the production and then calls
		/// NewProductionStarted.
		/// </summary>
		public void StartNewProduction(PostProduction production)
		{
			if (CurrentProduction != null)
			{
				throw new Exception("the current production must be finished until a new production can be stated");
			}
			CurrentProduction = production;
			NewProductionStarted();
		}

		public override PopupType GetPopupType()
		{
			return PopupType.PostProduction;
		}
	}
}
