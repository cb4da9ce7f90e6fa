/// <summary>
/// Gives the ad network's name for an ad type.
/// </summary>
public class AdsAggregator {

  public string GetTargetAd(AdType adType) {
    return adType == AdType.RewardedVideo ? "rewardedVideo" : "interstitial";
  }
}
