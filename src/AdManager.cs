/*
 * Wraps two ad services in a singleton that persists across scenes. AdMob interstitials are
 * preloaded at start and reloaded after each show request. Unity Ads rewarded video passes its
 * result to MainController, which grants 80 money or calls BuyCoins.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class AdManager : MonoBehaviour {
    void Start() {
        // Instance is only assigned here, so it is null until this object's Start has run.
        Instance = this;

        DontDestroyOnLoad(gameObject);

        //Admob.
        admob.Admob.Instance().initAdmob("YOUR_ADMOB_BANNER_ID",
            "YOUR_ADMOB_INTERSTITIAL_ID");
        admob.Admob.Instance().loadInterstitial();
    }

    public static AdManager Instance { get; set; }

    public void ShowInterstitial() {
        if (admob.Admob.Instance().isInterstitialReady()) {
            admob.Admob.Instance().showInterstitial();
        }
        //loading.
        admob.Admob.Instance().loadInterstitial();
    }

    public void ShowRewardedAd() {
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions {resultCallback = HandleShowResult};
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                MainController.Instance.GiveMoney(80);
                break;
            case ShowResult.Skipped:
                MainController.Instance.BuyCoins();
                break;
            case ShowResult.Failed:
                MainController.Instance.BuyCoins();
                break;
        }
    }
}
