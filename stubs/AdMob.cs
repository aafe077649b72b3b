// Stand-in for the AdMob plug-in's scripts (rewarded video and interstitial). There is no ad network here:
// no video is loaded unless the host says so, and an ad is only printed.
using UnityEngine;

public class AdMobVideoRewardScript : MonoBehaviour
{
    public interface IAdMobVideoRewardListener
    {
        void OnAdReceiveReward();
        void OnAdCloseReward();
        void onErrorReward(string err);
    }

    public IAdMobVideoRewardListener Listener;
    public bool videoLoaded;

    public bool isVideoLoaded() => this.videoLoaded;

    // The video plays at once and is watched to the end.
    public void ShowAd()
    {
        print("Rewarded video shown");
        this.Listener.OnAdReceiveReward();
        this.Listener.OnAdCloseReward();
    }
}

public static class AdMobInterstitial
{
    public static void Show() => MonoBehaviour.print("Interstitial ad shown");
}
