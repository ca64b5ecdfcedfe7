/*
 * Wraps the Google Mobile Ads reward video, banner and interstitial for the game. init subscribes
 * to the shared reward video ad and starts the first load unless global.LUnB is set. The handlers
 * then keep two flags, which ShowRewardBasedVideo reads to choose between showing, reporting
 * failure, reporting still loading or requesting a new load. A completed reward adds to
 * global.canUnL, saves and raises OnRewardLevelPointReceived. The banner and interstitial are
 * created by LoadBanner and LoadInterstitial and are reloaded or hidden from their close handlers.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class GMA : MonoBehaviour
{
	public event Action OnRewardLevelPointReceived;
	public event Action OnShowVideoAdFailed;

	private InterstitialAd interstitial;
	private BannerView bannerView;
	private RewardBasedVideoAd rewardBasedVideo;
	/// <summary>
	/// Set by a failed load and cleared by a successful load or by the next show attempt.
	/// </summary>
	private bool failedToLoadRewardInterstitial;
	/// <summary>
	/// True once the loaded ad has been used, so a new load is needed before another show. Cleared
	/// by each load request and each successful load.
	/// </summary>
	private bool showedLoadedReward;

	string adUnitBannerId = "android_banner_id";
	string adUnitInterstitialId = "android_interstitial_id";
	string adUnitRewardedInterstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	/// <summary>
	/// Must run before ShowRewardBasedVideo, which calls into rewardBasedVideo without a null
	/// check.
	/// </summary>
	public void init ()
	{
		InitRewardInterstitial ();
	}

	void InitRewardInterstitial ()
	{

		// Get singleton reward based video ad reference.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;
		// Called when an ad request has successfully loaded.
		this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		// Called when the user should be rewarded for watching a video.
		this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
	
		// When loading is skipped, showedLoadedReward is set so the first ShowRewardBasedVideo
		// call falls to its last branch and requests the load then.
		if (!GameController.instance.global.LUnB) {
			LoadRewardBasedVideo ();
		} else {
			showedLoadedReward = true;
		}
	}
	void HandleRewardBasedVideoOpened (object sender, EventArgs args)
	{
		if (GameController.instance.isDebug) {
			Toast.ShowAppend ("HandleRewardBasedVideoOpened", 10f, false);
		}
	}

	public void HandleRewardBasedVideoLoaded (object sender, EventArgs args)
	{
		failedToLoadRewardInterstitial = false;
		showedLoadedReward = false;
		if (GameController.instance.isDebug) {
			Toast.ShowAppend ("HandleRewardBasedVideoLoaded args", 10f, false);
		}
	}

	public void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		failedToLoadRewardInterstitial = true;
		if (GameController.instance.isDebug) {
			Toast.ShowAppend ("Reward video Failed to load: " + args.Message, 10f, false);
		}
		GameController.instance.gaLogEvent ("RewardVideo", "FailedLoading", args.Message);

	}

	public void HandleRewardBasedVideoRewarded (object sender, Reward args)
	{
		// Rounds the reward amount with a floor of 2: an amount of 0.4 rounds to 0 and becomes 2,
		// while an amount of 5 stays 5.
		int rewardCoins = Mathf.RoundToInt((float)args.Amount);
		if (rewardCoins < 2) {
			rewardCoins = 2;
		}

		if (GameController.instance.isDebug) {
			Toast.ShowAppend ("HandleRewardBasedVideoRewarded", 10f, false);
			Toast.ShowAppend ("Reward type: " + args.Type + " amount: " + args.Amount + " amountC: " + rewardCoins, 10f, false);
		}


		GameController.instance.global.canUnL += rewardCoins;

		Toast.ShowAppend (L.successfulUnlock, 3f, false);
		Global.Save (GameController.instance.global, true/*getLastSave*/);

		if (rewardCoins > 0 && GameController.instance.global.canUnL > 0 && OnRewardLevelPointReceived != null) {
			OnRewardLevelPointReceived ();
		}
	}

	void HandleRewardBasedVideoClosed (object sender, EventArgs args)
	{
		if (GameController.instance.isDebug) {
			Toast.ShowAppend ("HandleRewardBasedVideoClosed", 10f, false);
		}
		// Each closed video starts loading the next one, so a following show request can find an
		// ad ready.
		LoadRewardBasedVideo ();
	}

	void LoadRewardBasedVideo ()
	{
		AdRequest request = new AdRequest.Builder ().Build ();
		this.rewardBasedVideo.LoadAd (request, adUnitRewardedInterstitialId);
		// Marks the in-flight load as unused, so a show request before it finishes gets the
		// still-loading message.
		showedLoadedReward = false;
	}

	public bool ShowRewardBasedVideo ()
	{
		// Returns true whenever an ad was loaded, even if Show throws. In that case it reloads and
		// raises OnShowVideoAdFailed.
		if (rewardBasedVideo.IsLoaded ()) {
			try{
				rewardBasedVideo.Show ();
				GameController.instance.gaLogEvent ("RewardVideo", "Show loaded");
				showedLoadedReward = true;
			}catch (Exception e) {
				Toast.ShowAppend("Exception while showing reward video, e = " + e, 10f, true);
				LoadRewardBasedVideo();
				if (OnShowVideoAdFailed != null) {
					OnShowVideoAdFailed ();
				}
			}
			return true;
		} else if (failedToLoadRewardInterstitial) {
			// Clears the flag and starts a new load, so the next call reports still loading
			// instead of failing again.
			failedToLoadRewardInterstitial = false;
			LoadRewardBasedVideo ();
			Toast.ShowAppend (L.failedToLoad, 3f, false);
			if (OnShowVideoAdFailed != null) {
				OnShowVideoAdFailed ();
			}
		} else if (!showedLoadedReward) {
			Toast.ShowAppend (L.stillLoading, 3f, false);
			GameController.instance.gaLogEvent ("RewardVideo", "Cannot show - still loading");
		} else {
			// Reached while showedLoadedReward is still set, as when init skipped the first load;
			// a load is requested now.
			LoadRewardBasedVideo ();
			Toast.ShowAppend (L.failedToLoad, 3f, false);
		}
		return false;
	}

	public void LoadBanner ()
	{
		// The banner is loaded hidden; callers show it through SetBannerVisibility.
		this.bannerView = new BannerView (adUnitBannerId, AdSize.SmartBanner, AdPosition.Bottom);
		this.bannerView.OnAdClosed += HandleBannerAdClosed;
		AdRequest request = new AdRequest.Builder ().Build ();
		this.bannerView.LoadAd (request);
		SetBannerVisibility (false);
	}

	void HandleBannerAdClosed (object sender, EventArgs args)
	{
		SetBannerVisibility (false);
	}

	/// <summary>
	/// Does nothing until LoadBanner has created the banner.
	/// </summary>
	public void SetBannerVisibility (bool visibility)
	{
		if (bannerView != null) {
			if (visibility) {
				bannerView.Show ();
			} else {
				bannerView.Hide ();
			}
		}
	}

	public void LoadInterstitial ()
	{
		// Each call builds a new InterstitialAd and replaces the reference to the previous one.
		this.interstitial = new InterstitialAd (adUnitInterstitialId);
		this.interstitial.OnAdClosed += HandleInterstitialAdClosed;
		AdRequest request = new AdRequest.Builder ().Build ();
		this.interstitial.LoadAd (request);
	}

	void HandleInterstitialAdClosed (object sender, EventArgs args)
	{
		// A shown interstitial can't load again, so a new one preloads the next ad.
		LoadInterstitial ();
		SetBannerVisibility (false);//hide banner after inter
	}

	/// <summary>
	/// Returns false when no interstitial was created or its ad has not finished loading.
	/// </summary>
	public bool ShowInterstitial ()
	{
		if (interstitial != null) {
			if (interstitial.IsLoaded ()) {
				interstitial.Show ();
				return true;
			}
			return false;
		}
		return false;
	}

}
