/*
 * Exercises the purchaser and the ads against the stubbed store and ad services. Products are paid
 * only when a test adds their ids to UnityPurchasing.paid, and ad loads fail or hang through
 * AdRequest.failWith and AdRequest.noAnswer. The checks look at toasts, the log, saved settings
 * and the events the game raises.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreAndAdsTests : SceneTest {

	[Fact]
	public void Buy_IsDeclinedUnpaid_AndAPaidProductIsSetSavedAndToasted () {
		Launch ();
		int bought = 0;
		game.purchaser.OnUnlockCampaignBought += () => bought++;
		game.purchaser.OnTelekineticSkinBought += () => bought++;
		game.purchaser.BuyUnlockCampaign ();
		Assert.Contains ("PaymentDeclined", ToastText);
		// The logged store id is the Android one, because SceneTest sets the platform to Android.
		Assert.Contains ("gaLogEvent: Purchaser, OnPurchaseFailed, Product: 'unlock_campaign_android'", log.ToString ());
		Assert.False (game.global.LUnB);

		// Products are marked paid by their product id, not by their store id. Both purchases
		// raise their events, are saved, and are toasted as two lines.
		UnityPurchasing.paid.Add ("UnlockCampaign");
		UnityPurchasing.paid.Add ("TelekineticSkin");
		game.purchaser.BuyUnlockCampaign ();
		game.purchaser.BuyTelekineticSkin ();
		Assert.True (Global.Load ().LUnB);
		Assert.True (Global.Load ().TSB);
		Assert.Equal (2, bought);
		Assert.Contains (L.unlockCampaignBought + "\n" + L.telekineticSkinBought, ToastText);
	}

	[Fact]
	public void Restore_OnAndroidFollowsTheReceipts_OnIOSGoesThroughTheAppleExtension () {
		// A saved LUnB with no receipt is cleared at launch, while the TelekineticSkin receipt
		// sets TSB. Both changes are toasted as two lines.
		Global.Save (new Global { LUnB = true }, true);
		UnityPurchasing.paid.Add ("TelekineticSkin");
		Launch ();
		Assert.False (Global.Load ().LUnB);
		Assert.True (Global.Load ().TSB);
		Assert.Equal (L.unlockCampaignCancelled + "\n" + L.telekineticSkinBought, ToastText);

		game.purchaser.RestorePurchases ();
		Assert.Contains ("RestorePurchases FAIL. Not supported on this platform. Current = Android", log.ToString ());
		// Restoring is refused on Android. On iPhone it goes through the Apple extension, which
		// reports success and replays the receipt as a restore.
		Application.platform = RuntimePlatform.IPhonePlayer;
		game.purchaser.RestorePurchases ();
		Assert.Contains ("RestorePurchases continuing: True", log.ToString ());
		Assert.EndsWith (L.telekineticSkinRestored, ToastText);
	}

	[Fact]
	public void RewardVideo_AddsAtLeastTwoPoints_SavesThem_AndLoadsTheNext () {
		Launch ();
		bool received = false;
		game.gma.OnRewardLevelPointReceived += () => received = true;
		Assert.True (game.gma.ShowRewardBasedVideo ());
		// Starting from 0, one rewarded video leaves canUnL at 2, both in memory and in the saved
		// file, and then loads the next video.
		Assert.Equal (2, game.global.canUnL);
		Assert.Equal (2, Global.Load ().canUnL);
		Assert.Equal (L.successfulUnlock, ToastText);
		Assert.True (received);
		Assert.True (RewardBasedVideoAd.Instance.IsLoaded ());
	}

	[Fact]
	public void RewardVideo_FailedToLoadAndStillLoading_AnswerWithAToast () {
		AdRequest.failWith = "No fill";
		Launch ();
		int failed = 0;
		game.gma.OnShowVideoAdFailed += () => failed++;
		Assert.False (game.gma.ShowRewardBasedVideo ());
		Assert.Equal (L.failedToLoad, ToastText);
		Assert.Equal (1, failed);
		Assert.Contains ("gaLogEvent: RewardVideo, FailedLoading, No fill", log.ToString ());

		// With loads left unanswered, the next two calls both fail, and the failure event fires
		// once more over them, bringing the count to 2.
		AdRequest.failWith = null;
		AdRequest.noAnswer = true;
		game.gma.ShowRewardBasedVideo ();
		Assert.False (game.gma.ShowRewardBasedVideo ());
		Assert.EndsWith (L.stillLoading, ToastText);
		Assert.Equal (2, failed);
	}

	[Fact]
	public void Banner_LoadsHidden_AndAClosedInterstitialLoadsTheNextAndHidesIt () {
		Launch ();
		Assert.Null (BannerView.showing);
		game.gma.SetBannerVisibility (true);
		Assert.NotNull (BannerView.showing);
		Assert.True (game.gma.ShowInterstitial ());
		Assert.Null (BannerView.showing);
		// The interstitial already loaded still shows. The reload after it fails, so the next call
		// returns false.
		AdRequest.failWith = "No fill";
		Assert.True (game.gma.ShowInterstitial ());
		Assert.False (game.gma.ShowInterstitial ());
	}
}
