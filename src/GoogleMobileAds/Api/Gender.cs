namespace GoogleMobileAds.Api {
    /// <summary>
    /// Enumerates gender options to be used when creating an AdRequest.
    /// </summary>
    public enum Gender {
        /// <summary>
        /// Unknown is 0, so a gender that is never set defaults to it.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
