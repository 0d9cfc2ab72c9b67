// Stand-in for the ad service: no ad network is reachable, so each call logs what it would show,
// and a rewarded ad never completes.
using UnityEngine;

public class AdsManager
{
    public static readonly AdsManager Instance = new AdsManager();

    public void showBanner() => Debug.Log("Ads: show banner");
    public void hideBanner() => Debug.Log("Ads: hide banner");
    public void showUnityAdmob() => Debug.Log("Ads: show video ad");
    public void ShowInterstitail() => Debug.Log("Ads: show interstitial");
    public void showRewardedUnity() => Debug.Log("Ads: show rewarded ad");
}
