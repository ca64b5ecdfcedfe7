/*
 * Times a level run and shows it as minutes, seconds and hundredths next to the stored best time
 * for the current level. The best time comes from GameController's global dictionaries, a separate
 * one in hardcore mode, keyed by the level's resource name. Mode moves from Stopped to Play
 * through StartTimer, from Play to Paused through PauseTimer and back through ResumeTimer. Update
 * adds frame time only while playing and colors the text by comparison with the best.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerScript : MonoBehaviour {
	public enum Mode {
		Play, Paused, Stopped
	}
	/// <summary>
	/// Starts as Stopped, so the first ResumeTimer resets the time.
	/// </summary>
	public Mode mode { get; private set; }

	public Text timerText;
	public Text textSplit;
	public Text bestTimeText;

	private float timePassed;

	private RectTransform rt;
	private Image timerBckgImage;

	public float SingleTimeWidth = 85;
	public float DoubleTimeWidth = 160;

	[Tooltip("Just default text color - usually close to black")]
	public Color TextDefaultColor = new Color(50f / 255f, 50f / 255f, 50f / 255f);
	[Tooltip("Color when time beats best result - usually green")]
	public Color TextBetterColor = new Color(50f / 255f, 50f / 255f, 50f / 255f);
	[Tooltip("Color changes from better closing to worse - usually orange")]
	public Color TextGettingToWorseColor = new Color(50f / 255f, 50f / 255f, 50f / 255f);
	[Tooltip("Color when time worse than best result - usually red")]
	public Color TextWorseColor = new Color(50f / 255f, 50f / 255f, 50f / 255f);

	/// <summary>
	/// A value of -1 or 0 means no recorded best; every check tests bestTime &gt; 0.
	/// </summary>
	private float bestTime = -1;

	public TimerScript() {
		this.mode = Mode.Stopped;
	}

	void Awake() {
		timerBckgImage = GetComponent<Image>();
		rt = GetComponent<RectTransform>();
	}

	public float getTimePassed() {
		return timePassed;
	}

	/// <summary>
	/// Same condition StartTimer uses to decide whether the best-time column is shown.
	/// </summary>
	public bool ShowingTimer() {
		return bestTime > 0 && (GameController.instance.global.timerMode == TimerMode.OnReplays
		    || GameController.instance.global.timerMode == TimerMode.Always);
	}

	public void StartTimer(bool resetTime = true) {
		if (resetTime) {
			this.timePassed = 0;
		}
		gameObject.SetActive(true);
		timerText.color = TextDefaultColor;
		bestTime = -1;
		var best = GameController.instance.global.bestTimesLevels;
		if (GameController.instance.global.hardcore) best = GameController.instance.global.bestTimesLevelsHardcore;
		// When the level has no entry, TryGetValue writes 0 into bestTime, which the > 0 checks
		// treat as no record.
		best.TryGetValue(GameController.instance.getResourceLabyrinthLevelName(GameController.instance.currentLevelPackId, GameController.instance.currentLevelId), out bestTime);
		if (bestTime > 0 && (GameController.instance.global.timerMode == TimerMode.OnReplays
		                     || GameController.instance.global.timerMode == TimerMode.Always)) {
			bestTimeText.gameObject.SetActive(true);
			textSplit.gameObject.SetActive(true);
			bestTimeText.text = this.GetTimeString(bestTime);
			// Two time fields sit side by side, so the background is widened to DoubleTimeWidth.
			rt.sizeDelta = new Vector2(DoubleTimeWidth, rt.sizeDelta.y);
		} else {
			bestTimeText.gameObject.SetActive(false);
			textSplit.gameObject.SetActive(false);
			rt.sizeDelta = new Vector2(SingleTimeWidth, rt.sizeDelta.y);
		}
		this.mode = Mode.Play;

		var show = false;
		// OnReplays shows the timer only when a best exists; an unknown mode throws after mode is
		// already Play.
		switch (GameController.instance.global.timerMode) {
			case TimerMode.Always:
				show = true;
				break;
			case TimerMode.Never:
				show = false;
				break;
			case TimerMode.OnReplays:
				show = bestTime > 0;
				break;
			default:
				throw new System.NotImplementedException("timerMode = " + GameController.instance.global.timerMode);
		}
		timerBckgImage.enabled = show;
		timerText.gameObject.SetActive(show);
	}

	/// <summary>
	/// A paused timer keeps its elapsed time and a stopped one restarts from zero; in Play nothing
	/// happens.
	/// </summary>
	public void ResumeTimer() {
		if (this.mode == Mode.Paused) {
			StartTimer(resetTime: false);
		}
		else if (this.mode == Mode.Stopped) {
			StartTimer(resetTime: true);
		}
	}

	public void PauseTimer(bool hideTimer = false) {
		if (this.mode == Mode.Play) {
			this.mode = Mode.Paused;
			if (hideTimer) this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Works from any mode and always clears the elapsed time.
	/// </summary>
	public void StopTimer(bool hideTimer = true) {
		this.mode = Mode.Stopped;
		this.timePassed = 0;
		if (hideTimer) gameObject.SetActive(false);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void RocketCrashed() {
		timerText.color = TextWorseColor;
	}

	/// <summary>
	/// The text is rewritten only while its object is active, but time keeps counting even when
	/// hidden.
	/// </summary>
	void Update() {
		if (this.mode == Mode.Play) {
			this.timePassed += Time.deltaTime;
			if (timerText.gameObject.activeSelf) timerText.text = this.GetTimeString(this.timePassed);
			if (bestTime > 0) {
				if (this.timePassed < bestTime) {
					timerText.color = TextBetterColor;
				} else {
					timerText.color = TextWorseColor;
				}
			}
		}
	}

	/// <summary>
	/// For 61.5 seconds: min 1, sec 1, cent 50, giving "01:01:50"; minutes of 100 or more print
	/// with three digits.
	/// </summary>
	string GetTimeString(float time) {
		int min = (int)(time / 60f);
		int sec = (int)(time % 60f);
		int cent = (int)(time * 100 % 100);
		return (min < 10 ? "0" + min : "" + min) + (sec < 10 ? ":0" + sec : ":" + sec) + (cent < 10 ? ":0" + cent : ":" + cent);
	}
}
