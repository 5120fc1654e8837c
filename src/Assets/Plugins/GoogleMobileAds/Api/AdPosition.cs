namespace GoogleMobileAds.Api
{
    // Specifies the placement of an AdView.
    public enum AdPosition
    {
        /// <summary>
        /// Only the top and bottom edges are offered as placements.
        /// </summary>
        Top,
        Bottom
    }
}
