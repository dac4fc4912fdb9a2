/*
 * Keeps a weighted pool of daily events, loaded from daily_events.csv when the server initialises
 * the object, and picks today's event from it in MakeNextDaysEvent. ResetWatcherPool fills a
 * WatchData with viewer counts per audience category and tech level. Those counts are scaled by
 * today's event or by the largest multiplier any loaded event can roll. The static
 * GetMaxWatcherCount overloads give compounded viewer totals without any event scaling.
 */
namespace Seltalia.Crazytv.GameState
{
   using System;
   using System.Collections.Generic;
   using GameSystem;
   using Util;
   using Util.Calculation;
   using Util.IO;
   using GameSystem.Network;
   using RF = Seltalia.Util;

   [Serializable]
   public class DailyEventManager : GameObject
   {
      #region Constants
      private const string TABLE_FILE = @"daily_events.csv";
      #endregion Constants

      #region Fields
      /// <summary>
      /// Today's event.
      /// </summary>
      protected readonly NetworkVar<DailyEvent> todaysEvent;

      /// <summary>
      /// Pool of all events.
      /// </summary>
      [NonSerialized]
      [Network( isNetworked = false )]
      private ProbabilityRandomizer<DailyEvent> allEvents = new ProbabilityRandomizer<DailyEvent>();
      #endregion Fields

      #region Properties
      public DailyEvent TodaysEvent
      {
         get { return this.todaysEvent; }
      }
      #endregion Properties

      public DailyEventManager( int networkId )
         : base( networkId )
      {
      }

      public DailyEventManager()
      {
         this.OnInitObject( false );
      }

      protected override void OnInitObjectServer( bool isSaveGame )
      {
         base.OnInitObjectServer( isSaveGame );

         this.On_CurrentDayEnding();

         // allEvents is marked NonSerialized, so it can be null after loading and is recreated
         // here.
         if ( this.allEvents == null )
         {
            this.allEvents = new ProbabilityRandomizer<DailyEvent>();
         }

         // With daily events disabled, the pool holds only an empty event of weight 1. The method
         // then returns before registering for day endings or loading the table.
         if ( Game.Instance.TechData.getModifierDefaultValue( TechData.Modifier.daily_events_enabled ) == 0f )
         {
            DailyEvent e = DailyEvent.Empty;
            this.allEvents.Add( 1, e );
            return;
         }

         // Registration with the day-ending updater happens only for a new game.
         if ( isSaveGame == false )
         {
            Game.Instance.Time.UpdaterCurrentDayEnding.Add( this, false, true );
         }

         //create all events
         Table table = GameSettings.Instance.LoadDataTable( TABLE_FILE );
         // Row 0 is skipped as the header. An event affects every category except MassMarket whose
         // column is non-zero in its row.
         for ( int i = 1; i < table.Rows; i++ )
         {
            string id = table.GetString( table.StringIDColumn, i );
            List<AudienceCategory> cats = new List<AudienceCategory>();
            foreach ( AudienceCategory ac in Enum<AudienceCategory>.GetValues() )
            {
               if ( ac != AudienceCategory.MassMarket && table.GetInt( ac.ToString(), id ) != 0 )
               {
                  cats.Add( ac );
               }
            }

            float maxChange = table.GetFloat( "max_change", id );
            DailyEvent daily = new DailyEvent( id, table.GetFloat( "min_change", id ), maxChange, cats );

            // Keeps the highest multiplier an event can roll, 1 plus its max_change, across all
            // events. It is static, so it is shared by all managers and is never lowered.
            if ( 1f + maxChange > maxMultiplier )
            {
               maxMultiplier = 1f + maxChange;
            }

            this.allEvents.Add( table.GetInt( "weight", id ), daily );
         }
      }

