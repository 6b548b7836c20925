// Stand-ins for the ad services: the AdMob plugin (admob.Admob) and Unity Ads
// (UnityEngine.Advertisements). No ad network is reached; they print what they would show. The
// rewarded ad reports Finished, or what the setting ADS_RESULT says (Skipped or Failed).
using System;

namespace admob {
    public class Admob {
        static Admob instance;
        bool interstitialReady;

        public static Admob Instance() => instance ??= new Admob();

        public void initAdmob(string bannerId, string interstitialId) {
            Console.WriteLine("admob: started");
        }

        public void loadInterstitial() {
            interstitialReady = true;
        }

        public bool isInterstitialReady() => interstitialReady;

        public void showInterstitial() {
            interstitialReady = false;
            Console.WriteLine("admob: shows an interstitial");
        }
    }
}

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options) {
            var result = Enum.TryParse(Environment.GetEnvironmentVariable("ADS_RESULT"), out ShowResult r) ? r : ShowResult.Finished;
            Console.WriteLine($"ads: shows {placementId}: {result}");
            options.resultCallback(result);
        }
    }
}
