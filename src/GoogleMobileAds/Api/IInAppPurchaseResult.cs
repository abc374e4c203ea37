namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Handed to ProcessCompletedInAppPurchase once a purchase completes.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Finish the purchase.
        /// </summary>
        void FinishPurchase();
    }
}
