/*
 * Labels a panel: on Start, setStrings copies three strings from L into the message text and into
 * the Text child of each of the two buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailedLoadSettingsPanelScript : MonoBehaviour {
	public Text FailedLoadText;

	public Button TryLoadAgainButton;
	public Button CreateNewSettingsButton;

	// Use this for initialization
	void Start () {
		setStrings ();
	}

	public void setStrings(){
		FailedLoadText.text = L.failedLoadSettings;
		TryLoadAgainButton.GetComponentInChildren<Text> ().text = L.tryAgain;
		CreateNewSettingsButton.GetComponentInChildren<Text> ().text = L.createNewSettingsStr;
	}

}
