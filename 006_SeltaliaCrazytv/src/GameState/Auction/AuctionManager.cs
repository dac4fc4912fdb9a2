/*
 * Runs the daily auction market of three offer lists: workers drawn from the shared worker pool,
 * newly generated telecasts, and telecast concepts. NextDayBegins works out the auction phase and
 * then empties each list that is not preset. Workers go back to the pool, while telecasts and
 * concepts are disposed. It then rebuilds the weighted type randomizers for that phase and refills
 * each list to its count. Between days, removal handlers add one replacement whenever a non-preset
 * list drops below its count. The Create methods depend on the phase and randomizers set by
 * NextDayBegins and add nothing without them.
 */
namespace Seltalia.Crazytv.GameState.Auction
{
   using System;
   using System.Collections.Generic;
   using Seltalia.MudTV.AseParser;
   using GameSystem;
   using GameSystem.Network;
   using GameSystem.Types;
   using Seltalia.Crazytv.Server;
   using Util;
   using Util.Calculation;
   using RandomInt = Seltalia.Util.Random;

   [Serializable]
   public class AuctionManager : GameObject ,INamedSlotContainer
   {
      public bool ContainsSlot(string name)
      {
         return GetSlot(name) != null;
      }

      /// <summary>
      /// Looks a list up by the name given to it in Initialize: EmployeeOffers, ConceptOffers or
      /// TelecastOffers. Any other name gives null, which is what ContainsSlot tests for.
      /// </summary>
      public IGameObjectContainer GetSlot(string name)
      {
         if (name == offeredConcepts.Name)
         {
            return offeredConcepts;
         }
         if (name == offeredTelecasts.Name)
         {
            return offeredTelecasts;
         }
         if (name == offeredEmployees.Name)
         {
            return offeredEmployees;
         }
         return null;
      }

      /// <summary>
      /// When a preset flag is true, NextDayBegins leaves that list as it is and its removal
      /// handler adds no replacement, so the list can only shrink.
      /// </summary>
      private bool isEmployeesPreset = false;

      private bool isConceptsPreset = false;

      private bool isTelecastsPreset = false;

      protected readonly GameObjectList<Worker> offeredEmployees;

      protected readonly GameObjectList<Concept> offeredConcepts;

      protected readonly GameObjectList<Telecast> offeredTelecasts;

      /// <summary>
      /// Target list sizes. The parameterless constructor reads them from tech modifier defaults.
      /// The objectId constructor leaves them at 0 and attaches no removal handlers.
      /// </summary>
      protected int employeeCount;

      protected int conceptCount;

      protected int telecastCount;

      /// <summary>
      /// Auction phase: the phase start day returned by AuctionData.GetPhase. It selects both the
      /// type weights and the quality ranges.
      /// </summary>
      protected int phase;

      /// <summary>
      /// Randomizer for the types of the telecasts.
      /// </summary>
      protected ProbabilityRandomizer<TelecastType> telecastRandomizer;

      /// <summary>
      /// Randomizer for the types of the concepts.
      /// </summary>
      protected ProbabilityRandomizer<TelecastType> conceptRandomizer;

      public bool IsEmployeesPreset
      {
         get
         {
            return isEmployeesPreset;
         }
         set
         {
            isEmployeesPreset = value;
         }
      }

      public bool IsConceptsPreset
      {
         get
         {
            return isConceptsPreset;
         }
         set
         {
            isConceptsPreset = value;
         }
      }

      public bool IsTelecastsPreset
      {
         get
         {
            return isTelecastsPreset;
         }
         set
         {
            isTelecastsPreset = value;
         }
      }

      public GameObjectList<Worker> OfferedEmployees
      {
         get
         {
            return this.offeredEmployees;
         }
      }

      public GameObjectList<Concept> OfferedConcepts
      {
         get
         {
            return this.offeredConcepts;
         }
      }

      public GameObjectList<Telecast> OfferedTelecasts
      {
         get
         {
            return this.offeredTelecasts;
         }
      }

      public AuctionManager( int objectId )
         : base( objectId )
      {
      }

      public AuctionManager()
      {
         this.offeredEmployees.Initialize( "EmployeeOffers", this.ObjectId );
         this.offeredConcepts.Initialize( "ConceptOffers", this.ObjectId );
         this.offeredTelecasts.Initialize( "TelecastOffers", this.ObjectId );

         this.employeeCount = Game.Instance.TechData.getModifierDefaultValueRoundToInt( TechData.Modifier.offered_employees_count );
         this.conceptCount = Game.Instance.TechData.getModifierDefaultValueRoundToInt( TechData.Modifier.offered_concepts_count );
         this.telecastCount = Game.Instance.TechData.getModifierDefaultValueRoundToInt( TechData.Modifier.offered_telecasts_count );

         // Each handler adds one offer after a removal while the list is below its count. The
         // Create call can still add nothing when the worker pool is empty or no randomizer has
         // been built yet.
         this.offeredEmployees.GameObjectRemoved += ( sender, e ) =>
         {
            if ( this.IsEmployeesPreset == false && this.offeredEmployees.Count < this.employeeCount )
            {
               this.CreateEmployee();
            }
         };

         this.offeredConcepts.GameObjectRemoved += ( sender, e ) =>
         {
            if ( this.IsConceptsPreset == false && this.offeredConcepts.Count < this.conceptCount )
            {
               this.CreateConcept();
            }
         };

         this.offeredTelecasts.GameObjectRemoved += ( sender, e ) =>
         {
            if ( this.IsTelecastsPreset == false && this.offeredTelecasts.Count < this.telecastCount )
            {
               this.CreateTelecast();
            }
         };
      }

