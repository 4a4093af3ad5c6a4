using UnityEngine;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// This interface exposes controls to manage an InterstitialAd object.
	/// </summary>
	internal interface IGoogleMobileAdsInterstitialClient
	{
		/// <summary>
		/// Create an initialize an InterstitialAd.
		/// </summary>
		/// <param name='adUnitId'>
		/// This value is your ad unit id that you got from AdMob.
		/// </param>
		void CreateInterstitialAd(string adUnitId);

		/// <summary>
		/// Request an ad.
		/// </summary>
		/// <param name='request'>
		/// This contains targeting information used to fetch an ad. Can't be null.
		/// </param>
		void LoadAd(GoogleMobileAds.Api.AdRequest request);

		/// <summary>
		/// Check if an ad has been loaded and is ready for display.
		/// </summary>
		/// <returns>
		/// <c>true</c>, if loaded is ready for display, <c>false</c> otherwise.
		/// </returns>
		bool IsLoaded();

		/// <summary>
		/// Show the Interstitial ad on the screen.
		/// </summary>
		void ShowInterstitial();

		/// <summary>
		/// Frees the native ad and all it's resources. This avoids resources leaks and explicit
		/// call to destroy is required before creating a new interstitial.
		/// </summary>
		void DestroyInterstitial();
	}
}
