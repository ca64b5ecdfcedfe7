using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen message: Show replaces it, ShowAppend adds a line to it, and it hides when its
/// seconds have passed.
/// </summary>
public class Toast : MonoBehaviour {
	public Text text;

	static Toast instance;
	float hideTime;

	void Awake () {
		instance = this;
		text.gameObject.SetActive (false);
	}

	public static void Show (string message) {
		instance.Set (message, Time.time + 5f);
	}

	/// <summary>
	/// An error toast goes to the log as well.
	/// </summary>
	public static void ShowAppend (string message, float seconds, bool isError) {
		if (isError) {
			Debug.Log (message);
		}
		if (instance.text.gameObject.activeSelf) {
			message = instance.text.text + "\n" + message;
		}
		instance.Set (message, Mathf.Max (instance.hideTime, Time.time + seconds));
	}

	void Set (string message, float hideAt) {
		text.text = message;
		text.gameObject.SetActive (true);
		hideTime = hideAt;
	}

	void Update () {
		if (text.gameObject.activeSelf && Time.time >= hideTime) {
			text.gameObject.SetActive (false);
		}
	}
}
