// The host's part, as the engine and a player would do it: builds the scene that Unity would load,
// runs frames, lands the rocket, taps Buy and the reward video, and crashes the rocket.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;

public static class Program {

	public static void Main () {
		Application.persistentDataPath = Path.Combine (AppContext.BaseDirectory, "persistentData");
		GameController game = Level.Build ();
		Run (0.1f);
		Print ("Started", game);

		// The player's choice in the settings.
		game.global.timerMode = TimerMode.Always;
		game.timer.StartTimer ();
		game.rocket.engineBlockRigidBody.velocity = new Vector2 (0, -4);
		while (game.rocket.transform.position.y > Level.platform.transform.position.y + 1) {
			Run (0.02f);
		}
		game.rocket.engineBlockRigidBody.velocity = Vector2.zero;
		foreach (GameObject leg in Level.legs) {
			leg.SendMessage ("OnCollisionEnter2D", new Collision2D (Level.platform));
		}
		Run (0.1f);
		Print ("Landed, sparks " + Level.legs[0].GetComponent<ParticleSystem> ().particleCount, game);

		game.purchaser.BuyUnlockCampaign ();
		Print ("Tapped Buy on the campaign unlock", game);
		game.gma.ShowRewardBasedVideo ();
		Print ("Watched the reward video", game);

		game.rocket.RocketBody.SendMessage ("OnCollisionEnter2D", new Collision2D (Level.platform));
		Run (0.5f);
		Print ("Crashed", game);
	}

	static void Run (float seconds) {
		for (float t = 0; t < seconds - 1e-4f; t += 0.02f) {
			Engine.Frame (0.02f);
		}
	}

	static void Print (string step, GameController game) {
		Console.WriteLine ("== " + step + ": toast \"" + (Level.toastText.gameObject.activeSelf ? Level.toastText.text : "") + "\", timer "
			+ game.timer.timerText.text + ", canUnL " + game.global.canUnL + ", rocket exploded " + game.rocket.isRocketExploded);
	}
}

/// <summary>
/// Builds in code the scene that Unity would load: inactive while it is filled, then activated, so
/// that every Awake finds its fields set.
/// </summary>
public static class Level {
	public static GameObject root, platform;
	public static GameObject[] legs;
	public static Text toastText;

	public static GameController Build () {
		root = new GameObject ("Scene");
		root.SetActive (false);
		GameController game = Make ("GameController", root).AddComponent<GameController> ();
		game.purchaser = Make ("Purchaser", root).AddComponent<Purchaser> ();
		game.gma = Make ("GMA", root).AddComponent<GMA> ();
		GameObject toast = Make ("Toast", root);
		toastText = Make ("ToastText", toast).AddComponent<Text> ();
		toast.AddComponent<Toast> ().text = toastText;

		GameObject panel = Make ("FailedLoadSettingsPanel", root);
		game.failedLoadSettingsPanel = panel.AddComponent<FailedLoadSettingsPanelScript> ();
		game.failedLoadSettingsPanel.FailedLoadText = Make ("FailedLoadText", panel).AddComponent<Text> ();
		game.failedLoadSettingsPanel.TryLoadAgainButton = MakeButton ("TryLoadAgainButton", panel);
		game.failedLoadSettingsPanel.CreateNewSettingsButton = MakeButton ("CreateNewSettingsButton", panel);
		panel.SetActive (false);

		GameObject timer = Make ("Timer", root);
		timer.AddComponent<Image> ();
		timer.AddComponent<RectTransform> ();
		game.timer = timer.AddComponent<TimerScript> ();
		game.timer.timerText = Make ("TimerText", timer).AddComponent<Text> ();
		game.timer.textSplit = Make ("TextSplit", timer).AddComponent<Text> ();
		game.timer.bestTimeText = Make ("BestTimeText", timer).AddComponent<Text> ();
		game.timer.TextBetterColor = Color.green;
		game.timer.TextWorseColor = new Color (1, 0, 0);

		platform = Make ("Platform", root, "platform");
		platform.AddComponent<Collider2D> ();

		// The engine block carries the body, the legs and the pieces.
		GameObject engineBlock = Make ("Rocket", root, "engineBlock");
		game.rocket = engineBlock.AddComponent<RocketScript> ();
		game.rocket.engineBlockRigidBody = engineBlock.AddComponent<Rigidbody2D> ();
		game.rocket.RocketBody = Make ("RocketBody", engineBlock);
		game.rocket.RocketBody.AddComponent<Collider2D> ();
		game.rocket.RocketBody.AddComponent<RocketBodyScript> ().rocketScript = game.rocket;
		legs = new GameObject[2];
		for (int i = 0; i < legs.Length; i++) {
			legs[i] = Make ("RocketLeg" + i, engineBlock, "rocketLeg");
			legs[i].transform.position = new Vector3 (i * 2 - 1, -1);
			legs[i].AddComponent<Rigidbody2D> ();
			RocketLegSparkScript sparks = legs[i].AddComponent<RocketLegSparkScript> ();
			sparks.ps = legs[i].AddComponent<ParticleSystem> ();
			sparks.particlesBurst = 10;
			sparks.speedScratchSparksAppear = 3;
			sparks.minDelayBetweenSparks = 0.1f;
		}

		GameObject pieces = Make ("RocketBodyPieces", engineBlock);
		RocketBodyPiecesScript piecesScript = pieces.AddComponent<RocketBodyPiecesScript> ();
		piecesScript.centerOfExplosion = Make ("CenterOfExplosion", pieces);
		RocketCenterExplosionScript explosion = piecesScript.centerOfExplosion.AddComponent<RocketCenterExplosionScript> ();
		explosion.powerOfExplosion = 200;
		GameObject[] piece = new GameObject[6];
		for (int i = 0; i < piece.Length; i++) {
			piece[i] = Make ("RocketBodyPiece" + (i + 1), pieces);
			piece[i].transform.position = new Vector3 (i % 2 - 0.5f, i / 2 - 1);
			piece[i].AddComponent<Rigidbody2D> ();
			explosion.collidersToAffect.Add (piece[i].AddComponent<Collider2D> ());
		}
		piecesScript.rocketBodyPiece1 = piece[0]; piecesScript.rocketBodyPiece2 = piece[1]; piecesScript.rocketBodyPiece3 = piece[2];
		piecesScript.rocketBodyPiece4 = piece[3]; piecesScript.rocketBodyPiece5 = piece[4]; piecesScript.rocketBodyPiece6 = piece[5];
		pieces.SetActive (false);
		game.rocket.rocketBodyPieces = piecesScript;
		engineBlock.transform.position = new Vector3 (0, 5);

		root.SetActive (true);
		return game;
	}

	static GameObject Make (string name, GameObject parent, string tag = "Untagged") {
		GameObject go = new GameObject (name) { tag = tag };
		go.transform.parent = parent.transform;
		return go;
	}

	static Button MakeButton (string name, GameObject parent) {
		Button button = Make (name, parent).AddComponent<Button> ();
		Make ("Text", button.gameObject).AddComponent<Text> ();
		return button;
	}
}
