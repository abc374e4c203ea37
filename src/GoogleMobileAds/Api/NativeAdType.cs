namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enumerates available native ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The only native type. It pairs with OnCustomNativeTemplateAdLoaded and
        /// ICustomNativeTemplateClient.
        /// </summary>
        CustomTemplate
    }
}
