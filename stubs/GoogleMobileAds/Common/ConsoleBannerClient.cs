// Stand-in for the ad plug-in's native banner client: no ad is fetched or shown; each call prints
// one line, so a run can be read.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal class ConsoleBannerClient : IGoogleMobileAdsBannerClient
    {
        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Console.WriteLine("Ad banner made: " + adUnitId + " " + adSize.Width + "x" + adSize.Height + " " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("Ad banner loaded");
        }

        public void ShowBannerView()
        {
            Console.WriteLine("Ad banner shown");
        }

        public void HideBannerView()
        {
            Console.WriteLine("Ad banner hidden");
        }

        public void DestroyBannerView()
        {
            Console.WriteLine("Ad banner destroyed");
        }
    }
}
