namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// Interface for GoogleMobileAdsInterstitial behavior. This exists to isolate platform specific
    /// native implementation from shared code.
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// CreateInterstitialAd creates an interstitial ad with the specified ad unit ID. 
        void CreateInterstitialAd(string adUnitId);

        /// LoadAd loads an interstitial ad with the specified ad request.
        void LoadAd(AdRequest request);

        /// IsLoaded determines whether the interstitial ad has loaded.
        bool IsLoaded();

        /// ShowInterstitial displays an interstitial on the current UIViewController. For proper
        /// behavior, ad should be shown when isReady is true. See IOS Documentation:
        /// https://developers.google.com/mobile-ads-sdk/docs/admob/ios/interstitial
        void ShowInterstitial();

        /// DestroyInterstitial destroys the interstitial ad and releases all associated resources.
        void DestroyInterstitial();
    }
}
