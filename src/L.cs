/// <summary>
/// The game's strings, in English; lower case where the code capitalizes them with
/// GameController.FirstLetterToUpper.
/// </summary>
public static class L {
	public static string unlockCampaignBought = "Campaign unlocked. Thank you!";
	public static string unlockCampaignCancelled = "Campaign unlock was cancelled.";
	public static string unlockCampaignRestored = "Campaign unlock restored.";
	public static string telekineticSkinBought = "Telekinetic skin bought. Thank you!";
	public static string telekineticSkinCancelled = "Telekinetic skin was cancelled.";
	public static string telekineticSkinRestored = "Telekinetic skin restored.";
	public static string successfulUnlock = "You got level unlock points!";
	public static string failedToLoad = "The video failed to load. Please try again later.";
	public static string stillLoading = "The video is still loading. Please try again in a moment.";
	public static string failedLoadSettings = "Your settings could not be loaded.";
	public static string tryAgain = "Try again";
	public static string createNewSettingsStr = "Create new settings";
	public static string pleaseRateThisGame = "please rate this game";
	public static string rate = "rate";
	public static string cancel = "cancel";
}
