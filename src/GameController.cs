using System;
using UnityEngine;
using CompleteProject;

/// <summary>
/// What the engine starts: holds the saved settings and the scene's parts, and sets the store and the
/// ads going.
/// </summary>
public class GameController : MonoBehaviour {

	public static class GameConstants {
		// The tag of moving trigger objects, which the Destroyer removes.
		public const string TAG_TRIGGER_DYNAMIC = "triggerDynamic";
	}

	public static GameController instance;

	public Global global;
	public RocketScript rocket;
	public TimerScript timer;
	public Purchaser purchaser;
	public GMA gma;
	public FailedLoadSettingsPanelScript failedLoadSettingsPanel;
	public bool isDebug;
	public int currentLevelPackId;
	public int currentLevelId;

	void Awake () {
		instance = this;
		failedLoadSettingsPanel.TryLoadAgainButton.onClick.AddListener (TryLoadAgain);
		failedLoadSettingsPanel.CreateNewSettingsButton.onClick.AddListener (CreateNewSettings);
		LoadSettings ();
	}

	void Start () {
		purchaser.Setup ();
		gma.init ();
		gma.LoadBanner ();
		gma.LoadInterstitial ();
	}

	/// <summary>
	/// New settings when nothing was saved. When the file can't be read, the game goes on with new
	/// settings and shows the failed-load panel.
	/// </summary>
	bool LoadSettings () {
		try {
			global = Global.Load () ?? new Global ();
			return true;
		} catch (Exception e) {
			Debug.Log ("Failed to load settings: " + e.Message);
			if (global == null) {
				global = new Global ();
			}
			failedLoadSettingsPanel.gameObject.SetActive (true);
			return false;
		}
	}

	void TryLoadAgain () {
		if (LoadSettings ()) {
			failedLoadSettingsPanel.gameObject.SetActive (false);
		}
	}

	void CreateNewSettings () {
		Global.Save (global, true);
		failedLoadSettingsPanel.gameObject.SetActive (false);
	}

	/// <summary>
	/// The key under which a level's best time is kept.
	/// </summary>
	public string getResourceLabyrinthLevelName (int packId, int levelId) {
		return "level_" + packId + "_" + levelId;
	}

	/// <summary>
	/// No analytics service is here: the event goes to the log.
	/// </summary>
	public void gaLogEvent (string category, string action, string label = "", long value = 0) {
		Debug.Log ("gaLogEvent: " + category + ", " + action + ", " + label + ", " + value);
	}

	public static string FirstLetterToUpper (string str) {
		if (string.IsNullOrEmpty (str)) {
			return str;
		}
		return char.ToUpper (str[0]) + str.Substring (1);
	}
}
