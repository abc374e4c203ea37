namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Passed to ICustomInAppPurchaseProcessor, which reports the outcome through RecordResolution.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Records the resolution of when a purchase is completed.
        /// </summary>
        /// <param name="resolution">Resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
