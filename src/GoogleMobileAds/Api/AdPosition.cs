namespace GoogleMobileAds.Api {
    /// <summary>
    /// Position on the screen where BannerAd is displayed.
    /// </summary>
    public enum AdPosition {
        /// <summary>
        /// Taken by the create overloads that use a screen position instead of x,y points.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
