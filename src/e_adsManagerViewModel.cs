using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

/// <summary>
/// Owns the game's one banner ad. e_gamePauserViewModel shows it on pause and hides it on resume.
/// </summary>
public class e_adsManagerViewModel : MonoBehaviour
{
    public string adUnitId;

    /// <summary>
    /// Static, so one banner serves every scene; a manager in a later scene keeps it.
    /// </summary>
    static IGoogleMobileAdsBannerClient banner;

    void Start()
    {
        if (banner == null)
        {
            banner = new ConsoleBannerClient();
            banner.CreateBannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            banner.LoadAd(new AdRequest());
            // Loaded but hidden until the game is paused.
            banner.HideBannerView();
        }
    }

    // Both do nothing while there is no banner.
    public static void DisplayAds()
    {
        if (banner != null)
        {
            banner.ShowBannerView();
        }
    }

    public static void HideAds()
    {
        if (banner != null)
        {
            banner.HideBannerView();
        }
    }
}
