/*
 * Shows a rating prompt whose title and two button labels are filled on start with localized
 * strings, first letter capitalized, while a static handler opens the game's store listing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGamePanelScript : MonoBehaviour {

	public Text RateTitleText;
	public Button RateGameButton, CancelButton;
	
	// Use this for initialization
	void Start () {
		SetStrings();
	}

	void SetStrings(){
		RateTitleText.text = GameController.FirstLetterToUpper( L.pleaseRateThisGame );
		RateGameButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper( L.rate );
		CancelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper( L.cancel );
	}
	
	/// <summary>
	/// Static, so a button can call it without a panel instance; it does not close or hide the
	/// panel.
	/// </summary>
	public static void RateButtonTouched(){
		Application.OpenURL("market://details?id=com.example.landingconfirmed");
	}
	
}
