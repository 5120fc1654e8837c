namespace GoogleMobileAds.Common
{
    // This interface exposes methods to handle callbacks from an ad. This is
    // typically registered to Ad objects as a child before an AdView or
    // InterstitialAd is loaded.
    internal interface IAdListener
    {
        // Called when an ad is successfully loaded.
       void FireAdLoaded();

        // Called when an ad request failed.
        void FireAdFailedToLoad(string message);

        // Called when an ad opens an overlay that covers the screen.
        void FireAdOpened();

        // Called when an ad removes an overlay that covers the screen.
        void FireAdClosing();

        // Called when an ad is closed and control is returned to the application.
        void FireAdClosed();

        // Called when an ad is clicked an external application is launched.
        void FireAdLeftApplication();
    }
}
