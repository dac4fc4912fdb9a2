/*
 * Shows an advertising offer that has not been signed. Setting the offer stores it and passes its
 * advertisement to the base panel, which fills every label, so the duration shows the full time
 * limit.
 */
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
  [Network(isNetworked = false)]
  internal class AdOfferPanel : AdPanel
  {
    #region data

    AdvertisingOffer advertisingOffer;

    #endregion

    public AdOfferPanel(string name)
      : base(name) {}

    public AdvertisingOffer AdvertisingOffer
    {
      get
      {
        return advertisingOffer;
      }
      set
      {
        advertisingOffer = value;
        Advertisement = value.Advertisement;
      }
    }
  }


}
