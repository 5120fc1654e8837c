namespace GoogleMobileAds.Api
{
    // An enumeration representing a gender.
    public enum Gender
    {
        /// <summary>
        /// Unknown is listed first, so it is the default (zero) value.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
