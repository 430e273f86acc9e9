namespace GoogleMobileAds.Api {
    /// AdPosition specifies where the ad is going to be placed on the screen.
    public enum AdPosition {
        /// <summary>
        /// Passed to CreateBannerView to choose where the banner is placed.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