      public void MakeNextDaysEvent()
      {
         if ( Game.Instance.Time.WorkDay == 0 )
         {
            //no need to form new event, because nobody can use it
            this.todaysEvent.Set( DailyEvent.Empty );
         }
         else
         {
            DailyEvent e = this.allEvents.Next();

            // A null draw falls back to the empty event, so SetUp below always has an event to
            // work on.
            if ( e == null )
            {
               e = DailyEvent.Empty;
            }

            this.todaysEvent.Set( e );
         }

         // Pool events are shared instances, so the chosen event's multiplier is rerolled each
         // time it is picked.
         this.TodaysEvent.SetUp();

         base.On_CurrentDayEnding();
      }

      public void ResetWatcherPool( WatchData pool )
      {
         this.ResetWatcherPool( pool, false );
      }

      /// <param name="pool"></param>
      /// <param name="useMaxMultiplier">If true, the daily event watcher boost isn't the max, else the current value is used.</param>
      public void ResetWatcherPool( WatchData pool, bool useMaxMultiplier )
      {
         // The pool is cleared first so that entries from an earlier fill do not remain.
         pool.Clear();

         foreach ( AudienceCategory ac in RF.Enum<AudienceCategory>.GetValues() )
         {
            int currentCount = GameSettings.Instance.ViewerCount[ac];
            this.AddForAudience( ac, pool, 0, currentCount, useMaxMultiplier );

            //for each TechLevel
            for ( int techLevel = 1; techLevel <= Game.Instance.TechData.getModifierDefaultValueRoundToInt( TechData.Modifier.maximum_tech_level ); techLevel++ )
            {
               // Tech level 0 gets the base count. Each higher level gets tech_level_grow times
               // the running total, which is then added to the total, so the levels compound. With
               // 1000 viewers and a grow of 0.1, level 1 gets 100 (total 1100) and level 2 gets
               // 110.
               int newWatcherCountForTechLevel = (int)( Game.Instance.TechData.getModifierDefaultValue( TechData.Modifier.tech_level_grow ) * currentCount );

               this.AddForAudience( ac, pool, techLevel, newWatcherCountForTechLevel, useMaxMultiplier );

               currentCount += newWatcherCountForTechLevel;
            }
         }
      }

      private void AddForAudience( AudienceCategory ac, WatchData data, int techLevelIndex, int count, bool useMaxMultiplier )
      {
         if ( useMaxMultiplier )
         {
            // Uses the largest multiplier any event can roll, e.g. a max_change of 0.5 gives 1.5
            // times 200, 300.
            data[techLevelIndex, ac] = (int)( count * maxMultiplier );
            return;
         }
         // Today's multiplier applies only when daily events are enabled and the event lists this
         // category. Loaded events never list MassMarket, so it stays unscaled here.
         int factoredWatchers = Game.Instance.TechData.getModifierDefaultValue( TechData.Modifier.daily_events_enabled ) != 0f && this.TodaysEvent.Audiences.Contains( ac )
                                   ? (int)( count * this.TodaysEvent.CurrentWatchCountMultiplier )
                                   : count;
         data[techLevelIndex, ac] = factoredWatchers;
      }

      public static int GetMaxWatcherCount( int techLevel )
      {
         int result = 0;

         foreach ( AudienceCategory ac in RF.Enum<AudienceCategory>.GetValues() )
         {
            result += GetMaxWatcherCount( techLevel, ac );
         }

         return result;
      }

      /// <summary>
      /// Gives the total viewers up to a tech level in one step as base * (1 + grow) ^ techLevel,
      /// e.g. 1000 * 1.1^2 = 1210. This matches the running total in ResetWatcherPool apart from
      /// its per-level truncation.
      /// </summary>
      public static int GetMaxWatcherCount( int techLevel, AudienceCategory ac )
      {
         return (int)( GameSettings.Instance.ViewerCount[ac] * Math.Pow( 1 + Game.Instance.TechData.getModifierDefaultValue( TechData.Modifier.tech_level_grow ), techLevel ) );
      }

      /// <summary>
      /// Starts at 1, so with no events loaded the maximum mode leaves counts unscaled.
      /// </summary>
      private static float maxMultiplier = 1f;
   }
}
