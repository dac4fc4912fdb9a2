/*
 * Holds one daily event: its id, the audience categories it affects and a change range from which
 * SetUp rolls the day's watch count multiplier. Serialization carries only the audiences, the
 * rolled multiplier and the id, in that order. A received copy therefore has no change range of
 * its own.
 */
namespace Seltalia.Crazytv.GameState
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using GameSystem.Network;
   using GameSystem.Network.Serializers;
   using Util;
   using Util.Calculation;

   [Serializable]
   public class DailyEvent : ISelfSerializing<DailyEvent>
   {
      /// <summary>
      /// Each access builds a new event with no audiences and a zero range, so SetUp gives it a
      /// multiplier of 1.
      /// </summary>
      public static DailyEvent Empty
      {
         get
         {
            return new DailyEvent( "empty_event", 0f, 0f, new List<AudienceCategory>() );
         }
      }

      private List<AudienceCategory> audiences;
      /// <summary>
      /// How much watchers are faktored according to this event.
      /// </summary>
      private float currentWatchCountMultiplier;
      private float minChange;
      private float maxChange;
      private string stringId;

      public List<AudienceCategory> Audiences
      {
         get { return this.audiences; }
         private set { this.audiences = value; }
      }

      public float CurrentWatchCountMultiplier
      {
         get
         {
            return this.currentWatchCountMultiplier;
         }
      }

      public string StringID
      {
         get { return this.stringId; }
         private set { this.stringId = value; }
      }

      /// <summary>
      /// Only for Network!
      /// </summary>
      public DailyEvent()
      {

      }

      public DailyEvent( string id, float minChange, float maxChange, List<AudienceCategory> audiences )
      {
         this.Audiences = audiences;
         this.StringID = id;
         this.minChange = minChange;
         this.maxChange = maxChange;
      }

      /// <summary>
      /// Adds 1 to a value interpolated between minChange and maxChange by a random fraction. A min
      /// of -0.2 and a max of 0.4 with a fraction of 0.5 give 1.1.
      /// </summary>
      public void SetUp()
      {
          float factor = 1f + MathHelper.Lerp( this.minChange, this.maxChange, Seltalia.Util.Random.NextFloat() );
         this.currentWatchCountMultiplier = factor;
      }

      #region Network
      public void Serialize( BinaryWriter outStream )
      {
         AudienceCategory[] ac = this.Audiences.ToArray();
         Factory<AudienceCategory[]>.Get().SerializeComplete( ac, outStream );
         Factory<float>.Get().SerializeComplete( this.currentWatchCountMultiplier, outStream );
         Factory<string>.Get().SerializeComplete( this.StringID, outStream );
      }

      /// <summary>
      /// Reads the fields in the order Serialize wrote them. An existing list is cleared and
      /// refilled so that stale categories do not remain.
      /// </summary>
      public void Deserialize( BinaryReader inStream )
      {
         AudienceCategory[] ac = Factory<AudienceCategory[]>.Get().Deserialize( inStream );
         if ( this.Audiences == null )
         {
            this.Audiences = new List<AudienceCategory>();
         }
         else
         {
            this.Audiences.Clear();
         }

         this.Audiences.AddRange( ac );

         this.currentWatchCountMultiplier = Factory<float>.Get().Deserialize( inStream );
         this.StringID = Factory<string>.Get().Deserialize( inStream );
      }
      #endregion Network
   }
}
