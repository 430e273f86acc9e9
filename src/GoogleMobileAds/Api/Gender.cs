namespace GoogleMobileAds.Api
{
    /// Ad network gender enumeration.
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so default(Gender) is Unknown.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
};
