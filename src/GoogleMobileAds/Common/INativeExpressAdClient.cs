namespace GoogleMobileAds.Common {
	using System;
	using GoogleMobileAds.Api;

	/// <summary>
	/// INativeExpressAd client. Provides methods to create and control a NativeExpressAd.
	/// </summary>
	internal interface INativeExpressAdClient {
		// Ad callbacks to fire associated events.
		event EventHandler<EventArgs> OnAdLoaded;

		/// <summary>
		/// Only a failure uses its own argument type; every other callback here passes plain
		/// EventArgs. Placement is fixed by the create overload used, either an AdPosition or x,y
		/// in points.
		/// </summary>
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		// Creates a native express ad with the given AdSizes, ad unit ID, and position on screen.
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

		// Creates a native express ad with the given AdSizes, ad unit ID, and position in points
		// (as an x,y coordinate).
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

		// Loads a new INativeExpressAd.
		void LoadAd(AdRequest request);

		// Shows the native express ad.
		void ShowNativeExpressAdView();

		// Hides the native express ad.
		void HideNativeExpressAdView();

		// Destroys the native express ad.
		void DestroyNativeExpressAdView();
	}
}
