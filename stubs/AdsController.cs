// Stand-in for the ad network's AdsController: no ad service is reached; a shown ad closes on the next frame.
using UnityEngine;

/// <summary>
/// An interstitial is kept ready (from Start, and again after each one closes); a rewarded video
/// is ready only after FetchAd. Closes are reported to LevelManager as the game expects.
/// </summary>
public class AdsController
{
    bool interstitialReady;
    bool rewardedVideoReady;

    public void Awake()
    {
        Debug.Log("[Ads] Awake");
    }

    public void Start()
    {
        Debug.Log("[Ads] Start");
        interstitialReady = true;
    }

    public void FetchAd(string adName)
    {
        Debug.Log("[Ads] FetchAd " + adName);
        if (adName == "rewardedVideo") rewardedVideoReady = true;
    }

    public bool IsAdAvailable(string adName)
    {
        bool available = adName == "rewardedVideo" ? rewardedVideoReady : interstitialReady;
        Debug.Log("[Ads] IsAdAvailable " + adName + ": " + available);
        return available;
    }

    public bool ShowAd(string adName)
    {
        bool video = adName == "rewardedVideo";
        bool ready = video ? rewardedVideoReady : interstitialReady;
        Debug.Log("[Ads] ShowAd " + adName + (ready ? "" : ": none ready"));
        if (!ready) return false;

        if (video)
        {
            rewardedVideoReady = false;
            Player.Later(() => Singleton<LevelManager>.Inst.OnRewardedVideoAdsClosed(true));
        }
        else
        {
            interstitialReady = false;
            Player.Later(() =>
            {
                interstitialReady = true;
                Singleton<LevelManager>.Inst.OnInterstitialAdsClosed();
            });
        }
        return true;
    }

    public void OnApplicationPause(bool pause)
    {
        Debug.Log("[Ads] OnApplicationPause " + pause);
    }
}
