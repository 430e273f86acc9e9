// Stand-in for the ad plug-in (GoogleMobileAds): a plain ad request with no targeting.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }
}
