namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Default purchase flow. IsValidPurchase filters each SKU, and completed purchases then arrive
    /// as an IInAppPurchaseResult through ProcessCompletedInAppPurchase.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Gets the android public key for in app purchase verification.
        /// </summary>
        /// <value>The android public key.</value>
        string AndroidPublicKey { get; }

        /// <summary>
        /// Determines whether this instance is valid purchase the specified sku.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid purchase the specified sku; otherwise, <c>false</c>.</returns>
        /// <param name="sku">Sku.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Processes the completed in app purchase.
        /// </summary>
        /// <param name="result">Result.</param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);
    }
}
