/*
 * A production room for news that holds one NewsProduction at a time. On the server, the worker
 * who starts work is cast as the show host of the news filmlet, and the result is stored in the
 * production. On the client, production changes are hooked so that pausing or resuming refreshes
 * the room's ambient, and GetAmbientId picks which ambient applies.
 */
using System;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.MadGui;
using Seltalia.MudTV.AseParser;
using Seltalia.Crazytv.GameSystem;
using System.IO;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class NewsRoom : ProductionRoom
	{
		public new NewsProduction CurrentProduction
		{
			get { return (NewsProduction)base.Production; }
			private set { production.Set(value); }
		}

		public NewsRoom(int objectId) : base(objectId)
		{
		}

		public NewsRoom(Station station, System.Drawing.Point position, Orientation orientation)
			: base(station, "newsroom", position, orientation)
		{
			OnInitObject(false);
		}

		protected override void OnInitObjectClient()
		{
			base.OnInitObjectClient();
			production.ValueHasChanged += new Action(production_ValueHasChanged);
		}

		/// <summary>
		/// Once a production is set, each play/pause switch of it makes the client refresh this
		/// room's ambient.
		/// </summary>
		void production_ValueHasChanged()
		{
			if (production != null)
			{
				Production.PlayPauseSwitched += delegate(bool isPaused) {
					ClientMain.ModeGame.ChangeRoomsAmbient(this);
				};
			}
		}

		/// <summary>
		/// Only one production can run at a time, so an existing one makes this throw. The new
		/// production is stored before NewProductionStarted runs.
		/// </summary>
		public void StartNewProduction(NewsProduction production)
		{
			if (CurrentProduction != null)
			{
				throw new Exception("the current production must be finished until a new production can be stated");
			}
			CurrentProduction = production;
			NewProductionStarted();
		}

		protected override void OnStartWork(Worker worker)
		{
			base.OnStartWork(worker);
			ServerBindWorker(worker);
		}

		/// <summary>
		/// Needs a current production. Each filmlet character whose clothes carry the show_host
		/// flag takes the worker's male flag as gender and the worker's person info, and the
		/// resulting film info goes into the production's news.
		/// </summary>
		private void ServerBindWorker(Worker worker)
		{
			Film news = new Film(GameData.Instance.NewsFilmletMeta, true, false);
			for (int i = 0; i < news.getCharacterCount(); i++)
			{
				if ((news.getCharacter(i).clothes.first & PersonManager.Clothes.show_host) == PersonManager.Clothes.show_host)
				{
					news.getCharacter(i).setGender((worker.PersonInfo.clothes.first & PersonManager.Clothes.male) == PersonManager.Clothes.male);
					news.setCharacter(i, worker.PersonInfo, false);
				}
			}
			CurrentProduction.News.FilmInfo = news.getFilmInfo();
		}

		public void RegisterProductionChange(Action productionChanged)
		{
			production.ValueHasChanged += productionChanged;
		}

		public void UnregisterProductionChange(Action productionChange)
		{
			production.ValueHasChanged -= productionChange;
		}

		public override PopupType GetPopupType()
		{
			return PopupType.News;
		}
		
		/// <summary>
		/// Priority order: an active sabotage's name first, then the filmlet file name without
		/// extension while a production runs unpaused, and otherwise the room type id.
		/// </summary>
		public override string GetAmbientId()
		{
			if(ActiveSabotage != null) {
				return ActiveSabotage.Name;
			}
			
			if(CurrentProduction != null && !CurrentProduction.IsPaused) {
				return Path.GetFileNameWithoutExtension(GameData.Instance.NewsFilmletMeta);
			}
			
			return RoomTypeId;
		}
	}
}
