namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// Interface for GoogleMobileAdsPlugin.cs, to be able to isolate platform specific native
    /// implementation from shared code.
    internal interface IGoogleMobileAdsBannerClient
    {
        /// CreateBannerView creates a banner ad with the specified properties.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// LoadAd loads the banner ad with the specified request.
        void LoadAd(AdRequest request);

        /// ShowBannerView displays the banner ad visually, after it is loaded.
        void ShowBannerView();

        /// HideBannerView hides the banner ad visually, if it is currently shown.
        void HideBannerView();

        /// DestroyBannerView destroys the banner ad and releases all associated resources.
        void DestroyBannerView();
    }
}
