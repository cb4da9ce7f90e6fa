/// <summary>
/// Ad kinds; AdsAggregator maps each to the ad network's name.
/// </summary>
public enum AdType {
  RewardedVideo,
  Interstitial
}
