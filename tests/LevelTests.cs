/*
 * Drives the level scripts through SceneTest: Launch builds the level, Make adds tagged objects
 * under the test root, and Frames advances time in steps of 0.02 s, so Frames(25) is half a
 * second. Each test sets fields or sends the engine messages a script answers to, then runs frames
 * and asserts on what changed. A check such as target == null passes once the engine has destroyed
 * the object, which happens on a later frame, so every destroy is checked only after Frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest {

	/// <summary>
	/// Runs twice. With false, the third contact is the platform; with true, it is the first leg
	/// again. Two different legs leave the rocket whole, and either third contact must explode it,
	/// so a second touch of the same leg counts as a crash.
	/// </summary>
	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void RocketCrash_TheBodyHittingAnythingButALegOnce_BreaksIntoPiecesThatFlyApart (bool sameLegTwice) {
		Launch ();
		RocketScript rocket = game.rocket;
		rocket.RocketBody.SendMessage ("OnCollisionEnter2D", new Collision2D (Level.legs[0]));
		rocket.RocketBody.SendMessage ("OnCollisionEnter2D", new Collision2D (Level.legs[1]));
		Assert.False (rocket.isRocketExploded);
		rocket.RocketBody.SendMessage ("OnCollisionEnter2D", new Collision2D (sameLegTwice ? Level.legs[0] : Level.platform));
		Assert.True (rocket.isRocketExploded);
		Assert.False (rocket.RocketBody.activeSelf);
		// The hidden body's position is where the pieces are placed.
		Assert.Equal (rocket.RocketBody.transform.position, rocket.rocketBodyPieces.transform.position);
		Assert.Equal (game.timer.TextWorseColor, game.timer.timerText.color);
		// Two frames let the pieces pick up velocity before their direction is checked.
		Frames (2);
		Vector3 center = rocket.rocketBodyPieces.centerOfExplosion.transform.position;
		foreach (GameObject piece in new[] { rocket.rocketBodyPieces.rocketBodyPiece1, rocket.rocketBodyPieces.rocketBodyPiece6 }) {
			Vector2 away = piece.transform.position - center, velocity = piece.GetComponent<Rigidbody2D> ().velocity;
			// A positive dot product of the offset from the explosion centre and the velocity
			// means the piece is moving away from the centre.
			Assert.True (away.x * velocity.x + away.y * velocity.y > 0);
		}
	}

	/// <summary>
	/// Pack 1 and then pack 3 each get a new light and a new explosion script. One frame is run
	/// before the check, and the light must end up active only for pack 3.
	/// </summary>
	[Fact]
	public void RocketExplosionLight_ShowsInPackThreeOnly () {
		Launch ();
		foreach (int pack in new[] { 1, 3 }) {
			game.currentLevelPackId = pack;
			GameObject light = Make ();
			light.SetActive (false);
			Make ().AddComponent<RocketExplosionScript> ().SpriteLightParticleObject = light;
			Frames (1);
			Assert.Equal (pack == 3, light.activeSelf);
		}
	}

	[Fact]
	public void LegSparks_BurstOnLanding_OnFastScrapingButNotOnMovingPlatforms_AfterTheCooldown () {
		Launch ();
		GameObject leg = Level.legs[0];
		ParticleSystem sparks = leg.GetComponent<ParticleSystem> ();
		Collision2D platform = new Collision2D (Level.platform);
		// Ten frames (0.2 s) pass before the first landing. Two entries in a row give 10
		// particles, not 20, so the second falls within the cooldown.
		Frames (10);
		leg.SendMessage ("OnCollisionEnter2D", platform);
		leg.SendMessage ("OnCollisionEnter2D", platform);
		Assert.Equal (10, sparks.particleCount);
		Frames (10);
		// 0.2 s later the cooldown is over, but the leg's velocity is still zero, so scraping at
		// rest adds nothing.
		leg.SendMessage ("OnCollisionStay2D", platform);
		Assert.Equal (10, sparks.particleCount);
		leg.GetComponent<Rigidbody2D> ().velocity = new Vector2 (4, 0);
		GameObject moving = Make ("platform");
		moving.AddComponent<PlatformController> ();
		// At a speed of 4, a touch on an object with a PlatformController adds nothing. The same
		// speed on the plain platform then bursts, taking the count from 10 to 20.
		leg.SendMessage ("OnCollisionStay2D", new Collision2D (moving));
		Assert.Equal (10, sparks.particleCount);
		leg.SendMessage ("OnCollisionStay2D", platform);
		Assert.Equal (20, sparks.particleCount);
	}

	/// <summary>
	/// Helper that launches the level and returns a sprite platform set to fade over 1 s. Callers
	/// run a frame before sending it contacts.
	/// </summary>
	FadingPlatformScript FadingPlatform () {
		Launch ();
		GameObject platform = Make ();
		platform.AddComponent<SpriteRenderer> ();
		FadingPlatformScript fading = platform.AddComponent<FadingPlatformScript> ();
		fading.timeToFade = 1;
		return fading;
	}

	[Fact]
	public void FadingPlatform_FadesAfterTheRocketTouchesIt_AndIsDestroyed () {
		FadingPlatformScript fading = FadingPlatform ();
		GameObject platform = fading.gameObject;
		SpriteRenderer sprite = platform.GetComponent<SpriteRenderer> ();
		Frames (1);
		// A touch from an object tagged platform does not start the fade: after 5 frames the alpha
		// is still 1.
		platform.SendMessage ("OnCollisionEnter2D", new Collision2D (Make ("platform")));
		Frames (5);
		Assert.Equal (1, sprite.color.a);
		platform.SendMessage ("OnCollisionEnter2D", new Collision2D (Level.legs[0]));
		// 25 frames is 0.5 s of the 1 s fade, so the alpha is near 0.5. The further 30 frames take
		// it to 1.1 s, and by then the platform is destroyed.
		Frames (25);
		Assert.InRange (sprite.color.a, 0.4f, 0.6f);
		Frames (30);
		Assert.True (platform == null);
	}

	/// <summary>
	/// setStartAlpha holds even after a leg touch until the become-interactable trigger fires. That
	/// trigger sets overrideStartFadingAlpha at once, and the exit of the continuous trigger starts
	/// the fade.
	/// </summary>
	[Fact]
	public void FadingPlatform_WaitsForItsBecomeInteractableTrigger_AndStartsOnAStartFadingTrigger () {
		FadingPlatformScript fading = FadingPlatform ();
		GameObject platform = fading.gameObject;
		SpriteRenderer sprite = platform.GetComponent<SpriteRenderer> ();
		fading.setStartAlpha = 0.5f;
		fading.overrideStartFadingAlpha = 0.8f;
		TriggerScript interactable = Make ().AddComponent<TriggerScript> ();
		TriggerContinuousScript startFading = Make ().AddComponent<TriggerContinuousScript> ();
		fading.triggerBecomeInteractableObjectScriptList.Add (interactable);
		fading.TriggerStartFadingContExitList.Add (startFading);
		Frames (1);
		platform.SendMessage ("OnCollisionEnter2D", new Collision2D (Level.legs[0]));
		Frames (5);
		Assert.Equal (0.5f, sprite.color.a);
		interactable.gameObject.SendMessage ("OnTriggerEnter2D");
		Assert.Equal (0.8f, sprite.color.a);
		startFading.gameObject.SendMessage ("OnTriggerExit2D");
		Frames (5);
		// 5 frames (0.1 s) after the fade starts, the alpha is somewhere between 0.6 and 0.75,
		// below its start of 0.8.
		Assert.InRange (sprite.color.a, 0.6f, 0.75f);
	}

	[Fact]
	public void DestroyOnTrigger_RemovesTheObjectAfterItsDelay_OrBreaksTheRocketAndSetsTheEngineMass () {
		Launch ();
		GameObject target = Make ();
		DestroyOnTriggerScript destroy = target.AddComponent<DestroyOnTriggerScript> ();
		destroy.delayDestroyAfterTrigger = 0.1f;
		TriggerScript trigger = Make ().AddComponent<TriggerScript> ();
		destroy.triggerList.Add (trigger);
		Frames (1);
		trigger.gameObject.SendMessage ("OnTriggerEnter2D");
		// The delay is 0.1 s. After 3 frames (0.06 s) the target is still there; after 5 more
		// (0.16 s in all) it is gone.
		Frames (3);
		Assert.False (target == null);
		Frames (5);
		Assert.True (target == null);

		// Second case: the trigger is a continuous one, and the script breaks the rocket instead.
		// The engine block gets a fixed mass of 0.01 with auto mass off, and the breaker object
		// itself is not destroyed.
		DestroyOnTriggerScript breaker = Make ().AddComponent<DestroyOnTriggerScript> ();
		breaker.DestroyRocket = true;
		breaker.setRocketEngineBlockMassOnDestroy = true;
		TriggerContinuousScript enter = Make ().AddComponent<TriggerContinuousScript> ();
		breaker.DestroyTrigContEnterList.Add (enter);
		Frames (1);
		enter.gameObject.SendMessage ("OnTriggerEnter2D");
		Frames (1);
		Assert.True (game.rocket.isRocketExploded);
		Assert.False (game.rocket.engineBlockRigidBody.useAutoMass);
		Assert.Equal (0.01f, game.rocket.engineBlockRigidBody.mass);
		Assert.False (breaker == null);
	}

	/// <summary>
	/// No Launch is needed here. Only the collider whose object carries the dynamic-trigger tag is
	/// removed, and that shows one frame later.
	/// </summary>
	[Fact]
	public void Destroyer_RemovesDynamicTriggersOnly () {
		GameObject destroyer = Make ();
		destroyer.AddComponent<Destroyer> ();
		GameObject dynamic = Make (GameController.GameConstants.TAG_TRIGGER_DYNAMIC), other = Make ("platform");
		destroyer.SendMessage ("OnTriggerEnter2D", dynamic.AddComponent<Collider2D> ());
		destroyer.SendMessage ("OnTriggerEnter2D", other.AddComponent<Collider2D> ());
		Frames (1);
		Assert.True (dynamic == null);
		Assert.False (other == null);
	}

	[Fact]
	public void FollowRocket_MovesTowardTheRocketWhileActivated_AndAnImpulsePushesOncePerActivation () {
		Launch ();
		GameObject follower = Make ();
		follower.transform.position = new Vector3 (10, 5);
		follower.AddComponent<Rigidbody2D> ();
		FollowRocketScript follow = follower.AddComponent<FollowRocketScript> ();
		follow.Speed = 5;
		TriggerScript activate = Make ().AddComponent<TriggerScript> (), deactivate = Make ().AddComponent<TriggerScript> ();
		follow.ActivateTriggerList.Add (activate);
		follow.DeactivateTriggerList.Add (deactivate);
		// While the activate trigger has not fired, 10 frames leave x at 10.
		Frames (10);
		Assert.Equal (10, follower.transform.position.x);
		activate.gameObject.SendMessage ("OnTriggerEnter2D");
		Frames (10);
		// Once activated at Speed 5, the follower's x falls from 10 to about 9 in 0.2 s. After
		// deactivation it stays there.
		Assert.InRange (follower.transform.position.x, 8.9f, 9.1f);
		deactivate.gameObject.SendMessage ("OnTriggerEnter2D");
		Frames (10);
		Assert.InRange (follower.transform.position.x, 8.9f, 9.1f);

		GameObject pushed = Make ();
		pushed.transform.position = new Vector3 (10, 5);
		Rigidbody2D body = pushed.AddComponent<Rigidbody2D> ();
		FollowRocketScript impulse = pushed.AddComponent<FollowRocketScript> ();
		impulse.moveMode = FollowRocketScript.MoveMode.Impulse;
		impulse.Force = 2;
		// With an empty activate list, the impulse mode pushes once on its own, giving x velocity
		// -2 for Force 2. It does not keep pushing over 10 frames. Each TriggerActivate adds one
		// more push, so the velocity becomes -4.
		Frames (10);
		Assert.Equal (-2, body.velocity.x, 3);
		impulse.TriggerActivate ();
		Frames (10);
		Assert.Equal (-4, body.velocity.x, 3);
	}

	[Fact]
	public void FollowObject_KeepsBelowItsObject_AndGoesWhenTheObjectIsGone () {
		GameObject target = Make ();
		target.transform.position = new Vector3 (2, 3);
		FollowObject follow = Make ().AddComponent<FollowObject> ();
		follow.objectToFollow = target;
		follow.DestroyIfFollowObjectNull = true;
		Frames (1);
		// With the target at y 3, the follower sits at y 2.3.
		Assert.Equal (2.3f, follow.transform.position.y, 4);
		UnityEngine.Object.Destroy (target);
		// Two frames after the target is destroyed, the follower is gone too, because
		// DestroyIfFollowObjectNull is set.
		Frames (2);
		Assert.True (follow == null);
	}

	[Fact]
	public void TileMesh_TilesFromScaleSizeAndPadding_ColoursByTag_AndSetsAlpha () {
		GameObject tiles = Make ("triggerGood");
		tiles.transform.localScale = new Vector3 (10, 2);
		TileMesh tileMesh = tiles.AddComponent<TileMesh> ();
		tileMesh.imageRenderSize = new Vector2 (2, 2);
		tileMesh.renderPadding = new Vector2 (1, 0);
		tileMesh.colorGood = new Color (0, 0, 1);
		Frames (1);
		Mesh mesh = tiles.GetComponent<MeshFilter> ().mesh;
		// 12 vertices make three quads of four vertices each. Vertex 11 is the last one, and
		// vertex 4 is the first corner of the second quad.
		Assert.Equal (12, mesh.vertices.Length);
		Assert.Equal (0.5f, mesh.vertices[11].x, 4);
		// Under the triggerGood tag, the first quad takes colorGood and the second takes
		// colorGood2.
		Assert.Equal (new[] { tileMesh.colorGood, tileMesh.colorGood2 }, new[] { mesh.colors[0], mesh.colors[4] });
		tileMesh.setAlpha (0.3f);
		Assert.Equal (new Color (0, 0, 1, 0.3f), mesh.colors[4]);
		// Once the object is retagged platform, the next frame recolours the mesh green.
		tiles.tag = "platform";
		Frames (1);
		Assert.Equal (Color.green, tiles.GetComponent<MeshFilter> ().mesh.colors[4]);
	}

	[Fact]
	public void Timer_StartsPausesResumesAndStops_AgainstTheLevelsBestTime_InEachMode () {
		// The settings are saved before Launch so the game reads them at start. The best times are
		// 1 s in normal mode and 0.1 s in hardcore mode for level_0_0.
		Global saved = new Global { timerMode = TimerMode.OnReplays };
		saved.bestTimesLevels["level_0_0"] = 1f;
		saved.bestTimesLevelsHardcore["level_0_0"] = 0.1f;
		Global.Save (saved, true);
		Launch ();
		TimerScript timer = game.timer;
		timer.StartTimer ();
		// The text reads minutes:seconds:hundredths, so 1 s shows as 00:01:00 and 0.1 s shows as
		// 00:00:10.
		Assert.Equal ("00:01:00", timer.bestTimeText.text);
		Assert.Equal (timer.DoubleTimeWidth, timer.GetComponent<RectTransform> ().sizeDelta.x);
		Frames (25);
		Assert.InRange (timer.getTimePassed (), 0.49f, 0.51f);
		// 25 frames is 0.5 s, under the 1 s best time, so the better colour shows. The 10 frames
		// spent paused are not counted.
		Assert.Equal (timer.TextBetterColor, timer.timerText.color);
		timer.PauseTimer ();
		Frames (10);
		timer.ResumeTimer ();
		Assert.InRange (timer.getTimePassed (), 0.49f, 0.51f);
		Frames (30);
		// 30 more frames bring the time to 1.1 s, past the best time, so the worse colour shows.
		// Stopping hides the timer and resets the time to 0.
		Assert.Equal (timer.TextWorseColor, timer.timerText.color);
		timer.StopTimer ();
		Assert.False (timer.gameObject.activeSelf);
		Assert.Equal (0, timer.getTimePassed ());

		game.global.hardcore = true;
		timer.StartTimer ();
		Assert.Equal ("00:00:10", timer.bestTimeText.text);
		game.global.timerMode = TimerMode.Never;
		timer.StartTimer ();
		Assert.False (timer.timerText.gameObject.activeSelf);
		// Level 5 has no best time saved. Under OnReplays its timer text stays hidden, and the
		// panel takes the single-time width.
		game.currentLevelId = 5;
		game.global.timerMode = TimerMode.OnReplays;
		timer.StartTimer ();
		Assert.False (timer.timerText.gameObject.activeSelf);
		Assert.Equal (timer.SingleTimeWidth, timer.GetComponent<RectTransform> ().sizeDelta.x);
		game.global.timerMode = TimerMode.Always;
		timer.StartTimer ();
		// A single 75.456 s frame shows as 01:15:45. Seconds 75 split into 1 minute 15 seconds,
		// and the hundredths are cut to 45 rather than rounded.
		Engine.Frame (75.456f);
		Assert.Equal ("01:15:45", timer.timerText.text);
	}

	[Fact]
	public void DissolveAndTitleFade_GoFromStartToEndAfterTheDelay () {
		DissolveController dissolve = Make ().AddComponent<DissolveController> ();
		dissolve.dissolveMaterial = new Material ();
		// The frame counts bear out a start of 0 and an end of 1 over 1 s after a 0.5 s delay. At
		// 0.4 s the level is still 0, at 1.0 s it is about 0.5, and at 1.8 s it is 1.
		dissolve.Show (0, 1, 1, 0.5f);
		Frames (20);
		Assert.Equal (0, dissolve.dissolveMaterial.GetFloat ("_Level"));
		Frames (30);
		Assert.InRange (dissolve.dissolveMaterial.GetFloat ("_Level"), 0.4f, 0.6f);
		Frames (40);
		Assert.Equal (1, dissolve.dissolveMaterial.GetFloat ("_Level"));

		GameObject title = Make ();
		PolygonMeshExtrude mesh = Make ().AddComponent<PolygonMeshExtrude> ();
		mesh.transform.parent = title.transform;
		mesh.material = new Material ();
		LCTitleMeshScript titleMesh = title.AddComponent<LCTitleMeshScript> ();
		titleMesh.Show (new Color (1, 0, 0, 0), new Color (1, 0, 0, 1), 1, 0.5f);
		Frames (20);
		// Before the delay ends, the material is white with the start alpha; only the alpha of the
		// given red is shown.
		Assert.Equal (new Color (1, 1, 1, 0), mesh.material.color);
		Frames (30);
		Assert.InRange (mesh.material.color.a, 0.4f, 0.6f);
		// Hide stops the fade where it is: 40 frames later the alpha is still about 0.5.
		titleMesh.Hide ();
		Frames (40);
		Assert.InRange (mesh.material.color.a, 0.4f, 0.6f);
	}

	[Fact]
	public void FireworksAudio_PlaysAMortarAtTheBurstAndAtTheRate_AndAnExplosionALifetimeLater () {
		GameObject fireworks = Make ();
		ParticleSystem particles = fireworks.AddComponent<ParticleSystem> ();
		particles.duration = 10;
		particles.startLifetime = 0.5f;
		particles.emission.rate = 1;
		particles.emission.SetBursts (new[] { new ParticleSystem.Burst (0.2f, 1) });
		FireworksAudioScript audio = fireworks.AddComponent<FireworksAudioScript> ();
		audio.audioSource = fireworks.AddComponent<AudioSource> ();
		AudioClip mortar = new AudioClip (), explosion = new AudioClip ();
		audio.mortarSounds = new[] { mortar };
		audio.explodeSounds = new[] { explosion };
		// 15 frames is 0.3 s, past the burst at 0.2 s, so one mortar has played. By 0.8 s the
		// burst's particle has lived its 0.5 s, so an explosion follows. By 1.1 s the rate of one
		// per second has fired another mortar.
		Frames (15);
		Assert.Equal (new[] { mortar }, audio.audioSource.clipsPlayed);
		Frames (25);
		Assert.Equal (new[] { mortar, explosion }, audio.audioSource.clipsPlayed);
		Frames (15);
		Assert.Equal (new[] { mortar, explosion, mortar }, audio.audioSource.clipsPlayed);
	}

	[Fact]
	public void RatePanel_CapitalizesItsLabels_AndRateOpensTheStorePage () {
		RateGamePanelScript panel = Make ().AddComponent<RateGamePanelScript> ();
		panel.RateTitleText = panel.gameObject.AddComponent<Text> ();
		panel.RateGameButton = Make ().AddComponent<Button> ();
		panel.RateGameButton.gameObject.AddComponent<Text> ();
		panel.CancelButton = Make ().AddComponent<Button> ();
		panel.CancelButton.gameObject.AddComponent<Text> ();
		// One frame lets the panel fill its labels with capitalised text. An empty string passes
		// through FirstLetterToUpper unchanged.
		Frames (1);
		Assert.Equal ("Please rate this game", panel.RateTitleText.text);
		Assert.Equal ("Rate", panel.RateGameButton.GetComponentInChildren<Text> ().text);
		Assert.Equal ("Cancel", panel.CancelButton.GetComponentInChildren<Text> ().text);
		Assert.Equal ("", GameController.FirstLetterToUpper (""));
		// The Rate button's address ends up in lastOpenedURL, where the stub keeps it.
		RateGamePanelScript.RateButtonTouched ();
		Assert.Equal ("market://details?id=com.example.landingconfirmed", Application.lastOpenedURL);
	}
}
