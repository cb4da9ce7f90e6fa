/*
 * Routes ad requests by type: each call asks the aggregator which named ad serves the given
 * AdType, then passes that name to the controller.
 */
using UnityEngine;

public class AdsManager : Singleton<AdsManager> {

  AdsAggregator aggregator;
  AdsController controller;

  public void Awake() {
    aggregator = new AdsAggregator();
    controller = new AdsController();
    // The controller is created and woken in Awake, so the forwarded Start call always finds it
    // ready.
    controller.Awake();
  }

  public void Start() {
    controller.Start();
  }

  public bool ShowAd(AdType adType) {
    var targetAdName = aggregator.GetTargetAd(adType);
    return controller.ShowAd(targetAdName);
  }

  public void FetchAd(AdType adType) {
    var targetAdName = aggregator.GetTargetAd(adType);
    controller.FetchAd(targetAdName);
  }

  public bool IsAdAvailable(AdType adType) {
    var targetAdName = aggregator.GetTargetAd(adType);
    return controller.IsAdAvailable(targetAdName);
  }

  public void OnApplicationPause(bool pause) {
    controller.OnApplicationPause(pause);
  }
}
