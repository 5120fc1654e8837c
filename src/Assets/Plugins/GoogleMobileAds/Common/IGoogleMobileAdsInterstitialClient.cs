using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface exposes methods used to control interstitial ads.
    internal interface IGoogleMobileAdsInterstitialClient
    {
        // Creates a new interstitial ad with the specified ad unit ID.
        void CreateInterstitialAd(string adUnitId);

        // Initiates an interstitial ad request.
        void LoadAd(AdRequest request);

        // Returns a boolean value indicating whether an InterstitialAd is loaded.
        bool IsLoaded();

        // Shows the InterstitialAd.
        void ShowInterstitial();

        // Destroys the interstitial ad. When the InterstitialAd object is
        // destroyed, it is removed from the view.
	    void DestroyInterstitial();
    }
}
