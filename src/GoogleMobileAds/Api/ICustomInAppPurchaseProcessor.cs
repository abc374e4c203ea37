namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Used when purchases are handled by custom code. The result is reported through
    /// RecordResolution.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the in app purchases.
        /// </summary>
        /// <param name="purchase">Purchase.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