      public void NextDayBegins()
      {
         //calculate new phase
         this.phase = GameData.Instance.AuctionData.GetPhase( Game.Instance.Time.WorkDay );

         #region Employees
         if ( this.IsEmployeesPreset == false )
         {
            //move old employees back to the pool
            foreach ( Worker w in this.offeredEmployees )
            {
               // Workers are handed back to the pool with their auction flag cleared rather than
               // disposed, because they are the same objects CreateEmployee took out of the pool.
               Game.Instance.WorkerPool.Workers.Add( w );
               w.IsAtAuction = false;
            }
            this.offeredEmployees.Clear();

            //create new offers
            for ( int i = 0; i < this.employeeCount; i++ )
            {
               this.CreateEmployee();
            }
         }
         #endregion Employees

         #region Telecasts
         if ( this.IsTelecastsPreset == false )
         {
            //destroy old telecasts
            foreach ( Telecast tlc in this.offeredTelecasts )
            {
               // Telecasts still on offer are disposed, since CreateTelecast builds fresh ones
               // rather than reusing them.
               tlc.Dispose();
            }
            this.offeredTelecasts.Clear();

            //generate weights
            this.telecastRandomizer = new ProbabilityRandomizer<TelecastType>();
            foreach ( TelecastType tlc in Enum.GetValues( typeof( TelecastType ) ) )
            {
               if ( tlc != TelecastType.News )
               {
                  int weight = GameData.Instance.AuctionData.GetTelecastWeight( this.phase, tlc );
                  this.telecastRandomizer.Add( weight, tlc );
               }
            }

            //generate new telecasts
            for ( int i = 0; i < this.telecastCount; i++ )
            {
               this.CreateTelecast();
            }
         }
         #endregion Telecasts

         #region Concepts
         if ( this.IsConceptsPreset == false )
         {
            //destroy old concepts
            foreach ( Concept con in this.OfferedConcepts )
            {
               con.Dispose();
            }
            this.offeredConcepts.Clear();

            //generate weights
            this.conceptRandomizer = new ProbabilityRandomizer<TelecastType>();
            foreach ( TelecastType tlc in Enum.GetValues( typeof( TelecastType ) ) )
            {
               if ( tlc != TelecastType.News )
               {
                  int weight = GameData.Instance.AuctionData.GetConceptWeight( this.phase, tlc );
                  this.conceptRandomizer.Add( weight, tlc );
               }
            }

            //generate new concepts
            for ( int i = 0; i < this.conceptCount; i++ )
            {
               this.CreateConcept();
            }
         }
         #endregion Concepts
      }

      public void CreateEmployee()
      {
         // With an empty worker pool no offer is made, so the list can stay below employeeCount.
         if ( Game.Instance.WorkerPool.Workers.Count <= 0 )
         {
            return;
         }
         // The chosen worker is removed from the pool before being offered, so a worker is either
         // in the pool or at the auction, not both.
         Worker worker = Game.Instance.WorkerPool.Workers[RandomInt.Next( Game.Instance.WorkerPool.Workers.Count )];
         Game.Instance.WorkerPool.Workers.Remove( worker );

         this.offeredEmployees.Add( worker );
         worker.IsAtAuction = true;
      }

