using System;
using System.IO;
using System.Reflection;
using CompleteProject;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The scripts share static state (GameController.instance, the store), so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test is a new launch of the game: a new save folder, and the store and the ads as the app
/// finds them at start. What a test makes goes when it ends.
/// </summary>
public abstract class SceneTest : IDisposable {
	protected readonly StringWriter log = new StringWriter ();
	readonly TextWriter console = Console.Out;
	protected readonly GameObject root = new GameObject ("TestObjects");
	protected GameController game;

	protected SceneTest () {
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Application.platform = RuntimePlatform.Android;
		UnityPurchasing.paid.Clear ();
		AdRequest.failWith = null;
		AdRequest.noAnswer = false;
		BannerView.showing = null;
		foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" }) {
			typeof (Purchaser).GetField (field, BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		}
		typeof (RewardBasedVideoAd).GetField ("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		Console.SetOut (log);
	}

	protected void Launch () {
		game = Level.Build ();
		Frames (1);
	}

	protected static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame (0.02f);
		}
	}

	protected GameObject Make (string tag = "Untagged") {
		GameObject go = new GameObject { tag = tag };
		go.transform.parent = root.transform;
		return go;
	}

	protected static string ToastText {
		get { return Level.toastText.gameObject.activeSelf ? Level.toastText.text : ""; }
	}

	public void Dispose () {
		UnityEngine.Object.Destroy (root);
		if (Level.root != null) {
			UnityEngine.Object.Destroy (Level.root);
		}
		Engine.Frame (0);
		Console.SetOut (console);
		Directory.Delete (Application.persistentDataPath, true);
	}
}
