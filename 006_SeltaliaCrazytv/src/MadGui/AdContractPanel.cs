/*
 * Shows a signed advertising contract: it hands the contract's advertisement to the base panel for
 * display, then replaces the duration text with the days the contract has left.
 */
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
  [Network(isNetworked = false)]
  internal class AdContractPanel : AdPanel
  {
    #region data

    AdvertisingContract advertisingContract;

    #endregion

    public AdContractPanel(string name)
      : base(name) {}

    public AdvertisingContract AdvertisingContract
    {
      get
      {
        return advertisingContract;
      }
      set
      {
        advertisingContract = value;
        Advertisement = value.Advertisement;
        if (advertisingContract.Advertisement == null)
        {
          this.duration.Text = string.Empty;
        }
        else
        {
          // Days left are the time limit minus the days since signing, e.g. limit 10, signed on
          // day 3, now day 5 gives 10 - (5 - 3) = 8. This runs after the base setter has written
          // the full limit.
          int days = advertisingContract.Advertisement.TimeLimit - (Game.Instance.Time.WorkDay - advertisingContract.DayOfContract);
          this.duration.Text = string.Format("{0}", days);
        }
      }
    }
  }
}
