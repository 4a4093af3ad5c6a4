// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): loads and shows no ad. It prints
// what is requested and shown, and fires the events the game listens to (loaded after LoadAd, closed
// after an interstitial is shown). Built on the plug-in's own client and listener interfaces in
// src/GoogleMobileAds/Common.
using System;
using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public int Width;
		public int Height;

		public AdSize(int width, int height)
		{
			this.Width = width;
			this.Height = height;
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView : IAdListener
	{
		private readonly IGoogleMobileAdsBannerClient client;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.client = new StandInAdClient(this);
			this.client.CreateBannerView(adUnitId, adSize, position);
		}

		public void LoadAd(AdRequest request) { this.client.LoadAd(request); }

		public void Hide() { this.client.HideBannerView(); }

		public void Destroy() { this.client.DestroyBannerView(); }

		void IAdListener.FireAdLoaded() { this.AdLoaded?.Invoke(this, EventArgs.Empty); }

		void IAdListener.FireAdFailedToLoad(string message)
		{
			this.AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message });
		}

		void IAdListener.FireAdOpened() {}
		void IAdListener.FireAdClosing() {}
		void IAdListener.FireAdClosed() {}
		void IAdListener.FireAdLeftApplication() {}
	}

	public class InterstitialAd : IAdListener
	{
		private readonly IGoogleMobileAdsInterstitialClient client;

		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.client = new StandInAdClient(this);
			this.client.CreateInterstitialAd(adUnitId);
		}

		public void LoadAd(AdRequest request) { this.client.LoadAd(request); }

		public bool IsLoaded() { return this.client.IsLoaded(); }

		public void Show() { this.client.ShowInterstitial(); }

		public void Destroy() { this.client.DestroyInterstitial(); }

		void IAdListener.FireAdClosed() { this.AdClosed?.Invoke(this, EventArgs.Empty); }

		void IAdListener.FireAdLoaded() {}
		void IAdListener.FireAdFailedToLoad(string message) {}
		void IAdListener.FireAdOpened() {}
		void IAdListener.FireAdClosing() {}
		void IAdListener.FireAdLeftApplication() {}
	}
}

namespace GoogleMobileAds.Common
{
	// Prints each call; an ad counts as loaded once requested and is "shown" by printing it.
	internal class StandInAdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
	{
		private readonly IAdListener listener;
		private string kind;
		private bool loaded;

		public StandInAdClient(IAdListener listener)
		{
			this.listener = listener;
		}

		public void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize,
		                             GoogleMobileAds.Api.AdPosition position)
		{
			this.kind = "banner";
			Debug.Log("[Ads] banner " + adSize.Width + "x" + adSize.Height + " at " + position + " created");
		}

		public void CreateInterstitialAd(string adUnitId)
		{
			this.kind = "interstitial";
			Debug.Log("[Ads] interstitial created");
		}

		public void LoadAd(GoogleMobileAds.Api.AdRequest request)
		{
			Debug.Log("[Ads] " + this.kind + " requested");
			this.loaded = true;
			this.listener.FireAdLoaded();
		}

		public bool IsLoaded() { return this.loaded; }

		public void ShowBannerView() { Debug.Log("[Ads] banner shown"); }

		public void HideBannerView() { Debug.Log("[Ads] banner hidden"); }

		public void DestroyBannerView()
		{
			this.loaded = false;
			Debug.Log("[Ads] banner destroyed");
		}

		public void ShowInterstitial()
		{
			Debug.Log("[Ads] interstitial shown, then closed");
			this.loaded = false;
			this.listener.FireAdOpened();
			this.listener.FireAdClosed();
		}

		public void DestroyInterstitial()
		{
			this.loaded = false;
			Debug.Log("[Ads] interstitial destroyed");
		}
	}
}
