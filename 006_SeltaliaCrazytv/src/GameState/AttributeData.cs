/*
 * Reads per-level worker attribute values from the worker_attribute_levels table, where level N is
 * the row "level_N", and derives remaining XP, upgrade costs and wage totals from them.
 */
namespace Seltalia.Crazytv.GameState
{
   using System;
   using Seltalia.Util.IO;

   public class AttributeData
   {
      private const string ROW_PREFIX = "level_";
      private Table table;

      public AttributeData()
      {
         this.table = GameSettings.Instance.LoadDataTable( "worker_attribute_levels.csv" );
      }

      public int GetXp( int attributeLevel )
      {
         return this.table.GetInt( "xp_difference", ROW_PREFIX + attributeLevel );
      }

      /// <summary>
      /// This overload gives the XP still needed to finish the level: the level's xp_difference
      /// minus the XP already earned in it.
      /// </summary>
      public int GetXp( int attributeLevel, int currentLevelXp )
      {
         return this.table.GetInt( "xp_difference", ROW_PREFIX + attributeLevel ) - currentLevelXp;
      }

      /// <summary>
      /// Example: an xp_difference of 100, 40 XP already earned and a price_per_xp of 3 give (100 -
      /// 40) * 3 = 180.
      /// </summary>
      public int GetCosts( int attributeLevel, int currentLevelXp )
      {
         return this.GetXp(attributeLevel, currentLevelXp) * this.table.GetInt("price_per_xp", ROW_PREFIX + attributeLevel);
      }

      /// <summary>
      /// Math.Abs makes the result non-negative whatever sign the table uses.
      /// </summary>
      public int GetSpeedDownXpUsageValue( int attributeLevel )
      {
         return Math.Abs( this.table.GetInt( "speed_down_xp_usage", ROW_PREFIX + attributeLevel ) );
      }

      public int GetSpeedUpXpUsageValue( int attributeLevel )
      {
         return Math.Abs( this.table.GetInt( "speed_up_xp_usage", ROW_PREFIX + attributeLevel ) );
      }

      public int GetQualityXpUsageValue( int attributeLevel )
      {
         return Math.Abs( this.table.GetInt( "quality_xp_usage", ROW_PREFIX + attributeLevel ) );
      }

      public int GetFeeOfAttributeLevel(int attributeLevel)
      {
          return this.table.GetInt("fee_per_hour", ROW_PREFIX + attributeLevel);
      }

      /// <summary>
      /// Sums fee_per_hour over levels 1 through attributeLevel, then multiplies by the hours. Fees
      /// of 2, 3 and 5 for level 3 and 8 hours give 10 * 8 = 80. A level below 1 gives 0.
      /// </summary>
      public int GetTotalFeeForAttribute(int attributeLevel, int hoursPerDay)
      {
          int fee = 0;
          for (int i = 1; i <= attributeLevel; i++)
          {
              fee += this.table.GetInt("fee_per_hour", ROW_PREFIX + i);
          }

          return fee * hoursPerDay;
      }
   }
}
