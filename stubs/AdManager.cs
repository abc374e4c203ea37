// Stand-in for the game's ad service (AdManager): there is no ad network here, so an interstitial
// is never shown and ShowInterstitialAd answers false.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public static AdManager instance;

	void Awake()
	{
		instance = this;
	}

	public bool ShowInterstitialAd()
	{
		return false;
	}
}
