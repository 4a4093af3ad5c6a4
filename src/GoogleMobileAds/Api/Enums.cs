using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Allows developers to specify the ad's vertical position onscreen.
	/// </summary>
	public enum AdPosition
	{
		Top,
		Bottom
	}

	/// <summary>
	/// Allows developers to specify user's gender for better ad targeting.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Unknown is the first member, so it is the default value.
		/// </summary>
		Unknown,
		Male,
		Female
	}
}
