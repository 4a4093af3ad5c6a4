using UnityEngine;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// This interface exposes controls to manage a BannerView object.
	/// </summary>
	internal interface IGoogleMobileAdsBannerClient
	{
		/// <summary>
		/// Create an initialize a banner ad.
		/// </summary>
		/// <param name='adUnitId'>This value is your ad unit id that you got from AdMob.</param>
		/// <param name='adSize'>This is the requested size for your banner ad.</param>
		/// <param name='position'>The ad banner's location on the screen can be controlled with
		/// this parameter too.</param>
		void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize,
		                      GoogleMobileAds.Api.AdPosition position);

		/// <summary>
		/// Load an ad.
		/// 
		/// For better targeting, you can create an AdRequest and set any targeting parameters for
		/// ads you request.
		/// </summary>
		/// <param name='request'>This contains targeting information used to fetch an ad. Can't be
		/// null.</param>
		void LoadAd(GoogleMobileAds.Api.AdRequest request);

		/// <summary>
		/// Show the banner ad.
		/// </summary>
		void ShowBannerView();

		/// <summary>
		/// Hide the banner ad.
		/// </summary>
		void HideBannerView();

		/// <summary>
		/// Frees the ad and all it's resources. This avoids resources leaks and explicit call to
		/// destory is required before creating a new banner view.
		/// </summary>
		void DestroyBannerView();
	}
}
