using UnityEngine;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Each method raises one ad lifecycle event. Only FireAdFailedToLoad passes data, which is the
	/// failure message.
	/// </summary>
	internal interface IAdListener
	{
		/// <summary>
		/// Called when an ad is loaded.
		/// </summary>
		void FireAdLoaded();

		/// <summary>
		/// Called when an ad request has failed.
		/// </summary>
		void FireAdFailedToLoad(string message);

		/// <summary>
		/// Called when the ad is clicked and the user is about to return to the application.
		/// </summary>
		void FireAdOpened();

		/// <summary>
		/// Called when the user is about to leave the application.
		/// </summary>
		void FireAdClosing();

		/// <summary>
		/// Called when the ad is dismissed from showing the modal content.
		/// </summary>
		void FireAdClosed();

		/// <summary>
		/// Called when an ad action caused the user to leave the application, for example
		/// by opening Google Play to an application's details page.
		/// </summary>
		void FireAdLeftApplication();
	}
}
