// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service that can't be had here: no ad
// network, only the members that GMA calls. A load answers at once and succeeds, unless a test sets
// AdRequest.failWith or AdRequest.noAnswer; Show raises the ad's events in order. An interstitial is
// used once: after it shows, it loads no more.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		/// <summary>Set by tests only: loads fail with this message.</summary>
		public static string failWith;
		/// <summary>Set by tests only: loads get no answer, as while the network is slow.</summary>
		public static bool noAnswer;

		public class Builder
		{
			public AdRequest Build () { return new AdRequest (); }
		}

		internal static void Answer (Action loaded, Action<string> failed)
		{
			if (noAnswer) return;
			if (failWith != null) failed (failWith);
			else loaded ();
		}
	}

	public class AdSize { public static readonly AdSize SmartBanner = new AdSize (); }

	public enum AdPosition { Top, Bottom }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd ()); } }

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		/// <summary>The reward that the ad unit is set to give.</summary>
		public Reward reward = new Reward { Type = "coins", Amount = 1 };
		bool loaded;

		public void LoadAd (AdRequest request, string adUnitId)
		{
			AdRequest.Answer (() => {
				loaded = true;
				OnAdLoaded?.Invoke (this, EventArgs.Empty);
			}, message => OnAdFailedToLoad?.Invoke (this, new AdFailedToLoadEventArgs { Message = message }));
		}

		public bool IsLoaded () { return loaded; }

		public void Show ()
		{
			if (!loaded) return;
			loaded = false;
			OnAdOpening?.Invoke (this, EventArgs.Empty);
			OnAdRewarded?.Invoke (this, reward);
			OnAdClosed?.Invoke (this, EventArgs.Empty);
		}
	}

	public class BannerView
	{
		/// <summary>The banner on the screen, if one is.</summary>
		public static BannerView showing;
		public event EventHandler<EventArgs> OnAdClosed;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) { }

		/// <summary>A loaded banner shows.</summary>
		public void LoadAd (AdRequest request) { AdRequest.Answer (Show, message => { }); }
		public void Show () { showing = this; }
		public void Hide () { if (showing == this) showing = null; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;
		bool loaded, shown;

		public InterstitialAd (string adUnitId) { }

		public void LoadAd (AdRequest request) { if (!shown) AdRequest.Answer (() => loaded = true, message => { }); }
		public bool IsLoaded () { return loaded; }

		/// <summary>Closes at once, as if the player closed it.</summary>
		public void Show ()
		{
			if (!loaded) return;
			loaded = false;
			shown = true;
			OnAdClosed?.Invoke (this, EventArgs.Empty);
		}
	}
}
