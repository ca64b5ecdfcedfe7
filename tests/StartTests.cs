/*
 * Checks the game at start-up and afterwards. It covers settings read from the save folder, the
 * store and ad setup, recovery from an unreadable settings file, toast timing, and a full run of
 * the example program twice, whose second run must read back what the first saved.
 */
using System.IO;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : SceneTest {

	[Fact]
	public void Start_ReadsTheSavedSettings_AndSetsTheStoreAndTheAdsGoing () {
		Global saved = new Global { canUnL = 3 };
		saved.bestTimesLevels["level_1_2"] = 40f;
		Global.Save (saved, true);
		Launch ();
		Assert.Same (game, GameController.instance);
		Assert.Equal (3, game.global.canUnL);
		// getResourceLabyrinthLevelName(1, 2) must give the same key, level_1_2, that the saved
		// best time was stored under.
		Assert.Equal (40f, game.global.bestTimesLevels[game.getResourceLabyrinthLevelName (1, 2)]);
		Assert.Contains ("OnInitialized: PASS", log.ToString ());
		Assert.True (RewardBasedVideoAd.Instance.IsLoaded ());
		game.gma.SetBannerVisibility (true);
		Assert.NotNull (BannerView.showing);
		Assert.True (game.gma.ShowInterstitial ());
	}

	[Fact]
	public void FailedLoad_ShowsThePanel_TryAgainLoadsAGoodFile_CreateNewLeavesAReadableOne () {
		string file = Path.Combine (Application.persistentDataPath, "global.xml");
		File.WriteAllText (file, "not settings");
		Launch ();
		FailedLoadSettingsPanelScript panel = game.failedLoadSettingsPanel;
		Assert.True (panel.gameObject.activeSelf);
		Assert.Equal (0, game.global.canUnL);
		Assert.Equal (L.failedLoadSettings, panel.FailedLoadText.text);
		Assert.Equal (L.tryAgain, panel.TryLoadAgainButton.GetComponentInChildren<Text> ().text);
		Assert.Equal (L.createNewSettingsStr, panel.CreateNewSettingsButton.GetComponentInChildren<Text> ().text);

		panel.TryLoadAgainButton.onClick.Invoke ();
		Assert.True (panel.gameObject.activeSelf);
		Global.Save (new Global { canUnL = 5 }, true);
		panel.TryLoadAgainButton.onClick.Invoke ();
		Assert.False (panel.gameObject.activeSelf);
		Assert.Equal (5, game.global.canUnL);

		// When a retry fails again, Create New hides the panel. The file read back then holds
		// canUnL 5, the settings in memory, not empty defaults.
		File.WriteAllText (file, "not settings");
		panel.TryLoadAgainButton.onClick.Invoke ();
		panel.CreateNewSettingsButton.onClick.Invoke ();
		Assert.False (panel.gameObject.activeSelf);
		Assert.Equal (5, Global.Load ().canUnL);
	}

	[Fact]
	public void Toast_ShowReplaces_ShowAppendAddsALine_AndItHidesAfterItsSeconds () {
		Launch ();
		Toast.Show ("first");
		Toast.Show ("second");
		Toast.ShowAppend ("third", 1f, false);
		Assert.Equal ("second\nthird", ToastText);
		// 240 frames (4.8 s) still show both lines, and 260 frames (5.2 s) have hidden them.
		Frames (240);
		Assert.Equal ("second\nthird", ToastText);
		Frames (20);
		Assert.Equal ("", ToastText);
		// A toast flagged true replaces the text, is written to the log, and is gone 55 frames
		// (1.1 s) later.
		Toast.ShowAppend ("broken", 1f, true);
		Assert.Equal ("broken", ToastText);
		Assert.Contains ("broken", log.ToString ());
		Frames (55);
		Assert.Equal ("", ToastText);
	}

	[Fact]
	public void Example_PlaysThrough_AndASecondRunReadsBackCanUnL () {
		Program.Main ();
		string first = log.ToString ();
		UnityEngine.Object.Destroy (Level.root);
		Engine.Frame (0);
		// The log is cleared so that the second run's start line is matched on its own. It must
		// show the canUnL number from the first run's crash line.
		log.GetStringBuilder ().Clear ();
		Program.Main ();
		Assert.Contains ("PaymentDeclined", first);
		Match crashed = Regex.Match (first, "canUnL (\\d+), rocket exploded True");
		Assert.True (crashed.Success);
		Assert.Matches ("== Started: .*canUnL " + crashed.Groups[1].Value + ",", log.ToString ());
	}
}
