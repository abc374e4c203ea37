namespace GoogleMobileAds.Common {
	using System;
	using GoogleMobileAds.Api;

	/// <summary>
	/// Banner client. Provides methods to create and control banner ads.
	/// </summary>
	internal interface IBannerClient {
		// Ad callbacks to fire associated events.
		event EventHandler<EventArgs> OnAdLoaded;

		/// <summary>
		/// Only a failure uses its own argument type; the other callbacks pass plain EventArgs.
		/// Placement comes from the create overload, either an AdPosition or x,y in points.
		/// </summary>
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		// Creates a banner ad with the given adUnitID, adSize and AdPosition.
		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		// Creates a banner ad with the given adUnitID, adSize and position in points (as an x,y coordinate).
		void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

		// Loads a new banner ad.
		void LoadAd(AdRequest request);

		// Shows a banner ad.
		void ShowBannerView();

		// Hides a banner ad.
		void HideBannerView();

		// Destroys a banner ad.
		void DestroyBannerView();
	}
}
