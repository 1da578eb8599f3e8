// Stand-in for the Google Mobile Ads plug-in: ads load at once and report loaded; showing one
// prints a line, and an interstitial is closed by the user straight away.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder TagForChildDirectedTreatment(bool tag) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		/// <summary>
		/// OnAdLoaded is raised inside this call and OnAdFailedToLoad is never raised, unlike the
		/// real plug-in, which loads over the network and reports success or failure later.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("[ad] banner loaded");
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public void Show() => Console.WriteLine("[ad] banner shown");
		public void Hide() => Console.WriteLine("[ad] banner hidden");
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		bool loaded;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public bool IsLoaded() => loaded;
		public void Show()
		{
			Console.WriteLine("[ad] interstitial shown and closed");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
		public void Destroy() { }
	}
}
