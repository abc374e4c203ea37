// Stand-in for the Google Mobile Ads API types (GoogleMobileAds.Api): empty types, so that the ad
// client interfaces in src/GoogleMobileAds compile. No ad network is here and no job uses them.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}

	public class AdSize
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