      public void CreateTelecast()
      {
         // News only gives the ref argument a value; TryNext overwrites it. A null randomizer or a
         // failed draw returns without adding anything.
         TelecastType tlcType = TelecastType.News;
         if ( this.telecastRandomizer == null || this.telecastRandomizer.TryNext( ref tlcType ) == false )
         {
            return;
         }

         // Custom content is tried only when the setting is on and a random float is at most the
         // custom_film_sell_propability modifier. Otherwise the film is always generated.
         bool useCustomContent = GameSettings.Instance.UseCustomContent && RandomInt.NextFloat() <= Game.Instance.TechData.getModifierDefaultValue( TechData.Modifier.custom_film_sell_propability );
         //random quality
         int quality = GameData.Instance.AuctionData.GetRandomTelecastQuality( this.phase );

         // There are cases only for the three types the randomizer can produce, since News is
         // never added to it.
         switch ( tlcType )
         {
            case TelecastType.Series:
               // The genre is a random index below the enum's value count, cast to the enum. It
               // names a member only while the values run from 0 without gaps.
               GenreSeries gs = (GenreSeries)RandomInt.Next( Enum.GetValues(typeof(GenreSeries)).Length );
               Series series;

               Film.FilmInfo filmInfo;
               // If custom content for this genre and quality is found, its name and FilmInfo are
               // used. Otherwise a generated name and a film built from the genre's filmlet meta
               // are used. Shows and movies below follow the same pattern.
               if ( useCustomContent && CustomUserContentPool.Instance.TryGetSeries( gs, quality, out filmInfo ) )
               {
                  series = new Series(gs, new TelecastName(filmInfo.Name), false);
                  series.FilmInfo = filmInfo;
               }
               else
               {
                  series = new Series(gs, new TelecastName( gs, true ), false);
                  series.FilmInfo = new Film( GameData.Instance.GenreData.GetFilmletMeta( series ), true, false ).getFilmInfo();
               }
               series.Rating.SetRating( quality );
               series.IsPostProduced = this.IsPostProduced( quality );

               this.offeredTelecasts.Add(series);
               series.IsAtAuction = true;
               break;
            case TelecastType.Show:
               GenreShow gsh = (GenreShow)RandomInt.Next( Enum.GetValues(typeof(GenreShow)).Length );
               Show show;

               if ( useCustomContent && CustomUserContentPool.Instance.TryGetShow( gsh, quality, out filmInfo ) )
               {
                  show = new Show( gsh, new TelecastName(filmInfo.Name) );
                  show.FilmInfo = filmInfo;
               }
               else
               {
                  show = new Show( gsh, new TelecastName( gsh, true ) );
                  show.FilmInfo = new Film( GameData.Instance.GenreData.GetFilmletMeta( show ), true, false ).getFilmInfo();
               }
               show.Rating.SetRating( quality );
               show.IsPostProduced = this.IsPostProduced( quality );

               this.offeredTelecasts.Add(show);
               show.IsAtAuction = true;
               break;
            case TelecastType.Movie:
               GenreMovie gm = (GenreMovie)RandomInt.Next( Enum.GetValues(typeof(GenreMovie)).Length );
               Movie movie;

               if ( useCustomContent && CustomUserContentPool.Instance.TryGetMovie( gm, quality, out filmInfo ) )
               {
                  movie = new Movie( gm, new TelecastName(filmInfo.Name) );
                  movie.FilmInfo = filmInfo;
               }
               else
               {
                  movie = new Movie( gm, new TelecastName( gm, true ) );
                  movie.FilmInfo = new Film(GameData.Instance.GenreData.GetFilmletMeta(movie), true, false).getFilmInfo();
               }
               movie.Rating.SetRating( quality );
               movie.IsPostProduced = this.IsPostProduced( quality );

               this.offeredTelecasts.Add(movie);
               movie.IsAtAuction = true;
               break;
         }
      }

      public void CreateConcept()
      {
         TelecastType tlcType = TelecastType.News;
         if ( this.conceptRandomizer == null || this.conceptRandomizer.TryNext( ref tlcType ) == false )
         {
            return;
         }

         // Concept quality uses its own phase range, separate from the telecast range.
         int quality = GameData.Instance.AuctionData.GetRandomConceptQuality( this.phase );

         Concept continuation;
         switch ( tlcType )
         {
            case TelecastType.Series:
               GenreSeries gs = (GenreSeries)RandomInt.Next( Enum.GetValues(typeof(GenreSeries)).Length );
               continuation = new Concept( new Series( gs, false ) );
               break;
            case TelecastType.Show:
               GenreShow gsh = (GenreShow)RandomInt.Next( Enum.GetValues(typeof(GenreShow)).Length );
               continuation = new Concept( new Show( gsh ) );
               break;
            case TelecastType.Movie:
               GenreMovie gm = (GenreMovie)RandomInt.Next( Enum.GetValues(typeof(GenreMovie)).Length );
               continuation = new Concept( new Movie( gm ) );
               break;
            default:
               // Any type other than the three handled ones throws. News cannot come from the
               // randomizer built in NextDayBegins.
               throw new Exception( "Couldn't create concept offer!" );
         }

         continuation.Telecast.Rating.SetRating( quality );

         this.offeredConcepts.Add( continuation );
         continuation.IsAtAuction = true;
         // FilmInfo is built from the wrapped telecast's filmlet meta only after the concept has
         // been added and flagged as at auction.
         continuation.Telecast.FilmInfo = new Film(GameData.Instance.GenreData.GetFilmletMeta(continuation.Telecast), true, false).getFilmInfo();
      }

      /// <summary>
      /// Compares a draw between 1 and 6^3 + 1 = 217 with quality cubed, so higher quality is far
      /// more likely to be post-produced. Quality 3 gives 27, and only draws below 27 succeed;
      /// quality 6 gives 216.
      /// </summary>
      private bool IsPostProduced( int quality )
      {
         return RandomInt.Next( 1, (int)Math.Pow( 6, 3 ) + 1 ) < (int)Math.Pow( quality, 3 );
      }
   }
}
