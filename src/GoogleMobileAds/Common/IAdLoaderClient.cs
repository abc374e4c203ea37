namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// AdLoader client used for loading native ads.
    /// </summary>
    internal interface IAdLoaderClient
    {
        // AdLoader callbacks to fire associated events.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        /// <summary>
        /// A loaded ad arrives as CustomNativeEventArgs. There is no plain OnAdLoaded event here.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads a new native ad.
        void LoadAd(AdRequest request);
    }
}
