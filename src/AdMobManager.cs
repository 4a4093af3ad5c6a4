using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdMobManager : MonoBehaviour {
	public string Android_Banner;
	public string Android_Interstitial;
	public string ios_Banner;
	public string ios_Interstitial;

	private InterstitialAd interstitial; //전면광고
	private BannerView bannerView; //배너광고
	private const int AD_SPAN = 10; //광고는 10초마다 출력

	private static DateTime lastShowAdTime = DateTime.MinValue; //최근에 광고 출력한 시간

	private void Awake() {
		RequestInterstitial (); //전면광고 요청 (광고 플레이이 시기가 빠르므로 이리로 챙김)
		RequestBanner (); //배너광고 요청
	}

	// Update is called once per frame
	void Update () {

	}

	/**
	 * 배너광고를 요청합니다.
	 */
	public void RequestBanner() {
		string adId = Android_Banner;
		#if UNITY_IPHONE
		adId = ios_Banner;
		#endif

		// Create a 320x50 banner at the bottom of the screen.
		bannerView = new BannerView(adId, AdSize.Banner, AdPosition.Bottom);

		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;

		// Load a banner ad.
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}

	public void HandleAdLoaded (object sender, EventArgs args)
	{
		Debug.Log ("HandleAdLoaded event received.");
	}

	public void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleFailedToReceiveAd event received with message: "
			+ args.Message);

		Debug.Log ("bannerView : "+bannerView);
		if(bannerView == null) {
			return;
		}

		bannerView.Hide ();
		bannerView.Destroy ();
	}

	/**
	 * 전면광고를 요청합니다.
	 */
	public void RequestInterstitial()
	{
		string adId = Android_Interstitial;
		#if UNITY_IPHONE
		adId = ios_Interstitial;
		#endif

		if(interstitial != null) {
			interstitial.Destroy ();
		}

		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adId);

		//광고 요청
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
	}

	/**
	 * 전면광고를 출력합니다.
	 */
	public void ShowInterstitial(bool isOnExit = false) {
		Debug.Log ("interstitial.IsLoaded() : " + interstitial.IsLoaded ());
		if(!interstitial.IsLoaded()) {
			return;
		}

		//현재 시간
		DateTime now = DateTime.Now;
		//지난번에 출력된 광고 시간과의 차
		TimeSpan span = now - lastShowAdTime;

		//차이가 설정된 텀보다 작다면 출력하지 않음
		Debug.Log ("ad span : "+span);
		if(span.TotalSeconds < AD_SPAN) {
			return;
		}

		//광고가 닫히면 다시 광고를 로드함
		if(!isOnExit) {
			interstitial.AdClosed += (object sender, EventArgs args) => { 
				RequestInterstitial();
			};
		}

		//광고 출력
		interstitial.Show ();

		//마지막으로 출력한 광고 시간을 변경
		lastShowAdTime = now;
	}
}
