using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface exposes methods used to control banner ads.
    internal interface IGoogleMobileAdsBannerClient
    {
        // Creates a single banner ad which covers the screen using the specified
        // ad unit ID.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Initiates a banner ad request.
        void LoadAd(AdRequest request);

        // Shows the banner ad.
        void ShowBannerView();

        // Hides the banner ad from view.
        void HideBannerView();

        // Destroys the banner ad. When you are finished with a BannerView, make
        // sure to call this method.
        void DestroyBannerView();
    }
}
