/*
 * Loads the auction_weights table and splits the game into phases, each named by the work day it
 * starts on, read from column 0 of every data row. For each phase it keeps per-type weights for
 * finished telecasts and for concepts, and it answers quality ranges for both. AuctionManager asks
 * GetPhase for the current day and passes that phase back to the weight and quality lookups.
 */
namespace Seltalia.Crazytv.GameState
{
   using System;
   using System.Collections.Generic;
   using GameSystem.Network;
   using Util.IO;
   using RandomInt = Seltalia.Util.Random;

   [Network( isNetworked = false )]
   public class AuctionData
   {
      #region Constants
      private const string FILE_NAME_AUCTION_WEIGHTS = "auction_weights.csv";

      private const string STRING_ID_EMPLOYEES = "employees";
      private const string STRING_ID_SERIES = "series";
      private const string STRING_ID_SHOWS = "shows";
      private const string STRING_ID_MOVIES = "movies";
      private const string STRING_ID_SERIES_CONCEPTS = "series_concepts";
      private const string STRING_ID_SHOW_CONCEPTS = "show_concepts";
      private const string STRING_ID_MOVIE_CONCEPTS = "movie_concepts";

      private const string STRING_ID_TELECAST_QUALITY_MIN = "telecast_quality_min";
      private const string STRING_ID_TELECAST_QUALITY_MAX = "telecast_quality_max";
      private const string STRING_ID_CONCEPT_QUALITY_MIN = "concept_quality_min";
      private const string STRING_ID_CONCEPT_QUALITY_MAX = "concept_quality_max";
      #endregion Constants

      #region Fields
      private Table auctionWeightsTable;
      /// <summary>
      /// Phase start days in table row order. GetPhase relies on them rising from one row to the
      /// next.
      /// </summary>
      private List<int> phases;
      /// <summary>first int is the index of a specific intervall (like the first turns of the game, second half etc.)</summary>
      private IDictionary<int, IDictionary<TelecastType, int>> telecastWeights;
      /// <summary>
      /// Concept weights, keyed the same way as telecastWeights.
      /// </summary>
      private IDictionary<int, IDictionary<TelecastType, int>> conceptWeights;
      #endregion Fields

      public AuctionData()
      {
         this.auctionWeightsTable = GameSettings.Instance.LoadDataTable( FILE_NAME_AUCTION_WEIGHTS );

         this.phases = new List<int>();
         this.telecastWeights = new SortedList<int, IDictionary<TelecastType, int>>();
         this.conceptWeights = new SortedList<int, IDictionary<TelecastType, int>>();

         // Row 0 is skipped as the header row. A repeated phase value makes SortedList.Add throw
         // an ArgumentException.
         for ( int i = 1; i < auctionWeightsTable.Rows; i++ )
         {
            int phase = auctionWeightsTable.GetInt( 0, i );
            this.phases.Add( phase );
            this.telecastWeights.Add( phase, new SortedList<TelecastType, int>() );
            this.conceptWeights.Add( phase, new SortedList<TelecastType, int>() );

            foreach ( TelecastType tlc in Enum.GetValues( typeof( TelecastType ) ) )
            {
               switch ( tlc )
               {
                  // News has no weight column and gets no entry. The weight getters return 0 for
                  // it instead of looking it up.
                  case TelecastType.News:
                     break;

                  case TelecastType.Series:
                     this.telecastWeights[phase].Add( tlc, this.auctionWeightsTable.GetInt( STRING_ID_SERIES, phase.ToString() ) );
                     this.conceptWeights[phase].Add( tlc, this.auctionWeightsTable.GetInt( STRING_ID_SERIES_CONCEPTS, phase.ToString() ) );
                     break;

                  case TelecastType.Show:
                     this.telecastWeights[phase].Add( tlc, this.auctionWeightsTable.GetInt( STRING_ID_SHOWS, phase.ToString() ) );
                     this.conceptWeights[phase].Add( tlc, this.auctionWeightsTable.GetInt( STRING_ID_SHOW_CONCEPTS, phase.ToString() ) );
                     break;

                  case TelecastType.Movie:
                     this.telecastWeights[phase].Add( tlc, this.auctionWeightsTable.GetInt( STRING_ID_MOVIES, phase.ToString() ) );
                     this.conceptWeights[phase].Add( tlc, this.auctionWeightsTable.GetInt( STRING_ID_MOVIE_CONCEPTS, phase.ToString() ) );
                     break;
               }
            }
         }
      }

      /// <summary>
      /// Walks from the last phase back to the first and returns the first start day not after the
      /// given day. With phases 1, 10 and 30, day 15 gives 10. A day before every start falls back
      /// to 1.
      /// </summary>
      public int GetPhase( int day )
      {
         int result = 1;

         for ( int i = this.phases.Count - 1; i >= 0; i-- )
         {
            if ( day >= this.phases[i] )
            {
               result = this.phases[i];
               break;
            }
         }

         return result;
      }

      public int GetTelecastWeight( int phase, TelecastType tlc )
      {
          if (tlc == TelecastType.News)
          {
              return 0;
          }
          // A phase that is not a loaded start day throws KeyNotFoundException from the dictionary
          // indexer.
          return this.telecastWeights[phase][tlc];
      }

      public int GetConceptWeight( int phase, TelecastType tlc )
      {
          if (tlc == TelecastType.News)
          {
              return 0;
          }
          return this.conceptWeights[phase][tlc];
      }

      /// <summary>
      /// Draws a quality for the phase from the row's min and max columns, passing max + 1 as the
      /// upper argument.
      /// </summary>
      public int GetRandomTelecastQuality( int phase )
      {
         int min = this.auctionWeightsTable.GetInt( STRING_ID_TELECAST_QUALITY_MIN, phase.ToString() );
         int max = this.auctionWeightsTable.GetInt( STRING_ID_TELECAST_QUALITY_MAX, phase.ToString() );
         return RandomInt.Next( min, max + 1 );
      }

      /// <summary>
      /// Works like GetRandomTelecastQuality, but with the concept quality columns.
      /// </summary>
      public int GetRandomConceptQuality( int phase )
      {
         int min = this.auctionWeightsTable.GetInt( STRING_ID_CONCEPT_QUALITY_MIN, phase.ToString() );
         int max = this.auctionWeightsTable.GetInt( STRING_ID_CONCEPT_QUALITY_MAX, phase.ToString() );
         return RandomInt.Next( min, max + 1 );
      }
   }
}
