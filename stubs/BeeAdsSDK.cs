// Stand-in for the BeeAdsSDK ad service, which can't be had here: it shows no ad and says what it
// was asked.
using UnityEngine;

namespace BeeAdsSDK
{
    public class AdsSDKManager
    {
        public static readonly AdsSDKManager Instance = new AdsSDKManager();

        public void ShowAdd()
        {
            Debug.Log("Ads: ad asked");
        }

        public void showRewardVideo()
        {
            Debug.Log("Ads: reward video asked");
        }
    }
}
